/*
 * Moves one tip label through a fade in, a 3 s hold, a fade out and removal from its ChatMessage's
 * TipLabelArr. mStatus selects what Init starts: In runs FadeIn, which ends in Wait. After 3 s of
 * unscaled Wait, Update calls Init, which switches to Out and runs FadeOut, which ends in Die.
 * Update then calls moveOver to remove the label from the list and destroy the object. MoveOut
 * instead slides the object to local (0,130,0) over 0.3 s before calling moveOver.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TipsLabel : MonoBehaviour {

    public enum LabelStat
    {
       In,
       Wait,
       Out,
       MoveOut,
       Die
    }

    public LabelStat mStatus;
    private float WaitTime;
    public UILabel Label;
    public UISprite LabelBg;
    public float FadeInSp = 0.01f;
    public ChatMessage _ChatMessage;

	// Use this for initialization
	void Start () {
        // The label and background start invisible so that FadeIn, which Init runs when the
        // initial status is In, brings them up together.
        Label.alpha = 0;
        LabelBg.alpha = 0;
        Init();
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (mStatus == LabelStat.Wait)
        {
            WaitTime += Time.unscaledDeltaTime;
            if (WaitTime >= 3f)
            {
                    WaitTime = 0;
                    Init();
            }
        }
        else if (mStatus == LabelStat.Die)
        {
            moveOver();
        }
	}

    public void Init()
    {
        switch (mStatus)
        {
            case LabelStat.In:
                StartCoroutine(FadeIn());
                break;
            case LabelStat.Wait:
                mStatus = LabelStat.Out;
                StartCoroutine(FadeOut());
                break;
            case LabelStat.MoveOut:
                iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(0, 130, 0), "time", 0.3f, "islocal", true
                                       , "EaseType", iTween.EaseType.linear, "oncomplete", "moveOver", "oncompleteTarget"
                                       , gameObject));
                break;
            
        }

    }

    void moveOver()
    {
        // Only the first matching entry is removed before the GameObject is destroyed.
        for (int i = 0; i < _ChatMessage.TipLabelArr.Count;i++)
        {
            if (_ChatMessage.TipLabelArr[i] == this)
            {
                _ChatMessage.TipLabelArr.Remove(this);
                break;
            }       
        }
        
        Destroy(gameObject);
    }

    IEnumerator FadeIn()
    {
        float FadeTime = 0;
        bool Fadeing = true;
        while (Fadeing)
        {
            // The inner loop re-adds the same frame's delta until it reaches FadeInSp, so each
            // resumed frame applies one 0.04 step and a full fade takes about 25 frames.
            FadeTime += Time.unscaledDeltaTime;
            if (FadeTime >= FadeInSp)
            {
                FadeTime = 0;
                Label.alpha += 0.04f;
                LabelBg.alpha += 0.04f;
                if (Label.alpha >= 1)
                {
                    Label.alpha = 1;
                    LabelBg.alpha = 1;
                    Fadeing = false;
                    mStatus = LabelStat.Wait;
                    yield return false;
                }
                yield return true;
            }
            
        }
    }

    IEnumerator FadeOut()
    {
        float FadeTime = 0;
        bool Fadeing = true;
        while (Fadeing)
        {
            FadeTime += Time.unscaledDeltaTime;
            // The fade-out uses a fixed 0.008 s threshold instead of FadeInSp, and again applies
            // one 0.04 step per frame.
            if (FadeTime >= 0.008f)
            {
                FadeTime = 0;
                Label.alpha -= 0.04f;
                LabelBg.alpha -= 0.04f;
                if (Label.alpha <= 0)
                {
                    Label.alpha = 0;
                    LabelBg.alpha = 0;
                    Fadeing = false;
                    mStatus = LabelStat.Die;
                    yield return false;
                }
                yield return true;
            }

        }
    }

    void OnDestroy()
    {
        iTween.Stop(gameObject);
    }
}
