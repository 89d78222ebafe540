/*
 * One equipment slot on another player's attribute panel. Init gives its effect sprite the
 * item-effect atlas and SetUpgradeCount writes the enhancement label. Each frame, Update passes
 * the loading indicator and the quality glow to SevenDayItem. A click asks PlayerProperty to show
 * this slot's panel.
 */
using UnityEngine;

/// <summary>
/// 查看他人属性面板上的装备格：图标、品质特效、强化等级；点击显示该位置装备的 tips。
/// </summary>
public class AttributeButton : MonoBehaviour
{
    public UIMsgReceive _UiMsgReceive;
    public UITexture BuiTexture;
    public UISprite ItemEffect;
    public UILabel UpgradeCount;
    public GameObject Loading;

    public int buttonPos;
    public bool OpenEffect;
    public bool StartLoading;
    public int mEffectID;
    public string EffectColor = string.Empty;

    float LoadingTime;

    public void Init()
    {
        ItemEffect.atlas = _UiMsgReceive.Res_ItemEffect;
    }

    public void SetUpgradeCount(int count)
    {
        // A count of 3 shows "+3"; a count of zero or less clears the label.
        UpgradeCount.text = count > 0 ? "+" + count : string.Empty;
    }

    void Update()
    {
        // The spin flag is true only while StartLoading is set and the texture has neither a main
        // texture nor a material.
        SevenDayItem.Spin(Loading, StartLoading && BuiTexture.mainTexture == null && BuiTexture.material == null, ref LoadingTime);
        SevenDayItem.Glow(ItemEffect, OpenEffect, EffectColor);
    }

    void OnClick()
    {
        // Slot 0 sends nothing when clicked.
        if (buttonPos != 0)
            _UiMsgReceive.PlayerProperty.SendMessage("ShowPanel", buttonPos);
    }
}
