/*
 * Reward slot: Update turns a loading spinner each frame while a wanted icon has no material and
 * shows the quality glow when enabled, and a click forwards this object to the target's
 * Item_Click. Spin and Glow are static and take their state as arguments.
 */
using UnityEngine;

/// <summary>
/// 奖励物品格：图标、数量、强化等级、品质特效；点击时通知目标面板 Item_Click。
/// </summary>
public class SevenDayItem : MonoBehaviour
{
    public UITexture ItemTex;
    public UISprite ItemEffect;
    public UILabel Num;
    public UILabel UpGradeCount;
    public GameObject Loading;

    public int Pos;
    public bool OpenEffect;
    public bool StartLoading;
    public int mEffectID;
    public string EffectColor = string.Empty;
    //带强化等级的物品（显示 tips 用）
    public InterMsg.InterItem ItemWithUpGrade;

    GameObject mTarget;
    float LoadingTime;

    public void init(GameObject target)
    {
        mTarget = target;
    }

    //"名称_物品ID_数量_强化等级"
    public void SetUpGradeDate(string item)
    {
        // "Sword_1001_5_3" gives type 1001, count 5 and upgrade level 3; the name part is skipped.
        string[] data = item.Split('_');
        ItemWithUpGrade = new InterMsg.InterItem();
        ItemWithUpGrade.mTypeID = int.Parse(data[1]);
        ItemWithUpGrade.mZipNum = int.Parse(data[2]);
        ItemWithUpGrade.mUpgradeCount = int.Parse(data[3]);
    }

    void Update()
    {
        if (Loading != null)
            Spin(Loading, StartLoading && ItemTex.material == null, ref LoadingTime);
        Glow(ItemEffect, OpenEffect, EffectColor);
    }

    //图标未下好时转动的加载圈
    public static void Spin(GameObject loading, bool on, ref float time)
    {
        if (loading.activeSelf != on)
            loading.SetActive(on);
        if (on)
        {
            time += Time.deltaTime;
            // At normal frame rates deltaTime passes 0.01 every frame, so it turns 8 degrees a
            // frame, about 480 degrees a second at 60 fps.
            if (time >= 0.01f)
            {
                time = 0f;
                loading.transform.Rotate(new Vector3(0f, 0f, -8f));
            }
        }
    }

    //品质特效: 开着且有颜色时显示
    public static void Glow(UISprite effect, bool open, string color)
    {
        // The glow needs an atlas and a non-empty colour name, which is used as the sprite name.
        bool show = open && effect.atlas != null && !string.IsNullOrEmpty(color);
        if (show)
            effect.spriteName = color;
        if (effect.gameObject.activeSelf != show)
            effect.gameObject.SetActive(show);
    }

    void OnClick()
    {
        // init must run first, or mTarget is null and this call throws.
        mTarget.SendMessage("Item_Click", gameObject);
    }
}
