/*
 * Holds the game's UI hub as a Unity MonoBehaviour singleton: integer panel IDs,
 * inspector-assigned panel and controller references, and per-panel open flags. Awake publishes
 * the instance, initialises message dispatch and the network loader, and loads shared fonts and
 * the item atlas into Global. It then restores camera sizes and display options from PlayerPrefs,
 * binds the job delegates to the scene's AfAssetLoader, and applies the sound settings. Start then
 * fills the static server URL and save path, which map loading, the local email cache and the XML
 * coroutine all build their paths from. Map tiles are queued through the bound delegates, built
 * into textured tiles as they finish, and later cleared and unloaded by map name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AF.OutGame;
using AF.InGame;
using AF.Sounds;
using AFEngine;
using InterMsg;
using System.Xml;
using System;
using System.Text;
using System.IO;

public partial class UIMsgReceive : MonoBehaviour
{
    /// <summary>
    /// Panel IDs run from 1 to 94 with no gaps or repeats; they are passed as plain ints, for
    /// example GUILD to SetDepth in Start and GUILDTIPS in _ignoreList.
    /// </summary>
    public const int ROLE = 1;
    public const int FRIEND = 2;
    public const int TEAM = 3;
    public const int EQUIP = 4;
    public const int SKILL = 5;
    public const int INTENSIFY = 6;
    public const int SPIRIT = 7;
    public const int RANKING = 8;
    public const int MALL = 9;
    public const int GUILD = 10;
    public const int SET = 11;
    public const int CHAT = 12;
    public const int CHONGZHI = 13;
    public const int FUN = 14;
    public const int BONUSDEPOT = 15;
    public const int TOAST = 16;
    public const int BONUSITEM = 17;
    public const int FULI = 18;
    public const int QHLB = 19;
    public const int KFYL = 20;
    public const int ZJJN = 21;
    public const int QWFW = 22;
    public const int ZGBQ = 23;
    public const int ZZHY = 24;
    public const int RCHD = 25;
    public const int ACTIPS = 26;
    public const int AVATIPS = 27;
    public const int CITIPS = 28;
    public const int EQTIPS = 29;
    public const int TSTIPS = 30;
    public const int LOGINPANEL = 31;
    public const int SELECTCHAR = 32;
    public const int CREATECHAR = 33;
    public const int GAMEINST = 34;
    public const int REGISTER = 35;
    public const int SELECTSERV = 36;
    public const int LOADING = 37;
    public const int BONUS = 38;
    public const int SPRITETOWER = 39;
    public const int NPCMAPPANEL = 40;
    public const int HOOKPANEL = 41;
    public const int GIFTPANEL = 42;
    public const int TASKPANEL = 43;
    public const int DIALOGPANEL = 44;
    public const int EMAIL = 45;
    public const int DEPOT = 46;
    public const int VIP = 47;
    public const int NONETWORKTIPS = 48;
    public const int CONNECTAGAINTIPS = 49;
    public const int NEWPLAYERTIPS = 50;
    public const int JYGIFT = 51;
    public const int SIHUO = 52;
    public const int RCHDTIPS = 53;
    public const int BGPANEL = 54;
    public const int SMELTERTIPS = 55;
    public const int GETSPIRITTIPS = 56;
    public const int SPIRITTIPS = 57;
    public const int REVIVAL = 58;
    public const int WING = 59;
    public const int LIVENESS = 60;
    public const int SEVENDAY = 61;
    public const int EVERYDAY = 62;
    public const int HDTSMSG = 63;
    public const int TRANSACTION = 64;
    public const int TRANSFER = 65;
    public const int SELL = 66;
    public const int ACTIVITY = 67;
    public const int PLATERPROPERTY = 68;
    public const int TESEWANFA = 69;
    public const int SHENQI = 70;
    public const int SHOUCHONG = 71;
    public const int CHAOZHI = 72;
    public const int KAIFU = 73;
    public const int SVIP = 74;
    public const int VIPALERT = 75;
    public const int JIJIN = 76;
    public const int RECHARGEACTIVITY = 77;
    public const int OFFLINE = 78;
    public const int MOUNT = 79;
    public const int CZJL = 80;
    public const int ZHUANSHENGSHIZHE = 81;
    public const int ZHUANSHENSUCESS = 82;
    public const int PORTABLESHOP = 83;
    public const int EIGHTDIAGRAMS = 84;
    public const int AIFENGLOGIN = 85;
    public const int IMPERIALHEGEMONY = 86;
    public const int MEDAL = 87;
    public const int BOSSITEM = 88;
    public const int AFCENTER = 89;
    public const int GUILDTIPS = 90;
    public const int CHOUJIANG = 91;
    public const int THLB = 92;
    public const int RMBRANKING = 93;
    public const int IWANTBESTRONG = 94;

    //------回调------
    public static UIMsgReceive instance{ get; private set;}
    public BGController _BGController;
    public LoginController _LoginController;
    public GamePanelController _GamePanelController;
    public LevelUpHDTSSound _LevelUpHDTSSound;
    public XmlDataParse _xmlDataParse;//自定义客户端配置表文件读取
    public PubGuideTip mPubGuideTip;//提示指引气泡
	private bool sihuoFlag;
	private bool jyopenFlag;
	private bool isChatPersonal;
    //技能面板
	public Skill SkillPanelObj;
    
    //精灵塔
	public Spirit spiritPanelObj;
    //内甲
    public Equip EquipPanelObj;
	private bool isShowEquip;
    //仓库
    public Equip localDepot;
    //首次奖励
    public Equip mBonusDepot;
    //交易所
    public Equip mSellPanel;
    //七天签到数据
    public EveryDay mSignIn;

	private bool funopenFlag;
	private bool bmpopenFlag;
	private bool vipopenFlag;
	private bool DepotopenFlag;
	private bool QHLBopenFlag;
	private bool KFYLopenFlag;
	private bool THLBopenFlag;
	private bool ZJJNopenFlag;
	private bool QWFWopenFlag;
	private bool ZGBQopenFlag;
	private bool ZZHYopenFlag;
	private bool RCHDopenFlag;

	private bool AttributeopenFlag;
	private bool MedalopenFlag;
    //飞仙天降奖励
    public Attribute _Attribute;
    //英雄印记
    public Medal mMedal;

	private bool EquipopenFlag;
    
    //队伍
	private bool TeamopenFlag;
	public bool TeamInviteopenFlag;
	public bool TeamReqopenFlag;
	private bool ToastopenFlag;

    //点击他人UI
    public OtherPlayerStatus OplayerS;
    public OtherPlayerProperty PlayerProperty;

	private bool FriendsopenFlag;//好友
	private bool GuildopenFlag;//公会
	private bool RankopenFlag;//排行
	private bool SetopenFlag;//设置
	private bool SkillopenFlag;//技能
	private bool SpiritopenFlag;//精灵
    public RotaryContrillers Rotary;//左上角按钮
	
	//首次奖励界面
	private bool bonusopenFlag;
	private bool bonusdepotopenFlag;
	private bool bonusitemopenFlag;

    //新日常面板
    public NewRiChang NewRiChangPanel;
    //副本通关
    public GameObject fbcounttimePanel;
    //PK结束
    public GameObject pkcounttimePanel;
    public GameObject zyzPanel;
	public bool fbcountopenFlag=false;
	public bool pkcountopenFlag=false;
	public bool zyzopenFlag=false;

	
	//摇杆管理
	public UIJoystick Joystick;
	//聊天管理
	public ChatMessage _ChatMessage;
    public int HDTSSeed = -1;
    public bool RecPKHDTS = true;
    
	private bool MallopenFlag;//商城
	private bool SmelteropenFlag;//熔炉
	
	//活到提示
	private bool ActTipsopenFlag;
	private bool AcvaTipsopenFlag;
	//转盘和消耗
	private bool ChangTipsopenFlag;
    //百宝仓库优化
    public ItemTipPanel itemTipPanel;
	//装备自动提示
	private bool EquipTipsopenFlag;
	//Boss提示
	private bool TaskTipsopenFlag;

    public bool AutoHGHYTask = false;
	
	//右下角的三个面板 精灵塔 npcmap 挂机 提示
	private bool SpriteToweropenFlag;
	private bool NpcMapopenFlag;
	private bool HookopenFlag;
	private bool GiftopenFlag;
	private bool TaskopenFlag;
    //玩家面板
	public ActivityController _activityController;
    //自动挂机界面
	public DisplayGround _DisplayGround;

    private const int DefaultRQ = 3000;
	
	public UIAnchor CenterAnchor;	
	public UIAnchor leftAnchor;
	public UIAnchor rightAnchor;
	public UIAnchor TopAnchor;
	public UIAnchor DownAnchor;
	
	public ShortcutBarController mShortcutBar;
	public LittleMap littleMap;
	public CameraEffect GameCameraEffect;
	
	private bool RCHDtipsFlag;
	
	public DialogController _dialogController;
    public NewDialogControllerSpecial _dialogControllerSpecial;
	private bool DialogopenFlag;
	
	public LoadingPanel loadController;
	//按钮声音效果
	public AudioClip _button;
    public AudioClip _interface;
	public AudioClip mTabClickSound;
    //游戏封装类
    public Recieve m_Recieve;//消息
	public GameObject mTaskTips;
	public GameObject LeftTaskPanel;
	public Wing WingPanelObj;
    //交易所
    public Transaction TransactionObj;
    //新提示音效
    public DengLuSound _DengLuSound;
    public SceneSound _sceneSound;
    public TenLoopSound _tenLoopSound;
    //SmelterTip音效
    public SmelterTipsSound _smelterTipsSound;
    //TipsSound音效
    public UseItemSound _UseItemSound;
	private bool ChatopneFlag;
	private bool LivenessFlag;
	private Transform mSettingTran;
	
	public UILabel mChinaLimitTipsLab;//游戏内屏蔽提示
	
	
	public KaifuActivityPanel kaifuController;
    //充值活动
    public RechargeActivity rechargeActivity;
    public Offline offline;
    public coordinate mCoordinate;
    public Mount mount;
    public PortableShop mPortableShop;
    //专属面板
    public GamePanelOut _GamePanelOut;
    //2级面板
    public GameObject mPopupParent;
    public ConfirmWindow confirmWindow;
    //新功能提示
    public NewFunctionTipsSpecial mNewFunctionTipsSpecial;
    private List<GameObject> mTSTIPSList = new List<GameObject>();
    private List<Vector3> mTSTIPSPositionList = new List<Vector3>();
    //飘字-实际TIP数量
    public List<int> TipsNum = new List<int>();

    //交互切换状态
    public int UIPanelState = 0;
    public bool SecPanel = true;
    public int TipsPanelState = 0;
    //界面显示标志位
    private bool mIsGameBack;
    private bool mDelayToShowBg;
    private bool mDelayDialog;
    private bool mWingFlag;
    private bool sevendayFlag;
    private bool everydayFlag;
    private bool shenqiFlag;
    private bool shouchongFlag;
    private bool svipFlag;
    private bool chaozhiFlag;
    public bool fuliFlag;
    private bool TransactionFlag;
    private bool transferFlag;
    private bool SellFlag;
    private bool ActivityFlag;
	private bool PlayerPropertyFlag;
	private bool TesewanfaPanelopenFlag;
	private bool KaifuPanelFlag;
    private bool VipAlertFlag;
    private bool HdtsFlag;
    private bool JiJinFlag;
    private bool EmailFlag;
    private bool rechargeActivityFlag;
    private bool offLineFlag;
    private bool SmelterTipsFlag;
    public bool GuildTipsFlag;
    bool MountFlag;
    bool CzJlFlag;
    bool ZhuanShengShiZheFlag;
    bool ZhuanShengSuccessFlag;
    bool PortableShopFlag;
    bool eightDiagramsOpenFlag;
    private GameObject SIHUOPanel;
    private GameObject JYPanel;
    private GameObject FUNPanel;
    private GameObject BMPPanel;
    private GameObject VIPPanel;
    private GameObject RevivalPanel;
    private GameObject DepotPanel;
    public GameObject attributePanel;
    public GameObject medalPanel;
    public GameObject equipPanel;
    public GameObject skillPanel;
	private GameObject toastPanel;
    public GameObject spiritPanel;
    private GameObject sclbPanel;
    private GameObject kfylPanel;
    private GameObject thlbPanel;
    private GameObject zjjnPanel;
    private GameObject qwfwPanel;
    private GameObject zgbqPanel;
    private GameObject zzhyPanel;
    private GameObject qhlbPanel;
    public GameObject rankingPanel;
    public GameObject friendsPanel;
    public GameObject guildPanel;
    public GameObject teamPanel;
    public GameObject teaminvitePanel;
    public GameObject teamreqPanel;
    private GameObject bonusPanel;
    private GameObject bonusdepotPanel;
    private GameObject BonusItemPanel;
    
    
    public GameObject settingPanel;
    public GameObject uiSettingPanel;
    public GameObject musicSettingPanel;
    public GameObject effectSettingPanel;
    public GameObject mallPanel;
	private GameObject activityTipsPanel;
	private GameObject activateTipsPanel;
    private GameObject changItemTipsPanel;
    private GameObject equipTipsPanel;
	private GameObject taskTipsPanel;
    
    private GameObject selectCharacterPanel;
    private GameObject createCharacterPanel;
	private GameObject noticePanel;
	private GameObject registerPanel;
	private GameObject selectServerPanel;
   
	private GameObject spriteTowerPanel;
	public GameObject npcMapPanel;
	public GameObject hookPanel;//挂机
	private GameObject giftPanel;//礼包
	private GameObject taskPanel;
	public GameObject smelterPanel;
    
	public GameObject loginPanel;
	public GameObject loadingBgPanel;
	public GameObject loadingPanel;
	
	public GameObject chatPanel;
	public GameObject RCHDtips;
    public GameObject noNetworkTipsPanel;
    public GameObject connectAgainTipsPanel;
    
    public GameObject GameInstPanel;
    public GameObject newPlayerTipsPanel;
    public GameObject bgPanel;
    
    public GameObject smelterTipsPanel;
    public GameObject guildTipsPanel;
    public GameObject getSpiritTipsPanel;
    public GameObject spiritTipsPanel;
	
	public GameObject TransactionPanel;
	public GameObject rchdPanel;
	public GameObject wingPanel;
	public GameObject livenessPanel;

    public GameObject sevendayPanel;
    public GameObject everydayPanel;

    public GameObject fuliPanel;
    public GameObject shenqiPanel;
    public GameObject shouchongPanel;
    public GameObject svipPanel;
    public GameObject chaozhiPanel;
    public GameObject transferPanel;
    public GameObject SellPanel;

    public GameObject ActivityPanel;
	public GameObject PlayerPropertyPanel;
	
	public GameObject tesewanfaPanel;
	public GameObject kaifuPanel;
    public GameObject vipalertPanel;

    public GameObject hdtsPanel;
    public GameObject jijinPanel;
    public GameObject emailPanel;

    public GameObject rechargeActivityPanel;
    public GameObject offLinePanel;
    public GameObject MountPanel;//坐骑
    public GameObject CzJlPanel;//转生记录面板
    public GameObject ZhuanshengPanel;//转生试者
    public GameObject ZhuanshengSuccessTip;//转生试者成功弹出框
    public GameObject PortableShop;
    public GameObject eightDiagramsPanel;
    public GameObject aifengloginPanel;

	int UIDepth_Z = -50;
    
	public ToolsPlantLoader mPlantLoad;
	public GameObject JiaZai;
	public GameObject Round;
	public GameObject FCM;
	public GameObject BGController;
	public GameObject Windows;
	public GrayscaleEffect _GameCameraEffect;
	public Camera _Camera;
	public UICamera _UICamera;
	public GameObject DieExp;
	private bool IsDie;

	public Transform Login;
	public Transform LeftPanel;
	public Transform Windows_BG;
    
    public UIAtlas Res_ItemEffect;
    public GameObject Res_PowerAnimation;
    private PowerAnimation PowerAnimationObj;
    public UIAtlas SelectedEffect;
    Queue queue=new Queue();
    
    
	public VMHotkey mHotKey;	
	public GameMsgReceive _gameMsgReceive;
	private int mBackState = 0;//等于0:返回登录界面 | 等于1:返回角色选择
	private int mLoginUIState = 0;//等于0:走登录逻辑，等于1:走切换角色逻辑
	private float mConnectAgainTime;
	
	private float InterToUi_time=0;
    private float InterToUi_time2 = 0;
    private float LoadingTime;
    public float LoginLoadingTime = 2.0f;
    public float SelectedEffectTime = 0.2f;
	
	//shenqi
	public GameObject impHegemonyPanel;//皇权的霸业
	private bool impHegemonyOpenFlag;
	
	//BossPanel
	public GameObject BOSSPanel;
	private bool bossOpenFlag;
	
	public GameObject BrivaniaCenterPanel;

	public GameObject ChouJiangPanel;
	public GameObject RMBRankingPanel;
	public GameObject IWantBeStrong;
	private bool choujiangOpenFlag;
	private bool rmbrankingOpenFlag;
	private bool iwantbestrongOpenFlag;
	[HideInInspector]
	public int isNeedToReOpenIWantBeStrongFlag;
	
	public int mBgState = 0;//等于0:背景不可见|等于1:背景可见
    //重登标志位
    public int OffLineBackState = -1;//等于0:安全退出重登标志位|等于1：切换账号重登标志位
    //Vip领取宠物状态
	private int VIPDRAWSTATUS = 0;
    public static int VIPTIME = 0;
    public static int VIPTIMELIMIT = 0;
    //积分榜行会战状态保持
    private int FightStateInGuild = 0;
    //黑莹相关
    private bool HotKeyStateInGuild = false;
    
    //在线时长
    public static long LoginTime = 0;
    long Timenow = 0;
    //显示战力
    public static float Liveaddpoint = 0;
    //存功能飘字顺序
    private Dictionary<int, int> _disposeFlag = new Dictionary<int, int>();
    //存当前红点状态
    private Dictionary<int, int> _activityNum = new Dictionary<int, int>();

    private bool AutoSignIn = false;
    //屏蔽小图标开关
    public int ShowJiHuo = 0;
    public int ShowVIP = 0;
    
    
    public AudioSource mDengLuSound;
	public List<AudioSource> GameMusic;
    public List<AudioSource> IncidentalMusic=new List<AudioSource>();
    
    
    public bool AudioListenerUp;
    public bool AudioListenerDown;
    public bool GameMusicUp;
    public bool GameMusicDown;
    public bool IncidentalMusicUp;
    public bool IncidentalMusicDown;
    public bool DengLuMusicUp;
    public bool DengLuMusicDown;

    // 是否显示特色玩法的keyID
    private int TeseOrBoss = 0;
    private int TesewanfaReady;
    private int BossReady;

    private delegate void ClearJob(TaskType taskType);
    private delegate void AddJob(AssetInfo info);
    private ClearJob _clearJob;
    private AddJob _addJob;

#region 魔法勋章，龙翔飞天字段
    /// <summary>
    /// 龙翔飞天允许界面打开?
    /// </summary>
    private bool mMedal_WingConfirm = false;
    /// <summary>
    /// 龙翔飞天开启等级(默认)
    /// </summary>
    private int mWingEnableLevel = 9;
    /// <summary>
    /// 魔法勋章开启等级(默认)
    /// </summary>
    private int mMedalEnableLevel = 80012;
#endregion

    public string WhoKillMe = string.Empty;

    public int mServerNowTime = 0;

    /// <summary> 红点NPC所需变量</summary>
    public int RCHDCount = 0;
    public int OldRCHDCount = 0;
    public Dictionary<string, string> BossState = new Dictionary<string, string>();
    public Dictionary<string, bool> CheckBossState = new Dictionary<string, bool>();
    private List<string> AllRCHDTimes = new List<string>();
    /// <summary> BossState的Url</summary>
    private Dictionary<int, string> stateUrlMap = new Dictionary<int, string>();

    /// <summary>
    /// 屏蔽tips提示
    /// </summary>
    private List<int> _ignoreList = new List<int>
    {
        0, UIMsgReceive.GUILDTIPS
    };

    /// <summary>
    /// UI camera zoom bounds checked against the saved "UICameraSize" in Awake; on an iPad screen
    /// with an out-of-range saved value Awake widens them to 1.3–1.7 for the rest of the session.
    /// </summary>
    public static float mUICameraMaxSize = 1.3f;
    public static float mUICameraMinSize = 0.8f;
    /// <summary>
    /// Static, so it outlives this component; LocalEmailInit only appends to it and LocalEmailCount
    /// reads it, so the unread count reflects every entry added so far.
    /// </summary>
    public static List<string> mLocalEmail = new List<string>();

    #region 属性
    private event ClearDataEventHandler _ClearData;
    /// <summary>
    /// The setter replaces the whole dictionary reference, so callers holding the old dictionary
    /// stop seeing changes made through this property.
    /// </summary>
    public Dictionary<int, int> mDisposeFlag
    {
        get
        {
            return this._disposeFlag;
        }
        set
        {
            this._disposeFlag = value;
        }
    }
    public Dictionary<int, int> mActivityNum
    {
        get
        {
            return this._activityNum;
        }
        set
        {
            this._activityNum = value;
        }
    }
    private int _emailNum = 0;
    /// <summary>
    /// Setting this also pushes the count to the top-left controller's email tip, so Rotary and its
    /// _LeftTopController must be assigned first; writing _emailNum directly changes the count
    /// without updating that tip.
    /// </summary>
    public int mEmailNum
    {
        get
        {
            return this._emailNum;
        }
        set
        {
            this._emailNum = value;
            this.Rotary._LeftTopController.UpdateEmailTips(value);
        }
    }
    #endregion

	/// <summary>
	/// The order matters: the singleton and Global references are published before any settings are
	/// read, and the asset loader delegates are bound before LoadMapJobs or ClearMapJobs can be
	/// called.
	/// </summary>
	void Awake ()
    {
        instance = this;

        AFEngine.MsgDispatch.Init();
		Global.netload.TheInit();
        
        //默认字体和排行字体
        Global.mFont14 = Resources.Load("GameController/Font/A750-14", typeof(UIFont)) as UIFont;
	    Global.RankFont = Resources.Load("GameController/Font/Rank/RankFont", typeof(UIFont)) as UIFont;
        Global.ShouChongFont = Resources.Load("GameController/Font/shouchong/ShouChongFont", typeof(UIFont)) as UIFont;
        Global.LiBaoMoney = Resources.Load("GameController/Font/libao/huodongNum", typeof(UIFont)) as UIFont;
        
        Global.QiangHuaFont = Resources.Load("GameController/Font/qianghua/Font_Attriblute", typeof(UIFont)) as UIFont;
        Global.UpGradeFont = Resources.Load("GameController/Font/UpGrade/mUpGradeFont", typeof(UIFont)) as UIFont;
        
        Global.ItemAtlas = Resources.Load("PublicAltas/ItemAtlas", typeof(UIAtlas)) as UIAtlas;
        
        // Other code reaches this object and its AudioSource through Global rather than through
        // instance, so both references are stored here.
        Global.mUIReceive = this.gameObject;
        Global.UIOpen = this.gameObject.GetComponent<AudioSource>();
        
        // Keeps the device screen from dimming or locking while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        //---初始化ui和相机大小---
            
        if (Global.IsIpadScreen() && PlayerPrefs.GetFloat("UICameraSize") < 1)
        {
            // Writing 0 forces the range check below to fail. Example: an iPad with a saved 0.9
            // becomes 0, which is under 0.8, so the iPad branch resets it to 1.3.
            PlayerPrefs.SetFloat("UICameraSize", 0.0f);
        }

        // Seeds "group" with 1 only on first run; an existing value is left alone.
        if (!PlayerPrefs.HasKey("group")) PlayerPrefs.SetInt("group", 1);

        //UI相机的大小
        if (PlayerPrefs.GetFloat("UICameraSize") > mUICameraMaxSize ||
            PlayerPrefs.GetFloat("UICameraSize") < mUICameraMinSize)
        {
            // Only an iPad screen gets a replacement value here. On other screens an out-of-range
            // saved size leaves both the preference and ChangeCameraParam unchanged.
            if (Global.IsIpadScreen())
            {
                mUICameraMaxSize = 1.7f;
                mUICameraMinSize = 1.3f;
                DisplayMap.ChangeCameraParam = 1.3f;
                PlayerPrefs.SetFloat("UICameraSize", DisplayMap.ChangeCameraParam);
            }
        }
        else
        {
            // An in-range saved size is applied as is, and the bounds stay at their 0.8–1.3
            // defaults.
            DisplayMap.ChangeCameraParam = PlayerPrefs.GetFloat("UICameraSize");
        }
        DisplayMap.ChangeCameraSize = true;
        
        //--Camera.main---
        if (PlayerPrefs.GetFloat("GameCameraSize") > 0.7f ||
            PlayerPrefs.GetFloat("GameCameraSize") < 0.2f)
        {
            // Works out to 280 / Screen.height, since Screen.height / 7f / 80f is float division.
            // Example: height 720 gives about 0.389 and 1080 gives about 0.259; height 300 gives
            // about 0.93, which the next lines clamp to 0.7. On first run the missing key reads as
            // 0, which is below 0.2, so this branch also runs.
            Camera.main.orthographicSize = 0.5f / (Screen.height / 7f / 80f);
            Camera.main.orthographicSize = Camera.main.orthographicSize > 0.7f ? 0.7f : Camera.main.orthographicSize;
            Camera.main.orthographicSize = Camera.main.orthographicSize < 0.2f ? 0.2f : Camera.main.orthographicSize;
            PlayerPrefs.SetFloat("GameCameraSize", Camera.main.orthographicSize);
        }
        else Camera.main.orthographicSize = PlayerPrefs.GetFloat("GameCameraSize");
        // Both final sizes are mirrored into DisplayMap so other code reads the values chosen here
        // rather than PlayerPrefs.
        DisplayMap.GameCameraSize = Camera.main.orthographicSize;
        DisplayMap.UICameraSize = DisplayMap.ChangeCameraParam;
        //--显示设置 (EffectSettingPanel 保存的)---
        DisplayMap.mBlueEffectFlag = PlayerPrefs.GetInt("blue_effect_flag", 1) == 1;
        DisplayMap.mPurpleEffectFlag = PlayerPrefs.GetInt("purple_effect_flag", 1) == 1;
        DisplayMap.mGoldenEffectFlag = PlayerPrefs.GetInt("golden_effect_flag", 1) == 1;
        DisplayMap.mOrangeEffectFlag = PlayerPrefs.GetInt("orange_effect_flag", 1) == 1;
        DisplayMap.mRedEffectFlag = PlayerPrefs.GetInt("red_effect_flag", 1) == 1;
        DisplayMap.mLevelFlag = PlayerPrefs.GetInt("level_flag") == 1;
        DisplayMap.mHideWing = PlayerPrefs.GetInt("hideWing_flag") == 1;
        DisplayMap.mUseNPCLast = PlayerPrefs.GetInt("oneNPC_flag") == 1;
        DisplayMap.mUsePlayerLast = PlayerPrefs.GetInt("onePlayer_flag") == 1;
        DisplayMap.mShowPlayerNum = PlayerPrefs.GetInt("show_player_num", 20);
        // An object named "AF_Recieve" carrying an AfAssetLoader must exist in the scene. If it
        // does not, this line throws and Awake stops before JiaZai is hidden and sound is set up.
        AfAssetLoader assetLoader = GameObject.Find("AF_Recieve").GetComponent<AfAssetLoader>();
        // Binding the loader's methods here lets map loading queue and clear jobs without looking
        // the loader up again.
        _clearJob = new ClearJob(assetLoader.ClearJob);
        _addJob = new AddJob(assetLoader.AddAssetJobs);
        JiaZai.SetActive(false);

        
        // Run last, so the saved mute settings are applied after everything else in Awake has
        // succeeded.
        SoundInit();
    }

    /// <summary>
    /// 加载本地email
    /// </summary>
    private void LocalEmailInit()
    {
        //加载本地email信息
        if (Global.mInterClient != null && Global.mInterClient.mMainCharacter != null)
        {
            // Depends on SavePath, which Start assigns, and on a logged-in main character; one
            // cache file is kept per character name.
            string path = InterSource.StaticData.SavePath + "/cache/data/email/" + Global.mInterClient.mMainCharacter.mName + ".txt";
            if (File.Exists(path))
            {
                string values = Encoding.UTF8.GetString(Global.ReadBytes(path));
                // Records are separated by '@', and text without any '@' is skipped entirely.
                // Example: "0a@1b@" splits into "0a", "1b" and "", and only the two non-empty
                // records are added.
                if (!string.IsNullOrEmpty(values) && values.Contains("@"))
                {
                    // The same split is recomputed on every pass; each result is identical, so the
                    // order of records is kept.
                    for (int i = 0; i < values.Split('@').Length; i++)
                    {
                        if (!string.IsNullOrEmpty(values.Split('@')[i]))
                            mLocalEmail.Add(values.Split('@')[i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 返回未读状态email的条数
    /// </summary>
    /// <returns></returns>
    private int LocalEmailCount()
    {
        // Counts records whose first character is "0", which the summary above treats as unread.
        // Example: "0a" and "1b" give 1.
        int num = 0;
        if (mLocalEmail != null)
        {
            for (int i = 0; i < mLocalEmail.Count; i++)
            {
                // Null or empty entries are skipped before Substring(0, 1), so only non-empty
                // strings reach it.
                if (!string.IsNullOrEmpty(mLocalEmail[i]) && mLocalEmail[i].Substring(0, 1) == "0")
                {
                    num++;
                }
            }
        }

        return num;
    }

    public void SoundInit()
    {
        // A stored 1 mutes everything through AudioListener.volume and returns. The individual
        // music sources keep their current state.
        if (PlayerPrefs.GetInt("isAllMusicOff") == 1)
        {
            AudioListener.volume = 0;
            return;
        }
        else
        {
            // Restores global volume. A stored 1 under "isGameMusicOn" or "isIncidentalMusicOn"
            // silences and disables every source in that list. This method never re-enables a
            // source, so one disabled earlier stays disabled if the preference changes.
            AudioListener.volume = 1;
            if (PlayerPrefs.GetInt("isGameMusicOn") == 1)
            {
                foreach (AudioSource GM in GameMusic)
                {
                    GM.volume = 0;
                    GM.enabled = false;
                }
            }

            if (PlayerPrefs.GetInt("isIncidentalMusicOn") == 1)
            {
                foreach (AudioSource IM in IncidentalMusic)
                {
                    IM.volume = 0;
                    IM.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// 地图块: 进入地图时每块排一个 MAP 任务, 载入后放到地图上
    /// </summary>
    private const int MapMax = 2;
    /// <summary>
    /// Remembered so ClearMapJobs can unload this map's bundles by keyword after it is left.
    /// </summary>
    private string mMapFile = string.Empty;
    /// <summary>
    /// Queues MapMax × MapMax tile jobs through _addJob, so it must not run before Awake has bound
    /// the delegate. Example: mapFile "m1" queues 0_0, 0_1, 1_0 and 1_1.unity3d under MAINURL +
    /// "asset/map/m1/".
    /// </summary>
    public void LoadMapJobs(string mapFile)
    {
        mMapFile = mapFile;
        for (int i = 0; i < MapMax; i++)
        {
            for (int j = 0; j < MapMax; j++)
            {
                MapItemInfo mapInfo = new MapItemInfo(i, j, MapMax, mapFile);
                // The key has the form mapFile_i_j. It names the tile object built in MapLoaded
                // and ties the bundle to this map for unloading.
                mapInfo.mapManagerKey = mapFile + "_" + i + "_" + j;
                AssetInfo info = new AssetInfo(InterSource.StaticData.MAINURL + "asset/map/" + mapFile + "/" + i + "_" + j + ".unity3d", new AssetInfo.loadAssetBundleComplete(MapLoaded), mapInfo);
                // Tagging every tile job as MAP is what lets ClearMapJobs drop them as a group.
                info.tasktype = TaskType.MAP;
                _addJob(info);
            }
        }
    }

    /// <summary>
    /// The param is the MapItemInfo queued with this job, and the loaded asset is cast to
    /// Texture2D, so a tile bundle holding anything else throws InvalidCastException here.
    /// </summary>
    void MapLoaded(UnityEngine.Object prefab, object param)
    {
        MapItemInfo mapInfo = (MapItemInfo)param;
        GameObject go = new GameObject(mapInfo.mapManagerKey);
        // Tiles are parented under GameMsgReceive's otherPlayerParent, which is reached through
        // Global.mGameReceive, so that object must exist when a tile finishes loading.
        go.transform.parent = Global.mGameReceive.GetComponent<GameMsgReceive>().otherPlayerParent.transform;
        go.transform.localScale = Vector3.one;
        // Column i moves right and row j moves down (negative y). Example: tile 1_1 sits at
        // (TileWidth, -TileHeight).
        go.transform.localPosition = new Vector3(mapInfo.i * GameMap.TileWidth, -mapInfo.j * GameMap.TileHeight, 0);
        // The MeshRenderer is added before MapCube, so it is already present when the shader and
        // texture are set.
        go.AddComponent<MeshRenderer>();
        MapCube cube = go.AddComponent<MapCube>();
        cube.shader = Shader.Find("Unlit/Texture");
        cube.SetTexture((Texture2D)prefab);
    }

    //离开地图: 清掉 MAP 任务, 卸载该地图的包
    public void ClearMapJobs()
    {
        // Pending MAP jobs are cleared before unloading, so a tile still waiting in the queue is
        // not loaded after its map's bundles are released.
        _clearJob(TaskType.MAP);
        AssetManager.Instance().UnloadByTypeAndKeyword(TaskType.MAP, mMapFile);
    }

    void Start()
    {
        // These static paths feed the tile URLs, the email cache path and the XML download, so
        // those must run after Start.
        InterSource.StaticData.MAINURL = Global.serverRes;
        InterSource.StaticData.SavePath = Global.APP_Path;
        SkillParam.Init();
        Global.buttonsound = _button;
        Global.interfacesound = _interface;
        Global.mTabClickSound = mTabClickSound;
        DisplayMap.mPlantLoading = mPlantLoad;//采集进度条 (平时隐藏)
        itemTipPanel.InitItemTipPanel();
        SetDepth(Windows, GUILD, 0);
    }

    /// <summary>
    /// Fetches the enable-level XML from the resource server. On a download error it only logs, and
    /// mMedal_WingConfirm stays false.
    /// </summary>
    IEnumerator GetNetMedal_WingEnableLevel()
    {
        WWW www = new WWW(InterSource.StaticData.MAINURL + "data/xml/Medal_WingEnableLevel.xml");
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
        }
        else
        {
            // The response is decoded as UTF-8 over the full byte array.
            string content = Encoding.UTF8.GetString(www.bytes, 0, www.bytes.Length);
            // xml document
            XmlDocument xmlDoc = new XmlDocument();
            // Removes this exact BOM-prefixed UTF-8 declaration before parsing. A declaration
            // written any other way is left in place for LoadXml.
            xmlDoc.LoadXml(content.Replace("\uFEFF<?xml version=\"1.0\" encoding=\"UTF-8\"?>", string.Empty));
            // Iterates the children of the "Root" node found by Global.SelectNodeFromXmlDocument.
            XmlNodeList nodeList = (Global.SelectNodeFromXmlDocument(xmlDoc, "Root")).ChildNodes;
            foreach (XmlNode node in nodeList)
            {
                switch (node.Name)
                {
                }
            }
            
            // Reached only after a successful download and parse; if LoadXml throws on malformed
            // content, the coroutine ends before this line.
            mMedal_WingConfirm = true;
        }
    }
}
