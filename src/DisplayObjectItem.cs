/*
 * A ground item on the map. Awake adds a name label if none exists. Display_ObjectItem places the
 * item on the grid and scales it in x and y. DestroyTheEnd runs the base teardown only when told
 * to destroy.
 */
using UnityEngine;

// 地上的物品: 格子位置, 图标和名字
public class DisplayObjectItem : DisplayPixesObject
{
	public int mIconID;

	public float mScale = 1;

	public NetLoaderMaster mLoader;

	void Awake ()
	{
		if (mTextName == null) {
			GameObject go = new GameObject ("Name");
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			mTextName = go.AddComponent<UILabel> ();
		}
	}

	public void Display_ObjectItem (int x, int y, int iconID, float scale)
	{
		set_position (x, y);
		mIconID = iconID;
		mScale = scale;
		transform.localScale = new Vector3 (scale, scale, 1);
	}

	public void TheInit (NetLoaderMaster loader)
	{
		mLoader = loader;
	}

	public override void DestroyTheEnd (bool _destroy)
	{
		if (_destroy) {
			base.DestroyTheEnd (_destroy);
		}
	}
}
