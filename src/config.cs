/*
 * Every address is built from the host settings serverIp and httpPort once, when the class
 * initialises, so a later change to those settings leaves these fields as they were.
 */
using UnityEngine;

/// <summary>
/// 客户端地址配置：全部取自宿主的设置（data/settings.json 的 serverIp、httpPort）。
/// </summary>
public class config
{
    static string Host { get { return Application.Settings["serverIp"] + ":" + Application.Settings["httpPort"]; } }

    //服务器地址（http 主机:端口）
    public static string serveripaddr = Host;
    //服务器列表
    public static string cdn_address_xml = "http://" + Host + "/serverlist.xml";
    //公告接口
    public static string severurl = "http://" + Host + "/server/getjson.php";
    //包内资源
    public static string ASSERT_PATH = "http://" + Host + "/assets/";
    //送审版本（隐藏部分功能）
    public static bool SongShen = false;
}
