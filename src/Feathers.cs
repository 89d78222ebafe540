using UnityEngine;

/// <summary>
/// 背包中的羽毛（合成用）。
/// </summary>
public class Feathers
{
    public int TypeID;
    public int Pos;
    public int Num;
    public bool Bind;
    public int Level;
    public Texture2D mTex;
}
