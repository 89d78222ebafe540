/*
 * Shows one reward slot: an icon texture, a formatted count, a quality effect sprite and a cycling
 * selection frame, and it opens an item tip on click. AutoSetData looks the item up through
 * EquipUtil.GetDesp by type ID or by name. The callback then passes url, name and count on to
 * SetData, which downloads the icon through Global.netload only while Img has no texture. The
 * UIMsgReceive component is fetched lazily and supplies the effect atlas, the frame interval and
 * the tip panel.
 */
using System;

using UnityEngine;
using System.Collections.Generic;
using InterMsg;

public class RewardItem : MonoBehaviour
{
    public List<UISprite> mItemSprite = new List<UISprite>();
    public UITexture Img;
    public UILabel NumLab;
    public UISprite mEffectSP;
    public GameObject mLoading;
    public UISprite XuanZhong;
    /// <summary>
    /// Current frame of the selection sprite, cycling from 1 to 4.
    /// </summary>
    private int ShinePicState = 1;
    [HideInInspector]
    public string mName = string.Empty;
    [HideInInspector]
    public int mTypeID;
    [HideInInspector]
    public string mUrl = string.Empty;
    private float mEffectTime;
    private float LoadingTime;
    private float mTime;

    private string EffectColor;

    private UIMsgReceive uiMsgReceive;

    void Start()
    {
        TryInitUIMsgReceive();
        InitSprite();
    }

    void FixedUpdate()
    {
        // Time.deltaTime inside FixedUpdate is the fixed timestep, so the frame advances at a rate
        // independent of the frame rate.
        UpdateXuanZhong();
    }

    void Update()
    { UpdateLoading(); }

    void OnClick()
    {
        ShowItemTips();
    }

    public void ClearData()
    {
        // Clearing the texture lets the next SetData download a new icon, since SetData keeps an
        // existing one.
        if (Img != null)
        {
            Img.mainTexture = null;
        }
    }

    public void AutoSetData(int typeID, string numberStr)
    {
        EquipUtil.GetDesp(typeID, OnGetDespByTypeID, numberStr);
    }

    public void AutoSetData(string url, string name, string numberStr)
    {
        // Bundles url and count into one object because GetDesp passes a single param through to
        // its callback.
        var param = new UrlAndNumber() { url = url, numberStr = numberStr };
        EquipUtil.GetDesp(name, OnGetDespByName, param);
    }

    private void OnGetDespByTypeID(InterItemDef itemDef, object param)
    {
        string numberStr = (string)param;
        // Builds the icon path from the item's icon ID. The count string arrives as the callback
        // param.
        string url = "data/i/" + ToolsID2String.tran(itemDef.mIconID) + ".png";

        SetData(url, itemDef.mName, numberStr, itemDef.mTypeID);
    }

    private void OnGetDespByName(InterItemDef itemDef, object param)
    {
        var urlAndNumber = (UrlAndNumber)param;
        SetData(urlAndNumber.url, itemDef.mName, urlAndNumber.numberStr, itemDef.mTypeID);
    }

    /// <summary> 设置数据。 </summary>
    private void SetData(string url, string name, string num = "1", int typeID = 0)
    {
        // Strips newline, carriage return and tab characters so the name can match item names in
        // mItemDesp2 below.
        name = System.Text.RegularExpressions.Regex.Replace(name, @"\n", string.Empty);
        name = System.Text.RegularExpressions.Regex.Replace(name, @"\r", string.Empty);
        name = System.Text.RegularExpressions.Regex.Replace(name, @"\t", string.Empty);
        // Both lookups report to OnGetDespCallBack, which overwrites mTypeID with whatever item
        // each one finds.
        EquipUtil.GetDesp(name, OnGetDespCallBack, null);
        EquipUtil.GetDesp(typeID, OnGetDespCallBack, null);

        mName = name;
        if (typeID != 0)
        {
            mTypeID = typeID;
        }
        mUrl = url;
        if (mEffectSP != null)
        {
            mEffectSP.gameObject.SetActive(false);
        }


        TryInitUIMsgReceive();

        // The spinner stays on until LoadTextureDone hides it.
        if (Img.mainTexture == null)
        {
            if (mLoading != null)
            {
                mLoading.SetActive(true);
            }
            Global.netload.LoadData(url, LoadTextureDone, null, false);
        }
        else
        {
            if (mLoading != null)
            {
                mLoading.SetActive(false);
            }
        }

        SetNumber(num);

        int quality = 0;
        bool isActive = false;
        // Takes the quality of the first item whose name matches, and 0 stays when none does. The
        // lock is held for the whole scan.
        lock (Global.mInterClient.mItemDesp2)
        {
            foreach (var v in Global.mInterClient.mItemDesp2.Values)
            {
                if (v.mName == name)
                {
                    quality = v.mQuality;
                    break;
                }
            }
        }

        if (mEffectSP != null)
        {
            mEffectSP.spriteName = EquipUtil.GetEffectColor(quality);
            // The effect is shown only when GetEffectColor returns a non-empty sprite name.
            if (!mEffectSP.spriteName.Equals(string.Empty))
                isActive = true;
            if (isActive)
            {
                mEffectSP.gameObject.SetActive(true);
                mEffectSP.atlas = uiMsgReceive.Res_ItemEffect;
            }
        }
    }

    private void TryInitUIMsgReceive()
    {
        if (uiMsgReceive == null)
        {
            uiMsgReceive = Global.mUIReceive.GetComponent<UIMsgReceive>();
        }
    }

    private void InitSprite()
    {
        foreach (var sprite in mItemSprite)
        {
            if (sprite != null)
            {
                sprite.atlas = Global.ItemAtlas;
            }
        }
    }

    /// <summary> 更新Loading。 </summary>
    private void UpdateLoading()
    {
        if (mLoading != null && mLoading.activeSelf)
        {
            LoadingTime += Time.deltaTime;
            if (LoadingTime >= 0.01f)
            {
                LoadingTime = 0f;
                mLoading.transform.Rotate(new Vector3(0, 0, -8f));
            }
        }
    }

    /// <summary> 更新选中状态。 </summary>
    private void UpdateXuanZhong()
    {
        //选中状态
        mTime += Time.deltaTime;
        // Every SelectedEffectTime seconds the frame steps 1, 2, 3, 4 and back to 1, naming
        // sprites 0001 to 0004.
        if (mTime >= uiMsgReceive.SelectedEffectTime)
        {
            mTime = 0;
            ShinePicState++;
            if (ShinePicState > 4)
            {
                ShinePicState = 1;
            }
            if (XuanZhong != null)
            {
                XuanZhong.spriteName = "000" + ShinePicState;
            }
        }
    }

    private void OnGetDespCallBack(InterItemDef itemDef, object param)
    {
        mTypeID = itemDef.mTypeID;
    }

    /// <summary> 设置数量。 </summary>
    private void SetNumber(string numberStr)
    {
        if (NumLab == null)
            return;

        // Exactly "0" hides the count. Other text that fails to parse shows as 0.
        if (numberStr.Equals("0"))
        {
            NumLab.text = string.Empty;
            return;
        }

        int number = 0;
        Int32.TryParse(numberStr, out number);
        // Large counts are scaled and suffixed: 25000 shows as 2.5w, 12345 as 1.2w, and 150000000
        // as 1.5e.
        if (number >= 100000000)
        {

            NumLab.text = (number / 100000000.0f).ToString("0.0") + "e";
        }
        else if (number >= 10000)
        {
            NumLab.text = (number / 10000.0f).ToString("0.0") + "w";
        }
        else
        {
            NumLab.text = number.ToString();
        }
    }

    /// <summary> 显示物品小贴士。 </summary>
    private void ShowItemTips()
    {
        uiMsgReceive.itemTipPanel.Init(null, mTypeID, mName, true, true, -1);
        // Points the tip panel at this slot's selection frame and then shows that frame.
        uiMsgReceive.itemTipPanel.mTargetTip = XuanZhong != null ? XuanZhong.gameObject : null;
        if (XuanZhong != null)
        {
            XuanZhong.gameObject.SetActive(true);
        }
    }

    /// <summary> 载入Texture完成。 </summary>
    void LoadTextureDone(object retValue, object param)
    {
        byte[] buf = (byte[])retValue;
        // A failed load returns early and leaves the spinner visible.
        if (buf == null)
        {
            return;
        }
        Texture2D tex = Global.byte2texture(buf);
        if (tex != null && Img != null)
        {
            Img.mainTexture = tex;
            Img.MakePixelPerfect();
        }

        if (mLoading != null)
        { mLoading.SetActive(false); }
    }

    private struct UrlAndNumber
    {
        public string url;
        public string numberStr;
    }
}
