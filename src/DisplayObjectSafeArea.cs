/*
 * Draws the outline of a diamond of sprite tiles around a centre tile. SetSafeareaData stores the
 * size and centre, then Init lays out the outline. For each dx, Init places a tile at dy = sz -
 * |dx| and at its mirror -dy, reusing MapUni2D copies of the mUni2dMap prefab, which are parented
 * to this object. Each successful call moves mCurID through 0 to 9, and that value is used as both
 * the sprite id and the offset index into the shared DisplayMap.mSafeareaVDD.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using InterSource;

public class DisplayObjectSafeArea : MonoBehaviour
{
	public int mCurID;
	
	public int key;

	public int mUpdateTime;

	public int mSafeareaSize;

	public int mSafeareaX;

	public int mSafeareaY;

	public MapUni2D mUni2dMap;

	public Vector2 pt = new Vector2 (0, 0);

	/// <summary>
	/// Holds one MapUni2D per tile, keyed by (x &lt;&lt; 16) + y, so tile (10, 5) gives 655365.
	/// Entries stay across calls and are reused when a tile repeats.
	/// </summary>
	public Dictionary<int, MapUni2D> mSafeareaMap = new Dictionary<int, MapUni2D>(); 
	
	private void Start ()
	{
		
	}

	public void SetSafeareaData(int size,int x,int y)
	{
		mSafeareaSize = size;
		mSafeareaX = x;
		mSafeareaY = y;
		Init();
	}
	
	private void Init ()
	{
		// A size of zero or less returns before mCurID advances, so existing tiles stay as they
		// are.
		if(mSafeareaSize<=0)
		{
			return;
		}
		if (DisplayMap.mSafeareaVDD != null && DisplayMap.mSafeareaVDD.getAF () != null) {
			VDD vdd = DisplayMap.mSafeareaVDD;
			mUpdateTime = 0;
			mCurID++;
			if(mCurID>=10)
			{
				mCurID=0; 
			}
			// Size 3 gives sz = 2, so dx runs from -2 to 2 with dy 0, 1, 2, 1, 0. Mirroring the
			// nonzero dy values gives 8 tiles. Size 1 places only the centre tile.
			int sz =mSafeareaSize -1;
			MapUni2D unit = null;
			for (int dx = -sz; dx <= sz; dx++) {
				int dy = sz - Math.Abs (dx); 
				pt.x = (mSafeareaX + dx) * GameMap.TileWidth + 24 -35+ vdd.getPX (mCurID);
				pt.y = (mSafeareaY + dy) * GameMap.TileHeight + 64-140 + vdd.getPy (mCurID);
				key = ((mSafeareaX + dx)<<16)+(mSafeareaY + dy);
				if (!mSafeareaMap.ContainsKey(key)) {
					unit = MonoBehaviour.Instantiate(mUni2dMap);
					unit.transform.parent = this.transform;
					mSafeareaMap.Add(key, unit);
				} else {
					unit = mSafeareaMap[key];
				}
				if (mCurID >= 0) {
					unit.SetTexture (vdd.getAF (), mCurID);
					unit.transform.localPosition = new Vector3 (pt.x, -pt.y, -pt.y / 100.0f);
					unit.transform.localScale = new Vector3(100.0f, 100.0f, 1.0f);
					// Skipped when dy is 0, because the mirrored tile would have the same key.
					if(dy != 0)
					{
						pt.x = (mSafeareaX + dx) * GameMap.TileWidth + 24-35 + vdd.getPX (mCurID);
						pt.y = (mSafeareaY - dy) * GameMap.TileHeight + 64-140 + vdd.getPy (mCurID);
						key = ((mSafeareaX + dx)<<16)+(mSafeareaY - dy);
						if (!mSafeareaMap.ContainsKey(key)) {
							unit = MonoBehaviour.Instantiate(mUni2dMap);
							unit.transform.parent = this.transform;
							mSafeareaMap.Add(key, unit);
						} else {
							unit = mSafeareaMap[key];
						}
						unit.SetTexture (vdd.getAF (), mCurID);
						unit.transform.localPosition = new Vector3 (pt.x, -pt.y, -pt.y / 100.0f);
						unit.transform.localScale = new Vector3(100.0f, 100.0f, 1.0f);
					}
				}
			} 
		}
	}
}
