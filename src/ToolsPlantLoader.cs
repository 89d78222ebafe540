/*
 * Collection timer: Awake registers it as DisplayMap.mPlantLoading, StartToCollectPlant shows it
 * and resets the clock, and after mCollectTime seconds Update stops it and picks up the target.
 */
using UnityEngine;
using InterMsg;

// 采集进度: 开始采集后 mCollectTime 秒采到 (拾取该采集物)
public class ToolsPlantLoader : MonoBehaviour
{
	public bool mShowLoading;

	public float mCollectTime = 3f;

	private float mTime;

	void Awake ()
	{
		DisplayMap.mPlantLoading = this;
	}

	public void StartToCollectPlant ()
	{
		mShowLoading = true;
		mTime = 0;
		gameObject.SetActive (true);
	}

	public void StopLoading ()
	{
		mShowLoading = false;
		DisplayMap.mIsCollecting = false;
		gameObject.SetActive (false);
	}

	// 采集前下坐骑
	public void DownMount ()
	{
		if (DisplayMap.mTarget != null) {
			DisplayMap.mTarget.mSetectMount = false;
			DisplayMap.mTarget.Dress (3, DisplayMap.mTarget.quickMountId);
		}
	}

	void Update ()
	{
		if (!mShowLoading) {
			return;
		}
		mTime += Time.deltaTime;
		if (mTime < mCollectTime) {
			return;
		}
		StopLoading ();
		// A non-zero last found target ID is used as is; otherwise the first plant ghost whose
		// name matches mLastFindTargetName is taken.
		uint id = DisplayMap.mLastFindTargetID;
		lock (Global.mInterClient.mMap.mGhosts) {
			foreach (InterGhost ig in Global.mInterClient.mMap.mGhosts.Values) {
				if (id == 0 && ig.mType == (int)PlayerType.OBJ_TYPE_PLANT && ig.mName == DisplayMap.mLastFindTargetName) {
					id = ig.mID;
				}
			}
		}
		// If neither gives an ID, the timer ends with nothing picked up.
		if (id != 0) {
			Global.mInterClient.PickUp (id);
		}
	}
}
