using UnityEngine;

//物品小贴士
public class ItemTipPanel : MonoBehaviour
{
    public GameObject mTargetTip;//被点中格子的选中框
    public UILabel mNameLabel;
    public InterMsg.InterItem mItem;
    public int mTypeID;
    public int mOwnerID = -1;//他人的物品时为其 ID

    public void InitItemTipPanel()
    {
        gameObject.SetActive(false);
    }

    public void Init(InterMsg.InterItem item, int typeID, string name, bool showName, bool showButtons, int ownerID = -1)
    {
        mItem = item;
        mTypeID = item != null ? System.Convert.ToInt32(item.mTypeID) : typeID;
        mOwnerID = ownerID;
        if (string.IsNullOrEmpty(name) && Global.mInterClient.mItemDesp2.ContainsKey(mTypeID))
            name = Global.mInterClient.mItemDesp2[mTypeID].mName;
        mNameLabel.text = name;
        gameObject.SetActive(true);
    }

    //使用按钮: 背包里的物品
    public void Use_Click()
    {
        if (mItem != null) ItemUser.UseItem(mItem);
        CloseTip();
    }

    public void CloseTip()
    {
        gameObject.SetActive(false);
        if (mTargetTip != null) mTargetTip.SetActive(false);
    }
}
