using UnityEngine;

/// <summary>
/// 背包中的强化石（合成用）。
/// </summary>
public class Stones
{
    public int TypeID;
    public int Pos;
    public int Num;
    public bool Bind;
    public int Level;
    public Texture2D mTex;
}
