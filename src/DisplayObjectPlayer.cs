/*
 * A map character component. Awake builds any child parts that are missing, Init resets the
 * character when it is taken from the pool, and each action method sets an action with an end time
 * after which Update returns it to idle. For the main character, Update also drives one behaviour
 * per idle frame, in priority order: stepping along a Goto path, picking up an item, finding the
 * nearest monster, then auto attack. Movement is on an eight-direction grid, distance is the
 * larger axis difference, and Dress shows or hides the four outfit sprites according to the
 * display settings.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using InterMsg;
using InterSource;

// 地图上的角色 (玩家, 怪物, NPC, 宝宝, 采集物; mIsMain == 1 是主角): 位置, 动作, 血量, 名字和头顶标题.
// 主角还有当前目标, 自动寻路 (Goto), 自动打怪和拾取.
public class DisplayObjectPlayer : DisplayPixesObject
{
	public const int STATE_IDLE = (int)ePlayerState.STATE_NULL;

	public const int STATE_DIE = (int)ePlayerState.STATE_DIE;

	// 方向 0 上, 顺时针到 7 左上
	public static readonly int[] DirX = { 0, 1, 1, 1, 0, -1, -1, -1 };

	/// <summary>
	/// Paired with DirX; y grows downward, so index 3 is (1, 1), down-right.
	/// </summary>
	public static readonly int[] DirY = { -1, -1, 0, 1, 1, 1, 0, -1 };

	[NonSerialized]
	public DisplayGameObject mPlayer;

	public int mState = STATE_IDLE;

	public uint mID;

	public int mLevel;

	public int mGhostJob;

	public int mGender;

	public int mRebornLevel;

	public int mHp;

	public int mMaxHp;

	public bool isRelive;

	public bool mDisableMagic;

	public bool mDisablePrepare;

	public bool mDisableRun;

	public bool mTextNamePosAuto;

	public Vector3 mPlayerTitlePos = new Vector3 (0, 80, 0);

	public GameObject mZhanShenSpecialTitle;

	public GameObject ShadowTK2D;

	public NpcFlag Npc_flags;

	public GameObject setStar;

	public bool isSetStar;

	public List<GameObject> HpText = new List<GameObject> ();

	[NonSerialized]
	public Dictionary<string, GameObject> headgearText = new Dictionary<string, GameObject> ();

	public GameMsgReceive _gameMsgReceive;

	public SkillSound _SkillSound;

	public mHeroSound _mHeroSound;

	public AttackSound _AttackSound;

	public HookController _hookController;

	[NonSerialized]
	public DisplayPixesObject AttackTarget;

	/// <summary>
	/// autoAttack uses this when it is given skill 0; 100 falls in the melee range group.
	/// </summary>
	public int mDefaultSkill = 100;

	/// <summary>
	/// The Time.time at which the current timed action ends and Update returns the character to
	/// idle.
	/// </summary>
	private float mActionEnd;

	/// <summary>
	/// The earliest Time.time for the next auto attack; each cast sets it one second ahead.
	/// </summary>
	private float mNextAttack;

	/// <summary>
	/// The pending destination for StepGoto; an mGotoWalk of 0 allows running, and any other value
	/// walks.
	/// </summary>
	private bool mGoto;

	private int mGotoX;

	private int mGotoY;

	private int mGotoWalk;

	// 预制体上的部件: 没有的就建出来
	public void Awake ()
	{
		// Each part is built only when missing, so calling Awake again from Init adds nothing new.
		if (mPlayer == null) {
			mPlayer = new DisplayGameObject ();
		}
		if (mTextName == null) {
			mTextName = Part<UILabel> ("Name");
		}
		if (Clothing_sprite == null) {
			Clothing_sprite = Part<tk2dSprite> ("Clothing");
			Weapon_sprite = Part<tk2dSprite> ("Weapon");
			Wing_sprite = Part<tk2dSprite> ("Wing");
			Mount_sprite = Part<tk2dSprite> ("Mount");
		}
		if (MedalSprite == null) {
			MedalSprite = Part<tk2dSprite> ("Medal");
			MedalSprite.gameObject.SetActive (false);
			VipSprite = Part<tk2dSprite> ("Vip");
			VipSprite.gameObject.SetActive (false);
		}
		if (ShadowTK2D == null) {
			ShadowTK2D = Part<Transform> ("Shadow").gameObject;
		}
		if (Npc_flags == null) {
			Npc_flags = Part<NpcFlag> ("NpcFlag");
			Npc_flags.gameObject.SetActive (false);
		}
		if (MoFaDunEffect == null) {
			MoFaDunEffect = Part<Transform> ("MoFaDun").gameObject;
			MoFaDunEffect.SetActive (false);
		}
		if (setStar == null) {
			setStar = Part<Transform> ("Star").gameObject;
			setStar.SetActive (false);
		}
		if (HpText.Count == 0) {
			// HpText[0] is the bar, scaled by the hp ratio, and HpText[1] is the hp/max label;
			// both start hidden.
			HpText.Add (Part<UISprite> ("HPBar").gameObject);
			HpText.Add (Part<UILabel> ("HP").gameObject);
			HpText [0].SetActive (false);
			HpText [1].SetActive (false);
		}
	}

	private T Part<T> (string name) where T : Component
	{
		GameObject go = new GameObject (name);
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		// A new GameObject has only a Transform, so Part<Transform> returns that Transform and any
		// other type is added.
		return go.GetComponent<T> () != null ? go.GetComponent<T> () : go.AddComponent<T> ();
	}

	// 从对象池取出时重置
	public void Init ()
	{
		// Calling Awake first makes sure pooled objects have their parts before all per-life state
		// is reset.
		Awake ();
		mState = STATE_IDLE;
		mPlayer.Action = (int)ePlayerState.STATE_STAND;
		mHp = mMaxHp = 0;
		HpText [0].SetActive (false);
		HpText [1].SetActive (false);
		HideObj = false;
		mHide = false;
		mIsMain = 0;
		mIsMainSlave = 0;
		isRelive = false;
		mMofadun = mMofadunbegin = false;
		mSpecialMonster = false;
		quickdressid = quickWeaponId = quickWingId = quickMountId = 0;
		AttackTarget = null;
		mGoto = false;
		if (mZhanShenSpecialTitle != null) {
			Destroy (mZhanShenSpecialTitle);
			mZhanShenSpecialTitle = null;
		}
		foreach (GameObject go in headgearText.Values) {
			Destroy (go);
		}
		headgearText.Clear ();
	}

	void Update ()
	{
		// 魔法盾和状态染色 (隐身半透明, 中毒绿, 麻痹石化灰) 随 buff 标志
		if (MoFaDunEffect != null && MoFaDunEffect.activeSelf != mMofadun) {
			MoFaDunEffect.SetActive (mMofadun);
		}
		// Gray, from the gray or petrified flag, wins over green; invisibility halves the alpha
		// whatever the colour.
		Color tint = mGrayColor || mPetrifaction ? Color.gray : mGreenColor ? Color.green : Color.white;
		tint.a = mAlphaColor ? 0.5f : 1f;
		Clothing_sprite.color = Weapon_sprite.color = Wing_sprite.color = Mount_sprite.color = tint;
		// Timed actions expire here; the idle and dead states never time out.
		if (mState != STATE_IDLE && mState != STATE_DIE && Time.time >= mActionEnd) {
			mState = STATE_IDLE;
			mPlayer.Action = (int)ePlayerState.STATE_IDLE;
		}
		// Only an idle main character goes on to path, pickup, target search or auto attack, and
		// it does only one of them per frame.
		if (mIsMain != 1 || mState != STATE_IDLE) {
			return;
		}
		if (mGoto) {
			StepGoto ();
		} else if (XmlDataParse.BeginPickUp) {
			PickUpNearest ();
		} else if (DisplayMap.mStartFindTarget && DisplayMap.mAutoFightState != 0) {
			// Finding a monster switches from searching to attacking it; if none is found, the
			// search repeats next frame.
			DisplayObjectPlayer target = FindNearestTarget ();
			if (target != null) {
				AttackTarget = target;
				DisplayMap.mLastFindTargetID = target.mParam;
				DisplayMap.mStartFindTarget = false;
				DisplayMap.mStartAutoFight = true;
			}
		} else if (DisplayMap.mStartAutoFight && AttackTarget != null && Time.time >= mNextAttack) {
			// autoAttack either casts, which pushes mNextAttack a second ahead, or takes one step
			// closer.
			autoAttack (DisplayMap.mOneSkill, true);
		}
	}

	public int GetDir (int x, int y)
	{
		// Only the signs count: a target at (5, 2) seen from (3, 7) gives (1, -1), index 1,
		// up-right; the same cell gives no match and keeps the current direction.
		int dx = Math.Sign (x - mLogicPositionX), dy = Math.Sign (y - mLogicPositionY);
		for (int i = 0; i < 8; i++) {
			if (DirX [i] == dx && DirY [i] == dy) {
				return i;
			}
		}
		return mPlayer.Direction;
	}

	private int Distance (DisplayPixesObject obj)
	{
		// The larger axis difference: from (3, 7) to (5, 2) it is max(2, 5) = 5 cells.
		return Math.Max (Math.Abs (obj.mLogicPositionX - mLogicPositionX), Math.Abs (obj.mLogicPositionY - mLogicPositionY));
	}

	private void Act (ePlayerState state, float time)
	{
		mPlayer.Action = (int)state;
		mState = (int)state;
		mActionEnd = Time.time + time;
	}

	private void Move (int dir, int steps, ePlayerState state)
	{
		mPlayer.Direction = dir;
		Act (state, 0.3f);
		// The position moves steps cells along the direction: a run to the right from (3, 7) ends
		// at (5, 7).
		set_position (mLogicPositionX + DirX [dir] * steps, mLogicPositionY + DirY [dir] * steps);
	}

	// 主角: 摇杆走一步 / 跑两步
	public void walk (int dir)
	{
		// Joystick input cancels any Goto path.
		mGoto = false;
		Move (dir, 1, ePlayerState.STATE_WALK);
	}

	public void run (int dir)
	{
		mGoto = false;
		// With running disabled, a run becomes a one-cell walk.
		Move (dir, mDisableRun ? 1 : 2, mDisableRun ? ePlayerState.STATE_WALK : ePlayerState.STATE_RUN);
	}

	// 其他角色: 服务器告知的移动
	public void walk (int dir, int x, int y)
	{
		mPlayer.Direction = dir;
		Act (ePlayerState.STATE_WALK, 0.3f);
		set_position (x, y);
	}

	public void MoveTarget (int x, int y)
	{
		set_position (x, y);
	}

	public void trun (int dir)
	{
		mPlayer.Direction = dir;
	}

	public void Goto (int x, int y, int walk)
	{
		// Only stores the destination; Update steps toward it on each frame the main character is
		// idle.
		mGoto = true;
		mGotoX = x;
		mGotoY = y;
		mGotoWalk = walk;
	}

	public void StopMove ()
	{
		mGoto = false;
		// Only a walk or run is cut short; an attack or injury action runs to its end time.
		if (mState == (int)ePlayerState.STATE_WALK || mState == (int)ePlayerState.STATE_RUN) {
			mState = STATE_IDLE;
			mPlayer.Action = (int)ePlayerState.STATE_IDLE;
		}
	}

	// 走到目的地后, 和服务器的 GOTO_END 一样交给 GameMsgReceive 处理 (对话, 打怪, 采集, 拾取)
	private void StepGoto ()
	{
		int dx = Math.Abs (mGotoX - mLogicPositionX), dy = Math.Abs (mGotoY - mLogicPositionY);
		// On arrival, posts CMD_MOTION_GOTO_END to GameMsgReceive in the same way a server message
		// would arrive.
		if (dx == 0 && dy == 0) {
			mGoto = false;
			Msgparam msg = new Msgparam ();
			msg.msgType = (int)_NET_UI_CMD.CMD_MOTION_GOTO_END;
			_gameMsgReceive.interTogame (msg);
			return;
		}
		// Runs two cells only when running is allowed and every moving axis has at least 2 cells
		// left: dx 3, dy 0 runs, but dx 3, dy 1 walks so the short axis is not overshot.
		bool run = mGotoWalk == 0 && !mDisableRun && (dx == 0 || dx >= 2) && (dy == 0 || dy >= 2);
		Move (GetDir (mGotoX, mGotoY), run ? 2 : 1, run ? ePlayerState.STATE_RUN : ePlayerState.STATE_WALK);
	}

	private void PickUpNearest ()
	{
		// The flag is cleared right away, so one request targets at most one item.
		XmlDataParse.BeginPickUp = false;
		DisplayPixesObject item = null;
		foreach (DisplayPixesObject obj in DisplayMap.mLayerMid.mObjects.Values) {
			// Picks the nearest OBJ_TYPE_ITEM by grid distance; on a tie the first one found
			// stays.
			if (obj.mObjectType == (int)PlayerType.OBJ_TYPE_ITEM && (item == null || Distance (obj) < Distance (item))) {
				item = obj;
			}
		}
		if (item != null) {
			DisplayMap.mLastFindTargetID = item.mParam;
			DisplayMap.mLastFindTargetName = string.Empty;
			// walk 1 makes the path a walk, never a run.
			Goto (item.mLogicPositionX, item.mLogicPositionY, 1);
		}
	}

	public DisplayObjectPlayer FindNearestTarget ()
	{
		DisplayObjectPlayer best = null;
		foreach (DisplayPixesObject obj in DisplayMap.mLayerMid.mObjects.Values) {
			DisplayObjectPlayer p = obj as DisplayObjectPlayer;
			// Only living monsters count; ties keep the first one found, and null is returned when
			// there are none.
			if (p != null && p.mObjectType == (int)PlayerType.OBJ_TYPE_MONSTER && p.mState != STATE_DIE && (best == null || Distance (p) < Distance (best))) {
				best = p;
			}
		}
		return best;
	}

	public void SetDefaultSkill (int skill)
	{
		mDefaultSkill = skill;
	}

	// 攻击按钮
	public void AttackButton (int skill)
	{
		DisplayMap.mOneSkill = skill;
		if (AttackTarget == null) {
			// Without a target, the nearest monster is chosen; if there is none, the button does
			// nothing.
			AttackTarget = FindNearestTarget ();
		}
		if (AttackTarget != null) {
			DisplayMap.mOneAttack = true;
			autoAttack (skill, false);
		}
	}

	// 对当前目标放技能; 不在射程内则向目标走一步 (近战 1 格, 其他 7 格)
	public void autoAttack (int skill, bool auto)
	{
		DisplayPixesObject target = AttackTarget;
		if (target == null || mState == STATE_DIE) {
			return;
		}
		if (skill == 0) {
			skill = mDefaultSkill;
		}
		// Integer division makes skills 100 to 199 melee with range 1; every other id has range 7,
		// so 101 is melee and 205 is not.
		int range = skill / 100 == 1 ? 1 : 7;
		// When out of range, it takes one walking step toward the target and does not cast; in
		// auto mode Update tries again once the character is idle.
		if (Distance (target) > range) {
			mGoto = false;
			Move (GetDir (target.mLogicPositionX, target.mLogicPositionY), 1, ePlayerState.STATE_WALK);
			return;
		}
		mPlayer.Direction = GetDir (target.mLogicPositionX, target.mLogicPositionY);
		// The skill is aimed at the target's cell and id.
		Global.mInterClient.UseSkill (skill, target.mLogicPositionX, target.mLogicPositionY, target.mParam, 0);
		mNextAttack = Time.time + 1f;
	}

	public void addPlantLoading (int count)
	{
		// Marks the character as collecting and starts the plant collection progress.
		DisplayMap.mIsCollecting = true;
		DisplayMap.mPlantLoading.StartToCollectPlant ();
	}

	public void attack (Eff eff)
	{
		if (mState == STATE_DIE) {
			return;
		}
		DisplayPixesObject target = DisplayMap.mLayerMid.find_object (eff.paramID);
		// Turns to face the effect's target when that target exists and is not this character.
		if (target != null && target != this) {
			mPlayer.Direction = GetDir (target.mLogicPositionX, target.mLogicPositionY);
		}
		Act (ePlayerState.STATE_ATTACK, 0.5f);
	}

	public void magic (Eff eff)
	{
		if (mDisableMagic) {
			attack (eff);
			return;
		}
		// Both branches run attack; with magic enabled, the state then switches to the magic
		// action, which ends at the same 0.5 s time.
		attack (eff);
		mPlayer.Action = mState = (int)ePlayerState.STATE_MAGIC;
	}

	public void injury ()
	{
		// Only an idle character flinches, so a hit never interrupts another action or affects the
		// dead.
		if (mState == STATE_IDLE) {
			Act (ePlayerState.STATE_INJURY, 0.2f);
		}
	}

	public void die ()
	{
		// Dying stops any path; the die state never times out, and only relive clears it.
		mGoto = false;
		mState = STATE_DIE;
		mPlayer.Action = (int)ePlayerState.STATE_DIE;
	}

	public void relive ()
	{
		isRelive = false;
		mState = STATE_IDLE;
		mPlayer.Action = (int)ePlayerState.STATE_IDLE;
		RefreshDress ();
	}

	public void SetHP (int hp, int maxHp)
	{
		mHp = hp;
		mMaxHp = maxHp;
		// NPCs and characters with no max hp show no bar; 30 of 120 scales the bar to 0.25 and
		// shows "30/120".
		bool show = maxHp > 0 && mObjectType != (int)PlayerType.OBJ_TYPE_NPC;
		HpText [0].SetActive (show);
		HpText [1].SetActive (show);
		HpText [0].transform.localScale = new Vector3 (maxHp > 0 ? (float)hp / maxHp : 0, 1, 1);
		HpText [1].GetComponent<UILabel> ().text = hp + "/" + maxHp;
	}

	public void Add_HPChangeTips (int change)
	{
		AddRisingText ("+" + change, RisingText.LabelType.AddHp, RisingText.CutType.Empty);
	}

	public void Add_Injury (int change, uint attacker, bool isDie, int flags)
	{
		// A miss needs zero change together with the dodge flag; other flags choose crit, double
		// or experience text, and every other case shows plain damage with the absolute value.
		if (change == 0 && flags == (int)InjuryFlagDef.DAMAGE_SHANBI) {
			AddRisingText ("Miss", RisingText.LabelType.CutHp, RisingText.CutType.Miss);
		} else if (flags == (int)InjuryFlagDef.DAMAGE_BAOJI) {
			AddRisingText ("-" + Math.Abs (change), RisingText.LabelType.CutHp, RisingText.CutType.Highest);
		} else if (flags == (int)InjuryFlagDef.DAMAGE_DOUBLE) {
			AddRisingText ("-" + Math.Abs (change), RisingText.LabelType.CutHp, RisingText.CutType.Double);
		} else if (flags == (int)InjuryFlagDef.DAMAGE_EXP) {
			AddRisingText ("经验+" + Math.Abs (change), RisingText.LabelType.AddExp, RisingText.CutType.Empty);
		} else {
			AddRisingText ("-" + Math.Abs (change), RisingText.LabelType.CutHp, RisingText.CutType.Empty);
		}
	}

	private void AddRisingText (string text, RisingText.LabelType type, RisingText.CutType cut)
	{
		GameObject go = new GameObject ("RisingText");
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		UILabel label = go.AddComponent<UILabel> ();
		label.text = text;
		RisingText rt = go.AddComponent<RisingText> ();
		rt.Label = label;
		rt.RisingTextType = type;
		rt.RisingCutType = cut;
		rt.RisingTextDir = RisingText.LabelDir.Top;
		rt.HighestSprite = new GameObject ("HighestSprite");
		rt.DoubleInjurySprite = new GameObject ("DoubleInjurySprite");
		// Both marker objects sit under the text object and start hidden.
		rt.HighestSprite.transform.parent = rt.DoubleInjurySprite.transform.parent = go.transform;
		rt.HighestSprite.SetActive (false);
		rt.DoubleInjurySprite.SetActive (false);
	}

	// 换装: 0 衣服, 1 武器, 2 翅膀, 3 坐骑
	public void Dress (int part, int id)
	{
		// The id is remembered for each part so RefreshDress can reapply it after a settings
		// change.
		switch (part) {
		case 0:
			quickdressid = id;
			break;
		case 1:
			quickWeaponId = id;
			break;
		case 2:
			quickWingId = id;
			break;
		case 3:
			quickMountId = id;
			break;
		}
		// 统一外观 (设置里的 "一个玩家" / "一个NPC") 只显示默认衣服
		bool same = mIsMain == 0 && ((mObjectType == (int)PlayerType.OBJ_TYPE_HUMAN && DisplayMap.mUsePlayerLast) || (mObjectType == (int)PlayerType.OBJ_TYPE_NPC && DisplayMap.mUseNPCLast));
		// Clothing stays visible unless the object or all players are hidden; other parts also
		// need a non-zero id, no unified look, wings not hidden, and for the mount, mSetectMount
		// set.
		bool show = !HideObj && !DisplayMap.PlayerHide && (part == 0 || (id != 0 && !same && !(part == 2 && DisplayMap.mHideWing) && !(part == 3 && !mSetectMount)));
		tk2dSprite[] sprites = { Clothing_sprite, Weapon_sprite, Wing_sprite, Mount_sprite };
		sprites [part].gameObject.SetActive (show);
	}

	public void RefreshDress ()
	{
		Dress (0, quickdressid);
		Dress (1, quickWeaponId);
		Dress (2, quickWingId);
		Dress (3, quickMountId);
	}

	public bool IsOnMount ()
	{
		return quickMountId != 0 && mSetectMount;
	}

	public void CheckSetStarLevel ()
	{
		// Records whether the star object is active, then repositions the head titles.
		isSetStar = setStar.activeSelf;
		headgearPos ();
	}

	// 帮派名
	public void Show_gangsName (string name, int color)
	{
		GameObject go;
		// The guild label is created once and reused by later calls.
		if (!headgearText.TryGetValue ("gangsName", out go)) {
			go = Part<UILabel> ("gangsName").gameObject;
			headgearText.Add ("gangsName", go);
		}
		UILabel label = go.GetComponent<UILabel> ();
		label.text = name;
		// color is 0xRRGGBB: 0xFF8000 gives about (1, 0.5, 0).
		label.color = new Color (((color >> 16) & 0xff) / 255f, ((color >> 8) & 0xff) / 255f, (color & 0xff) / 255f);
		headgearPos ();
	}

	public void headgearPos ()
	{
		TitleSorter.AdjustTitle (this, mParam);
	}

	public void StartMountTimer ()
	{
		_gameMsgReceive.StartMountTimer ();
	}

	public override void DestroyTheEnd (bool _destroy)
	{
		// The path and target are always dropped; the base teardown runs only when _destroy is
		// true.
		StopMove ();
		AttackTarget = null;
		if (_destroy) {
			base.DestroyTheEnd (_destroy);
		}
	}

	// NPC 头顶的任务标志: 可接 / 可完成
	public class NpcFlag : MonoBehaviour
	{
		public void npcFlagAccept ()
		{
			Show ("tanhao");
		}

		public void npcFlagComlete ()
		{
			Show ("wenhao");
		}

		private void Show (string sprite)
		{
			gameObject.SetActive (true);
			// Reuses the existing UISprite or adds one the first time.
			UISprite s = GetComponent<UISprite> () != null ? GetComponent<UISprite> () : gameObject.AddComponent<UISprite> ();
			s.spriteName = sprite;
		}
	}

	// 点地图上的其他玩家: 主角以他为目标, 打开目标头像面板
	void OnClick ()
	{
		// 点采集物: 主角以它为目标走过去, 到了就采集
		if (mObjectType == (int)PlayerType.OBJ_TYPE_PLANT && DisplayMap.mTarget != null) {
			DisplayMap.mLastFindTargetID = mParam;
			DisplayMap.mLastFindTargetName = string.Empty;
			DisplayMap.mTarget.Goto (mLogicPositionX, mLogicPositionY, 1);
			return;
		}
		if (mIsMain == 1 || mObjectType != (int)PlayerType.OBJ_TYPE_HUMAN || DisplayMap.mTarget == null)
			return;
		// Clicking another human makes it the main character's attack target and opens that
		// player's info panel by id.
		DisplayMap.mTarget.AttackTarget = this;
		DisplayMap.mLastTarget = mName;
		Global.uiMsgReceive.OplayerS.loadMsg (mID);
		Global.uiMsgReceive.OplayerS.OpenOtherPlayer (true, true);
	}
}
