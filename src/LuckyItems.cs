/*
 * Holds one bag slot's lucky item as public fields with no behaviour; mTex caches its icon.
 */
using UnityEngine;

/// <summary>
/// 背包中的幸运物品（合成时增加成功率）。
/// </summary>
public class LuckyItems
{
    public int TypeID;
    public int Pos;
    public int Num;
    public bool Bind;
    public int AddLuckPoint;
    public Texture2D mTex;
}
