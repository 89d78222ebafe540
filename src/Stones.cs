/// <summary>
/// 背包中的强化石（合成用）。
/// </summary>
public class Stones : GemChips
{
    public int Level;
}
