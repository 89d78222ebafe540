/*
 * Lays out a bordered item display panel and animates a quality glow over its icon. SetEffect
 * caches UIMsgReceive, so it must run before Start, because Start reads the screen anchors from
 * that object. Start sizes a 400-wide frame to the gap between the top and bottom anchors and
 * places the eight border sprites, the clip range, the close button, the icon and the glow.
 * SetEffect looks up the item's quality by name and retries through UpdateData while the
 * description is missing. Update cycles the glow sprite's frame suffix every 0.25 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using InterMsg;

public class ShowPanel : MonoBehaviour
{

    public UISprite bgSprite;
    public UISprite DSprite;
    public UISprite LDSprite;
    public UISprite LSprite;
    public UISprite LTSprite;
    public UISprite RDSprite;
    public UISprite RSprite;
    public UISprite RTSprite;
    public UISprite TSprite;
    public UISprite Close;
    public UISprite EffectSP;
    public UIPanel panel;
    public UITexture texture;
    public UITexture bdTexture;
    public UITexture cube;
    public UILabel label;
    private Transform DownAnchor;
    private Transform TopAnchor;
    private Transform RightAnchor;
    private Transform LeftAnchor;
    private int width;
    private int height;
    private float MoveY;
    /// <summary>
    /// Close button position recorded at the end of Start; Update compares only its y.
    /// </summary>
    private Vector3 MoveVec;
    public bool isClosePanel;
    public bool isClickPanel;
    public Texture Res_Binding;
    public Texture Res_UnBinding;
    /// <summary>
    /// Count of description requests, shared by SetEffect and UpdateData and never reset, which
    /// caps requests at 10 per component.
    /// </summary>
    private int mIndex = 0;
    private UIMsgReceive _uiMsgRec;

    /// <summary>
    /// mShowEffect enables the glow animation; mEffectTime accumulates unscaled time toward the
    /// 0.25 s frame step.
    /// </summary>
    private bool mShowEffect;
    private float mEffectTime = 0;
    private float mEffectUpdateTime = 0.25f;

    void Start()
    {
        isClosePanel = false;
        isClickPanel = false;
        width = 400;
        DownAnchor = _uiMsgRec.DownAnchor.transform;
        TopAnchor = _uiMsgRec.TopAnchor.transform;
        RightAnchor = _uiMsgRec.rightAnchor.transform;
        // Height is the absolute y gap between the anchors: a top at 300 and a bottom at -300 give
        // 600.
        height = Mathf.Abs((int)(TopAnchor.localPosition.y - DownAnchor.localPosition.y));
        Transform bgTransform = bgSprite.transform;
        // The positions below treat bgSprite's local position as the frame's top-left corner, with
        // corners at x or x + width and at y or y - height.
        bgSprite.transform.localScale = new Vector3(width, height, 1);  //设置对应的大小
        cube.transform.localScale = new Vector3(width, height , 1);
        //左右上下调整位置
        LSprite.transform.localPosition = new Vector3(bgTransform.localPosition.x, bgTransform.localPosition.y - height / 2, -2);
        // Side pieces are 50 thick and height - 50 long, centered at y - height/2; with height 600
        // they are 550 long at y - 300. The top and bottom pieces follow the same pattern
        // horizontally.
        LSprite.transform.localScale = new Vector3(50, height - 50, 1);


        LDSprite.transform.localPosition = new Vector3(bgTransform.localPosition.x, bgTransform.localPosition.y - height, -2);


        LTSprite.transform.localPosition = new Vector3(bgTransform.localPosition.x, bgTransform.localPosition.y, -2);

        RSprite.transform.localScale = new Vector3(50, height - 50, 1);
        RSprite.transform.localPosition = new Vector3(bgTransform.localPosition.x + width, bgTransform.localPosition.y - height / 2, -1);


        RDSprite.transform.localPosition = new Vector3(bgTransform.localPosition.x + width, bgTransform.localPosition.y - height, -2);


        RTSprite.transform.localPosition = new Vector3(bgTransform.localPosition.x + width, bgTransform.localPosition.y, -2);

        bdTexture.transform.position = RDSprite.transform.position;
        // The binding badge starts at the lower-right corner's world position, then moves 60 left
        // and 65 up in local units.
        bdTexture.transform.localPosition += new Vector3(-60, 65, 0);

        TSprite.transform.localPosition = new Vector3(bgTransform.localPosition.x + width / 2, bgTransform.localPosition.y, -1);
        TSprite.transform.localScale = new Vector3(width - 50, 50, 0);


        DSprite.transform.localPosition = new Vector3(bgTransform.localPosition.x + width / 2, bgTransform.localPosition.y - height, -1);
        DSprite.transform.localScale = new Vector3(width - 50, 50, 0);
        //根据边框获取中间内容区域
        panel.clipRange = new Vector4(width / 2f + bgTransform.localPosition.x, -(height / 2f - bgTransform.localPosition.y), width, height - 11);
        //根据内容调整按钮和发送奖牌的位置
        Close.transform.localPosition = new Vector3(Close.transform.localPosition.x - 5, bgTransform.localPosition.y - 5, -5);

        // Close sits 5 left of its prefab x and 5 below the frame top, and MoveVec keeps that
        // spot. The icon goes 235 units plus the close button's x scale to its left, at 90 by 90.
        MoveVec = Close.transform.localPosition;
        texture.transform.localPosition = new Vector3(Close.transform.localPosition.x - Close.transform.localScale.x - 235, Close.transform.localPosition.y, -5);
        texture.transform.localScale = new Vector3(90, 90, 1);
        EffectSP.transform.localPosition = new Vector3(texture.transform.localPosition.x, texture.transform.localPosition.y, -6);
    }
    // Update is called once per frame
    void Update()
    {
        // MoveVec is not updated here, so while this inequality holds, the close button and icon
        // are re-snapped to the frame top every frame.
        if (MoveVec.y != (TopAnchor.transform.localPosition.y - gameObject.transform.localPosition.y - 10))
        {
            Close.transform.localPosition = new Vector3(Close.transform.localPosition.x, bgSprite.transform.localPosition.y - 5, -5);
            texture.transform.localPosition = new Vector3(Close.transform.localPosition.x - Close.transform.localScale.x - 235, Close.transform.localPosition.y, -5);
        }

        if (mShowEffect)
        {
            if (mEffectTime < mEffectUpdateTime)
            {
                // Unscaled time keeps the glow running when Time.timeScale is 0.
                mEffectTime += Time.unscaledDeltaTime;
            }
            else
            {
                mEffectTime = 0;
                // The frame number is the part after '_' (0 when there is none), advanced by one
                // and wrapped after 3: "Blue" becomes "Blue_1", then "_2", "_3", "_0", "_1".
                int index = 0;
                string[] tmps = EffectSP.spriteName.Split('_');
                if (tmps.Length > 1)
                {
                    int.TryParse(tmps[1], out index);
                }
                index += 1;
                if (index > 3)
                {
                    index = 0;
                }

                EffectSP.spriteName = tmps[0] + "_" + index;
            }
        }
    }

    public void SetEffect(string item_name)
    {
        // The glow is hidden first and stays hidden unless a quality whose display flag is on is
        // found.
        EffectSP.gameObject.SetActive(false);
        _uiMsgRec = Global.mUIReceive.GetComponent<UIMsgReceive>();

        //先从已有的有效果位置中获取物品等到。
        bool find = false;
        int quality = 0;
        bool showEffect = false;
        // The description dictionary is locked while scanning, the same lock UpdateData takes; the
        // first entry with a matching name supplies the quality.
        lock (Global.mInterClient.mItemDesp2)
        {
            foreach (InterItemDef itemDef in Global.mInterClient.mItemDesp2.Values)
            {
                if (itemDef.mName == item_name)
                {
                    quality = itemDef.mQuality;
                    find = true;
                    break;
                }
            }
        }

        // When the description is missing, it is requested with GetItemDesp(0, name) and
        // UpdateData is restarted to look again in 0.5 s; this call returns before mShowEffect is
        // assigned.
        if (!find && mIndex < 10)
        {
            mIndex++;
            Global.mInterClient.GetItemDesp(0, item_name);

            StopCoroutine("UpdateData");
            StartCoroutine("UpdateData", item_name);
            return;
        }

        // Qualities 1 to 5 map to the blue, purple, golden, orange and red display flags; any
        // other quality, including 0 after the retries run out, shows no glow.
        switch (quality)
        {
            case 1:
                if (DisplayMap.mBlueEffectFlag)
                {
                    showEffect = true;
                }
                break;
            case 2:
                if (DisplayMap.mPurpleEffectFlag)
                {
                    showEffect = true;
                }
                break;
            case 3:
                if (DisplayMap.mGoldenEffectFlag)
                {
                    showEffect = true;
                }
                break;
            case 4:
                if (DisplayMap.mOrangeEffectFlag)
                {
                    showEffect = true;
                }
                break;
            case 5:
                if (DisplayMap.mRedEffectFlag)
                {
                    showEffect = true;
                }
                break;
        }

        if (showEffect)
        {
            EffectSP.gameObject.SetActive(true);
            EffectSP.atlas = _uiMsgRec.Res_ItemEffect;
            switch (quality)
            {
                case 1:
                    EffectSP.spriteName = "Blue";
                    break;
                case 2:
                    EffectSP.spriteName = "Purple";
                    break;
                case 3:
                    EffectSP.spriteName = "Yellow";
                    break;
                case 4:
                    EffectSP.spriteName = "Orange";
                    break;
                case 5:
                    EffectSP.spriteName = "Red";
                    break;
            }
        }
        mShowEffect = showEffect;
    }
    IEnumerator UpdateData(string item_name)
    {
        // Each retry waits 0.5 s after the request that preceded it.
        yield return new WaitForSeconds(0.5f);
        //先从已有的有效果位置中获取物品等到。
        bool find = false;
        int quality = 0;
        bool showEffect = false;
        lock (Global.mInterClient.mItemDesp2)
        {
            foreach (InterItemDef itemDef in Global.mInterClient.mItemDesp2.Values)
            {
                if (itemDef.mName == item_name)
                {
                    quality = itemDef.mQuality;
                    find = true;
                    break;
                }
            }
        }
        // If the item is still missing and requests remain, it is requested again and a fresh
        // UpdateData is started; when nothing is found, the glow state is left as it was.
        if (!find && mIndex < 10)
        {
            mIndex++;
            Global.mInterClient.GetItemDesp(0, item_name);

            StopCoroutine("UpdateData");
            StartCoroutine("UpdateData", item_name);
        }
        if (find)
        {
            switch (quality)
            {
                case 1:
                    if (DisplayMap.mBlueEffectFlag)
                    {
                        showEffect = true;
                    }
                    break;
                case 2:
                    if (DisplayMap.mPurpleEffectFlag)
                    {
                        showEffect = true;
                    }
                    break;
                case 3:
                    if (DisplayMap.mGoldenEffectFlag)
                    {
                        showEffect = true;
                    }
                    break;
                case 4:
                    if (DisplayMap.mOrangeEffectFlag)
                    {
                        showEffect = true;
                    }
                    break;
                case 5:
                    if (DisplayMap.mRedEffectFlag)
                    {
                        showEffect = true;
                    }
                    break;
            }

            if (showEffect)
            {
                EffectSP.gameObject.SetActive(true);
                EffectSP.atlas = _uiMsgRec.Res_ItemEffect;
                switch (quality)
                {
                    case 1:
                        EffectSP.spriteName = "Blue";
                        break;
                    case 2:
                        EffectSP.spriteName = "Purple";
                        break;
                    case 3:
                        EffectSP.spriteName = "Yellow";
                        break;
                    case 4:
                        EffectSP.spriteName = "Orange";
                        break;
                    case 5:
                        EffectSP.spriteName = "Red";
                        break;
                }
            }
            mShowEffect = showEffect;
        }
    }

    public void Init(float y)
    {
        MoveY = y;
    }

    //是否绑定
    public void SetBindingSprite(InterItem item)
    {
        // Bit 1 of mItemFlags always shows the bound texture. Otherwise, a non-dissipative item
        // shows bound when bit 2 is set, and a dissipative one shows unbound: flags 2 gives
        // unbound on a dissipative type and bound on any other type.
        if ((item.mItemFlags & 1) != 0
               || !InterItemDef.IsDissipative(item.mTypeID))
        {
            if ((item.mItemFlags & 1) != 0)
            {
                bdTexture.mainTexture = Res_Binding;
            }
            else if ((item.mItemFlags & 2) != 0)
            {
                bdTexture.mainTexture = Res_Binding;
            }
            else
            {
                bdTexture.mainTexture = Res_UnBinding;
            }

            return;
        }
        bdTexture.mainTexture = Res_UnBinding;      //设置绑定状态显示
    }

    /// <summary>
    /// Destroys the panel only when the medal display flag is set; otherwise it only raises
    /// isClosePanel, which this class sets but never reads.
    /// </summary>
    private void ClosePanel()   //UILable 软链接调用关闭切块
    {
        if (DisplayMap.mShowXunzhang)                   //判断是否可以打开勋章界面
        {
            DisplayMap.mShowXunzhang = false;            //关闭展示勋章的界面
            Destroy(gameObject);                        //关闭本切片
        }
        else                                            
        {
            isClosePanel = true;                        //关闭聊天界面
        }
    }

    /// <summary>
    /// isClickPanel is likewise only set here, and nothing in this class clears it after Start.
    /// </summary>
    private void ClickPanel()                               //角色聊天页面仍可以随心跳刷新
    {
        isClickPanel = true;
    }

}
