/*
 * Drives a rotating ring of shortcut buttons: three button rings turn in 90-degree steps, and only
 * the ring for the current RotaryStatus stays active once each turn ends. The ButtonTrans slots
 * hold skill or item IDs, which get there in several ways: drag-drop in checkTrans, a fly-in
 * effect after a skill is added, or a two-step selection mode (ShowButtonSelect,
 * ReadyButtonSelect, then EnterButtonSelect). Every change of slot contents is written by saveSet
 * to a per-character text file. At startup that file is reloaded by waitLoadSet/loadSets, or
 * default slots are built by SelectRotary when no file exists. ChangeJoyDir mirrors the whole
 * layout between left-hand and right-hand placement.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
public class RotaryContrillers : MonoBehaviour {
	
	/// <summary>
	/// Side of the screen that the ring layout currently uses; ChangeJoyDir flips between the two
	/// values.
	/// </summary>
	public enum Dir{
		Left,Right
	}
	/// <summary>
	/// Exclusive upper bound of the third block of four slots (8 to 11) that CheckVacancy scans.
	/// </summary>
	private const int BIG_CIRCLE_INDEX = 12;
	private const int NORMAL_ATTACK_ID = 100;
	/// <summary>
	/// Cycles through 0, 1, 2: each Up step adds one and wraps 2 to 0, each other step subtracts
	/// one and wraps 0 to 2.
	/// </summary>
	private int Panel_stat;
	/// <summary>
	/// Z rotation of the ring in degrees, always a multiple of 90; it is reset to 0 when it reaches
	/// +360 or -360.
	/// </summary>
	private float Panel_z;
	float touch_x;
	float touch_y;
	public UIMsgReceive mUIMsgReceive;
	public LeftTopController _LeftTopController;
	
	public Transform ButtonRotary_1;
	public Transform ButtonRotary_2;
	public Transform ButtonRotary_3;
	
	public UISprite Title_1;
	public UISprite Title_2;
	public UISprite Title_3;
	
	public Shader button_shader;
	public Texture2D MinMask;
	public Texture2D MaxMask;
	
	//点击技能或道具按钮
	public int ReadyButtonID;//即将使用按钮ID
	public GameObject ReadyEffect;
	public UITexture ReadyEffectSprite;
	//next is investigate arrows
	public GameObject DownSprite;
	public GameObject UpSprite;
	public GameObject ringEffect;
	
	//圈外按钮
	public GameObject livenessButton;
	public GameObject SpecialButton;
	public Transform mHookButton;
	public static Dir JoyDir;
	
	public GameObject AttackButton;
	
	public Texture2D defaultTexture;
	
	public GameObject SkillTip;
	
	public GameObject SkillEffect;
	
	public List<RotaryButton> ButtonTrans = new List<RotaryButton>();
	
	public List<RotaryButtonRing> mButtonRingList = new List<RotaryButtonRing>();
	
	/// <summary>
	/// Four slot positions for the right-hand layout. ChangeJoyDir reuses them for each block of
	/// four slots, so slots 0, 4 and 8 share the first entry.
	/// </summary>
	private Vector3[] Right_buttonVector3 = {new Vector3(-88,353,0),new Vector3(-207,308,0),
		new Vector3(-296,233,0),new Vector3(-347,112,0)};
	private Vector3[] Left_buttonVector3 = {new Vector3(-114,353,0),new Vector3(-225,300,0),
		new Vector3(-309,204,0),new Vector3(-352,83,0)};
	
	public UIAnchor RotaryPanel;
	private UIPanel RotaryPanel_UIPanel;
	
	private RotaryButton ReadySkillSelectButton;
	
	private string ImageFormat = ".jpg";
	public GameObject ReadySkillTexture;
	private InterMsg.InterItem mReadyTargetItem;
	
	public int ReadyTargetID = 0;
	private int ReadyFlagID = 0;
	
	/// <summary>
	/// Clones of ReadyEffect, one per button; ShowButtonSelect creates them and EnterButtonSelect
	/// destroys them.
	/// </summary>
	List<UITexture> ReadyEffectArr = new List<UITexture>();
	
	/// <summary>
	/// Ring index from 1 to 3 with wraparound; it picks the visible ring in HideRotary, the lit
	/// title in RotaryPosHander and the scanned slot block in CheckVacancy.
	/// </summary>
	public int RotaryStatus = 1;
	
	public Dictionary<string, string> MapData = new Dictionary<string, string>();
	
	/// <summary>
	/// Static flag shared by all instances; beginReadySkill clears it after casting.
	/// </summary>
	public static bool isAllTargetReady = false;
	void Start () {
		// Each button gets the same ringEffect object as a reference.
		for(int i = 0;i<ButtonTrans.Count;i++){
			ButtonTrans[i].ringEffect = ringEffect;
		}
		MapData.Add("角斗场", "pk(1-4)");
		MapData.Add("土城", "tc");
		MapData.Add("边境小道", "bianjingxd");
		MapData.Add("BOSS之家", "shenmiandian0");
		MapData.Add("烈焰城", "bqwc");
		MapData.Add("废弃矿洞一层", "kdyc");
		MapData.Add("神秘石洞一层", "zd1c");
		MapData.Add("祖玛神庙一层", "wmsmyc");
		MapData.Add("沃玛深渊一层", "zmsmyc");
		MapData.Add("死亡沙漠", "swsm");
		MapData.Add("BOSS挑战", "bosstz(1~100)");
		MapData.Add("屠魔战场", "tmzc(11~109)(1010)");
		MapData.Add("经验副本", "fb(31~39)(310~399)(3100~3150)");
		MapData.Add("至尊挂机地图", "gj(1~300)");
		MapData.Add("新手村", "xhc(0~9)");
		MapData.Add("神识之塔", "ryzt1");
		MapData.Add("浅水湾", "v02");
		MapData.Add("银杏山谷", "yinxin(0-1)");
		MapData.Add("车轮战场", "clz1");
		MapData.Add("毒蛇山谷", "dushe");
		MapData.Add("GM工作室", "kk");
		MapData.Add("万兽谷", "wanshougu");
		MapData.Add("练武场", "lwc");
		MapData.Add("通天塔", "ttt(1~10)");
		MapData.Add("百草园", "baicaoyuan");
		
		// UIPanel is cached here because ShowButtonSelect and EnterButtonSelect change its depth
		// and render queue.
		RotaryPanel_UIPanel = RotaryPanel.GetComponent<UIPanel>();
		}
	public void Init()
	{
		// Shows all three rings before waitLoadSet runs; HideRotary then hides the two that do not
		// match RotaryStatus.
		ButtonRotary_1.gameObject.SetActive(true);
		ButtonRotary_2.gameObject.SetActive(true);
		ButtonRotary_3.gameObject.SetActive(true);
		RotaryPanel.relativeOffset = Vector2.zero;
		RotaryPanel.transform.localPosition = new Vector3(RotaryPanel.transform.localPosition.x,RotaryPanel.transform.localPosition.y,0);
		StartCoroutine(waitLoadSet());
		}
	void Update () {
			
	}
	/// <summary>
	/// Each branch sets absolute positions, so calling this twice in a row restores the first
	/// layout. The rotation and Panel_stat step match one rotary turn: -90 degrees when switching
	/// to Right, +90 when switching to Left.
	/// </summary>
	public void ChangeJoyDir()
	{
		if(JoyDir == Dir.Left){
			JoyDir = Dir.Right;
		
		AttackButton.transform.localPosition = new Vector3(121,AttackButton.transform.localPosition.y,AttackButton.transform.localPosition.z);
		SpecialButton.transform.localPosition = new Vector3(204,348.5f,0);
		DownSprite.transform.localPosition = new Vector3(72,395,0);
		DownSprite.transform.localEulerAngles = new Vector3(0,180,0);
		UpSprite.transform.localPosition = new Vector3(397,113,0);
		UpSprite.transform.localEulerAngles = new Vector3(0,0,275);
		mHookButton.localPosition = new Vector3(306,mHookButton.localPosition.y,mHookButton.localPosition.z);
		
		Transform chatPanel = mHookButton.transform.FindChild("ChatPanel");
		if(chatPanel!=null)
		{
			Vector3 p = chatPanel.localPosition;
			p.x=-350;
			chatPanel.localPosition = p;
		}
		else
		{
			Debug.Log("Cannot find chatpanel");
		}
		
		Panel_z = Panel_z - 90;
		Panel_stat = Panel_stat + 1;
		Panel_stat = Panel_stat>2?0:Panel_stat;
		// Example: Panel_z at -270 becomes -360 after the step, and the absolute value of 360
		// resets it to 0.
		Panel_z = Mathf.Abs(Panel_z) == 360?0:Panel_z;
		gameObject.transform.eulerAngles = new Vector3(0,0,Panel_z);
		int num = 0;
		// Places every slot except the last. num wraps 0..3, so for example i = 5 uses
		// Left_buttonVector3[1].
		for(int i = 0;i<(ButtonTrans.Count-1);i++)
		{
			ButtonTrans[i].transform.localEulerAngles = new Vector3(0,0,90);
			ButtonTrans[i].transform.localPosition = Left_buttonVector3[num];
			num ++;
			num = num>=4?0:num;
		}
		
		Title_1.transform.localPosition = new Vector3(111,212.5f,0);
		Title_2.transform.localPosition = new Vector3(153.4f,180,0);
		Title_3.transform.localPosition = new Vector3(180.7f,133.2f,0);
		
		ButtonTrans[ButtonTrans.Count-1].transform.localEulerAngles = new Vector3(0,0,90);
		// The last button is turned 90 degrees while its Maskbg is turned -90, so the mask keeps
		// its screen orientation.
		ButtonTrans[ButtonTrans.Count-1].Maskbg.transform.localEulerAngles = new Vector3(0,0,-90);
		
		_LeftTopController.SetActivityButtonPos(false);
		}
		else if(JoyDir == Dir.Right)
		{
			JoyDir = Dir.Left;
		AttackButton.transform.localPosition = new Vector3(-121,AttackButton.transform.localPosition.y,AttackButton.transform.localPosition.z);
		SpecialButton.transform.localPosition = new Vector3(-204,348.5f,0);
		DownSprite.transform.localPosition = new Vector3(-387,113,0);
		DownSprite.transform.localEulerAngles = new Vector3(0,180,276);
		UpSprite.transform.localPosition = new Vector3(-69,395,0);
		UpSprite.transform.localEulerAngles = new Vector3(0,0,0);
		mHookButton.localPosition = new Vector3(-306,mHookButton.localPosition.y,mHookButton.localPosition.z);
		Transform chatPanel = mHookButton.transform.FindChild("ChatPanel"); 
		if(chatPanel!=null)
		{
			Vector3 p = chatPanel.localPosition;
			p.x=350;
			chatPanel.localPosition = p;
		}
		else
		{
			Debug.Log("Cannot find chatpanel");
		}
		
		Panel_z = Panel_z + 90;
		Panel_stat = Panel_stat - 1;
		Panel_stat = Panel_stat<0?2:Panel_stat;
		Panel_z = Mathf.Abs(Panel_z) == 360?0:Panel_z;
		gameObject.transform.eulerAngles = new Vector3(0,0,Panel_z);
		int num = 0;
		for(int i = 0;i<(ButtonTrans.Count-1);i++)
		{
			ButtonTrans[i].transform.localEulerAngles = new Vector3(0,0,0);
			ButtonTrans[i].transform.localPosition = Right_buttonVector3[num];
			num ++;
			num = num>=4?0:num;
		}
		
		Title_1.transform.localPosition = new Vector3(-212,129.5f,0);
		Title_2.transform.localPosition = new Vector3(-182,180,0);
		Title_3.transform.localPosition = new Vector3(-134.2f,212.4f,0);
		
		ButtonTrans[ButtonTrans.Count-1].transform.localEulerAngles = new Vector3(0,0,0);
		ButtonTrans[ButtonTrans.Count-1].Maskbg.transform.localEulerAngles = new Vector3(0,0,0);
		
		_LeftTopController.SetActivityButtonPos(true);
		}
	}
	/// <summary>
	/// Any string other than "Up" turns the other way. Up moves RotaryStatus down (1 becomes 3);
	/// the other direction moves it up (3 becomes 1).
	/// </summary>
	public void rotary(string str)
	{
		if(str == "Up")
		{
			Panel_z = Panel_z - 90;
			Panel_stat = Panel_stat + 1;
			Panel_stat = Panel_stat>2?0:Panel_stat;
			
			RotaryStatus -= 1;
			RotaryStatus = RotaryStatus < 1?3:RotaryStatus;
		}
		else
		{
			Panel_z = Panel_z + 90;
			Panel_stat = Panel_stat - 1;
			Panel_stat = Panel_stat<0?2:Panel_stat;
			
			RotaryStatus += 1;
			RotaryStatus = RotaryStatus > 3?1:RotaryStatus;
		}
		
		// All three rings are shown so that the incoming ring is visible while the 0.3 s tween
		// runs; HideRotary, called on completion, hides the others again.
		ButtonRotary_1.gameObject.SetActive(true);
		ButtonRotary_2.gameObject.SetActive(true);
		ButtonRotary_3.gameObject.SetActive(true);
		Panel_z = Mathf.Abs(Panel_z) == 360?0:Panel_z;
		
		iTween.RotateTo(gameObject,iTween.Hash("rotation",new Vector3(0,0,Panel_z),"islocal",true,
			"time",0.3f,"EaseType",iTween.EaseType.linear,"oncomplete","HideRotary",
			"oncompletetarget",gameObject));
		// Runs right away, not on tween completion, so the incoming ring already has its angle
		// before it rotates into view.
		RotaryPosHander(str);
	}
	/// <summary>
	/// Mapping from status to ring: 1 shows ring 1, 2 shows ring 3, 3 shows ring 2. Values outside
	/// 1..3 leave the active states unchanged.
	/// </summary>
	void HideRotary()
	{
		switch(RotaryStatus)
		{
		case 1:
			ButtonRotary_1.gameObject.SetActive(true);
			ButtonRotary_2.gameObject.SetActive(false);
			ButtonRotary_3.gameObject.SetActive(false);
			break;
		case 2:
			ButtonRotary_1.gameObject.SetActive(false);
			ButtonRotary_2.gameObject.SetActive(false);
			ButtonRotary_3.gameObject.SetActive(true);
			break;
		case 3:
			ButtonRotary_1.gameObject.SetActive(false);
			ButtonRotary_2.gameObject.SetActive(true);
			ButtonRotary_3.gameObject.SetActive(false);
			break;
		}
	}
	//挂机按钮: 开始或停止自动打怪
	void Hook_Click()
	{
		HookController hook = Global.mGameReceive.GetComponent<HookController>();
		// Toggles: auto-fight starts only from AUTO_NONE, and any other state stops it.
		if(DisplayMap.mAutoFightState == AutoFightState.AUTO_NONE)
			hook.BeginHook();
		else
			hook.StopHook();
	}
	
	/// <summary>
	/// Sets the ring that is rotating into view to 90 degrees (Up) or -90 degrees from the ring it
	/// replaces, then lights the title for the new RotaryStatus with "deng_a" and the other two
	/// with "deng_b".
	/// </summary>
	void RotaryPosHander(string str)
	{
		float angle = 0;
		if(str == "Up")
		{
			switch(RotaryStatus)
			{
			case 1:
				angle = RotaryPosCount(ButtonRotary_1.localEulerAngles.z,90);
				ButtonRotary_2.localEulerAngles = new Vector3(0,0,angle);
				break;
			case 2:
				angle = RotaryPosCount(ButtonRotary_3.localEulerAngles.z,90);
				ButtonRotary_1.localEulerAngles = new Vector3(0,0,angle);
				break;
			case 3:
				angle = RotaryPosCount(ButtonRotary_2.localEulerAngles.z,90);
				ButtonRotary_3.localEulerAngles = new Vector3(0,0,angle);
				break;	
			}
		}
		else
		{
			switch(RotaryStatus)
			{
			case 1:
				angle = RotaryPosCount(ButtonRotary_1.localEulerAngles.z,-90);
				ButtonRotary_3.localEulerAngles = new Vector3(0,0,angle);
				break;
			case 2:
				angle = RotaryPosCount(ButtonRotary_3.localEulerAngles.z,-90);
				ButtonRotary_2.localEulerAngles = new Vector3(0,0,angle);
				break;
			case 3:
				angle = RotaryPosCount(ButtonRotary_2.localEulerAngles.z,-90);
				ButtonRotary_1.localEulerAngles = new Vector3(0,0,angle);
				break;	
			}
		}
		
		switch(RotaryStatus)
		{
			case 1:
				Title_1.spriteName = "deng_a";
				Title_2.spriteName = "deng_b";
				Title_3.spriteName = "deng_b";
				break;
			case 2:
				Title_1.spriteName = "deng_b";
				Title_2.spriteName = "deng_a";
				Title_3.spriteName = "deng_b";
				break;
			case 3:
				Title_1.spriteName = "deng_b";
				Title_2.spriteName = "deng_b";
				Title_3.spriteName = "deng_a";
				break;
		}
	}
	/// <summary>
	/// Adds _z to cut_z and wraps only above 360. Examples: 300 + 90 gives 30, while 30 - 90
	/// returns -60 unchanged.
	/// </summary>
	float RotaryPosCount(float cut_z,float _z)
	{
		if((cut_z + _z) > 360)
		{
			_z = (cut_z + _z) - 360;
		}
		else
		{
			_z = cut_z + _z;
		}
		return _z;
	}
	
	/// <summary>
	/// Returns the index of the first empty slot (ButtonID 0) in the block for the current status:
	/// 1 scans 0..3, 3 scans 4..7, 2 scans 8..11. Returns -1 when the block is full or the status
	/// is outside 1..3.
	/// </summary>
	public int CheckVacancy()
	{
		int i = 0;
		switch(RotaryStatus)
		{
		case 1:
			for(i=0;i<4;i++)
			{
				if(ButtonTrans[i].ButtonID == 0)
				{
					return i;
				}	
			}	
			break;
		case 3:
			for(i=4;i<8;i++)
			{
				if(ButtonTrans[i].ButtonID == 0)
				{
					return i;
				}	
			}	
			break;
		case 2:
			for(i=8;i<BIG_CIRCLE_INDEX;i++)
			{
				if(ButtonTrans[i].ButtonID == 0)
				{
					return i;
				}	
			}	
			break;
		}
		
		return -1;
	}
	
	public void ShowAddSkillEffect(int ButtonPos,int _SkillID,Vector3 desPos)
	{
		StartCoroutine(SkillEffectWait(ButtonPos,_SkillID,desPos));
	}
	/// <summary>
	/// Waits one second, then finds the rows in SkillParam.data whose first column equals SkillID.
	/// For each match it tries to load the icon bytes, and FlyStarEffect runs whatever the outcome
	/// of that load.
	/// </summary>
	IEnumerator SkillEffectWait(int ButtonPos, int SkillID, Vector3 desPos)
	{
			yield return new WaitForSeconds(1);
			for(int i=0;i<SkillParam.data.GetLength(0);i++)
			{
				int key = SkillParam.data[i,0];
				if(key==SkillID)
				{
					Texture2D des = new Texture2D(4, 4, Global.TextureFormatMode, false);
					string url = "data/s/skill" + key.ToString() + ImageFormat;
					byte[] Icon_byte = Global.netload.LoadData(url, 1282);
					if(Icon_byte != null){
						des = Global.byte2texture(Icon_byte);
						if(des != null)
						{
							FlyStarEffect(desPos, ButtonPos,SkillID);							
						}
						else{
							FlyStarEffect(desPos, ButtonPos,SkillID);							
						}
					}else{
						FlyStarEffect(desPos, ButtonPos	,SkillID);
					}
					Icon_byte = null;
					des = null;
				}
			}
	}
	void FlyIcon(Texture2D des,Vector3 StartPos,int ButtonPos,int SkillID)
	{
		SkillTip = (GameObject)Instantiate(Resources.Load("GameController/Prefab/Rotary/SkillTip"));
		SkillTip.transform.parent = GameObject.Find("MainPanel").transform;
		SkillTip.transform.position = new Vector3(StartPos.x,StartPos.y,-0.8f);
		SkillTip.transform.localScale = new Vector3(93,93,1);
		Material material = new Material(button_shader);
		material.mainTexture = des;
		SkillTip.GetComponent<UITexture>().material = material;
		
		Vector3 _tmp = ButtonTrans[ButtonPos].transform.position;
		int[] _tmpData = {SkillID,ButtonPos};
		iTween.MoveTo(SkillTip,iTween.Hash("position",new Vector3(_tmp.x,_tmp.y,-0.8f),
			"time",1.2f,"EaseType",iTween.EaseType.linear,"oncomplete","FlyOver",
			"oncompleteparams",_tmpData,"oncompletetarget",gameObject));
		des = null;
	}
	/// <summary>
	/// Spawns the effect under MainPanel at StartPos, then calls FlyOver directly, so the slot is
	/// filled in the same frame.
	/// </summary>
	void FlyStarEffect(Vector3 StartPos,int ButtonPos,int SkillID)
	{
		SkillEffect = (GameObject)Instantiate(Resources.Load("GameController/Prefab/Rotary/SkillEffect"));
		SkillEffect.transform.parent = GameObject.Find("MainPanel").transform;
		SkillEffect.transform.position = StartPos;
		
		Vector3 _tmp = ButtonTrans[ButtonPos].transform.position;
		int[] _tmpData = {SkillID,ButtonPos};
		FlyOver(_tmpData);
	}
	/// <summary>
	/// arr holds {skillID, slot index}. The slot gets type code 1283 and the layout is saved.
	/// SkillTip is destroyed if it exists; otherwise SkillEffect is.
	/// </summary>
	void FlyOver(int[] arr)
	{
		int skillID = arr[0];
		int ButtonPos = arr[1];
		ButtonTrans[ButtonPos].SetButton(skillID,1283,0,0,-1,true);
		saveSet();
		if(SkillTip!=null)
			Destroy(SkillTip);
		else if(SkillEffect!=null)
		{
			Destroy(SkillEffect);
		}
	}
	/// <summary>
	/// Fills the button whose world position lies within 0.1 units of the drop point. If the item
	/// ID has a definition, the item's icon is used; otherwise the icon is 0. Returns true only
	/// when a button was filled; an ID of 0 returns before the layout is saved.
	/// </summary>
	public bool checkTrans(Vector3 position, int _id, int type, int pos)
	{
		bool _result = false;
		if(_id==0)
		{
			return _result;
		}
		
		for (int i = 0; i < ButtonTrans.Count; i++)
		{
			float x = Mathf.Abs(ButtonTrans[i].transform.position.x - position.x);
			x *= x;
			float y = Mathf.Abs(ButtonTrans[i].transform.position.y - position.y);
			y *= y;
			// Plain 2D Euclidean distance; z is ignored.
			float distance = Mathf.Sqrt(x + y);
			if(distance < 0.1f)
			{
				if (Global.mInterClient.mItemDesp2.ContainsKey(_id))
				{
					lock (Global.mInterClient.mItemDesp2)
					{
						InterMsg.InterItemDef item = Global.mInterClient.mItemDesp2[_id];
						ButtonTrans[i].SetButton(_id,type,pos, item.mIconID,-1, false);
						_result = true;
					}
				}
				else {
					ButtonTrans[i].SetButton(_id,type,pos, 0,-1, false);
					_result = true;
				}
				{
					int number=0;
					int FlagMin = 10000;
					for(int j =0;j<ButtonTrans.Count;j++)
					{
						if(ButtonTrans[j].ButtonID == _id)
						{
							if(ButtonTrans[j].ButtonFlag < FlagMin)
							{
								FlagMin = ButtonTrans[j].ButtonFlag;
							}
							number++;
						}
					} 
					if(number > 2)
					{
						helper_removeButton(_id, i, FlagMin);	
					}
				}
				// Stops at the first hit, so a point near two buttons fills only the earlier one.
				break;
			}
			else
			{
				// Reached for IDs 103 and 104 only when the loop is on the last button and no
				// earlier button was hit, meaning the drop landed on no button. The skill is then
				// used directly on the current target's logic position.
				if((_id == 103||_id == 104) && i == ButtonTrans.Count - 1)//直接使用: 没放到任何按钮上
				{
					lock (Global.mInterClient.mMainCharacter.mSkills)
					{
						if (Global.mInterClient.mMainCharacter.mSkills.ContainsKey(_id))
						{
							InterMsg.InterSkill skill = (InterMsg.InterSkill)Global.mInterClient.mMainCharacter.mSkills[_id];
							if (skill != null && skill.mParam1 != 0)
							{
								int positionX = DisplayMap.mTarget.mLogicPositionX;
								int positionY = DisplayMap.mTarget.mLogicPositionY;
								uint param = DisplayMap.mTarget.mParam;
								DisplayMap.mOneAttack = true;
								// During auto-fight the skill is queued through mOneSkill and
								// mSkillState = 2 instead of being sent immediately.
								if(DisplayMap.mStartAutoFight)
								{
									DisplayMap.mOneSkill = _id;
									DisplayMap.mSkillState = 2;
								}
								else
								{
									Global.mInterClient.UseSkill(_id, positionX, positionY, param, 0);
								}
							}
						}
					}
				}
			}
		}
		saveSet();
		return _result;
	}
	
	/// <summary>
	/// Clears only the first slot that matches both removeID and flag, skipping notIncludeIndex;
	/// pass -1 to skip none. IDs 103 and 104 are first used on the main character itself, and only
	/// when mParam1 is nonzero.
	/// </summary>
	public void helper_removeButton(int removeID,int notIncludeIndex,int flag)
	{
		for(int i=0;i<ButtonTrans.Count;i++)
		{
			if(i!=notIncludeIndex&&ButtonTrans[i].ButtonID == removeID&&ButtonTrans[i].ButtonFlag==flag)
			{
				if(removeID == 103||removeID == 104)//直接使用
				{
					lock (Global.mInterClient.mMainCharacter.mSkills)
					{
						if (Global.mInterClient.mMainCharacter.mSkills.ContainsKey(removeID))
						{
							InterMsg.InterSkill skill = (InterMsg.InterSkill)Global.mInterClient.mMainCharacter.mSkills[removeID];
							if (skill != null && skill.mParam1 != 0)
							{
								Global.mInterClient.UseSkill(removeID, 0, 0, Global.mInterClient.mMainCharacter.mID, 0);
							}
						}
					}
				}
				ButtonTrans[i].SetButton(0,0,0,0,-1, false);
				// Maskbg goes back to z = -1 once the slot is empty.
				ButtonTrans[i].Maskbg.transform.localPosition = new Vector3(0,0,-1);
				break;
			}
		}
	}
	/// <summary>
	/// Casts the pending ReadyButtonID at map coordinates (x, y) on the current target, then ends
	/// the ready state.
	/// </summary>
	public void beginReadySkill(int x,int y)
	{
		uint param = DisplayMap.mTarget.mParam;
		DisplayMap.mOneAttack = true;
		Global.mInterClient.UseSkill(ReadyButtonID, x, y, param, 0);
		isAllTargetReady = false;
		ReadyEffect.SetActive(false);
	}
	
	/// <summary>
	/// Writes five ';'-terminated fields per button in slot order: ID, type, pos, icon, flag. For
	/// example, a button with ID 100, type 1283, pos 0, icon 0, flag 2 writes "100;1283;0;0;2;".
	/// loadSets reads them back in the same order, so the field order must not change.
	/// </summary>
	public void saveSet()
	{
		string result = string.Empty;
		for (int i =0; i < ButtonTrans.Count;i++)
		{
			result += ButtonTrans[i].ButtonID + ";";
			result += ButtonTrans[i].ButtonType + ";";
			result += ButtonTrans[i].ButtonPos + ";";
			result += ButtonTrans[i].ButtonIcon + ";";
			result += ButtonTrans[i].ButtonFlag + ";";
		}
		string config_path = GetConfigPath();
		//文件存在就删除
		if(File.Exists(config_path)){
			File.Delete(config_path);
		}
		using (StreamWriter outfile = new StreamWriter(config_path,false)){
			outfile.Write(result);	
		}
	}
	
	
	/// <summary>
	/// Builds the file path from the character name. Every invalid file-name character and every
	/// slash becomes '_', so "a/b" gives "&lt;APP_Path&gt;/cache/a_b.txt". A null name gives
	/// "/cache/.txt".
	/// </summary>
	private string GetConfigPath()
	{
		string name = Global.mInterClient.mMainCharacter.mName ?? string.Empty;
		foreach (char c in Path.GetInvalidFileNameChars())
		{
			name = name.Replace(c, '_');
		}
		name = name.Replace('/', '_').Replace('\\', '_');
		return Global.APP_Path + "/cache/" + name + ".txt";
	}
	
	/// <summary>
	/// Polls every frame until the character name is known, because the config path depends on it.
	/// After loading it waits one more frame, sends OnPress(false) to each button, and applies
	/// HideRotary for the restored status.
	/// </summary>
	IEnumerator waitLoadSet()
	{
		while (string.IsNullOrEmpty(Global.mInterClient.mMainCharacter.mName))
			yield return null;
		ReadyEffect.SetActive(false);
		loadSet();
		yield return null;
		for(int i=0;i<ButtonTrans.Count;i++)
		{
			ButtonTrans[i].SendMessage("OnPress",false);
		}
		HideRotary();
	}
	
	public void UpdateButton_Icon()
	{
		for(int i=0;i<ButtonTrans.Count;i++)
		{
			if(ButtonTrans[i].ButtonID > 0)
			{
				ButtonTrans[i].SetRotaryButtonIcon(ButtonTrans[i].ButtonType,ButtonTrans[i].ButtonID,ButtonTrans[i].ButtonIcon);
			}
		}
	}
	
	
	/// <summary>
	/// With no file for this character, defaults are built and saved. Otherwise any earlier
	/// loadSets coroutine is stopped first; string-based StopCoroutine only affects coroutines
	/// started by name, which is why it is started by string here.
	/// </summary>
	public void loadSet()
	{
		if(!File.Exists(GetConfigPath()) )
		{
			SelectRotary();
			return;
		}
		StopCoroutine("loadSets");
		StartCoroutine("loadSets");
	}
	IEnumerator loadSets()
	{
		WWW www = new WWW("file://" + GetConfigPath());
		yield return www;
		int id =0,type =0,pos =0,icon =0,flag =0;
		if(www.error  != null)
		{
			Debug.Log("Error----> "+www.error);
			SelectRotary();
			yield break;
		}
		{
			string text = "";
		
			text = System.Text.Encoding.UTF8.GetString(www.bytes, 0, www.bytes.Length);
			// Empty entries are removed, so the trailing ';' adds no field; the offset then steps
			// five fields per button. A field that fails int.TryParse yields 0.
			string[] fields = text.Split(new char[1]{';'} ,System.StringSplitOptions.RemoveEmptyEntries);
			
			int offset = 0;
			for(int i=0;i < ButtonTrans.Count;i++)
			{
				int.TryParse(fields[offset],out id);
				int.TryParse(fields[offset+1],out type);
				int.TryParse(fields[offset+2],out pos);
				int.TryParse(fields[offset+3],out icon);
				int.TryParse(fields[offset+4],out flag);
				ButtonTrans[i].SetButton(id,type,pos,icon,flag, false);
				offset+=5;
			}
		}
	}
	
	/// <summary>
	/// Default layout: the last slot gets NORMAL_ATTACK_ID and slot 3 gets 800, both with type code
	/// 1283; every other slot is cleared. The cache directory is created if needed, and the layout
	/// is saved only once that directory exists.
	/// </summary>
	private void SelectRotary()
	{
		ButtonTrans[ButtonTrans.Count-1].SetButton(NORMAL_ATTACK_ID, 1283,0,0,-1, false);
		for(int i=0;i<(ButtonTrans.Count-1);i++)
		{
			ButtonTrans[i].ButtonType = 0;
			ButtonTrans[i].SetButton(0,0,0,0,-1, false);
		}
		ButtonTrans[3].SetButton(800, 1283,0,0,-1, false);
		if(Directory.Exists(Global.APP_Path + "/cache"))
		{
			saveSet();
		}
		else
		{
			Directory.CreateDirectory(Global.APP_Path + "/cache");
			if(Directory.Exists(Global.APP_Path + "/cache")){
				saveSet();
			}
		}
	}
	
	/// <summary>
	/// Puts the item in the second-to-last slot with type code 1027 and its inventory position. It
	/// indexes mItemDesp2 directly, so the definition must already be present.
	/// </summary>
	private void SetFlyStone(InterMsg.InterItem it)
	{
		InterMsg.InterItemDef item = Global.mInterClient.mItemDesp2[it.mTypeID];
		ButtonTrans[ButtonTrans.Count-2].SetButton(it.mTypeID, 1027,it.mPosition,item.mIconID,-1, false);
	}
	/// <summary>
	/// Checks again every second until the item definition has arrived, then places the item.
	/// </summary>
	IEnumerator WaitSetFlyStone(InterMsg.InterItem it)
	{
		yield return new WaitForSeconds(1);
		if (Global.mInterClient.mItemDesp2.ContainsKey(it.mTypeID))
		{
			SetFlyStone(it);
		}
		else
		{
			StartCoroutine(WaitSetFlyStone(it));
		}
	}
	
	/// <summary>
	/// Notifies only the slots that have type code 1283 and hold this ID.
	/// </summary>
	public void CheckActive(int skilltype)
	{
		for(int i=0;i<ButtonTrans.Count;i++)
		{
			if(ButtonTrans[i].ButtonType == 1283&&ButtonTrans[i].ButtonID == skilltype )
			{
				ButtonTrans[i].CheckActive();
			}
		}
	}
	
	
	
	/// <summary>
	/// Enters selection mode. It first tops up ReadyEffectArr so that there is one clone per
	/// button; the shortfall is computed once, so 13 buttons and 0 clones gives 13 new clones. Each
	/// clone is then attached to its button at size 89 (special ring button), 101 (other ring
	/// button) or 167 (outside the ring).
	/// </summary>
	public void ShowButtonSelect(int TargetID,int Flag,int position = -1)
	{
		for(int i = ButtonTrans.Count - ReadyEffectArr.Count,j = 0;j < i;j++)
		{
			GameObject handleEffect = (GameObject)GameObject.Instantiate(ReadyEffect);
			ReadyEffectArr.Add(handleEffect.GetComponent<UITexture>());
			handleEffect.SetActive(false);
			handleEffect.transform.localPosition = ReadyEffect.transform.localPosition;
		}
		for (int i = 0; i < ButtonTrans.Count; i++)
		{
			ButtonTrans[i].ButtonSelecting = true;
			if(i < ReadyEffectArr.Count)
			{
				ReadyEffectArr[i].gameObject.transform.parent = ButtonTrans[i].gameObject.transform;
				ReadyEffectArr[i].gameObject.transform.localScale = Vector3.one;
				if(ButtonTrans[i].isRotateContriller)
				{
					if(ButtonTrans[i].iSpecialButton)
					{
						ReadyEffectArr[i].width = ReadyEffectArr[i].height = 89;
					}
					else
					{
						ReadyEffectArr[i].width = ReadyEffectArr[i].height = 101;
					}
				}
				else
				{
					ReadyEffectArr[i].width = ReadyEffectArr[i].height = 167;
				}
				ReadyEffectArr[i].transform.localPosition = new Vector3(0,0,-2);
				ReadyEffectArr[i].gameObject.SetActive(true);
			}
		}
		RotaryPanel.relativeOffset = new Vector2(0,0.13f);
		RotaryPanel_UIPanel.depth = 25;
		// Flag 1 puts the ring panel 10 above the skill panel's gray overlay; any other flag puts
		// it 10 above the equip panel's overlay. Button rings then render 30 above the ring panel.
		if(Flag == 1)
		{
			RotaryPanel_UIPanel.startingRenderQueue = mUIMsgReceive.SkillPanelObj.mGrayPanel.startingRenderQueue + 10;
		}
		else
		{
			RotaryPanel_UIPanel.startingRenderQueue = mUIMsgReceive.EquipPanelObj.mGrayPanel.startingRenderQueue + 10;
		}
		if(position != -1)
		{
			if(Global.mInterClient.mMainCharacter.mItems.ContainsKey(position))
			{
				mReadyTargetItem = (InterMsg.InterItem)Global.mInterClient.mMainCharacter.mItems[position];
			}
		}
		ReadyTargetID = TargetID;
		ReadyFlagID = Flag;
		
		for(int i = 0;i<mButtonRingList.Count;i++)
		{
			mButtonRingList[i].SetRenderQueue(RotaryPanel_UIPanel.startingRenderQueue + 30);
		}
	}
	
	/// <summary>
	/// Builds the drag icon only while ReadySkillTexture is hidden. Flag 0 takes the icon from the
	/// item definition; any other flag uses the skill image. If the bytes or texture fail to load,
	/// the renderer's material is left as it was.
	/// </summary>
	public void ReadyButtonSelect(RotaryButton rotaryButton)
	{
		if(!ReadySkillTexture.gameObject.activeSelf)
		{
			string url;
			Material material = new Material(button_shader);
			if(ReadyFlagID == 0)
			{
				InterMsg.InterItemDef item = Global.mInterClient.mItemDesp2[ReadyTargetID];
				url = "data/i/" + ToolsID2String.tran(item.mIconID) + ImageFormat;
			}
			else
			{
				url = "data/s/skill"+ ReadyTargetID + ImageFormat;
			}
			byte[] Icon_byte = Global.netload.LoadData(url, 3330);
			if(Icon_byte != null)
			{
				Texture2D _tex = Global.byte2texture(Icon_byte);
				if(_tex != null)
				{
					material.SetTexture("_MainTex",_tex);
					material.SetTexture("_Mask",MaxMask);
					ReadySkillTexture.GetComponent<Renderer>().material = material;
				}
			}
		}
		// Hides the mask of the first slot that already holds the target; EnterButtonSelect shows
		// it again.
		for (int i = 0; i < ButtonTrans.Count;i++ )
		{
			if(ButtonTrans[i].ButtonID == ReadyTargetID)
			{
				ButtonTrans[i].Maskbg.gameObject.SetActive(false);
				break;
			}
		}
		ReadySkillSelectButton = rotaryButton;
		ReadySkillTexture.transform.parent = rotaryButton.gameObject.transform;
		
		if(ReadySkillSelectButton.isRotateContriller)
		{
			ReadySkillTexture.transform.localScale = new Vector3(104,104,0);
			ReadySkillTexture.transform.localPosition = new Vector3(0,0,-0.07f);
			if(ReadySkillSelectButton.iSpecialButton)
			{
				ReadySkillTexture.transform.localScale = new Vector3(78,78,0);
			}
		}
		else
		{
			ReadySkillTexture.transform.localScale = new Vector3(147,147,0);
			ReadySkillTexture.transform.localPosition = new Vector3(0,0,-1.1f);
		}
		// Copies the mask's world rotation so the icon lines up with the button in either joystick
		// layout.
		ReadySkillTexture.transform.eulerAngles = ReadySkillSelectButton.Maskbg.transform.eulerAngles;
		ReadySkillTexture.gameObject.SetActive(true);
		if(ReadyFlagID == 0)
		{
			if(mUIMsgReceive.EquipPanelObj != null)
			{
				mUIMsgReceive.EquipPanelObj.enterEquipSelect();
			}			
		}
		else
		{
			if(mUIMsgReceive.SkillPanelObj!=null)
			{
				mUIMsgReceive.SkillPanelObj.enterSkillSelect();
			}
		}
	}
	/// <summary>
	/// Leaves selection mode: destroys the effect clones, restores the offset for the current
	/// shortcut-bar side, and sets depth 0 with render queue 2940. If a button was chosen, the
	/// target is committed to it, and the layout is saved in every case.
	/// </summary>
	public void EnterButtonSelect()
	{
		for(int i = ReadyEffectArr.Count - 1;i >= 0;i--)
		{
			Destroy(ReadyEffectArr[i].gameObject);
		}
		ReadyEffectArr.Clear();
		for (int i = 0; i < ButtonTrans.Count; i++)
		{
			ButtonTrans[i].ButtonSelecting = false;
		}
		if(ShortcutBarController.PanelStatus == Dir.Left)
		{
			RotaryPanel.relativeOffset = Vector2.zero;	
		}
		else
		{
			RotaryPanel.relativeOffset = new Vector2(0,0.13f);
		}
		
		RotaryPanel_UIPanel.depth = 0;
		RotaryPanel_UIPanel.startingRenderQueue = 2940;
		for(int i = 0;i<mButtonRingList.Count;i++)
		{
			mButtonRingList[i].SetRenderQueue(RotaryPanel_UIPanel.startingRenderQueue + 30);
		}
		
		if(ReadySkillTexture.gameObject.activeSelf)
		{
			for (int i = 0; i < ButtonTrans.Count;i++ )
			{
				if(ButtonTrans[i].ButtonID == ReadyTargetID)
				{
					ButtonTrans[i].Maskbg.gameObject.SetActive(true);
					break;
				}
			}
			if(ReadyFlagID == 0)
			{
				// Items are placed with type code 1027 at the inventory position stored by
				// ShowButtonSelect.
				ReadySkillSelectButton.SetButton(ReadyTargetID,1027,mReadyTargetItem.mPosition, Global.mInterClient.mItemDesp2[ReadyTargetID].mIconID,-1, false);
			}
			else
			{
				int i=0;
				int FlagMin = 10000;
				for(int j =0;j<ButtonTrans.Count;j++)
				{
					if(ButtonTrans[j].ButtonID == ReadyTargetID)
					{
						if(ButtonTrans[j].ButtonFlag < FlagMin)
						{
							FlagMin = ButtonTrans[j].ButtonFlag;
						}
						i++;
					}
				}            
				// Runs before the new slot is assigned. With two or more copies already present,
				// one slot with the lowest flag is cleared, and -1 means no slot is protected.
				if(i>1)
				{
					helper_removeButton(ReadyTargetID, -1, FlagMin);	
				}
				ReadySkillSelectButton.SetButton(ReadyTargetID,1283,-1,ReadyTargetID,-1, false);
			}
			ReadySkillTexture.gameObject.SetActive(false);
		}
		
		saveSet();
	}
	
	/// <summary>
	/// Starts the cooldown display only on the first slot that holds this skill ID: the mask is
	/// full (1) and the elapsed time is reset to 0.
	/// </summary>
	public void BeginSkillCD(int _SkillID,float _CDTime)
	{
		for (int i = 0; i < ButtonTrans.Count; i++)
		{
			if(ButtonTrans[i].ButtonID == _SkillID)
			{
				ButtonTrans[i].mCDMask.sliderValue = 1;
				ButtonTrans[i].mCDTime = _CDTime;
				ButtonTrans[i].mCDBegin = true;
				ButtonTrans[i].mCurCDTime = 0;
				break;
			}
		}
	}
}
