/*
 * On start, sets the attached UIScrollBar's bar size and a flag, and resets its foreground
 * widget's scale to one.
 */
using UnityEngine;

public class VIPScroll : MonoBehaviour {

	private UIScrollBar Scroll;
	// Use this for initialization
	void Start () {
		Scroll = GetComponent<UIScrollBar>();
		Scroll.barSize = 0.14113f;
		Scroll.Karl_IsChange = true;
		
		Scroll.foregroundWidget.transform.localScale = Vector3.one;
	}
}
