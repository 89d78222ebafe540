/*
 * Adds up mZipNum over bag items (positions 0 to 49) of one type, under a lock on mItems; worn
 * items are skipped. For example, stacks of 5 and 3 give 8.
 */
using InterMsg;

/// <summary>
/// 背包物品工具。
/// </summary>
public class ItemUtil
{
    //背包中某种物品的总数量
    public static int CountItemNumber(int typeID)
    {
        int count = 0;
        lock (Global.mInterClient.mMainCharacter.mItems)
        {
            foreach (InterItem item in Global.mInterClient.mMainCharacter.mItems.Values)
            {
                if (item.mTypeID == typeID && InterItemDef.IsPosInBag(item.mPosition))
                    count += item.mZipNum;
            }
        }
        return count;
    }
}
