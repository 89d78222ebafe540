/*
 * Holds type, bag position, count, bind flag and icon texture; Gems and Feathers extend it.
 */
using UnityEngine;

/// <summary>
/// 背包中的宝石碎片（合成用）。
/// </summary>
public class GemChips
{
    public int TypeID;
    public int Pos;
    public int Num;
    public bool Bind;
    public Texture2D mTex;
}
