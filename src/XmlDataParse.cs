/*
 * Scene-wide holder for task and NPC interaction state: Awake publishes the instance in mInstance,
 * and its methods set flags and fields read elsewhere, show or hide the target ring and fly
 * button, play an NPC voice clip and start a fly route through DisplayMap.
 */
using UnityEngine;

// 任务和 NPC 相关的客户端数据: 任务文字和目标, NPC 对话声音, 选中目标的光圈, 寻路时的飞行按钮
public class XmlDataParse : MonoBehaviour
{
	public static XmlDataParse mInstance;

	public static bool mIsFirstOpenTask = true;

	public static bool mIsGetTask;

	public static bool PointerStatus;

	// 拾取技能按下: 主角去拾取最近的物品
	public static bool BeginPickUp;

	public string mTalkNPCName = string.Empty;

	public string mTaskHtml = string.Empty;

	public int mItemTalkID;

	public int mItemTalkSeed;

	public GameObject mFlyButton;

	public int mFlyButtonState;

	public AudioSource mNpcTalkSound;

	public GameObject TargetRingObj;

	void Awake ()
	{
		mInstance = this;
	}

	public void AddTargetRing ()
	{
		TargetRingObj = new GameObject ("TargetRing");
		TargetRingObj.transform.parent = transform;
	}

	public void ClearTargetSelect (bool clearTarget)
	{
		if (TargetRingObj != null) {
			TargetRingObj.SetActive (false);
		}
		if (clearTarget && DisplayMap.mTarget != null) {
			// Passing false only hides the ring and keeps the character's attack target.
			DisplayMap.mTarget.AttackTarget = null;
		}
	}

	// 任务文字里 @名字@ 标出的目标
	public string FindTaskTargetName (string html)
	{
		int start = html.IndexOf ('@');
		int end = start < 0 ? -1 : html.IndexOf ('@', start + 1);
		// Takes the text between the first two '@': "Kill @Wolf@ now" gives "Wolf", and with no
		// closing '@' the result is empty.
		return end < 0 ? string.Empty : html.Substring (start + 1, end - start - 1);
	}

	public void HideFlyButton ()
	{
		mFlyButton.SetActive (false);
		mFlyButtonState = 0;
	}

	public void PlayNpcSound (string npcName, Vector3 pos)
	{
		mTalkNPCName = npcName;
		// Voice clips are looked up by NPC name under Resources Audio/NPC.
		mNpcTalkSound.clip = Resources.Load ("Audio/NPC/" + npcName, typeof(AudioClip)) as AudioClip;
		mNpcTalkSound.Play ();
	}

	// 物品对话 (使用任务物品时服务器发来的文字)
	public void ShowItemTask (string msg, int itemID, int seed)
	{
		mTaskHtml = msg;
		mItemTalkID = itemID;
		mItemTalkSeed = seed;
		Global.Alert (msg);
	}

	public void StartToGetTask ()
	{
		mIsGetTask = true;
	}

	// 传送: 寻路到目的地 (飞行)
	public void Fly (string map, int x, int y, int walk, string target, int cost)
	{
		// State 1 marks a running fly route; HideFlyButton sets it back to 0.
		mFlyButtonState = 1;
		DisplayMap.CrossAutoFindRoad (map, x, y, target, walk, true);
	}
}
