using UnityEngine;

// 地图资源加载: 传送门和安全区的帧数据, 从设置里的 HTTP 服务器取
public class NetLoaderMaster
{
	public VDD mMapconnVDD;

	public VDD mSafeareaVDD;

	public string mUrl;

	public string mVersion;

	// ip 参数是代码里写死的地址, 不用; 地址取自设置 (serverIp, httpPort)
	public void TheInit (string path, string version, string ip)
	{
		mVersion = version;
		mUrl = "http://" + config.serveripaddr + "/" + path;
		mMapconnVDD = new VDD (new WWW (mUrl + "data/vdd/mapconn.txt"));
		mSafeareaVDD = new VDD (new WWW (mUrl + "data/vdd/safearea.txt"));
	}
}
