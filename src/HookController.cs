/*
 * Holds the auto-hook settings and starts and stops auto fighting. Awake loads twelve numeric
 * settings and twenty-one checkbox flags from PlayerPrefs, and SaveSetting writes them back. The
 * numeric settings pass through one int array whose order is fixed jointly by Keys, Values and
 * SetValues. BeginHook and StopHook only set DisplayMap's static state. The two helper actions
 * scan the main character's bag or learnt skills and send one request to the server through
 * InterClient.
 */
using UnityEngine;
using System.Collections.Generic;
using InterMsg;

// 挂机 (自动打怪) 和挂机设置 (PlayerPrefs: hook0.. 勾选项, 以及各项数值)
public class HookController : MonoBehaviour
{
	/// <summary>
	/// One int per checkbox; the entry at index i is stored under "hook" plus i.
	/// </summary>
	public List<int> mHookSelectedList = new List<int> ();

	/// <summary>
	/// The field initializers are the values GetSettingData keeps for any key that has never been
	/// saved.
	/// </summary>
	public int mNormalAutoHPHighBP = 70;

	public int mNormalAutoHPHighGP = 2000;

	public int mNormalAutoMPHighBP = 70;

	public int mNormalAutoMPHighGP = 2000;

	public int mSpecialAutoHPLowBP = 30;

	public int mSpecialAutoHPLowGP = 2000;

	public int mSpecialAutoMPLowBP = 30;

	public int mSpecialAutoMPLowGP = 2000;

	public int mRandomLowHPBP = 20;

	public int mRandomProHPLowTime = 2000;

	public int mEscapeLowHPBP = 10;

	public int mEscapeHPLowTime = 2000;

	/// <summary>
	/// Index i here must match index i in Values and SetValues; reordering one of them without the
	/// others stores each value under another key.
	/// </summary>
	private static readonly string[] Keys = {
		"NormalAutoHPHighBP", "NormalAutoHPHighGP", "NormalAutoMPHighBP", "NormalAutoMPHighGP",
		"SpecialAutoHPLowBP", "SpecialAutoHPLowGP", "SpecialAutoMPLowBP", "SpecialAutoMPLowGP",
		"RandomLowHPBP", "RandomProHPLowTime", "EscapeLowHPBP", "EscapeHPLowTime"
	};

	void Awake ()
	{
		GetSettingData ();
	}

	private int[] Values ()
	{
		return new int[] {
			mNormalAutoHPHighBP, mNormalAutoHPHighGP, mNormalAutoMPHighBP, mNormalAutoMPHighGP,
			mSpecialAutoHPLowBP, mSpecialAutoHPLowGP, mSpecialAutoMPLowBP, mSpecialAutoMPLowGP,
			mRandomLowHPBP, mRandomProHPLowTime, mEscapeLowHPBP, mEscapeHPLowTime
		};
	}

	private void SetValues (int[] v)
	{
		mNormalAutoHPHighBP = v [0];
		mNormalAutoHPHighGP = v [1];
		mNormalAutoMPHighBP = v [2];
		mNormalAutoMPHighGP = v [3];
		mSpecialAutoHPLowBP = v [4];
		mSpecialAutoHPLowGP = v [5];
		mSpecialAutoMPLowBP = v [6];
		mSpecialAutoMPLowGP = v [7];
		mRandomLowHPBP = v [8];
		mRandomProHPLowTime = v [9];
		mEscapeLowHPBP = v [10];
		mEscapeHPLowTime = v [11];
	}

	// 读取保存的设置; 勾选项 hook0..hook20
	public void GetSettingData ()
	{
		int[] v = Values ();
		for (int i = 0; i < Keys.Length; i++) {
			// Saved keys are "hook_" plus the name, and the current field value is the default, so
			// an unsaved key keeps its initializer, e.g. 70 for NormalAutoHPHighBP.
			v [i] = PlayerPrefs.GetInt ("hook_" + Keys [i], v [i]);
		}
		SetValues (v);
		mHookSelectedList.Clear ();
		// The list is rebuilt with exactly 21 entries, and a flag that was never saved reads as 0.
		for (int i = 0; i < 21; i++) {
			mHookSelectedList.Add (PlayerPrefs.GetInt ("hook" + i));
		}
	}

	/// <summary>
	/// values must hold at least twelve strings in Keys order; a string that does not parse keeps
	/// the current value, which is still saved, e.g. "abc" for RandomLowHPBP stores 20.
	/// </summary>
	public void SaveSetting (params string[] values)
	{
		int[] v = Values ();
		for (int i = 0; i < Keys.Length; i++) {
			int n;
			if (int.TryParse (values [i], out n))
				v [i] = n;
			PlayerPrefs.SetInt ("hook_" + Keys [i], v [i]);
		}
		SetValues (v);
		// The checkbox flags are written from the list as it stands, one key for each entry it
		// holds.
		for (int i = 0; i < mHookSelectedList.Count; i++) {
			PlayerPrefs.SetInt ("hook" + i, mHookSelectedList [i]);
		}
		// Save writes the preferences out at once instead of waiting for the next automatic save.
		PlayerPrefs.Save ();
	}

	public void CloseHookUI ()
	{
		Global.uiMsgReceive.ClosePanel (UIMsgReceive.HOOKPANEL, true);
	}

	public void BeginHook ()
	{
		// Only static DisplayMap state is set here; the scene acts on that state.
		DisplayMap.mAutoFightState = AutoFightState.AUTO_HOOKING;
		DisplayMap.mStartFindTarget = true;
	}

	public void StopHook ()
	{
		DisplayMap.mAutoFightState = AutoFightState.AUTO_NONE;
		DisplayMap.mStartAutoFight = false;
		DisplayMap.mStartFindTarget = false;
	}

	// 使用背包里的随机传送道具
	public void AutoUseRandomItem (bool tips)
	{
		// The bag stays locked during the scan. The first bag item whose definition name contains
		// 随机 is used once, and the method returns right after sending that request.
		lock (Global.mInterClient.mMainCharacter.mItems) {
			foreach (InterItem it in Global.mInterClient.mMainCharacter.mItems.Values) {
				if (InterItemDef.IsPosInBag (it.mPosition) && Global.mInterClient.mItemDesp2.ContainsKey (it.mTypeID) && Global.mInterClient.mItemDesp2 [it.mTypeID].mName.Contains ("随机")) {
					Global.mInterClient.BagUseItem (it.mPosition, it.mTypeID, 1);
					return;
				}
			}
		}
		// The alert appears only when no such item was found and tips is true.
		if (tips) {
			Global.Alert ("背包中没有随机传送道具");
		}
	}

	// 道士: 没有自己的宝宝时放召唤技能
	public void CheckToUesZhaoHuan ()
	{
		DisplayObjectPlayer main = DisplayMap.mTarget;
		if (main == null || DisplayMap.mLayerMid == null) {
			return;
		}
		// Any object on the middle layer with mIsMainSlave 1 counts as an existing pet and stops
		// the cast.
		foreach (DisplayPixesObject obj in DisplayMap.mLayerMid.mObjects.Values) {
			if (obj.mIsMainSlave == 1) {
				return;
			}
		}
		lock (Global.mInterClient.mMainCharacter.mSkills) {
			foreach (object id in Global.mInterClient.mMainCharacter.mSkills.Keys) {
				string name;
				// The first learnt skill whose name contains 召唤 is cast at the main character's
				// logical position, with its mParam as the target.
				if (SkillParam.SkillName.TryGetValue (id.ToString (), out name) && name.Contains ("召唤")) {
					Global.mInterClient.UseSkill ((int)id, main.mLogicPositionX, main.mLogicPositionY, main.mParam, 0);
					return;
				}
			}
		}
	}
}
