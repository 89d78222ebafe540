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
        UpgradeCount.text = count > 0 ? "+" + count : string.Empty;
    }

    void Update()
    {
        bool loading = StartLoading && BuiTexture.mainTexture == null && BuiTexture.material == null;
        if (Loading.activeSelf != loading)
            Loading.SetActive(loading);
        if (loading)
        {
            LoadingTime += Time.deltaTime;
            if (LoadingTime >= 0.01f)
            {
                LoadingTime = 0f;
                Loading.transform.Rotate(new Vector3(0f, 0f, -8f));
            }
        }
        bool effect = OpenEffect && ItemEffect.atlas != null && !string.IsNullOrEmpty(EffectColor);
        if (effect)
            ItemEffect.spriteName = EffectColor;
        if (ItemEffect.gameObject.activeSelf != effect)
            ItemEffect.gameObject.SetActive(effect);
    }

    void OnClick()
    {
        if (buttonPos != 0)
            _UiMsgReceive.PlayerProperty.SendMessage("ShowPanel", buttonPos);
    }
}
