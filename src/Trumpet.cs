/*
 * Shows a scrolling horn broadcast banner. Init activates it, sets the sender name and VIP icon,
 * clears old text and emoticon children through reset, and starts DisplayText, which a frame later
 * fills chatText at font size 24 and width 435 and pins it to innerPanel. Update lays the banner
 * out against the anchors every frame. FixedUpdate plays the horn animation frames, scrolls long
 * text left once more than sleep frames have played, and hides the banner after aliveTimeLimit
 * passes.
 */
using UnityEngine;
using System.Collections;
using System;

public class Trumpet : MonoBehaviour {
    public ChatMessage message;
    public UIPanel panel;
    public UIPanel innerPanel;
    public ChatText chatText;
    public TypewriterEffect typeWriter;

    public UISprite BG;
    public UILabel name;
    public UISprite anim;
    public UISprite horn;
    public UISprite vip;

    public GameObject hookbutton;   //点喇叭

    int animCur = 0;
    public float animTime;
    float time = 0;
    float aliveTime = 0;
    public float aliveTimeLimit;

    /// <summary>
    /// Played once in order, one entry per animTime; after the last entry, the sprite keeps its
    /// final name.
    /// </summary>
    readonly string[] animNames = { "4", "5", "0", "1", "2", "3", "4", "5", "0", "1", "2", "3", "4", "5", "0", "1", "2", "3" };

    public GameObject chatmessage;

    public UIAnchor down;
    public UIAnchor right;
    public UIAnchor top;

    public float speed;
    public int sleep;
	// Use this for initialization
	void Start () {
	
	}
    public void reset()
    {
        animCur = 0;
        aliveTime = 0;
        gameObject.SetActive(true);
        int tempint = 0;
        {
            Transform tChatText = chatText.transform;
            GameObject tobj = null;
            for (int i = tChatText.childCount - 1; i >= 0; i--)
            {
                tobj = tChatText.GetChild(i).gameObject;
                // Emoticon sprites built by ChatText are named by their digit code, so numeric
                // child names identify them, while children such as "vip" stay.
                if (int.TryParse(tobj.name, out tempint))
                {
                    Destroy(tobj);
                }
            }
        }
    }
	// Update is called once per frame
	void Update () {
        transform.localPosition = new Vector3(0, top.transform.localPosition.y - 172, 0);
        int half = (int)right.transform.localPosition.x;
        // The banner width is twice half the right anchor's x, which rounds it down to an even
        // value: x 641 gives half 320 and width 640.
        half = half >> 1;
        BG.width = half << 1;
        name.transform.localPosition = new Vector3(-half + 45, 0, 0);
        anim.transform.localPosition = new Vector3(-half - 5, -3, 0);
        horn.transform.localPosition = new Vector3(half + 10, 0, 0);
        if (vip.gameObject.activeSelf)
        {
            vip.transform.localPosition = new Vector3(name.transform.localPosition.x + name.width - 2, 0, 0);
        }

    }
	void FixedUpdate()
	{
        aliveTime += Time.fixedDeltaTime;
        // On timeout, the text is emptied, the banner is deactivated and the numerically named
        // emoticon children are destroyed; deactivation stops later FixedUpdate calls.
        if (aliveTime > aliveTimeLimit)
        {
            chatText.label.text = string.Empty;
            gameObject.SetActive(false);
            {
                int temp;
                for (int i = chatText.transform.childCount - 1; i >= 0; i--)
                {
                    Transform tChild = chatText.transform.GetChild(i);
                    if (int.TryParse(tChild.gameObject.name, out temp))
                    {
                        NGUITools.Destroy(tChild.gameObject);
                    }
                }
            }
        }
        if (animCur < animNames.Length)
        {
            time += Time.fixedDeltaTime;
            if (time > animTime)
            {
                anim.spriteName = animNames[animCur];
                time -= animTime;
                animCur++;
            }
        }
        if (animCur > sleep)
        {
            Vector3 textPos = chatText.transform.localPosition;
            // Scrolls while the label's right edge, its x plus its width, lies past the clip
            // region's right edge. A clip with x 0 and width 400 has its edge at 200, so a
            // 600-wide label at -100, reaching 500, keeps moving.
            if (chatText.label.width + textPos.x > (innerPanel.baseClipRegion.z * 0.5f + innerPanel.baseClipRegion.x))
            {
                chatText.transform.localPosition = new Vector3(textPos.x - speed * Time.fixedDeltaTime, textPos.y, textPos.z);
            }
        }
	}
    public void Init(string nametext,string text,bool isVIP)
    {
        gameObject.SetActive(true);
        vip.gameObject.SetActive(isVIP);
        name.text = nametext;
        chatText.label.text = string.Empty;
        // Every "vrl" becomes "url" before display. reset runs right after the coroutine starts,
        // but DisplayText waits a frame, so old emoticons are cleared before new ones are built.
        StartCoroutine(DisplayText(nametext,text.Replace("vrl","url")));
        reset();
    }
    public IEnumerator DisplayText(string nametext, string text)
    {
        yield return 0;
        chatText.gameObject.SetActive(true);
        chatText.init(message, 24, 435, 1, text);
        chatText.label.pivot = UIWidget.Pivot.Left;
        chatText.label.spacingY = 0;
        chatText.AttachPanel(innerPanel);
        Vector3 pos = chatText.transform.localPosition;
        chatText.transform.localPosition = new Vector3(pos.x, BG.transform.localPosition.y, pos.z);
    }
}
