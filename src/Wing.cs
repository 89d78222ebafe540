/*
 * Wing panel: each enable destroys the grid's children and asks EquipUtil.GetDesp for the
 * definition of every bag item that is a wing; AddItem then builds a WingItem cell and requests
 * its icon, and clicks come back to ItemTip with the bag position.
 */
using InterMsg;
using UnityEngine;

//翅膀面板: 背包里的翅膀一件一格 (WingItem), 点格子看物品
public class Wing : MonoBehaviour
{
    public GameObject mItemPrefab;//WingItem
    public UIGrid mGrid;

    void OnEnable()
    {
        // Destroy takes effect at the end of the frame, so old cells still sit under the grid
        // during this call.
        foreach (Transform t in mGrid.transform) Destroy(t.gameObject);
        lock (Global.mInterClient.mMainCharacter.mItems)
            foreach (InterItem it in Global.mInterClient.mMainCharacter.mItems.Values)
                if (InterItemDef.IsPosInBag(it.mPosition) && InterItemDef.IsWingEquip(it.mTypeID)) EquipUtil.GetDesp(it.mTypeID, AddItem, it);
    }

    void AddItem(InterItemDef def, object param)
    {
        InterItem it = (InterItem)param;
        GameObject go = NGUITools.AddChild(mGrid.gameObject, mItemPrefab);
        go.name = "WingItem" + it.mPosition;
        WingItem item = go.GetComponent<WingItem>();
        item.target = gameObject;
        item.functionName = "ItemTip";
        item.Msg = it.mPosition.ToString();
        item.ItemTypeID = def.mTypeID;
        item.ItemLabel.text = item.ItemLabelName = def.mName;
        item.SetQuality(Global.uiMsgReceive.Res_ItemEffect, def.mQuality);
        item.ItemIconID = ToolsID2String.tran(def.mIconID);
        // Icons already cached reach SetIcon during this call; others arrive when their download
        // ends.
        Global.netload.LoadData("data/i/" + item.ItemIconID + ".png", SetIcon, item, true);
        mGrid.Reposition();
    }

    //格子的图标到了
    void SetIcon(object data, object item)
    {
        // A failed download passes null and leaves the cell without an icon.
        if (data != null) ((WingItem)item).ItemTexture.mainTexture = Global.byte2texture((byte[])data);
    }

    //格子的消息: 背包位置
    void ItemTip(string pos)
    {
        Global.uiMsgReceive.itemTipPanel.Init(Global.mInterClient.mMainCharacter.mItems[int.Parse(pos)], 0, string.Empty, true, true);
    }
}
