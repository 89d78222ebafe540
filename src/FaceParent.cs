/*
 * At start, gives each child whose name parses as an integer, such as "12", a sprite of that same
 * name and a 70 by 70 box collider; children with other names are left alone.
 */
using UnityEngine;

public class FaceParent : MonoBehaviour
{
	
	// Use this for initialization
	void Start()
	{
        int faceID;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
           
            Vector3 colliderSize = new Vector3(70,70);
            
           

            if (int.TryParse(child.gameObject.name, out faceID))
            {
                child.gameObject.GetComponent<UISprite>().spriteName = child.gameObject.name;
                BoxCollider boxCollider = child.gameObject.GetComponent<Collider>() as BoxCollider;

                boxCollider.size = colliderSize;

            }

        }
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
