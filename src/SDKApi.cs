/*
 * Static bridge to a Java class on Android: each call opens an AndroidJavaClass for the SDK class,
 * calls one static method with the given arguments and disposes the handle.
 */
using UnityEngine;

/// <summary>
/// 与平台SDK（com.brivania.library.AFSDK）交互的静态接口。
/// </summary>
public class SDKApi
{
    private const string AF_SDK_CLASS = "com.brivania.library.AFSDK";

    public static void U3D_SendToAndroid(string method, params object[] args)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(AF_SDK_CLASS))
        {
            jc.CallStatic(method, args);
        }
    }

    public static T U3D_GetFromLibrary<T>(string method, params object[] args)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(AF_SDK_CLASS))
        {
            return jc.CallStatic<T>(method, args);
        }
    }

    //电量 0~1（SDK 返回百分比）
    public static float getBatteryPercent()
    {
        // The SDK gives an integer percent, so 73 becomes 0.73.
        return U3D_GetFromLibrary<int>("A_GetBattery") / 100f;
    }

    //登录后通知SDK检查更新（渠道号 fromId）
    public static void update(MonoBehaviour owner, string fromId)
    {
        U3D_SendToAndroid("A_Update", fromId);
    }
}
