using UnityEngine;

/// <summary>
/// Moves this object up or down by the same amount as PopupTarget, in local space; x and z stay as
/// they are.
/// </summary>
public class PopupParent : MonoBehaviour {
	
	public GameObject PopupTarget;
	
	private float lastY;
	
	// Use this for initialization
	void Start () {		
		// Baseline for the delta; any movement before Start is not mirrored.
		lastY = PopupTarget.transform.localPosition.y; 
	}

	// Update is called once per frame
	void Update () {	
		Vector3 pos = PopupTarget.transform.localPosition;
		if(lastY != pos.y)
		{
			Vector3 curpos = transform.localPosition;
			transform.localPosition = new Vector3(curpos.x,curpos.y + pos.y - lastY,curpos.z);
			lastY = pos.y;
		}
	}
}
