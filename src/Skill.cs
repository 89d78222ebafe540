/*
 * Builds the skill list panel for the main character's job and fills the detail labels for
 * whichever skill is clicked. On Start a SkillDefLoader fetches the skill definitions, and its
 * callback StartSkill walks the SkillParam table. For each skill of the character's job it builds
 * a SkillDetail, taken from the learned skill and its definition when the character has it and
 * from table defaults when not, and turns it into a pooled skillItem under the grid. Shortly
 * after, the first item is clicked, and ClickSkill writes the current and next level values,
 * stars, type sprite and button states from that item's SkillDetail. Other handlers pass skills to
 * the Rotary controller for placement or remove them there, and Update_SkillIcon applies an icon
 * texture to listed items when given an icon URL.
 */
using InterMsg;
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Holds label references assigned in the Unity inspector; it has no behaviour of its own.
/// </summary>
public class SkillDataPanel : MonoBehaviour
{
    public UILabel Label_Explain;
    public UILabel Label_Level;
    public UILabel Label_Name;
    public UILabel Label_Type;

    public UILabel Label_Exp;
}

/// <summary>
/// View data for one skill, built by StartSkill and read by ClickSkill; -1 marks a value that was
/// not filled in, e.g. mNextMagic stays -1 for unlearned skills and for skills already at maxLevel.
/// </summary>
public class SkillDetail
{
    public int mSkillID = 0;
    public string mSkillName;

    public int mSkillLevel = 0;

    /// <summary>
    /// Required character level, not the skill's own level (that is mSkillLevel): it comes from
    /// SkillParam column 3, or from the definition once the learned level is above 1.
    /// </summary>
    public int mCurLevel = -1;	
	public int mCurMagic= -1;	
	public int mNextMagic = -1;	
	public int mCurCD = -1;	
	public int mCurExp = -1;

    public int mMaxExp = -1;

	public int mSkillType = 0;

    public int mSkillStar = 0;

    public bool mIsActive = false;

    public string mTip = string.Empty;

    public string mNextTip = string.Empty;	
}

public class Skill : MonoBehaviour
{
    /// <summary>
    /// Star objects for the detail panel; ClickSkill turns on the first mSkillStar of them and
    /// hides the rest.
    /// </summary>
    public List<GameObject> mCurSkillStar = new List<GameObject>();

    public UIMsgReceive _UIMsgReceive;

    public UIGrid mItemList = null; 

    public GameObject skillItem = null;
	
	public Shader Item_Shader;

    public SkillDataPanel DatePanel = null;

    public Transform mTargetTip = null;

    /// <summary>
    /// Items currently listed, in SkillParam row order; defaultClick clicks ItemArr[0], and several
    /// methods search it by skill id or name.
    /// </summary>
    public List<skillItem> ItemArr = new List<skillItem>();

    /// <summary>
    /// Hidden items kept for reuse; ItemHander takes from the front of this list before
    /// instantiating a new one.
    /// </summary>
    private List<GameObject> ItemPool = new List<GameObject>();

    /// <summary>
    /// Id of the last clicked skill; FitOutSkill and removeRotaryButton compare against it.
    /// </summary>
    public int mCurSkillID = 0;

    private SkillDetail mCurSkillDetail = null;

    public UILabel mCurSkillName;

    public UILabel mCurSkillNeedLevel;

    public UILabel mCurSkillNeedLevelTip;

    public UILabel mCurSkillNeedMagic;

    public UILabel mCurSkillCDTime;

    public UILabel mCurSkillTips;

    public UILabel mCurSkillState;

    public UILabel mCurSkillStateTip;

    public GameObject mCurSkillBuyButton;

    public GameObject mCurSkillOtherButton;

    public UISprite mCurSkillOtherButtonSprite;

    public UISprite mCurSkillType;

    public GameObject mNextSkillParamPanel;

    public UILabel mNextSkillNeedLevel;

    public UILabel mNextSkillNeedLevelTip;

    public UILabel mNextSkillNeedMagic;

    public UILabel mNextSkillNeedCDTime;

    public UILabel mNextSkillState;

    public UILabel mNextSkillTips;

    public UISlider mScroll;

    public bool GetData = false;

    public GameObject enterButton;

    public GameObject GrayBg;

    public UIPanel mGrayPanel;

    private float Start_PosX = -250;

    private float Gap_PosY = 150;

	/// <summary>
	/// Icon URLs in Update_SkillIcon and ItemHander are both built as "data/s/skill" + id + this
	/// extension, so the string comparison in Update_SkillIcon only matches when both use the same
	/// value.
	/// </summary>
	private string ImageFormat = ".jpg";

    void Start()
    {
        // Loading is asynchronous: StartSkill runs only when the loader's callback fires, so the
        // list stays empty until then. The remaining lines size the GrayBg overlay.
        new SkillDefLoader().BeginLoadSkillJson(this, new SkillDefLoader.LoadJsonDone(StartSkill));
        UISprite bg = GrayBg.GetComponent<UISprite>();
        bg.width = Screen.width + 1;
        bg.height = 769;
        // Example: with Screen.height 768, a = 1 + 0.2 = 1.2, so the x scale becomes 1.2 times the
        // UI camera's orthographic size.
        float a = 768f / Screen.height + 0.2f;
        GrayBg.transform.localScale = new Vector3(a * UICamera.mainCamera.orthographicSize, UICamera.mainCamera.orthographicSize + 0.2f, 1);
        BoxCollider bc = GrayBg.GetComponent<Collider>() as BoxCollider;
        // The collider size is multiplied by the scale so that it covers the whole scaled sprite.
        bc.size = new Vector3(bg.width * GrayBg.transform.localScale.x, bg.height * GrayBg.transform.localScale.y, 0);
        // Negating the window's local x and y cancels that window offset for the overlay.
        GrayBg.transform.localPosition = new Vector3(-_UIMsgReceive.Windows.transform.localPosition.x, -_UIMsgReceive.Windows.transform.localPosition.y, 0);
    }
	
	public void Update_SkillIcon(string url)
	{
		// For a job other than 100, 101 or 102 no case matches, isGet stays false and nothing is
		// updated.
		bool isGet = false;
		for(int i = 0; i < SkillParam.data.GetLength(0); i++)
		{
			int skill_id = SkillParam.data[i, 0];
			switch (Global.mInterClient.mMainCharacter.mJob) 
			{
			// && binds tighter than ||, so each test reads "id inside the job's range, or id 100,
			// or id 800"; e.g. job 101 accepts 401–499 plus 100 and 800.
			case 100:
				if (skill_id > 100 && skill_id < 200 || skill_id == 100 || skill_id == 800)
					isGet = true;
				else 
					isGet = false;
				break;
			case 101:
				if (skill_id > 400 && skill_id < 500 || skill_id == 100 || skill_id == 800) 
					isGet = true;
				else 
					isGet = false;
				break;
			case 102:
				if (skill_id > 500 && skill_id < 600 || skill_id == 100 || skill_id == 800) 
					isGet = true;
				else 
					isGet = false;
				break;
			}
			if(isGet){
				string Url = "data/s/skill" + skill_id + ImageFormat;
				// Only the row whose built URL equals the argument goes on; the icon bytes are
				// then fetched again through netload.
				if(url == Url){
					byte[] icondata;
					Texture2D tTexture = new Texture2D(4,4,Global.TextureFormatMode,false);
					icondata = Global.netload.LoadData(url,1282);
					if(icondata!=null)
					{
						tTexture = Global.byte2texture(icondata);
						if(tTexture != null)
						{
							for(int j = 0; j < ItemArr.Count; j++)
							{
								// Items are matched by display name, not by id, so every item
								// whose name equals this skill's name gets the new material.
								if(ItemArr[j].mSkillDetail.mSkillName == SkillParam.SkillName[skill_id.ToString()])
								{
									Material mat = new Material(Item_Shader);
									mat.mainTexture = tTexture;
									ItemArr[j].spr.material = mat;
									ItemArr[j].spr.transform.localScale = Vector3.one;
								}
							}
						}
					}
				}
			}
		}
	}
	
    /// <summary>
    /// Loader callback: hides the current items and moves them into ItemPool, then builds one
    /// SkillDetail per job skill row and hands it to ItemHander. SkillParam columns used here are 1
    /// type, 2 CD, 3 needed level, 4 stars, and 5 and 6 for the unlearned magic cost.
    /// </summary>
    void StartSkill()
    {
        //清理上一次使用残留的对象
        for (int i = 0; i < ItemArr.Count; i++)
        {
            ItemArr[i].gameObject.SetActive(false);
            ItemPool.Add(ItemArr[i].gameObject);
        }

        ItemArr.Clear();

        for (int i = 0; i < SkillParam.data.GetLength(0); i++)
        {
            int param_skill_id = SkillParam.data[i, 0];

            //判断该技能是否为本职业技能
            if (SkillUtil.IsMyJobSkill(param_skill_id))
            {
                //得到该技能类型
                int param_skill_type = SkillParam.data[i, 1];

                SkillDetail tSkillInfo = new SkillDetail();
                tSkillInfo.mCurMagic = 0;
                tSkillInfo.mCurLevel = SkillParam.data[i, 3];
                tSkillInfo.mSkillStar = SkillParam.data[i, 4];
                tSkillInfo.mSkillType = param_skill_type;

                if (SkillUtil.IsHasSkill(param_skill_id))
                {
                    InterSkill mInterSkill = (InterSkill)Global.mInterClient.mMainCharacter.mSkills[param_skill_id];

                    lock (Global.mInterClient.mSkillDesp)
                    {
                        if (Global.mInterClient.mSkillDesp.ContainsKey(param_skill_id))
                        {
                            InterSkillDef mInterSkillDef = Global.mInterClient.mSkillDesp[param_skill_id] as InterSkillDef;
                            // Multiplication comes before the integer division. Example: spell_def
                            // 10, spell 8, level 1 gives 10 + 8*2/4 = 14, and the next level gives
                            // 10 + 24/4 = 16.
                            tSkillInfo.mCurMagic = mInterSkillDef.spell_def + mInterSkillDef.spell * (mInterSkill.mLevel + 1) / 4;
							if(mInterSkill.mLevel < mInterSkillDef.maxLevel)
                            	tSkillInfo.mNextMagic = mInterSkillDef.spell_def + mInterSkillDef.spell * (mInterSkill.mLevel + 1 + 1) / 4;
                        }
                    }
                        
                    tSkillInfo.mSkillID = mInterSkill.mTypeID;
                    tSkillInfo.mSkillLevel = mInterSkill.mLevel;
                    tSkillInfo.mCurExp = mInterSkill.mExp;
                    tSkillInfo.mIsActive = true;
                    tSkillInfo.mCurCD = SkillParam.data[i, 2];

                    // get_skill_max_Exp is asked with the current level: level 0 reads L1_train, 1
                    // reads L2_train, 2 reads L3_train, and 3 gives -1.
                    tSkillInfo.mMaxExp = get_skill_max_Exp(tSkillInfo.mSkillID, tSkillInfo.mSkillLevel);

                    // At skill level 1 or below, the needed level from SkillParam column 3 stays.
                    if (mInterSkill.mLevel > 1)
                    {
                        tSkillInfo.mCurLevel = get_skill_need_level(tSkillInfo.mSkillID, tSkillInfo.mSkillLevel);
                    }
                }
                else
                {
                    tSkillInfo.mSkillID = param_skill_id;
                    tSkillInfo.mSkillLevel = 1;
                    tSkillInfo.mCurExp = -1;
					// Skill 800 counts as active with zero CD and magic even when it has not been
					// learned.
					if(param_skill_id == 800)
					{
						tSkillInfo.mIsActive = true;
                    	tSkillInfo.mCurCD = 0;
						tSkillInfo.mCurMagic = 0;
					}else{
                    	tSkillInfo.mIsActive = false;
                    	tSkillInfo.mCurCD = SkillParam.data[i, 2];
                    	// Same shape as the learned formula at level 1 (level + 1 = 2), but
                    	// computed from table columns 6 and 5.
                    	tSkillInfo.mCurMagic = SkillParam.data[i, 6] + SkillParam.data[i, 5] * 2 / 4;
					}
                }

                // ItemHander appends to ItemArr, so the list order follows the SkillParam rows.
                ItemHander(tSkillInfo);
            }
        }

        // Reposition runs once, after every item has been parented to the grid.
        mItemList.Reposition();

        // defaultClick indexes ItemArr[0], so it needs at least one job skill in the list; Invoke
        // calls it by method name after 0.3 seconds.
        Invoke("defaultClick", 0.3f);
    }


    /// <summary>
    /// Puts the arrow beside the first item, clicks that item, and 0.1 seconds later sets GetData.
    /// </summary>
    void defaultClick()
    {
        mTargetTip.gameObject.SetActive(true);
        mTargetTip.localPosition = new Vector3(19f, ItemArr[0].transform.localPosition.y, mTargetTip.localPosition.z);

        ItemArr[0].OnClick();
        Invoke("GetGuildTipData", 0.1f);
    }

    void GetGuildTipData()
    {
        GetData = true;
    }

    /// <summary>
    /// Loads the icon bytes, takes a pooled item or instantiates the prefab, fills in the skill
    /// name, then parents and registers the item through SetItem. A material is applied only when
    /// the bytes decode to a texture.
    /// </summary>
    private void ItemHander(SkillDetail skillDetail)
    {   
        Texture2D icon;
        byte[] icondata = null;

        string url = "data/s/skill"+ skillDetail.mSkillID + ImageFormat;
        
        // When LoadData returns null no material is assigned here; a later Update_SkillIcon call
        // with this URL can apply it.
        icondata = Global.netload.LoadData(url, 1282);
       
        //实例化一个新的节点
        GameObject item = null;
        if (ItemPool.Count > 0)
        {
            item = ItemPool[0];
            ItemPool.RemoveAt(0);
        }
        else
        {
            item = GameObject.Instantiate(skillItem) as GameObject;
        }

        item.transform.localScale = Vector3.one;

        skillItem tSkillItem = item.GetComponent<skillItem>();

        skillDetail.mSkillName = SkillParam.SkillName[skillDetail.mSkillID.ToString()];

        //把新实例化出来的节点放到mItemList下面
        SetItem(item, skillDetail);
			
		if (icondata != null)
        {
			icon = Global.byte2texture(icondata);
			if(icon != null)
			{	
				Material mat = new Material(Item_Shader);
				mat.mainTexture = icon;
				tSkillItem.spr.material = mat;
				tSkillItem.spr.transform.localScale = Vector3.one;
			
				icon = null;
			}
        }
    }

    /// <summary>
    /// Parents the item under the grid, resets its transform, links it back to this panel,
    /// initialises it and appends it to ItemArr. The name prefix is the new count, so the first
    /// item becomes "1_Item" plus the skill name.
    /// </summary>
    private void SetItem(GameObject item, SkillDetail skillDetail)
    {
        skillItem tSkillItem = item.GetComponent<skillItem>(); 
        item.transform.parent = mItemList.transform;

        item.transform.localScale = Vector3.one;
        item.transform.localPosition = Vector3.zero;

        tSkillItem.skill = this;
        tSkillItem.init(skillDetail, this.transform);
        tSkillItem._RotaryContrillers = _UIMsgReceive.Rotary;
        ItemArr.Add(tSkillItem);

        item.name = ItemArr.Count + "_Item" + skillDetail.mSkillName;
    }

    /* 取得此等级技能所需经验
     * mSkillId 当前ID
     * level 当前等级
     */

    private int get_skill_max_Exp(int skill_id, int level)
    {
        // Linear scan of mSkillDesp keys. Returns -1 when the id is absent, for level 3, and for
        // any level outside 0–3.
        int iNeedLevel = -1;

        lock (Global.mInterClient.mMainCharacter.mSkills)
        {
            foreach (object tKey in Global.mInterClient.mSkillDesp.Keys)
            {
                if ((int)tKey == skill_id)
                {
                    InterSkillDef mInterSkillDef = (InterSkillDef)Global.mInterClient.mSkillDesp[tKey];
                    if (level == 0)
                        iNeedLevel = mInterSkillDef.L1_train;
                    if (level == 1)
                        iNeedLevel = mInterSkillDef.L2_train;
                    if (level == 2)
                        iNeedLevel = mInterSkillDef.L3_train;
                    if (level == 3)
                        iNeedLevel = -1;
                    break;
                }
            }
        }

        return iNeedLevel;
    }

    /* 取得此等级技能所需等级
     * mSkillId 当前ID
     * level 当前等级
     */

    private int get_skill_need_level(int skill_id, int level)
    {
        // Levels 1–4 map to L1_need..L4_need. Any other level gives 0 when the id is found, and -1
        // when the id is absent. ClickSkill asks for mSkillLevel + 1, so a level-4 skill shows 0.
        int iNeedLevel = -1;

        lock (Global.mInterClient.mMainCharacter.mSkills)
        {
            foreach (object tKey in Global.mInterClient.mSkillDesp.Keys)
            {
                if ((int)tKey != skill_id)
                    continue;

                InterSkillDef mInterSkillDef = (InterSkillDef)Global.mInterClient.mSkillDesp[tKey];

                switch (level)
                {
                    case 1:
                        return mInterSkillDef.L1_need;
                    case 2:
                        return mInterSkillDef.L2_need;
                    case 3:
                        return mInterSkillDef.L3_need;
                    case 4:
                        return mInterSkillDef.L4_need;
                    default:
                        return 0;
                }
            }
        }

        return iNeedLevel;
    }

    /* 取得此技能升级所需经验
     * skill_id 技能类型
     * level 当前等级
     */

    public float get_skill_Exp(int skill_id, int level, int exp)
    {
        // Returns progress toward the next level as a fraction, e.g. exp 30 at level 1 with
        // L2_train 120 gives 0.25. Level 3 gives 1; other levels and unknown ids give -1.
        float fNeedExp = -1;

        lock (Global.mInterClient.mMainCharacter.mSkills)
        {
            foreach (object tKey in Global.mInterClient.mSkillDesp.Keys)
            {
                if ((int)tKey == skill_id)
                {
                    InterSkillDef mInterSkillDef = (InterSkillDef)Global.mInterClient.mSkillDesp[tKey];
                    if (level == 0)
                        return fNeedExp = (float)exp / (float)mInterSkillDef.L1_train;
                    if (level == 1)
                        return fNeedExp = (float)exp / (float)mInterSkillDef.L2_train;                      
                    if (level == 2)
                        return fNeedExp = (float)exp / (float)mInterSkillDef.L3_train;
                    if (level == 3)
                        return fNeedExp = 1f;
                }
            }
        }

        return fNeedExp;
    }

    private string stringHander(string desp)
    {
        // Null or empty text is returned unchanged; otherwise every "<br>" is removed.
        if (!string.IsNullOrEmpty(desp))
        {
            desp = desp.Replace("<br>", string.Empty);
        }

        return desp;
    }

    //点击技能后设置技能面板上面的文字
    public void ClickSkill(Transform skillItem, SkillDetail skillDetail)
    {
        mCurSkillTips.text = string.Empty;
        mNextSkillTips.text = string.Empty;

        // Used only for GetSkillDescription, which reads the global mSkillDesp; nothing is
        // downloaded here.
        SkillDefLoader t_SkillLoader = new SkillDefLoader();


        mCurSkillDetail = skillDetail;

        mCurSkillID = skillDetail.mSkillID;

        //技能属性
        mCurSkillName.text = skillDetail.mSkillName;

        // Values of zero or below are shown as "1" for level and "0" for magic.
        mCurSkillNeedLevel.text = skillDetail.mCurLevel > 0 ? skillDetail.mCurLevel.ToString() : "1";
        mCurSkillNeedMagic.text = skillDetail.mCurMagic > 0 ? skillDetail.mCurMagic.ToString() : "0";
        mCurSkillCDTime.text = skillDetail.mCurCD.ToString();

        mCurSkillTips.text = t_SkillLoader.GetSkillDescription(skillDetail.mSkillID, skillDetail.mSkillLevel);

        //下一级属性
        {
            mNextSkillNeedCDTime.text = skillDetail.mCurCD.ToString();

            mNextSkillNeedLevel.text = this.get_skill_need_level(skillDetail.mSkillID, skillDetail.mSkillLevel + 1).ToString();
            // This can show -1, since mNextMagic is unset for unlearned or max-level skills; the
            // next-level panel is hidden later for unlearned skills.
            mNextSkillNeedMagic.text = skillDetail.mNextMagic.ToString();
            mNextSkillState.text = (skillDetail.mSkillLevel + 1).ToString();
            mNextSkillTips.text = t_SkillLoader.GetSkillDescription(skillDetail.mSkillID, skillDetail.mSkillLevel + 1);
        }   

		int star = skillDetail.mSkillStar;
		
		// Each star is hidden first and shown while stars remain; e.g. mSkillStar 2 with five
		// objects shows the first two.
		for(int i=0; i<mCurSkillStar.Count; i++)
		{
			mCurSkillStar[i].SetActive(false);
			if(star > 0)
			{
				mCurSkillStar[i].SetActive(true);
				star -= 1;
			}
		}
        if (skillDetail.mIsActive)
        {
			mCurSkillOtherButton.SetActive(true);
            mCurSkillState.text = skillDetail.mSkillLevel.ToString();
			mCurSkillStateTip.text = "【当前效果】";

            mCurSkillNeedLevel.text = mCurSkillNeedLevel.text;
            mCurSkillNeedLevelTip.text = "需要等级：";

            //判断玩家需要等级
            if (Global.mInterClient.mMainCharacter.mLevel < this.get_skill_need_level(skillDetail.mSkillID, skillDetail.mSkillLevel + 1) && Global.mInterClient.mMainCharacter.mRebornLevel <= 0)
            {
                mNextSkillNeedLevel.text = "[ff0000]" + mNextSkillNeedLevel.text + "[-]";
                mNextSkillNeedLevelTip.text = "[ff0000]需要等级：[-]";
            }
            else
            {
                mNextSkillNeedLevel.text = "[f7be00]" + mNextSkillNeedLevel.text + "[-]";
                mNextSkillNeedLevelTip.text = "[f7be00]需要等级：[-]";
            }

            // FitOutSkill reads this sprite name as the placement state.
            mCurSkillOtherButtonSprite.spriteName = "zhuangbei_a";
        }
        else
        {
			mCurSkillOtherButton.SetActive(false);
            mCurSkillState.text = "[ff0000]未激活[-]";
            mCurSkillStateTip.text = "[ff0000]【当前效果】[-]";

            mCurSkillNeedLevel.text = "[ff0000]" + mCurSkillNeedLevel.text + "[-]";
            mCurSkillNeedLevelTip.text = "[ff0000]需要等级：[-]";
        }

        //是否显示购买技能按钮
        mCurSkillBuyButton.SetActive(false);

        // These three ids use the "zhong" type sprite and show the buy button only while they are
        // unlearned.
        if (skillDetail.mSkillID == 514 || skillDetail.mSkillID == 414 || skillDetail.mSkillID == 106)
        {
            mCurSkillType.spriteName = "zhong";
            mCurSkillType.MakePixelPerfect();

            if (!skillDetail.mIsActive)
            {
                mCurSkillBuyButton.SetActive(true);
            }
        }
        else
        {
		    if(skillDetail.mSkillType == 0)
                mCurSkillType.spriteName = "zhu";
		    else
		    {
                mCurSkillType.spriteName = "pei";

			    // A non-zero skill type hides the placement button even for active skills,
			    // overriding the earlier SetActive(true).
			    mCurSkillOtherButton.SetActive(false);
		    }
        }

        //判断是否显示技能升级条件（满级 或没学技能不显示）
        bool bShow = true;

        // Skills 100 and 800 never show next-level data, and neither do unlearned or max-level
        // skills.
        if (SkillUtil.IsMaxLevel(skillDetail.mSkillID, skillDetail.mSkillLevel) || skillDetail.mSkillID == 100 || skillDetail.mSkillID == 800 || !skillDetail.mIsActive)
            bShow = false;

        if (!bShow)
            mNextSkillParamPanel.SetActive(false);
        else
            mNextSkillParamPanel.SetActive(true);

        //重置三角箭头位置
        iTween.MoveTo(mTargetTip.gameObject, iTween.Hash(
            "position", new Vector3(19f, skillItem.localPosition.y, mTargetTip.localPosition.z),
            "time", 0.3f,
            "islocal", true,
            "EaseType", iTween.EaseType.linear
            ));
    }
    /// <summary>
    /// Sends message type 4114 view-to-view through Global.mUIReceive's "uiToui" handler; this
    /// method does no buying itself.
    /// </summary>
    public void BuySkill()
    {
        InterSource.Msgparam Temp_msg = new InterSource.Msgparam();
        Temp_msg.msgType = 4114;
        Temp_msg.msgDirection = (int)ViewSys.MsgDirection.ViewToViewDirect;
        Global.mUIReceive.SendMessage("uiToui", Temp_msg);
    }

    //选择技能布局
    public void FitOutSkill()
    {
        //判断选择技能是已选择,则为移除默认布局，未选择则设置默认布局
        if(mCurSkillOtherButtonSprite.spriteName == "zhuangbei_a")
		{
			// When the button shows "zhuangbei_a" the Rotary selection opens with the gray
			// overlay; any other sprite removes the skill instead.
			TrySkillSelect(mCurSkillID);
		}
		else
		{
			removeRotaryButton(mCurSkillID);
		}
    }
    public void TrySkillSelect(int SkillID)
    {
        // Unlike Start, the overlay is offset here by Windows_BG's position, and at z -160.
        _UIMsgReceive.Rotary.ShowButtonSelect(SkillID, 1, -1);
        
        GrayBg.SetActive(true);
        GrayBg.transform.localPosition = new Vector3(-_UIMsgReceive.Windows_BG.transform.localPosition.x,
                        -_UIMsgReceive.Windows_BG.transform.localPosition.y, -160);
    }
    public void enterSkillSelect()
    {
        // Confirms the Rotary selection, returns enterButton to this panel hidden, and hides the
        // overlay.
        _UIMsgReceive.Rotary.EnterButtonSelect();
        enterButton.SetActive(false);
        enterButton.transform.parent = this.transform;
        GrayBg.SetActive(false);
    }
    public void CloseSkillSelect()
    {
        // Does the same steps as enterSkillSelect.
        _UIMsgReceive.Rotary.EnterButtonSelect();
        enterButton.SetActive(false);
        enterButton.transform.parent = this.transform;
        GrayBg.SetActive(false);
    }
    public void removeRotaryButton(int id)
    {
        // Counts Rotary buttons with this id and finds their lowest ButtonFlag. Only with more
        // than two matches is the one with that flag removed; e.g. flags 5, 2, 7 remove flag 2.
        int RotaryCount = 0;
        int FlagMin = 10000;
        for (int k = 0; k < _UIMsgReceive.Rotary.ButtonTrans.Count; k++)
        {
            if (_UIMsgReceive.Rotary.ButtonTrans[k].ButtonID == id)
            {
                if (_UIMsgReceive.Rotary.ButtonTrans[k].ButtonFlag < FlagMin)
                {
                    FlagMin = _UIMsgReceive.Rotary.ButtonTrans[k].ButtonFlag;
                }
                RotaryCount++;
            }
        }

        if (RotaryCount > 2)
        {
            _UIMsgReceive.Rotary.helper_removeButton(id, -1, FlagMin);
        }

        for (int i = 0; i < this.ItemArr.Count; i++)
        {
            if (ItemArr[i].mSkillDetail.mSkillID == id)
            {
                //布局前，判断是否开启了 “ 非战斗策略 ”
                if (id == 103 || id == 104)
                {
                    // For 103 and 104, the skill is used on the character's own id only when it is
                    // learned and its mParam1 is 0.
                    lock (Global.mInterClient.mMainCharacter.mSkills)
                    {
                        if (Global.mInterClient.mMainCharacter.mSkills.ContainsKey(id))
                        {
                            //启动“ 非战斗策略 ”
                            InterSkill skill =
                                (InterSkill)Global.mInterClient.mMainCharacter.mSkills[id];
                            if (skill != null && skill.mParam1 == 0)
                            {
                                Global.mInterClient.UseSkill(id, 0, 0, Global.mInterClient.mMainCharacter.mID, 0);
                            }
                        }
                    }
                }

                if (id == mCurSkillID)
                {
                    // Resetting the sprite makes the next FitOutSkill call take the select branch
                    // again.
                    this.mCurSkillOtherButtonSprite.spriteName = "zhuangbei_a";
                } 
            }
        }
    }
	
	//设置各个技能面板上的小圆锁是否显示出来
	private void SetItemOtherButtonStat()
	{
		// First clears every item's mark, then sets it on each item whose id appears among the
		// Rotary buttons.
		int i = 0;


		for (i = 0; i < ItemArr.Count; i++)
		{
            ItemArr[i].SetOtherButton(0);
		}

		for (int j = 0; j < _UIMsgReceive.Rotary.ButtonTrans.Count; j++)
		{
			for (i = 0; i < ItemArr.Count; i++)
			{
				if (_UIMsgReceive.Rotary.ButtonTrans[j].ButtonID == ItemArr[i].mSkillDetail.mSkillID)
				{
                    ItemArr[i].SetOtherButton(1);
				}
			}
		}
	}
    //开启、关闭声音
    public void ClickSound()
    {
        Global.OpenCloseSound();
    }
}
