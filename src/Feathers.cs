/// <summary>
/// 背包中的羽毛（合成用）。
/// </summary>
public class Feathers : GemChips
{
    public int Level;
}
