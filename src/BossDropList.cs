/*
 * Static lists shared by the boss list and the drop display: entries, the drop-slot objects
 * already created, and the elite and world boss drop strings. ClearBossDropReward destroys each
 * created slot object before it empties that list. AllClear empties every list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// BOSS 列表与掉落展示的共享数据。
/// </summary>
public class BossDropList
{
    public static List<TesewanfaItem> itemList = new List<TesewanfaItem>();
    //已创建的掉落物品格
    public static List<GameObject> BoosdropReward = new List<GameObject>();
    //精英/世界 BOSS 掉落："名称:图标_名称:图标..."
    public static List<string> JYBossdropRewardList = new List<string>();
    public static List<string> SJBossdropRewardList = new List<string>();

    public static void ClearBossDropReward()
    {
        foreach (GameObject obj in BoosdropReward)
        {
            Object.Destroy(obj);
        }
        BoosdropReward.Clear();
    }

    public static void AllClear()
    {
        itemList.Clear();
        ClearBossDropReward();
        JYBossdropRewardList.Clear();
        SJBossdropRewardList.Clear();
    }
}
