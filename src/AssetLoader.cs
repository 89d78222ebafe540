/*
 * Runs background download jobs for asset bundles, with one FIFO queue and one polling coroutine
 * for each TaskType except ITEM and NeedntUnload. A job is keyed by its path, or by a map key for
 * MAP jobs. While it loads, the job is registered under that key in the shared AssetManager, so a
 * job with the same key on another queue waits until that entry is marked done. Once the download
 * finishes, the bundle is decrypted if the job asks for it, handed to the job's callbacks, then
 * unloaded and dropped from the manager.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class AfAssetLoader : MonoBehaviour {

	Dictionary<TaskType, Queue<AssetInfo>>	_taskMap;
	private AssetManager _assetManager ;
	List<TaskType> _ignoreTypes;

	public AfAssetLoader()
	{
		// The manager singleton is fetched here. The ignored types get no queue or coroutine in
		// Awake, so jobs of those types have nowhere to go.
		_assetManager = AssetManager.Instance ();
		_ignoreTypes = new List<TaskType> { TaskType.ITEM, TaskType.NeedntUnload };
	}

	void Awake () 
	{
		_taskMap = new Dictionary<TaskType, Queue<AssetInfo>>();

		Array taskTypes = Enum.GetValues(typeof(TaskType));
	

		foreach(TaskType type in taskTypes)
		{
			if (_ignoreTypes.Contains(type))
				continue;

			var newQueue = new Queue<AssetInfo>();

			_taskMap.Add(type, newQueue);

			StartCoroutine(Work(newQueue));
		}


	}
	public void ClearJob(TaskType taskType)
	{
		// Drops only pending jobs; a job the coroutine has already dequeued still runs to the end.
		_taskMap[taskType].Clear ();
	}

	public void AddAssetJobs(AssetInfo info)
	{
		// info.tasktype must be a type that got a queue in Awake. ITEM, which is the AssetInfo
		// default, and NeedntUnload make the indexer throw KeyNotFoundException, and so does any
		// call made before Awake.
		_taskMap[info.tasktype].Enqueue(info);
	}
	
	IEnumerator Work(Queue<AssetInfo> queue)
	{
		while(true)
		{
			if(queue.Count > 0)
			{


				AssetInfo info = queue.Peek();
				queue.Dequeue();
				string managerKey = getManagerKey(info);

				AFAssetBundle afAssetBundle;



				// Another job holds this key, so this one polls every 0.1 s until that job is
				// marked done. Then a null bundle means the entry is deleted and this job
				// downloads again; otherwise the callbacks get the entry's bundle and null bytes.
				if(_assetManager.Has(managerKey))
				{
					afAssetBundle = _assetManager.Get(managerKey);

					while(!afAssetBundle.isLoadDone)
					{
						yield return new WaitForSeconds (0.1f);
					}
					if(afAssetBundle.assetBundle  == null)
						_assetManager.Del(managerKey);
					else{
						info.doDelegate(_assetManager.Get(managerKey).assetBundle, null);
						break;
					}
				}

				WWW www = new WWW(info.path);
				afAssetBundle = new AFAssetBundle();
				// The entry is added before the first yield, so jobs with the same key on other
				// queues see it and wait. Add throws if the key is still present.
				_assetManager.Add(managerKey, afAssetBundle);
				yield return www;
				// On an error the job is dropped with no callback, and the loop goes on to the
				// next job without restarting the coroutine.
				if(www.error!=null)
				{
					Debug.Log(www.error + "\n" + info.path);
					afAssetBundle.isLoadDone = true;
					_assetManager.Del(managerKey);
					continue;
				}
				if(info.needDecode)
				{
					// A carrier-network reply that is an HTML page counts as a failed load;
					// neither branch then calls back, but the entry is still released below.
					if(!is3GLoadFail(www))
					{
						byte[] buf = AfDecode.decryptData(www.bytes);
						// The bundle is built synchronously from the decrypted copy, and the
						// callbacks run one frame later.
						var bundle = AssetBundle.CreateFromMemoryImmediate(buf);
						yield return null;
						SetAfAssetBundle(info, afAssetBundle, bundle);

						info.doDelegate(bundle, www.bytes);

						// The bundle is unloaded with false, which keeps the assets the callback
						// took, and its entry is removed. The Del further down therefore only
						// matters when no bundle was made.
						UnloadAssetBunlde(managerKey, bundle);
						bundle = null;
					}	
						
				}else if(!is3GLoadFail(www))
				{
					AssetBundle assetBd = www.assetBundle;
					SetAfAssetBundle(info, afAssetBundle, assetBd);
                    info.doDelegate(assetBd, www.bytes);

					UnloadAssetBunlde(managerKey, assetBd);

				}
				afAssetBundle.isLoadDone = true;//载入失败时等同一个key的任务也要放行
				_assetManager.Del(managerKey);
				www = null;
				yield return null;
				// Leaving the loop ends this coroutine after every finished or reused job; the
				// last line then starts a fresh Work on the same queue.
				break;
			}
			yield return new WaitForSeconds (0.05f);
		}
		StartCoroutine (Work (queue));
	}

	private static void SetAfAssetBundle(AssetInfo info, AFAssetBundle afAssetBundle, AssetBundle bundle)
	{
		afAssetBundle.isLoadDone = true;
		afAssetBundle.assetBundle = bundle;
		afAssetBundle.taskType = info.tasktype;
	}

	private string getManagerKey(AssetInfo info)
	{
		if(info.tasktype == TaskType.MAP)
		{
			// MAP jobs must carry a MapItemInfo in param; any other object throws
			// InvalidCastException here.
			MapItemInfo mapInfo = (MapItemInfo)info.param;
			return mapInfo.mapManagerKey;
		}
		else
		{
			return info.path;
		}
	}
	private void UnloadAssetBunlde(string url, AssetBundle assetBundle)
	{
		if(assetBundle != null)
		{
			assetBundle.Unload(false);
			_assetManager.Del(url); 
		}
	}
	private bool is3GLoadFail(WWW www)
	{
		bool isFail = false;
		// True only on a mobile data connection when the body holds "<html>" before "</html>". On
		// Wi-Fi or wired connections this never fails a load.
		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork &&
		   www.text != null &&
		   www.text.Contains("<html>") && www.text.Contains("</html>") && 
		   www.text.IndexOf("<html>") < www.text.IndexOf("</html>")) 
        {
			isFail = true;
		}
		return isFail;
	}
}

public class AssetInfo {
		
	/// <summary>
	/// Only one of the two callbacks is set by each constructor; AIClone sets both from the source.
	/// </summary>
	public loadAssetBundleComplete cbfunc;
	public loadAssetAndSave loadAndSave;
	public object param;
	public string path;
	public bool needDecode = true;
	public TaskType tasktype = TaskType.ITEM;
	
	public AssetInfo(string path, loadAssetBundleComplete cbfunc, object param)
	{
		this.cbfunc = cbfunc;
		this.param = param;
		this.path = path;
	}
	public AssetInfo(string path, loadAssetAndSave loadAndSave, object param)
	{
		this.loadAndSave = loadAndSave;
		this.param = param;
		this.path = path;
	}

	/// <summary>
	/// Uses the bundle's mainAsset, falling back to the first of LoadAllAssets. A null bundle or no
	/// asset at all returns without calling either callback, and when both are set both run.
	/// </summary>
	public void doDelegate(AssetBundle bundle, byte[] buf)
	{
		if(bundle == null)
			return;
		UnityEngine.Object mainAsset = null;
		if (bundle.mainAsset != null) {
			mainAsset = bundle.mainAsset;
		} else {
			var assets = bundle.LoadAllAssets();
			if (assets != null && assets.Length > 0) {
				mainAsset = assets[0];
			}
		}
		if(mainAsset == null){
			Debug.Log("!!!mainAsset");
			return;
		}
		if(cbfunc != null)
			cbfunc(mainAsset, param);
        if (loadAndSave != null)
            loadAndSave(buf, mainAsset, param);

	}
	
	/// <summary>
	/// Makes a shallow copy: the delegates and param object are shared with the source.
	/// </summary>
	public static AssetInfo AIClone(AssetInfo info)
	{
		AssetInfo assetinfo = new AssetInfo(info.path, info.loadAndSave, info.param);
		assetinfo.cbfunc = info.cbfunc;
		assetinfo.needDecode = info.needDecode;
		assetinfo.tasktype = info.tasktype;
		return assetinfo;
	}
	
    public delegate void loadAssetBundleComplete(UnityEngine.Object prefab, object param);
    public delegate void loadAssetAndSave(byte[] buff, UnityEngine.Object prefab, object param);
}
