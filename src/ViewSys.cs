/// <summary>
/// Only wraps the MsgDirection enum and has no members of its own.
/// </summary>
public class ViewSys
{
    public enum MsgDirection
    {
        ViewToViewDirect = 1,//面板直接打开
    }
}
