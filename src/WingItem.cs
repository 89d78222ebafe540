/*
 * Shows an item icon with a spinning loading indicator until its texture is present, an optional
 * quality frame, and forwards clicks or presses to a target object through Unity's SendMessage.
 * Start points every listed sprite at the shared item atlas. Update polls the texture each frame
 * to spin or hide the indicator. SetQuality maps a quality number to a frame sprite, gated by
 * display flags. The trigger field picks which input event calls SendMsg.
 */
using UnityEngine;
using System.Collections.Generic;

public class WingItem : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnPressUp,
        OnPressDown,
    }
    public GameObject target;
    public string functionName;
    public string Msg;
    public Trigger trigger;
    public UITexture ItemTexture;
    public UILabel ItemLabel;
    public string ItemLabelName;
    public int ItemTypeID;
    public string ItemIconID;
    public GameObject Loading;
    public List<UISprite> mItemSprite = new List<UISprite>();
    /// <summary>
    /// Unscaled seconds gathered since the last spinner step.
    /// </summary>
    private float LoadingTime = 0;
    public UISprite mQuality;

    void Start()
    {
        foreach (UISprite mSprite in mItemSprite)
        {
            if (mSprite != null)
            {
                mSprite.atlas = Global.ItemAtlas;
            }
        }
    }
    void Update()
    {
        if (Loading != null)
        {
            if (ItemTexture.mainTexture == null)
            {
                // Unscaled time keeps the spinner turning even when Time.timeScale is zero. With
                // the 0.01 s threshold, a 60 fps frame of about 0.0167 s passes it every time, so
                // the spinner turns 8 degrees per frame.
                LoadingTime += Time.unscaledDeltaTime;
                if (LoadingTime >= 0.01f)
                {
                    if (!Loading.activeSelf)
                    {
                        Loading.SetActive(true);
                    }
                    LoadingTime = 0f;
                    Loading.transform.Rotate(new Vector3(0f, 0f, -8));                    
                }
            }
            else
            {
                // The spinner is hidden once the texture exists, and shows again if the texture is
                // later cleared.
                if(Loading.activeSelf )
                {
                    Loading.SetActive(false);
                }
            }
        }
    }
    public void SetQuality(UIAtlas qualityAtlas, int quality)
    {
        mQuality.atlas = qualityAtlas;
        // For qualities 1 to 5 the sprite is set only when the matching flag is on; otherwise the
        // previous sprite name stays. For example, quality 2 with mPurpleEffectFlag off leaves the
        // frame unchanged. Any other value clears the frame.
        switch (quality)
        {
            case 1:
                if (DisplayMap.mBlueEffectFlag)
                    mQuality.spriteName = "Blue";                    
                break;
            case 2:
                if (DisplayMap.mPurpleEffectFlag)
                    mQuality.spriteName = "Purple";
                break;
            case 3:
                if (DisplayMap.mGoldenEffectFlag)
                    mQuality.spriteName = "Yellow";
                break;
            case 4:
                if(DisplayMap.mOrangeEffectFlag)
                    mQuality.spriteName = "Orange";
                break;
            case 5:
                if(DisplayMap.mRedEffectFlag)
                    mQuality.spriteName = "Red";
                break;
            default:
                mQuality.spriteName = string.Empty;
                break;
        }
    }
    /// <summary>
    /// Only the event matching trigger sends the message, so each item reacts to exactly one of
    /// click, press down or press up.
    /// </summary>
    void OnClick() { if (trigger == Trigger.OnClick) { SendMsg(); } }

    void OnPress(bool isDown)
    {
        if (isDown)
        {
            if (trigger == Trigger.OnPressDown) { SendMsg(); }
        }
        else
        {
            if (trigger == Trigger.OnPressUp) { SendMsg(); }
        }
    }

    void SendMsg()
    {
        // A null Msg calls the target function with no argument; an empty string is still passed
        // as an argument.
        if (Msg != null)
        {
            target.SendMessage(functionName, Msg);
        }
        else
        {
			target.SendMessage(functionName);
        }
    }
}
