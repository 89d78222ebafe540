/*
 * Keeps the main character's buff icons, keyed by buff id. Init destroys every icon and empties
 * the map. CreateBuffItem and BuffItemChange add an entry or update it, RemoveBuffItem destroys
 * one entry, and InitOver lays the icons out in a row.
 */
using UnityEngine;
using System.Collections.Generic;

// 主角的 buff 图标: Init 清空, Create/Change 加入或更新, Remove 去掉, InitOver 排列
public class BuffController : MonoBehaviour
{
	public class BuffItem
	{
		public string desc;

		public int dura;

		public UISprite icon;

		public UILabel tip;
	}

	public Dictionary<int, BuffItem> mBuffs = new Dictionary<int, BuffItem> ();

	public void Init ()
	{
		foreach (BuffItem b in mBuffs.Values) {
			Destroy (b.icon.gameObject);
		}
		mBuffs.Clear ();
	}

	public void CreateBuffItem (string sprite, int id, string desc, int dura)
	{
		BuffItem b;
		// A repeated id reuses its icon and tip and only overwrites the sprite, text and duration,
		// so no duplicate icon is built.
		if (!mBuffs.TryGetValue (id, out b)) {
			b = new BuffItem ();
			GameObject go = new GameObject ("buff" + id);
			go.transform.parent = transform;
			b.icon = go.AddComponent<UISprite> ();
			b.tip = new GameObject ("Tip").AddComponent<UILabel> ();
			// The tip is a child of the icon, so destroying the icon object in Init or
			// RemoveBuffItem also takes the tip with it.
			b.tip.transform.parent = go.transform;
			mBuffs.Add (id, b);
		}
		b.icon.spriteName = sprite;
		b.desc = b.tip.text = desc;
		b.dura = dura;
	}

	public void BuffItemChange (string sprite, int id, string desc, int dura)
	{
		CreateBuffItem (sprite, id, desc, dura);
	}

	public void RemoveBuffItem (int id)
	{
		BuffItem b;
		if (mBuffs.TryGetValue (id, out b)) {
			Destroy (b.icon.gameObject);
			mBuffs.Remove (id);
		}
	}

	public void InitOver ()
	{
		int i = 0;
		foreach (BuffItem b in mBuffs.Values) {
			// Icons sit 40 units apart in dictionary enumeration order, so the third icon gets x =
			// 80.
			b.icon.transform.localPosition = new Vector3 (i * 40, 0, 0);
			i++;
		}
	}
}
