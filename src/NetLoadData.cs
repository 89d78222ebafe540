/*
 * Caches downloaded bytes by URL and tracks URLs being fetched in mLoading. Both LoadData
 * overloads check the cache first, and Load starts a Download coroutine on UIMsgReceive.instance.
 * Download either hands the bytes to a callback or, for the polling overload, sends a uiToui
 * message so the caller polls again. Only successful downloads are cached, so a failed URL is
 * fetched afresh on the next request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using InterSource;

// 网络资源 (图标等) 的下载和缓存. LoadData(url, msgType): 已缓存则返回数据, 否则开始下载并返回 null,
// 下载完成后发 uiToui {msgType, param = url}, 调用者再取一次.
public class NetLoadData
{
	private Dictionary<string, byte[]> mCache = new Dictionary<string, byte[]> ();

	private HashSet<string> mLoading = new HashSet<string> ();

	public void TheInit ()
	{
		mCache.Clear ();
		mLoading.Clear ();
	}

	public byte[] LoadData (string url, int msgType)
	{
		if (mCache.ContainsKey (url)) {
			return mCache [url];
		}
		Load (url, msgType, null, null);
		return null;
	}

	/// <summary>
	/// For a cached URL the callback runs at once inside this call; otherwise it runs later from
	/// the coroutine.
	/// </summary>
	public void LoadData (string url, System.Action<object, object> callback, object param, bool save)
	{
		if (mCache.ContainsKey (url)) {
			callback (mCache [url], param);
		} else {
			Load (url, 0, callback, param);
		}
	}

	private void Load (string url, int msgType, System.Action<object, object> callback, object param)
	{
		// Polling requests for a URL already downloading share one fetch, but each callback
		// request starts its own download so every callback gets called.
		if (callback == null && mLoading.Contains (url)) {
			return;
		}
		mLoading.Add (url);
		UIMsgReceive.instance.StartCoroutine (Download (url, msgType, callback, param));
	}

	private IEnumerator Download (string url, int msgType, System.Action<object, object> callback, object param)
	{
		string full = url.StartsWith ("http") ? url : "http://" + config.serveripaddr + "/" + url;
		WWW www = new WWW (full);
		yield return www;
		mLoading.Remove (url);
		byte[] data = null;
		if (string.IsNullOrEmpty (www.error)) {
			data = www.bytes;
			mCache [url] = data;
		}
		// A callback gets null on failure, while the polling path sends nothing, so its caller
		// keeps receiving null and each later call retries.
		if (callback != null) {
			callback (data, param);
		} else if (data != null) {
			Msgparam msg = new Msgparam ();
			msg.msgType = msgType;
			msg.param = url;
			Global.mUIReceive.SendMessage ("uiToui", msg);
		}
	}
}
