/*
 * Shop list entry. Init fills the name, price, currency icon, lock and guild limit. When no
 * texture is set yet, Init loads the picture through Global.netload. It then looks up the item's
 * quality by name in the shared description table, which decides the colored effect frame. If the
 * name is not there yet, Init requests the description and reruns itself 0.2 s later through a
 * coroutine, for as long as mIndex is below 10. Update spins the loading icon and keeps the guild
 * limit label current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using InterMsg;
using UnityEngine;

public class MallItem : MonoBehaviour
{
    public UILabel mNameLabel;
    public UILabel mSpriceLabel;
    public UITexture tex;
    public string mTextUrl = string.Empty;
    public UIButtonMessage bm;
    public int mSprice;
    public int mType;
    public string Name = string.Empty;
    public static Vector3 showPos;
    public UIDragScrollView drag;
    private GameObject go;
    private float mEffectUpdateTime = 0.25f;
    public bool mIsHotSell;
    public GameObject mHotSellGo;
    public GameObject mLock;
    public GameObject mGuildItem;
    public UILabel mLimitNumLab;
    public int mLimitNum;
    public UISprite mPriceTypeSP;
    public GameObject mBuyButton;
    private bool mIsShowEffect;
    private UIMsgReceive _uiMsgRec;
    public GameObject mSpriceGo;
    /// <summary>
    /// Counts lookup retries made by Init; no retry is scheduled once it reaches 10.
    /// </summary>
    public int mIndex;
    public UISprite mEffectSP;
    private float mEffectTime;
    public GameObject mLoading;
    public float mLoadingTime;
    public float mRotation;
    public InterGoods mGoods;
    /// <summary>
    /// Pending retry coroutine, kept so a new retry can stop the old one first and at most one is
    /// queued.
    /// </summary>
    private Coroutine mUpdateData;

    private void Start()
    {
        // Init can run before Start, so the receiver may already be set.
        if (this._uiMsgRec == null)
        {
            this._uiMsgRec = Global.mUIReceive.GetComponent<UIMsgReceive>();
        }
        // Points every UIButtonMessage on the buy button at this item's own message target, so buy
        // clicks reach the same receiver; skipped if the item has no message component or no
        // target.
        UIButtonMessage component = base.GetComponent<UIButtonMessage>();
        if (component != null && component.target != null)
        {
            UIButtonMessage[] components = this.mBuyButton.GetComponents<UIButtonMessage>();
            if (components.Length > 0)
            {
                foreach (UIButtonMessage message in components)
                {
                    message.target = component.target;
                }
            }
        }
    }

    private void Update()
    {
        if (this.mLoading.activeSelf)
        {
            this.mLoadingTime += Time.unscaledDeltaTime;
            // At 60 frames per second each frame is about 0.0167 s, so the icon turns 8 degrees
            // every frame.
            if (this.mLoadingTime >= 0.01f)
            {
                this.mLoadingTime = 0f;
                this.mLoading.transform.Rotate(new Vector3(0f, 0f, -8f));
            }
        }
        // Rewritten every frame so outside changes to mLimitNum show up; comparing the string with
        // "0" is the same as mLimitNum == 0.
        this.mLimitNumLab.text = this.mLimitNum.ToString();
        if (this.mGuildItem.activeSelf && (this.mLimitNum.ToString() == "0"))
        {
            this.mBuyButton.SetActive(false);
        }
    }

    public void Init(string name, int sprice, int sprice_type, string url, bool is_hotsell, bool is_guild, int guild_limitnum = 0, InterGoods goods = null)
    {
        // Stored first so a retry through UpdateData can pass the same goods back in.
        this.mGoods = goods;
        // Hidden until the quality lookup below decides whether an effect frame belongs here.
        this.mEffectSP.gameObject.SetActive(false);
        if (this._uiMsgRec == null)
        {
            this._uiMsgRec = Global.mUIReceive.GetComponent<UIMsgReceive>();
        }
        // Guild items show the limit box and move the lock to y 27 and the price to y 8; other
        // items put the lock at y 15 and the price at the origin.
        if (is_guild)
        {
            this.mLimitNum = guild_limitnum;
            this.mLimitNumLab.text = guild_limitnum.ToString();
            this.mGuildItem.SetActive(true);
            this.mLock.transform.localPosition = new Vector3(this.mLock.transform.localPosition.x, 27f, this.mLock.transform.localPosition.z);
            this.mSpriceGo.transform.localPosition = new Vector3(this.mSpriceGo.transform.localPosition.x, 8f, this.mSpriceGo.transform.localPosition.z);
        }
        else
        {
            this.mGuildItem.SetActive(false);
            this.mLock.transform.localPosition = new Vector3(this.mLock.transform.localPosition.x, 15f, this.mLock.transform.localPosition.z);
            this.mSpriceGo.transform.localPosition = Vector3.zero;
        }
        // Only loads when no texture is assigned, so retried Init calls reuse it. If loading or
        // decoding returns null, the loading spinner stays on.
        if (this.tex.mainTexture == null)
        {
            this.mLoading.SetActive(true);
            byte[] buffer = Global.netload.LoadData(url, 1040);
            if (buffer != null)
            {
                Texture2D texture = Global.byte2texture(buffer);
                if (texture != null)
                {
                    this.tex.mainTexture = texture;
                    this.mLoading.SetActive(false);
                }
            }
        }
        else
        {
            this.mLoading.SetActive(false);
        }
        this.mIsHotSell = is_hotsell;
        if (is_hotsell)
        {
            this.mHotSellGo.SetActive(true);
        }
        else
        {
            this.mHotSellGo.SetActive(false);
        }
        this.mTextUrl = url;
        this.Name = name;
        // Dots are removed only from the shown label; Name and the lookup below keep the full
        // string.
        this.mNameLabel.text = this.Name.Replace(".", string.Empty);
        this.mSprice = sprice;
        this.mType = sprice_type;
        // Type 0 shows the "jinbi" icon and type 1 "yuanbao", both unlocked; guild items of either
        // type use "gongxiandu". Type 2 ("yuanbao") and type 3 ("jinbi") show the lock. Any other
        // value leaves the icon and lock as they were.
        if (sprice_type == 1)
        {
            if (is_guild)
            {
                this.mPriceTypeSP.spriteName = "gongxiandu";
                this.mLock.SetActive(false);
            }
            else
            {
                this.mPriceTypeSP.spriteName = "yuanbao";
                this.mLock.SetActive(false);
            }
        }
        else if (sprice_type == 2)
        {
            this.mPriceTypeSP.spriteName = "yuanbao";
            this.mLock.SetActive(true);
        }
        else if (sprice_type == 0)
        {
            if (is_guild)
            {
                this.mPriceTypeSP.spriteName = "gongxiandu";
                this.mLock.SetActive(false);
            }
            else
            {
                this.mPriceTypeSP.spriteName = "jinbi";
                this.mLock.SetActive(false);
            }
        }
        else if (sprice_type == 3)
        {
            this.mPriceTypeSP.spriteName = "jinbi";
            this.mLock.SetActive(true);
        }
        this.mPriceTypeSP.MakePixelPerfect();
        this.mSpriceLabel.text = sprice.ToString();
        int quality = 0;
        bool showEffect = false;
        bool found = false;
        // The dictionary is locked for the whole scan, so other code that locks it cannot change
        // it mid-enumeration. The first entry whose name matches supplies the quality.
        lock (Global.mInterClient.mItemDesp2)
        {
            foreach (InterItemDef def in Global.mInterClient.mItemDesp2.Values)
            {
                if (def.mName == name)
                {
                    quality = def.mQuality;
                    found = true;
                    break;
                }
            }
        }
        // Example: for an unknown name, mIndex goes from 0 to 1, the description is requested and
        // Init is queued again. After the tenth miss, mIndex is 10, so the else branch runs with
        // quality 0 and no effect is shown.
        if (!found && (this.mIndex < 10))
        {
            this.mIndex++;
            Global.mInterClient.GetItemDesp(0, name);
            if (this.mUpdateData != null)
            {
                base.StopCoroutine(this.mUpdateData);
            }
            this.mUpdateData = base.StartCoroutine(this.UpdateData(name, sprice, sprice_type, url, is_hotsell, is_guild, guild_limitnum));
        }
        else
        {
            // Qualities 1 to 5 map to blue, purple, golden, orange and red, each shown only if its
            // DisplayMap flag is set. Quality 0 or any other value shows nothing.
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
                this.mEffectSP.gameObject.SetActive(true);
                this.mEffectSP.atlas = this._uiMsgRec.Res_ItemEffect;
                // The golden quality (3) uses the sprite named "Yellow".
                switch (quality)
                {
                    case 1:
                        this.mEffectSP.spriteName = "Blue";
                        break;

                    case 2:
                        this.mEffectSP.spriteName = "Purple";
                        break;

                    case 3:
                        this.mEffectSP.spriteName = "Yellow";
                        break;

                    case 4:
                        this.mEffectSP.spriteName = "Orange";
                        break;

                    case 5:
                        this.mEffectSP.spriteName = "Red";
                        break;
                }
            }
            this.mIsShowEffect = showEffect;
            // A guild item with no purchases left loses its buy button; Update repeats this check
            // every frame.
            if (is_guild && (this.mLimitNum == 0))
            {
                this.mBuyButton.SetActive(false);
            }
        }
    }

    private IEnumerator UpdateData(string name, int sprice, int sprice_type, string url, bool is_hotsell, bool is_guild, int guild_limitnum = 0)
    {
        // WaitForSeconds counts scaled time, unlike the unscaled timers in Update.
        yield return new WaitForSeconds(0.2f);
        this.Init(name, sprice, sprice_type, url, is_hotsell, is_guild, guild_limitnum, this.mGoods);
    }

    /// <summary>
    /// Destroys the texture on tex's material, then the UITexture component itself, and leaves tex
    /// null. Init and deleteTexture both read tex, so neither can run after this.
    /// </summary>
    public void deleteTexture()
    {
        if (this.tex.material != null)
        {
            UnityEngine.Object.Destroy(this.tex.material.mainTexture);
        }
        this.tex.material = null;
        UnityEngine.Object.Destroy(this.tex);
        this.tex = null;
    }

    public void Playsound()
    {
        Global.OpenCloseSound();
    }
}
