// 备用服务器地址 (host:port)
public class IpAddr
{
	public string Ip;
}
