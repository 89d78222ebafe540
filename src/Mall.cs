/*
 * Shows the ingot shop as one cell per good. Enabling the panel asks the server for list (0, 0).
 * SetData then takes a dictionary with "srcid" and "data", empties the grid and asks
 * EquipUtil.GetDesp for each good's definition. AddItem builds a cell as each definition arrives
 * and sends its button messages here. Update_Icon refills the cells waiting on a downloaded icon.
 * Buy_Click buys one of the clicked cell's good, using the shop id from the last SetData.
 */
using System.Collections.Generic;
using InterMsg;
using UnityEngine;

//商城: 元宝商店的货品, 一件一格 (MallItem); 格子的购买按钮买一件
public class Mall : MonoBehaviour
{
    public GameObject mItemPrefab;//MallItem
    public UIGrid mGrid;
    private uint mShopID;

    void OnEnable()
    {
        Global.mInterClient.VcoinShopList(0, 0);
    }

    //商店列表 {srcid,data:List<InterGoods>}
    public void SetData(object msg)
    {
        Dictionary<object, object> shop = (Dictionary<object, object>)msg;
        // The boxed value must be a uint, or the cast throws.
        mShopID = (uint)shop["srcid"];
        foreach (Transform t in mGrid.transform) Destroy(t.gameObject);
        foreach (InterGoods good in (List<InterGoods>)shop["data"])
            EquipUtil.GetDesp(good.type_id, AddItem, good);
    }

    void AddItem(InterItemDef def, object param)
    {
        InterGoods good = (InterGoods)param;
        GameObject go = NGUITools.AddChild(mGrid.gameObject, mItemPrefab);
        go.name = "MallItem" + good.pos;
        go.GetComponent<UIButtonMessage>().target = gameObject;//购买按钮的消息发到商城
        go.GetComponent<MallItem>().Init(def.mName, good.price, good.price_type, "data/i/" + ToolsID2String.tran(def.mIconID) + ".png", good.hot, good.guild, good.limit, good);
        // The grid is repositioned after every added cell, so it stays laid out however the
        // description callbacks arrive.
        mGrid.Reposition();
    }

    //格子的图标到了 (1040): 用这个图标的格子再装一次
    public void Update_Icon(string url)
    {
        foreach (MallItem item in mGrid.GetComponentsInChildren<MallItem>())
            if (item.mTextUrl == url) item.Init(item.Name, item.mSprice, item.mType, url, item.mIsHotSell, item.mGuildItem.activeSelf, item.mLimitNum, item.mGoods);
    }

    void Buy_Click(GameObject button)
    {
        // GetComponentInParent climbs from the clicked button to its cell's MallItem.
        InterGoods good = button.GetComponentInParent<MallItem>().mGoods;
        Global.mInterClient.NpcBuy(mShopID, Global.mInterClient.mVcoinShopNpc.mNpcGoodPage, good.pos, good.good_id, good.type_id, 1);
    }
}
