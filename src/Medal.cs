/*
 * Builds and runs a medal panel from server replies. Start asks the server for the medal list and
 * shows a loading object. MedalDataHander parses the reply into mMedalDataList, and InitMedal then
 * creates one MedalItem per entry, counts owned copies and selects a medal. MedalItem_Click fills
 * the labels and icons for the chosen medal, stores it in mTargetMedalID, scrolls the list and
 * sends a request whose requirement reply is parsed by MedalLevelUpdataData. Icons that are not
 * downloaded yet are remembered by id so Update_MedalIcon can apply them later, and LevelUpSucess
 * reselects a medal and replays the effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using AFNetwork;
using InterMsg;

/// <summary>
/// One medal entry from the server: mTypeID keys it, mBest is a fraction shown as a percentage, and
/// mBestTypeID names a second item definition whose power and icon are shown beside it.
/// </summary>
public class MedalData
{
	public int mTypeID;
	public float mBest;
	public int mBestTypeID;
	public float mAddNum;
}


public class Medal : MonoBehaviour 
{
    public GameObject Res_MedalItem;
    public UIMsgReceive mUiMsgReceive;
    public List<UISprite> mItemSprite = new List<UISprite>();
    /// <summary>
    /// Icon id of the selected medal while its download is pending; reset to 0 once a texture is
    /// applied, so Update_MedalIcon stops matching it.
    /// </summary>
    private int mIconUpdateIconID = 0;
    /// <summary>
    /// Same pending marker as mIconUpdateIconID, for the icon of the mBestTypeID item shown in
    /// mCurMedalIcon2.
    /// </summary>
    private int mIconUpdateBestIconID = 0;
    //勋章列表
    private Dictionary<int, MedalItem> mMedalItemList = new Dictionary<int, MedalItem>();
    //勋章服务器数据
    private Dictionary<int, MedalData> mMedalDataList = new Dictionary<int, MedalData>();
    //勋章滚动条
    public UISlider mMedalListSlider;
    public UILabel mHPNum;
    public UILabel mDCNum;
    public UILabel mMCNum;
    public UILabel mSCNum;
    public UILabel mMedalPower;
    public UILabel mCurMedalName;
    public UILabel mMedalTips;
    public UILabel mMedalTips2;
    public UILabel mNeedMedalName;
    public UILabel mNeedMedalNum;
    public UILabel mNeedZhengQiName;
    public UILabel mNeedZhengQiNum;
    public UILabel mNeedWuHunName;
    public UILabel mNeedWuHunNum;

    public GameObject mMedalTipsObj;
    public GameObject mNeedMedalEnterTip;
    public GameObject mNeedZhengQiEnterTip;
    public GameObject mNeedWuHunEnterTip;

    public MedalNeedItem mNeedMedal;
    public MedalNeedItem mNeedZhengQi;
    public MedalNeedItem mNeedWuHun;
    /// <summary>
    /// Requirement texture to the icon id it still waits for; filled when bytes are not ready,
    /// emptied by Update_MedalIcon, cleared on each requirement reply.
    /// </summary>
    private Dictionary<UITexture, int> mMedalUpdateIconList = new Dictionary<UITexture , int>();
    public UITexture mCurMedalIcon;
    public UITexture mCurMedalIcon1;
    public UITexture mCurMedalIcon2;
    public UITexture mNextMedalIcon;
    string ImageFormat = ".png";
    public GameObject mCurMedalMode1;
    public GameObject mCurMedalMode2;
    public GameObject mMedalExpPanel;
    public GameObject mUpLevelTipsPanel;
    public Transform mMedalItemTarget;
    public Transform mMedalItemEquip;
    public UISprite mMedalButtonTitle;
    /// <summary>
    /// Selected medal type; SetSlider, EnterMedalLevelUp and the tip methods read it, so
    /// MedalItem_Click must have run first.
    /// </summary>
    private int mTargetMedalID;
    public UIGrid mMedalItemPanel;
    public MedalEffect mMedalEffect;
    public int mMedalEnableLevel = 80012;
    public Shader Item_Shader;
    void Start()
    {
        // Every non-null listed sprite gets the shared item atlas.
        foreach (var sprite in mItemSprite)
        {
          if (sprite != null)
            sprite.atlas = Global.ItemAtlas;
        }
		
		// The reply is parsed by MedalDataHander, which hides the loading object shown here.
		Global.mInterClient.IconTalk("xunzhang" , "" , "100");
        mUiMsgReceive.JiaZai.SetActive(true);
	}
	
	public void MedalDataHander(string param)
	{
		MedalData medalData;
		
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, external references in the XML are not fetched.
        xmlDoc.XmlResolver = null;
        // Strips the reply marker so only the XML is parsed.
        xmlDoc.LoadXml(param.Replace("?_||xunzhang", string.Empty));
		
        // Each child of the xzitem node is one medal; only typeid, jpgl and jpid are read. A
        // missing or unparsable attribute leaves 0, since TryParse writes 0 on failure.
        XmlNodeList ItemsNode = Global.SelectNodeFromXmlDocument(xmlDoc, "xzitem").ChildNodes;
		foreach (XmlNode item in ItemsNode)
		{
			medalData = new MedalData();
			for (int j = 0; j < item.Attributes.Count; j++)
			{
				switch (item.Attributes[j].Name)
				{
					case "typeid": int.TryParse(item.Attributes[j].Value, out medalData.mTypeID);
						break;
					case "jpgl": float.TryParse(item.Attributes[j].Value, out medalData.mBest);
						break;
					case "jpid": int.TryParse(item.Attributes[j].Value, out medalData.mBestTypeID);
						break;
				}
			}
			// Dictionary.Add throws on a repeated typeid, so each type may appear only once across
			// calls.
			mMedalDataList.Add(medalData.mTypeID, medalData);
		}
        mUiMsgReceive.JiaZai.SetActive(false);
		InitMedal();
	}
	
	public void InitMedal()
	{
        // Level is typeID - 80000, e.g. 80003 gives 3; starting at 100 lets the first medal below
        // that lower it.
        int minLevel = 100;
		foreach (MedalData item in mMedalDataList.Values)
		{
			GameObject medalObject = GameObject.Instantiate(Res_MedalItem) as GameObject;   
			medalObject.name = "MedalItem_" + item.mTypeID;
			// Parent first, then local position and scale are reset so the grid controls
			// placement.
			medalObject.transform.parent = mMedalItemPanel.transform;
            medalObject.transform.localPosition = Vector3.zero;
            medalObject.transform.localScale = Vector3.one;
			MedalItem instanceItem = medalObject.GetComponent<MedalItem>();
            instanceItem.Target = this;
            instanceItem.mTypeId = item.mTypeID;

            if (item.mTypeID - 80000 < minLevel)
            {
                minLevel = item.mTypeID - 80000;
            }

            // mItemDesp2 must already hold each medal type; the indexer throws otherwise.
            instanceItem.SetQuality(mUiMsgReceive.Res_ItemEffect, Global.mInterClient.mItemDesp2[item.mTypeID].mQuality);
            mMedalItemList.Add(instanceItem.mTypeId, instanceItem);
			string HttpUrl = @"data/i/" + ToolsID2String.tran(Global.mInterClient.mItemDesp2[item.mTypeID].mIconID) + ImageFormat;
			// LoadData gives null while the icon is not downloaded; such items stay without a
			// material until Update_MedalIcon gets the matching path.
			byte[] iconBytes= Global.netload.LoadData(HttpUrl, 6914);
			if(iconBytes != null)
			{
                Texture2D iconTexture = Global.byte2texture(iconBytes);
                if (iconTexture != null)
                {
                    Material mat = new Material(Item_Shader);
                    mat.mainTexture = iconTexture;
                    instanceItem.BTexture.material = mat;
                }
			}
		}
        SetMedalNum();
        // When the item under key -16 is a listed medal, the next level is selected, e.g. 80004
        // gives SetNextMedalData(5) and type 80005; otherwise the lowest listed level.
        if (Global.mInterClient.mMainCharacter.mItems.ContainsKey(-16) && mMedalItemList.ContainsKey(GetCurMedalType()))
        {
            SetNextMedalData(GetCurMedalType() - 80000 + 1);
        }
        else 
        {
            SetNextMedalData(minLevel);
        }
        
	}

    /// <summary>
    /// Resets all three requirement slots, then reads the root element's attributes. A cl_N
    /// attribute fills slot N's icon and name, and cl_N_num checks ownership against the type id
    /// parsed just before it, so each count must follow its type in attribute order. Slot 2 is
    /// mNeedWuHun and slot 3 mNeedZhengQi; slots without attributes stay hidden.
    /// </summary>
    public void MedalLevelUpdataData(string param)
    {
        mNeedMedal.mTexture.material = null;
        mNeedZhengQi.mTexture.material = null;
        mNeedWuHun.mTexture.material = null;
        mNeedMedal.gameObject.SetActive(false);
        mNeedZhengQi.gameObject.SetActive(false);
        mNeedWuHun.gameObject.SetActive(false);
        mNeedMedalEnterTip.SetActive(false);
        mNeedZhengQiEnterTip.SetActive(false);
        mNeedWuHunEnterTip.SetActive(false);
        mNeedMedalName.text = string.Empty;
        mNeedMedalNum.text = string.Empty;
        mNeedZhengQiName.text = string.Empty;
        mNeedZhengQiNum.text = string.Empty;
        mNeedWuHunName.text = string.Empty;
        mNeedWuHunNum.text = string.Empty;
        // Cleared so textures queued for a previous requirement set are not updated by late
        // downloads.
        mMedalUpdateIconList.Clear();
        int typeID = 0;
        int needNum = 0;
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(param.Replace("?_||xunzhang", string.Empty));
        XmlNode Item = xmlDoc.ChildNodes[0];
        // The item-definition table stays locked while all attributes are read and the slot
        // coroutines are started.
        lock (Global.mInterClient.mItemDesp2)
        {
            for (int j = 0; j < Item.Attributes.Count; j++)
            {
                switch (Item.Attributes[j].Name)
                {
                    case "cl_1": int.TryParse(Item.Attributes[j].Value, out typeID);
                        mNeedMedal.gameObject.SetActive(true);
    		            mNeedMedal.mTypeID = typeID;
                        StartCoroutine(MedalLevelUpdataDataItemHander(typeID, mNeedMedalName, mNeedMedal, 1, 0f));
                        break;
                    case "cl_1_num": int.TryParse(Item.Attributes[j].Value, out needNum);
                        MedalLevelUpdataDataCheckItem(typeID, needNum, mNeedMedalNum, mNeedMedalEnterTip);
                        break;
                    case "cl_2": int.TryParse(Item.Attributes[j].Value, out typeID);
                        mNeedWuHun.gameObject.SetActive(true);     
    		            mNeedWuHun.mTypeID = typeID;
                        StartCoroutine(MedalLevelUpdataDataItemHander(typeID, mNeedWuHunName, mNeedWuHun, 2, 0f));
                        break;
                    case "cl_2_num": int.TryParse(Item.Attributes[j].Value, out needNum);
                        MedalLevelUpdataDataCheckItem(typeID, needNum, mNeedWuHunNum, mNeedWuHunEnterTip);
                        break;
                    case "cl_3": int.TryParse(Item.Attributes[j].Value, out typeID);
                        mNeedZhengQi.gameObject.SetActive(true);
    		            mNeedZhengQi.mTypeID = typeID;
                        StartCoroutine(MedalLevelUpdataDataItemHander(typeID, mNeedZhengQiName, mNeedZhengQi, 3, 0f));
                        break;
                    case "cl_3_num": int.TryParse(Item.Attributes[j].Value, out needNum);
                        MedalLevelUpdataDataCheckItem(typeID, needNum, mNeedZhengQiNum, mNeedZhengQiEnterTip);
                        break;
                    default:
                        break;
                }
            }
     }
    }

  /// <summary>
  /// For each listed medal, counts items in slots 0 to 49 whose type equals the medal type or that
  /// type plus 1000, plus one for a matching item under key -16. Each match counts once regardless
  /// of stack size; a count of 0 shows an empty label.
  /// </summary>
  public  void SetMedalNum()
    {
        InterItem tmpItem; 
        int num = 0;
        foreach (var item in mMedalItemList.Values)
        {
            // The inventory dictionary is locked while one medal's count is taken.
            lock (Global.mInterClient.mMainCharacter.mItems)
            {
                num = 0;
                for (int i = 0; i < 50; i++)
                {
                    if (Global.mInterClient.mMainCharacter.mItems.ContainsKey(i))
                    {
                        tmpItem = Global.mInterClient.mMainCharacter.mItems[i];
                        if (tmpItem.mTypeID == item.mTypeId || tmpItem.mTypeID == item.mTypeId + 1000)
                        {
                            num++;
                        }
                    }
                }
                if (Global.mInterClient.mMainCharacter.mItems.ContainsKey(-16))
                {
                    tmpItem = Global.mInterClient.mMainCharacter.mItems[-16];
                    if (tmpItem.mTypeID == item.mTypeId || tmpItem.mTypeID - 1000 == item.mTypeId)
                    {
                        num++;
                    }
                }
            }
            if (num == 0)
            {
                item.mMedalNum.text = string.Empty;
            }
            else
            {
                item.mMedalNum.text = num.ToString();
            }
        }
    }
	
	/// <summary>
	/// Fills one requirement slot after the given delay. If mItemDesp2 lacks the type, it requests
	/// the definition and restarts itself 0.5 s later, repeating until it exists. type picks the
	/// slot for the quality frame: 1 mNeedMedal, 2 mNeedWuHun, 3 mNeedZhengQi, any other value sets
	/// none.
	/// </summary>
	IEnumerator MedalLevelUpdataDataItemHander(int typeID, UILabel nameLabel, MedalNeedItem medalItem, int type = 0, float wait = 0)
	{
		yield return new WaitForSeconds(wait);

        if (Global.mInterClient.mItemDesp2.ContainsKey(typeID))
        {
            InterItemDef thisInterItemDef = Global.mInterClient.mItemDesp2[typeID];
            switch (type)
            {
                case 1:
                    if (mNeedMedal != null)
                    {
                        mNeedMedal.SetQuality(mUiMsgReceive.Res_ItemEffect, thisInterItemDef.mQuality);
                    }
                    break;
                case 2:
                    if (mNeedWuHun != null)
                    {
                        mNeedWuHun.SetQuality(mUiMsgReceive.Res_ItemEffect, thisInterItemDef.mQuality);
                    }
                    break;
                case 3:
                    if (mNeedZhengQi != null)
                    {
                        mNeedZhengQi.SetQuality(mUiMsgReceive.Res_ItemEffect, thisInterItemDef.mQuality);
                    }
                    break;
            }
            if (nameLabel != null)
                nameLabel.text = thisInterItemDef.mName;
            string iconUrl = @"data/i/" + ToolsID2String.tran(thisInterItemDef.mIconID) + ImageFormat;
            byte[] iconBytes = Global.netload.LoadData(iconUrl, 6914);
            if (iconBytes != null)
            {
                Texture iconTexture = Global.byte2texture(iconBytes);
                if (iconTexture != null)
                {
                    Material mat = new Material(Item_Shader);
                    mat.mainTexture = iconTexture;
                    if (medalItem != null)
                        medalItem.mTexture.material = mat;
                    iconTexture = null;
                }
            }
            else
            {
                // Download pending: the texture and icon id are queued so Update_MedalIcon can
                // apply the icon when its path arrives.
                mMedalUpdateIconList.Add(medalItem.mTexture , thisInterItemDef.mIconID);
            }
            StopCoroutine("MedalLevelUpdataDataItemHander");
        }
        else
        {
            Global.mInterClient.GetItemDesp(typeID, string.Empty);
            StartCoroutine(MedalLevelUpdataDataItemHander(typeID, nameLabel, medalItem, type, 0.5f));			
        }
	}

    /// <summary>
    /// Sums stack sizes (mZipNum) of items in slots 0 to 49 with exactly typeID, while a match
    /// under key -16 adds only one and also accepts typeID + 1000. Owning enough shows need/need,
    /// e.g. 7 owned of 5 shows 5/5, and turns the enter tip on; otherwise owned/need, e.g. 2/5.
    /// </summary>
    void MedalLevelUpdataDataCheckItem(int typeID, int needNum, UILabel numLabel, GameObject numEnterTip)
    {
        InterItem tmpItem;
        int hasNum = 0;
        lock (Global.mInterClient.mMainCharacter.mItems)
        {
            for (int i = 0; i < 50; i++)
            {

                if (Global.mInterClient.mMainCharacter.mItems.ContainsKey(i))
                {
                    tmpItem = Global.mInterClient.mMainCharacter.mItems[i];
                    if (tmpItem.mTypeID == typeID)
                    {
                        hasNum = hasNum + tmpItem.mZipNum;
                    }
                }
            }
            if (Global.mInterClient.mMainCharacter.mItems.ContainsKey(-16))
            {
                tmpItem = Global.mInterClient.mMainCharacter.mItems[-16];
                if (tmpItem.mTypeID == typeID || tmpItem.mTypeID - 1000 == typeID)
                {
                    hasNum++;
                }
            }
        }
        if (hasNum >= needNum)
        {
            numLabel.text = needNum + "/" + needNum;
            numEnterTip.SetActive(true);
        }
        else
        {
            numLabel.text = hasNum + "/" + needNum;
        }
    }

    public void LevelUpSucess(string medalLevel)
    {
        int level = 0;
        // The reply carries the new level after the marker; an unparsable value gives level 0.
        int.TryParse(medalLevel.Replace("?_||xunzhang", string.Empty), out level);
        SetNextMedalData(level);

        mMedalEffect.PlayEffect();

        SetMedalNum();
    }
	
	/// <summary>
	/// Selects medal 80000 + level, or the type below it when that type is not listed. For example,
	/// level 11 with 80001 to 80010 listed selects 80010. If key -16 exists, the equip marker moves
	/// under that medal's list item, which must exist or the lookup throws.
	/// </summary>
	void SetNextMedalData(int level)
	{
            int typeid = 80000 + level;

            if (Global.mInterClient.mMainCharacter.mItems.ContainsKey(-16))
            {
                mMedalItemEquip.gameObject.SetActive(true);
                mMedalItemEquip.transform.parent = mMedalItemList[GetCurMedalType()].gameObject.transform;
                mMedalItemEquip.transform.localPosition = new Vector3(-40f, 22f, 0f);
            }
            else
            {
                mMedalItemEquip.gameObject.SetActive(false);
            }

            if (typeid != 80001)
            {
                if (mMedalDataList.ContainsKey(typeid))
                {
                    MedalItem_Click(typeid);                  
                }
                else
                    MedalItem_Click(typeid - 1);
               
            }
            else 
            {
                MedalItem_Click(80001);
            }
            mMedalItemPanel.Reposition();
	}

    /// <summary>
    /// Type of the item under key -16, lowered by 1000 above 81000, e.g. 81005 becomes 80005, so
    /// both forms find one list entry. Callers check the key first.
    /// </summary>
    int GetCurMedalType()
    {
        int typeid = Global.mInterClient.mMainCharacter.mItems[-16].mTypeID;
        if (typeid > 81000)
        {
            typeid = typeid - 1000;
        }
        return typeid;
    }

    /// <summary>
    /// Shows the chosen medal. The button sprite differs for 80001, the target marker moves under
    /// its item and the stat labels come from its definition. Medal type and mMedalDataList entry
    /// must both exist. The server gets typeid - 80001 + 300 at the end, e.g. 80005 sends 304.
    /// </summary>
    public void MedalItem_Click(int typeid)
	{
        if (typeid != 80001)
        {
            mMedalButtonTitle.spriteName = "shengji";
        }
        else
        {
            mMedalButtonTitle.spriteName = "duihuan";
        }

        mTargetMedalID = typeid;

        MedalItem item = mMedalItemList[typeid];
        mMedalItemTarget.parent = item.gameObject.transform;
        mMedalItemTarget.localPosition = Vector3.zero;
        mMedalItemTarget.gameObject.SetActive(true);
		InterItemDef thisInterItemDef = Global.mInterClient.mItemDesp2[typeid];
		mHPNum.text = thisInterItemDef.mMaxHp.ToString();
        mDCNum.text = thisInterItemDef.mDC + " - " + thisInterItemDef.mDCMax;
        mMCNum.text = thisInterItemDef.mMC + " - " + thisInterItemDef.mMCMax;
        mSCNum.text = thisInterItemDef.mSC + " - " + thisInterItemDef.mSCMax;
        mMedalPower.text = thisInterItemDef.mComatEffectiveness.ToString();
        mCurMedalName.text = thisInterItemDef.mName;
        mMedalTips.gameObject.SetActive(true);
        mMedalTips2.gameObject.SetActive(true);
        mMedalTipsObj.SetActive(false);
        // A positive mBest is shown as mBest * 100 percent, e.g. 0.25 gives 25, and switches to
        // the second display mode.
        if (mMedalDataList[typeid].mBest > 0)
        {
            mMedalTips.text = "合成此勋章时" + mMedalDataList[typeid].mBest * 100 + "%几率可获得极品属性:";

            mCurMedalMode1.SetActive(false);
            mCurMedalMode2.SetActive(true);
        }
        else
        {
            mMedalTips.text = string.Empty;
            mCurMedalMode1.SetActive(true);
            mCurMedalMode2.SetActive(false);
        }
        // A positive mBestTypeID loads that definition's power and icon, replacing the medal's own
        // power shown above.
        if (mMedalDataList[typeid].mBestTypeID > 0)
        {          
            InterItemDef bestItemDef = Global.mInterClient.mItemDesp2[mMedalDataList[typeid].mBestTypeID];
            // The percent tip appears only when mDoAction exceeds 7000 and shows the excess, e.g.
            // 7015 shows 15%.
            if (bestItemDef.mDoAction - 7000 > 0)
            {
              mMedalTips2.text = bestItemDef.mDoAction - 7000 + "%";
              mMedalTipsObj.SetActive(true);
            }
            else
            {
                mMedalTips2.text = string.Empty;
                mMedalTipsObj.SetActive(false);
            }
            mMedalPower.text = bestItemDef.mComatEffectiveness.ToString();
            mIconUpdateBestIconID = bestItemDef.mIconID;
		     string HttpUrl = @"data/i/" + ToolsID2String.tran(mIconUpdateBestIconID) + ImageFormat;
		    byte[] iconBytes= Global.netload.LoadData(HttpUrl, 6914);
		    if(iconBytes != null)
		    {
                 Texture2D iconTexture = Global.byte2texture(iconBytes);
                if (iconTexture != null)
                {
                    Material mat = new Material(Item_Shader);
                    mat.mainTexture = iconTexture;
                    mCurMedalIcon2.material = mat;
                    // Cleared once shown; left set when the bytes are not ready, so
                    // Update_MedalIcon applies it later.
                    mIconUpdateBestIconID = 0;
                }
			}
		}      
		
		mIconUpdateIconID = thisInterItemDef.mIconID;
		string HttpUrl1 = @"data/i/" + ToolsID2String.tran(mIconUpdateIconID) + ImageFormat;
		byte[] iconBytes1= Global.netload.LoadData(HttpUrl1, 6914);
		if(iconBytes1 != null)
		{
            Texture2D iconTexture = Global.byte2texture(iconBytes1);
            if (iconTexture != null)
            {
                Material mat = new Material(Item_Shader);
                mat.mainTexture = iconTexture;
                // One material is shared by the three textures that show this medal.
                mCurMedalIcon.material = mat;
                mCurMedalIcon1.material = mat;
                mNextMedalIcon.material = mat;
                mIconUpdateIconID = 0;
            }
        }

        SetSlider();
		Global.mInterClient.IconTalk("xunzhang" , "" , (typeid - 80001 + 300).ToString());
	}

    void SetSlider()
    {
        // Only targets above 80003 and within the listed range scroll. Position is (id - 80003) *
        // 105 / (62 * count), e.g. 80008 with 10 medals gives 525/620, about 0.85.
        if (mTargetMedalID > 80003 && mTargetMedalID < mMedalItemList.Count + 80000 + 1)
        {
            float val = (mTargetMedalID - 80003) * 105f / (62f * mMedalItemList.Count);
            // A running move is stopped first so two moves do not run together.
            StopCoroutine("SliderMove");
            StartCoroutine("SliderMove", val);
        }
    }
	
	/// <summary>
	/// Moves the slider 0.02 per frame toward param and snaps to it once closer than one step, so
	/// crossing the whole bar takes about 50 frames.
	/// </summary>
	IEnumerator SliderMove(float param)
    {
        float step = 0;
        if (param - mMedalListSlider.value > 0)
        {
            step = 0.02f;
        }
        else
        {
            step = -0.02f;
        }
        bool moveing = true;
        while (moveing)
        {
            if (Mathf.Abs(param - mMedalListSlider.value) < Mathf.Abs(step))
            {
                mMedalListSlider.value = param;
                moveing = false;
            }
            else
            {
                mMedalListSlider.value += step;
            }
            yield return false;
        }
    }

     /// <summary>
     /// Takes a downloaded icon path and compares it with the path built for each list item, each
     /// pending current and best icon, and each queued requirement texture. Every match reloads the
     /// bytes and applies a new material. Pending ids clear only after a texture is made, so a
     /// failed decode keeps waiting.
     /// </summary>
     public  void  Update_MedalIcon(string url)
    {
        foreach (int key in mMedalItemList.Keys)
        {
            if (Global.mInterClient.mItemDesp2.ContainsKey(key))
            {
                string HttpUrl = @"data/i/" + ToolsID2String.tran(Global.mInterClient.mItemDesp2[key].mIconID) + ImageFormat;
                if(HttpUrl == url)
                {
                    byte[] iconBytes = Global.netload.LoadData(HttpUrl, 6914);
                    if (iconBytes != null)
                    {
                        Texture2D iconTexture = Global.byte2texture(iconBytes);
                        if (iconTexture != null)
                        {
                            Material mat = new Material(Item_Shader);
                            mat.mainTexture = iconTexture;
                            mMedalItemList[key].BTexture.material = mat;
                        }
                    }
                }
            }
        }
        if (mIconUpdateIconID != 0)
        {
            string HttpUrl = @"data/i/" + ToolsID2String.tran(mIconUpdateIconID) + ImageFormat;
            if (HttpUrl == url)
            {
                byte[] iconBytes = Global.netload.LoadData(HttpUrl, 6914);
                if (iconBytes != null)
                {
                    Texture2D iconTexture = Global.byte2texture(iconBytes);
                    if (iconTexture != null)
                    {
                        Material mat = new Material(Item_Shader);
                        mat.mainTexture = iconTexture;
                        mCurMedalIcon.material = mat;
                        mCurMedalIcon1.material = mat;
                        mNextMedalIcon.material = mat;
                        mIconUpdateIconID = 0;
                    }
                }
            }
        }
        if (mIconUpdateBestIconID != 0)
        {
            string HttpUrl = @"data/i/" + ToolsID2String.tran(mIconUpdateBestIconID) + ImageFormat;
            if (HttpUrl == url)
            {
                byte[] iconBytes = Global.netload.LoadData(HttpUrl, 6914);
                if (iconBytes != null)
                {
                    Texture2D iconTexture = Global.byte2texture(iconBytes);
                    if (iconTexture != null)
                    {
                        Material mat = new Material(Item_Shader);
                        mat.mainTexture = iconTexture;
                        mCurMedalIcon2.material = mat;
                        mIconUpdateBestIconID = 0;
                    }
                }
            }
        }

        int iconID = 0;
        // Keys are copied first because matched entries are removed inside the loop, which would
        // break enumerating the dictionary itself.
        List<UITexture> keysList = new List<UITexture>(mMedalUpdateIconList.Keys);
        for (int i = 0; i < keysList.Count; i++)
        {
            iconID = mMedalUpdateIconList[keysList[i]];
            string HttpUrl = @"data/i/" + ToolsID2String.tran(iconID) + ImageFormat;
            if (HttpUrl == url)
            {
                byte[] iconBytes = Global.netload.LoadData(HttpUrl, 6914);
                if (iconBytes != null)
                {
                    Texture2D iconTexture = Global.byte2texture(iconBytes);
                    if (iconTexture != null)
                    {
                        Material mat = new Material(Item_Shader);
                        mat.mainTexture = iconTexture;
                        keysList[i].material = mat;
                        mMedalUpdateIconList.Remove(keysList[i]);
                        iconTexture = null;
                    }
                }
            }
        }
    }

     public void MedalItemTip(int typeID)
     {
         // Opens the shared item tip panel for the clicked requirement type.
         mUiMsgReceive.itemTipPanel.Init(null, typeID, "", true, true, -1);
     }

     public void MedalLevelUp()
     {
         // If the first requirement's name contains this substring, a confirmation panel opens
         // instead of sending the request.
         if (mNeedMedalName.text.IndexOf("极品") != -1)
         {
             mUpLevelTipsPanel.SetActive(true);
         }
         else
         {
             EnterMedalLevelUp();
         }
     }

     public void EnterMedalLevelUp()
     {
         // Sends mTargetMedalID - 80001 + 400, e.g. 80005 sends 404, then hides the confirmation
         // panel.
         Global.mInterClient.IconTalk("xunzhang", "", (mTargetMedalID - 80001 + 400).ToString());
         CloseMedalLevelUp();
     }
     
     public void CloseMedalLevelUp()
     {
         mUpLevelTipsPanel.SetActive(false);
     }
    
     public void ShowExp()
     {
         mMedalExpPanel.SetActive(true);
     }

     public void CloseExp()
     {
         mMedalExpPanel.SetActive(false);
     }
     
     public void ShowMedalTips()
     {
         // Shows the power of the selected medal's mBestTypeID definition, which must be present
         // in mItemDesp2.
         InterItemDef thisInterItemDef = Global.mInterClient.mItemDesp2[mMedalDataList[mTargetMedalID].mBestTypeID];
         mMedalPower.text = thisInterItemDef.mComatEffectiveness.ToString();
         mMedalTips.gameObject.SetActive(true);
         mMedalTipsObj.gameObject.SetActive(true);
     }  
     
     public void CloseMedalTips()
     {
         // Restores the selected medal's own power and hides both tips.
         InterItemDef thisInterItemDef = Global.mInterClient.mItemDesp2[mTargetMedalID];
         mMedalPower.text = thisInterItemDef.mComatEffectiveness.ToString();
         mMedalTips.gameObject.SetActive(false);
         mMedalTipsObj.gameObject.SetActive(false);
     }

     public void ClickSound()
     {
         Global.OpenCloseSound();
     }

     
}
