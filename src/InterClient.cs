/*
 * Runs the game's network session. TheInit starts a background thread that connects and reads
 * frames, each a type code plus JSON text. Answer applies each frame to the shared model (main
 * character, current map and its ghosts, item and mount definitions, windows, countdowns) and
 * forwards a Msgparam. Scene messages go straight from the reading thread to
 * GameMsgReceive.interTogame, while UI messages and other main-thread work are posted through
 * NetPump. Each request serializes an anonymous object and writes one frame under a lock. NetPump
 * calls Tick every frame, and Tick sends CMD_REG_USER once each time the game's enterflag turns
 * on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using InterMsg.TLV;
using InterSource;
using UnityEngine;

namespace InterMsg
{
    /// <summary>The game's network client. TheInit connects to the game server and reads its frames (Tlv) on a
    /// background thread; the requests write one frame each. Answers fill the model below and are handed on as
    /// Msgparam: scene messages to GameMsgReceive.interTogame (queued there), UI messages to uiToui and talk
    /// replies to MsgDispatch, both through NetPump on the main thread.</summary>
    public class InterClient
    {
        // UI messages (uiToui) this client sends; 8192, 5120 and 3074 are the codes the login code already uses.
        public const int UI_CONNECTED = 8193;     // connected: the login flow goes on with LoginController.Connect()
        public const int UI_CONNECT_FAILED = 8192; // could not connect, or the connection dropped
        public const int UI_BACK_TO_LOGIN = 5120;
        public const int UI_AUTH_OK = 5126;       // authenticated: the login flow goes on with ListCharacter()
        public const int UI_CHAR_LIST = 5127;     // mCharList is filled: show the character select panel
        public const int UI_DELETE_CHAR = 5128;   // param bool: SelectCharacter.SuccessDelete or FailedDelete
        public const int UI_ALERT = 3074;         // param string: a toast
        public const int UI_TALK = 12544;         // param {windowid,talkid,window,msg}: a talk window's reply
        public const int UI_CHAT = 12545;         // param {channel,name,text}: a chat line
        public const int UI_SHOP = 12546;         // param {srcid,data:List<InterGoods>}: XiDianBuyPanel.SetData
        public const int UI_VIP = 12547;          // param {time,draw}: VIP.setTime and setDrawStatus
        public const int UI_WINDOWS = 12560;      // mEnable_Window changed: the top-right bar is set again
        public const int UI_PLAYER_INFO = 12561;  // param uint: an inspected player is in mMap.mMiniGhosts and mTargetEquipWindow
        public const int UI_NEW_SKILL = 12570;    // param int: a skill learnt, ActivateTips.GetSkillActive
        public const int UI_BADGE = 12571;        // param {id,num}: an activity's badge count, LittleMap.SetActivityParam
        public const int UI_OFFLINE_TIME = 12580; // param int: seconds of offline hook time left, LittleMap.OffDeadTime
        public const int UI_SIHUO_TIME = 12581;   // param int: seconds left of the 私活, LittleMap.SetSiHuoButton
        public const int UI_XSHD_TIME = 12582;    // param int: seconds left of the limited-time activity, LittleMap.SetXSHDTime
        public const int UI_JIHUO = 12583;        // param int: 1 shows the activation-code entry in the 福利 hub, UIMsgReceive.ShowJiHuo

        /// <summary>
        /// Set from A_MAIN_CHAR. Ghost falls back to it when a push carries no id, and EnterMap
        /// adds it to each new map under its id.
        /// </summary>
        public InterGhost mMainCharacter;
        /// <summary>
        /// Replaced whole by each A_ENTER_MAP. Its mGhosts table is keyed by the ghost id as text,
        /// and A_BYE and Ghost look entries up by the JSON id's text.
        /// </summary>
        public InterMap mMap;
        /// <summary>
        /// Replaced whole by A_CHAR_LIST before UI_CHAR_LIST is posted, so the select panel reads
        /// the new list.
        /// </summary>
        public List<InterChar> mCharList = new List<InterChar>();
        /// <summary>
        /// Item definitions keyed by type id; AddDefs adds or replaces entries under a lock and
        /// never removes any.
        /// </summary>
        public Dictionary<int, InterItemDef> mItemDesp2 = new Dictionary<int, InterItemDef>();
        public Hashtable mSkillDesp = new Hashtable();
        public Dictionary<int, InterMountDef> mMountDesp = new Dictionary<int, InterMountDef>();
        /// <summary>
        /// Maps an inspected player's id, cast to int, to a table of equip windows keyed by
        /// position; A_PLAYER_INFO fills it.
        /// </summary>
        public Dictionary<int, Dictionary<int, InterEquipWindow>> mTargetEquipWindow = new Dictionary<int, Dictionary<int, InterEquipWindow>>();
        /// <summary>
        /// Key "windownid" holds the List&lt;int&gt; of enabled windows and "num" holds a count.
        /// Only A_MAIN_CHAR sets "num", so A_WINDOWS replaces the list but leaves the count
        /// unchanged.
        /// </summary>
        public Dictionary<string, object> mEnable_Window = new Dictionary<string, object>();
        /// <summary>
        /// Maps each countdown id to a dictionary with id, delay and NowTime, where NowTime is the
        /// receive time in whole UTC seconds.
        /// </summary>
        public Dictionary<int, object> mCountDownTime = new Dictionary<int, object>();
        public InterVcoinShop mVcoinShopNpc = new InterVcoinShop();
        public string mKingGuild = string.Empty;
        public int mWarState;
        public int mMoveStep;
        public int mUpStoneFusionNum;
        public int mFeatherFusionNum;
        public int mGemStoneFusionNum;
        public int mUpStoneMaxLevel;
        public int mFeatherMaxLevel;
        public int mGemStoneMaxLevel;
        public int mGemStoneTypeMax;
        public int mGemStoneDebrislType;
        public int mFusionPriorityBindFlag;

        /// <summary>
        /// IncludeFields lets System.Text.Json read and write public fields, which the model
        /// classes and Patch depend on; without it those fields would keep their defaults.
        /// </summary>
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };
        TcpClient mTcp;
        Stream mStream;
        GameMsgReceive mGame;
        /// <summary>
        /// Set by DestroyTheEnd. Once it is set, the reading thread's error on the closed socket is
        /// neither logged nor reported as a failed connection, and Send writes nothing.
        /// </summary>
        bool mClosed;
        /// <summary>
        /// mRegUser records that CMD_REG_USER has gone out for the current enterflag. mRegClose
        /// marks that the next map entry is the first one after a main-character load.
        /// </summary>
        bool mRegUser, mRegClose;

        public void TheInit(string ip, int port)
        {
            // NetPump is added only once, however often TheInit runs; it runs the posted actions
            // and Tick on the main thread.
            if (Global.mUIReceive.GetComponent<NetPump>() == null) Global.mUIReceive.AddComponent<NetPump>();
            // ToGame calls into this GameMsgReceive directly from the reading thread.
            if (Global.mGameReceive != null) mGame = Global.mGameReceive.GetComponent<GameMsgReceive>();
            Thread t = new Thread(() => Run(ip, port));
            // A background thread does not keep the process alive after the main thread ends.
            t.IsBackground = true;
            t.Start();
        }

        void Run(string ip, int port)
        {
            try
            {
                mTcp = new TcpClient();
                mTcp.Connect(ip, port);
                mStream = mTcp.GetStream();
                // UI_CONNECTED is posted only after mStream is set, so any request the UI sends in
                // response is written rather than dropped by Send.
                ToUI(UI_CONNECTED, null);
                BinaryReader r = new BinaryReader(mStream);
                int type;
                string body;
                // The loop reads frames until Tlv.Read returns false or throws.
                while (Tlv.Read(r, out type, out body))
                {
                    // A failing answer is logged and skipped, so one bad frame does not end the
                    // session.
                    try { Answer(type, JsonNode.Parse(body)); }
                    catch (Exception e) { Debug.Log("InterClient: answer " + type + ": " + e.Message); }
                }
            }
            catch (Exception e)
            {
                if (!mClosed) Debug.Log("InterClient: " + e.Message);
            }
            // This is reached whenever the read loop ends. Unless DestroyTheEnd closed the socket,
            // the UI receives UI_CONNECT_FAILED.
            if (!mClosed) ToUI(UI_CONNECT_FAILED, null);
        }

        public void DestroyTheEnd()
        {
            mClosed = true;
            // Closing the client ends the blocking read on the reading thread. That thread then
            // exits quietly because mClosed is already set.
            if (mTcp != null) mTcp.Close();
        }

        /// <summary>Called each frame by NetPump: once the scene has taken the chosen character (UI_REG sets
        /// GameMsgReceive.enterflag), CMD_REG_USER lets it ask EnterGame for that character.</summary>
        public void Tick()
        {
            // The flag resets whenever enterflag is off, so CMD_REG_USER goes out once per
            // false-to-true change. For example, frames with enterflag false, true, true, false,
            // true send it on the second and fifth frames.
            if (mGame == null || !mGame.enterflag) mRegUser = false;
            else if (!mRegUser)
            {
                mRegUser = true;
                ToGame((int)_NET_UI_CMD.CMD_REG_USER, null);
            }
        }

        void Send(int type, object body)
        {
            // The lock keeps frames from different callers from interleaving on the stream. A
            // request made before the connection exists or after close is dropped without notice.
            lock (this)
            {
                if (mStream != null && !mClosed) Tlv.Write(mStream, type, JsonSerializer.SerializeToUtf8Bytes(body, Json));
            }
        }

        /// <summary>
        /// Each request is one frame whose JSON body uses the anonymous object's property names.
        /// For example, Authenticate(7, k, 3, 0) writes {"id":7,"key":k,"version":3,"flag":0} under
        /// Tlv.AUTH.
        /// </summary>
        public void Authenticate(int id, string key, int version, int flag) { Send(Tlv.AUTH, new { id, key, version, flag }); }
        public void ListCharacter(int area) { Send(Tlv.LIST_CHAR, new { area }); }
        public void DeleteCharacter(string name) { Send(Tlv.DELETE_CHAR, new { name }); }
        public void EnterGame(string name) { Send(Tlv.ENTER_GAME, new { name }); }
        public void BagUseItem(int pos, int typeID, int num) { Send(Tlv.BAG_USE_ITEM, new { pos, typeID, num }); }
        public void UseSkill(int skill, int x, int y, uint target, int flag) { Send(Tlv.USE_SKILL, new { skill, x, y, target, flag }); }
        public void NpcTalk(int npc, string evt) { Send(Tlv.NPC_TALK, new { npc, evt }); }
        public void IconTalk(string window, string param, string evt) { Send(Tlv.ICON_TALK, new { window, param, evt }); }
        public void PlayerTalk(int seed, string msg) { Send(Tlv.PLAYER_TALK, new { seed, msg }); }
        public void NpcBuy(uint shop, int page, int pos, int good, int typeID, int num) { Send(Tlv.NPC_BUY, new { shop, page, pos, good, typeID, num }); }
        public void VcoinShopList(int flag, int page) { Send(Tlv.VCOIN_SHOP_LIST, new { flag, page }); }
        public void PickUp(uint id) { Send(Tlv.PICK_UP, new { id }); }
        public void GetVipinfo(int vip) { Send(Tlv.GET_VIPINFO, new { vip }); }
        public void ReqToDraw(int svip, int vip, int flag) { Send(Tlv.REQ_TO_DRAW, new { svip, vip, flag }); }
        public void ReqToBuyVip(int type) { Send(Tlv.REQ_TO_BUY_VIP, new { type }); }
        public void OpenMail() { Send(Tlv.OPEN_MAIL, new { }); }
        public void CountDownFinish() { Send(Tlv.COUNTDOWN_FINISH, new { }); }
        public void GetItemDesp(int typeID, string name) { Send(Tlv.GET_ITEM_DESP, new { typeID, name }); }
        public void LookPlayer(string name) { Send(Tlv.LOOK_PLAYER, new { name }); }

        public void DoGemStoneFusion(int p0, int p1, int p2, int p3, int target, int luckPos, int autoBuy)
        {
            // The four positions are sent as one array, e.g. DoGemStoneFusion(1, 2, 3, 4, t, l, a)
            // sends {"pos":[1,2,3,4],"target":t,"luckPos":l,"autoBuy":a}.
            Send(Tlv.GEM_FUSION, new { pos = new int[] { p0, p1, p2, p3 }, target, luckPos, autoBuy });
        }

        // ---- answers (reading thread) ----

        void Answer(int type, JsonNode n)
        {
            // This runs on the reading thread, so model fields are written here directly while UI
            // work is posted to the main thread. Frame types without a case are ignored.
            switch (type)
            {
                case Tlv.A_AUTH:
                    if ((bool)n["ok"]) ToUI(UI_AUTH_OK, null);
                    else { ToUI(UI_ALERT, "验证失败！"); ToUI(UI_BACK_TO_LOGIN, null); }
                    break;
                case Tlv.A_CHAR_LIST:
                    mCharList = n["chars"].Deserialize<List<InterChar>>(Json);
                    ToUI(UI_CHAR_LIST, null);
                    break;
                case Tlv.A_DELETE_CHAR:
                    ToUI(UI_DELETE_CHAR, (bool)n["ok"]);
                    break;
                case Tlv.A_MAIN_CHAR:
                    // The main character is built in full (items, skills, definitions, mounts,
                    // windows, countdowns, client fields) before it is stored in mMainCharacter.
                    InterGhost me = n["ghost"].Deserialize<InterGhost>(Json);
                    SetItems(me, n["items"]);
                    foreach (InterSkill s in n["skills"].Deserialize<List<InterSkill>>(Json)) me.mSkills[s.mTypeID] = s;
                    AddDefs(n["defs"]);
                    lock (mMountDesp)
                        foreach (InterMountDef d in n["mounts"].Deserialize<List<InterMountDef>>(Json)) mMountDesp[d.mType_id] = d;
                    lock (mEnable_Window) mEnable_Window["windownid"] = n["windows"].Deserialize<List<int>>(Json);
                    // The count comes from the same array as the list, so the two agree at this
                    // point.
                    lock (mEnable_Window) mEnable_Window["num"] = n["windows"].AsArray().Count; // ActivityController reads the count first
                    lock (mCountDownTime)
                        foreach (JsonNode c in n["countdown"].AsArray())
                        {
                            Dictionary<object, object> t = new Dictionary<object, object>();
                            t["id"] = (int)c["id"];
                            t["delay"] = (int)c["delay"];
                            // Ticks are 100 ns units, so dividing by 10,000,000 gives whole
                            // seconds; for example, 15,000,000 ticks give 1.
                            t["NowTime"] = DateTime.Now.ToUniversalTime().Ticks / 10000000;
                            mCountDownTime[(int)c["id"]] = t;
                        }
                    // Keys of "client" that name public fields of this client, such as mMoveStep
                    // or mGemStoneMaxLevel, are set; all other keys are skipped.
                    Patch(this, n["client"]);
                    mMainCharacter = me;
                    // EnterMap reads this flag to send CMD_REG_USER_CLOSE once, on the first map
                    // after this answer, and then clears it.
                    mRegClose = true; // the HUD is built once the first map is entered
                    break;
                case Tlv.A_ENTER_MAP:
                    EnterMap(n);
                    break;
                case Tlv.A_ITEM_DEFS:
                    AddDefs(n["defs"]);
                    break;
                case Tlv.A_ITEMS:
                    SetItems(mMainCharacter, n["items"]);
                    // The bag is replaced whole before the update is dispatched on the main
                    // thread.
                    Post(() => AFEngine.MsgDispatch.Dispatch((int)WorldData.MSG.Item2BAG_update, null));
                    break;
                case Tlv.A_GHOST:
                    AddGhost(n["ghost"].Deserialize<InterGhost>(Json));
                    break;
                case Tlv.A_BYE:
                    // The ghost is removed from the map's table before the scene is told to drop
                    // it.
                    lock (mMap.mGhosts) mMap.mGhosts.Remove(n["id"].ToString());
                    ToGame((int)_NET_UI_CMD.CMD_MOTION_MAP_MEET_DEQUEUE, (uint)n["id"]);
                    break;
                case Tlv.A_MOVE:
                    Move(n);
                    break;
                case Tlv.A_HP:
                    InterGhost hpGhost = Ghost(n);
                    // A missing "max" keeps the old maximum. The ghost counts as dead (mDead 1)
                    // when hp is 0 or below, e.g. hp -5 gives mDead 1.
                    hpGhost.mHp = (int)n["hp"];
                    if (n["max"] != null) hpGhost.mMaxHp = (int)n["max"];
                    hpGhost.mDead = hpGhost.mHp > 0 ? 0 : 1;
                    ToGame((int)_NET_UI_CMD.CMD_MOTION_HP_CHANGED, Dict("id", hpGhost.mID, "hp", hpGhost.mHp, "hp_change", (int)n["change"]));
                    break;
                case Tlv.A_SET:
                    InterGhost setGhost = Ghost(n);
                    Patch(setGhost, n["set"]);
                    // A change that includes mLevel plays the level-up effect at the ghost's
                    // position in place of the plain player-change message.
                    if (n["set"]["mLevel"] == null) ToGame((int)_NET_UI_CMD.CMD_MOTION_PLAYER_CHANGE, setGhost.mID);
                    else ToGame((int)_NET_UI_CMD.CMD_MOTION_PLAY_EFFECT, Dict("skill_name", "levelup",
                        "skill_type", (int)SkillTypeConstant.LEVEL_UP_EFFECT, "paramID", setGhost.mID, "resID", 0,
                        "ownerID", setGhost.mID, "paramX", setGhost.mX, "paramY", setGhost.mY));
                    break;
                case Tlv.A_BUFF:
                    InterGhost buffGhost = Ghost(n);
                    InterStatus st = n["status"].Deserialize<InterStatus>(Json);
                    // A status whose id is already present replaces the old one.
                    lock (buffGhost.mStatus) buffGhost.mStatus[st.id] = st;
                    Dictionary<string, object> buff = new Dictionary<string, object>();
                    buff["ID"] = buffGhost.mID;
                    buff["status"] = st;
                    ToGame((int)_NET_UI_CMD.CMD_PROCESS_PLAYER_BUFF_CHANGE, buff);
                    break;
                case Tlv.A_USE_SKILL:
                    // The skill id is sent both as a number and as text, e.g. skill 12 gives
                    // skill_type 12, skill_name "12" and resID 12.
                    ToGame((int)_NET_UI_CMD.CMD_MOTION_USE_SKILL_RES, Dict("srcid", (uint)n["id"], "skill_type", (int)n["skill"],
                        "skill_name", n["skill"].ToString(), "paramX", (int)n["x"], "paramY", (int)n["y"],
                        "paramID", (uint)n["target"], "resID", (int)n["skill"]));
                    break;
                case Tlv.A_SKILL:
                    InterSkill learnt = n.Deserialize<InterSkill>(Json);
                    // Learnt skills are keyed by type id, so learning a skill again replaces its
                    // entry.
                    lock (mMainCharacter.mSkills) mMainCharacter.mSkills[learnt.mTypeID] = learnt;
                    ToUI(UI_NEW_SKILL, learnt.mTypeID);
                    break;
                case Tlv.A_KILLING:
                    ToGame((int)_NET_UI_CMD.CMD_MOTION_KILLING_RES, Dict("skill_type", (int)n["skill"], "skill_param", (int)n["param"]));
                    break;
                case Tlv.A_BADGE:
                    ToUI(UI_BADGE, Dict("id", (int)n["id"], "num", (int)n["num"]));
                    break;
                case Tlv.A_OFFLINE: ToUI(UI_OFFLINE_TIME, (int)n["time"]); break;
                case Tlv.A_SIHUO: ToUI(UI_SIHUO_TIME, (int)n["time"]); break;
                case Tlv.A_XSHD: ToUI(UI_XSHD_TIME, (int)n["time"]); break;
                case Tlv.A_JIHUO: ToUI(UI_JIHUO, (int)n["show"]); break;
                case Tlv.A_CHAT:
                    ToUI(UI_CHAT, Dict("channel", (int)n["channel"], "name", (string)n["name"], "text", (string)n["text"]));
                    break;
                case Tlv.A_TALK:
                    Dictionary<object, object> talk = Dict("windowid", (int)n["windowid"], "talkid", (int)n["talkid"],
                        "window", (string)n["window"], "msg", (string)n["msg"]);
                    // The same talk dictionary goes to MsgDispatch and to the UI receiver.
                    Post(() => AFEngine.MsgDispatch.Dispatch((int)InterMessage.Wn_talk, talk));
                    ToUI(UI_TALK, talk);
                    break;
                case Tlv.A_ALERT:
                    string alert = (string)n["text"];
                    Post(() => Global.Alert(alert));
                    break;
                case Tlv.A_VIP:
                    ToUI(UI_VIP, Dict("time", (int)n["time"], "draw", (int)n["draw"]));
                    break;
                case Tlv.A_TIP:
                    // The server's code becomes the UI message code itself, with the text as its
                    // parameter.
                    ToUI((int)n["code"], (string)n["text"]);
                    break;
                case Tlv.A_WINDOWS:
                    // Only the list is replaced here; "num" keeps the count set by A_MAIN_CHAR.
                    lock (mEnable_Window) mEnable_Window["windownid"] = n["windows"].Deserialize<List<int>>(Json);
                    ToUI(UI_WINDOWS, null);
                    break;
                case Tlv.A_PLAYER_INFO://查看他人: 角色 (含 mInfoMounts), 身上装备, 各位置强化等级
                    InterGhost other = n["ghost"].Deserialize<InterGhost>(Json);
                    // Items and equip windows are keyed by position. The inspected ghost goes into
                    // mMiniGhosts, not mGhosts, so Ghost lookups by id do not reach it.
                    foreach (InterItem it in n["items"].Deserialize<List<InterItem>>(Json)) other.mInfoItems[it.mPosition] = it;
                    Dictionary<int, InterEquipWindow> windows = new Dictionary<int, InterEquipWindow>();
                    foreach (InterEquipWindow w in n["equip"].Deserialize<List<InterEquipWindow>>(Json)) windows[w.mPosition] = w;
                    lock (mMap.mMiniGhosts) mMap.mMiniGhosts[other.mID] = other;
                    lock (mTargetEquipWindow) mTargetEquipWindow[(int)other.mID] = windows;
                    ToUI(UI_PLAYER_INFO, other.mID);
                    break;
                case Tlv.A_HIT:
                    InterGhost hitGhost = Ghost(n);
                    hitGhost.mHp = (int)n["hp"];
                    hitGhost.mDead = hitGhost.mHp > 0 ? 0 : 1;
                    // mDead follows hp as in A_HP before the attack result is sent.
                    ToGame((int)_NET_UI_CMD.CMD_PROCESS_ATTACK_RES, Dict("srcid", hitGhost.mID, "newhp", hitGhost.mHp, "change", (int)n["change"], "flags", (int)n["flags"], "attacker", (int)n["by"]));
                    break;
                case Tlv.A_DIE:
                    InterGhost deadGhost = Ghost(n);
                    // The message carries the pre-death hp as "change", so it is built before mHp
                    // is set to zero.
                    ToGame((int)_NET_UI_CMD.CMD_MOTION_DIE_RES, Dict("srcid", deadGhost.mID, "attacker", (int)n["by"], "change", deadGhost.mHp));
                    deadGhost.mHp = 0;
                    deadGhost.mDead = 1;
                    break;
                case Tlv.A_RELIVE:
                    InterGhost relivedGhost = Ghost(n);
                    // Revival restores hp from mMaxHp, then sends the revive message followed by
                    // the new hp.
                    relivedGhost.mHp = relivedGhost.mMaxHp;
                    relivedGhost.mDead = 0;
                    ToGame((int)_NET_UI_CMD.CMD_MOTION_RELIVE_RES, Dict("srcid", relivedGhost.mID));
                    ToGame((int)_NET_UI_CMD.CMD_MOTION_HP_CHANGED, Dict("id", relivedGhost.mID, "hp", relivedGhost.mHp));
                    break;
                case Tlv.A_MODE:
                    mMainCharacter.mAttackMode = (int)n["mode"];
                    ToGame((int)_NET_UI_CMD.CMD_MOTION_ATTACK_MODE_RES, null);
                    break;
                case Tlv.A_EXIT:
                    ToGame((int)_NET_UI_CMD.CMD_MAP_EXIT, null);
                    break;
                case Tlv.A_SAFE:
                    InterMapSafeArea sa = n.Deserialize<InterMapSafeArea>(Json);
                    // The area is added to the current map's list as well as sent to the scene.
                    mMap.mSafeAreas.Add(sa);
                    ToGame((int)_NET_UI_CMD.CMD_MAP_SAFE_AREA, sa);
                    break;
                case Tlv.A_TITLE:
                    ToGame((int)_NET_UI_CMD.CMD_MOTION_TITLE, Dict("name", (string)n["name"]));
                    break;
                case Tlv.A_NPC:
                    InterGhost npcGhost = Ghost(n);
                    npcGhost.mNpcShowFlags = (int)n["flags"];
                    ToGame((int)_NET_UI_CMD.CMD_MAP_NPC_STATUS, npcGhost);
                    break;
                case Tlv.A_PATH:
                    ToGame((int)_NET_UI_CMD.CMD_MOTION_FIND_PATH, Dict("map", (string)n["map"], "x", (int)n["x"], "y", (int)n["y"], "target", (string)n["target"], "walk", (int)n["walk"]));
                    break;
                case Tlv.A_SHOP:
                    InterVcoinShop shop = new InterVcoinShop();
                    shop.mSrcID = (uint)n["srcid"];
                    shop.mNpcGoodPage = (int)n["page"];
                    shop.mGoods = n["goods"].Deserialize<List<InterGoods>>(Json);
                    // Each shop answer swaps in a new InterVcoinShop instead of changing the old
                    // one.
                    mVcoinShopNpc = shop;
                    ToUI(UI_SHOP, Dict("srcid", shop.mSrcID, "data", shop.mGoods));
                    break;
                case Tlv.A_IDLE:
                    InterGhost idle = Ghost(n);
                    idle.mX = (int)n["x"];
                    idle.mY = (int)n["y"];
                    idle.mDir = (int)n["dir"];
                    ToGame((int)_NET_UI_CMD.CMD_MOTION_IDLE_RES, Dict("srcid", idle.mID, "newx", idle.mX, "newy", idle.mY, "dir", idle.mDir));
                    break;
                case Tlv.A_TURN:
                    InterGhost turn = Ghost(n);
                    turn.mDir = (int)n["dir"];
                    ToGame((int)_NET_UI_CMD.CMD_MOTION_TURN_RES, Dict("srcid", turn.mID, "dir", turn.mDir));
                    break;
                case Tlv.A_USE_SKILL_EX:
                    ToGame((int)_NET_UI_CMD.CMD_MOTION_USE_SKILL_EX_RES, Dict("srcid", (uint)n["id"], "skill_type_id", (int)n["skill"],
                        "skill_type_id2", (int)n["skill2"], "tagetID", (uint)n["target"], "turnDir", (int)n["dir"], "paramX", (int)n["x"], "paramY", (int)n["y"]));
                    break;
                case Tlv.A_PK_STATE:
                    InterGhost pk = Ghost(n);
                    pk.mNameColor = (int)n["color"];
                    ToGame((int)_NET_UI_CMD.CMD_MOTION_PK_STATE_EFFECT, pk.mID);
                    break;
                case Tlv.A_MOTION_CHANGE://主角位置校正
                    ToGame((int)_NET_UI_CMD.CMD_MOTION_CHANGE, Dict("newx", (int)n["x"], "newy", (int)n["y"], "dir", (int)n["dir"], "moveStep", (int)n["step"]));
                    break;
                case Tlv.A_BACK_POS:
                    ToGame((int)_NET_UI_CMD.CMD_MOTION_BACK_MAIN_PLAYERPOSITION, n.Deserialize<Dictionary<string, int>>(Json));
                    break;
                case Tlv.A_GOTO_OK:
                    InterGhost gone = Ghost(n);
                    gone.mX = (int)n["x"];
                    gone.mY = (int)n["y"];
                    ToGame((int)_NET_UI_CMD.CMD_MOTION_GOTO_OK, Dict("srcid", gone.mID, "newx", gone.mX, "newy", gone.mY));
                    break;
                case Tlv.A_ITEM_TALK:
                    ToGame((int)_NET_UI_CMD.CMD_MSG_ITEM_TALK, Dict("msg", (string)n["msg"], "item_id", (int)n["item"], "seed", (int)n["seed"]));
                    break;
                case Tlv.A_MOUNT:
                    ToGame((int)_NET_UI_CMD.CMD_CMD_STATUS_MOUNT_RES, new Dictionary<string, int> { { "id", (int)n["id"] }, { "flags", (int)n["flags"] } });
                    break;
                case Tlv.A_NAME_CHANGE:
                    InterGhost named = Ghost(n);
                    named.mName = (string)n["name"];
                    ToGame((int)_NET_UI_CMD.CMD_PROCESS_PLAYER_NAME_CHANGE, named.mID);
                    break;
            }
        }

        void EnterMap(JsonNode n)
        {
            // The new map is filled before it replaces mMap. The main character keeps its existing
            // object, patched from "me", and is added under its id.
            InterMap map = new InterMap();
            Patch(map, n["map"]);
            map.mSafeAreas = n["safe"].Deserialize<List<InterMapSafeArea>>(Json);
            Patch(mMainCharacter, n["me"]);
            map.mGhosts[mMainCharacter.mID.ToString()] = mMainCharacter;
            // mMap must be set before the ghost loop below, because AddGhost writes into mMap.
            mMap = map;
            // The scene receives CMD_ENTERMAP first, then the one-time close message, then safe
            // areas, connections and ghosts, in that order.
            ToGame((int)_NET_UI_CMD.CMD_ENTERMAP, map);
            if (mRegClose) ToGame((int)_NET_UI_CMD.CMD_REG_USER_CLOSE, null);
            mRegClose = false;
            foreach (InterMapSafeArea a in map.mSafeAreas) ToGame((int)_NET_UI_CMD.CMD_MAP_SAFE_AREA, a);
            foreach (InterMapConn c in n["conn"].Deserialize<List<InterMapConn>>(Json)) ToGame((int)_NET_UI_CMD.CMD_MAP_CONNECT, c);
            foreach (InterGhost g in n["ghosts"].Deserialize<List<InterGhost>>(Json)) AddGhost(g);
            // ENTERGAMEOK is invoked on the main thread, and only when it has subscribers.
            Post(() => { if (InterSourceEvent.ENTERGAMEOK != null) InterSourceEvent.ENTERGAMEOK(map); });
        }

        void AddGhost(InterGhost g)
        {
            // An id that is already present is replaced, and the scene is still asked to add the
            // ghost.
            lock (mMap.mGhosts) mMap.mGhosts[g.mID.ToString()] = g;
            ToGame((int)_NET_UI_CMD.CMD_MOTION_MAP_MEET_ADD_QUEUE, g);
        }

        void Move(JsonNode n)
        {
            InterGhost g = Ghost(n);
            g.mX = (int)n["x"];
            g.mY = (int)n["y"];
            g.mDir = (int)n["dir"];
            // A true "run" picks the run answer and false picks the walk answer; both carry the
            // same position and direction.
            ToGame((bool)n["run"] ? (int)_NET_UI_CMD.CMD_MOTION_RUN_RES : (int)_NET_UI_CMD.CMD_MOTION_WALK_RES,
                Dict("srcid", g.mID, "newx", g.mX, "newy", g.mY, "dir", g.mDir));
        }

        /// <summary>The ghost a push names by "id" (the main character when it has none).</summary>
        InterGhost Ghost(JsonNode n)
        {
            // With no id the push concerns the main character. An unknown id makes the dictionary
            // indexer throw KeyNotFoundException, which Run catches and logs.
            if (n["id"] == null) return mMainCharacter;
            lock (mMap.mGhosts) return mMap.mGhosts[n["id"].ToString()];
        }

        void SetItems(InterGhost g, JsonNode items)
        {
            lock (g.mItems)
            {
                // The item set is replaced: items missing from the list are removed, and a
                // position listed twice keeps the later item.
                g.mItems.Clear();
                foreach (InterItem it in items.Deserialize<List<InterItem>>(Json)) g.mItems[it.mPosition] = it;
            }
        }

        void AddDefs(JsonNode defs)
        {
            lock (mItemDesp2)
                foreach (InterItemDef d in defs.Deserialize<List<InterItemDef>>(Json)) mItemDesp2[d.mTypeID] = d;
        }

        /// <summary>Sets the public fields of o that the JSON object names.</summary>
        static void Patch(object o, JsonNode n)
        {
            // A null node leaves o unchanged.
            if (n == null) return;
            foreach (KeyValuePair<string, JsonNode> p in n.AsObject())
            {
                // Keys must match public field names exactly, and keys without a field are
                // skipped, e.g. {"mX":3,"foo":1} sets only mX, to 3.
                FieldInfo f = o.GetType().GetField(p.Key);
                if (f != null) f.SetValue(o, p.Value.Deserialize(f.FieldType, Json));
            }
        }

        static Dictionary<object, object> Dict(params object[] kv)
        {
            Dictionary<object, object> d = new Dictionary<object, object>();
            // Arguments alternate key and value, so Dict("id", 5, "hp", 10) gives {id:5, hp:10}; a
            // repeated key keeps its last value.
            for (int i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
            return d;
        }

        void ToGame(int code, object param)
        {
            Msgparam m = new Msgparam();
            m.msgType = code;
            m.param = param;
            // This runs on the caller's thread, which is the reading thread for every answer.
            mGame.interTogame(m);
        }

        static void ToUI(int code, object param)
        {
            Msgparam m = new Msgparam();
            m.msgType = code;
            m.param = param;
            // The message reaches uiToui through SendMessage on the main thread, by way of
            // NetPump.
            Post(() => Global.mUIReceive.SendMessage("uiToui", m));
        }

        static void Post(System.Action a)
        {
            NetPump.Post(a);
        }
    }
}
