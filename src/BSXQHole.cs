/// <summary>
/// 宝石镶嵌的一个孔：孔序号、可镶嵌的宝石类型、已镶嵌的宝石编号。
/// </summary>
public class BSXQHole
{
    public int HoleIndex;
    public int type;
    public int gemID;
}
