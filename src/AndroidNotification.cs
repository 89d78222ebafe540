/*
 * Hands a named library call and its arguments to SDKApi.U3D_GetFromLibrary and returns the result
 * as T.
 */
using UnityEngine;

/// <summary>
/// 从平台SDK（com.brivania.library.AFSDK）读取设备信息。
/// </summary>
public class AndroidNotification
{
    public static T U3D_GetFromLibrary<T>(string method, params object[] args)
    {
        return SDKApi.U3D_GetFromLibrary<T>(method, args);
    }
}
