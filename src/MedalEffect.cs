/*
 * Plays a 13-frame sprite animation once and then hides its object. PlayEffect rewinds to frame 0
 * and activates it; Update advances one frame per mUpdateTime of unscaled time, so it also runs at
 * time scale zero.
 */
using UnityEngine;

public class MedalEffect : MonoBehaviour
{
    public UISprite mMedalSprite;
	private int mMedalFrame;
	private float mMedalTime;
    //升级动效
    public float mUpdateTime = 0.02f;

    private int[,] mMedalEffectOffset = new int[,]{
        {10, 12},
        {4, 1},
        {2, 0},
        {4, 4},
        {8, 7},
		{1, 1},
		{2, 2},
		{1, 2},
		{0, 2},
        {2, 1},
		{10, 1},
		{39, 17},
		{50, 47}
	};
	
	void OnEnable()
	{
		PlayEffect();
	}

    //播放升级播效，可以直接调用
    public void PlayEffect()
    {
		mMedalFrame = 0;
		// Starting at the interval makes the first Update show frame 0 at once.
		mMedalTime = mUpdateTime;
        mMedalSprite.spriteName = "0000";
        this.gameObject.SetActive(true);
    }
	
	void Update()
	{
       mMedalTime += Time.unscaledDeltaTime;
       if (mMedalTime > mUpdateTime)
       {
           mMedalTime = 0 ;
           mMedalSprite.spriteName = "000" + mMedalFrame;
           mMedalFrame++;
           if (mMedalFrame > 12)
           {
               this.gameObject.SetActive(false);
           }
       }
	}
	

	
}
