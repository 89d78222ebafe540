/*
 * Bridges UI and network messages to the on-screen map: producers call interTogame to push
 * Msgparam objects onto a locked queue, and Update drains that queue each frame, dispatching on
 * msgType to the process* handlers, while uiTogame handles UI commands at once. The handlers read
 * ghost, item and status data from Global.mInterClient under locks on those collections, and
 * create, update, pool or remove DisplayObjectPlayer and DisplayObjectItem objects in
 * DisplayMap.mLayerMid. Newly visible ghosts are queued in MeetList and built one per frame by the
 * MapMeet coroutine, which Update restarts when it stops reporting. Removed objects go back to
 * pools parked under the "Poor" transform, and map entry also resets target state, pools and
 * background music. Status effects are mirrored into the Buff icon bar for the main character and
 * into colour flags on displayed objects.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using InterMsg;
using InterSource;

public class GameMsgReceive : MonoBehaviour
{
    public GameObject otherPlayerPrefab;
    /// <summary>
    /// Pending messages in arrival order, each a Msgparam. interTogame, DestroyedTheEnd and Update
    /// all lock on this object before touching it; Update peeks an entry, handles it outside the
    /// lock and dequeues it afterwards, so a producer can keep adding while a handler runs.
    /// </summary>
    private Queue queue = new Queue();
    /// <summary>
    /// IDs of ghosts waiting to be built, stored boxed. processMapMeetAddQueue appends an ID only
    /// if it is absent, MapMeet consumes the head one per frame, processMapDequeue drops an ID that
    /// leaves before it is built, and map entry and map exit clear the list. Contains and Remove
    /// compare boxed values with Equals, so an ID matches only when it arrives with the same
    /// numeric type it was stored with.
    /// </summary>
    public List<object> MeetList = new List<object>();

    /// <summary>
    /// Inactive other-player objects kept for reuse. InitObj fills it with 50 from
    /// otherPlayerPrefab, processMapBye returns non-main players to it, processMapMeet takes from
    /// index 0, and map exit trims it back to 50 by destroying the oldest entries.
    /// </summary>
    private List<GameObject> mObjectPoor = new List<GameObject>();
    public GameObject MapItemTK2D;
    /// <summary>
    /// Inactive dropped-item objects made from MapItemTK2D; processMapBye returns them,
    /// processMapMeet takes from index 0, and map exit trims the list to 50 in the same way as the
    /// player pool.
    /// </summary>
    private List<GameObject> mObjectItemPoor = new List<GameObject>();
    public GameObject otherPlayerParent;
    /// <summary>
    /// Prefab loaded once in Awake; it is used both to prefill mAttackEffectPoor and to instantiate
    /// an effect when that pool is empty.
    /// </summary>
    public static GameObject Res_AttackEffect;
    [HideInInspector]
    public static List<GameObject> mAttackEffectPoor = new List<GameObject>();
    public Camera GameCamera;
    [HideInInspector]
    public XmlDataParse _xmlDataParse;
    private string heroname = string.Empty;
    [HideInInspector]
    public UIMsgReceive mUIMsgRec;
    public GameObject mLoadText;
    public GameObject mMapResLoadText;
    /// <summary>
    /// Parent under which pooled and removed objects are parked. Awake finds it by the scene object
    /// name "Poor", so that object has to exist when this component wakes; otherwise reading
    /// .transform on the null result throws.
    /// </summary>
    public static Transform PoorTransform;
    public NetLoaderMaster netloaderM;
    public bool enterflag;
    private float MapMeet_time;
    private float MapMeet_time2;
    /// <summary>
    /// Heartbeat counter for the MapMeet coroutine: MapMeet adds one on each frame it runs, and
    /// Update checks and clears it every three seconds. If it is still zero at a check, the
    /// coroutine is treated as stopped and is restarted.
    /// </summary>
    private int MapMeetPing;
    /// <summary>
    /// Seconds since the last heartbeat check, summed from unscaled frame time so the check keeps
    /// its three-second period even when Time.timeScale is changed or set to zero.
    /// </summary>
    private float MapMeetPingTime;
    /// <summary>
    /// ID and name of the player that carries the shared title. processPlayerTitle sets the name,
    /// SetPlayerTitle sets the ID, and processMapMeet attaches the title when a human with this
    /// name appears.
    /// </summary>
    public static uint ZhanShenID = 0;
    public static string ZhanShenName = string.Empty;
    /// <summary>
    /// The one title object moved between players. It is destroyed on map change and when its
    /// holder is not displayed; Unity's overloaded == then reports the destroyed object as null, so
    /// SetPlayerTitle creates a fresh one on the next call.
    /// </summary>
    public static GameObject ZhanShenTitle;
    public BuffController Buff;
    /// <summary>
    /// World units per screen pixel. Start sets it to 1 / Screen.height and applies it as this
    /// object's scale, so content laid out in pixels spans one world unit of screen height. With a
    /// 720-pixel screen it is about 0.00139, and a child placed at local y = 720 ends up one world
    /// unit up.
    /// </summary>
    public static float GameScale;
    public SkillSound _SkillSound;
    public mHeroSound _mHeroSound;
    public AttackSound _AttackSound;
    public LevelUpHDTSSound _LevelUpHDTSSound;
    public DengLuSound _DengLuSound;
    public TenLoopSound _TenLoopSound;
    public NpcMap mNpcMap;
    public GameObject LittlePlayer;
    /// <summary>
    /// Loading percentage; Update forces it back to 0 on every frame in which enterflag is false.
    /// </summary>
    public int mLoadPer;
    public tk2dSpriteCollectionData GameItem;
    public GameObject Res_VIPEffectRing;
    public GameObject Res_Paralysis;
    public GameObject Res_DieEffect;
    public UIPanel mLoadingBarPanel;
    public HookController _hookController;
    [HideInInspector]
    public GameObject Crit;
    /// <summary>
    /// Login controller found by the scene object name "Login" in Start; map entry uses it to hide
    /// the static login background.
    /// </summary>
    private LoginController _Login;
    public bool TalkToNpc;
    /// <summary>
    /// True when the hotkey bar was open at the moment the main character died. processDie sets it
    /// only when it closes an open bar, and processRelive reopens the bar only while it is set, so
    /// a bar the player had closed before dying stays closed after relive.
    /// </summary>
    private bool HotKeyStateRelive = false;
    private static Dictionary<string, int> sh;

    /// <summary>
    /// NPC the main character is walking to or talking with. TalkToNpc, LastFindNpcName and
    /// LastFindNpcID are set together when a path ends at an NPC or when that NPC appears later;
    /// Update keeps the NPC as AttackTarget while the talk lasts, and NpcTalkOver clears all four.
    /// </summary>
    public DisplayPixesObject mTalkNpc;
    public uint LastFindNpcID;
    public string LastFindNpcName = string.Empty;

    /// <summary>
    /// Cleared by StartMountTimer and set again by MountTimer 5.5 seconds later.
    /// </summary>
    public bool mCanMount = true;
    /// <summary>
    /// Awake runs before any Start, so this publishes the GameObject through Global.mGameReceive
    /// and subscribes processEnterOK to InterSourceEvent.ENTERGAMEOK before other components can
    /// raise that event. It also caches the XmlDataParse on the same GameObject, the pool parent
    /// and the attack-effect prefab that the static pool methods rely on.
    /// </summary>
    void Awake()
    {
        Global.mGameReceive = gameObject;
        _xmlDataParse = this.GetComponent<XmlDataParse>();
        InterSourceEvent.ENTERGAMEOK += new Action<object>(processEnterOK);
        PoorTransform = GameObject.Find("Poor").transform;
        Res_AttackEffect = (GameObject)Resources.Load("GameController/Player/AttactEffect", typeof(GameObject));
    }
    /// <summary>
    /// Computes the pixel scale from the current screen height and copies the screen size and item
    /// sprite collection into DisplayMap's static fields. MapMeet is started by its string name
    /// because Update stops and restarts it by name, and in Unity StopCoroutine with a string only
    /// stops coroutines that were started with the same string.
    /// </summary>
    void Start()
    {
        _Login = GameObject.Find("Login").GetComponent<LoginController>();
        GameScale = 1f / Screen.height;
        transform.localScale = new Vector3(GameScale, GameScale, GameScale);
        DisplayMap.mHeight = Screen.height;
        DisplayMap.mWidth = Screen.width;
        DisplayMap.GameItem = this.GameItem;
        StartCoroutine("MapMeet");
    }
    /// <summary>
    /// 地图物品资源创建池
    /// </summary>
    private void InitObjBegin()
    {
        if (mObjectPoor.Count == 0 || mAttackEffectPoor.Count == 0)
        {
            StartCoroutine(InitObj());
        }
    }
    /// <summary>
    /// Returns an effect object to the shared pool: it is reparented under PoorTransform and its
    /// DisplayEffectMapFly is reset with Init before the object is added, so every pooled object
    /// must carry that component.
    /// </summary>
    public static void AttackEffetAddPoor(GameObject obj)
    {
        obj.transform.parent = PoorTransform;
        obj.GetComponent<DisplayEffectMapFly>().Init();
        mAttackEffectPoor.Add(obj);
    }
    /// <summary>
    /// Hands out an attack effect, newest pooled one first. A reused object is added to
    /// DisplayMap.mLayerEffect only when its DisplayEffectMapFly is not already listed, which keeps
    /// one list entry per object across many reuse cycles; a newly instantiated one is added
    /// directly. The caller holds the object until it passes it back to AttackEffetAddPoor.
    /// </summary>
    public static GameObject AttackEffectGetPoor()
    {
        GameObject obj;
        if (mAttackEffectPoor.Count > 0)
        {
            obj = mAttackEffectPoor[mAttackEffectPoor.Count - 1];
            if (!DisplayMap.mLayerEffect.Contains(obj.GetComponent<DisplayEffectMapFly>()))
            {
                DisplayMap.mLayerEffect.Add(obj.GetComponent<DisplayEffectMapFly>());
            }
            obj.SetActive(true);
            mAttackEffectPoor.RemoveAt(mAttackEffectPoor.Count - 1);

        }
        else
        {
            obj = GameObject.Instantiate(Res_AttackEffect) as GameObject;
            DisplayMap.mLayerEffect.Add(obj.GetComponent<DisplayEffectMapFly>());
        }
        return obj;
    }
    /// <summary>
    /// Spreads instantiation over frames: each yield of a plain value such as false makes Unity
    /// resume the coroutine on the next frame, so filling an empty player pool takes 50 frames and
    /// an empty effect pool 20 more, instead of one long stall. New objects are parked inactive
    /// under PoorTransform.
    /// </summary>
    IEnumerator InitObj()
    {
        GameObject obj = null;
        if (mObjectPoor.Count == 0)
        {
            for (int i = 0; i < 50; i++)
            {
                obj = GameObject.Instantiate(otherPlayerPrefab) as GameObject;
                obj.transform.parent = PoorTransform;
                obj.SetActive(false);
                mObjectPoor.Add(obj);
                yield return false;
            }
        }
        if (mAttackEffectPoor.Count == 0)
        {
            for (int i = 0; i < 20; i++)
            {
                obj = GameObject.Instantiate(Res_AttackEffect) as GameObject;
                obj.transform.parent = PoorTransform;
                obj.SetActive(false);
                mAttackEffectPoor.Add(obj);
                yield return false;
            }
        }
    }
    /// <summary>
    /// Drops the references to the loading texts and bar panel without destroying the objects;
    /// Update checks mLoadingBarPanel for null, so the bar stops scrolling after this call.
    /// </summary>
    public void DestroyLoadingBar()
    {
        mLoadText = null;
        mMapResLoadText = null;
        mLoadingBarPanel = null;
    }
    /// <summary>
    /// Discards every pending message under the queue lock and forgets the net loader. uiTogame
    /// calls it before building a new NetLoaderMaster on login, so messages left from an earlier
    /// session are not handled against the new one.
    /// </summary>
    public void DestroyedTheEnd()
    {
        lock (queue)
        {
            queue.Clear();
        }
        netloaderM = null;
    }
    /// <summary>
    /// Handler for InterSourceEvent.ENTERGAMEOK. It copies the map-connection and safe-area VDD
    /// data from netloaderM into DisplayMap, so netloaderM must already exist from the UI_REG login
    /// step. The game-table notice is pushed through interTogame instead of being handled here,
    /// which puts it into the same frame-by-frame queue as network messages; clearing enterflag
    /// then stops the loading-bar scroll, and DestroyLoadingBar releases the bar references.
    /// </summary>
    public void processEnterOK(object param)
    {
        DisplayMap.mMapconnVDD = netloaderM.mMapconnVDD;
        DisplayMap.mSafeareaVDD = netloaderM.mSafeareaVDD;
        Msgparam item = new Msgparam();
        item.msgType = (int)UIMsgDef.UI_GAMETABLE;
        item.param = param;
        interTogame(item);
        enterflag = false;
        DestroyLoadingBar();
    }
    // 传过来的消息处理
    public void uiTogame(object obj)
    {
        Msgparam param = (Msgparam)obj;
        switch (param.msgType)
        {
            //登录游戏
            case (int)UIMsgDef.UI_REG:
                // The hero name is kept so the CMD_REG_USER network reply can pass it to
                // EnterGame. Before a new NetLoaderMaster is built, pending messages are cleared
                // and unused assets and garbage are released; setting enterflag starts the
                // loading-bar scroll in Update.
                heroname = param.param.ToString();
                DestroyedTheEnd();
                Resources.UnloadUnusedAssets();
                GC.Collect();
                netloaderM = new NetLoaderMaster();
                netloaderM.TheInit(string.Empty, "1.0", "192.168.1.1");
                enterflag = true;
                break;
            //优雅的攻击
            case (int)UIMsgDef.UI_ATTACK:
                attack(param.param);
                break;
            //优雅的死亡
            case (int)UIMsgDef.UI_DIE:
                die(param.msgDirection);
                break;
            //优雅的静止
            case (int)UIMsgDef.UI_IDLE:
                idle((DisplayGameObjectMain)param.param, param.msgDirection);
                break;
            //优雅的魔法
            case (int)UIMsgDef.UI_MAGIC:
                magic(param.msgDirection);
                break;
            //优雅的跑
            case (int)UIMsgDef.UI_RUN:
                run(param.msgDirection);
                break;
            //优雅的走
            case (int)UIMsgDef.UI_WALK:
                walk(param.msgDirection);
                break;
            //优雅的退出切换账号
            case (int)UIMsgDef.UI_GAME_LOGIN_AGAIN:
                break;
            //优雅的退出
            case (int)UIMsgDef.UI_GAME_LOGOUT:
                break;
            case (int)UIMsgDef.UI_GAME_PLAY_EFFECT:
                // Effects requested by the UI take the same handler as CMD_MOTION_PLAY_EFFECT from
                // the network, but run immediately instead of waiting for the next Update pass.
                processPlay_Effect(param.param);
                break;
        }
    }
    private void gameTogame(object obj) 
    {
    }
    // 传过来的与网络相关的消息处理
    public void interTogame(object obj)
    {
        lock (queue)
        {
            queue.Enqueue(obj);
        }
    }
    /// <summary>
    /// Destroys every child of otherPlayerParent, which holds the displayed players and items.
    /// Unity's Destroy takes effect at the end of the frame, so childCount and GetChild(i) stay
    /// stable while the loop walks the children. Pooled objects are parked under PoorTransform and
    /// are not touched.
    /// </summary>
    public void CleanPlayerItem()
    {
        for (int i = 0; i < otherPlayerParent.transform.childCount; i++)
        {
            GameObject.Destroy(otherPlayerParent.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Runs once per frame in three steps: the MapMeet watchdog, NPC-talk and loading-bar upkeep,
    /// then a complete drain of the message queue.
    /// </summary>
    void Update()
    {
        MapMeetPingTime += Time.unscaledDeltaTime;
        // Every three unscaled seconds the heartbeat is checked: if MapMeet counted at least one
        // frame the counter is just cleared, otherwise the coroutine is restarted. An exception
        // thrown inside a Unity coroutine ends it, and the restart lets waiting ghosts still be
        // built afterwards. At 60 frames per second a running coroutine reports about 180 beats
        // per check.
        if (MapMeetPingTime >= 3)
        {
            MapMeetPingTime = 0;
            if (MapMeetPing > 0)
            {
                MapMeetPing = 0;
            }
            else
            {
                StopCoroutine("MapMeet");
                StartCoroutine("MapMeet");
            }
        }

        // While talking to an NPC, the talk ends only when both the last find-target name and the
        // last find-target ID differ from the remembered NPC; if either still matches, the NPC is
        // set again as the main player's AttackTarget on each frame.
        if (TalkToNpc)
        {
            if (DisplayMap.mLastFindTargetName != LastFindNpcName && DisplayMap.mLastFindTargetID != LastFindNpcID)
            {
                if (DisplayMap.mTarget != null && DisplayMap.mTarget.AttackTarget != null)
                {
                    DisplayMap.mTarget.AttackTarget = null;
                }
                NpcTalkOver();
            }
            else
            {
                if (mTalkNpc != null)
                {
                    DisplayMap.mTarget.AttackTarget = mTalkNpc;
                }
            }
        }
        if(enterflag)
        {
            // While entering the game, the bar panel's clip range is pushed right by 20 units per
            // frame until its x is no longer negative. From x = -300 it takes 15 frames to reach
            // 0; from -310 the sixteenth step ends at 10.
            if (mLoadingBarPanel != null)
            {
                if (mLoadingBarPanel.clipRange.x < 0)
                {
                    mLoadingBarPanel.clipRange += new Vector4(20f, 0f, 0f, 0f);
                }
            }
        }
        else
        {
            mLoadPer = 0;
        }
        // Drains the queue completely within this frame. Each message is peeked under the lock but
        // handled outside it, and removed only after its handler returns; max is refreshed from
        // the count after each removal, so messages added during the pass are handled in the same
        // frame. The early break covers an empty queue, since the do body runs at least once.
        int max = 0;
        lock (queue)
        {
            max = queue.Count;
        }
        do
        {
            Msgparam param;
            lock (queue)
            {
                if (queue.Count == 0) break;
                param = (Msgparam)queue.Peek();
            }

            switch (param.msgType)
            {
                //登录游戏选择英雄
                case (int)_NET_UI_CMD.CMD_REG_USER:

                    // Reply to the hero-selection request; the hero name comes from the UI_REG
                    // command stored earlier in heroname.
                    Global.mInterClient.EnterGame(heroname);
                    break;
                case (int)_NET_UI_CMD.CMD_REG_USER_CLOSE:
                    // Login finished: the in-game HUD parts are initialised, skill definitions and
                    // function notices start loading, and the joystick side is chosen. A stored
                    // nonzero isLeftDir sends false to ChangJoystaic; a missing key or 0 sends
                    // true.
                    mUIMsgRec._DisplayGround.EXP.ExpUpdate();
                    mUIMsgRec._DisplayGround.EXP.HP_MP_Update();
                    mUIMsgRec._LoginController.InGame();
                    mUIMsgRec._DisplayGround._LeftTopController.start();
                    mUIMsgRec.Rotary.Init();
                    mUIMsgRec.GetMountData();
                    mUIMsgRec.mShortcutBar.Init();
                    mUIMsgRec.littleMap.Init();
                    new SkillDefLoader().BeginLoadSkillJson(this, null);//技能定义: 转盘释放技能前检查魔法值
                    FunPreNotice.Initialze();
                    if (PlayerPrefs.HasKey("isLeftDir") && PlayerPrefs.GetInt("isLeftDir") != 0)
                    {
                        mUIMsgRec._GamePanelController.SendMessage("ChangJoystaic", false);
                    }
                    else
                    {
                        mUIMsgRec._GamePanelController.SendMessage("ChangJoystaic", true);
                    }

                    break;

                //进入地图
                case (int)_NET_UI_CMD.CMD_ENTERMAP:
                    // Map entry. Each entry requests VIP info, clears the hook-point, one-attack
                    // and task-fetch flags, and stops a collecting animation that is showing. A
                    // saved one-skill value of 100 is reset to 0 for every job except
                    // ZHANSHI_INDEX, the same rule processDie applies after a kill.
                    Global.mInterClient.GetVipinfo(Global.mInterClient.mMainCharacter.mVip);
                    DisplayMap.mIsOutHookPoint = false;
                    InterMap entermap = (InterMap)param.param;
                    DisplayMap.mOneAttack = false;
                    if (DisplayMap.mOneSkill == 100 && Global.mInterClient.mMainCharacter.mJob != Job.ZHANSHI_INDEX)
                        DisplayMap.mOneSkill = 0;

                    XmlDataParse.mIsGetTask = false;
                    //停止播放采集动画
                    if (DisplayMap.mPlantLoading != null && DisplayMap.mPlantLoading.mShowLoading)
                        DisplayMap.mPlantLoading.StopLoading();
                    // initflag marks that a map is already shown, so this branch is a change of
                    // map: the old main player object, the title, the meet list, map data and
                    // every displayed object are torn down before the new map loads. On the first
                    // entry the login time is stamped in UTC ticks instead, SkillSlave is started
                    // and mail is opened.
                    if (DisplayMap.initflag)
                    {
                        // On the map matched here by name, flight to the fight is switched on and
                        // any NPC talk ends. When mTmzcState equals the given event string and
                        // fewer than 6 bag slots are free, the player is warned: 0 or fewer shows
                        // a full-bag alert, and with 3 free the message quotes 3.
                        if (Global.mInterClient.mMap.mName == "屠魔战场")
                        {
                            NpcTalkOver();
                            DisplayMap.mFlyToFight = true;
                            int Space = BagNullPos();
                            if (DisplayMap.mTmzcState == "event:talk_jinru9" && Space < 6)
                            {
                                if (Space <= 0)
                                {
                                    Global.Alert("背包已满，请及时清理！");
                                }
                                else
                                {
                                    Global.Alert("背包空格数量仅剩" + BagNullPos().ToString() + "，请及时清理！");
                                }
                            }
                        }
                        mUIMsgRec.littleMap.CancelTips();
                        // Tells the UI that HP and MP changed, passing false as the argument,
                        // through SendMessage on the global UI receiver.
                        Msgparam item = new Msgparam();
                        item.msgType = (int)UIMsgDef.UI_MSG_HP_MP_CHANGED;
                        item.param = false;
                        Global.mUIReceive.SendMessage("uiToui", item);
                        DisplayMap.ChangeMapLoading = true;
                        DisplayMap.mAutoFightState = 0;
                        if (ZhanShenTitle != null)
                        {
                            Destroy(ZhanShenTitle);
                            ZhanShenTitle = null;
                        }
                        // The old main player object is torn down and destroyed; StopMove is
                        // skipped while a cross-map auto path is in progress. The sound
                        // assignments after DisplayMap.entermap read DisplayMap.mTarget again, so
                        // entermap has to leave a new main player there.
                        if (DisplayMap.mTarget != null)
                        {
                            if (!DisplayMap.mIsCrossAuto)
                            {
                                DisplayMap.mTarget.StopMove();
                            }
                            DisplayMap.mTarget.DestroyTheEnd(true);
                            Destroy(DisplayMap.mTarget.gameObject);
                        }
                        DisplayMap.mIsStopDoingSth = true;
                        DisplayMap.mIsPickUpItem = 0;
                        MeetList.Clear();
                        DisplayMap.CleanData(true);
                        CleanPlayerItem();
                        _xmlDataParse.ClearTargetSelect(false);
                    }
                    else
                    {
                        DisplayMap.mIsDoingTask = false;
                        UIMsgReceive.LoginTime = DateTime.Now.ToUniversalTime().Ticks;
                        StartCoroutine(SkillSlave());
                        Global.mInterClient.OpenMail();
                    }
                    // From here both first entry and map change continue: the loading flag is
                    // dropped, pending chat item links are cleared, and the static login
                    // background is hidden if it is still shown.
                    enterflag = false;
                    mUIMsgRec._ChatMessage.ItemList.Clear();
                    ChatMessage.isChangItem = false;
                    if (_Login.mBg != null && _Login.mBg.activeSelf)
                    {
                        _Login.HideStaticBG();
                    }
                    // Builds the new map from the map file, mask type and weather in the InterMap
                    // payload, with the main character's current logical position from the client.
                    DisplayMap.entermap(entermap.mMapFile, entermap.mMaskType, entermap.mWeather, netloaderM, Global.mInterClient.mMainCharacter.mX, Global.mInterClient.mMainCharacter.mY);
                    // Map IDs are tested with Contains, so these checks match any ID that includes
                    // the letters, not just an exact ID. A queued task fetch runs once and clears
                    // AutoHGHYTask; maps containing "hghy" switch auto-fight to state 2 and start
                    // a target search, while on other maps auto-fight is reset unless a task is
                    // being done or pursued.
                    if (entermap.mMap_ID.Contains("tc") && mUIMsgRec.AutoHGHYTask)
                    {
                        _xmlDataParse.StartToGetTask();
                        mUIMsgRec.AutoHGHYTask = false;
                    }
                    if (entermap.mMap_ID.Contains("hghy"))
                    {
                        mUIMsgRec.littleMap.StartCheckMap = true;
                        DisplayMap.mAutoFightState = 2;
                        DisplayMap.mStartFindTarget = true;
                    }
                    else
                    {
                        if (!DisplayMap.mIsDoTask && !DisplayMap.mIsDoingTask)
                        {
                            DisplayMap.mAutoFightState = 0;
                            DisplayMap.mStartFindTarget = false;
                        }
                    }

                    // Refreshes the HP/MP bars, stops any NPC voice line and flags login music for
                    // the UI before the background music for this map is chosen.
                    mUIMsgRec._DisplayGround.EXP.HP_MP_Update();
                    _xmlDataParse.mNpcTalkSound.GetComponent<AudioSource>().Stop();
                    mUIMsgRec.DengLuMusicUp = true;
                    // Background music: the substring tests run in order and the first match wins,
                    // then the remaining maps are matched exactly in the switch. Each clip is
                    // loaded from Resources only while its cached field is null, set on the
                    // TenLoopSound AudioSource and played through WaitPlayTenLoopSound, which may
                    // defer playback while the loading panel is visible.
                    if (Global.mInterClient.mMap.mMap_ID.Contains("xhc"))
                    {
                        if (_TenLoopSound._10302 == null)
                        {
                            _TenLoopSound._10302 = Resources.Load("Audio/8102", typeof(AudioClip)) as AudioClip;
                        }
                        _TenLoopSound.GetComponent<AudioSource>().clip = _TenLoopSound._10302;
                        WaitPlayTenLoopSound();

                    }
                    else if (Global.mInterClient.mMap.mMap_ID.Contains("bosstz") || Global.mInterClient.mMap.mMap_ID.Contains("fb3"))
                    {

                        if (_TenLoopSound._10305 == null)
                        {
                            _TenLoopSound._10305 = Resources.Load("Audio/10305", typeof(AudioClip)) as AudioClip;
                        }
                        _TenLoopSound.GetComponent<AudioSource>().clip = _TenLoopSound._10305;
                        WaitPlayTenLoopSound();
                    }
                    else if (Global.mInterClient.mMap.mMap_ID.Contains("wgfd"))
                    {
                        if (_TenLoopSound._10306 == null)
                        {
                            _TenLoopSound._10306 = Resources.Load("Audio/10306", typeof(AudioClip)) as AudioClip;
                        }
                        _TenLoopSound.GetComponent<AudioSource>().clip = _TenLoopSound._10306;

                        WaitPlayTenLoopSound();
                    }
                    else if (Global.mInterClient.mMap.mMap_ID.Contains("fuben"))
                    {
                        if (_TenLoopSound._10307 == null)
                        {
                            _TenLoopSound._10307 = Resources.Load("Audio/10307", typeof(AudioClip)) as AudioClip;
                        }
                        _TenLoopSound.GetComponent<AudioSource>().clip = _TenLoopSound._10307;

                        WaitPlayTenLoopSound();
                    }
                    else if (Global.mInterClient.mMap.mMap_ID.Contains("pk"))
                    {
                        if (_TenLoopSound._10308 == null)
                        {
                            _TenLoopSound._10308 = Resources.Load("Audio/10308", typeof(AudioClip)) as AudioClip;
                        }
                        _TenLoopSound.GetComponent<AudioSource>().clip = _TenLoopSound._10308;
                        WaitPlayTenLoopSound();
                    }
                    else
                    {
                        switch (Global.mInterClient.mMap.mMap_ID)
                        {
                            case "bianjingxd":
                                // These two cases stop the source before swapping its clip; the
                                // other branches swap the clip on the source directly.
                                if (_TenLoopSound.GetComponent<AudioSource>().isPlaying)
                                {
                                    _TenLoopSound.GetComponent<AudioSource>().Stop();
                                }
                                if (_TenLoopSound._8102 == null)
                                {
                                    _TenLoopSound._8102 = Resources.Load("Audio/8102", typeof(AudioClip)) as AudioClip;
                                }
                                _TenLoopSound.GetComponent<AudioSource>().clip = _TenLoopSound._8102;
                                WaitPlayTenLoopSound();
                                break;
                            case "sc":
                                if (_TenLoopSound.GetComponent<AudioSource>().isPlaying)
                                {
                                    _TenLoopSound.GetComponent<AudioSource>().Stop();
                                }
                                if (_TenLoopSound._8901 == null)
                                {
                                    _TenLoopSound._8901 = Resources.Load("Audio/8901", typeof(AudioClip)) as AudioClip;
                                }
                                _TenLoopSound.GetComponent<AudioSource>().clip = _TenLoopSound._8901;
                                WaitPlayTenLoopSound();
                                break;
                            case "tc":
                                if (_TenLoopSound._10301 == null)
                                {
                                    _TenLoopSound._10301 = Resources.Load("Audio/10301", typeof(AudioClip)) as AudioClip;
                                }
                                _TenLoopSound.GetComponent<AudioSource>().clip = _TenLoopSound._10301;
                                WaitPlayTenLoopSound();
                                break;
                            case "fb4":
                            case "schg":
                                // fb4 and schg share one clip, except that schg stays silent while
                                // mWarState is 0.
                                if (Global.mInterClient.mMap.mMap_ID == "schg" && Global.mInterClient.mWarState == 0)
                                {
                                    _TenLoopSound.GetComponent<AudioSource>().Stop();
                                }
                                else
                                {
                                    if (_TenLoopSound._10303 == null)
                                    {
                                        _TenLoopSound._10303 = Resources.Load("Audio/10303", typeof(AudioClip)) as AudioClip;
                                    }
                                    _TenLoopSound.GetComponent<AudioSource>().clip = _TenLoopSound._10303;
                                    WaitPlayTenLoopSound();

                                }

                                break;
                            case "bqwc":
                                if (_TenLoopSound._10304 == null)
                                {
                                    _TenLoopSound._10304 = Resources.Load("Audio/10304", typeof(AudioClip)) as AudioClip;
                                }
                                _TenLoopSound.GetComponent<AudioSource>().clip = _TenLoopSound._10304;

                                WaitPlayTenLoopSound();
                                break;
                            default:
                                // Maps without music stop playback and drop every cached clip, so
                                // the UnloadUnusedAssets call in PlayTenLoopSound can free them;
                                // the next map with music loads its clip again.
                                _TenLoopSound.GetComponent<AudioSource>().Stop();
                                _TenLoopSound.GetComponent<AudioSource>().clip = null;
                                _TenLoopSound._8102 = null;
                                _TenLoopSound._8901 = null;
                                _TenLoopSound._10301 = null;
                                _TenLoopSound._10302 = null;
                                _TenLoopSound._10303 = null;
                                _TenLoopSound._10304 = null;
                                _TenLoopSound._10305 = null;
                                _TenLoopSound._10306 = null;
                                _TenLoopSound._10307 = null;
                                _TenLoopSound._10308 = null;
                                WaitPlayTenLoopSound();
                                break;
                        }
                    }


                    // The new main player gets the shared sound components, and its buff icons and
                    // status colours are rebuilt from its ghost's status list.
                    DisplayMap.mTarget._SkillSound = _SkillSound;
                    DisplayMap.mTarget._mHeroSound = _mHeroSound;
                    DisplayMap.mTarget._AttackSound = _AttackSound;
                    processPlayer_Buff(DisplayMap.mTarget.mParam);
                    break;
                //遇见怪，添加可见物体
                case (int)_NET_UI_CMD.CMD_MOTION_MAP_MEET_ADD_QUEUE:

                    // Only records the ghost's ID; MapMeet builds the display object on a later
                    // frame.
                    processMapMeetAddQueue(param.param);
                    break;
                //地图连接
                case (int)_NET_UI_CMD.CMD_MAP_CONNECT:
                    processMapConn(param.param);
                    break;
                //地图安全地区
                case (int)_NET_UI_CMD.CMD_MAP_SAFE_AREA:
                    processMapSafearea(param.param);
                    break;
                //请求其他玩家的信息列队
                case (int)_NET_UI_CMD.CMD_MOTION_MAP_MEET_DEQUEUE:
                    // param is the ghost ID; it is dropped from MeetList if its object was not
                    // built yet, otherwise the displayed object is removed.
                    processMapDequeue(param.param);
                    break;
                case (int)_NET_UI_CMD.CMD_MAP_EXIT:
                    // Leaving a map: map-job markers, the loading indicator and item tips are
                    // closed, and each map-bound panel that exists is destroyed with its reference
                    // cleared and its open flag reset, so the UI can open it again on the next
                    // map. Tip panels recorded in TipsNum are closed and the list is emptied.
                    mUIMsgRec.ClearMapJobs();
                    mUIMsgRec.JiaZai.SetActive(false);
                    mUIMsgRec.itemTipPanel.CloseTip();
                    if (mUIMsgRec.fuliPanel != null)
                    {
                        Destroy(mUIMsgRec.fuliPanel);
                        mUIMsgRec.fuliPanel = null;
                        mUIMsgRec.fuliFlag = false;
                    }
                    if (mUIMsgRec.fbcounttimePanel != null)
                    {
                        FBCOUNTTIME FBCOUNT = mUIMsgRec.fbcounttimePanel.GetComponent<FBCOUNTTIME>();
                        if (FBCOUNT.TimeAnchor != null)
                        {
                            Destroy(FBCOUNT.TimeAnchor);
                        }
                        Destroy(mUIMsgRec.fbcounttimePanel);
                        mUIMsgRec.fbcounttimePanel = null;
                        mUIMsgRec.fbcountopenFlag = false;
                    }
                    if (mUIMsgRec.pkcounttimePanel != null)
                    {
                        Destroy(mUIMsgRec.pkcounttimePanel);
                        mUIMsgRec.pkcounttimePanel = null;
                        mUIMsgRec.pkcountopenFlag = false;
                    }
                    if (mUIMsgRec.zyzPanel != null)
                    {
                        Destroy(mUIMsgRec.zyzPanel);
                        mUIMsgRec.zyzPanel = null;
                        mUIMsgRec.zyzopenFlag = false;
                    }
                    if (mUIMsgRec.teaminvitePanel != null)
                    {
                        Destroy(mUIMsgRec.teaminvitePanel);
                        mUIMsgRec.teaminvitePanel = null;
                        mUIMsgRec.TeamInviteopenFlag = false;
                    }
                    if (mUIMsgRec.teamreqPanel != null)
                    {
                        Destroy(mUIMsgRec.teamreqPanel);
                        mUIMsgRec.teamreqPanel = null;
                        mUIMsgRec.TeamReqopenFlag = false;
                    }
                    foreach (int index in mUIMsgRec.TipsNum)
                    {
                        mUIMsgRec.ClosePanel(index, true);
                    }
                    mUIMsgRec.TipsNum.Clear();
                    MeetList.Clear();
                    mUIMsgRec.GameCameraEffect.Out = true;
                    // Keeps at most 50 pooled objects. The surplus is taken from the front, oldest
                    // first, walking indices downward so each RemoveAt leaves the indices still to
                    // visit unchanged. With 63 pooled, count is 13 and indices 12 down to 0 are
                    // destroyed, leaving the 50 returned most recently.
                    if (mObjectPoor.Count > 50)
                    {
                        int count = mObjectPoor.Count - 50;
                        for (int i = count - 1; i >= 0; i--)
                        {
                            Destroy(mObjectPoor[i]);
                            mObjectPoor.RemoveAt(i);
                        }
                    }
                    if (mObjectItemPoor.Count > 50)
                    {
                        int count = mObjectItemPoor.Count - 50;
                        for (int i = count - 1; i >= 0; i--)
                        {
                            Destroy(mObjectItemPoor[i]);
                            mObjectItemPoor.RemoveAt(i);
                        }
                    }
                    mUIMsgRec.DestroyGuildTipsPanel();
                    mUIMsgRec.PanelOut(true);
                    break;
                case (int)_NET_UI_CMD.CMD_MOTION_RELIVE_RES:
                    processRelive(param.param);
                    break;
                case (int)_NET_UI_CMD.CMD_MOTION_ATTACK_MODE_RES:
                    processAttackModeRes(param.param);
                    break;
                case (int)_NET_UI_CMD.CMD_MOTION_IDLE_RES:
                    // Idle, run and walk replies share one payload: a dictionary with int newx,
                    // newy, dir and uint srcid, and the unboxing casts need exactly those types.
                    // The object is moved with walk in all three cases, and mWalkThrow follows the
                    // IsInSafeArea test at the destination cell.
                    if (DisplayMap.mLayerMid == null) break;
                    Dictionary<object, object> idleMsg = param.param as Dictionary<object, object>;
                    if (idleMsg != null)
                    {
                        int newx = (int)idleMsg["newx"], newy = (int)idleMsg["newy"], dir = (int)idleMsg["dir"];
                        uint srcid = (uint)idleMsg["srcid"];
                        DisplayObjectPlayer player = DisplayMap.mLayerMid.find_object(srcid) as DisplayObjectPlayer;
                        if (player != null && Global.mInterClient != null && Global.mInterClient.mMap != null)
                        {
                            if (Global.mInterClient.mMap.IsInSafeArea(newx, newy))
                                player.mWalkThrow = true;
                            else
                                player.mWalkThrow = false;
                            player.walk(dir, newx, newy);
                        }
                    }
                    break;
                case (int)_NET_UI_CMD.CMD_MOTION_RUN_RES:
                    if (DisplayMap.mLayerMid == null) break;
                    Dictionary<object, object> runMsg = param.param as Dictionary<object, object>;
                    if (runMsg != null)
                    {
                        int newx = (int)runMsg["newx"], newy = (int)runMsg["newy"], dir = (int)runMsg["dir"];
                        uint srcid = (uint)runMsg["srcid"];
                        DisplayObjectPlayer player = DisplayMap.mLayerMid.find_object(srcid) as DisplayObjectPlayer;
                        if (player != null && Global.mInterClient != null && Global.mInterClient.mMap != null)
                        {
                            if (Global.mInterClient.mMap.IsInSafeArea(newx, newy))
                                player.mWalkThrow = true;
                            else
                                player.mWalkThrow = false;
                            player.walk(dir, newx, newy);
                        }
                    }
                    break;
                //死亡
                case (int)_NET_UI_CMD.CMD_MOTION_DIE_RES:
                    processDie(param.param);
                    break;
                case (int)_NET_UI_CMD.CMD_MOTION_USE_SKILL_RES:
                    processUseSkill(param.param);
                    break;
                case (int)_NET_UI_CMD.CMD_MOTION_KILLING_RES:
                    processRseSkill(param.param);
                    break;
                case (int)_NET_UI_CMD.CMD_MOTION_TURN_RES:
                    processTurn(param.param);
                    break;
                case (int)_NET_UI_CMD.CMD_PROCESS_ATTACK_RES:
                    ProcessInjury(param.param);
                    break;
                case (int)_NET_UI_CMD.CMD_MOTION_PLAY_EFFECT:
                    processPlay_Effect(param.param);
                    break;
                case (int)_NET_UI_CMD.CMD_MOTION_USE_SKILL_EX_RES:
                    processUseSkill_Ex(param.param);
                    break;
                case (int)_NET_UI_CMD.CMD_MOTION_PK_STATE_EFFECT:
                    processPKstate_Effect(param.param);
                    break;
                case (int)_NET_UI_CMD.CMD_MOTION_WALK_RES:
                    if (DisplayMap.mLayerMid == null) break;
                    Dictionary<object, object> walkMsg = param.param as Dictionary<object, object>;
                    if (walkMsg != null)
                    {
                        int newx = (int)walkMsg["newx"], newy = (int)walkMsg["newy"], dir = (int)walkMsg["dir"];
                        uint srcid = (uint)walkMsg["srcid"];
                        DisplayObjectPlayer player = DisplayMap.mLayerMid.find_object(srcid) as DisplayObjectPlayer;
                        if (player != null)
                        {
                            if (Global.mInterClient.mMap.IsInSafeArea(newx, newy))
                                player.mWalkThrow = true;
                            else
                                player.mWalkThrow = false;
                            player.walk(dir, newx, newy);
                        }

                    }
                    break;
                case (int)_NET_UI_CMD.CMD_MOTION_CHANGE:
                    processResRun(param.param);
                    break;
                case (int)_NET_UI_CMD.CMD_MOTION_PLAYER_CHANGE:
                    processPlayerChange(param.param);
                    break;
                case (int)_NET_UI_CMD.CMD_MSG_ITEM_TALK:
                    processItemTalk(param.param);
                    break;
                case (int)_NET_UI_CMD.CMD_PROCESS_PLAYER_BUFF_CHANGE:
                    processPlayer_BuffChange(param.param);
                    break;
                case (int)_NET_UI_CMD.CMD_MOTION_HP_CHANGED:
                    processHpMpChange(param.param);
                    break;
                case (int)_NET_UI_CMD.CMD_MOTION_GOTO_OK:
                    // Goto confirmation: a non-item object is sent toward the new cell with
                    // MoveTarget, and then the found object is placed there with set_position.
                    // When the ID is the main player's, the delayed-talk flag is cleared and the
                    // PLAYER_GOTO_END event is raised.
                    Dictionary<object, object> gotoMsg = param.param as Dictionary<object, object>;
                    if (gotoMsg != null)
                    {
                        uint srcid = (uint)gotoMsg["srcid"];
                        int newx = (int)gotoMsg["newx"];
                        int newy = (int)gotoMsg["newy"];
                        DisplayPixesObject dpo = DisplayMap.mLayerMid.find_object(srcid);
                        if (dpo != null)
                        {
                            if (dpo.mObjectType != (int)PlayerType.OBJ_TYPE_ITEM)
                            {
                                DisplayObjectPlayer _player = (DisplayObjectPlayer)dpo;
                                _player.MoveTarget(newx, newy);
                            }
                            dpo.set_position(newx, newy);
                        }

                        if (srcid == DisplayMap.mTarget.mParam)
                        {
                            DisplayMap.mIsDelayTalk = false;
                            InterClientEvent.Call_PLAYER_GOTO_END(null);
                        }
                    }
                    break;
                case (int)_NET_UI_CMD.CMD_MOTION_GOTO_END:
                    processGotoEnd();
                    break;
                case (int)_NET_UI_CMD.CMD_MOTION_TITLE:
                    processPlayerTitle(param.param);
                    break;
                case (int)_NET_UI_CMD.CMD_MOTION_FIND_PATH:
                    processFindRoadGoto(param.param);
                    break;
                case (int)_NET_UI_CMD.CMD_MAP_NPC_STATUS:
                    processNpcShowFlags(param.param);
                    break;
                case (int)_NET_UI_CMD.CMD_MOTION_BACK_MAIN_PLAYERPOSITION:
                    processMainPlayerPosition(param.param);
                    break;
                case (int)_NET_UI_CMD.CMD_CMD_STATUS_MOUNT_RES:
                    processOperatorMount(param.param);
                    break;
                case (int)_NET_UI_CMD.CMD_PROCESS_PLAYER_NAME_CHANGE:
                    processNPCNameChange(param.param);
                    break;
            }
            lock (queue)
            {
                if (queue.Count > 0)
                {
                    queue.Dequeue();
                    max = queue.Count;
                }
            }
        } while (max > 0);
    }
    /// <summary>
    /// Free bag slots, counted as 49 minus the number of the main character's items whose position
    /// lies in the bag, read under the lock on the items table. With 46 bag items it returns 3; the
    /// result can reach zero or go below, which the map-entry warning treats as a full bag.
    /// </summary>
    private int BagNullPos()
    {
        int index = 49;
        lock (Global.mInterClient.mMainCharacter.mItems)
        {
            foreach (InterItem ii in Global.mInterClient.mMainCharacter.mItems.Values)
            {
                if (InterItemDef.IsPosInBag(ii.mPosition))
                {
                    --index;
                }
            }
        }
        return index;
    }

    /// <summary>
    /// Plays the chosen background clip now, or, while the loading panel is visible, delays it by
    /// LoginLoadingTime plus 0.3 seconds through Invoke. CancelInvoke first drops an earlier
    /// pending call, so one delayed play runs and it plays whatever clip the source holds at that
    /// time. With a loading time of 2 seconds the music starts 2.3 seconds later.
    /// </summary>
    private void WaitPlayTenLoopSound()
    {
        if (mUIMsgRec.loadingPanel != null && mUIMsgRec.loadingPanel.activeSelf)
        {
            CancelInvoke("PlayTenLoopSound");
            Invoke("PlayTenLoopSound", mUIMsgRec.LoginLoadingTime + 0.3f);
        }
        else
        {
            PlayTenLoopSound();
        }
    }
    /// <summary>
    /// If the login music is still playing its own clip, it is stopped and both references to that
    /// clip are cleared; UnloadUnusedAssets then frees clips that are no longer referenced. The map
    /// music starts only when its AudioSource component is enabled.
    /// </summary>
    private void PlayTenLoopSound()
    {
        if (_DengLuSound.GetComponent<AudioSource>().isPlaying && _DengLuSound.GetComponent<AudioSource>().clip == _DengLuSound._10300)
        {
            _DengLuSound.GetComponent<AudioSource>().Stop();
            _DengLuSound.GetComponent<AudioSource>().clip = null;
            _DengLuSound._10300 = null;
        }
        Resources.UnloadUnusedAssets();
        AudioSource audio = _TenLoopSound.GetComponent<AudioSource>();
        if (audio.enabled)
        {
            audio.Play();
        }
    }
    /// <summary>
    /// Runs after the first map entry: 1.5 seconds in, a DAOSHI_INDEX main character lets the hook
    /// controller check its summon, and 1.5 seconds after that SetFirstGetTask clears
    /// mIsFirstOpenTask, three seconds after entry in total.
    /// </summary>
    IEnumerator SkillSlave()
    {
        yield return new WaitForSeconds(1.5f);
        if (DisplayMap.mTarget != null && Global.mInterClient.mMainCharacter.mJob == Job.DAOSHI_INDEX)
        {
            _hookController.CheckToUesZhaoHuan();
        }
        StartCoroutine(SetFirstGetTask());
    }
    IEnumerator SetFirstGetTask()
    {
        yield return new WaitForSeconds(1.5f);
        XmlDataParse.mIsFirstOpenTask = false;
    }
    /*
    收到各类消息后进行动作
    */
    private void attack(object param)
    {
        DisplayMap.mTarget.AttackButton((int)param);
    }
    private void die(int msgDirection)
    {
    }
    private void idle(DisplayGameObjectMain go, int msgDirection)
    {
    }
    private void magic(int msgDirection)
    {
    }
    /// <summary>
    /// A run in the given direction starts only while the main player is in STATE_NULL; otherwise
    /// the direction is stored in DisplayMap.mRundir, and nothing happens when there is no main
    /// player.
    /// </summary>
    private void run(int msgDirection)
    {
        if (DisplayMap.mTarget == null)
            return;
        if (DisplayMap.mTarget.mState != (int)ePlayerState.STATE_NULL)
        {
            DisplayMap.mRundir = msgDirection;
            return;
        }
        DisplayMap.mTarget.run(msgDirection);
    }
    /// <summary>
    /// Same gating as run: a busy main player only gets the direction stored in DisplayMap.mRundir.
    /// </summary>
    private void walk(int msgDirection)
    {
        if (DisplayMap.mTarget == null)
            return;
        if (DisplayMap.mTarget.mState != (int)ePlayerState.STATE_NULL)
        {
            DisplayMap.mRundir = msgDirection;
            return;
        }
        DisplayMap.mTarget.walk(msgDirection);

    }
    /// <summary>
    /// Forwards the destination map name and source cell of a map link to DisplayMap.
    /// </summary>
    private void processMapConn(object param)
    {
        InterMapConn mapConn = (param as InterMapConn);
        DisplayMap.SetMapconnData(mapConn.mDesMapName, mapConn.mFromX, mapConn.mFromY);
    }
    /// <summary>
    /// Forwards a safe area's size and coordinates to DisplayMap.
    /// </summary>
    private void processMapSafearea(object param)
    {
        InterMapSafeArea safeArea = (param as InterMapSafeArea);
        DisplayMap.SetSafeareaData(safeArea.mSize, safeArea.mX, safeArea.mY);
    }
    /// <summary>
    /// param must be an InterGhost; only its ID is queued, and an ID already waiting is not added
    /// twice.
    /// </summary>
    private void processMapMeetAddQueue(object param)
    {
        InterGhost ig = (InterGhost)param;
        if (MeetList.Contains(ig.mID) == false)
            MeetList.Add(ig.mID);
    }
    /// <summary>
    /// If the ID is still waiting in MeetList it is dropped, so a ghost that appears and leaves
    /// before MapMeet reaches it never gets a display object; otherwise processMapBye takes down
    /// the displayed object if there is one.
    /// </summary>
    private void processMapDequeue(object param)
    {
        if (MeetList.Contains(param))
            MeetList.Remove(param);
        else
            processMapBye(param);
    }
    /// <summary>
    /// Builds at most one waiting ghost per frame and beats the watchdog on every frame, with or
    /// without work. The head ID is looked up by its string form in mGhosts under that table's
    /// lock; if the ghost is missing, the ID stays at the head and is tried again next frame,
    /// holding back the IDs behind it until the ghost arrives or processMapDequeue removes it.
    /// </summary>
    IEnumerator MapMeet()
    {
        InterGhost ig = null;
        while (true)
        {
            MapMeetPing++;
            if (MeetList.Count > 0)
            {
                if (Global.mInterClient != null && Global.mInterClient.mMap != null)
                {
                    lock (Global.mInterClient.mMap.mGhosts)
                    {
                        if (Global.mInterClient.mMap.mGhosts.ContainsKey(MeetList[0].ToString()))
                        {
                            ig = Global.mInterClient.mMap.mGhosts[MeetList[0].ToString()];
                            if (ig != null)
                                processMapMeet(ig);
                            MeetList.Remove(MeetList[0]);
                        }
                    }
                }
                yield return null;
            }
            else
            {
                yield return null;
            }
        }
    }
    /// <summary>
    /// Creates the display object for one ghost unless an object with that ID is already in the
    /// middle layer. Item ghosts get a pooled or new map item, robot ghosts get nothing here, and
    /// the other types get a player object whose setup depends on mType.
    /// </summary>
    private void processMapMeet(object param)
    {
        if (param == null)
            return;
        InterGhost ig = param as InterGhost;
        if (DisplayMap.mLayerMid != null && DisplayMap.mLayerMid.find_object(ig.mID) != null)
            return;
        if (ig.mType != (int)PlayerType.OBJ_TYPE_ITEM && ig.mType != (int)PlayerType.OBJ_TYPE_ROBOT)
        {
            GameObject obj = null;
            DisplayObjectPlayer player = null;
            bool isNew = false;
            // A pooled object is reset to idle standing, with running enabled and a black-shadow
            // name label. isNew marks such reuse, and only reused objects get the explicit
            // player.Awake() call near the end of the method.
            if (mObjectPoor.Count > 0)
            {
                obj = mObjectPoor[0];
                mObjectPoor.RemoveAt(0);
                player = obj.GetComponent<DisplayObjectPlayer>();
                if (player.mPlayer == null)
                    player.mPlayer = new DisplayGameObject();
                player.Init();
                player.mState = DisplayObjectPlayer.STATE_IDLE;
                player.mPlayer.Action = (int)ePlayerState.STATE_STAND;
                isNew = true;
                player.mDisableRun = false;
                player.mTextName.effectStyle = UILabel.Effect.Shadow;
                player.mTextName.effectColor = Color.black;
            }
            else
            {
                obj = GameObject.Instantiate(otherPlayerPrefab) as GameObject;
                player = obj.GetComponent<DisplayObjectPlayer>();
            }
            obj.transform.parent = otherPlayerParent.transform;
            obj.transform.localScale = Vector3.one;
            // A positive mNameHeight from the ghost overrides only the y of the title position.
            if (ig.mNameHeight > 0)
                player.mPlayerTitlePos = new Vector3(player.mPlayerTitlePos.x, ig.mNameHeight, player.mPlayerTitlePos.z);
            player._gameMsgReceive = this;
            player.mParam = ig.mID;
            obj.name = ig.mID.ToString();//点地图上的物体时按 ID 找到它
            player.mEquipEffect = ig.mEquipEffect;
            player.mObjectType = ig.mType;
            player.gameObject.SetActive(true);
            // Dress slots used here: 0 cloth, 1 weapon, 2 wing, 3 mount. The name label is 36
            // points by default; monsters and NPCs lower it to 34.
            DisplayMap.SetGhostName(ig, player);
            player.Dress(0, ig.mCloth);
            player.Dress(1, ig.mWeapon);
            //翅膀
            player.Dress(2, ig.mWing);
            //坐骑
            player.Dress(3, ig.mMount);
            player.set_position(ig.mX, ig.mY);
            player.mTextName.fontSize = 36;

            // Monsters, pets and plants are added to the middle layer right away and made unable
            // to cast, prepare or run; mWalkThrow follows the IsInSafeArea test at the spawn cell
            // for each of them.
            if (ig.mType == (int)PlayerType.OBJ_TYPE_MONSTER)//怪
            {
                player.mTextName.fontSize = 34;
                DisplayMap.mLayerMid.add_object(player);
                player.mLevel = ig.mLevel;
                player.mTextNamePosAuto = true;
                player.mDisableMagic = true;
                player.mDisablePrepare = true;
                player.mDisableRun = true;
                player.ShadowTK2D.SetActive(true);
                if (Global.mInterClient.mMap.IsInSafeArea(ig.mX, ig.mY))
                    player.mWalkThrow = true;
                else
                    player.mWalkThrow = false;
                // For names containing this marker text, every digit 0 to 9 is removed before
                // display, so a name ending in 12 loses both digits; the name is shown in a fixed
                // colour with the king guild name under it.
                if (ig.mName.Contains("守护神兽"))
                {
                    for (int j = 0; j < 10; j++)
                        ig.mName = ig.mName.Replace(j.ToString(), string.Empty);
                    player.mName = ig.mName;
                    player.SetName(player.mName, 0xFF8000, false);
                    player.Show_gangsName(Global.mInterClient.mKingGuild, 0xFFFFFF);
                }
                // A special monster may cast; when mZhanShenSpecial is 1 it gets its own title
                // object, separate from the shared ZhanShenTitle, placed at the same offset
                // SetPlayerTitle uses.
                player.mSpecialMonster = ig.mSpecialMonster;
                if (player.mSpecialMonster)
                {
                    player.mDisableMagic = false;
                    if (ig.mZhanShenSpecial == 1)
                    {
                        player.mZhanShenSpecialTitle = (GameObject)GameObject.Instantiate(Resources.Load("GameController/Player/ZhanShenTitle"));
                        player.mZhanShenSpecialTitle.transform.parent = player.gameObject.transform;
                        player.mZhanShenSpecialTitle.transform.localPosition = new Vector3(26.6f, 120f, 0);
                        player.mZhanShenSpecialTitle.transform.localScale = Vector3.one;
                    }
                }
            }
            else if (ig.mType == (int)PlayerType.OBJ_TYPE_SLAVE)//宝宝
            {
                DisplayMap.mLayerMid.add_object(player);
                player.mName = ig.mName;
                player.mID = ig.mID;
                player.mTextNamePosAuto = true;
                player.mDisableMagic = true;
                player.mDisablePrepare = true;
                player.mDisableRun = true;
                player.ShadowTK2D.SetActive(true);
                if (Global.mInterClient.mMap.IsInSafeArea(ig.mX, ig.mY))
                    player.mWalkThrow = true;
                else
                    player.mWalkThrow = false;
            }
            else if (ig.mType == (int)PlayerType.OBJ_TYPE_PLANT)
            {
                DisplayMap.mLayerMid.add_object(player);
                player.mTextNamePosAuto = true;
                player.mDisableMagic = true;
                player.mDisablePrepare = true;
                player.mDisableRun = true;
                player.ShadowTK2D.SetActive(false);
                if (Global.mInterClient.mMap.IsInSafeArea(ig.mX, ig.mY))
                    player.mWalkThrow = true;
                else
                    player.mWalkThrow = false;
            }
            else if (ig.mType == (int)PlayerType.OBJ_TYPE_HUMAN)
            {
                // Humans get identity, job, level and rebirth data and are hidden while other
                // players are switched off. Under a display cap (mShowPlayerNum not -1), a human
                // arriving when UnHideObjs already holds that many is marked HideObj: with a cap
                // of 5 and 5 shown, the sixth is hidden. A hidden player, or any player while
                // PlayerHide is set, has its four equipment sprites turned off.
                player.mID = ig.mID;
                player.mName = ig.mName;
                player.mGhostJob = ig.mGhostJob;
                player.mGender = ig.mGhostGender;
                player.mLevel = ig.mLevel;
                player.mRebornLevel = ig.mRebornLevel;
                player.mHide = !DisplayMap.mShowOtherPlayer;
                player.ShadowTK2D.SetActive(true);
                player.CheckSetStarLevel();
                player.mMountClose = false;
                if (DisplayMap.mShowPlayerNum != -1)
                {
                    if (DisplayMap.mLayerMid.UnHideObjs.Count >= DisplayMap.mShowPlayerNum)
                    {
                        player.HideObj = true;
                    }
                }
                if (player.HideObj || DisplayMap.PlayerHide)
                {
                    player.Clothing_sprite.gameObject.SetActive(false);
                    player.Weapon_sprite.gameObject.SetActive(false);
                    player.Wing_sprite.gameObject.SetActive(false);
                    player.Mount_sprite.gameObject.SetActive(false);
                }
                // A human whose name equals mLastTarget becomes the main player's attack target
                // again and its info panel is loaded, so a target that left and came back is
                // picked up.
                if (player.mName == DisplayMap.mLastTarget && DisplayMap.mTarget != null)
                {
                    DisplayMap.mTarget.AttackTarget = player;
                    mUIMsgRec.OplayerS.loadMsg(ig.mID);
                }
                // The object is added to the layer before the paralysis, ring and buff checks,
                // because processPlayer_Buff finds it through mLayerMid.find_object and skips the
                // colour flags when it is not there.
                DisplayMap.mLayerMid.add_object(player);
                CheckParalysis(player);
                CheckRingBuff();
                processPlayer_Buff(player.mParam);
                if (Global.mInterClient.mMap.IsInSafeArea(ig.mX, ig.mY))
                    player.mWalkThrow = true;
                else
                    player.mWalkThrow = false;
            }
            else if (ig.mType == (int)PlayerType.OBJ_TYPE_SLAVE2)
            {
                // A main-character pet is recognised by the owner's name appearing in the pet name
                // at an index above 0; a match at index 0 does not count. Pets of others follow
                // the same hiding rules as humans, and the main character's own pet skips them.
                if (ig.mName.IndexOf(Global.mInterClient.mMainCharacter.mName) > 0)
                {
                    player.mIsMainSlave = 1;
                }
                if (player.mIsMainSlave == 0)
                {
                    player.mHide = !DisplayMap.mShowOtherPlayer;
                    if (DisplayMap.mShowPlayerNum != -1)
                    {
                        if (DisplayMap.mLayerMid.UnHideObjs.Count >= DisplayMap.mShowPlayerNum)
                        {
                            player.HideObj = true;
                        }
                    }
                    if (player.HideObj || DisplayMap.PlayerHide)
                    {
                        player.Clothing_sprite.gameObject.SetActive(false);
                        player.Weapon_sprite.gameObject.SetActive(false);
                        player.Wing_sprite.gameObject.SetActive(false);
                        player.Mount_sprite.gameObject.SetActive(false);
                    }
                }
                DisplayMap.mLayerMid.add_object(player);
                if (Global.mInterClient.mMap.IsInSafeArea(ig.mX, ig.mY))
                    player.mWalkThrow = true;
                else
                    player.mWalkThrow = false;
                // Pets of this type move with a gap of 30, show the ghost's name colour with a
                // grey shadow, and cannot cast, prepare or run.
                player.mMoveGap = 30;
                player.SetName(ig.mName, ig.mNameColor, false);
                player.mTextName.effectStyle = UILabel.Effect.Shadow;
                player.mTextNamePosAuto = true;
                player.mDisableMagic = true;
                player.mDisablePrepare = true;
                player.mDisableRun = true;
                player.mTextName.effectColor = Color.grey;
                player.ShadowTK2D.SetActive(true);
            }
            else if (ig.mType == (int)PlayerType.OBJ_TYPE_NPC)
            {
                player.mTextName.fontSize = 34;
                DisplayMap.mLayerMid.add_object(player);
                player.mTextNameShow = true;
                player.ShadowTK2D.SetActive(true);
                // When names are shown, everything up to and including "||" is cut off:
                // "abc||Guard" displays as "Guard". Without "||" the full name is used.
                if (DisplayMap.mShowPlayerName)
                {
                    int li = ig.mName.IndexOf("||");
                    string name = li == -1 ? ig.mName : ig.mName.Substring(li + 2, ig.mName.Length - (li + 2));
                    player.SetName(name, ig.mNameColor, false);
                }
                // If this NPC is the one the last path search was heading for, the talk state is
                // restored and the NPC is selected and ringed; its voice plays now or, while the
                // camera loading effect is showing, is handed to CameraEffect to play later.
                if (ig.mName == LastFindNpcName)
                {
                    TalkToNpc = true;
                    LastFindNpcName = ig.mName;
                    LastFindNpcID = ig.mID;
                    mTalkNpc = DisplayMap.mLayerMid.find_object(LastFindNpcID);
                    if (mTalkNpc != null && DisplayMap.mTarget != null)
                    {
                        DisplayMap.mTarget.AttackTarget = mTalkNpc;
                        ShowSelectedRing(mTalkNpc.transform.position);
                        CameraEffect cameraEffect = GameCamera.GetComponent<CameraEffect>();
                        if (!cameraEffect.showLoading)
                        {
                            _xmlDataParse.PlayNpcSound(LastFindNpcName, mTalkNpc.transform.position);
                        }
                        else
                        {
                            cameraEffect.NpcName = LastFindNpcName;
                            cameraEffect.NpcPos = mTalkNpc.transform.position;
                            cameraEffect.DelyPlayNpcSound = true;
                        }
                    }
                }
                // Flag 1 shows the accept marker, 10 the complete marker, and any other value
                // hides the flag object.
                switch (ig.mNpcShowFlags)
                {
                    case 1:
                        player.Npc_flags.npcFlagAccept();
                        break;
                    case 10:
                        player.Npc_flags.npcFlagComlete();
                        break;
                    default:
                        player.Npc_flags.gameObject.SetActive(false);
                        break;
                }

            }
            player._SkillSound = _SkillSound;
            player._mHeroSound = _mHeroSound;
            player._AttackSound = _AttackSound;

            // Pixel coordinates map to local space with y flipped, and z = -y / 100 orders objects
            // in depth by their pixel y: a pixel y of 500 gives z = -5, and 200 gives z = -2.
            obj.transform.localPosition = new Vector3(player.mPixelPositionX, -player.mPixelPositionY, -(float)player.mPixelPositionY / 100);
            player.mPlayer.Direction = ig.mDir;
            player.set_owner(DisplayMap.mLayerMid);
            if (isNew)
            {
                player.Awake();
            }
            // HP is applied only when the ghost reports a maximum above 0: a current HP of 0 or
            // less shows the object dead with an empty bar, and anything else sets current and
            // maximum. With mMaxHp 0 the bar is left untouched.
            if (ig.mMaxHp > 0)
            {
                if (ig.mHp <= 0)
                {
                    player.SetHP(0, 0);
                    player.die();
                }
                else
                {
                    player.SetHP(ig.mHp, ig.mMaxHp);
                }

            }
            if (ig.mType == (int)PlayerType.OBJ_TYPE_NPC)
            {
                switch (ig.mNpcShowFlags)
                {
                    case 1:
                        player.Npc_flags.npcFlagAccept();
                        break;
                    case 10:
                        player.Npc_flags.npcFlagComlete();
                        break;
                    default:
                        player.Npc_flags.gameObject.SetActive(false);
                        break;
                }

            }
            else if (ig.mType == (int)PlayerType.OBJ_TYPE_HUMAN)
            {
                //战神
                if (player.mName == ZhanShenName)
                {
                    SetPlayerTitle(ig.mID);
                }
                if (ig.mHp > 0)
                    player.mPlayer.Action = (int)ePlayerState.STATE_IDLE;
                else
                    player.mPlayer.Action = (int)ePlayerState.STATE_DIE;
                Dictionary<string, int> mountParam = new Dictionary<string, int>();
                mountParam.Add("id", (int)ig.mID);
                if (ig.mMount != 0)
                {
                    mountParam.Add("flags", 0);
                }
                else
                {
                    mountParam.Add("flags", 1);
                }
                processOperatorMount(mountParam);
            }
        }
        else if (ig.mType == (int)PlayerType.OBJ_TYPE_ITEM)
        {
            // Dropped items: icon, scale and name colour come from the item description keyed by
            // mCloth, which holds the item type for items. Defaults are icon 1, half scale and
            // white; clothes, weapons and the three listed type IDs use full scale, and a positive
            // description colour replaces white.
            int iconID = 1;
            float scale = 0.5f;
            int itemcolor = 0xFFFFFF;
            lock (Global.mInterClient.mItemDesp2)
            {
                if (Global.mInterClient.mItemDesp2.ContainsKey(ig.mCloth))
                {
                    iconID = Global.mInterClient.mItemDesp2[ig.mCloth].mIconID;
                    if (InterItemDef.IsCloth(ig.mCloth) || InterItemDef.IsWeapon(ig.mCloth) || ig.mCloth == 19000 || ig.mCloth == 19007 || ig.mCloth == 120009)
                        scale = 1;
                    InterItemDef ii = Global.mInterClient.mItemDesp2[ig.mCloth];
                    if (ii.mColor > 0)
                        itemcolor = ii.mColor;
                }
            }
            GameObject obj = null;
            if (mObjectItemPoor.Count > 0)
            {
                obj = mObjectItemPoor[0];
                mObjectItemPoor.RemoveAt(0);
                obj.SetActive(true);
            }
            else
            {
                obj = GameObject.Instantiate(MapItemTK2D) as GameObject;
            }
            // The object comes from the item pool or from MapItemTK2D, is placed under
            // otherPlayerParent, positioned from its logical cell while keeping its own z, given
            // the ghost ID as mParam and hit-test priority 2, and added to the middle layer.
            obj.transform.parent = otherPlayerParent.transform;
            obj.transform.localScale = Vector3.one;

            DisplayObjectItem mapItem = obj.GetComponent<DisplayObjectItem>();
            mapItem.set_position(ig.mX, ig.mY);
            obj.transform.localPosition = new Vector3(mapItem.mPixelPositionX, -mapItem.mPixelPositionY, mapItem.transform.localPosition.z);
            mapItem.mObjectType = (int)PlayerType.OBJ_TYPE_ITEM;
            mapItem.Display_ObjectItem(ig.mX, ig.mY, iconID, scale);
            mapItem.TheInit(DisplayMap.mVDDLoader);
            mapItem.mParam = ig.mID;
            mapItem.mHitTestPrior = 2;
            mapItem.SetName(ig.mName, itemcolor, 0, 0, false);
            mapItem.set_owner(DisplayMap.mLayerMid);
            mapItem.mTextNameShow = true;
            DisplayMap.mLayerMid.add_object(mapItem);
        }
    }
    /// <summary>
    /// Takes a displayed object off the map; param must be a boxed uint. When the leaving object is
    /// the main player's attack target, the target is cleared, and if it was also the NPC being
    /// talked to the talk ends.
    /// </summary>
    private void processMapBye(object param)
    {
        if (DisplayMap.mLayerMid == null)
            return;
        uint id = (uint)param;
        DisplayPixesObject dpo = DisplayMap.mLayerMid.find_object(id);
        if (DisplayMap.mTarget != null && DisplayMap.mTarget.AttackTarget != null && DisplayMap.mTarget.AttackTarget.mParam == id)
        {
            DisplayMap.mTarget.AttackTarget = null;
            if (LastFindNpcID == id)
            {
                NpcTalkOver();
            }

        }
        // Items are torn down, deactivated and pooled; players are torn down and pooled only when
        // they are not the main player. Both kinds are then parked under PoorTransform and removed
        // from the middle layer.
        if (dpo != null)
        {
            if (dpo.mObjectType == (int)PlayerType.OBJ_TYPE_ITEM)
            {
                DisplayObjectItem _dpo = (DisplayObjectItem)dpo;
                _dpo.DestroyTheEnd(false);
                dpo.gameObject.SetActive(false);
                mObjectItemPoor.Add(_dpo.gameObject);

            }
            else
            {
                DisplayObjectPlayer _dpo = (DisplayObjectPlayer)dpo;
                _dpo.DestroyTheEnd(false);
                if (dpo.mIsMain == 0)
                {
                    dpo.gameObject.SetActive(false);
                    mObjectPoor.Add(_dpo.gameObject);
                }
            }
            dpo.transform.parent = PoorTransform;
            DisplayMap.mLayerMid.remove_object(dpo);
            dpo = null;
        }
    }
    /// <summary>
    /// Server position correction for the main player, with payload keys newx, newy, dir and
    /// moveStep. A difference of 5 or more cells on either axis is applied at once; a smaller one
    /// only when its moveStep equals the client's current mMoveStep. At (100,100) with client step
    /// 9, a reply for (103,100) tagged 7 is ignored, while one for (106,100) is applied.
    /// </summary>
    private void processResRun(object param)
    {
        Dictionary<object, object> obj = param as Dictionary<object, object>;
        if (obj != null && DisplayMap.mTarget != null)
        {
            if (Math.Abs(Global.mInterClient.mMainCharacter.mX - (int)obj["newx"]) >= 5 || Math.Abs(Global.mInterClient.mMainCharacter.mY - (int)obj["newy"]) >= 5)
                ResRunHander((int)obj["dir"], (int)obj["newx"], (int)obj["newy"]);
            else if (Global.mInterClient.mMoveStep == (int)obj["moveStep"])
                ResRunHander((int)obj["dir"], (int)obj["newx"], (int)obj["newy"]);
        }
    }
    /// <summary>
    /// While walking or running, the main player is turned and redirected toward the corrected
    /// cell; in any other action it is turned and placed there directly.
    /// </summary>
    private void ResRunHander(int dir, int newx, int newy)
    {
        if (DisplayMap.mTarget.mPlayer.Action == (int)ePlayerState.STATE_WALK || DisplayMap.mTarget.mPlayer.Action == (int)ePlayerState.STATE_RUN)
        {
            DisplayMap.mTarget.mPlayer.Direction = dir;
            DisplayMap.mTarget.MoveTarget(newx, newy);
        }
        else
        {
            DisplayMap.mTarget.mPlayer.Direction = dir;
            DisplayMap.mTarget.set_position(newx, newy);
        }
    }
    /// <summary>
    /// Payload keys msg (string) and item_id and seed (int), passed to XmlDataParse.ShowItemTask.
    /// </summary>
    private void processItemTalk(object param)
    {
        Dictionary<object, object> obj = param as Dictionary<object, object>;
        if (obj != null)
            _xmlDataParse.ShowItemTask((string)obj["msg"], (int)obj["item_id"], (int)obj["seed"]);
    }
    /// <summary>
    /// Shows the current attack mode: the icon comes from the main character's mAttackMode, and the
    /// background is "hongan" for every mode except peace, which uses "lvan". Names of displayed
    /// humans, robots and SLAVE2 pets are then rebuilt through SetGhostName while mGhosts is walked
    /// under its lock.
    /// </summary>
    private void processAttackModeRes(object param)
    {
        mUIMsgRec._DisplayGround._LeftTopController.PeaceModeBg.spriteName = "hongan";
        switch (Global.mInterClient.mMainCharacter.mAttackMode)
        {
            case InterActionDef.PKMODE_PKALL:
                mUIMsgRec._DisplayGround._LeftTopController.PeaceMode.spriteName = "quanti";
                break;
            case InterActionDef.PKMODE_PEACE:
                mUIMsgRec._DisplayGround._LeftTopController.PeaceMode.spriteName = "heping";
                mUIMsgRec._DisplayGround._LeftTopController.PeaceModeBg.spriteName = "lvan";
                break;
            case InterActionDef.PKMODE_TEAM:
                mUIMsgRec._DisplayGround._LeftTopController.PeaceMode.spriteName = "zudui";
                break;
            case InterActionDef.PKMODE_GUILD:
                mUIMsgRec._DisplayGround._LeftTopController.PeaceMode.spriteName = "gonghui";
                break;
            case InterActionDef.PKMODE_KING:
                mUIMsgRec._DisplayGround._LeftTopController.PeaceMode.spriteName = "shane";
                break;
            case InterActionDef.PKMODE_WARSTATE:
                mUIMsgRec._DisplayGround._LeftTopController.PeaceMode.spriteName = "zhenying";
                break;
        }
        mUIMsgRec._DisplayGround._LeftTopController.PeaceMode.MakePixelPerfect();
        lock (Global.mInterClient.mMap.mGhosts)
        {
            foreach (InterGhost ig in Global.mInterClient.mMap.mGhosts.Values)
            {
                DisplayPixesObject dpo = DisplayMap.mLayerMid.find_object(ig.mID);
                if (dpo != null)
                {
                    if (dpo.mObjectType == (int)PlayerType.OBJ_TYPE_HUMAN || dpo.mObjectType == (int)PlayerType.OBJ_TYPE_ROBOT || dpo.mObjectType == (int)PlayerType.OBJ_TYPE_SLAVE2)
                    {
                        DisplayObjectPlayer player = (DisplayObjectPlayer)dpo;
                        DisplayMap.SetGhostName(ig, player);
                    }
                }
            }
        }
        mUIMsgRec._DisplayGround.ChangeAttackMode();
    }
    /// <summary>
    /// param is converted to the ghost ID. When both the display object and the ghost exist,
    /// equipment, effect bits, star level, paralysis mark, ring buffs and name are refreshed from
    /// the ghost; for the main player the equipment panel's power title is also reset when that
    /// panel exists.
    /// </summary>
    private void processPlayerChange(object param)
    {
        if (Global.mInterClient == null || DisplayMap.mLayerMid == null || DisplayMap.mTarget == null)
            return;
        uint aid = Convert.ToUInt32(param);
        DisplayObjectPlayer player = (DisplayObjectPlayer)DisplayMap.mLayerMid.find_object(aid);
        lock (Global.mInterClient.mMap.mGhosts)
        {
            if (player != null && Global.mInterClient.mMap.mGhosts.ContainsKey(aid.ToString()))
            {
                InterGhost ig = Global.mInterClient.mMap.mGhosts[aid.ToString()];
                player.mEquipEffect = ig.mEquipEffect;
                player.Dress(0, ig.mCloth);
                player.Dress(1, ig.mWeapon);
                //翅膀
                player.Dress(2, ig.mWing);
                //坐骑
                player.Dress(3, ig.mMount);
                player.CheckSetStarLevel();
                CheckParalysis(player);
                CheckRingBuff();
                DisplayMap.SetGhostName(ig, player);
                if (DisplayMap.mTarget != null)
                {
                    if (aid == DisplayMap.mTarget.mParam)
                    {
                        if (mUIMsgRec.EquipPanelObj != null)
                        {
                            mUIMsgRec.EquipPanelObj.ResetEquipPowerTitle();
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Payload keys id (uint), hp (int) and optional hp_change. The bar is drawn from the ghost:
    /// empty when mDead is above 0, otherwise the ghost's mHp and mMaxHp. For the main character a
    /// positive change is shown as a tip, the HUD bars refresh, and the message's hp is written
    /// into the ghost after those updates.
    /// </summary>
    private void processHpMpChange(object param)
    {
        if (DisplayMap.mLayerMid == null)
            return;
        if (Global.mInterClient == null || Global.mInterClient.mMap == null || Global.mInterClient.mMap.mGhosts == null)
            return;
        Dictionary<object, object> obj = param as Dictionary<object, object>;
        if (obj != null)
        {
            uint id = (uint)obj["id"];
            int hp = (int)obj["hp"];
            int hpchange = 0;
            if (obj.ContainsKey("hp_change"))
            {
                hpchange = (int)obj["hp_change"];
            }
            lock (Global.mInterClient.mMap.mGhosts)
            {
                if (Global.mInterClient.mMap.mGhosts.ContainsKey(id.ToString()))
                {
                    DisplayObjectPlayer player = (DisplayObjectPlayer)DisplayMap.mLayerMid.find_object(id);
                    if (player != null && Global.mInterClient.mMap.mGhosts.ContainsKey(id.ToString()))
                    {
                        InterGhost ig = Global.mInterClient.mMap.mGhosts[id.ToString()];
                        if (ig.mDead > 0)
                            player.SetHP(0, 0);
                        else
                            player.SetHP(ig.mHp, ig.mMaxHp);
                        if (id == Global.mInterClient.mMainCharacter.mID)
                        {
                            if (hpchange > 0)
                                player.Add_HPChangeTips(hpchange);
                            mUIMsgRec._DisplayGround.EXP.HP_MP_Update();
                            Global.mInterClient.mMap.mGhosts[id.ToString()].mHp = hp;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Payload keys skill_param and skill_type. With skill_param 0 and skill type 106 or 406, the
    /// SkillParam.data row whose first column equals that type is found and its third column is
    /// sent to the UI as msgDirection of a UI_SKILL_UPDATE message; other types send nothing.
    /// </summary>
    private void processRseSkill(object param)
    {
        Dictionary<object, object> obj = param as Dictionary<object, object>;
        if (DisplayMap.mTarget != null)
        {
            if ((int)obj["skill_param"] == 0)
            {
                Msgparam item = new Msgparam();
                item.msgType = (int)UIMsgDef.UI_SKILL_UPDATE;
                bool flag = true;
                switch ((int)obj["skill_type"])
                {
                    case 106:
                        {
                            item.param = 106;
                            for (int i = 0; i < SkillParam.data.Length; i++)
                            {
                                if (SkillParam.data[i, 0] == 106)
                                {
                                    item.msgDirection = SkillParam.data[i, 2];
                                    break;
                                }
                            }
                            break;
                        }
                    case 406:
                        {
                            item.param = 406;
                            for (int i = 0; i < SkillParam.data.Length; i++)
                            {
                                if (SkillParam.data[i, 0] == 406)
                                {
                                    item.msgDirection = SkillParam.data[i, 2];
                                    break;
                                }
                            }
                            break;
                        }
                    default:
                        {
                            flag = false;
                            break;
                        }
                }
                if (flag)
                    Global.mUIReceive.SendMessage("uiToui", item);
            }
        }
    }
    /// <summary>
    /// Plays a skill cast by a displayed object. A magic-type cast is skipped while the caster
    /// already has its shield effect started. Types at or above SKILL_TYPE_400, except
    /// ATTACK_FOION, play the magic animation, and every other type except SKILL_TYPE_105 plays the
    /// attack animation. When the main player targets a displayed human, the other-player panel
    /// opens.
    /// </summary>
    private void processUseSkill(object param)
    {
        Dictionary<object, object> obj = param as Dictionary<object, object>;
        if (obj == null)
            return;
        uint ownerID = (uint)obj["srcid"];
        DisplayObjectPlayer player = (DisplayObjectPlayer)DisplayMap.mLayerMid.find_object(ownerID);
        if (player == null)
        {
            return;
        }
        Eff eff = new Eff();
        eff.ownerID = ownerID;
        eff.skill_type = (int)obj["skill_type"];
        eff.skill_name = (string)obj["skill_name"];
        eff.paramX = (int)obj["paramX"];
        eff.paramY = (int)obj["paramY"];
        eff.paramID = (uint)obj["paramID"];
        eff.resID = (int)obj["resID"];
        if (eff.skill_type == (int)SkillTypeConstant.SKILL_TYPE_MAGIC)
        {
            if (player.mMofadunbegin)
                return;
        }
        if (eff.skill_type >= (int)SkillTypeConstant.SKILL_TYPE_400 && eff.skill_type != (int)SkillTypeConstant.SKILL_TYPE_ATTACK_FOION)
        {
            player.magic(eff);
        }
        else if (eff.skill_type != (int)SkillTypeConstant.SKILL_TYPE_105)
            player.attack(eff);
        DisplayObjectPlayer target = (DisplayObjectPlayer)DisplayMap.mLayerMid.find_object(eff.paramID);
        if (target != null && target.mObjectType == (int)PlayerType.OBJ_TYPE_HUMAN && DisplayMap.mTarget != null && eff.ownerID == DisplayMap.mTarget.mParam)
        {
            mUIMsgRec.OplayerS.OpenOtherPlayer(true, true);
        }
    }
    /// <summary>
    /// Turns the object only when the new direction differs from its current one.
    /// </summary>
    private void processTurn(object param)
    {
        Dictionary<object, object> obj = param as Dictionary<object, object>;
        if (obj != null)
        {
            DisplayObjectPlayer player = DisplayMap.mLayerMid.find_object((uint)obj["srcid"]) as DisplayObjectPlayer;
            if (player != null)
            {
                if (player.mPlayer.Direction != (int)obj["dir"])
                {
                    player.trun((int)obj["dir"]);
                }
            }
        }
    }
    /// <summary>
    /// Payload keys skill_name, skill_type, paramID, resID, ownerID, paramX, paramY and optional
    /// local. A magic-type effect on an owner whose shield has not started is turned into a
    /// use-skill message so the owner animates the cast; the owner is then marked as started and
    /// the method returns without building the effect here, while later magic-type effects for that
    /// owner go to the factory.
    /// </summary>
    private void processPlay_Effect(object param)
    {
        Dictionary<object, object> effectMsg = param as Dictionary<object, object>;
        if (effectMsg == null)
            return;
        Eff eff = new Eff();
        eff.skill_name = (string)effectMsg["skill_name"];
        eff.skill_type = (int)effectMsg["skill_type"];
        eff.paramID = (uint)effectMsg["paramID"];
        eff.resID = (int)effectMsg["resID"];
        eff.ownerID = (uint)effectMsg["ownerID"];
        eff.paramX = (int)effectMsg["paramX"];
        eff.paramY = (int)effectMsg["paramY"];
        if (effectMsg.ContainsKey("local"))
            eff.local = (bool)effectMsg["local"];
        DisplayObjectPlayer body = (DisplayObjectPlayer)DisplayMap.mLayerMid.find_object(eff.ownerID);
        if (body != null && eff.skill_type == (int)SkillTypeConstant.SKILL_TYPE_MAGIC && !body.mMofadunbegin)
        {
            Dictionary<object, object> skillMsg = new Dictionary<object, object>();
            skillMsg["skill_type"] = eff.skill_type;
            skillMsg["skill_name"] = eff.skill_name;
            skillMsg["paramX"] = eff.paramX;
            skillMsg["paramY"] = eff.paramY;
            skillMsg["paramID"] = eff.paramID;
            skillMsg["srcid"] = eff.ownerID;
            skillMsg["resID"] = eff.resID;
            processUseSkill(skillMsg);
            body.mMofadunbegin = true;
            return;
        }
        // Main-character level-up: a sound plays, function notices refresh, and one feature
        // unlocks above level 13 and a second above level 29, both at any level once reborn. A
        // level 14 character unlocks only the first; level 30 unlocks both. The HUD level text
        // updates and the scene object "AF_Recieve" is told through its Recieve component.
        if (body != null && eff.skill_type == (int)SkillTypeConstant.LEVEL_UP_EFFECT && body.mIsMain == 1)
        {
            _LevelUpHDTSSound.GetComponent<AudioSource>().volume = 1;
            _LevelUpHDTSSound.PlaySound(10215);
            FunPreNotice.Refresh();
            if (Global.mInterClient.mMainCharacter.mLevel > 13 || Global.mInterClient.mMainCharacter.mRebornLevel > 0)
            {
                mUIMsgRec.mShortcutBar.ConfirmNewFunction("公会系统");
                if (Global.mInterClient.mMainCharacter.mLevel > 29 || Global.mInterClient.mMainCharacter.mRebornLevel > 0)
                {
                    mUIMsgRec.mShortcutBar.ConfirmNewFunction("排行系统");
                }
            }
            mUIMsgRec._DisplayGround._LeftTopController.Level.text = Global.mInterClient.mMainCharacter.mLevel.ToString();
            GameObject.Find("AF_Recieve").GetComponent<Recieve>().OnRoleLevelUp();
        }
        // start runs only when the factory returns an effect.
        DisplayEffect de = DisplayEffectFactory.BuildEffect(eff);
        if (de != null)
        {
            de.start();
        }
        // After a level-up effect the owner's name is rebuilt from its ghost, under the
        // ghost-table lock.
        lock (Global.mInterClient.mMap.mGhosts)
        {
            if (body != null && Global.mInterClient.mMap.mGhosts.ContainsKey(body.mParam.ToString()) && eff.skill_type == (int)SkillTypeConstant.LEVEL_UP_EFFECT)
            {
                DisplayMap.SetGhostName(Global.mInterClient.mMap.mGhosts[body.mParam.ToString()], body);
            }
        }
        // After the main character levels up, items that became usable are collected for the
        // item-change panel, keyed by bag position. An item qualifies when it is equipment, wing
        // equipment, in the type range where mTypeID / 10000 is 12 (120009 / 10000 = 12), or
        // passes Isshenqi; level and rebirth requirements are met; the job matches or is 0; it
        // sits at position 0 to 49 with durability above 0; and for clothes the resource ID fits
        // the gender: nonzero and below 1000 for NAN, above 1000 otherwise, so exactly 1000 fits
        // neither.
        if (DisplayMap.mTarget != null && (eff.ownerID == DisplayMap.mTarget.mParam && eff.skill_type == (int)SkillTypeConstant.LEVEL_UP_EFFECT))
        {
            lock (Global.mInterClient.mMainCharacter.mItems)
            {
                foreach (object obj in Global.mInterClient.mMainCharacter.mItems.Values)
                {
                    InterItem itemobj = (InterItem)obj;
                    if (InterItemDef.IsEquipment(itemobj.mTypeID) || InterItemDef.IsWingEquip(itemobj.mTypeID) || itemobj.mTypeID/10000 == 12 || InterItemDef.Isshenqi(itemobj.mTypeID))
                    {
                        if (Global.mInterClient.mMainCharacter.mLevel >= Global.mInterClient.mItemDesp2[itemobj.mTypeID].mNeedParam && Global.mInterClient.mMainCharacter.mRebornLevel >= Global.mInterClient.mItemDesp2[itemobj.mTypeID].mNeedParam2)
                        {
                            if (Global.mInterClient.mItemDesp2[itemobj.mTypeID].mNeedType == Global.mInterClient.mMainCharacter.mJob || Global.mInterClient.mItemDesp2[itemobj.mTypeID].mNeedType == 0)
                            {
                                if (itemobj.mPosition >= 0 && itemobj.mPosition < 50 && itemobj.mDuration > 0)
                                {
                                    if (InterItemDef.IsCloth(itemobj.mTypeID))
                                    {
                                        if (Global.mInterClient.mMainCharacter.mGender == Sex.NAN)
                                        {
                                            if (Global.mInterClient.mItemDesp2[itemobj.mTypeID].mResourceID != 0 && Global.mInterClient.mItemDesp2[itemobj.mTypeID].mResourceID < 1000)
                                            {
									            if (!mUIMsgRec._ChatMessage.ItemList.ContainsKey(itemobj.mPosition))
									            {
									                mUIMsgRec._ChatMessage.ItemList.Add(itemobj.mPosition, itemobj.mTypeID);
									            }
									            else
									            {
                                                    mUIMsgRec._ChatMessage.ItemList[itemobj.mPosition] = itemobj.mTypeID;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (Global.mInterClient.mItemDesp2[itemobj.mTypeID].mResourceID > 1000)
                                            {
                                                if (!mUIMsgRec._ChatMessage.ItemList.ContainsKey(itemobj.mPosition))
                                                {
                                                    mUIMsgRec._ChatMessage.ItemList.Add(itemobj.mPosition, itemobj.mTypeID);
                                                }
                                                else
                                                {
                                                    mUIMsgRec._ChatMessage.ItemList[itemobj.mPosition] = itemobj.mTypeID;
                                                }
                                            }
                                            
                                        }
                                    }
                                    else
                                    {
                                        if (!mUIMsgRec._ChatMessage.ItemList.ContainsKey(itemobj.mPosition))
                                        {
                                            mUIMsgRec._ChatMessage.ItemList.Add(itemobj.mPosition, itemobj.mTypeID);
                                        }
                                        else
                                        {
                                            mUIMsgRec._ChatMessage.ItemList[itemobj.mPosition] = itemobj.mTypeID;
                                        }   
                                    }
                                }
                            }
                        }
                    }
                }
            }
            mUIMsgRec._ChatMessage.ShowItemChangePanel();
        }
    }
    /// <summary>
    /// Payload keys skill_type_id (used as both skill type and resource ID), skill_type_id2,
    /// tagetID, turnDir, srcid, paramX and paramY. SKILL_TYPE_105 also plays a sound at full volume
    /// through the skill sound component.
    /// </summary>
    private void processUseSkill_Ex(object param)
    {
        Dictionary<object, object> obj = param as Dictionary<object, object>;
        if (obj != null)
        {
            Eff eff = new Eff();
            eff.skill_type = (int)obj["skill_type_id"];
            eff.skill_type2 = (int)obj["skill_type_id2"];
            eff.paramID = (uint)obj["tagetID"];
            eff.resID = (int)obj["skill_type_id"];
            eff.turnDir = (int)obj["turnDir"];
            eff.ownerID = (uint)obj["srcid"];
            eff.paramX = (int)obj["paramX"];
            eff.paramY = (int)obj["paramY"];
            DisplayEffect de = DisplayEffectFactory.BuildEffect(eff);
            if (eff.skill_type == (int)SkillTypeConstant.SKILL_TYPE_105)
            {
                _SkillSound.GetComponent<AudioSource>().volume = 1;
                _SkillSound.PlaySound(3001);
            }
            if (de != null)
            {
                de.start();
            }
            DisplayObjectPlayer target = (DisplayObjectPlayer)DisplayMap.mLayerMid.find_object(eff.paramID);
            if (target != null && target.mObjectType == (int)PlayerType.OBJ_TYPE_HUMAN && DisplayMap.mTarget != null && eff.ownerID == DisplayMap.mTarget.mParam)
            {
                mUIMsgRec.OplayerS.OpenOtherPlayer(true, true);
            }
        }
    }
    /// <summary>
    /// Plays the LaunchedMount effect on the main character only, and only when its ghost's mMount
    /// is 3 or more; other IDs, a missing ghost and a missing map return early. The ghost is read
    /// under the table lock and the effect is built outside it.
    /// </summary>
    public void processLaunchedMount(object param)
    {
        InterGhost ig;
        if (Global.mInterClient.mMap == null)
            return;
        lock (Global.mInterClient.mMap.mGhosts)
        {
            if (!Global.mInterClient.mMap.mGhosts.ContainsKey(((uint)param).ToString()))
                return;
            ig = Global.mInterClient.mMap.mGhosts[((uint)param).ToString()];
        }
        if (ig == null || ig.mMount < 3 || (uint)param != Global.mInterClient.mMainCharacter.mID)
            return;
        DisplayEffect de = DisplayEffectFactory.BuildEffect(new Eff() { skill_name = "LaunchedMount", skill_type = (int)SkillTypeConstant.DEFAULT, ownerID = (uint)param, paramID = (uint)param });
        if (de != null)
        {
            de.start();
        }
    }
    /// <summary>
    /// Rebuilds the name of a displayed human or robot after its PK state changes; param is the
    /// boxed uint ghost ID.
    /// </summary>
    private void processPKstate_Effect(object param)
    {
        if (DisplayMap.mLayerMid == null || Global.mInterClient.mMap == null || Global.mInterClient.mMap.mGhosts == null)
            return;
        lock (Global.mInterClient.mMap.mGhosts)
        {
            if (Global.mInterClient.mMap.mGhosts.ContainsKey(((uint)param).ToString()))
            {
                InterGhost ig = Global.mInterClient.mMap.mGhosts[((uint)param).ToString()];
                if (ig.mType == (int)PlayerType.OBJ_TYPE_HUMAN || ig.mType == (int)PlayerType.OBJ_TYPE_ROBOT)
                {
                    DisplayObjectPlayer player = (DisplayObjectPlayer)DisplayMap.mLayerMid.find_object((uint)param);
                    if (player != null)
                    {
                        DisplayMap.SetGhostName(ig, player);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Payload keys srcid (uint), attacker (int) and change (int). The final damage number is shown
    /// for non-plants when change is nonzero and the main player or its pet is attacker or victim.
    /// The death sound is chosen before player.die() runs because its check reads the state from
    /// before death, so a second death message for the same player plays no sound.
    /// </summary>
    private void processDie(object param)
    {
        Dictionary<object, object> obj = param as Dictionary<object, object>;
        if (obj != null && DisplayMap.mTarget != null)
        {
            DisplayObjectPlayer player = DisplayMap.mLayerMid.find_object((uint)obj["srcid"]) as DisplayObjectPlayer;
            if (player != null)
            {
                uint attacker = Convert.ToUInt32((int)obj["attacker"]);
                DisplayObjectPlayer attack_player = DisplayMap.mLayerMid.find_object(attacker) as DisplayObjectPlayer;
                if (player.mObjectType != (int)PlayerType.OBJ_TYPE_PLANT && (int)obj["change"] != 0)
                {
                    if ((DisplayMap.mTarget != null && attacker == DisplayMap.mTarget.mParam) || (DisplayMap.mTarget != null && (uint)obj["srcid"] == DisplayMap.mTarget.mParam) || (attack_player != null && attack_player.mIsMainSlave == 1) || player.mIsMainSlave == 1)
                    {
                        player.Add_Injury((int)obj["change"], player.mParam, true, (int)InjuryFlagDef.DAMAGE_SHANBI);
                        if ((attacker == DisplayMap.mTarget.mParam && player.mObjectType == (int)PlayerType.OBJ_TYPE_HUMAN) || player.mIsMain == 1)
                        {
                            Msgparam msgParam = new Msgparam();
                            msgParam.msgType = (int)UIMsgDef.UI_MSG_ME_ATTACK_INJURY;
                            Global.mUIReceive.SendMessage("uiToui", msgParam);
                        }
                        //被攻击者是自己
                        if (player.mIsMain == 1)
                        {
                            if (player.mMountReady)
                                player.StartMountTimer();
                        }
                    }
                }
                player.SetHP(0, 0);
                if (player.mParam == Global.mInterClient.mMainCharacter.mID)
                {
                    if (player.mState != DisplayObjectPlayer.STATE_DIE && _mHeroSound != null)
                    {
                        if (Global.mInterClient.mMainCharacter.mGender == Sex.NAN)
                        {
                            _mHeroSound.GetComponent<AudioSource>().volume = 0.5f;
                            _mHeroSound.PlaySound(152);
                        }
                        else
                        {
                            _mHeroSound.GetComponent<AudioSource>().volume = 0.5f;
                            _mHeroSound.PlaySound(153);
                        }
                    }
                }
                player.die();
                // The main character's death also stops movement and any cross-map auto path, then
                // shows either the auto-relive notice or the UI relive dialog, depending on the
                // map's mOptionAutoAlive.
                if (player.mParam == Global.mInterClient.mMainCharacter.mID)
                {
                    HotKeyStateRelive = false;
                    if (mUIMsgRec.mHotKey.OpenHotkey)
                    {
                        HotKeyStateRelive = true;//死亡时收起快捷按钮,复活状态下自动打开.
                        mUIMsgRec.mHotKey.OpenHotkey = false;
                    }
                    //如果主角死亡,停止自动行走
                    DisplayMap.mTarget.StopMove();
                    if (DisplayMap.mIsCrossAuto)
                    {
                        DisplayMap.mIsCrossAuto = false;
                        _xmlDataParse.HideFlyButton();
                    }
                    if (Global.mInterClient.mMap.mOptionAutoAlive != 0) {
                        Global.Alert(PromptString.cRecverAutoRelive);
                    }
                    else
                    {
                        Msgparam msgParam = new Msgparam();
                        msgParam.msgType = (int)UIMsgDef.UI_MSG_ME_NEEDRELIVE;
                        Global.mUIReceive.SendMessage("uiToui", msgParam);
                    }
                }
                else
                {
                    // Another object died: if it was the attack target, auto-fight stops, the
                    // target and last find ID are cleared and the info panel closes; with no
                    // target set, auto-fight also stops. When the auto-fight state is not 0,
                    // target search restarts in those cases. A pending one-attack is finished,
                    // resetting one-skill 100 for non-ZHANSHI jobs.
                    if (DisplayMap.mTarget.AttackTarget != null)
                    {
                        if ((uint)obj["srcid"] == DisplayMap.mTarget.AttackTarget.mParam)
                        {
                            DisplayMap.mStartAutoFight = false;
                            DisplayMap.mTarget.AttackTarget = null;
                            DisplayMap.mLastFindTargetID = 0;
                            mUIMsgRec.OplayerS.OpenOtherPlayer(false, true);
                            if (DisplayMap.mAutoFightState != 0)
                                DisplayMap.mStartFindTarget = true; //再次寻找目标
                        }

                    }
                    else
                    {
                        DisplayMap.mStartAutoFight = false;
                        if (DisplayMap.mAutoFightState != 0)
                            DisplayMap.mStartFindTarget = true; //再次寻找目标
                    }
                    if (DisplayMap.mOneAttack == true)
                    {
                        if (DisplayMap.mOneSkill == 100 && Global.mInterClient.mMainCharacter.mJob != Job.ZHANSHI_INDEX)
                            DisplayMap.mOneSkill = 0;
                        DisplayMap.mOneAttack = false;
                    }
                }
            }
        }
    }
    //处理复活消息
    private void processRelive(object param)
    {
        // Payload key srcid, converted to uint. For the main character, movement stops, the UI is
        // told, and a positive world-level bonus is shown as a buff: mWorldExp 20 gives a text
        // ending in "20 %" under icon buff10 with ID 99.
        Dictionary<object, object> obj = param as Dictionary<object, object>;
        if (obj != null && DisplayMap.mTarget != null)
        {
            uint srcid = Convert.ToUInt32(obj["srcid"]);
            DisplayObjectPlayer player = DisplayMap.mLayerMid.find_object(srcid) as DisplayObjectPlayer;
            if (player != null)
            {
                if (srcid == Global.mInterClient.mMainCharacter.mID)//复活的是自己
                {
                    if (!mUIMsgRec.mHotKey.OpenHotkey && HotKeyStateRelive)
                    {
                        HotKeyStateRelive = false;
                        mUIMsgRec.mHotKey.OpenHotkey = true;
                    }//死亡时收起快捷按钮,复活状态下自动打开.
                    DisplayMap.mTarget.StopMove();
                    Msgparam msgParam = new Msgparam();
                    msgParam.msgType = (int)UIMsgDef.UI_MSG_ME_RELIVE_SUCCESS;
                    Global.mUIReceive.SendMessage("uiToui", msgParam);
                    if (DisplayMap.mWorldExp > 0)
                    {
                        string val = "世界等级经验加成 " + DisplayMap.mWorldExp + " %";
                        Buff.CreateBuffItem("buff10", 99, val, 0);
                    }
                }
                // A monster that is not in the death state is only flagged isRelive and left as it
                // is. Otherwise each equipment and effect sprite that exists is reset to the
                // "default" sprite and hidden before relive() runs.
                if (player.mObjectType == (int)PlayerType.OBJ_TYPE_MONSTER && player.mState != DisplayObjectPlayer.STATE_DIE)
                {
                    player.isRelive = true;
                    return;
                }
                if (player.Clothing_sprite != null)
                {
                    player.Clothing_sprite.SetSprite(DisplayMap.GameItem, "default");
                    player.Clothing_sprite.gameObject.SetActive(false);
                }
                if (player.Weapon_sprite != null)
                {
                    player.Weapon_sprite.SetSprite(DisplayMap.GameItem, "default");
                    player.Weapon_sprite.gameObject.SetActive(false);
                }
                if (player.Wing_sprite != null)
                {
                    player.Wing_sprite.SetSprite(DisplayMap.GameItem, "default");
                    player.Wing_sprite.gameObject.SetActive(false);
                }
                if (player.Mount_sprite != null)
                {
                    player.Mount_sprite.SetSprite(DisplayMap.GameItem, "default");
                    player.Mount_sprite.gameObject.SetActive(false);
                }
                if (player.mEffect != null)
                {
                    player.mEffect.SetSprite(DisplayMap.GameItem, "default");
                    player.mEffect.gameObject.SetActive(false);
                }
                player.relive();

            }
        }
    }
    /// <summary>
    /// Payload keys srcid (uint) and newhp, change, flags and attacker (int). Under auto-fight
    /// state 1, a hit that leaves the main player at half its maximum HP or less, dealt by a human
    /// on a map not containing fb4, pk or lwc and with the hook9 preference set to 1, stops the
    /// hook, uses a random item and restarts the hook one second later. Dividing by float keeps the
    /// ratio from truncating: 450 of 1000 gives 0.45 and triggers.
    /// </summary>
    private void ProcessInjury(object param)
    {
        Dictionary<object, object> obj = param as Dictionary<object, object>;
        if (obj != null && DisplayMap.mTarget != null)
        {
            uint id = (uint)obj["srcid"];
            int hp = (int)obj["newhp"];
            int change = (int)obj["change"];
            int flags = (int)obj["flags"];
            uint attacker = Convert.ToUInt32((int)obj["attacker"]);
            if (DisplayMap.mAutoFightState == 1)
            {
                if (id == DisplayMap.mTarget.mParam)
                {

                    if (hp / (float)Global.mInterClient.mMainCharacter.mMaxHp <= 0.5f)
                    {
                        if (Global.mInterClient != null && Global.mInterClient.mMap != null)
                        {
                            if (!Global.mInterClient.mMap.mMap_ID.Contains("fb4") 
                                && !Global.mInterClient.mMap.mMap_ID.Contains("pk")
                                && !Global.mInterClient.mMap.mMap_ID.Contains("lwc") 
                                && PlayerPrefs.HasKey("hook9")
                                && PlayerPrefs.GetInt("hook9") == 1)
                            {
                                lock (Global.mInterClient.mMap.mGhosts)
                                {
                                    if (Global.mInterClient.mMap.mGhosts.ContainsKey(attacker.ToString()))
                                    {
                                        InterGhost WhoKill = Global.mInterClient.mMap.mGhosts[attacker.ToString()];
                                        if (WhoKill.mType == (int)PlayerType.OBJ_TYPE_HUMAN)
                                        {
                                            _hookController.StopHook();

                                            _hookController.AutoUseRandomItem(false);
                                            // CancelInvoke drops a restart that is already
                                            // pending, so repeated hits keep pushing the restart
                                            // one second past the latest hit.
                                            CancelInvoke("StartHook");
                                            Invoke("StartHook", 1f);
                                        }
                                    }
                                }
                            }

                        }

                    }
                }
            }
            // The bar uses the message's new HP against the ghost's maximum, or empty when the
            // ghost is dead, and the hurt animation plays. Damage numbers appear only when the
            // main player or its pet is attacker or victim.
            DisplayObjectPlayer player = (DisplayObjectPlayer)DisplayMap.mLayerMid.find_object(id);
            lock (Global.mInterClient.mMap.mGhosts)
            {
                if (player != null && Global.mInterClient.mMap.mGhosts.ContainsKey(id.ToString()))
                {
                    InterGhost ig = Global.mInterClient.mMap.mGhosts[id.ToString()];
                    if (ig.mDead > 0)
                        player.SetHP(0, 0);
                    else
                        player.SetHP(hp, ig.mMaxHp);
                    player.injury();
                    DisplayObjectPlayer attack_player = DisplayMap.mLayerMid.find_object(attacker) as DisplayObjectPlayer;
                    //如果被攻击的是自己,或者攻击者是自己,或者攻击者或被攻击者是宝宝
                    if (attacker == DisplayMap.mTarget.mParam || id == DisplayMap.mTarget.mParam || (attack_player != null && attack_player.mIsMainSlave == 1 || player.mIsMainSlave == 1))
                    {
                        player.Add_Injury(change, attacker, false, flags);
                        if (player.mIsMain == 1)
                        {
                            if (player.mMountReady)
                                player.StartMountTimer();
                        }
                        // When a hidden player attacks the main player under a display cap, the
                        // attacker is made visible. With cap 0 it is unhidden directly. Otherwise,
                        // if the visible set is full, visible players are hidden one by one from a
                        // snapshot copy, which lets the loop remove from UnHideObjs, until the
                        // count drops below the cap; then the attacker is added. With cap 3 and 3
                        // visible, one is hidden and the attacker becomes the third. Sprites turn
                        // on only while PlayerHide is off.
                        if (id == DisplayMap.mTarget.mParam && attack_player != null)
                        {
                            if (DisplayMap.mShowPlayerNum != -1)
                            {
                                if (attack_player.HideObj)
                                {
                                    switch (DisplayMap.mShowPlayerNum)
                                    {
                                        case 0:
                                            attack_player.HideObj = false;
                                            if (!DisplayMap.mLayerMid.UnHideObjs.ContainsKey(attack_player.mParam))
                                            {
                                                DisplayMap.mLayerMid.UnHideObjs.Add(attack_player.mParam, attack_player);
                                            }
                                            if (DisplayMap.mLayerMid.HideObjs.ContainsKey(attack_player.mParam))
                                            {
                                                DisplayMap.mLayerMid.HideObjs.Remove(attack_player.mParam);
                                            }
                                            if (!DisplayMap.PlayerHide)
                                            {
                                                attack_player.Clothing_sprite.gameObject.SetActive(true);
                                                attack_player.Weapon_sprite.gameObject.SetActive(true);
                                                attack_player.Wing_sprite.gameObject.SetActive(true);
                                                attack_player.Mount_sprite.gameObject.SetActive(true);
                                            }
                                            break;
                                        default:
                                            attack_player.HideObj = false;
                                            if (DisplayMap.mLayerMid.UnHideObjs.Count >= DisplayMap.mShowPlayerNum)
                                            {
                                                foreach (DisplayPixesObject dpo in new ArrayList(DisplayMap.mLayerMid.UnHideObjs.Values))
                                                {
                                                    if (!DisplayMap.mLayerMid.HideObjs.ContainsKey(dpo.mParam))
                                                    {
                                                        DisplayMap.mLayerMid.HideObjs.Add(dpo.mParam, dpo);
                                                    }

                                                    dpo.Clothing_sprite.gameObject.SetActive(false);
                                                    dpo.Weapon_sprite.gameObject.SetActive(false);
                                                    dpo.Wing_sprite.gameObject.SetActive(false);
                                                    dpo.Mount_sprite.gameObject.SetActive(false);
                                                    dpo.HideObj = true;
                                                    DisplayMap.mLayerMid.UnHideObjs.Remove(dpo.mParam);
                                                    if (DisplayMap.mLayerMid.UnHideObjs.Count < DisplayMap.mShowPlayerNum)
                                                    {
                                                        break;
                                                    }
                                                }

                                            }
                                            if (!DisplayMap.mLayerMid.UnHideObjs.ContainsKey(attack_player.mParam))
                                            {
                                                DisplayMap.mLayerMid.UnHideObjs.Add(attack_player.mParam, attack_player);
                                            }
                                            if (DisplayMap.mLayerMid.HideObjs.ContainsKey(attack_player.mParam))
                                            {
                                                DisplayMap.mLayerMid.HideObjs.Remove(attack_player.mParam);
                                            }
                                            if (!DisplayMap.PlayerHide)
                                            {
                                                attack_player.Clothing_sprite.gameObject.SetActive(true);
                                                attack_player.Weapon_sprite.gameObject.SetActive(true);
                                                attack_player.Wing_sprite.gameObject.SetActive(true);
                                                attack_player.Mount_sprite.gameObject.SetActive(true);
                                            }
                                            break;
                                    }
                                    player.headgearPos();
                                }
                            }
                        }
                    }
                    //播放自己受伤的音效
                    if (id == Global.mInterClient.mMainCharacter.mID && player != null)
                    {
                        if(_mHeroSound != null)
                        {
                            if(Global.mInterClient.mMainCharacter.mGender == Sex.NAN)
                            {
                                _mHeroSound.GetComponent<AudioSource>().volume = 1;
                                player._mHeroSound.PlaySound(150);
                            }
                            else
                            {
                                _mHeroSound.GetComponent<AudioSource>().volume = 1;
                                player._mHeroSound.PlaySound(151);
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Target of Invoke("StartHook") in ProcessInjury; it restarts hooking.
    /// </summary>
    private void StartHook()
    {
        _hookController.BeginHook();
    }
    /// <summary>
    /// Payload is a Dictionary&lt;string, object&gt; with ID (uint) and status (InterStatus). Only
    /// the status ID from the message is used; the status itself is read from the ghost's own
    /// mStatus table. A positive duration updates the existing buff icon through Buff_Hander with
    /// ChangeBuff true; a zero or negative one clears the matching colour flags and, for the main
    /// character, removes the icon. A status the ghost does not hold changes nothing.
    /// </summary>
    private void processPlayer_BuffChange(object param)
    {
        Dictionary<string, object> obj = param as Dictionary<string, object>;
        if (obj != null)
        {
            uint id = (uint)obj["ID"];
            if (id != 0 && DisplayMap.mLayerMid != null)
            {
                lock (Global.mInterClient.mMap.mGhosts)
                {
                    if (Global.mInterClient.mMap.mGhosts.ContainsKey(id.ToString()))
                    {
                        InterGhost ig = null;
                        ig = Global.mInterClient.mMap.mGhosts[id.ToString()];
                        if (ig != null)
                        {
                            InterStatus ns = (InterStatus)obj["status"];
                            bool isMain = false;
                            if (DisplayMap.mTarget != null && ig.mID == DisplayMap.mTarget.mParam)
                            {
                                isMain = true;
                            }
                            DisplayPixesObject dpo = DisplayMap.mLayerMid.find_object(id);
                            if (dpo != null)
                            {
                                bool mofadunbegin = false;
                                int type = ns.id;
                                uint time = Global.getTime() / 1000;
                                if (ig.mStatus.ContainsKey(ns.id))
                                {
                                    ns = ig.mStatus[ns.id];
                                    if (ns != null && ns.dura > 0)
                                    {
                                        mofadunbegin = Buff_Hander(isMain, type, ns, dpo, mofadunbegin, true);
                                    }
                                    else if (ns != null)
                                    {
                                        switch (type)
                                        {
                                            case InterStatusDef.STATUS_MOFADUN:
                                                dpo.mMofadun = false;
                                                break;
                                            case InterStatusDef.STATUS_ALPHA_COLOR:
                                                dpo.mAlphaColor = false;
                                                break;
                                            case InterStatusDef.STATUS_GREEN_COLOR:
                                                dpo.mGreenColor = false;
                                                break;
                                            case InterStatusDef.STATUS_MABIYE:
                                                dpo.mGrayColor = false;
                                                dpo.mPetrifaction = false;
                                                break;
                                        }
                                        if (isMain)
                                            Buff.RemoveBuffItem(type);
                                    }
                                }
                                // A shield that has just switched on plays the skill412 effect on
                                // the object at its pixel position through processPlay_Effect,
                                // which in turn animates the cast and marks the shield as started.
                                if (mofadunbegin)
                                {
                                    Dictionary<object, object> shieldEffect = new Dictionary<object, object>();
                                    shieldEffect["skill_name"] = "skill412";
                                    shieldEffect["skill_type"] = (int)SkillTypeConstant.SKILL_TYPE_MAGIC;
                                    shieldEffect["paramID"] = dpo.mParam;
                                    shieldEffect["resID"] = 0;
                                    shieldEffect["ownerID"] = dpo.mParam;
                                    shieldEffect["paramX"] = dpo.mPixelPositionX;
                                    shieldEffect["paramY"] = dpo.mPixelPositionY;
                                    processPlay_Effect(shieldEffect);
                                }
                            }
                            // The main character's icon bar is finalised after the change even
                            // when no display object was found.
                            if (isMain)
                                Buff.InitOver();
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Applies one active status: for the main character it updates the icon (ChangeBuff true) or
    /// creates it (false) with an icon key, the status type, a text and the duration, and a few
    /// types also set colour flags on the object. The shield type is the only one that changes the
    /// return value: true when the shield goes from off to on, false when it was already on; every
    /// other type passes mofadunbegin through unchanged.
    /// </summary>
    private bool Buff_Hander(bool isMain, int i, InterStatus ns, DisplayPixesObject obj, bool mofadunbegin, bool ChangeBuff)
    {
        switch (i)
        {
            case InterStatusDef.STATUS_MOFADUN:
                if (obj.mMofadun == true)
                {
                    mofadunbegin = false;
                }
                else
                {
                    mofadunbegin = true;
                    obj.mMofadun = true;
                }
                break;
            case InterStatusDef.STATUS_ALPHA_COLOR:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff2", i, PromptString.cStatusYingshen, ns.dura);
                    else
                        Buff.CreateBuffItem("buff2", i, PromptString.cStatusYingshen, ns.dura);
                }

                obj.mAlphaColor = true;
                break;
            case InterStatusDef.STATUS_MOCONGSHENPIHU:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff13", i, PromptString.cStatusMoshenpihu, ns.dura);
                    else
                        Buff.CreateBuffItem("buff13", i, PromptString.cStatusMoshenpihu, ns.dura);
                }
                break;
            case InterStatusDef.STATUS_DAOSHENPIHU:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff8", i, PromptString.cStatusDoushenpihu, ns.dura);
                    else
                        Buff.CreateBuffItem("buff8", i, PromptString.cStatusDoushenpihu, ns.dura);
                }
                break;
            case InterStatusDef.STATUS_ZHONGDU:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff15", i, PromptString.cStatusZhongdu, ns.dura);
                    else
                        Buff.CreateBuffItem("buff15", i, PromptString.cStatusZhongdu, ns.dura);
                }
                break;
            case InterStatusDef.STATUS_GREEN_COLOR:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff15", i, PromptString.cStatusZhongduJianshaofangyu, ns.dura);
                    else
                        Buff.CreateBuffItem("buff15", i, PromptString.cStatusZhongduJianshaofangyu, ns.dura);
                }

                obj.mGreenColor = true;
                break;
            case InterStatusDef.STATUS_RECOV_SPEED:
                if (isMain)
                {
                    string recoverDesc = string.Empty;
                    // param packs two amounts: the low byte is MP and the next byte HP. param 5123
                    // (0x1403) shows 20 HP and 3 MP.
                    int mp = ns.param & 0xFF;
                    int hp = (ns.param & 0xFF00) >> 8;
                    recoverDesc += PromptString.cStatusHuifuHP + " " + hp + " " + PromptString.cItemTipDian + "\n" + PromptString.cStatusHuifuMP + " " + mp + " " + PromptString.cItemTipDian;
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff16", i, recoverDesc, ns.dura);
                    else
                        Buff.CreateBuffItem("buff16", i, recoverDesc, ns.dura);
                }
                break;
            case InterStatusDef.STATUS_EXP_MULTIPLE:
                if (isMain)
                {
                    // param is divided by 100 and printed with one decimal before the percent
                    // sign, so 150 shows 1.5%; the drop-chance and WUDI texts below use the same
                    // formula.
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff10", i, PromptString.cStatusExpMul + Convert.ToDouble(ns.param / (float)100).ToString("0.0") + "%", ns.dura);
                    else
                        Buff.CreateBuffItem("buff10", i, PromptString.cStatusExpMul + Convert.ToDouble(ns.param / (float)100).ToString("0.0") + "%", ns.dura);
                }


                break;
            case InterStatusDef.STATUS_AC_ADD:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff8", i, PromptString.cStatusACAdd + ns.param + PromptString.cItemTipDian, ns.dura);
                    else
                        Buff.CreateBuffItem("buff8", i, PromptString.cStatusACAdd + ns.param + PromptString.cItemTipDian, ns.dura);
                }

                break;
            case InterStatusDef.STATUS_MAC_ADD:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff13", i, PromptString.cStatusMACAdd + ns.param + PromptString.cItemTipDian, ns.dura);
                    else
                        Buff.CreateBuffItem("buff13", i, PromptString.cStatusMACAdd + ns.param + PromptString.cItemTipDian, ns.dura);
                }

                break;
            case InterStatusDef.STATUS_DC_ADD:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff9", i, PromptString.cStatusDCAdd + ns.param + PromptString.cItemTipDian, ns.dura);
                    else
                        Buff.CreateBuffItem("buff9", i, PromptString.cStatusDCAdd + ns.param + PromptString.cItemTipDian, ns.dura);
                }

                break;
            case InterStatusDef.STATUS_MC_ADD:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff12", i, PromptString.cStatusMCAdd + ns.param + PromptString.cItemTipDian, ns.dura);
                    else
                        Buff.CreateBuffItem("buff12", i, PromptString.cStatusMCAdd + ns.param + PromptString.cItemTipDian, ns.dura);
                }

                break;
            case InterStatusDef.STATUS_SC_ADD:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff6", i, PromptString.cStatusSCAdd + ns.param + PromptString.cItemTipDian, ns.dura);
                    else
                        Buff.CreateBuffItem("buff6", i, PromptString.cStatusSCAdd + ns.param + PromptString.cItemTipDian, ns.dura);
                }
                break;
            case InterStatusDef.STATUS_MONSTER_DROP_PROB_ADD://怪物掉落 增加概率 
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff9", i, PromptString.cStatusMonDropAddProb + Convert.ToDouble(ns.param / (float)100).ToString("0.0") + "%", ns.dura);
                    else
                        Buff.CreateBuffItem("buff9", i, PromptString.cStatusMonDropAddProb + Convert.ToDouble(ns.param / (float)100).ToString("0.0") + "%", ns.dura);
                }
                break;
            case InterStatusDef.STATUS_PAODIAN:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff5", i, PromptString.cStatusPaoDian, ns.dura);
                    else
                        Buff.CreateBuffItem("buff5", i, PromptString.cStatusPaoDian, ns.dura);
                }
                break;
            case InterStatusDef.STATUS_WUDI:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff1", i, PromptString.cStatusWudi + Convert.ToDouble(ns.param / (float)100).ToString("0.0") + "%", ns.dura);
                    else
                        Buff.CreateBuffItem("buff1", i, PromptString.cStatusWudi + Convert.ToDouble(ns.param / (float)100).ToString("0.0") + "%", ns.dura);
                }
                break;
            case InterStatusDef.STATUS_MOFADUN_BIG:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff2", i, PromptString.cStatusYingshengBig, ns.dura);
                    else
                        Buff.CreateBuffItem("buff2", i, PromptString.cStatusYingshengBig, ns.dura);
                }
                break;
            case InterStatusDef.STATUS_Dead_THING_PROTECT:
                if (isMain)
                {
                    // Unlike the other percentage texts, this one prints param itself with one
                    // decimal, so 30 shows 30.0%.
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff21", i, PromptString.cStatusSiwangwupingbaohu + Convert.ToDouble(ns.param).ToString("0.0") + "%", ns.dura);
                    else
                        Buff.CreateBuffItem("buff21", i, PromptString.cStatusSiwangwupingbaohu + Convert.ToDouble(ns.param).ToString("0.0") + "%", ns.dura);
                }
                break;
            case InterStatusDef.STATUS_PKVALUE_DEL:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff18", i, PromptString.cStatusPKDown1 + ns.param + PromptString.cStatusPKDown2, ns.dura);
                    else
                        Buff.CreateBuffItem("buff18", i, PromptString.cStatusPKDown1 + ns.param + PromptString.cStatusPKDown2, ns.dura);
                }
                break;
            case InterStatusDef.STATUS_MABIYE:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff11", i, PromptString.cStatusMabi, ns.dura);
                    else
                        Buff.CreateBuffItem("buff11", i, PromptString.cStatusMabi, ns.dura);
                }

                obj.mPetrifaction = true;
                obj.mGrayColor = true;
                break;
            case InterStatusDef.STATUS_BATTER_ADD_HP:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff4", i, "增加生命值:" + ns.param, ns.dura);
                    else
                        Buff.CreateBuffItem("buff4", i, "增加生命值:" + ns.param, ns.dura);
                }
                break;
            case InterStatusDef.STATUS_BATTER_ADD_MP:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff12", i, "增加魔法值:" + ns.param, ns.dura);
                    else
                        Buff.CreateBuffItem("buff12", i, "增加魔法值:" + ns.param, ns.dura);
                }
                break;
            case InterStatusDef.STATUS_MULTI_ATTACK:
                //攻击者造成的伤害增加ns.param万分
                if (isMain)
                {
                    // param is in ten-thousandths added to 1 and printed with two decimals, so
                    // 2500 shows 1.25; STATUS_TOP_ALL_UP uses the same formula.
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff7", i, "多倍攻击:" + Convert.ToDouble(ns.param / (float)10000 + 1).ToString("0.00") + "倍", ns.dura);
                    else
                        Buff.CreateBuffItem("buff7", i, "多倍攻击:" + Convert.ToDouble(ns.param / (float)10000 + 1).ToString("0.00") + "倍", ns.dura);
                }
                break;
            //宝石精华 
            case InterStatusDef.STATUS_HP_ADD_HP_GEM:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff4", i, "宝石精华增加生命值:" + ns.param, ns.dura);
                    else
                        Buff.CreateBuffItem("buff4", i, "宝石精华增加生命值:" + ns.param, ns.dura);
                }
                break;
            case InterStatusDef.STATUS_HP_ADD_AC_GEM:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff8", i, "宝石精华增加物理防御:" + ns.param, ns.dura);
                    else
                        Buff.CreateBuffItem("buff8", i, "宝石精华增加物理防御:" + ns.param, ns.dura);
                }
                break;
            case InterStatusDef.STATUS_HP_ADD_MAC_GEM:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff13", i, "宝石精华增加魔法防御:" + ns.param, ns.dura);
                    else
                        Buff.CreateBuffItem("buff13", i, "宝石精华增加魔法防御:" + ns.param, ns.dura);
                }
                break;
            case InterStatusDef.STATUS_HP_ADD_DC_GEM:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff9", i, "宝石精华增加物理攻击:" + ns.param, ns.dura);
                    else
                        Buff.CreateBuffItem("buff9", i, "宝石精华增加物理攻击:" + ns.param, ns.dura);
                }
                break;
            case InterStatusDef.STATUS_HP_ADD_MC_GEM:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff12", i, "宝石精华增加魔法攻击:" + ns.param, ns.dura);
                    else
                        Buff.CreateBuffItem("buff12", i, "宝石精华增加魔法攻击:" + ns.param, ns.dura);
                }
                break;
            case InterStatusDef.STATUS_HP_ADD_SC_GEM:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff6", i, "宝石精华增加道术攻击:" + ns.param, ns.dura);
                    else
                        Buff.CreateBuffItem("buff6", i, "宝石精华增加道术攻击:" + ns.param, ns.dura);
                }
                break;
            case InterStatusDef.STATUS_YAOSHEN:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff5", i, "经验宝石打怪经验加成30%", ns.dura);
                    else
                        Buff.CreateBuffItem("buff5", i, "经验宝石打怪经验加成30%", ns.dura);
                }
                break;
            case InterStatusDef.STATUS_YAOSHENXIAO:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff17", i, "经验宝石未激活，请穿戴在身上.:" + ns.param, ns.dura);
                    else
                        Buff.CreateBuffItem("buff17", i, "经验宝石未激活，请穿戴在身上.:" + ns.param, ns.dura);
                }
                break;
            case InterStatusDef.STATUS_RONGYAO_ALL_BUFF:
                if (isMain)
                {
                    // param / 100 as a float, printed without fixed decimals, so 550 shows 5.5%.
                    float param = ns.param / 100.0f;
                    string str = "皇城荣耀：" + "全属性提升" + param + "%";
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff23", i, str, ns.dura);
                    else
                        Buff.CreateBuffItem("buff23", i, str, ns.dura);
                }
                break;
            //戒骄戒躁.
            case InterStatusDef.STATUS_JIEJIAOJIEZAO_ALL_BUFF:
                if (isMain)
                {
                    float param = ns.param / 100.0f;
                    string str = "戒骄戒躁：" + "全属性提升" + param + "%";
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff23", i, str, ns.dura);
                    else
                        Buff.CreateBuffItem("buff23", i, str, ns.dura);
                }
                break;
            case InterStatusDef.STATUS_TOP_ALL_UP:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff22", i, "全属性提升:" + Convert.ToDouble(ns.param / (float)10000 + 1).ToString("0.00") + "倍", ns.dura);
                    else
                        Buff.CreateBuffItem("buff22", i, "全属性提升:" + Convert.ToDouble(ns.param / (float)10000 + 1).ToString("0.00") + "倍", ns.dura);
                }
                break;
            case InterStatusDef.STATUS_JINJIABAO_DC:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff8", i, "最大物防提升:" + ns.param + PromptString.cItemTipDian + "\n最小物防提升:" + ns.param + PromptString.cItemTipDian, ns.dura);
                    else
                        Buff.CreateBuffItem("buff8", i, "最大物防提升:" + ns.param + PromptString.cItemTipDian + "\n最小物防提升:" + ns.param + PromptString.cItemTipDian, ns.dura);
                }
                break;
            case InterStatusDef.STATUS_JINJIABAO_MAC:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff13", i, "最大魔防提升:" + ns.param + PromptString.cItemTipDian + "\n最小魔防提升:" + ns.param + PromptString.cItemTipDian, ns.dura);
                    else
                        Buff.CreateBuffItem("buff13", i, "最大魔防提升:" + ns.param + PromptString.cItemTipDian + "\n最小魔防提升:" + ns.param + PromptString.cItemTipDian, ns.dura);
                }
                break;
            case InterStatusDef.STATUS_JINJIABAO_MC:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff9", i, "最大物攻提升:" + ns.param + PromptString.cItemTipDian + "\n最小物攻提升:" + ns.param + PromptString.cItemTipDian, ns.dura);
                    else
                        Buff.CreateBuffItem("buff9", i, "最大物攻提升:" + ns.param + PromptString.cItemTipDian + "\n最小物攻提升:" + ns.param + PromptString.cItemTipDian, ns.dura);
                }
                break;
            case InterStatusDef.STATUS_JINJIABAO_SC:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff12", i, "最大魔攻提升:" + ns.param + PromptString.cItemTipDian + "\n最小魔攻提升:" + ns.param + PromptString.cItemTipDian, ns.dura);
                    else
                        Buff.CreateBuffItem("buff12", i, "最大魔攻提升:" + ns.param + PromptString.cItemTipDian + "\n最小魔攻提升:" + ns.param + PromptString.cItemTipDian, ns.dura);
                }
                break;
            case 46:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff6", i, "最大道攻提升:" + ns.param + PromptString.cItemTipDian + "\n最小道攻提升:" + ns.param + PromptString.cItemTipDian, ns.dura);
                    else
                        Buff.CreateBuffItem("buff6", i, "最大道攻提升:" + ns.param + PromptString.cItemTipDian + "\n最小道攻提升:" + ns.param + PromptString.cItemTipDian, ns.dura);
                }
                break;
            case 48:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff24", i, "全职业攻击提升：" + ns.param, ns.dura);
                    else
                        Buff.CreateBuffItem("buff24", i, "全职业攻击提升：" + ns.param, ns.dura);
                }
                break;
            case InterStatusDef.STATUS_SHANBI_CHANCE_UP:
                if (isMain)
                {
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff0", i, PromptString.cStatusFashenlindun + "，获得伤害减免", ns.dura);
                    else
                        Buff.CreateBuffItem("buff0", i, PromptString.cStatusFashenlindun + "，获得伤害减免", ns.dura);
                }
                break;
            case InterStatusDef.STATUS_VIP_DAMAGE_ADD:
                if (isMain)
                {
                    int pam = ns.param;
                    string Bstr = "VIP伤害提升：" + pam + "%";
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff25", i, Bstr, ns.dura);
                    else
                        Buff.CreateBuffItem("buff25", i, Bstr, ns.dura);

                }
                break;
            case InterStatusDef.STATUS_SVIP_STATUS_ATTR_ADD:
                if (isMain)
                {
                    // param packs two numbers: the thousands go into the second figure of the text
                    // and the remainder into the first, so 15020 shows 20% and then 15%.
                    int pam = ns.param;
                    int vipAttr = pam / 1000;
                    int damagePercent = pam - (vipAttr * 1000);
                    string Bstr = "SVIP生命提升：" + damagePercent + "%；\n伤害提升：" + vipAttr + "%";
                    if (ChangeBuff)
                        Buff.BuffItemChange("buff25", i, Bstr, ns.dura);
                    else
                        Buff.CreateBuffItem("buff25", i, Bstr, ns.dura);
                }
                break;
        }
        return mofadunbegin;
    }
    //buff图标处理
    private void processPlayer_Buff(object param)
    {
        uint id = (uint)param;
        if (id != 0 && DisplayMap.mLayerMid != null)
        {

            lock (Global.mInterClient.mMap.mGhosts)
            {
                if (Global.mInterClient.mMap.mGhosts.ContainsKey(id.ToString()))
                {
                    InterGhost ig = null;
                    ig = Global.mInterClient.mMap.mGhosts[id.ToString()];
                    if (ig != null)
                    {
                        bool isMain = false;
                        if (DisplayMap.mTarget != null && ig.mID == DisplayMap.mTarget.mParam)
                        {

                            Buff.Init();
                            isMain = true;
                        }
                        DisplayPixesObject obj = DisplayMap.mLayerMid.find_object(id);
                        if (obj != null)
                        {
                            obj.mAlphaColor = false;
                            obj.mGreenColor = false;
                            obj.mBlueColor = false;
                            obj.mPetrifaction = false;
                            bool mofadunbegin = false;
                            obj.mGrayColor = false;
                            uint time = Global.getTime() / 1000;
                            int type = 0;
                            foreach (object key in ig.mStatus.Keys)
                            {
                                type = (int)key;
                                InterStatus ns = ig.mStatus[type];
                                if (ns != null && ns.dura > 0)
                                {
                                    mofadunbegin = Buff_Hander(isMain, type, ns, obj, mofadunbegin, false);
                                }
                                else if (ns != null)
                                {
                                    switch (type)
                                    {
                                        case InterStatusDef.STATUS_MOFADUN:
                                            obj.mMofadun = false;
                                            break;
                                        case InterStatusDef.STATUS_ALPHA_COLOR:
                                            obj.mAlphaColor = false;
                                            break;
                                        case InterStatusDef.STATUS_GREEN_COLOR:
                                            obj.mGreenColor = false;
                                            break;
                                        case InterStatusDef.STATUS_MABIYE:
                                            obj.mGrayColor = false;
                                            obj.mPetrifaction = false;
                                            break;
                                    }
                                    if (isMain)
                                        Buff.RemoveBuffItem(type);
                                }
                            }
                            if (mofadunbegin)
                            {
                                Dictionary<object, object> shieldEffect = new Dictionary<object, object>();
                                shieldEffect["skill_name"] = "skill412";
                                shieldEffect["skill_type"] = (int)SkillTypeConstant.SKILL_TYPE_MAGIC;
                                shieldEffect["paramID"] = obj.mParam;
                                shieldEffect["resID"] = 0;
                                shieldEffect["ownerID"] = obj.mParam;
                                shieldEffect["paramX"] = obj.mPixelPositionX;
                                shieldEffect["paramY"] = obj.mPixelPositionY;
                                processPlay_Effect(shieldEffect);
                            }
                        }
                        // Ring buffs are rechecked and the bar finalised only for the main
                        // character, after all statuses are applied.
                        if (isMain)
                        {
                            CheckRingBuff();
                            Buff.InitOver();
                        }
                    }
                }
            }
        }

    }
    /// <summary>
    /// The lowest bit of mEquipEffect drives the paralysis mark, read as the last character of its
    /// binary string. mEquipEffect 5 ("101") adds the mark if it is missing, and 6 ("110") destroys
    /// an existing one; the mark sits at (-76, 40) with scale 120.
    /// </summary>
    public void CheckParalysis(DisplayPixesObject obj)
    {
        string bits = Convert.ToString(obj.mEquipEffect, 2);
        if (bits[bits.Length - 1] == '1' && obj.ParalysisStat == null)
        {

            GameObject mark = GameObject.Instantiate(Res_Paralysis) as GameObject;
            mark.transform.parent = obj.transform;
            mark.transform.localPosition = new Vector3(-76f, 40f, 0);
            mark.transform.localScale = new Vector3(120, 120, 120);
            obj.ParalysisStat = mark.GetComponent<tk2dSprite>();

        }
        else if (bits[bits.Length - 1] == '0' && obj.ParalysisStat != null)
        {
            GameObject.Destroy(obj.ParalysisStat.gameObject);
        }
    }
    /// <summary>
    /// 检查六大戒指Buff
    /// </summary>
    public void CheckRingBuff()
    {
        // Syncs the ring buff icons with the main character's equip-effect bits. Bit k, counted
        // from the least significant, selects RingID[k]: bit 0 is 50103 and bit 8 is 50111, and
        // higher bits are ignored. mEquipEffect 5 ("101") sets bits 0 and 2, creating icons for
        // 50103 and 50105 and removing the other seven. 50106 has no text case, so its bit creates
        // no icon but still keeps that ID out of the removal list.
        if (Global.mInterClient.mMainCharacter.mItems != null)
        {
            List<int> RingID = new List<int>();
            RingID.Add(50103);
            RingID.Add(50104);
            RingID.Add(50105);
            RingID.Add(50106);
            RingID.Add(50107);
            RingID.Add(50108);
            RingID.Add(50109);
            RingID.Add(50110);
            RingID.Add(50111);

            List<int> newBuff = new List<int>();
            string bits = Convert.ToString(Global.mInterClient.mMainCharacter.mEquipEffect, 2);
            int type = 0;
            for (int i = bits.Length - 1; i >= 0; i--)
            {
                if (bits[i] == '1' && RingID.Count > bits.Length - (i + 1))
                {
                    type = RingID[bits.Length - (i + 1)];
                    switch (type)
                    {
                        case 50103:
                            Buff.CreateBuffItem(type.ToString(), type, "攻击时有一定几率使目标进入麻痹状态；被麻痹的目标将无法移动及反击。", 0);
                            break;
                        case 50104:
                            Buff.CreateBuffItem(type.ToString(), type, "HP每减少1%，则扣除0.6%MP抵御此次伤害。", 0);
                            break;
                        case 50105:
                            Buff.CreateBuffItem(type.ToString(), type, "死亡后立即满血蓝复活。", 0);
                            break;
                        case 50107:
                            Buff.CreateBuffItem(type.ToString(), type, "当受到的伤害大于剩余血量时，强制血量为1，攻击力提升100%，持续5秒。", 0);
                            break;
                        case 50108:
                            Buff.CreateBuffItem(type.ToString(), type, "使用后进入隐身状态，攻击或被招式命中时自动解除隐身。", 0);
                            break;
                        case 50109:
                            Buff.CreateBuffItem(type.ToString(), type, "对目标造成伤害的同时，立即为自身回复当前所造成伤害值20%的血量。", 0);
                            break;
                        case 50110:
                            Buff.CreateBuffItem(type.ToString(), type, "通过祝福油获得的幸运值基础上，额外增加5点幸运值。", 0);
                            break;
                        case 50111:
                            Buff.CreateBuffItem(type.ToString(), type, "自身血量低于50%，免伤5%，对目标造成伤害时，为自身回复当前所造成伤害值30%的血量", 0);
                            break;
                    }
                    newBuff.Add(type);
                }
            }
            // IDs found in newBuff are removed from RingID walking downward, so RingID ends up
            // holding only the rings whose icons must be removed.
            for (int i = RingID.Count - 1; i >= 0; i--)
            {
                if (newBuff.Contains(RingID[i]))
                {
                    RingID.Remove(RingID[i]);
                }
            }
            for (int i = 0; i < RingID.Count; i++)
            {
                Buff.RemoveBuffItem(RingID[i]);
            }
        }
    }
    /// <summary>
    /// Payload key name. The name is stored first, so a player with it who appears later gets the
    /// title in processMapMeet. The first ghost with that name receives the title and the method
    /// returns inside the lock; if no ghost has it, the title object is destroyed.
    /// </summary>
    private void processPlayerTitle(object param)
    {
        Dictionary<object, object> obj = param as Dictionary<object, object>;
        if (obj != null)
        {
            ZhanShenName = (string)obj["name"];
            lock (Global.mInterClient.mMap.mGhosts)
            {
                foreach (InterGhost ig in Global.mInterClient.mMap.mGhosts.Values)
                {
                    if (ig.mName == (string)obj["name"])
                    {
                        SetPlayerTitle(ig.mID);
                        return;
                    }
                }
            }
            if (ZhanShenTitle != null)
            {
                Destroy(ZhanShenTitle);
            }


        }
    }
    /// <summary>
    /// Records the holder ID even when that player is not displayed. When it is displayed, the
    /// shared title object, created on first use, is moved under that player at a fixed offset and
    /// the player's headgear positions are updated; when it is not, the title is destroyed.
    /// </summary>
    private void SetPlayerTitle(uint id)
    {
        if (DisplayMap.mLayerMid == null)
            return;
        DisplayObjectPlayer player = DisplayMap.mLayerMid.find_object(id) as DisplayObjectPlayer;
        ZhanShenID = id;
        if (player != null)
        {
            if (ZhanShenTitle == null)
            {
                ZhanShenTitle = (GameObject)GameObject.Instantiate(Resources.Load("GameController/Player/ZhanShenTitle"));
            }
            ZhanShenTitle.transform.parent = player.gameObject.transform;
            ZhanShenTitle.transform.localPosition = new Vector3(26.6f, 120f, 0);
            ZhanShenTitle.transform.localScale = Vector3.one;
            player.headgearPos();
        }
        else if (ZhanShenTitle != null)
        {
            Destroy(ZhanShenTitle);
        }
    }
    /// <summary>
    /// param must be an InterGhost; the displayed NPC's flag is updated with the same 1 / 10 /
    /// other rule used on creation.
    /// </summary>
    private void processNpcShowFlags(object param)
    {
        InterGhost ig = (InterGhost)param;
        DisplayObjectPlayer player = DisplayMap.mLayerMid.find_object(ig.mID) as DisplayObjectPlayer;
        if (ig != null && player != null)
        {
            switch (ig.mNpcShowFlags)
            {
                case 1:
                    player.Npc_flags.npcFlagAccept();
                    break;
                case 10:
                    player.Npc_flags.npcFlagComlete();
                    break;
                default:
                    player.Npc_flags.gameObject.SetActive(false);
                    break;
            }
        }
    }
    /// <summary>
    /// Handles arrival at the end of a path. The sentinel target name "autofightstart" is replaced
    /// by the task's target name first. Having left the hook point during auto-fight state 1 just
    /// restarts the target search. Within 2 cells of the searched point on the searched map, the
    /// cross-map auto path ends: target (50, 60) and position (52, 59) give differences 2 and 1,
    /// which count as arrived.
    /// </summary>
    private void processGotoEnd()
    {
        if (DisplayMap.mLastFindTargetName == "autofightstart")
        {
            DisplayMap.mLastFindTargetName = _xmlDataParse.FindTaskTargetName(_xmlDataParse.mTaskHtml);
        }
        DisplayMap.mIsPickUpItem = 0;
        XmlDataParse.PointerStatus = false;
        if (DisplayMap.mIsOutHookPoint && DisplayMap.mAutoFightState == 1)
        {
            DisplayMap.mIsOutHookPoint = false;
            DisplayMap.mStartFindTarget = true;
            return;
        }
        if (DisplayMap.mTarget == null)
            return;
        if (Global.mInterClient != null && Global.mInterClient.mMap != null)
        {
            if (Global.mInterClient.mMap.mMap_ID == DisplayMap.mLastFindMap && Math.Abs(DisplayMap.mTarget.mLogicPositionX - DisplayMap.mLastFindMapX) <= 2 && Math.Abs(DisplayMap.mTarget.mLogicPositionY - DisplayMap.mLastFindMapY) <= 2)
            {
                DisplayMap.mIsCrossAuto = false;
                if (_xmlDataParse.mFlyButton.activeSelf)
                {
                    _xmlDataParse.HideFlyButton();
                }
            }
        }
        // A one-attack with a target already set starts auto-fight at once and skips the ghost
        // scan.
        if (DisplayMap.mTarget.AttackTarget != null && DisplayMap.mOneAttack)
        {
            if (DisplayMap.mTarget._hookController != null)
                DisplayMap.mUseSkillNowFlag = true;
            DisplayMap.mStartAutoFight = true;
            return;
        }
        // Scans the ghosts in the table's enumeration order and acts on those matching the search;
        // several matches return at once and end the scan. Each human, monster, plant or item
        // visited on the way ends any NPC talk, so the outcome can depend on the order in which
        // ghosts are stored.
        lock (Global.mInterClient.mMap.mGhosts)
        {
            foreach (InterGhost ig in Global.mInterClient.mMap.mGhosts.Values)
            {
                switch (ig.mType)
                {
                    // An NPC named as the search target sets the talk state, is selected, ringed
                    // and voiced, and talk option "100" is requested. If a dialog is already open
                    // for this NPC, nothing more is done.
                    case (int)PlayerType.OBJ_TYPE_NPC:
                        if (ig.mName == DisplayMap.mLastFindTargetName)
                        {
                            TalkToNpc = true;
                            LastFindNpcName = ig.mName;
                            LastFindNpcID = ig.mID;
                            DisplayMap.mIsCrossAuto = false;
                            if (mUIMsgRec._dialogController.gameObject.activeSelf || mUIMsgRec._dialogControllerSpecial.gameObject.activeSelf)
                            {
                                if (_xmlDataParse.mTalkNPCName == ig.mName)
                                    return;
                            }
                            if (DisplayMap.mLayerMid != null)
                            {
                                mTalkNpc = DisplayMap.mLayerMid.find_object(LastFindNpcID);
                                if (mTalkNpc != null)
                                {
                                    DisplayMap.mTarget.AttackTarget = mTalkNpc;
                                    ShowSelectedRing(mTalkNpc.transform.position);
                                    _xmlDataParse.PlayNpcSound(LastFindNpcName, mTalkNpc.transform.position);
                                }
                            }
                            Global.mInterClient.NpcTalk((int)LastFindNpcID, "100");
                            return;
                        }
                        break;
                    // A human equal to mMonTarget, while the attack target is still displayed,
                    // starts auto-fight, with immediate skill use when the main player has a hook
                    // controller.
                    case (int)PlayerType.OBJ_TYPE_HUMAN:
                        NpcTalkOver();
                        if (DisplayMap.mTarget != null && DisplayMap.mTarget.AttackTarget != null && ig.mID == DisplayMap.mMonTarget)
                        {
                            DisplayPixesObject dpo = DisplayMap.mLayerMid.find_object(DisplayMap.mTarget.AttackTarget.mParam);
                            if (dpo != null)
                            {
                                DisplayMap.mIsCrossAuto = false;
                                if (DisplayMap.mTarget != null && DisplayMap.mTarget._hookController != null)
                                    DisplayMap.mUseSkillNowFlag = true;
                                DisplayMap.mStartAutoFight = true;
                                return;
                            }
                        }
                        break;
                    // With auto-fight off, a monster whose name matches the target, or any monster
                    // when the target name contains the marker text, switches auto-fight to state
                    // 2 and starts a search. A monster with the last find ID clears mMonTarget; if
                    // it is dead the cross-map flag also ends, otherwise it becomes the attack
                    // target and auto-fight starts, and the scan continues.
                    case (int)PlayerType.OBJ_TYPE_MONSTER:
                        NpcTalkOver();
                        if (DisplayMap.mAutoFightState == 0)
                        {
                            if (DisplayMap.mLastFindTargetName.Contains("任意怪") || ig.mName == DisplayMap.mLastFindTargetName)
                            {
                                DisplayMap.mIsDoTask = false;
                                DisplayMap.mIsCrossAuto = false;
                                DisplayMap.mAutoFightState = 2;
                                DisplayMap.mStartFindTarget = true;
                                return;
                            }
                        }
                        if (ig.mID == DisplayMap.mLastFindTargetID)
                        {
                            DisplayPixesObject dpo = DisplayMap.mLayerMid.find_object(DisplayMap.mLastFindTargetID);
                            DisplayObjectPlayer monster = dpo as DisplayObjectPlayer;
                            if (monster != null && monster.mState == DisplayObjectPlayer.STATE_DIE)
                            {
                                DisplayMap.mMonTarget = 0;
                                DisplayMap.mIsCrossAuto = false;
                            }
                            else
                            {
                                if (DisplayMap.mTarget != null && dpo != null)
                                {
                                    DisplayMap.mTarget.AttackTarget = dpo;
                                    if (DisplayMap.mTarget != null && DisplayMap.mTarget._hookController != null)
                                        DisplayMap.mUseSkillNowFlag = true;
                                    DisplayMap.mStartAutoFight = true;
                                }
                                DisplayMap.mMonTarget = 0;

                            }
                        }
                        else
                            break;
                        break;
                    // A plant matching the task target starts collecting after dismounting; a
                    // plant with the last find ID instead starts the main player's plant loading.
                    case (int)PlayerType.OBJ_TYPE_PLANT:
                        NpcTalkOver();
                        if (DisplayMap.mIsDoTask && ig.mName == DisplayMap.mLastFindTargetName)
                        {
                            DisplayMap.mIsDoTask = false;
                            DisplayMap.mIsCrossAuto = false;
                            DisplayMap.mAutoFightState = 0;
                            DisplayMap.mStartAutoFight = false;
                            DisplayMap.mPlantLoading.DownMount();
                            DisplayMap.mIsCollecting = true;
                            DisplayMap.mPlantLoading.StartToCollectPlant();
                            return;
                        }
                        if (DisplayMap.mTarget != null && ig.mID == DisplayMap.mLastFindTargetID)
                        {
                            DisplayMap.mIsCrossAuto = false;
                            DisplayMap.mAutoFightState = 0;
                            DisplayMap.mStartAutoFight = false;
                            DisplayMap.mPlantLoading.DownMount();
                            DisplayMap.mTarget.addPlantLoading(1);
                            return;
                        }
                        break;
                    // An item with the last find ID is picked up and the find target cleared; with
                    // auto-fight on, the scan stops and target search restarts.
                    case (int)PlayerType.OBJ_TYPE_ITEM:
                        NpcTalkOver();
                        if (ig.mID == DisplayMap.mLastFindTargetID)
                        {
                            Global.mInterClient.PickUp(ig.mID);
                            DisplayMap.mPickUpItemID = ig.mID;
                            DisplayMap.mLastFindTargetName = string.Empty;
                            DisplayMap.mLastFindTargetID = 0; // 清空，让角色快点走到别的地方去
                            if (DisplayMap.mAutoFightState != 0)
                            {
                                DisplayMap.mStartFindTarget = true;
                                return;
                            }
                        }
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Payload is a Dictionary&lt;string, int&gt;. mUpdatePos is cleared first in every case. Only
    /// when the main player still stands at cpos_x, cpos_y facing cdir does it walk to spos_x,
    /// spos_y; if it has moved or turned since, the reply is ignored.
    /// </summary>
    private void processMainPlayerPosition(object param)
    {
        DisplayMap.mUpdatePos = false;
        Dictionary<string, int> dict = param as Dictionary<string, int>;
        if (dict != null)
        {
            if (dict.ContainsKey("cpos_x") && dict.ContainsKey("cpos_y") && dict.ContainsKey("cdir"))
            {
                if (DisplayMap.mTarget.mLogicPositionX == dict["cpos_x"] && DisplayMap.mTarget.mLogicPositionY == dict["cpos_y"] && DisplayMap.mTarget.mPlayer.Direction == dict["cdir"])
                {
                    if (dict.ContainsKey("spos_x") && dict.ContainsKey("spos_y") && dict.ContainsKey("sdir"))
                    {
                        int x = dict["spos_x"];
                        int y = dict["spos_y"];
                        int dir = dict["sdir"];
                        DisplayMap.mTarget.Goto(x, y, 0);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Renames a displayed object from its ghost, cutting the name after "||" the same way NPC
    /// creation does, and only while player names are shown.
    /// </summary>
    public void processNPCNameChange(object param)
    {
        uint aid = Convert.ToUInt32(param);
        if (DisplayMap.mLayerMid != null && Global.mInterClient.mMap != null)
        {
            lock (Global.mInterClient.mMap.mGhosts)
            {
                DisplayPixesObject player = DisplayMap.mLayerMid.find_object(aid);
                InterGhost ig = Global.mInterClient.mMap.mGhosts.ContainsKey(aid.ToString()) ? Global.mInterClient.mMap.mGhosts[aid.ToString()] : null;
                if (player != null && ig != null && DisplayMap.mShowPlayerName)
                {
                    int li = ig.mName.IndexOf("||");
                    string name = li == -1 ? ig.mName : ig.mName.Substring(li + 2, ig.mName.Length - (li + 2));
                    player.SetName(name, ig.mNameColor, false);
                }
            }
        }
    }
    /// <summary>
    /// param must be a Dictionary&lt;string, int&gt; with id and flags; the id is converted to uint
    /// for the lookup.
    /// </summary>
    private void processOperatorMount(object param)
    {
        Dictionary<string, int> dict = (Dictionary<string, int>)param;
        if (dict != null)
        {
            DisplayPixesObject player = DisplayMap.mLayerMid.find_object((uint)dict["id"]);
            if (player != null)
            {
                if (dict["flags"] == 0)
                    player.mSetectMount = true;//默认是显示的,为1则不显示.
                else
                    player.mSetectMount = false;
            }
        }
    }
    /// <summary>
    /// 接收地图服务器请求寻找路径消息.
    /// </summary>
    public void processFindRoadGoto(object param)
    {
        if (DisplayMap.mTarget != null)
        {
            DisplayMap.mTarget.StopMove();
            DisplayMap.mTarget.AttackTarget = null;
        }
        DisplayMap.mStartFindTarget = false;
        DisplayMap.mIsDoingTask = true;
        Dictionary<object, object> dic = (Dictionary<object, object>)param;
        DisplayMap.mLastFindMap = (string)dic["map"];
        DisplayMap.mLastFindMapX = (int)dic["x"];
        DisplayMap.mLastFindMapY = (int)dic["y"];
        DisplayMap.mLastFindTargetName = (string)dic["target"];
        DisplayMap.mWalk = (int)dic["walk"];
        DisplayMap.CrossAutoFindRoad(DisplayMap.mLastFindMap, DisplayMap.mLastFindMapX, DisplayMap.mLastFindMapY, DisplayMap.mLastFindTargetName, DisplayMap.mWalk, DisplayMap.mFlyToFight);
    }
    /// <summary>
    /// Blocks mounting for 5.5 seconds and restarts the window on each call: calls at 0 s and 3 s
    /// let mounting resume at 8.5 s. The coroutine is stopped and started by name so the previous
    /// timer is cancelled.
    /// </summary>
    public void StartMountTimer()
    {
        mCanMount = false;
        StopCoroutine("MountTimer");
        StartCoroutine("MountTimer");


    }
    IEnumerator MountTimer()
    {
        yield return new WaitForSeconds(5.5f);
        mCanMount = true;
    }
    /// <summary>
    /// Creates the target ring on first use and places it 21 units right and 19 units down from the
    /// given position; it is shown only while a main player exists.
    /// </summary>
    private void ShowSelectedRing(Vector3 target)
    {

        if (_xmlDataParse.TargetRingObj == null)
        {
            _xmlDataParse.AddTargetRing();
        }
        if (DisplayMap.mTarget != null)
        {
            _xmlDataParse.TargetRingObj.transform.localPosition = new Vector3(target.x + 21, target.y - 19, 0);

            _xmlDataParse.TargetRingObj.SetActive(true);
        }
    }
    /// <summary>
    /// Clears the NPC talk state; it does nothing when no talk is active, so callers invoke it
    /// freely.
    /// </summary>
    public void NpcTalkOver()
    {
        if (TalkToNpc)
        {
            LastFindNpcName = string.Empty;
            LastFindNpcID = 0;
            mTalkNpc = null;
            TalkToNpc = false;
        }
    }
}
