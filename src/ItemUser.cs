/*
 * Uses a bag item by fetching its definition through EquipUtil.GetDesp, then asking the client to
 * use it in OnGetDesp.
 */
using InterMsg;
using UnityEngine;

public class ItemUser
{
    public ItemUser()
    {
    }

    /// <summary>
    /// 使用道具
    /// </summary>
    /// <param name="it"></param>
    public static void UseItem(InterItem it)
    {
        EquipUtil.GetDesp(it.mTypeID, OnGetDesp, it);
    }

    static void OnGetDesp(InterItemDef itemDef, object param)
    {
        // The item passed as state from UseItem.
        InterItem it = (InterItem)param;
        // 要开宝箱需要检查背包空间.
        if (itemDef.SubType == 9 && Global.IsBagFull())
            return;
        Global.mInterClient.BagUseItem(it.mPosition, it.mTypeID, 1);
    }


}
