/*
 * Device fields reported during login verification; os starts as the current platform name and aid
 * starts empty.
 */
using UnityEngine;

/// <summary>
/// 登录验证时上报的设备信息。
/// </summary>
public class DeviceData
{
    public string uid;
    public string os = Application.platform.ToString();
    public string u3d_id;
    public string mac;
    public string device_id;
    public string serial;
    public string android_id;
    public string imsi;
    public string aid = string.Empty;
}
