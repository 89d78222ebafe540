/*
 * A lazily created single instance. GetAllIps builds a new one-element array on each call, holding
 * config.serveripaddr.
 */
using UnityEngine;

/// <summary>
/// 启动配置：可用的服务器地址列表（取自设置 serverIp，http 端口 httpPort）。
/// </summary>
public class Initializer
{
    private static Initializer mInstance;

    public static Initializer GetInstance()
    {
        if (mInstance == null)
            mInstance = new Initializer();
        return mInstance;
    }

    public IpAddr[] GetAllIps()
    {
        IpAddr ip = new IpAddr();
        ip.Ip = config.serveripaddr;
        return new IpAddr[] { ip };
    }
}
