/*
 * Drives one item cell: a loading spinner shown while StartLoading is set and no texture has
 * arrived, and a glow sprite shown and refreshed while an effect colour is enabled. Clicks are
 * forwarded to mTarget by SendMessage, and CompareTo lets lists of cells be sorted by AddSuccess.
 */
using UnityEngine;
using System;

public class HCRaw : MonoBehaviour,IComparable<HCRaw>
{
    void Update()
    {
        if (Loading != null && !ItemTex.gameObject.activeSelf)
        {
            Loading.SetActive(false);
        }

        if (Loading != null)
        {
            if (StartLoading && ItemTex.mainTexture == null)
            {
                   // Unscaled time keeps the spinner turning while Time.timeScale is 0; each step
                   // of at least 0.01 seconds rotates it by -8 degrees.
                   LoadingTime += Time.unscaledDeltaTime;
                    if (LoadingTime >= 0.01f)
                    {

                        if (!Loading.activeSelf)
                        {
                            Loading.SetActive(true);
                        }

                        LoadingTime = 0.0f;

                        Loading.transform.Rotate(new Vector3(0.0f, 0.0f, -8.0f));
                    }
            }
            else if (Loading.activeSelf)
            {
                Loading.SetActive(false);
            }


        }


        if (OpenEffect && ItemEffect != null && ItemEffect.atlas != null && EffectColor != string.Empty)
        {
            if (!ItemEffect.gameObject.activeSelf)
            {
                ItemEffect.gameObject.SetActive(true);
            }
            mItemEffectTime += Time.unscaledDeltaTime;
            // Every mSpeed (0.25) seconds the sprite name is reapplied, and the colour is reset to
            // white if alpha has drifted outside 0.98 to 1.02.
            if (mItemEffectTime >= mSpeed)
            {
                mItemEffectTime = 0f;

                ItemEffect.spriteName = EffectColor;

                if (ItemEffect.color.a < 0.98f || ItemEffect.color.a > 1.02f)
                {
                    ItemEffect.color = Color.white;
                }
            }
        }
        
        // The glow is hidden when the effect is off, when its atlas is missing or when no colour
        // is set.
        if (!OpenEffect || (ItemEffect != null && ItemEffect.atlas == null) || EffectColor == string.Empty)
        {
            if (ItemEffect != null && ItemEffect.gameObject.activeSelf)
            {
                ItemEffect.gameObject.SetActive(false);
            }
        }
    }
    
    public UITexture ItemTex;
    public UISprite ItemEffect;
    public UILabel Info;
    public UILabel Num;
    public GameObject Loading;
    
    public GameObject mTarget;
    
    public bool StartLoading;
    public bool OpenEffect;

    public string EffectColor = string.Empty;
    float mItemEffectTime;
    float mSpeed = 0.25f;
    float LoadingTime;

    public int Index;
    public int AddSuccess;
    public int Type;
    public int mTypeID;

    public int mLuckPos = int.MaxValue;
    public int CompareTo(HCRaw hc)
    {
        // A null cell sorts before any real cell; otherwise cells are ordered by ascending
        // AddSuccess.
        if (hc == null)
        {
            return 1;
        }

        return AddSuccess.CompareTo(hc.AddSuccess);
    }
    
    public void ItemClick()
    {
        mTarget.SendMessage("Item_Click", this);
    }

    public void LuckClick()
    {
        mTarget.SendMessage("Luck_Click", this);
    }
    
    public void PlaySound()
    {
        Global.OpenCloseSound();
    }
}
