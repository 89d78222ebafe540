/*
 * Scrolls this renderer's material texture offset one step at a time on unscaled time. When x
 * reaches the ±0.8 end, it pins y there, pauses about one second, then snaps the offset back to
 * zero and starts over. mReverse picks which way it runs.
 */
using UnityEngine;

public class AttackButtonUv : MonoBehaviour {
	
	float mTime;
	public float mSpeed = 0.04f;
	public float mOffset;
	public float mDic = 0.01f;
	public bool mReverse;
	
	private bool mWaiting;
	
	// Update is called once per frame
	void Update () {
		mTime += Time.unscaledDeltaTime;
		if(!mWaiting){	
			// Example: with mDic 0.01 and mSpeed 0.04, x moves 0.01 every 0.04 s and reaches 0.8
			// after about 80 steps, roughly 3.2 s.
			if(mTime >= mSpeed)
			{
				mTime = 0 ;
				if(mReverse)
				{
					GetComponent<Renderer>().material.mainTextureOffset += new Vector2(mDic,mOffset);
					if(GetComponent<Renderer>().material.mainTextureOffset.x >= 0.8f )
					{
						GetComponent<Renderer>().material.mainTextureOffset = new Vector2(GetComponent<Renderer>().material.mainTextureOffset.x , 0.8f);
						// Setting mTime to -1 makes the waiting branch last about one second,
						// because it only ends once mTime climbs back to 0.
						mTime = -1;
						mWaiting = true;
					}
				}else{
					GetComponent<Renderer>().material.mainTextureOffset += new Vector2(-mDic,-mOffset);
					if(GetComponent<Renderer>().material.mainTextureOffset.x <= -0.8f )
					{
						GetComponent<Renderer>().material.mainTextureOffset = new Vector2(GetComponent<Renderer>().material.mainTextureOffset.x , -0.8f);
						mTime = -1;
						mWaiting = true;
					}
				}
			} 
		}else{
			if(mTime >= 0)
			{
				mTime = 0;
				GetComponent<Renderer>().material.mainTextureOffset = Vector2.zero;
				mWaiting = false;
			}else{
				// For the rest of the pause, y is forced back to the end value every frame.
				if(mReverse){
					if(GetComponent<Renderer>().material.mainTextureOffset.y <= 0.8f)
						GetComponent<Renderer>().material.mainTextureOffset = new Vector2(GetComponent<Renderer>().material.mainTextureOffset.x , 0.8f );   
				}else{
					if(GetComponent<Renderer>().material.mainTextureOffset.y >= -0.8f )
						GetComponent<Renderer>().material.mainTextureOffset = new Vector2(GetComponent<Renderer>().material.mainTextureOffset.x , -0.8f);   
				}
			}
		}
	}
}
