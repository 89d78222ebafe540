/*
 * Holds one cache entry for an asset bundle: the loaded bundle, a load-finished flag and a task
 * type, which defaults to ITEM.
 */
using UnityEngine;

public class AFAssetBundle
{
    public AFAssetBundle()
    {
        this.isLoadDone = false;
        this.assetBundle = null;
        this.taskType = TaskType.ITEM;
    }
    public AssetBundle assetBundle { get; set; }
    public bool isLoadDone { get; set; }
    public TaskType taskType { get; set; }
}
