/// <summary>
/// 背包中的宝石（合成用）：类型与等级由物品编号得出。
/// </summary>
public class Gems : GemChips
{
    public int Type;
    public int Level;
}
