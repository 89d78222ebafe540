/*
 * Holds map objects keyed by mParam and splits other players into hidden and shown maps.
 * add_object files a player under its existing HideObj flag. remove_object and Clear keep all
 * three maps in step. SetHidePlayer rebuilds the split from DisplayMap.mShowPlayerNum and
 * refreshes each player's outfit.
 */
using System.Collections.Generic;

// 地图上的物体层: 按 ID 找物体, 以及其他玩家的显示/隐藏 (同屏显示人数 DisplayMap.mShowPlayerNum, -1 为不限)
public class DisplayLayer
{
	public Dictionary<uint, DisplayPixesObject> mObjects = new Dictionary<uint, DisplayPixesObject> ();

	public Dictionary<uint, DisplayPixesObject> HideObjs = new Dictionary<uint, DisplayPixesObject> ();

	public Dictionary<uint, DisplayPixesObject> UnHideObjs = new Dictionary<uint, DisplayPixesObject> ();

	public void add_object (DisplayPixesObject obj)
	{
		// Adding the same mParam again overwrites the earlier entry instead of throwing.
		mObjects [obj.mParam] = obj;
		if (IsOtherPlayer (obj)) {
			if (obj.HideObj) {
				HideObjs [obj.mParam] = obj;
			} else {
				UnHideObjs [obj.mParam] = obj;
			}
		}
	}

	public void remove_object (DisplayPixesObject obj)
	{
		mObjects.Remove (obj.mParam);
		HideObjs.Remove (obj.mParam);
		UnHideObjs.Remove (obj.mParam);
	}

	public DisplayPixesObject find_object (uint id)
	{
		DisplayPixesObject obj;
		mObjects.TryGetValue (id, out obj);
		return obj;
	}

	public void Clear ()
	{
		mObjects.Clear ();
		HideObjs.Clear ();
		UnHideObjs.Clear ();
	}

	private bool IsOtherPlayer (DisplayPixesObject obj)
	{
		// Other players are humans or SLAVE2 objects that are neither the main character nor its
		// slave.
		return obj.mIsMain == 0 && obj.mIsMainSlave == 0 && (obj.mObjectType == (int)PlayerType.OBJ_TYPE_HUMAN || obj.mObjectType == (int)PlayerType.OBJ_TYPE_SLAVE2);
	}

	// 按同屏人数重新决定哪些玩家显示
	public void SetHidePlayer ()
	{
		HideObjs.Clear ();
		UnHideObjs.Clear ();
		foreach (DisplayPixesObject obj in mObjects.Values) {
			if (!IsOtherPlayer (obj)) {
				continue;
			}
			// With mShowPlayerNum at 20, the first 20 players in enumeration order are shown and
			// the 21st onward are hidden; -1 shows everyone and 0 hides all of them.
			obj.HideObj = DisplayMap.mShowPlayerNum != -1 && UnHideObjs.Count >= DisplayMap.mShowPlayerNum;
			if (obj.HideObj) {
				HideObjs.Add (obj.mParam, obj);
			} else {
				UnHideObjs.Add (obj.mParam, obj);
			}
			((DisplayObjectPlayer)obj).RefreshDress ();
		}
	}
}
