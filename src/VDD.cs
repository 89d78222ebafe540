/*
 * Frame offsets load lazily: the constructor keeps a pending WWW, and every getter first calls
 * Check, which parses the text once the download is done and then drops the request. A failed
 * download leaves mPX and mPY empty and mAF null, so the getters return 0 and null.
 */
using UnityEngine;
using System.Collections.Generic;

// 动画帧数据: 每帧的偏移 (文本, 一行一帧 "px py"), 和图集 (空白, 每帧一个名字)
public class VDD
{
	public tk2dSpriteCollectionData mAF;

	public List<int> mPX = new List<int> ();

	public List<int> mPY = new List<int> ();

	private WWW mWWW;

	public VDD ()
	{}

	public VDD (WWW www)
	{
		mWWW = www;
	}

	private void Check ()
	{
		if (mWWW == null || !mWWW.isDone) {
			return;
		}
		if (string.IsNullOrEmpty (mWWW.error)) {
			foreach (string line in mWWW.text.Split ('\n')) {
				// Separators are spaces, commas, tabs or carriage returns; lines with fewer than
				// two numbers are skipped, but a non-numeric value throws.
				string[] p = line.Split (new char[]{ ' ', ',', '\t', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
				if (p.Length >= 2) {
					mPX.Add (int.Parse (p [0]));
					mPY.Add (int.Parse (p [1]));
				}
			}
			// 图集: 美术是空白的替身, 每帧一个名字 "0".."N-1"
			GameObject go = new GameObject ("VDD");
			go.SetActive (false);
			mAF = go.AddComponent<tk2dSpriteCollectionData> ();
			for (int i = 0; i < mPX.Count; i++) {
				mAF.spriteNames.Add (i.ToString ());
			}
		}
		mWWW = null;
	}

	public tk2dSpriteCollectionData getAF ()
	{
		Check ();
		return mAF;
	}

	public int getPX (int frame)
	{
		Check ();
		// A frame out of range reads as offset 0.
		return frame >= 0 && frame < mPX.Count ? mPX [frame] : 0;
	}

	public int getPy (int frame)
	{
		Check ();
		return frame >= 0 && frame < mPY.Count ? mPY [frame] : 0;
	}
}
