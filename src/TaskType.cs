/// <summary>
/// 资源加载任务的类型。
/// </summary>
public enum TaskType
{
    ITEM,
    MAP,
    NeedntUnload,
}
