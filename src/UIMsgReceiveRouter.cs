/*
 * Routes UI messages to panels, login steps and HUD widgets, and keeps the panel bookkeeping for
 * the rest of the class. Each message is a Msgparam whose msgType picks the case, and whose param
 * and msgDirection carry the details. Slot returns a reference to the field behind a panel
 * constant, so Open can fill an empty field with a placeholder, and Open<T> can store a script's
 * object in that same field. Big makes one panel the exclusive one and closes the previous one
 * through PanelOut, while ClosePanel and CloseTip call PanelOut when they close the exclusive
 * panel. Server talk replies arrive as UI_TALK and are passed on by window name, directly and
 * through ItemTalk and ActivityTalk.
 */
using System.Collections.Generic;
using UnityEngine;
using InterSource;

//UIMsgReceive 的另一部分: uiToui 消息路由与面板开关
public partial class UIMsgReceive
{
    //有脚本的面板 (场景里设好)
    public SelectCharacter mSelectCharacter;
    /// <summary>
    /// Stored by Open when the 5136 server-list message arrives.
    /// </summary>
    public SelectServer mSelectServer;//选服
    public TreasureDig mTreasureDig;//寻宝
    public TesewanfaPanel mTesewanfaPanel;//特色玩法与 Boss
    public EightDiagrams mEightDiagrams;//聚宝八卦
    public VIP mVIP;
    public VIPAlert mVIPAlert;
    public JiJin mJiJin;//基金
    public ChaoZhiHaoLi mChaoZhiHaoLi;//超值豪礼
    public HDTS mHDTS;//活动推送
    public ActivateTips mActivateTips;//新技能提示
    public ActivityTips mActivityTips;//活动提示
    public ChangItemTips mChangItemTips;//更好装备提示
    public EquipTips mEquipTips;
    public Fuli mFuli;//福利大厅
    public Smelter mSmelter;//熔炉
    public PublicHelpPanel mPublicHelpPanel;
    public HeCheng mHeCheng;//合成
    public XiDian mXiDian;//洗点
    public XiangQian mXiangQian;//宝石镶嵌
    public Mall mMall;//商城

    /// <summary>
    /// Looked up by the CHONGZHI constant in Slot. ChongZhi_Click reads the amount from its mMoney
    /// child.
    /// </summary>
    public GameObject mChongZhiPanel;//充值: 元数输入框 mMoney, 确认按钮
    /// <summary>
    /// Catch-all target of Slot for any index it does not map, including 0. The last object stored
    /// or created under an unmapped index stays here.
    /// </summary>
    private GameObject mNoPanel;
    /// <summary>
    /// Set only by Big and cleared by PanelOut. ClosePanel compares against it to decide whether
    /// the frame must go too.
    /// </summary>
    private GameObject mCurPanel;//当前的专属面板, PanelOut 关闭它

    public void uiToui(object obj)
    {
        // The argument must be a Msgparam, or this cast throws. Cases that cast msg.param also
        // expect the exact param type noted beside them.
        Msgparam msg = (Msgparam)obj;
        switch (msg.msgType)
        {
            case 1://快捷栏: msgDirection 0 展开, 1 收起
                // Any msgDirection other than 0 collapses the bar.
                mShortcutBar.ShowBar(msg.msgDirection == 0);
                break;
            case 5://右上角按钮显隐 {按钮: 显示}
                // Only the "OffTime" key has an effect here. Other keys in the dictionary are read
                // and ignored.
                foreach (KeyValuePair<string, bool> button in (Dictionary<string, bool>)msg.param)
                    if (button.Key == "OffTime") littleMap.OffTimeButton.SetActive(button.Value);
                break;
            case 1024://背包 (装备面板)
                // Open stores the script's object in the EQUIP slot, and Big then makes it the
                // exclusive panel, closing whatever was open before.
                Big(Open(EQUIP, ref EquipPanelObj));
                break;
            case 1030://寻宝奖励预览
                Big(Open(BONUSITEM));
                break;
            case 1280://技能
                Big(Renew(SKILL, ref SkillPanelObj));
                break;
            case 1536://公会
                Big(Open(GUILD));
                break;
            case 1792://熔炉, param 1: 装备强化页
                Big(Open(INTENSIFY, ref mSmelter));
                // The "is int" check lets callers pass null or another type. The smelter then
                // opens on whatever page it already shows.
                if (msg.param is int && (int)msg.param == 1) mSmelter.ZBQHPanel.SetActive(true);
                break;
            case 2816: Big(Open(SET)); break;//设置 (SET << 8, 如 1024 装备, 1280 技能)
            case InterMsg.InterClient.UI_CHAT: _ChatMessage.AddChat((Dictionary<object, object>)msg.param); break;//聊天 {channel,name,text}
            case 3074://飘字
                _ChatMessage.AddTips((string)msg.param);
                break;
            case (int)EnumUItoUI.CHAT_SETTINGCHANGEUIPANEL_TOUPANNEL_Show:
                Big(Open(CHAT));
                UIPanelState = (int)global::UIPanelState.CHATSETTING;
                break;
            // CheckVacancy returning -1 means the wheel has no free slot, so the new skill gets no
            // fly-in effect. Convert.ToInt32 accepts any boxed numeric type for SkillID.
            case 3331://新技能飞到转盘空位 {SkillID, Pos}
                {
                    Dictionary<string, object> skill = (Dictionary<string, object>)msg.param;
                    int pos = Rotary.CheckVacancy();
                    if (pos != -1) Rotary.ShowAddSkillEffect(pos, System.Convert.ToInt32(skill["SkillID"]), (Vector3)skill["Pos"]);
                }
                break;
            case 4104: Big(Open(KFYL)); break;//开服有礼
            case 4112: Big(Open(QWFW)); break;//千万富翁
            case 4114: Big(Open(ZJJN)); break;//终极技能
            case 4116: Big(Open(QHLB)); break;//强化礼包
            case 4120: Big(Open(ZGBQ)); break;//珠光宝气
            case 4132: Big(Open(NPCMAPPANEL)); break;//NPC 地图
            case 4161://寻宝
                Big(Open(BONUS, ref mTreasureDig));
                // The panel opens first, then its data is requested. The reply comes back as
                // UI_TALK with window "TreasureDig" and is handled in ActivityTalk.
                Global.mInterClient.IconTalk("TreasureDig", string.Empty, "100");
                break;
            case 4163: Big(Open(BONUSDEPOT, ref mBonusDepot)); break;//寻宝仓库
            case 4165://活动大厅 param: ActivityController.ActivityType; Init 一次一个新面板, 场景里的留作预制
                // Renew hands back the newly built controller, so Init runs on the fresh copy
                // rather than the one in the scene.
                Big(Renew(ACTIVITY, ref _activityController)).Init((ActivityController.ActivityType)msg.param);
                break;
            case 4167://特色玩法 param 0, msgDirection 0 每日活动 | 1 我要变强
            case 4169://Boss param 1
                // Both codes share this call. param selects feature play (0) or Boss (1), and
                // msgDirection picks the feature-play page.
                Big(Renew(TESEWANFA, ref mTesewanfaPanel)).OpenPanel((int)msg.param, msg.msgDirection);
                break;
            case 4177: Big(Open(THLB)); break;//特惠礼包
            // For every CloseTip case, param true also unloads unused assets and collects garbage
            // after closing. Any other param just closes.
            case 4865: CloseTip(AVATIPS, mActivateTips, msg.param); break;
            case 4867: CloseTip(ACTIPS, mActivityTips, msg.param); break;
            case 4869: CloseTip(CITIPS, mChangItemTips, msg.param); break;
            case (int)EnumUItoUI.REMOVE_EQUIP_TIPS: CloseTip(EQTIPS, mEquipTips, msg.param); break;
            // The task tip has no script field here, so only its slot is closed.
            case (int)EnumUItoUI.Task_Tips_Hide: CloseTip(TSTIPS, null, msg.param); break;
            case 4881: CloseTip(VIPALERT, mVIPAlert, msg.param); break;
            case 4884: CloseTip(HDTSMSG, mHDTS, msg.param); break;
            case (int)EMSG_UI.MSG_LOGIN_CONNECT://5120 返回登录
                BackToLogin();
                break;
            case (int)EMSG_UI.MSG_LOGIN_CONTINUE://SDK 登录完成: 记下账号, 去选服
                {
                    Dictionary<string, string> sdk = (Dictionary<string, string>)msg.param;
                    // The dictionary must hold uid, sessionId and pid. The first argument is
                    // passed as an empty string.
                    _LoginController.SetSDKData(string.Empty, sdk["uid"], sdk["sessionId"], sdk["pid"]);
                    _LoginController.ShowSelectServer();
                }
                break;
            case 5123://进入游戏
                // Login panels close and the static background hides before the loading panel
                // opens. LoginLoadingOver then closes it after LoginLoadingTime seconds through
                // Invoke.
                CloseAllLoginPanel();
                ClosePanel(LOGINPANEL, false);
                _LoginController.HideStaticBG();
                _DisplayGround.isingame = true;
                Open(LOADING);
                Invoke("LoginLoadingOver", LoginLoadingTime);
                _LoginController.GetBullentin(true);//加载画面时取公告
                break;
            case 5124://创建角色
                CloseAllLoginPanel();
                Open(CREATECHAR);
                break;
            case 5136://服务器列表
                Open(SELECTSERV, ref mSelectServer);
                break;
            // Login runs as a chain of messages: UI_CONNECTED leads to Connect, UI_AUTH_OK leads
            // to ListCharacter, and UI_CHAR_LIST then shows selection or creation.
            case InterMsg.InterClient.UI_CONNECTED://连上游戏服, 去验证
                _LoginController.Connect();
                break;
            case InterMsg.InterClient.UI_AUTH_OK://验证通过, 取角色列表
                _LoginController.ListCharacter();
                break;
            case InterMsg.InterClient.UI_CHAR_LIST://角色列表到了, 选角色
                CloseAllLoginPanel();
                ClosePanel(LOGINPANEL, false);
                // With an empty character list the player goes straight to creation. Otherwise
                // Renew rebuilds the selection panel each time so it starts clean.
                if (Global.mInterClient.mCharList.Count == 0) Open(CREATECHAR);
                else Renew(SELECTCHAR, ref mSelectCharacter);
                break;
            case InterMsg.InterClient.UI_DELETE_CHAR://删除角色的回答
                // param must be a boxed bool from the delete answer.
                if ((bool)msg.param) mSelectCharacter.SuccessDelete();
                else mSelectCharacter.FailedDelete();
                break;
            case 5632://切换账号
                // OffLineBackState is set before BackToLogin runs. The account switch is handed to
                // the Recieve component on the "AF_Recieve" object after the login panel is up.
                OffLineBackState = 1;
                BackToLogin();
                GameObject.Find("AF_Recieve").GetComponent<Recieve>().SwitchAccount();
                break;
            case 5633://切换角色: 重新连接, 回到选角色
                // Both states are set before LeaveGame drops the current client, and before
                // EnterGame is called.
                mBackState = 1;
                mLoginUIState = 1;
                LeaveGame();
                _LoginController.EnterGame();
                break;
            case 5888://至尊会员 VIP: 回复 (UI_VIP) 在面板 Start 之后 setTime / setDrawStatus
                Big(Open(VIP, ref mVIP));
                // The reply comes back as UI_VIP and fills the panel only while it is active.
                Global.mInterClient.GetVipinfo(Global.mInterClient.mMainCharacter.mVip);
                break;
            case InterMsg.InterClient.UI_VIP://VIP 剩余秒数与福利状态 {time, draw}; 到期时弹出续费
                {
                    Dictionary<object, object> vip = (Dictionary<object, object>)msg.param;
                    // The check must come before VIPTIME is overwritten. For example, stored 120
                    // and incoming 0 gives expired = true and opens the renewal alert. Stored 0
                    // and incoming 0 gives false, so the alert appears once per lapse.
                    bool expired = VIPTIME > 0 && (int)vip["time"] <= 0;
                    VIPTIME = (int)vip["time"];
                    VIPDRAWSTATUS = (int)vip["draw"];
                    // VIPTIME and VIPDRAWSTATUS are kept either way, so a closed panel can read
                    // them later.
                    if (mVIP != null && mVIP.gameObject.activeSelf)
                    {
                        mVIP.setTime(VIPTIME);
                        mVIP.setDrawStatus(VIPDRAWSTATUS);
                    }
                    if (expired) Open(VIPALERT, ref mVIPAlert);
                    littleMap.SetActivityParam();//右上角的至尊会员按钮看 VIPTIME
                }
                break;
            case 3843://查看玩家 param: 名字
                Global.mInterClient.LookPlayer((string)msg.param);
                break;
            case InterMsg.InterClient.UI_PLAYER_INFO://他人的资料到了: 打开查看面板的角色页
                {
                    OtherPlayerProperty look = Big(Open(PLATERPROPERTY, ref PlayerProperty));
                    // param must be a boxed uint, the id of the player being looked at.
                    look.TargetID = (uint)msg.param;
                    look.ShowRolePanel();
                }
                break;
            case InterMsg.InterClient.UI_WINDOWS: littleMap.SetActivityParam(); break;//开放的活动变了
            case InterMsg.InterClient.UI_TALK://talk 回复交给打开着的面板 {window, msg}
                {
                    Dictionary<object, object> talk = (Dictionary<object, object>)msg.param;
                    // The checks are independent, and a panel only takes the reply while it is
                    // active. After them, every talk also goes to ItemTalk and ActivityTalk, which
                    // read its talkid and msg keys.
                    if ((string)talk["window"] == "foundation" && mJiJin != null && mJiJin.gameObject.activeSelf) mJiJin.SetDate((string)talk["msg"]);
                    if ((string)talk["window"] == "czhl" && mChaoZhiHaoLi != null && mChaoZhiHaoLi.gameObject.activeSelf) mChaoZhiHaoLi.Init((string)talk["msg"]);
                    if ((string)talk["window"] == "guide") StartGuide((string)talk["msg"]);//服务器开始一段指引
                    // Open stores the dialog controller in the DIALOGPANEL slot, which is not made
                    // exclusive with Big.
                    if ((string)talk["window"] == "npc") Open(DIALOGPANEL, ref _dialogController).ShowTalk((string)talk["msg"]);//NPC 的话与选项
                    if ((string)talk["window"] == "UpgradeSystem" && mSmelter != null && mSmelter.ZBQHPanel.activeInHierarchy) mSmelter.ZBQHPanel.GetComponent<QiangHua>().SetData((string)talk["msg"]);
                    ItemTalk(talk);
                    ActivityTalk(talk);//活动的回复与推送
                }
                break;
            case 5890: Big(Open(CHONGZHI)); break;//充值
            case 8192://连接失败
                JiaZai.SetActive(false);
                Open(CONNECTAGAINTIPS);
                break;
            case 8195: Open(NONETWORKTIPS); break;//没有网络
            case 13062://新手指引, param: GuildTips.GuildType 的名字
                StartGuide((string)msg.param);
                break;
            case 13063: DestroyGuildTipsPanel(); break;//指引结束
            case 13570: Big(Open(SEVENDAY)); break;//七天
            case 13572: Big(Open(EVERYDAY, ref mSignIn)); break;//签到
            case 13576://福利大厅 param: 0 等级礼包 | 1 激活码 | 2 在线奖励
                // A non-int param falls back to page 0 (level gifts).
                Big(Open(FULI, ref mFuli)).mPage = msg.param is int ? (int)msg.param : 0;
                fuliFlag = true;
                break;
            case 13584: Big(Open(SHENQI)); break;//神器神甲
            case 13587: Big(Open(SHOUCHONG)); break;//首充
            case 13589://超值豪礼
                Big(Renew(CHAOZHI, ref mChaoZhiHaoLi));
                Global.mInterClient.IconTalk("czhl", string.Empty, "100");
                break;
            // True requests the asset unload and GC after closing. If this is the exclusive panel,
            // PanelOut closes it and hides the frame too.
            case 13590: ClosePanel(CHAOZHI, true); break;//超值豪礼已领取
            case 13593://基金, 数据到了 JiJin.SetDate 关掉 JiaZai
                Big(Open(JIJIN, ref mJiJin));
                // The loading cover stays up until the "foundation" talk reply reaches
                // JiJin.SetDate.
                JiaZai.SetActive(true);
                Global.mInterClient.IconTalk("foundation", string.Empty, "100");
                break;
            case 13601: Big(Open(SVIP)); break;//九游会员
            case 13603: Big(Open(SIHUO)); break;//私活
            case 13605: Big(Open(LIVENESS, ref NewRiChangPanel)); break;//日常
            case 14336: Big(Open(KAIFU, ref kaifuController)); break;//开服活动
            case 14592: Big(Open(EMAIL)); break;//邮件
            case 14848://充值活动
            case 15616://七日充值 / 单笔充值
                Big(Open(RECHARGEACTIVITY, ref rechargeActivity));
                break;
            case 16128: Open(PORTABLESHOP, ref mPortableShop); break;//随身商店 (在背包上)
            case 16640://聚宝八卦
                Big(Open(EIGHTDIAGRAMS, ref mEightDiagrams));
                Global.mInterClient.IconTalk("bagua", string.Empty, "100");
                break;
            case 16644: EightDiagramsNotification.ApplicationStart(); break;//八卦倒计时
            case 16896: Big(Open(IMPERIALHEGEMONY)); break;//皇城争霸
            case 20485: Big(Open(CHOUJIANG)); break;//抽奖
            case 20487: Big(Open(RMBRANKING)); break;//充值排行
            case 1793://合成 (熔炉旁)
                // Index 0 has no case in Slot, so the object is stored in mNoPanel. These panels
                // close through Big or PanelOut, not through ClosePanel by constant.
                Big(Renew(0, ref mHeCheng));
                Global.mInterClient.IconTalk("hecheng", string.Empty, "100");
                break;
            case 1795: Big(Open(0, ref mXiangQian)); break;//宝石镶嵌 (熔炉旁)
            case 2304: Big(Open(MALL, ref mMall)); break;//商城 (MALL << 8)
            case 15104: Big(Open(WING, ref WingPanelObj)); break;//翅膀 (WING << 8)
            case 22272: Big(Open(MEDAL, ref mMedal)); break;//勋章 (MEDAL << 8)
            case 258: Big(Open(0, ref mXiDian)); break;//洗点 (角色)
            // Tips are opened without Big, so they sit over the exclusive panel instead of
            // replacing it.
            case 4870: Open(EQTIPS, ref mEquipTips).ShowEquipTips(msg.param); break;//装备提示
            case 4872: Open(TSTIPS).GetComponent<TaskTips>().AddTaskTips(msg.param); break;//任务/Boss 提示
            case InterMsg.InterClient.UI_SHOP://商店列表: 洗髓丹的购买面板, 商城
                // The same shop list feeds both the wash-pill buy panel, if one exists, and the
                // mall, when it is active.
                if (XiDianBuyPanel.Instance != null) XiDianBuyPanel.Instance.SetData(msg.param);
                if (mMall != null && mMall.gameObject.activeInHierarchy) mMall.SetData(msg.param);
                break;
            case 1033://新技能提示的图标到了 param: url
                // The icon-loaded cases only forward the url when the panel exists. Otherwise the
                // message is dropped.
                if (mActivateTips != null) mActivateTips.Update_SkillIcon((string)msg.param);
                break;
            case 1040://商城格子的图标到了
                if (mMall != null) mMall.Update_Icon((string)msg.param);
                break;
            case 1032://更好装备提示的图标到了
                if (mChangItemTips != null) mChangItemTips.Update_RoleIcon((string)msg.param);
                break;
            case 6914://勋章的图标到了
                if (mMedal != null) mMedal.Update_MedalIcon((string)msg.param);
                break;
            case 1042://合成的图标到了
                if (mHeCheng != null) mHeCheng.Update_ItemIcon((string)msg.param);
                break;
            case 1282://技能面板的图标到了
                if (SkillPanelObj != null) SkillPanelObj.Update_SkillIcon((string)msg.param);
                break;
            case 3330://技能转盘的图标到了
                Rotary.UpdateButton_Icon();
                break;
            case 17409://功能预告的图片到了
                FunPreNotice.UpdateLoadPic((string)msg.param);
                break;
            case InterMsg.InterClient.UI_NEW_SKILL://学会新技能: 提示
                // Renew builds a fresh tips panel for each new skill, so the previous prompt is
                // destroyed, not reused.
                Renew(AVATIPS, ref mActivateTips).GetSkillActive(msg.param);
                break;
            case InterMsg.InterClient.UI_BADGE://活动红点数 {id, num}: 刷新右上角
                {
                    Dictionary<object, object> badge = (Dictionary<object, object>)msg.param;
                    // The indexers overwrite any earlier count for the same id. ActivityNumHangder
                    // later removes both entries.
                    _disposeFlag[(int)badge["id"]] = 1;
                    _activityNum[(int)badge["id"]] = (int)badge["num"];
                    littleMap.SetActivityParam();
                }
                break;
            // This writes a static field on the LittleMap type, not the littleMap instance used by
            // the neighbouring cases.
            case InterMsg.InterClient.UI_OFFLINE_TIME: LittleMap.OffDeadTime = (int)msg.param; break;//离线挂机倒计时
            case InterMsg.InterClient.UI_SIHUO_TIME: littleMap.SetSiHuoButton((int)msg.param); break;//私活倒计时
            case InterMsg.InterClient.UI_XSHD_TIME: littleMap.SetXSHDTime((int)msg.param); break;//限时活动倒计时
            case InterMsg.InterClient.UI_JIHUO: ShowJiHuo = (int)msg.param; break;//福利里的激活码兑换
            case (int)UIMsgDef.UI_MSG_HP_MP_CHANGED:
                _DisplayGround.EXP.HP_MP_Update();
                break;
            case (int)UIMsgDef.UI_SKILL_UPDATE://param 技能, msgDirection 冷却
                // param is the skill id and msgDirection carries its cooldown.
                Rotary.BeginSkillCD((int)msg.param, msg.msgDirection);
                break;
            case (int)UIMsgDef.UI_MSG_ME_NEEDRELIVE:
                // IsDie stays true until the relive-success message clears it and closes REVIVAL.
                IsDie = true;
                Open(REVIVAL);
                break;
            case (int)UIMsgDef.UI_MSG_ME_RELIVE_SUCCESS:
                IsDie = false;
                ClosePanel(REVIVAL, false);
                break;
        }
    }

    /// <summary>
    /// Holds one hidden template per component type, made from the first scene copy that Renew
    /// sees.
    /// </summary>
    private Dictionary<System.Type, GameObject> mPrefabs = new Dictionary<System.Type, GameObject>();//Renew 的预制

    //Init 一次一个新面板 (活动大厅 4165 等): 场景里的留作预制; 以后每次打开毁掉旧的, 换一个新的
    public T Renew<T>(int index, ref T script) where T : Component
    {
        // On the first call for a type, script must already be set, because its object is cloned
        // as the template and kept next to the original. Later calls build a copy from the
        // template, give it the old name, destroy the old object and replace the caller's
        // reference. Either way, Open then stores and shows the result.
        GameObject prefab;
        if (!mPrefabs.TryGetValue(typeof(T), out prefab))
        {
            mPrefabs[typeof(T)] = prefab = (GameObject)Instantiate(script.gameObject);
            prefab.transform.SetParent(script.transform.parent, false);
        }
        else
        {
            T fresh = ((GameObject)Instantiate(prefab)).GetComponent<T>();
            fresh.name = script.name;
            fresh.transform.SetParent(prefab.transform.parent, false);
            // Deactivated before Destroy so it is hidden at once, because Destroy only takes
            // effect at the end of the frame.
            script.gameObject.SetActive(false);
            Destroy(script.gameObject);
            script = fresh;
        }
        return Open(index, ref script);
    }

    //活动的对话回复与推送 {windowid,talkid,window,msg}, 按 window 交给面板
    void ActivityTalk(Dictionary<object, object> talk)
    {
        // Every talk passed here must carry msg and talkid as a string and a boxed int, even when
        // no case below matches.
        string text = (string)talk["msg"];
        int id = (int)talk["talkid"];
        switch ((string)talk["window"])
        {
            case "rchd"://活动红点 "窗口id_数量:…"
                // The badge text is a list of "window_count" pairs joined by ':'. For example,
                // "3_2:5_1" gives window 3 a count of 2 and window 5 a count of 1. Each pair is
                // flagged, and the open activity hall also marks it as new.
                foreach (string entry in text.Split(':'))
                {
                    int window = int.Parse(entry.Split('_')[0]);
                    _disposeFlag[window] = 1;
                    _activityNum[window] = int.Parse(entry.Split('_')[1]);
                    if (ActivityPanel != null && ActivityPanel.activeSelf) _activityController.AddNewFlag(window);
                }
                littleMap.SetActivityParam();
                break;
            case "acttips": Renew(ACTIPS, ref mActivityTips).AddAcitivityTips(text, true); break;//活动提示
            case "hdts"://活动推送 "ID#地图#X#Y#内容#图片", talkid: 决斗对方的 seed
                // While RecPKHDTS is off, pushes whose first '#' field is "100" are dropped before
                // any state changes.
                if (!RecPKHDTS && text.Split('#')[0] == "100") break;//不再接收决斗邀请
                // talkid is kept as the seed of the duel opponent. The XML parser is handed over
                // before SetDate parses the text.
                HDTSSeed = id;
                Open(HDTSMSG, ref mHDTS)._Xml = _xmlDataParse;
                mHDTS.SetDate(text, id);
                break;
            case "zyz"://阵营战积分
                // The camp-war panel is loaded from Resources only once. zyzopenFlag then keeps
                // later scores going to the same instance.
                if (!zyzopenFlag)
                {
                    zyzPanel = (GameObject)Instantiate(Resources.Load("ZYZPanel"));
                    zyzPanel.transform.SetParent(transform, false);
                    zyzopenFlag = true;
                }
                zyzPanel.GetComponent<ZYZ>().setData(text);
                break;
            case "BossReliveTime": mTesewanfaPanel.LoadBossUpdateTime(text); break;
            case "bagua":
                EightDiagramsNotification.ParseMsg(text);
                if (mEightDiagrams != null && mEightDiagrams.gameObject.activeInHierarchy) mEightDiagrams.GetComponent<EightDiagramsMsg>().SendMsg(text);
                break;
            case "TreasureDig"://talkid 1: 寻宝一次, 10: 十次, 其它: 花费
                // talkid 1 is a single dig, 10 is ten digs, and any other value is treated as cost
                // data.
                if (id == 1) mTreasureDig.GetOneData(text);
                else if (id == 10) mTreasureDig.GetTenData(text);
                else mTreasureDig.GetData(text);
                break;
        }
    }

    //面板常量 → 面板对象
    ref GameObject Slot(int index)
    {
        // Returns a reference, so callers can read and also assign the field behind a constant.
        // Open and Open<T> fill it this way.
        switch (index)
        {
            case EQUIP: return ref equipPanel;
            case SKILL: return ref skillPanel;
            case INTENSIFY: return ref smelterPanel;
            case MALL: return ref mallPanel;
            case GUILD: return ref guildPanel;
            case SET: return ref settingPanel;
            case CHAT: return ref chatPanel;
            case CHONGZHI: return ref mChongZhiPanel;
            case BONUSDEPOT: return ref bonusdepotPanel;
            case BONUSITEM: return ref BonusItemPanel;
            case FULI: return ref fuliPanel;
            case QHLB: return ref qhlbPanel;
            case KFYL: return ref kfylPanel;
            case ZJJN: return ref zjjnPanel;
            case QWFW: return ref qwfwPanel;
            case ZGBQ: return ref zgbqPanel;
            case ACTIPS: return ref activityTipsPanel;
            case AVATIPS: return ref activateTipsPanel;
            case CITIPS: return ref changItemTipsPanel;
            case EQTIPS: return ref equipTipsPanel;
            case TSTIPS: return ref mTaskTips;
            case LOGINPANEL: return ref loginPanel;
            case SELECTCHAR: return ref selectCharacterPanel;
            case CREATECHAR: return ref createCharacterPanel;
            case REGISTER: return ref registerPanel;
            case SELECTSERV: return ref selectServerPanel;
            case LOADING: return ref loadingPanel;
            case BONUS: return ref bonusPanel;
            case NPCMAPPANEL: return ref npcMapPanel;
            case EMAIL: return ref emailPanel;
            case VIP: return ref VIPPanel;
            case NONETWORKTIPS: return ref noNetworkTipsPanel;
            case CONNECTAGAINTIPS: return ref connectAgainTipsPanel;
            case SIHUO: return ref SIHUOPanel;
            case REVIVAL: return ref RevivalPanel;
            case LIVENESS: return ref livenessPanel;
            case SEVENDAY: return ref sevendayPanel;
            case EVERYDAY: return ref everydayPanel;
            case HDTSMSG: return ref hdtsPanel;
            case ACTIVITY: return ref ActivityPanel;
            case PLATERPROPERTY: return ref PlayerPropertyPanel;
            case TESEWANFA: return ref tesewanfaPanel;
            case SHENQI: return ref shenqiPanel;
            case SHOUCHONG: return ref shouchongPanel;
            case CHAOZHI: return ref chaozhiPanel;
            case KAIFU: return ref kaifuPanel;
            case SVIP: return ref svipPanel;
            case VIPALERT: return ref vipalertPanel;
            case JIJIN: return ref jijinPanel;
            case RECHARGEACTIVITY: return ref rechargeActivityPanel;
            case PORTABLESHOP: return ref PortableShop;
            case EIGHTDIAGRAMS: return ref eightDiagramsPanel;
            case IMPERIALHEGEMONY: return ref impHegemonyPanel;
            case GUILDTIPS: return ref guildTipsPanel;
            case CHOUJIANG: return ref ChouJiangPanel;
            case RMBRANKING: return ref RMBRankingPanel;
            case MEDAL: return ref medalPanel;
            case WING: return ref wingPanel;
            case THLB: return ref thlbPanel;
        }
        // Unmapped constants share this field, so opening two of them in a row replaces each
        // other's entry.
        return ref mNoPanel;
    }

    //打开面板 (没有时建一个)
    GameObject Open(int index)
    {
        // A null slot gets an empty object named "Panel" plus the index, parented here, so later
        // calls find and reuse it instead of creating another.
        ref GameObject panel = ref Slot(index);
        if (panel == null)
        {
            panel = new GameObject("Panel" + index);
            panel.transform.SetParent(transform, false);
        }
        panel.SetActive(true);
        return panel;
    }

    //打开有脚本的面板
    T Open<T>(int index, ref T script) where T : Component
    {
        // With no script assigned, a new object is built with only that component, parented to
        // this object.
        if (script == null)
        {
            GameObject go = new GameObject(typeof(T).Name);
            go.transform.SetParent(transform, false);
            script = go.AddComponent<T>();
        }
        // The slot always follows the current script, which keeps ClosePanel and Slot pointing at
        // a copy made by Renew.
        Slot(index) = script.gameObject;
        script.gameObject.SetActive(true);
        return script;
    }

    //专属面板: 同时只开一个, 带关闭外框
    GameObject Big(GameObject panel)
    {
        // Reopening the exclusive panel that is already open does not close it. A different one is
        // closed without the GC step.
        if (mCurPanel != null && mCurPanel != panel) PanelOut(false);
        mCurPanel = panel;
        // The outer close frame is shown whenever an exclusive panel is open. PanelOut hides it
        // again.
        _GamePanelOut.gameObject.SetActive(true);
        UIPanelState = (int)global::UIPanelState.NORMAL;
        return panel;
    }

    T Big<T>(T script) where T : Component
    {
        Big(script.gameObject);
        return script;
    }

    void CloseTip(int index, Component script, object gc_clean)
    {
        if (script != null) script.gameObject.SetActive(false);
        // The GC step runs only when param is the boxed value true.
        ClosePanel(index, gc_clean is bool && (bool)gc_clean);
    }

    void Clean()
    {
        // Unloads assets that nothing references, then forces a full garbage collection.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    public void ClosePanel(int index, bool gc_clean)
    {
        // A copy is taken from the slot, so closing never clears the field, and a later Open shows
        // the same object again.
        GameObject panel = Slot(index);
        if (panel == null) return;
        panel.SetActive(false);
        // Closing the exclusive panel goes through PanelOut, which also hides the frame. Other
        // panels only get the optional GC step.
        if (panel == mCurPanel) PanelOut(gc_clean);
        else if (gc_clean) Clean();
    }

    //关闭当前专属面板
    public void PanelOut(bool gc_clean)
    {
        // Both the shared item tip and any tips inside the panel close before the panel hides,
        // including tips on inactive children.
        itemTipPanel.CloseTip();//面板上的物品小贴士随面板关掉
        if (mCurPanel != null) foreach (ItemTipPanel tip in mCurPanel.GetComponentsInChildren<ItemTipPanel>(true)) tip.CloseTip();
        if (mCurPanel != null) mCurPanel.SetActive(false);
        mCurPanel = null;
        _GamePanelOut.gameObject.SetActive(false);
        // The state resets to NORMAL even when no panel was open, so calling this twice does no
        // harm.
        UIPanelState = (int)global::UIPanelState.NORMAL;
        if (gc_clean) Clean();
    }

    //HUD 的合成, 镶嵌, 商城, 翅膀, 勋章, 洗点按钮
    void ItemButton_Click(GameObject button)
    {
        Msgparam msg = new Msgparam();
        // Names are matched exactly. Any other button name, including the reset-points button,
        // maps to 258.
        msg.msgType = button.name == "HeChengButton" ? 1793 : button.name == "XiangQianButton" ? 1795 : button.name == "MallButton" ? 2304 : button.name == "WingButton" ? 15104 : button.name == "MedalButton" ? 22272 : 258;
        uiToui(msg);
    }

    //充值面板的确认: 输入的元数, 一元十个金钥匙 (同 VIP.DHL)
    void ChongZhi_Click()
    {
        int money;
        // Empty, non-numeric, zero or negative input does nothing.
        if (!int.TryParse(mChongZhiPanel.transform.Find("mMoney").GetComponent<UIInput>().value, out money) || money <= 0) return;
        JiaZai.SetActive(true);//取到 cpid 后 ChargeCoin 关掉
        // Each unit of money buys ten keys, so an input of 6 sends ChargeCoin(60, 6). The loading
        // cover set just before stays up until ChargeCoin hides it.
        GameObject.Find("AF_Recieve").GetComponent<Recieve>().ChargeCoin(money * 10, money);
    }

    //对话回复 {windowid,talkid,window,msg}: 勋章 (0 列表, 1 升级材料, 2 升级成功), 合成 (0 结果, 1 幸运符)
    void ItemTalk(Dictionary<object, object> talk)
    {
        string text = (string)talk["msg"];
        int id = (int)talk["talkid"];
        if ((string)talk["window"] == "xunzhang")
        {
            // For "xunzhang", talkid 0 is the medal list, 1 is upgrade materials, and any other
            // value is an upgrade success.
            if (id == 0) mMedal.MedalDataHander(text);
            else if (id == 1) mMedal.MedalLevelUpdataData(text);
            else mMedal.LevelUpSucess(text);
        }
        else if ((string)talk["window"] == "hecheng")
        {
            // For "hecheng", talkid 0 is the merge result and any other value is lucky-charm data.
            if (id == 0) mHeCheng.HeChengResult(text);
            else mHeCheng.AllLuckInit(text);
        }
    }

    //音乐设置 (MusicSettingPanel) 置起的开关: 全部音乐, 游戏音乐, 副本音乐
    void Update()
    {
        // The flags work as one-shot triggers. When Up and Down are both set in one frame, Down is
        // applied last and wins.
        if (AudioListenerUp) AudioListener.volume = 1;
        if (AudioListenerDown) AudioListener.volume = 0;
        if (GameMusicUp || GameMusicDown) Mute(GameMusic, GameMusicDown);
        if (IncidentalMusicUp || IncidentalMusicDown) Mute(IncidentalMusic, IncidentalMusicDown);
        // Clearing the flags each frame means a setting applies once per flag, not continuously.
        AudioListenerUp = AudioListenerDown = GameMusicUp = GameMusicDown = IncidentalMusicUp = IncidentalMusicDown = false;
    }

    static void Mute(List<AudioSource> music, bool off)
    {
        foreach (AudioSource source in music)
        {
            // A muted source is also disabled, and unmuting restores full volume and enables it
            // again.
            source.volume = off ? 0 : 1;
            source.enabled = !off;
        }
    }

    public void SetDepth(GameObject obj, int depth)
    {
        // Uses the class-wide UIDepth_Z as the local z.
        SetDepth(obj, depth, UIDepth_Z);
    }

    //obj 下的 UIPanel 从 depth 起排, 保持原来的先后; z 为 obj 的本地 z
    public void SetDepth(GameObject obj, int depth, int z)
    {
        // The search includes inactive children, so hidden sub-panels are shifted too.
        UIPanel[] panels = obj.GetComponentsInChildren<UIPanel>(true);
        int min = int.MaxValue;
        foreach (UIPanel panel in panels) min = System.Math.Min(min, panel.depth);
        // Depths are shifted so the lowest becomes depth while the gaps stay the same. For
        // example, 5, 7 and 9 with depth 20 become 20, 22 and 24. With no UIPanel found, only z
        // changes.
        foreach (UIPanel panel in panels) panel.depth = depth + panel.depth - min;
        Vector3 pos = obj.transform.localPosition;
        obj.transform.localPosition = new Vector3(pos.x, pos.y, z);
    }

    public void CloseAllLoginPanel()
    {
        ClosePanel(SELECTCHAR, false);
        ClosePanel(CREATECHAR, false);
        ClosePanel(SELECTSERV, false);
        ClosePanel(REGISTER, false);
        // The selection script's object is hidden directly as well, in case it is set but not the
        // object held in its slot.
        if (mSelectCharacter != null) mSelectCharacter.gameObject.SetActive(false);
    }

    //SDK 会话检查的结果
    void IsBackToLogin(bool isBack)
    {
        // Nothing happens when the check passes.
        if (isBack) BackToLogin();
    }

    void BackToLogin()
    {
        // The game is torn down before the login panel opens, so no exclusive panel or loading
        // cover stays over it.
        LeaveGame();
        CloseAllLoginPanel();
        Open(LOGINPANEL);
        _LoginController.ShowStaticBG();
    }

    //断开连接, 收起游戏界面
    void LeaveGame()
    {
        if (Global.mInterClient != null)
        {
            // The client is shut down and then cleared, so Global.mInterClient is null until a new
            // one is assigned.
            Global.mInterClient.DestroyTheEnd();
            Global.mInterClient = null;
        }
        // Closes the exclusive panel and frees unused assets as part of leaving the game.
        PanelOut(true);
        JiaZai.SetActive(false);
        _DisplayGround.isingame = false;
        _LoginController.GameCon.SetActive(false);
    }

    void LoginLoadingOver()
    {
        // Called through Invoke from the enter-game case. It frees assets after the loading panel
        // closes.
        ClosePanel(LOADING, true);
    }

    void StartGuide(string type)
    {
        GuildTips.GuildType guide;
        // Only one guide runs at a time. A type name that does not parse as GuildTips.GuildType is
        // ignored.
        if (GuildTipsFlag || !System.Enum.TryParse(type, out guide)) return;
        guildTipsPanel = (GameObject)Instantiate(Resources.Load("GameController/Prefab/GuildTips"));
        guildTipsPanel.transform.SetParent(transform, false);
        GuildTips tips = guildTipsPanel.GetComponent<GuildTips>();
        tips.mType = guide;
        tips._UIMsgReceive = this;
        tips._XmlDataParse = _xmlDataParse;
        // The flag blocks further guides until DestroyGuildTipsPanel resets it.
        GuildTipsFlag = true;
    }

    public void DestroyGuildTipsPanel()
    {
        if (guildTipsPanel != null) Destroy(guildTipsPanel);
        // The slot and the flag are cleared even when no panel existed, so the next StartGuide can
        // run.
        guildTipsPanel = null;
        GuildTipsFlag = false;
    }

    //进入游戏时: 坐骑数据 (这些文件里没有它的来源)
    public void GetMountData()
    {
    }

    //活动 id 的红点已处理: 去掉并刷新右上角
    public void ActivityNumHangder(int id)
    {
        // Undoes what the badge and "rchd" handlers wrote for this id before the top-right area is
        // redrawn.
        _disposeFlag.Remove(id);
        _activityNum.Remove(id);
        littleMap.SetActivityParam();
    }

    //战力变化 {oldAllce, newAllce}
    public void ShowMainPower(Dictionary<object, object> power)
    {
        // The animation object is created on first use. If the prefab lacks the component, it is
        // added so Show can be called.
        if (PowerAnimationObj == null)
        {
            GameObject go = (GameObject)Instantiate(Res_PowerAnimation);
            go.transform.SetParent(transform, false);
            PowerAnimationObj = go.GetComponent<PowerAnimation>();
            if (PowerAnimationObj == null) PowerAnimationObj = go.AddComponent<PowerAnimation>();
        }
        // Convert.ToInt64 accepts the power values whether they arrive as int or long.
        PowerAnimationObj.Show(System.Convert.ToInt64(power["oldAllce"]), System.Convert.ToInt64(power["newAllce"]));
    }
}
