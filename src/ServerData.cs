/// <summary>
/// 登录时的服务器数据，连接新服务器前清理。
/// </summary>
public class ServerData
{
    public void DestroyTheEnd()
    {
    }
}
