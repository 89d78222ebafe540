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
		if(mSafeareaSize<=0)
		{
			return;
		}
		if (DisplayMap.mSafeareaVDD != null && DisplayMap.mSafeareaVDD.getAF () != null) {
			VDD mSafeareaVDD = DisplayMap.mSafeareaVDD;
			mUpdateTime = 0;
			mCurID++;
			if(mCurID>=10)
			{
				mCurID=0; 
			}
			int sz =mSafeareaSize -1;
			MapUni2D mSafeareaunit2d = null;
			for (int _xx = -sz; _xx <= sz; _xx++) {
				int _yy = sz - Math.Abs (_xx); 
				pt.x = (mSafeareaX + _xx) * GameMap.TileWidth + 24 -35+ mSafeareaVDD.getPX (mCurID);
				pt.y = (mSafeareaY + _yy) * GameMap.TileHeight + 64-140 + mSafeareaVDD.getPy (mCurID);
				key = ((mSafeareaX + _xx)<<16)+(mSafeareaY + _yy);
				if (!mSafeareaMap.ContainsKey(key)) {
					mSafeareaunit2d = (MapUni2D)MonoBehaviour.Instantiate(mUni2dMap);
					mSafeareaunit2d.transform.parent = this.transform;
					mSafeareaMap.Add(key, mSafeareaunit2d);
				} else {
					mSafeareaunit2d = mSafeareaMap[key];
				}
				if (mCurID >= 0) {
					mSafeareaunit2d.SetTexture (mSafeareaVDD.getAF (), mCurID);
					mSafeareaunit2d.transform.localPosition = new Vector3 (pt.x, -pt.y, -pt.y / 100.0f);
					mSafeareaunit2d.transform.localScale = new Vector3(100.0f, 100.0f, 1.0f);
					if(_yy != 0)
					{
						pt.x = (mSafeareaX + _xx) * GameMap.TileWidth + 24-35 + mSafeareaVDD.getPX (mCurID);
						pt.y = (mSafeareaY - _yy) * GameMap.TileHeight + 64-140 + mSafeareaVDD.getPy (mCurID);
						key = ((mSafeareaX + _xx)<<16)+(mSafeareaY - _yy);
						if (!mSafeareaMap.ContainsKey(key)) {
							mSafeareaunit2d = (MapUni2D)MonoBehaviour.Instantiate(mUni2dMap);
							mSafeareaunit2d.transform.parent = this.transform;
							mSafeareaMap.Add(key, mSafeareaunit2d);
						} else {
							mSafeareaunit2d = mSafeareaMap[key];
						}
						mSafeareaunit2d.SetTexture (mSafeareaVDD.getAF (), mCurID);
						mSafeareaunit2d.transform.localPosition = new Vector3 (pt.x, -pt.y, -pt.y / 100.0f);
						mSafeareaunit2d.transform.localScale = new Vector3(100.0f, 100.0f, 1.0f);
					}
				}
			} 
		}
	}
}
