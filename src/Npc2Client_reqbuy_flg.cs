/// <summary>
/// 请求商城列表的标记。
/// </summary>
public enum Npc2Client_reqbuy_flg
{
    /// <summary>
    /// The only flag value defined for a shop-list request.
    /// </summary>
    ACTIVITY = 1,
}
