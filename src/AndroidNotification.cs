using UnityEngine;

/// <summary>
/// 从平台SDK（com.brivania.library.AFSDK）读取设备信息。
/// </summary>
public class AndroidNotification
{
    private const string AF_SDK_CLASS = "com.brivania.library.AFSDK";

    public static T U3D_GetFromLibrary<T>(string method, params object[] args)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(AF_SDK_CLASS))
        {
            return jc.CallStatic<T>(method, args);
        }
    }
}
