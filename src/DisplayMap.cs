/*
 * Static map state shared by the display classes. entermap creates the main character, adds it to
 * the middle layer, dresses it from its ghost record, queues the map load and resumes any pending
 * cross-map walk. CleanData clears the layer, effects and connections when the player leaves a
 * map. SetMapconnData records connections, which CrossAutoFindRoad uses to walk toward another
 * map's teleport point. The Refresh methods reapply names and outfits from the ghost records.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using InterMsg;
using InterSource;

// 游戏地图的显示状态 (全部静态): 主角 mTarget, 物体层 mLayerMid, 地图连接和安全区, 寻路/挂机/任务的状态, 显示设置
public class DisplayMap
{
	// 登录和摄像机
	public static string mLoginName = string.Empty;
	public static string mServerId = string.Empty;
	public static string mServerName = string.Empty;
	public static string mGameArea = string.Empty;
	public static int mConnectState;
	public static bool mIsAutoLogin;
	public static float ChangeCameraParam = 1f;
	public static bool ChangeCameraSize;
	public static float GameCameraSize;
	public static float UICameraSize;
	public static int mHeight;
	public static int mWidth;

	// 地图
	public static bool initflag;
	public static bool ChangeMapLoading;
	public static DisplayObjectPlayer mTarget;
	public static DisplayLayer mLayerMid;
	public static List<DisplayEffectMapFly> mLayerEffect = new List<DisplayEffectMapFly> ();
	public static VDD mMapconnVDD;
	public static VDD mSafeareaVDD;
	public static NetLoaderMaster mVDDLoader;
	public static NetLoaderAnimation mAnimLoader = new NetLoaderAnimation ();
	public static tk2dSpriteCollectionData GameItem;
	public static ToolsPlantLoader mPlantLoading;
	// 本地图的连接: 目的地图 -> 传送点
	public static Dictionary<string, Vector2> mMapconn = new Dictionary<string, Vector2> ();
	public static string mTmzcState = string.Empty;
	public static int mWorldExp;
	public static int mAllActivityLevelPoint;
	public static int mMaxActivityLevelPoint;

	// 寻路, 任务, 挂机
	public static bool mIsCrossAuto;
	public static bool mFlyToFight;
	public static string mLastFindMap = string.Empty;
	public static int mLastFindMapX;
	public static int mLastFindMapY;
	public static string mLastFindTargetName = string.Empty;
	public static uint mLastFindTargetID;
	public static string mLastTarget = string.Empty;
	public static uint mMonTarget;
	public static int mWalk;
	public static int mRundir;
	public static bool mUpdatePos;
	public static bool mIsDelayTalk;
	public static bool mIsDoTask;
	public static bool mIsDoingTask;
	public static bool mIsStopDoingSth;
	public static bool mIsOutHookPoint;
	public static bool mIsCollecting;
	public static int mIsPickUpItem;
	public static uint mPickUpItemID;
	public static int mAutoFightState;
	public static bool mStartAutoFight;
	public static bool mStartFindTarget;
	public static bool mOneAttack;
	public static int mOneSkill;
	public static int mSkillState;
	public static bool mUseSkillNowFlag;

	// 显示设置
	public static bool mShowOtherPlayer = true;
	public static bool mShowPlayerName = true;
	public static int mShowPlayerNum = 20;
	public static bool PlayerHide;
	public static bool mLevelFlag;
	public static bool mHideWing;
	public static bool mUseNPCLast;
	public static bool mUsePlayerLast;
	public static bool mShowXunzhang;
	public static bool mBlueEffectFlag = true;
	public static bool mPurpleEffectFlag = true;
	public static bool mGoldenEffectFlag = true;
	public static bool mOrangeEffectFlag = true;
	public static bool mRedEffectFlag = true;

	/// <summary>
	/// Fetches GameMsgReceive from the global game receiver on each call.
	/// </summary>
	private static GameMsgReceive Game ()
	{
		return Global.mGameReceive.GetComponent<GameMsgReceive> ();
	}

	// 进入地图: 建主角, 放在 (x, y)
	public static void entermap (string mapFile, int maskType, int weather, NetLoaderMaster loader, int x, int y)
	{
		mVDDLoader = loader;
		// The middle layer is created on the first entry and reused after that; CleanData only
		// empties it.
		if (mLayerMid == null) {
			mLayerMid = new DisplayLayer ();
		}
		GameMsgReceive game = Game ();
		var mc = Global.mInterClient.mMainCharacter;
		GameObject go = new GameObject ("MainPlayer");
		go.transform.parent = game.otherPlayerParent.transform;
		go.transform.localScale = Vector3.one;
		DisplayObjectPlayer p = go.AddComponent<DisplayObjectPlayer> ();
		p.mPlayer = new DisplayGameObjectMain ();
		p.mIsMain = 1;
		// mParam and mID both hold the character id, so a layer lookup by ghost id finds the main
		// character.
		p.mParam = p.mID = mc.mID;
		p.mObjectType = (int)PlayerType.OBJ_TYPE_HUMAN;
		p.mName = mc.mName;
		p.mLevel = mc.mLevel;
		p.mGhostJob = mc.mJob;
		p.mGender = mc.mGender;
		p.mRebornLevel = mc.mRebornLevel;
		p.mMountClose = false;
		p._gameMsgReceive = game;
		p._hookController = game._hookController;
		p.set_position (x, y);
		mLayerMid.add_object (p);
		mTarget = p;
		// Locks the ghost dictionary in the same way the Refresh methods do; its keys are ids
		// written as strings.
		lock (Global.mInterClient.mMap.mGhosts) {
			if (Global.mInterClient.mMap.mGhosts.ContainsKey (mc.mID.ToString ())) {
				InterGhost ig = Global.mInterClient.mMap.mGhosts [mc.mID.ToString ()];
				SetGhostName (ig, p);
				p.Dress (0, ig.mCloth);
				p.Dress (1, ig.mWeapon);
				p.Dress (2, ig.mWing);
				p.Dress (3, ig.mMount);
				p.mPlayer.Direction = ig.mDir;
			} else {
				// Without a ghost record, only the plain name is shown and no outfit is dressed.
				p.mTextName.text = mc.mName;
			}
		}
		p.SetHP (mc.mHp, mc.mMaxHp);
		// 地图块
		Global.uiMsgReceive.LoadMapJobs (mapFile);
		initflag = true;
		ChangeMapLoading = false;
		// 跨地图寻路: 到了下一张地图接着走
		if (mIsCrossAuto) {
			// On the new map this walks either straight to the saved point or to the connection
			// that leads there; if that connection has not arrived yet, nothing moves until
			// SetMapconnData resumes the walk.
			CrossAutoFindRoad (mLastFindMap, mLastFindMapX, mLastFindMapY, mLastFindTargetName, mWalk);
		}
	}

	// 离开地图: 清掉物体层, 特效, 连接
	public static void CleanData (bool all)
	{
		if (mLayerMid != null) {
			mLayerMid.Clear ();
		}
		mLayerEffect.Clear ();
		mMapconn.Clear ();
		// With no main character, CrossAutoFindRoad does nothing until the next entermap.
		mTarget = null;
		mStartAutoFight = false;
	}

	public static void SetMapconnData (string desMap, int x, int y)
	{
		// Only the first coordinates for a destination are kept; later ones are ignored.
		if (!mMapconn.ContainsKey (desMap)) {
			mMapconn.Add (desMap, new Vector2 (x, y));
		}
		// 跨地图寻路: 进入地图后才到的连接通往要去的地图, 接着走
		if (mIsCrossAuto && desMap == mLastFindMap) {
			// A connection to the pending destination that arrives after entermap restarts the
			// walk toward it.
			CrossAutoFindRoad (mLastFindMap, mLastFindMapX, mLastFindMapY, mLastFindTargetName, mWalk);
		}
	}

	// 安全区边框: 每 0.1 秒画下一帧, 直到离开地图
	public static void SetSafeareaData (int size, int x, int y)
	{
		// Each call creates a new SafeArea object plus a coroutine that redraws it every 0.1 s.
		GameObject go = new GameObject ("SafeArea");
		go.transform.parent = Game ().otherPlayerParent.transform;
		DisplayObjectSafeArea area = go.AddComponent<DisplayObjectSafeArea> ();
		area.mUni2dMap = ((GameObject)Resources.Load ("GameController/Map/SafeAreaUnit")).GetComponent<MapUni2D> ();
		Game ().StartCoroutine (Safearea (area, size, x, y));
	}

	static IEnumerator Safearea (DisplayObjectSafeArea area, int size, int x, int y)
	{
		// Unity treats a destroyed object as null here, so the loop ends once the area is
		// destroyed.
		while (area != null) {
			area.SetSafeareaData (size, x, y);
			yield return new WaitForSeconds (0.1f);
		}
	}

	public static void SetGhostName (InterGhost ig, DisplayObjectPlayer player)
	{
		// Only the text after the first "||" is shown: "a||Bob" gives "Bob", and a name with no
		// "||" is used whole.
		int li = ig.mName.IndexOf ("||");
		string name = li == -1 ? ig.mName : ig.mName.Substring (li + 2);
		player.SetName (name, ig.mNameColor, false);
	}

	// 寻路到 map 的 (x, y): 同一地图直接走过去, 否则走向通往该地图的传送点
	public static void CrossAutoFindRoad (string map, int x, int y, string target, int walk, bool fly = false)
	{
		// With no main character, nothing is saved, so no cross-map walk resumes later.
		if (mTarget == null) {
			return;
		}
		mIsCrossAuto = true;
		mLastFindMap = map;
		mLastFindMapX = x;
		mLastFindMapY = y;
		mLastFindTargetName = target;
		mWalk = walk;
		if (XmlDataParse.mInstance != null) {
			XmlDataParse.mInstance.mFlyButton.SetActive (true);
		}
		// On the same map it goes straight to (x, y), and with a known connection it goes to that
		// teleport point; otherwise the saved state waits for entermap or SetMapconnData.
		if (Global.mInterClient.mMap.mMap_ID == map) {
			mTarget.Goto (x, y, walk);
		} else if (mMapconn.ContainsKey (map)) {
			mTarget.Goto ((int)mMapconn [map].x, (int)mMapconn [map].y, walk);
		}
	}

	public static void RefreshGhostNameLevel ()
	{
		if (mLayerMid == null) {
			return;
		}
		lock (Global.mInterClient.mMap.mGhosts) {
			foreach (InterGhost ig in Global.mInterClient.mMap.mGhosts.Values) {
				// Ghosts that are not in the layer, or are not players, are skipped.
				DisplayObjectPlayer player = mLayerMid.find_object (ig.mID) as DisplayObjectPlayer;
				if (player != null && (ig.mType == (int)PlayerType.OBJ_TYPE_HUMAN || ig.mType == (int)PlayerType.OBJ_TYPE_SLAVE2)) {
					SetGhostName (ig, player);
				}
			}
		}
	}

	// 按显示设置重新换装: type 物体类型, part 0 衣服 1 武器 2 翅膀 3 坐骑
	public static void RefreshGhostCloth (int type, int part)
	{
		if (mLayerMid == null) {
			return;
		}
		lock (Global.mInterClient.mMap.mGhosts) {
			foreach (InterGhost ig in Global.mInterClient.mMap.mGhosts.Values) {
				DisplayObjectPlayer player = mLayerMid.find_object (ig.mID) as DisplayObjectPlayer;
				if (player != null && ig.mType == type) {
					// part 0, 1 and 2 pick cloth, weapon and wing from the ghost record; any other
					// value picks the mount.
					player.Dress (part, part == 0 ? ig.mCloth : part == 1 ? ig.mWeapon : part == 2 ? ig.mWing : ig.mMount);
				}
			}
		}
	}
}
