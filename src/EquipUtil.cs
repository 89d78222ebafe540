/*
 * Looks up item definitions in the shared mItemDesp2 cache, by id or by name. When the definition
 * is already cached, the callback runs at once. Otherwise the definition is requested and a
 * coroutine hosted on Global.uiMsgReceive checks the cache again. It calls back at most once, and
 * not at all if nothing arrives within about 4 s. GetEffectColor maps quality to an effect name,
 * gated by the DisplayMap flags.
 */
using System.Collections;
using InterMsg;
using UnityEngine;

/// <summary>
/// 物品描述工具：取得物品定义（没有时向服务器请求，到达后回调），品质对应的特效名。
/// </summary>
public class EquipUtil
{
    //按物品编号取描述
    public static void GetDesp(int typeID, System.Action<InterItemDef, object> callback, object param)
    {
        InterItemDef def = Find(typeID, null);
        if (def != null)
        {
            callback(def, param);
            return;
        }
        Global.mInterClient.GetItemDesp(typeID, string.Empty);
        Global.uiMsgReceive.StartCoroutine(WaitDesp(typeID, null, callback, param));
    }

    //按物品名取描述
    public static void GetDesp(string name, System.Action<InterItemDef, object> callback, object param)
    {
        InterItemDef def = Find(0, name);
        if (def != null)
        {
            callback(def, param);
            return;
        }
        Global.mInterClient.GetItemDesp(0, name);
        Global.uiMsgReceive.StartCoroutine(WaitDesp(0, name, callback, param));
    }

    static InterItemDef Find(int typeID, string name)
    {
        // The cache is read under a lock on the dictionary itself.
        lock (Global.mInterClient.mItemDesp2)
        {
            // A null name means lookup by id; with a name, typeID is ignored and the first
            // definition with that exact name wins.
            if (name == null)
                return Global.mInterClient.mItemDesp2.ContainsKey(typeID) ? Global.mInterClient.mItemDesp2[typeID] : null;
            foreach (InterItemDef def in Global.mInterClient.mItemDesp2.Values)
            {
                if (def.mName == name)
                    return def;
            }
        }
        return null;
    }

    //等待服务器返回物品描述（最多 20 次，每次 0.2 秒）
    static IEnumerator WaitDesp(int typeID, string name, System.Action<InterItemDef, object> callback, object param)
    {
        for (int i = 0; i < 20; i++)
        {
            // The wait comes before the first check because the request was only just sent.
            yield return new WaitForSeconds(0.2f);
            InterItemDef def = Find(typeID, name);
            if (def != null)
            {
                callback(def, param);
                yield break;
            }
        }
    }

    //品质对应的特效图名，未开启该品质特效时为空
    public static string GetEffectColor(int quality)
    {
        // Quality 3 yields "Yellow"; qualities outside 1 to 5, or a disabled flag, give an empty
        // string.
        switch (quality)
        {
            case 1: return DisplayMap.mBlueEffectFlag ? "Blue" : string.Empty;
            case 2: return DisplayMap.mPurpleEffectFlag ? "Purple" : string.Empty;
            case 3: return DisplayMap.mGoldenEffectFlag ? "Yellow" : string.Empty;
            case 4: return DisplayMap.mOrangeEffectFlag ? "Orange" : string.Empty;
            case 5: return DisplayMap.mRedEffectFlag ? "Red" : string.Empty;
            default: return string.Empty;
        }
    }
}
