/*
 * Undoes a byte-wise transform on downloaded asset bundle data and builds a bundle from the
 * result, either from a raw array or from a finished WWW download.
 */
using UnityEngine;

public class AfDecode {
    private const int CHUNK_SIZE = 9;
    /// <summary>
    /// AB解码
    /// </summary>
    /// <param name="data">加密数组</param>
    /// <returns>解密数组</returns>
    public static byte[] decryptData(byte[] data) {
        int j = 0;
        for (int i = (data.Length - 1); i >= 0; i--) {
            // Each 512-byte block gets its own offset: indices 0 to 511 drop by 1 and 512 to 1023
            // drop by 2. Byte arithmetic wraps, and the input array is changed in place and
            // returned.
            j = (i >> CHUNK_SIZE) + 1;
            data[i] = (byte)(data[i] - j);
        }
        return data;
    }

    /// <summary>
    /// 加载Www资源 并解密
    /// </summary>
    /// <param name="www">需要解码的资源</param>
    /// <returns>返回AssetBundleCreateRequest并解码过</returns>
    public static AssetBundleCreateRequest deCodeWWW(WWW www) {
        if (www.error != null)
            Debug.Log(www.error);
		// Any bundle the WWW already built is unloaded, keeping its loaded assets, before another
		// bundle is created from the same bytes.
		if (www.assetBundle != null)
			www.assetBundle.Unload(false);
        var buf = AfDecode.decryptData(www.bytes);
        var request = AssetBundle.CreateFromMemory(buf);
        buf = null;
        return request;
    }
}
