using UnityEngine;

/// <summary>
/// 背包中的宝石（合成用）：类型与等级由物品编号得出。
/// </summary>
public class Gems
{
    public int TypeID;
    public int Pos;
    public int Num;
    public bool Bind;
    public int Type;
    public int Level;
    public Texture2D mTex;
}
