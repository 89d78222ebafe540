using UnityEngine;

public class GemBuffName : MonoBehaviour 
{
    public string SpriteName;
    public tk2dSprite sp;

    // Use this for initialization
	void Start () {
        // The sprite is looked up by name in the DisplayMap.GameItem collection.
        sp.SetSprite(DisplayMap.GameItem, SpriteName);
        sp.GetComponent<Renderer>().sortingLayerName = "Layer 2";
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
}
