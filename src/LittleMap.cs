/*
 * Drives the right-hand HUD of the map screen: the clock, battery gauge, player coordinates and
 * map name, plus the activity buttons with their badge counts and countdown timers.
 * SetActivityParam rebuilds button visibility and badge totals from the window-id list in
 * Global.mInterClient.mEnable_Window and the counts in _UiMsgReceive. Update advances several
 * second-based countdowns from Time.deltaTime and refreshes coordinates and the clock every 0.2 s.
 * Many click handlers forward an InterSource.Msgparam to a UI receiver. Init must run before the
 * countdowns and badges are trusted, since it resets them and restarts the battery coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameUtils;
using System;

public class LittleMap : MonoBehaviour
{
    /// <summary>
    /// Receiver component taken from the scene object named "AF_Recieve"; looked up in Start and
    /// again in Init if Start has not run yet.
    /// </summary>
    Recieve m_recieve;

	public UILabel LocalTime;//本地时间
	public UISlider BatteryPower;//剩余电量
	public UISprite BatteryFull;//电池满
	public Transform GameCamera;//观察
	public Transform Frame;//遮罩
	public UILabel Label_Coordinate;//坐标
	public UILabel Label_MapName;//地图名
	public UIMsgReceive _UiMsgReceive;
	public GameObject mMapPanel;//地图面板
	int packUpStatus;//     0.2 //收缩状态
	public bool PanelStatus;//0 右 // 1 左

	int HibeOtherStatus = 0;//隐藏其他

	public UILabel FuLiButtonLabel;
	public GameObject FuLiButtonNumBG,FuLiButtonEffect;

	public UILabel HuoDongButtonLabel;
	public GameObject HuoDongButtonNumBG,HuoDongButtonEffect;

    public GameObject XSHDButton;
    public UILabel XSHDButtonLabel;
    public GameObject XSHDButtonNumBG, XSHDButtonEffect;

    public GameObject mXSHDTimeObj;
    public UILabel mXSHDLabel;
    public int mXSHDTimeColor;

    public GameObject KFHDButton;
    public UILabel KFHDButtonLabel;
    public GameObject KFHDButtonNumBG, KFHDButtonEffect;

    public GameObject SpecialButton;
    public UISprite SpecialButtonSprite;
    public UILabel SpecialButtonLabel;
    public GameObject SpecialButtonEffect,SpecialButtonNumBG;
    /// <summary>
    /// Which activity the shared special button stands for (135, 119 or 120); set in
    /// SetActivityParam and read by Special_Click, where the initial 0 matches no case, so nothing
    /// is sent.
    /// </summary>
    int SpecialButtonID = 0;

    public UILabel RiChangButtonLabel;
    public GameObject RiChangButtonEffect,RiChangButtonNumBG;

	public GameObject ChouJiangButton;
	public UITexture ChouJiangTexture;

	public GameObject RMBRankingButton;

    /// <summary>
    /// Latest battery fraction from SDKApi; 0.2 or below switches the gauge to its low sprite.
    /// </summary>
    float BPower = 1;
    /// <summary>
    /// Seconds left on the online countdown, taken from mCountDownTime in SetActivityParam and
    /// counted down in Update.
    /// </summary>
    int OnlineTimeDelay = 0;
    /// <summary>
    /// Counttime and Dealtime both accumulate frame time while the online countdown runs; Dealtime
    /// decides when a second has passed and Counttime supplies the whole seconds to subtract.
    /// </summary>
    float Counttime = 0;
    float Dealtime = 0;
    /// <summary>
    /// Colour cycle index for the online timer label, advanced once per displayed second and
    /// wrapped after 6.
    /// </summary>
    public int mOnlineTimeColor;
    public UILabel mOnlineLabel;
    public GameObject mOnlineTimeObj;
    public GameObject mLeaveButton;//离开副本按钮
    public GameObject mLeaveTips;//离开副本提示框

    /// <summary>
    /// When false, Update keeps mActivityLittleGrid hidden; when true its visibility follows the
    /// other-player status and new-function tips.
    /// </summary>
    bool ActivityDay = false;

    /// <summary>
    /// Tells Update whether the chaozhilibao button should be shown at all; it still hides while
    /// the offline or SiHuo buttons are visible.
    /// </summary>
    bool chaozhilibaoSet = false;
    public GameObject chaozhilibao;
    public GameObject shouchonglibao;

    /// <summary>
    /// Fraction of a second carried between frames for the offline countdown.
    /// </summary>
    float OffDeadLocalTime = 0;
    /// <summary>
    /// Static, so every LittleMap shares one offline countdown in seconds; Update counts it down
    /// and Init zeroes it.
    /// </summary>
    public static int OffDeadTime = 0;
    /// <summary>
    /// Set by OpenOffLine once the offline time has run out, which makes Update send the message
    /// that hides the offline button.
    /// </summary>
    public bool OffTimeOutClose;
    int OffLabelColor = 0;
	public GameObject OffTimeButton;
	public UILabel OffTimeLabel;

    public GameObject mOnlineButton;

    /// <summary>
    /// Update moves this from 1 to 2 the first time it sees no offline countdown, so the "marketer"
    /// IconTalk goes out only once until something sets it back to 1.
    /// </summary>
    public int mGetSiHuo = 0;
    public int mGetSiHuoNum = 0;
    public GameObject SiHuoButton;
	/// <summary>
	/// Remaining SiHuo seconds; a value above zero makes Update show SiHuoButton and tick it down
	/// once per second.
	/// </summary>
	public int mSiHuoTime;
	float mSiHuoLocalTime = 0;
	public UILabel mSiHuoTimeLabel;
	int mSiHuoLabelColor = 0;

    public UIGrid mActivityGrid;
    public UIGrid mActivityLittleGrid;

    /// <summary>
    /// Last coordinates written to Label_Coordinate, so the label is rebuilt only when the target's
    /// logic position changes.
    /// </summary>
    int[] mOldCoordinate = new int[2];

    public GameObject mShenQiShenJiaButton;
    public GameObject mZhongJiJiNengButton;

    /// <summary>
    /// Accumulates frame time; when it passes 0.2 s Update runs its slower refresh block and resets
    /// it to 0.
    /// </summary>
    float mUpdateTime = 0;
    /// <summary>
    /// Counts 0.2 s refreshes; at 5 the clock label is rewritten, so the clock updates about once
    /// per second.
    /// </summary>
    int mTimeUpdateFlag = 0;

    public GameObject PickUpButton;
    /// <summary>
    /// Pick-up button position computed in InvokeGrid from the number of visible top icons, used
    /// when the map panel is shown again.
    /// </summary>
    Vector3 PickUpButtonPos;
    /// <summary>
    /// True while the right-top panel is shown; changed only in SetPickUpButton after the slide
    /// tween finishes.
    /// </summary>
    public bool ShowRightTop = true;

    public UIGrid TopGrid;
    public UIGrid DownGrid;

    float CheckMapTime = 0;//副本地图计时 定时检测逻辑地图上是否存在镜像怪（怪物逃跑回家检测 《如果怪不存在弹出离开副本按钮》）
    public bool StartCheckMap = false;//镜像地图开始计时标识

    int XSHDCountTime = 0;//限时活动倒计时.
    /// <summary>
    /// Clears the map check flag, finds the receiver, and when config.SongShen is true hides the
    /// TopGrid child "3_baozangButton", logging if that child is not found.
    /// </summary>
    void Start()
    {
        StartCheckMap = false;
        m_recieve = GameObject.Find("AF_Recieve").GetComponent<Recieve>();
        if(config.SongShen == true)
        {
            Transform tran = TopGrid.transform.FindChild("3_baozangButton");
            if(tran != null)
            {
                tran.gameObject.SetActive(false);
            }
            else
            {
                Debug.Log("Didn`t Find 3_baozangButton");
            }
        }
    }
    /// <summary>
    /// Coroutine that polls the battery level forever, waiting 120 s between reads; Init stops and
    /// restarts it by name.
    /// </summary>
    IEnumerator UpdateBattery()
    {
        while (true)
        {
            BPower = SDKApi.getBatteryPercent();
            // Fractions at or below 0.2 get the low-battery sprite, e.g. 0.15 shows "dianliang1"
            // and 0.5 shows "dianliang".
            if (BPower <= 0.2f)
            {
                BatteryFull.spriteName = "dianliang1";
            }
            else
            {
                BatteryFull.spriteName = "dianliang";
            }
            BatteryPower.sliderValue = BPower;
            yield return new WaitForSeconds(120);//电量120秒更新1次
        }
    }

    /// <summary>
    /// Resets every badge, label and optional button to its empty or hidden state and zeroes the
    /// SiHuo and offline counters. It must run before SetActivityParam and the countdowns are
    /// relied on.
    /// </summary>
    public void Init()
    {
        HuoDongButtonEffect.SetActive(false);
        HuoDongButtonNumBG.SetActive(false);
        XSHDButtonEffect.SetActive(false);
        XSHDButtonNumBG.SetActive(false);
        KFHDButtonNumBG.SetActive(false);
        KFHDButtonEffect.SetActive(false);
        FuLiButtonNumBG.SetActive(false);
        FuLiButtonEffect.SetActive(false);
        SpecialButtonEffect.SetActive(false);
        SpecialButtonNumBG.SetActive(false);
        RiChangButtonEffect.SetActive(false);
        RiChangButtonNumBG.SetActive(false);
        FuLiButtonLabel.text = string.Empty;
        HuoDongButtonLabel.text = string.Empty;
        XSHDButtonLabel.text = string.Empty;
        KFHDButtonLabel.text = string.Empty;
        SpecialButtonLabel.text = string.Empty;
        RiChangButtonLabel.text = string.Empty;
        mXSHDLabel.text = string.Empty;
        SpecialButton.SetActive(false);
        ChouJiangButton.SetActive(false);
        RMBRankingButton.SetActive(false);

		OffTimeButton.SetActive(false);
		OffTimeOutClose = false;
		SiHuoButton.SetActive(false);
        XSHDButton.SetActive(false);
        KFHDButton.SetActive(false);
        mXSHDTimeObj.SetActive(false);
        mGetSiHuoNum = 0;
        mSiHuoTime = 0;
        mGetSiHuo = 0;
        OffDeadTime = 0;

        mOnlineTimeObj.SetActive(false);
        // Covers Init being called before Start has assigned the receiver.
        if (m_recieve == null)
        {
            m_recieve = GameObject.Find("AF_Recieve").GetComponent<Recieve>();
        }
        // Stopping by name first means repeated Init calls leave a single battery loop running,
        // not one more per call.
        StopCoroutine("UpdateBattery");
        StartCoroutine("UpdateBattery");
    }

    /// <summary>
    /// Rebuilds activity button visibility and the three badge totals: mTipsActivity goes to
    /// HuoDong, XSHDActivity to RiChang, and mPosActivity plus the unread mail count to FuLi. It
    /// also reloads the online countdown. When mDisposeFlag is null, no activity data has arrived,
    /// and the badges are cleared only if mCountDownTime exists.
    /// </summary>
    public void SetActivityParam()
    {
        long mNowTime = 0;
        int mPosActivity = 0;
        int mTipsActivity = 0;
        int XSHDActivity = 0;
        if (_UiMsgReceive.mDisposeFlag != null)
        {
            // Each read of mEnable_Window happens under a lock on that dictionary, so other code
            // that locks the same object cannot change it mid-read.
            lock (Global.mInterClient.mEnable_Window)
            {
                if (Global.mInterClient.mEnable_Window.ContainsKey("windownid"))
                {
                    // The "windownid" entry must hold a List<int>, or the as-cast yields null and
                    // the Contains calls below throw.
                    List<int> windowIDs = Global.mInterClient.mEnable_Window["windownid"] as List<int>;
                    // Each optional button is shown exactly when its id is in the window list; ids
                    // 153 and 157 only toggle visibility and carry no badge.
                    if (windowIDs.Contains(153))
                    {
                        ChouJiangButton.SetActive(true);
                    }
                    else
                    {
                        ChouJiangButton.SetActive(false);
                    }

                    if (windowIDs.Contains(157))
                    {
                        RMBRankingButton.SetActive(true);
                    }
                    else
                    {
                        RMBRankingButton.SetActive(false);
                    }

                    // For ids 201 and 139 the badge number is the mActivityNum count, read only
                    // when both mDisposeFlag and mActivityNum have the key; a missing key or a
                    // count of 0 hides the badge and effect.
                    if (windowIDs.Contains(201))
                    {
                        KFHDButton.SetActive(true);
                        int num = 0;
                        if (_UiMsgReceive.mDisposeFlag.ContainsKey(201) && _UiMsgReceive.mActivityNum.ContainsKey(201))
                        {
                            num = _UiMsgReceive.mActivityNum[201];
                        }
                        if (num > 0)
                        {
                            KFHDButtonEffect.SetActive(true);
                            KFHDButtonNumBG.SetActive(true);
                            KFHDButtonLabel.text = num.ToString();
                        }
                        else
                        {
                            KFHDButtonLabel.text = string.Empty;
                            KFHDButtonEffect.SetActive(false);
                            KFHDButtonNumBG.SetActive(false);
                        }
                    }
                    else
                    {
                        KFHDButton.SetActive(false);
                    }
                    if (windowIDs.Contains(139))
                    {
                        XSHDButton.SetActive(true);
                        int num = 0;
                        if (_UiMsgReceive.mDisposeFlag.ContainsKey(139) && _UiMsgReceive.mActivityNum.ContainsKey(139))
                        {
                            num = _UiMsgReceive.mActivityNum[139];
                        }
                        if (num > 0)
                        {
                            XSHDButtonEffect.SetActive(true);
                            XSHDButtonNumBG.SetActive(true);
                            XSHDButtonLabel.text = num.ToString();
                        }
                        else
                        {
                            XSHDButtonLabel.text = string.Empty;
                            XSHDButtonEffect.SetActive(false);
                            XSHDButtonNumBG.SetActive(false);
                        }
                    }
                    else
                    {
                        XSHDButton.SetActive(false);
                    }
                    // One special button serves three ids, checked in priority order 135, then 119
                    // (only while UIMsgReceive.VIPTIME is 0 or less), then 120. Badge and effect
                    // are cleared first, so a branch whose count is 0 leaves them hidden.
                    if (windowIDs.Contains(135) || windowIDs.Contains(119) || windowIDs.Contains(120))
                    {
                        SpecialButton.SetActive(true);
                        SpecialButtonLabel.text = string.Empty;
                        SpecialButtonEffect.SetActive(false);
                        SpecialButtonNumBG.SetActive(false);
                        // If the list holds 119 but VIPTIME is positive and 120 is absent, no
                        // branch matches, so the button shows with whatever sprite and
                        // SpecialButtonID it had before.
                        if (windowIDs.Contains(135))
                        {
                            SpecialButtonID = 135; //天天特惠活动ID
                            SpecialButtonSprite.spriteName = "sc";
                            if (_UiMsgReceive.mDisposeFlag.ContainsKey(135) && _UiMsgReceive.mActivityNum[135] > 0)
                            {
                                SpecialButtonLabel.text = _UiMsgReceive.mActivityNum[135].ToString();
                                SpecialButtonEffect.SetActive(true);
                                SpecialButtonNumBG.SetActive(true);
                            }
                        }
                        else if (windowIDs.Contains(119) && UIMsgReceive.VIPTIME <= 0)
                        {
                            SpecialButtonID = 119; //首充超值豪言活动ID
                            SpecialButtonSprite.spriteName = "zzhy";
                            if (_UiMsgReceive.mDisposeFlag.ContainsKey(119) && _UiMsgReceive.mActivityNum[119] > 0)
                            {
                                SpecialButtonLabel.text = _UiMsgReceive.mActivityNum[119].ToString();
                                SpecialButtonEffect.SetActive(true);
                                SpecialButtonNumBG.SetActive(true);
                            }
                        }
                        else if (windowIDs.Contains(120))
                        {
                            SpecialButtonID = 120; //神器神甲活动ID
                            SpecialButtonSprite.spriteName = "sqsj";
                            if (_UiMsgReceive.mDisposeFlag.ContainsKey(120) && _UiMsgReceive.mActivityNum[120] > 0)
                            {
                                SpecialButtonLabel.text = _UiMsgReceive.mActivityNum[120].ToString();
                                SpecialButtonEffect.SetActive(true);
                                SpecialButtonNumBG.SetActive(true);
                            }
                        }
                        // Resizes the sprite to its native size, since the three sprite names can
                        // differ in size.
                        SpecialButtonSprite.MakePixelPerfect();
                    }
                    else
                    {
                        SpecialButtonEffect.SetActive(false);
                        SpecialButtonNumBG.SetActive(false);
                        SpecialButtonLabel.text = string.Empty;
                        SpecialButton.SetActive(false);
                    }
                }
            }
            // Sums badge counts by group, once per flagged key and only if the key is also in the
            // window list. Example: keys 136 and 148 with counts 2 and 3 give mTipsActivity 2,
            // XSHDActivity 3 and mPosActivity 3, since 148 feeds both totals.
            foreach (int KeyID in _UiMsgReceive.mDisposeFlag.Keys)
            {
                // Keys outside the listed cases add nothing to any badge.
                switch (KeyID)
                {
                    case 136: //大转盘ID
                    case 140: //消费排行活动ID
                    case 146: //每日抽奖活动ID
                    case 151: //萌萌龙转盘活动ID
                    case 152: //萌萌龙充值排行活动ID
                    case 119: //首充超值豪言活动ID
                    case 120: //神器神甲活动ID
                    case 121: //VIP大礼包活动ID
                    case 126: //消费累计活动ID
                    case 208://电眼
                        {
                            lock (Global.mInterClient.mEnable_Window)
                            {
                                if (Global.mInterClient.mEnable_Window.ContainsKey("windownid"))
                                {
                                    List<int> windowIDs = Global.mInterClient.mEnable_Window["windownid"] as List<int>;
                                    // The window list is scanned for the key, so a duplicated id
                                    // in the list would add its count once per occurrence.
                                    for (int iActivityID = 0; iActivityID < windowIDs.Count; iActivityID++)
                                    {
                                        int ActivityID = windowIDs[iActivityID];
                                        if (ActivityID == KeyID)
                                        {
                                            if (_UiMsgReceive.mActivityNum.ContainsKey(ActivityID))
                                            {
                                                mTipsActivity += _UiMsgReceive.mActivityNum[ActivityID];
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Both ids add to XSHDActivity, the RiChang badge; 148 also adds to the FuLi
                    // total.
                    case 147://充值礼包
                    case 148://连续充值
                        {
                            lock (Global.mInterClient.mEnable_Window)
                            {
                                if (Global.mInterClient.mEnable_Window.ContainsKey("windownid"))
                                {
                                    List<int> windowIDs = Global.mInterClient.mEnable_Window["windownid"] as List<int>;
                                    for (int iActivityID = 0; iActivityID < windowIDs.Count; iActivityID++)
                                    {
                                        int ActivityID = windowIDs[iActivityID];
                                        if (ActivityID == KeyID)
                                        {
                                            if (_UiMsgReceive.mActivityNum.ContainsKey(ActivityID))
                                            {
                                                XSHDActivity += _UiMsgReceive.mActivityNum[ActivityID];
                                                // Only 148 goes into both totals; 147 stays in the
                                                // RiChang badge alone.
                                                if (ActivityID == 148)
                                                {
                                                    mPosActivity += _UiMsgReceive.mActivityNum[ActivityID];
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // These four ids feed only mPosActivity, the FuLi badge.
                    case 141:
                    case 143:
                    case 144:
                    case 112:
                        {
                            lock (Global.mInterClient.mEnable_Window)
                            {
                                if (Global.mInterClient.mEnable_Window.ContainsKey("windownid"))
                                {
                                    List<int> windowIDs = Global.mInterClient.mEnable_Window["windownid"] as List<int>;
                                    for (int iActivityID = 0; iActivityID < windowIDs.Count; iActivityID++)
                                    {
                                        int ActivityID = windowIDs[iActivityID];
                                        if (ActivityID == KeyID)
                                        {
                                            if (_UiMsgReceive.mActivityNum.ContainsKey(ActivityID))
                                            {
                                                mPosActivity += _UiMsgReceive.mActivityNum[ActivityID];
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }
            }
            // The online countdown button is considered only when id 112 is in the window list;
            // otherwise it is hidden.
            bool mShowNpcLeft = false;
            lock (Global.mInterClient.mEnable_Window)
            {
                if (Global.mInterClient.mEnable_Window.ContainsKey("windownid"))
                {
                    List<int> windowIDs = Global.mInterClient.mEnable_Window["windownid"] as List<int>;
                    for (int iActivityID = 0; iActivityID < windowIDs.Count; iActivityID++)
                    {
                        int ActivityID = windowIDs[iActivityID];
                        if (ActivityID == 112)
                        {
                            mShowNpcLeft = true;
                        }
                    }
                }
            }
            // Each countdown entry sets the button state in turn, so with several entries the last
            // one read decides whether the button shows.
            if (mShowNpcLeft)
            {
                // UTC ticks divided by 10,000,000 give whole seconds, the same unit as the
                // entries' NowTime and delay.
                mNowTime = DateTime.Now.ToUniversalTime().Ticks / 10000000;
                lock (Global.mInterClient.mCountDownTime)
                {
                    foreach (object countDown in Global.mInterClient.mCountDownTime.Values)
                    {
                        var item = countDown as Dictionary<object, object>;
                        if (item != null)
                        {
                            // The boxed values must be exactly a long and an int, because unboxing
                            // casts do not convert. Example: now 1000, NowTime 900 and delay 150
                            // give -50, so 50 seconds remain.
                            long localdelay = mNowTime - ((long)item["NowTime"] + (int)item["delay"]);
                            // Zero or more means the delay has elapsed, so the online button is
                            // shown at once.
                            if (localdelay >= 0)
                            {
                                mOnlineButton.SetActive(true);
                                mActivityGrid.Reposition();
                            }
                            else
                            {
                                // Negative means time remains; the button stays hidden and Update
                                // counts OnlineTimeDelay down and calls back here when it reaches
                                // zero.
                                OnlineTimeDelay = (int)(-localdelay);
                                mOnlineButton.SetActive(false);
                                mActivityGrid.Reposition();
                            }
                        }
                    }
                }
            }
            else
            {
                mOnlineButton.SetActive(false);
                mActivityGrid.Reposition();
            }

            mActivityGrid.gameObject.SetActive(false);
            // The unread mail count is parsed from the mail label text; text that is not a number
            // leaves num at 0 and adds nothing.
            if (_UiMsgReceive.Rotary._LeftTopController.mEmailNumLab != null)
            {
                if (!string.IsNullOrEmpty(_UiMsgReceive.Rotary._LeftTopController.mEmailNumLab.text))
                {
                    int num = 0;
                    // Example: a mail label "4" with mPosActivity 3 makes the FuLi badge read 7.
                    int.TryParse(_UiMsgReceive.Rotary._LeftTopController.mEmailNumLab.text, out num);
                    if (num > 0)
					{
                        mPosActivity += num;
					}
                }
            }
            // Each badge shows its effect, background and number only when its total is positive;
            // zero or below clears all three.
            if (mPosActivity > 0)
			{
				FuLiButtonEffect.SetActive(true);
				FuLiButtonNumBG.SetActive(true);
				FuLiButtonLabel.text = mPosActivity.ToString();
			}
			else
            {
                FuLiButtonNumBG.SetActive(false);
				FuLiButtonEffect.SetActive(false);
				FuLiButtonLabel.text = string.Empty;
			}
            if (mTipsActivity > 0)
            {
                HuoDongButtonEffect.SetActive(true);
                HuoDongButtonNumBG.SetActive(true);
                HuoDongButtonLabel.text = mTipsActivity.ToString();
            }
            else
            {
                HuoDongButtonLabel.text = string.Empty;
                HuoDongButtonEffect.SetActive(false);
                HuoDongButtonNumBG.SetActive(false);
            }
            if (XSHDActivity > 0)
            {
                RiChangButtonEffect.SetActive(true);
                RiChangButtonNumBG.SetActive(true);
                RiChangButtonLabel.text = XSHDActivity.ToString();
            }
            else
            {
                RiChangButtonEffect.SetActive(false);
                RiChangButtonNumBG.SetActive(false);
                RiChangButtonLabel.text = string.Empty;
            }
            // Grid and pick-up button layout is refreshed after the visibility changes above.
            ReGridAllIcon();
        }
        else //没收到活动包体
        {
            // Without activity data, the countdown is still reloaded and every badge and optional
            // button is hidden, but only when mCountDownTime is not null.
            if (Global.mInterClient.mCountDownTime != null)
            {
                // Unlike the branch above, only entries with time left update OnlineTimeDelay, and
                // the online button itself is left as it is.
                mNowTime = DateTime.Now.ToUniversalTime().Ticks / 10000000;
                lock (Global.mInterClient.mCountDownTime)
                {
                    foreach (object countDown in Global.mInterClient.mCountDownTime.Values)
                    {
                        var item = countDown as Dictionary<object, object>;
                        if (item != null)
                        {
                            long localdelay = mNowTime - ((long)item["NowTime"] + (int)item["delay"]);
                            if (localdelay < 0)
                            {
                                OnlineTimeDelay = (int)(-localdelay);
                            }
                        }
                    }
                }
                HuoDongButtonLabel.text = string.Empty;
                HuoDongButtonEffect.SetActive(false);
                HuoDongButtonNumBG.SetActive(false);
                XSHDButtonLabel.text = string.Empty;
                XSHDButtonEffect.SetActive(false);
                XSHDButtonNumBG.SetActive(false);
                KFHDButtonLabel.text = string.Empty;
                KFHDButtonEffect.SetActive(false);
                KFHDButtonNumBG.SetActive(false);
                FuLiButtonLabel.text = string.Empty;
                FuLiButtonNumBG.SetActive(false);
                FuLiButtonEffect.SetActive(false);
                SpecialButtonLabel.text = string.Empty;
                SpecialButtonEffect.SetActive(false);
                SpecialButtonNumBG.SetActive(false);
                RiChangButtonLabel.text = string.Empty;
                RiChangButtonEffect.SetActive(false);
                RiChangButtonNumBG.SetActive(false);
                ChouJiangButton.SetActive(false);
                RMBRankingButton.SetActive(false);
                SpecialButton.SetActive(false);
                XSHDButton.SetActive(false);
                KFHDButton.SetActive(false);
                mXSHDTimeObj.SetActive(false);
                mXSHDLabel.text = string.Empty;
            }
        }
	}

	#region 随机抽奖清空道具名
	/// <summary>
	/// Builds the image path under data/zpcj/ from the given name and loads it straight away.
	/// </summary>
	public void SetChouJiangTexture(string fileName)
	{
		string imgUrl = "data/zpcj/" + fileName + ".png";
		LoadChouJiangTextureDone(imgUrl);
	}

	/// <summary>
	/// Loads the image bytes through Global.netload and, when both the bytes and the decoded
	/// texture are non-null, puts the texture on ChouJiangTexture at native size. On a failure the
	/// previous texture stays.
	/// </summary>
	public void LoadChouJiangTextureDone(string url)
	{
		byte[] bytes = Global.netload.LoadData(url, 20484);
		if (bytes != null)
		{
			Texture2D tex = Global.byte2texture(bytes);
			if (tex != null)
			{
				ChouJiangTexture.mainTexture = tex;
				ChouJiangTexture.MakePixelPerfect();
				tex = null;
			}
			bytes = null;
		}
	}
    #endregion

    /// <summary>
    /// Runs once per frame: ticks the offline, SiHuo and online countdowns in whole seconds,
    /// refreshes coordinates, clock and side buttons every 0.2 s, and in maps whose id contains
    /// "hghy" checks every 5 s whether the leave prompt is due. mChangeGrid collects any visibility
    /// change so mActivityGrid is repositioned at most once per frame.
    /// </summary>
    void Update()
    {
        bool mChangeGrid = false;

        #region 倒计时计算
        // The offline countdown runs only while time remains and the player has not closed it
        // through OpenOffLine.
        if (OffDeadTime > 0 && !OffTimeOutClose)
		{
			OffDeadLocalTime += Time.deltaTime;
			// Leftover fractions carry over: after 1.3 s of frames one second is taken off and 0.3
			// s remains toward the next.
			if (OffDeadLocalTime >= 1)
			{
				if (OffDeadTime > 0)
					OffDeadLocalTime--;
				OffDeadTime--;
				SetOffLineTime();
			}
			// While the offline button is still inactive, a type 5 message with "OffTime" true is
			// sent each frame; showing the button is left to the receiver.
			if(!OffTimeButton.activeSelf)
			{
                mChangeGrid = true;
                Dictionary<string, bool> buffer = new Dictionary<string, bool>();
                buffer.Add("OffTime", true);
				InterSource.Msgparam pam = new InterSource.Msgparam();
				pam.msgType = 5;
				pam.param = buffer;
				_UiMsgReceive.uiToui(pam);
			}
		}
		else
		{
            // This branch runs once the offline countdown has ended or been closed; it fires the
            // one-time IconTalk and asks the receiver to hide the offline button if it is visible.
            if (mGetSiHuo == 1)
            {
				mGetSiHuo = 2;
				Global.mInterClient.IconTalk("marketer", string.Empty, "init");
            }
			if(OffTimeButton.activeSelf)
			{
                Dictionary<string, bool> buffer = new Dictionary<string, bool>();
                buffer.Add("OffTime", false);
				InterSource.Msgparam pam = new InterSource.Msgparam();
				pam.msgType = 5;
				pam.param = buffer;
				_UiMsgReceive.uiToui(pam);
			}
		}

		// SiHuo ticks the same way as the offline timer, and the grid is flagged for repositioning
		// on every frame the timer runs.
		if (mSiHuoTime > 0)
		{
			mSiHuoLocalTime += Time.deltaTime;
			if (mSiHuoLocalTime >= 1)
			{
				mSiHuoLocalTime--;
				mSiHuoTime--;
				SetSiHuoTime();
			}
            mChangeGrid = true;
			if(!SiHuoButton.activeSelf)
			{
				SiHuoButton.SetActive(true);
			}
		}
		else if(SiHuoButton.activeSelf)
		{
			SiHuoButton.SetActive(false);
		}
        #endregion
        // The online countdown steps once Dealtime passes 1 s. With 0.3 s frames, after four
        // frames both accumulators hold 1.2, one second is subtracted, and both drop to 0.2.
        if (OnlineTimeDelay > 0)
        {
            Counttime += Time.deltaTime;
            Dealtime += Time.deltaTime;
            if (Dealtime > 1)
            {
                // Truncation subtracts whole seconds only; a long frame that pushes Counttime
                // above 2 removes two seconds at once.
                OnlineTimeDelay -= (int)(Counttime);
                Dealtime--;
                Counttime--;

                // On expiry the timer is hidden and SetActivityParam runs again, which re-reads
                // the countdown and decides whether the online button shows.
                if (OnlineTimeDelay <= 0)
                {
                    if (mOnlineTimeObj.activeSelf)
                    {
                        mOnlineTimeObj.SetActive(false);
                    }
                    SetActivityParam();
                }
                else
                {
                    SetOnlineTime();
                }
            }
        }

        // This block runs at most about five times a second, which keeps label and visibility
        // writes out of every frame.
        mUpdateTime += Time.deltaTime;
        if (mUpdateTime > 0.2f)
        {
            mUpdateTime = 0;
            if (DisplayMap.mTarget != null)
            {
                // Only a change in logic position rewrites the label, e.g. moving from 10,20 to
                // 11,20 produces "11,20". With no target the labels are cleared and the leave
                // button hidden.
                if (mOldCoordinate[0] != DisplayMap.mTarget.mLogicPositionX || mOldCoordinate[1] != DisplayMap.mTarget.mLogicPositionY)
                {
                    mOldCoordinate[0] = DisplayMap.mTarget.mLogicPositionX;
                    mOldCoordinate[1] = DisplayMap.mTarget.mLogicPositionY;
                    Label_Coordinate.text = mOldCoordinate[0] + "," + mOldCoordinate[1];
                }
            }
            else
            {
                Label_Coordinate.text = string.Empty;
                Label_MapName.text = string.Empty;
                mLeaveButton.SetActive(false);
            }
            // The chaozhilibao button gives way while the offline or SiHuo button is visible; the
            // grid is flagged on every refresh while chaozhilibaoSet is true.
            if (chaozhilibaoSet)
            {
                //判断 超值礼包前边是否有显示的 如果有上移
                if (OffTimeButton.activeSelf || SiHuoButton.activeSelf)
                {
                    chaozhilibao.SetActive(false);
                }
                else
                {
                    chaozhilibao.SetActive(true);
                }
                mChangeGrid = true;
            }
            else if (chaozhilibao.activeSelf)
            {
                chaozhilibao.SetActive(false);
                mChangeGrid = true;
            }

            // The small activity grid is hidden when OtherPlayerStatus.OtherPlayerStat is 0 or
            // new-function tips are queued, and shown otherwise, but only while ActivityDay is
            // set.
            if (ActivityDay)
            {
                if (OtherPlayerStatus.OtherPlayerStat == 0 || _UiMsgReceive.mShortcutBar.NewFunctionTip.buffer.Count > 0)
                {
                    if (mActivityLittleGrid.gameObject.activeSelf)
                    {
                        mActivityLittleGrid.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (!mActivityLittleGrid.gameObject.activeSelf)
                    {
                        mActivityLittleGrid.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                if (mActivityLittleGrid.gameObject.activeSelf)
                {
                    mActivityLittleGrid.gameObject.SetActive(false);
                }
            }
            // Every fifth 0.2 s pass refreshes the clock from the device's local time.
            mTimeUpdateFlag++;
            if (mTimeUpdateFlag >= 5)
            {
                // Single-digit values get a leading zero, so 9:05 shows as "09:05".
                string mHour = DateTime.Now.Hour > 9 ? DateTime.Now.Hour.ToString() : "0" + DateTime.Now.Hour.ToString();
                string mMin = DateTime.Now.Minute > 9 ? DateTime.Now.Minute.ToString() : "0" + DateTime.Now.Minute.ToString();
                LocalTime.text = mHour + ":" + mMin;
                mTimeUpdateFlag = 0;
            }
        }
        if (mChangeGrid)
        {
            mActivityGrid.Reposition();
        }
        #region 副本离开按钮逻辑
        // The check runs only while StartCheckMap is set and the current map id contains "hghy",
        // and it waits for the leave button to be visible.
        if (StartCheckMap && Global.mInterClient.mMap.mMap_ID.Contains("hghy"))
        {
            if (mLeaveButton.activeSelf)
            {
                // Every 5 seconds the map's ghosts are scanned under a lock on mGhosts.
                CheckMapTime += Time.deltaTime;
                if (CheckMapTime > 5)
                {
                    CheckMapTime = 0;
                    bool haveMirage = false;
                    lock (Global.mInterClient.mMap.mGhosts)
                    {
                        foreach (InterMsg.InterGhost ghost in Global.mInterClient.mMap.mGhosts.Values)
                        {
                            // Ghost type 502 is the one whose presence keeps the check going; the
                            // scan stops at the first match.
                            if (ghost.mType == 502)
                            {
                                haveMirage = true;
                                break;
                            }
                        }
                    }
                    // StartCheckMap is cleared before the message is sent, so the prompt goes out
                    // once until something sets the flag again.
                    if (haveMirage == false)  //如果副本中不存在镜像怪 弹出离开副本按钮
                    {
                        StartCheckMap = false;

                        InterSource.Msgparam msg = new InterSource.Msgparam();
                        msg.msgType = 13062;
                        msg.param = "LeaveFB";
                        Global.mUIReceive.SendMessage("uiToui", msg);
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Formats OffDeadTime as minutes:seconds with two-digit padding, e.g. 125 gives "02:05".
    /// Minutes above 99 print all their digits, e.g. 6000 gives "100:00".
    /// </summary>
    void SetOffLineTime()
    {
        int Fens = 0;
        int MiaoS = 0;
        string Fen = string.Empty;
        string Miao = string.Empty;
        // Under a minute the minute part is fixed at "00" and the seconds below equal OffDeadTime.
        if (OffDeadTime < 60)
        {
            Fens = 0;
            Fen = "00";
        }
        else
        {
            Fens = OffDeadTime / 60;
            Fen = Fens > 9 ? (Fens.ToString()) : ("0" + Fens);
        }
        MiaoS = OffDeadTime - (Fens * 60);
        Miao = MiaoS > 9 ? (MiaoS.ToString()) : ("0" + MiaoS);
        OffTimeLabel.text = Fen + ":" + Miao;
        // The colour index is advanced before use and wraps after 6, so the first call uses colour
        // 1 and the label steps through seven colours, one per second.
        OffLabelColor++;
        OffLabelColor = OffLabelColor > 6 ? 0 : OffLabelColor;
        switch (OffLabelColor)
        {
            case 0:
                OffTimeLabel.color = new Color(255, 0, 0);
                break;
            case 1:
                OffTimeLabel.color = new Color(255, 102, 0);
                break;
            case 2:
                OffTimeLabel.color = new Color(12, 0, 255);
                break;
            case 3:
                OffTimeLabel.color = new Color(255, 0, 240);
                break;
            case 4:
                OffTimeLabel.color = new Color(252, 255, 0);
                break;
            case 5:
                OffTimeLabel.color = new Color(0, 255, 0);
                break;
            case 6:
                OffTimeLabel.color = new Color(0, 255, 222);
                break;
        }
    }

	/// <summary>
	/// Same minutes:seconds formatting and seven-step colour cycle as SetOffLineTime, applied to
	/// mSiHuoTime and its label.
	/// </summary>
	void SetSiHuoTime()
	{
		int Fens = 0;
		int MiaoS = 0;
		string Fen = string.Empty;
		string Miao = string.Empty;
		if (mSiHuoTime < 60)
		{
			Fens = 0;
			Fen = "00";
		}
		else
		{
			Fens = mSiHuoTime / 60;
			Fen = Fens > 9 ? (Fens.ToString()) : ("0" + Fens);
		}
		MiaoS = mSiHuoTime - (Fens * 60);
		Miao = MiaoS > 9 ? (MiaoS.ToString()) : ("0" + MiaoS);
		mSiHuoTimeLabel.text = Fen + ":" + Miao;
		mSiHuoLabelColor++;
		mSiHuoLabelColor = mSiHuoLabelColor > 6 ? 0 : mSiHuoLabelColor;
		switch (mSiHuoLabelColor)
		{
			case 0:
				mSiHuoTimeLabel.color = new Color(255, 0, 0);
				break;
			case 1:
				mSiHuoTimeLabel.color = new Color(255, 102, 0);
				break;
			case 2:
				mSiHuoTimeLabel.color = new Color(12, 0, 255);
				break;
			case 3:
				mSiHuoTimeLabel.color = new Color(255, 0, 240);
				break;
			case 4:
				mSiHuoTimeLabel.color = new Color(252, 255, 0);
				break;
			case 5:
				mSiHuoTimeLabel.color = new Color(0, 255, 0);
				break;
			case 6:
				mSiHuoTimeLabel.color = new Color(0, 255, 222);
				break;
		}
    }

    /// <summary>
    /// Makes the online timer visible if needed, then formats OnlineTimeDelay as minutes:seconds
    /// with the same padding and colour cycle as the other timers.
    /// </summary>
    void SetOnlineTime()
    {
        if (!mOnlineTimeObj.activeSelf)
        {
            mOnlineTimeObj.SetActive(true);
        }
        int Fens = 0;
        int MiaoS = 0;
        string Fen = string.Empty;
        string Miao = string.Empty;
        if (OnlineTimeDelay < 60)
        {
            Fens = 0;
            Fen = "00";
        }
        else
        {
            Fens = OnlineTimeDelay / 60;
            Fen = Fens > 9 ? (Fens.ToString()) : ("0" + Fens);
        }
        MiaoS = OnlineTimeDelay - (Fens * 60);
        Miao = MiaoS > 9 ? (MiaoS.ToString()) : ("0" + MiaoS);
        mOnlineLabel.text = Fen + ":" + Miao;
        mOnlineTimeColor++;
        mOnlineTimeColor = mOnlineTimeColor > 6 ? 0 : mOnlineTimeColor;
        switch (mOnlineTimeColor)
        {
            case 0:
                mOnlineLabel.color = new Color(255, 0, 0);
                break;
            case 1:
                mOnlineLabel.color = new Color(255, 102, 0);
                break;
            case 2:
                mOnlineLabel.color = new Color(12, 0, 255);
                break;
            case 3:
                mOnlineLabel.color = new Color(255, 0, 240);
                break;
            case 4:
                mOnlineLabel.color = new Color(252, 255, 0);
                break;
            case 5:
                mOnlineLabel.color = new Color(0, 255, 0);
                break;
            case 6:
                mOnlineLabel.color = new Color(0, 255, 222);
                break;
        }
    }

    /// <summary>
    /// Restarts the XSHD countdown from the given seconds. A positive value shows the first tick at
    /// once and repeats every second; zero or less only stops the old countdown and clears the
    /// text, leaving the timer objects as they are.
    /// </summary>
    public void SetXSHDTime(int time)
    {
        XSHDCountTime = time;
        mXSHDLabel.text = string.Empty;
        // Cancelling first keeps a second call from running two countdowns at once.
        CancelInvoke("XSHDCount");
        if (time > 0)
        {
            InvokeRepeating("XSHDCount", 0, 1);
        }
    }

    /// <summary>
    /// One tick of the XSHD countdown, called by InvokeRepeating. It shows the button and timer,
    /// formats days, hours, minutes and seconds, then decrements the count.
    /// </summary>
    void XSHDCount()
    {
        if (!XSHDButton.activeSelf)
        {
            XSHDButton.SetActive(true);
        }
        if (!mXSHDTimeObj.activeSelf)
        {
            mXSHDTimeObj.SetActive(true);
        }
        string mDayTime = string.Empty;
        int dhour = 0;
        // Example: 90061 seconds gives 1 day with 3661 seconds left; 3661 gives hour "01" with 61
        // left; 61 gives minute "01" and second "01".
        if (XSHDCountTime >= 86400)
        {
            mDayTime = (XSHDCountTime / 86400).ToString() + "天";
            dhour = XSHDCountTime - (XSHDCountTime / 86400) * 86400;
        }
        else
        {
            dhour = XSHDCountTime;
        }

        string mHourTime = "00";
        int dmin = 0;
        if (dhour >= 3600)
        {
            if ((dhour / 3600) > 9)
                mHourTime = (dhour / 3600).ToString();
            else
                mHourTime = "0" + (dhour / 3600).ToString();

            dmin = dhour - ((dhour / 3600) * 3600);
        }
        else
            dmin = dhour;
        string mMinTime = "00";
        int dsec = 0;
        if (dmin >= 60)
        {
            if ((dmin / 60) > 9)
                mMinTime = (dmin / 60).ToString();
            else
                mMinTime = "0" + (dmin / 60).ToString();

            dsec = dmin - ((dmin / 60) * 60);
        }
        else
            dsec = dmin;
        string mSecTime = "00";
        if (dsec > 9)
            mSecTime = dsec.ToString();
        else
            mSecTime = "0" + dsec.ToString();
        // The day part is empty under 86400 seconds, so short countdowns read only hh:mm:ss.
        mXSHDLabel.text = mDayTime + mHourTime + ":" + mMinTime + ":" + mSecTime;
        // The colour cycle matches the other timers, one step per tick.
        mXSHDTimeColor++;
        mXSHDTimeColor = mXSHDTimeColor > 6 ? 0 : mXSHDTimeColor;
        switch (mXSHDTimeColor)
        {
            case 0:
                mXSHDLabel.color = new Color(255, 0, 0);
                break;
            case 1:
                mXSHDLabel.color = new Color(255, 102, 0);
                break;
            case 2:
                mXSHDLabel.color = new Color(12, 0, 255);
                break;
            case 3:
                mXSHDLabel.color = new Color(255, 0, 240);
                break;
            case 4:
                mXSHDLabel.color = new Color(252, 255, 0);
                break;
            case 5:
                mXSHDLabel.color = new Color(0, 255, 0);
                break;
            case 6:
                mXSHDLabel.color = new Color(0, 255, 222);
                break;
        }

        // The tick that finds the count below zero still formats it, but then stops the repeat,
        // clears the label and hides both timer and button in the same call, so a start of 2 shows
        // 02, 01 and 00 before hiding.
        if (XSHDCountTime < 0)
        {
            CancelInvoke("XSHDCount");
            mXSHDLabel.text = string.Empty;
            mXSHDTimeObj.SetActive(false);
            XSHDButton.SetActive(false);
        }
        else
        {
            XSHDCountTime--;
        }
    }

    /// <summary>
    /// Repositioning runs 0.1 s later through Invoke rather than immediately; each call schedules
    /// its own run.
    /// </summary>
    void ReGridAllIcon()
    {
        Invoke("InvokeGrid", 0.1f);
    }
    /// <summary>
    /// Repositions both icon grids, then places the pick-up button left of the visible top icons.
    /// </summary>
    void InvokeGrid()
    {
        //调整grid
        TopGrid.Reposition();
        DownGrid.Reposition();
        //调整PickUpButton位置
        int count = 0;
        // Only active children of TopGrid count toward the offset.
        foreach (Transform child in TopGrid.transform)
        {
            if (child.gameObject.activeSelf)
            {
                count++;
            }
        }
        // Each visible top icon moves the button 105 units left of -365, e.g. 3 icons give -680.
        // The value is kept for PickUpMapPanel to use when the panel reopens.
        PickUpButtonPos = new Vector3(-365 - 105 * count, -55, 0);
        // While the panel is hidden the button stays at -365, where SetPickUpButton put it.
        if (!ShowRightTop)
        {
            count = 0;
        }
        PickUpButton.transform.localPosition = new Vector3(-365 - 105 * count, -55, 0);
    }

    /// <summary>
    /// Hides the first-charge, ShenQiShenJia and ZhongJiJiNeng buttons and clears the chaozhilibao
    /// and ActivityDay flags, but only when mEnable_Window is not null; it sends no message.
    /// </summary>
    public void OtherActivity()
    {
        Dictionary<string, object> mDictionary = Global.mInterClient.mEnable_Window;
        if (mDictionary == null) return;
        shouchonglibao.SetActive(false);
        mShenQiShenJiaButton.SetActive(false);
        mZhongJiJiNengButton.SetActive(false);
        chaozhilibaoSet = false;
        ActivityDay = false;
    }

    /// <summary>
    /// Same resets as OtherActivity without the null check, plus a type 5 message with "EveryDay"
    /// set to false.
    /// </summary>
    public void RemoveAllOtherActivity()
    {
        shouchonglibao.SetActive(false);
        mShenQiShenJiaButton.SetActive(false);
        mZhongJiJiNengButton.SetActive(false);
        chaozhilibaoSet = false;
        ActivityDay = false;
        Dictionary<string, bool> buffer = new Dictionary<string, bool>();
        buffer.Add("EveryDay", false);
        InterSource.Msgparam pam = new InterSource.Msgparam();
        pam.msgType = 5;
        pam.param = buffer;
        _UiMsgReceive.uiToui(pam);
    }

    /// <summary>
    /// 点击离开按钮 显示提示框
    /// </summary>
    public void ClickLeaveButton()
    {
        // CancelTips runs first, so any guild LeaveFB tip is cleared before this prompt opens.
        CancelTips();
        mLeaveTips.SetActive(true);
    }

    /// <summary>
    /// 确认 离开副本
    /// </summary>
    public void SureLeaveFB()
    {
        // Map ids are matched by substring in this order, and the first match decides the Fly
        // target; an id with no match teleports nothing, but the prompt still closes.
        if (Global.mInterClient.mMap.mMap_ID.Contains("fb3"))
        {
            //回神秘宝藏
            XmlDataParse.mInstance.Fly("bqwc", 17, 104, 1, string.Empty, 10);
        }
        else if (Global.mInterClient.mMap.mMap_ID.Contains("bosstz"))
        {
            //回虚妄幻境
            XmlDataParse.mInstance.Fly("tc", 43, 81, 1, string.Empty, 10);
        }
        else if (Global.mInterClient.mMap.mMap_ID.Contains("ryzt"))
        {
            //回黑暗墓地
            XmlDataParse.mInstance.Fly("bqwc", 29, 86, 1, string.Empty, 10);
        }
        else if (Global.mInterClient.mMap.mMap_ID.Contains("ghfb"))
        {
            //回虚妄幻境
            XmlDataParse.mInstance.Fly("tc", 43, 81, 1, string.Empty, 10);
        }
        else if (Global.mInterClient.mMap.mMap_ID.Contains("gj"))
        {
            //回悲怆废墟
            XmlDataParse.mInstance.Fly("tc", 24, 37, 1, string.Empty, 10);
        }
        else if (Global.mInterClient.mMap.mMap_ID.Contains("hdzc"))
        {
            //回百丈沙漏
            XmlDataParse.mInstance.Fly("tc", 31, 46, 1, string.Empty, 10);
        }
        else if (Global.mInterClient.mMap.mMap_ID.Contains("ssd"))
        {
            //回阴森墓穴
            XmlDataParse.mInstance.Fly("swsm", 34, 45, 1, string.Empty, 10);
        }
        else if (Global.mInterClient.mMap.mMap_ID.Contains("jcyx"))
        {
            //回封魔神窟
            XmlDataParse.mInstance.Fly("bqwc", 19, 94, 1, string.Empty, 10);
        }
        else if (Global.mInterClient.mMap.mMap_ID.Contains("yzdt"))
        {
            //回伊泽大陆
            XmlDataParse.mInstance.Fly("tc", 49, 27, 1, string.Empty, 10);
        }
        else if (Global.mInterClient.mMap.mMap_ID.Contains("shenmiandian"))
        {
            //回伊泽大陆
            XmlDataParse.mInstance.Fly("tc", 51, 61, 1, string.Empty, 10);
        }
        else if (Global.mInterClient.mMap.mMap_ID.Contains("bsmz"))
        {
            //回伊泽大陆
            XmlDataParse.mInstance.Fly("tc", 51, 61, 1, string.Empty, 10);
        }
        else if (Global.mInterClient.mMap.mMap_ID.Contains("zd4c"))
        {
            //回伊泽大陆
            XmlDataParse.mInstance.Fly("tc", 51, 61, 1, string.Empty, 10);
        }
        else if (Global.mInterClient.mMap.mMap_ID.Contains("hghy"))
        {
            //回地堡
            XmlDataParse.mInstance.Fly("tc", 31, 75, 1, string.Empty, 10);
        }
        else if (Global.mInterClient.mMap.mMap_ID.Contains("zyz"))
        {
            //回争夺之城
            XmlDataParse.mInstance.Fly("tc", 38, 62, 1, string.Empty, 10);
        }
        else if (Global.mInterClient.mMap.mMap_ID.Contains("tmzc"))
        {
            //回争夺之城
            XmlDataParse.mInstance.Fly("tc", 36, 89, 1, string.Empty, 10);
        }
        else if (Global.mInterClient.mMap.mMap_ID.Contains("paodian"))
        {
            //回争夺之城
            XmlDataParse.mInstance.Fly("tc", 69, 45, 1, string.Empty, 10);
        }
        // The leave prompt is closed whether or not a branch above matched.
        CancelTips();
    }

    /// <summary>
    /// 取消 关闭提示框
    /// </summary>
    public void CancelTips()
    {
        mLeaveTips.SetActive(false);
        // Besides hiding the prompt, a guild tips panel is destroyed only if one is flagged,
        // exists and is of LeaveFB type; other guild tips stay open.
        if (_UiMsgReceive.GuildTipsFlag && _UiMsgReceive.guildTipsPanel != null)
        {
            GuildTips panel = _UiMsgReceive.guildTipsPanel.GetComponent<GuildTips>();
            if (panel.mType == GuildTips.GuildType.LeaveFB)
            {
                _UiMsgReceive.DestroyGuildTipsPanel();
            }
        }
    }

    /// <summary>
    /// Only stores the seconds; Update shows the SiHuo button and counts it down.
    /// </summary>
    public void SetSiHuoButton(int _time)
	{
		mSiHuoTime = _time;
	}

    /// <summary>
    /// 打开活动面板
    /// </summary>
    public void Activity_HuoDong()
    {
        // The HuoDong, TeHui and FuLi handlers differ only in the ActivityType they pass with
        // message 4165; each also sends the same "rchd" IconTalk.
        InterSource.Msgparam msg = new InterSource.Msgparam();
        msg.msgType = 4165;
        msg.param = ActivityController.ActivityType.HuoDong;
        Global.mUIReceive.SendMessage("uiToui", msg);
        Global.mInterClient.IconTalk("rchd", string.Empty, "100");

    }

    /// <summary>
    /// 打开特惠面板
    /// </summary>
    public void Activity_TeHui()
    {
        InterSource.Msgparam msg = new InterSource.Msgparam();
        msg.msgType = 4165;
        msg.param = ActivityController.ActivityType.TeHui;
        Global.mUIReceive.SendMessage("uiToui", msg);
        Global.mInterClient.IconTalk("rchd", string.Empty, "100");
    }

    /// <summary>
    /// 打开福利面板
    /// </summary>
    public void Activity_FuLi()
    {
        InterSource.Msgparam msg = new InterSource.Msgparam();
        msg.msgType = 4165;
        msg.param = ActivityController.ActivityType.FuLi;
        Global.mUIReceive.SendMessage("uiToui", msg);
        Global.mInterClient.IconTalk("rchd", string.Empty, "100");
    }

    /// <summary>
    /// Sends the message matching the special button's current activity; ID 120 also passes 100 as
    /// its parameter.
    /// </summary>
    public void Special_Click()
    {
        InterSource.Msgparam pam = new InterSource.Msgparam();
        switch (SpecialButtonID)
        {
            case 135://超值
                {
                    pam.msgType = 13589;
                }
                break;
            case 119://首充
                {
                    pam.msgType = 5888;
                }
                break;
            case 120://神器神甲
                {
                    pam.msgType = 13584;
                    pam.param = 100;
                }
                break;
            // An unknown ID, including the initial 0, is only logged and nothing is sent.
            default:
                {
                    Debug.Log(SpecialButtonID);
                }
                return;
        }
        Global.mUIReceive.SendMessage("uiToui", pam);
    }
    /// <summary>
    /// 打开Boss面板
    /// </summary>
    public void Activity_Boss()
    {
        InterSource.Msgparam msg = new InterSource.Msgparam();
        msg.msgType = 4169;
        msg.param = 1;
        Global.mUIReceive.SendMessage("uiToui", msg);
    }

    /// <summary>
    /// 寻宝
    /// </summary>
    public void Activity_XunBao()
    {
        InterSource.Msgparam msg = new InterSource.Msgparam();
        msg.msgType = 4161;
        Global.mUIReceive.SendMessage("uiToui", msg);
    }
    /// <summary>
    /// 打开或收起右侧地图
    /// </summary>
    public void PickUpMapPanel()
    {
        // Toggles the map panel by a 0.2 s linear iTween move between local 0 and x = 570;
        // ShowRightTop changes only in the completion callback, so a click during the tween still
        // sees the old state.
        if (!ShowRightTop)
        {
            PickUpButton.SetActive(true);
            PickUpButton.transform.localPosition = PickUpButtonPos;
            PickUpButton.transform.eulerAngles = Vector3.zero;
            // Before sliding back in, the button is restored to the position InvokeGrid computed
            // and un-rotated; the tween then calls SetPickUpButton with "show".
            iTween.MoveTo(mMapPanel, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 0.2f, "EaseType", iTween.EaseType.linear, "oncomplete", "SetPickUpButton", "oncompleteparams", "show", "oncompletetarget", gameObject));
        }
        else
        {
            // Sliding out leaves the button in place until the tween calls SetPickUpButton with
            // "hide".
            iTween.MoveTo(mMapPanel, iTween.Hash("position", new Vector3(570, 0, 0), "islocal", true, "time", 0.2f, "EaseType", iTween.EaseType.linear, "oncomplete", "SetPickUpButton", "oncompleteparams", "hide", "oncompletetarget", gameObject));
        }
    }

    /// <summary>
    /// 动画播放结束后
    /// </summary>
    void SetPickUpButton(string state)
    {
        // Completion callback of the panel tween. The button collider's centre shifts 13.4 units
        // one way or the other to match its rotation, and ShowRightTop is updated here.
        BoxCollider body = PickUpButton.GetComponent<BoxCollider>();
        switch (state)
        {
            // On "show" the other-player panel is closed through OpenOtherPlayer(false, false)
            // before ShowRightTop is set to true.
            case "show"://收起状态
                {
                    body.center = new Vector3(-13.4f, 0, 0);
                    _UiMsgReceive.OplayerS.OpenOtherPlayer(false, false);
                    ShowRightTop = true;
                }
                break;
            // On "hide" the button moves to -365 and is turned 180 degrees so it points the other
            // way.
            case "hide"://打开状态
                {
                    body.center = new Vector3(13.4f, 0, 0);
                    PickUpButton.SetActive(true);
                    PickUpButton.transform.localPosition = new Vector3(-365, -55, 0);
                    PickUpButton.transform.eulerAngles = new Vector3(0, 0, 180);
                    ShowRightTop = false;
                }
                break;
        }
    }

    /// <summary>
    /// 点击NPC头像 查看小地图
    /// </summary>
    public void NpcMap()
    {
        InterSource.Msgparam msg = new InterSource.Msgparam();
        msg.msgType = 4132;
        Global.mUIReceive.SendMessage("uiToui", msg);
    }

    /// <summary>
    /// 打开神器神甲界面
    /// </summary>
    public void OpenShenQiShenJia()
    {
        // Sends the same type and parameter as Special_Click uses for ID 120, with msgDirection
        // set to 0.
        InterSource.Msgparam msg = new InterSource.Msgparam();
        msg.msgType = 13584;
        msg.msgDirection = 0;
        msg.param = 100;
        Global.mUIReceive.SendMessage("uiToui", msg);
    }

    public void OpenZhongJiJiNeng()
    {
        InterSource.Msgparam msg = new InterSource.Msgparam();
        msg.msgType = 4114;
        Global.mUIReceive.SendMessage("uiToui", msg);
    }
    public void OpenShouchonglibao()
    {
        InterSource.Msgparam msg = new InterSource.Msgparam();
        msg.msgType = 13587;
        msg.msgDirection = 0;
        Global.mUIReceive.SendMessage("uiToui", msg);
    }
    public void OpenChaozhilibao()
    {
        InterSource.Msgparam msg = new InterSource.Msgparam();
        msg.msgType = 13589;
        msg.msgDirection = 0;
        Global.mUIReceive.SendMessage("uiToui", msg);
    }
    public void OpenSiHuo()
	{
		InterSource.Msgparam para = new InterSource.Msgparam();
		para.msgType = 13603;
		para.param = mSiHuoTime;
		_UiMsgReceive.uiToui(para);
	}
	/// <summary>
	/// Once the offline time is used up, the first click only marks the countdown closed, which
	/// makes Update hide the button; otherwise the click sends the "lxgj" IconTalk.
	/// </summary>
	public void OpenOffLine()
	{
		if (OffDeadTime <= 0 && !OffTimeOutClose)
		{
			OffTimeOutClose = true;
		}
		else
		{
			Global.mInterClient.IconTalk("lxgj", string.Empty, "100");
		}
    }

    /// <summary>
    /// Hands off to the client's CountDownFinish call.
    /// </summary>
    public void OpenOnline()
    {
        Global.mInterClient.CountDownFinish();
    }

    public void OpenKaiFuYouLi()
	{
		// Sends message 4104 with mSiHuoTime as its parameter.
		InterSource.Msgparam para = new InterSource.Msgparam();
		para.msgType = 4104;
		para.param = mSiHuoTime;
		_UiMsgReceive.uiToui(para);
	}

    /// <summary>
    /// OpenXSHD, OpenKFHD, OpenChouJiang and OpenRMBRanking go directly to _UiMsgReceive.uiToui
    /// instead of the Global.mUIReceive.SendMessage path the other handlers use.
    /// </summary>
    public void OpenXSHD()
    {
        InterSource.Msgparam para = new InterSource.Msgparam();
        para.msgType = 14848;
        _UiMsgReceive.uiToui(para);
    }

    public void OpenKFHD()
    {
        InterSource.Msgparam para = new InterSource.Msgparam();
        para.msgType = 14336;
        _UiMsgReceive.uiToui(para);
    }

    public void Activity_RiChang()
    {
        InterSource.Msgparam para = new InterSource.Msgparam();
        para.msgType = 13605;
        Global.mUIReceive.SendMessage("uiToui", para);
    }

	public void OpenChouJiang()
	{
		InterSource.Msgparam para = new InterSource.Msgparam();
		para.msgType = 20485;
		_UiMsgReceive.uiToui(para);
	}

	public void OpenRMBRanking()
	{
		InterSource.Msgparam para = new InterSource.Msgparam();
		para.msgType = 20487;
		_UiMsgReceive.uiToui(para);
	}

    /// <summary>
    /// Passes straight through to Global.OpenCloseSound.
    /// </summary>
    public void ClickSound()
    {
        Global.OpenCloseSound();
    }
}
