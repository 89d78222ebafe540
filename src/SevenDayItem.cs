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
        string[] data = item.Split('_');
        ItemWithUpGrade = new InterMsg.InterItem();
        ItemWithUpGrade.mTypeID = int.Parse(data[1]);
        ItemWithUpGrade.mZipNum = int.Parse(data[2]);
        ItemWithUpGrade.mUpgradeCount = int.Parse(data[3]);
    }

    void Update()
    {
        if (Loading != null)
        {
            bool loading = StartLoading && ItemTex.material == null;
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
        }
        bool effect = OpenEffect && ItemEffect.atlas != null && !string.IsNullOrEmpty(EffectColor);
        if (effect)
            ItemEffect.spriteName = EffectColor;
        if (ItemEffect.gameObject.activeSelf != effect)
            ItemEffect.gameObject.SetActive(effect);
    }

    void OnClick()
    {
        mTarget.SendMessage("Item_Click", gameObject);
    }
}
