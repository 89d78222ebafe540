/*
 * Fills a slider with the share of activity points earned, gives its sprites the activity icon
 * atlas, and tilts the slider with the device each frame.
 */
using UnityEngine;

public class ActivityLivenessItem : MonoBehaviour {
    public UISlider mLivenessSlider;
    public UISprite mLivenessBackground;
    public UISprite mLivenessForeground;

    Transform mLivenessTransform;

    UIAtlas mIconAtlas;
	// Use this for initialization
	void Start () {
        mLivenessTransform = mLivenessSlider.transform;
        // The float casts keep the fraction: 30 of 120 gives 0.25, not the integer 0.
        mLivenessSlider.value = (float)DisplayMap.mAllActivityLevelPoint / (float)DisplayMap.mMaxActivityLevelPoint;
        mIconAtlas = Resources.Load("ActivityIcon/ActivityIcon Atlas", typeof(UIAtlas)) as UIAtlas;
        mLivenessBackground.atlas = mIconAtlas;
        mLivenessForeground.atlas = mIconAtlas;
	}

    void Update() {
        // An acceleration x of 0.5 gives a 45 degree roll about z.
        mLivenessTransform.localEulerAngles = new Vector3(0,0,Input.acceleration.x*90);
    }
}
