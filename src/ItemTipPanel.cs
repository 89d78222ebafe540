/*
 * Shows the tip for one item. Init stores the item, or only the given type id when the item is
 * null. When no name is passed, it takes the name from the client's item descriptions. The use
 * button appears only for the player's own items, and only when buttons are asked for. Use_Click
 * uses the item, stops any matching auto-equip prompt, then hides the tip and the slot's selection
 * frame.
 */
using InterMsg;
using UnityEngine;

//物品小贴士
public class ItemTipPanel : MonoBehaviour
{
    public GameObject mTargetTip;//被点中格子的选中框
    public UILabel mNameLabel;
    public InterItem mItem;
    public int mTypeID;
    public int mOwnerID = -1;//他人的物品时为其 ID
    public GameObject UseButton;//使用: 只对自己背包里的物品

    public void InitItemTipPanel()
    {
        gameObject.SetActive(false);
    }

    public void Init(InterItem item, int typeID, string name, bool showName, bool showButtons, int ownerID = -1)
    {
        mItem = item;
        mTypeID = item != null ? item.mTypeID : typeID;
        mOwnerID = ownerID;
        if (string.IsNullOrEmpty(name) && Global.mInterClient.mItemDesp2.ContainsKey(mTypeID))
            name = Global.mInterClient.mItemDesp2[mTypeID].mName;
        mNameLabel.text = name;
        // An ownerID of -1 means the item is the player's own, so another player's item never gets
        // a use button, even when showButtons is true.
        UseButton.SetActive(showButtons && ownerID == -1);
        gameObject.SetActive(true);
    }

    //使用按钮: 背包里的物品
    public void Use_Click()
    {
        if (mItem != null) ItemUser.UseItem(mItem);
        ChangItemTips prompt = Global.uiMsgReceive.mChangItemTips;//用的正是更好装备提示倒计时要装的: 提示关掉, 不再自动装备
        // The prompt is closed only when both position and type id match, so a prompt for another
        // item keeps counting down.
        if (mItem != null && ChatMessage.isChangItem && prompt.position == mItem.mPosition && prompt.typeID == mItem.mTypeID) prompt.CloseChange();
        CloseTip();
    }

    public void CloseTip()
    {
        gameObject.SetActive(false);
        if (mTargetTip != null) mTargetTip.SetActive(false);
    }
}
