/*
 * Builds and maintains a panel of activity icons for one ActivityType. Init indexes
 * ActivityItemList by ActivityID and fills mActivityList with the window IDs this type may show.
 * It then pulls enabled windows from Global.mInterClient into windowid, and pending badge IDs from
 * _UiMsgReceive into windowFlag. Update runs ShowMovies on the frame after isShowDownMovie is set,
 * and it lights badges only for IDs that are both shown and flagged; ID 112 also waits on the
 * shared CountDown. Most click handlers at the end build an InterSource.Msgparam and send it to
 * Global.mUIReceive as "uiToui".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using InterMsg;

public class ActivityController : MonoBehaviour {
	public UIMsgReceive _UiMsgReceive;
	public UISprite mTitle;
	public ActivityType mActivityType;
	/// <summary>
	/// Maps a window ID to the string name AddActivityIcon gives that icon's GameObject; an enabled
	/// window gets an icon only if its ID is a key here.
	/// </summary>
	private Dictionary<int,int> mActivityList = new Dictionary<int, int>();
	public List<GameObject> activityIcon;
	/// <summary>
	/// Window IDs whose icons are shown, in display order; AddActivityIcon keeps 120, then 119,
	/// then 127 at the front.
	/// </summary>
	private List<int> windowid = new List<int>();
	/// <summary>
	/// Badge requests waiting for ShowMovies, which clears the list after each pass.
	/// </summary>
	private List<int> windowFlag = new List<int>();
	/// <summary>
	/// IDs whose badge ShowMovies has already lit; a flagged ID found here is skipped until it is
	/// removed again.
	/// </summary>
	private List<int> existWinFlag = new List<int>();
	private bool isShowDownMovie = false;
	public bool isOtherPeople = false;
	public bool isCloseMap;
	/// <summary>
	/// Maps an ActivityID to the item's GameObject, filled alongside ActivityItemArr in Init.
	/// </summary>
	private Dictionary<int,GameObject> ItemButton = new Dictionary<int, GameObject>();
	
	public List<ActivityItem> ActivityItemList = new List<ActivityItem> ();
	private Dictionary<int,ActivityItem> ActivityItemArr = new Dictionary<int, ActivityItem>();
	public ActivityItem WYBQ_S;
	public ActivityItem JHMDH_S;
	public ActivityItem BOSS_S;
	public ActivityItem OffDeadTime_S;
	public ActivityItem SiHuoTime_S;
	public CountDown countdown;
	public UILabel EmailNum;
	private int currentId;
	public UIGrid Items;
	private bool isShowMore=false;
	public GameObject SpecialObj;
	public Transform SpecialChild;
	public UIGrid SpecialGrid;
	/// <summary>
	/// IDs whose icon add was deferred while isRemove was set; InvokeAddIcon dequeues one per call.
	/// </summary>
	private Queue<int> addId = new Queue<int>();
	/// <summary>
	/// Last count given to ZXJLMovies, kept so that the delayed retry reuses it.
	/// </summary>
	private int zxjlNum;
	private int addPos;
	/// <summary>
	/// True from RemoveActivity until the next RefreshIcon; while it is set, AddActivityIcon defers
	/// through addId.
	/// </summary>
	private bool isRemove=false;
	private UIAtlas mIconAtlas;
	
	/// <summary>
	/// Init adds to the dictionaries with Add, which throws on a duplicate key, so it must not run
	/// twice without clearing them first, as RefreshItem does; two items that share an ActivityID
	/// also throw.
	/// </summary>
	public void Init(ActivityType type){
		activityIcon = new List<GameObject> ();
        isShowDownMovie = false;
        isOtherPeople = false;
        isCloseMap = false;
        isShowMore = false;
        isRemove = false;
        currentId = 0;
        mActivityType = type;
        mIconAtlas = Resources.Load("ActivityIcon/ActivityIcon Atlas", typeof(UIAtlas)) as UIAtlas;
		for(int i=0;i<ActivityItemList.Count;i++){
			ActivityItemList[i].Init(mIconAtlas);
			ActivityItemList[i].gameObject.SetActive(false);
			// Items with ActivityID 0 are initialised and hidden but never indexed, so window IDs
			// cannot show them; they are turned on directly by field reference below.
			if(ActivityItemList[i].ActivityID!=0){
				ActivityItemArr.Add(ActivityItemList[i].ActivityID,ActivityItemList[i]);
				ItemButton.Add(ActivityItemList[i].ActivityID,ActivityItemList[i].gameObject);
			}
		}
		SpecialObj.SetActive(false);
		Items.transform.localPosition = new Vector3 (-350,354,0);
		switch (mActivityType) {
		case ActivityType.FuLi:
			mActivityList.Add(143,1);
			mActivityList.Add(112,2);
			mActivityList.Add(141,3);
			mActivityList.Add(144,4);
			mActivityList.Add(148,5);
			// Names are position strings. With ShowJiHuo 1, JHMDH_S takes "6", which pushes window
			// 138 to "7" and the off-time item to "8"; otherwise 138 is "6" and the off-time item
			// is "7".
			if( _UiMsgReceive.ShowJiHuo==1){
				JHMDH_S.gameObject.SetActive(true);
				JHMDH_S.gameObject.name = "6";
				mActivityList.Add(138,7);
				if(LittleMap.OffDeadTime>0){
					OffDeadTime_S.ActiveStat(true,1);
					OffDeadTime_S.gameObject.name ="8";
					OffDeadTime_S.gameObject.SetActive(true);
					// CheckOffTime hides this item once LittleMap.OffDeadTime reaches 0.
					StartCoroutine(CheckOffTime());
				}
			}else{
				mActivityList.Add(138,6);
				if(LittleMap.OffDeadTime>0){
					OffDeadTime_S.ActiveStat(true,1);
					OffDeadTime_S.gameObject.name ="7";
					OffDeadTime_S.gameObject.SetActive(true);
					StartCoroutine(CheckOffTime());
				}
			}
			mTitle.spriteName = "fuli";
			break;
		case ActivityType.HuoDong:
			mActivityList.Add(146,100);
			mActivityList.Add(151,101);
			mActivityList.Add(140,102);
			mActivityList.Add(152,103);
			mActivityList.Add(119,105);
			mActivityList.Add(120,106);
			mActivityList.Add(121,107);
			mActivityList.Add(126,108);
			mActivityList.Add(136,109);
			mActivityList.Add(208,111);
			
			mTitle.spriteName = "huodong";

			SpecialObj.SetActive(true);
			// These four IDs are reparented under SpecialChild and lose drag scrolling, so
			// SpecialGrid rather than Items arranges them.
			foreach(ActivityItem item in ActivityItemList){
				if(item.ActivityID==146 || 
					item.ActivityID==151 || 
					item.ActivityID==140 || 
					item.ActivityID==152){
					item.transform.parent = SpecialChild;
					UIDragScrollView dragScroll = item.GetComponent<UIDragScrollView>();
					if(dragScroll!=null && dragScroll.enabled){
						dragScroll.enabled = false;
					}
				}
				
			}
			// Overrides the default y of 354 that was set before the switch.
			Items.transform.localPosition = new Vector3 (-350,200,0);
			break;
		case ActivityType.TeHui:
			// TeHui adds no window IDs, so only SiHuoTime_S can appear here, and only while
			// mSiHuoTime is positive.
			if(_UiMsgReceive.littleMap.mSiHuoTime>0){
				SiHuoTime_S.gameObject.name = "2";
				SiHuoTime_S.ActiveStat(true,1);
				SiHuoTime_S.gameObject.SetActive(true);
				StartCoroutine(CheckSiHuoTime());
			}
			mTitle.spriteName = "tehui";
			mTitle.transform.eulerAngles = Vector3.zero;
			break;
		case ActivityType.RiChang:
			mActivityList.Add(148,1);
			WYBQ_S.gameObject.SetActive(true);
			WYBQ_S.gameObject.name = "2";
			mTitle.spriteName = "libao";
			break;

		}
        // RecieveActivity sets isShowDownMovie, but ShowMovies runs from a later Update, so the
        // flags that RecieveActivityFlag adds next are still seen in that pass.
        mTitle.MakePixelPerfect();
        RecieveActivity();
        RecieveActivityFlag();
        CountDown();
        CheckEmailNum();
	}
	
	void Update(){
		// While the network is unreachable, the tracking lists are cleared every frame, so no
		// badges are matched until IDs are added again.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			Clear();	
		}
		if (isShowDownMovie) {
			// Clearing the flag first gives one ShowMovies pass per batch of requests made within
			// a frame.
			isShowDownMovie = false;
			ShowMovies();	
		}
	}
	
	
	/// <summary>
	/// Example: windowid [120,143] and windowFlag [143,150] light 143 with mActivityNum[143] and
	/// drop 150, because the list is cleared at the end. An ID enters existWinFlag before the count
	/// lookups, so a flag that arrives while mActivityNum lacks its entry still marks the ID as
	/// shown.
	/// </summary>
	void ShowMovies(){
		for (int i = 0; i<windowFlag.Count; i++) {
			for(int n = 0;n<windowid.Count;n++){
				if(windowid[n] == windowFlag[i] && !IsWinIdExist(windowFlag[i],existWinFlag)){
					existWinFlag.Add(windowid[n]);
					int num;
					switch(windowid[n]){
					case 119:
					case 120:
					case 121:
					case 123:
					case 126:
					case 130:
					case 135:
					case 136:
					case 137:
					case 138:
					case 139:
					case 140:
					case 141:
					case 142:
					case 143:
					case 144:
					case 146:
					case 147:
					case 148:
					case 151:
					case 152:
					case 200:
					case 201:
					case 208:
					case 301:
						if(ActivityItemArr.ContainsKey(windowid[n])){
							if(_UiMsgReceive.mActivityNum.ContainsKey(windowid[n])){
								num = _UiMsgReceive.mActivityNum[windowid[n]];
								ActivityItemArr[windowid[n]].ActiveStat(true,num);
							}
						}
							break;
					// ID 112 skips the generic path, because ZXJLMovies holds its badge back until
					// the countdown ends.
					case 112:
						if(_UiMsgReceive.mActivityNum.ContainsKey(windowid[n])){
							ZXJLMovies(_UiMsgReceive.mActivityNum[windowid[n]]);
						}
						break;
					}

				}
			}
		}
		windowFlag.Clear();
	}
	
	/// <summary>
	/// Polls once a second; the loop ends only when LittleMap.OffDeadTime drops to 0 or below.
	/// </summary>
	IEnumerator CheckOffTime(){
		while(LittleMap.OffDeadTime>0){
			yield return new WaitForSeconds(1f);
		}
		OffDeadTime_S.gameObject.SetActive(false);
		RefreshIcon();
	}

	
	/// <summary>
	/// Same polling as CheckOffTime, but on _UiMsgReceive.littleMap.mSiHuoTime.
	/// </summary>
	IEnumerator CheckSiHuoTime(){
		while(_UiMsgReceive.littleMap.mSiHuoTime>0){
			yield return new WaitForSeconds(1f);
		}
		SiHuoTime_S.gameObject.SetActive(false);
		RefreshIcon();
	}
	
	/// <summary>
	/// Called by CountDown.GetTime when a positive wait starts. It unmarks 112 in existWinFlag so
	/// that a later flag can light it again, reports 112 to ActivityNumHangder and hides the badge.
	/// </summary>
	public void deleteMovies(){
		for (int i = 0; i<existWinFlag.Count; i++) {
			if (existWinFlag[i] == 112) {
				existWinFlag.RemoveAt(i);
				_UiMsgReceive.ActivityNumHangder(112);
			}		
		}
		if(ActivityItemArr.ContainsKey(112)){
			ActivityItemArr[112].ActiveStat(false);
		}
	}

	
	/// <summary>
	/// While the countdown is still running, it retries once a second through Invoke. Invoke finds
	/// the method by its string name, so renaming InvokeZXJLMovies silently stops the retry.
	/// </summary>
	void ZXJLMovies(int num){
		zxjlNum = num;
		if(countdown.isFinishCountDown){
			if(ActivityItemArr.ContainsKey(112)){
				ActivityItemArr[112].ActiveStat(true,num);
			}			
		}else{
			Invoke("InvokeZXJLMovies",1f);
		}
	}
	
	void InvokeZXJLMovies(){
		ZXJLMovies(zxjlNum);
	}
	
	/// <summary>
	/// TryParse yields 0 for empty or non-numeric label text, which hides the count and the 138
	/// badge; a label of "3" shows 3 on both.
	/// </summary>
	void CheckEmailNum(){
		int num = 0;
		int.TryParse(_UiMsgReceive.Rotary._LeftTopController.mEmailNumLab.text,out num);
		if(num>0){
			EmailNum.text = num.ToString();
			EmailNum.gameObject.SetActive(true);
			if(ActivityItemArr.ContainsKey(138)){
				ActivityItemArr[138].ActiveStat(true,num);
			}
		}else{
			EmailNum.text = num.ToString();
			EmailNum.gameObject.SetActive(false);
			if(ActivityItemArr.ContainsKey(138)){
				ActivityItemArr[138].ActiveStat(false);
			}
		}
	}
	
	/// <summary>
	/// Processed on the next Update; repeated IDs do no harm, because existWinFlag filters them.
	/// </summary>
	public void AddNewFlag(int id){
		windowFlag.Add(id);
		isShowDownMovie = true;
	}
	 
	
	public void CountDown(){
		// Ticks count 100 ns units, so dividing by 10,000,000 gives whole seconds, the scale
		// NowTime must use for the subtraction below.
		long dateTicks = DateTime.Now.ToUniversalTime().Ticks / 10000000;
		// The dictionary stays locked for the whole enumeration. Entries must store id and delay
		// as boxed int and NowTime as boxed long, or the unboxing casts throw.
		lock (Global.mInterClient.mCountDownTime) {
			foreach (object entry in Global.mInterClient.mCountDownTime.Values) {
				Dictionary<object, object> timer = entry as Dictionary<object, object>;
				if (timer != null && (int)timer ["id"] == 112) {
					// Example: now 1000, NowTime 900 and delay 300 give -200, so 200 seconds
					// remain; a result of 0 or more means the wait is over, and 112 is flagged at
					// once.
					long dealTime = dateTicks - ((long)timer ["NowTime"] + (int)timer ["delay"]);
					if (dealTime < 0) {
						countdown.GetTime ((int)-dealTime, (int)timer ["id"], this);
					} else {
						countdown.isFinishCountDown = true;
						AddNewFlag(112);
					}
				}
			}
		}
    }

	/// <summary>
	/// Only the keys of mDisposeFlag are used, and a null dictionary adds nothing.
	/// </summary>
	public void RecieveActivityFlag() {
        if (_UiMsgReceive.mDisposeFlag != null) {
            foreach (int id in _UiMsgReceive.mDisposeFlag.Keys) {
                windowFlag.Add(id);
            }
        }
    }

	/// <summary>
	/// Needs a "num" key to go on, and a "windownid" entry that is a List&lt;int&gt;, or the cast
	/// throws. An ID gets an icon only if it is in the case list, not already in windowid, and a
	/// key of mActivityList. isShowDownMovie is set even when no icon is added.
	/// </summary>
	public void RecieveActivity(){
        Dictionary<string, object> enableWin = Global.mInterClient.mEnable_Window;
        if (enableWin == null) {
            return;
        }
        if (!enableWin.ContainsKey("num")) {
            return;
        }
        int num = (int)enableWin["num"];
        List<int> list = (List<int>)enableWin["windownid"];
		for(int i=0;i<list.Count;i++){
			int winid = list[i];
			switch(winid){
			case 112:
			case 119:
			case 120:
			case 121:
			case 123:
			case 126:
			case 130:
			case 135:
			case 136:
			case 137:
			case 138:
			case 139:
			case 140:
			case 141:
			case 142:
			case 143:
			case 144:
			case 146:
			case 147:
			case 148:
			case 151:
			case 152:
			case 200:
			case 201:
			case 208:
			case 301:
						
			if(!IsWinIdExist(winid,windowid) && mActivityList.ContainsKey(winid)){
				AddActivityIcon(winid);
			}
			break;
			}
		}
		isShowDownMovie = true;
	}
	
	
	/// <summary>
	/// Linear scan, the same as List.Contains.
	/// </summary>
	private bool IsWinIdExist(int winId,List<int> winIdList){
		if (winIdList.Count > 0) {
			for (int i = 0; i<winIdList.Count; i++) {
				if (winIdList[i] == winId) {
					return true;		
				}		
			}
		}
		return false;
	}
	
	/// <summary>
	/// Sets isRemove so that adds made in the meantime are queued; the icon is hidden and dropped
	/// from activityIcon, not destroyed.
	/// </summary>
	private void RemoveActivity(int winId){
		isRemove = true;
		for(int i=0;i<windowid.Count;i++){
			if(windowid[i] == winId){
				if(ItemButton.ContainsKey(winId)){
					ItemButton[winId].SetActive(false);
					activityIcon.Remove(ItemButton[winId]);
				}
				windowid.RemoveAt(i);
				RefreshIcon();
			}
		}
	}
	
	void InvokeAddIcon(){
		AddActivityIcon(addId.Dequeue());
	}
	
	/// <summary>
	/// Placement example: starting from [143,141], adding 119 gives [119,143,141], then 120 gives
	/// [120,119,143,141], and then 127 gives [120,119,127,143,141]; the other listed IDs are
	/// appended.
	/// </summary>
	private void AddActivityIcon(int winId){
		if(isRemove){
			addId.Enqueue(winId);
			Invoke("InvokeAddIcon",0.1f);
			return;	
		}
		int index = 0;
		if(windowid.Count>0){
			switch (winId) {
			case 120:
				windowid.Insert(0,winId);
				index = 0;
				break;
			case 119:
				if(windowid[0]==120){
					windowid.Insert(1,winId);
					index = 1;
				}else{
					windowid.Insert(0,winId);
					index = 0;
				}
				break;
			case 127:
				if(windowid.Count>=2){
					if(windowid[0]==120 && windowid[1]==119){
						windowid.Insert(2,winId);
						index = 2;
					}else if(windowid[0]==120 || windowid[0]==119){
						windowid.Insert(1,winId);
						index = 1;
					}else{
						windowid.Insert(0,winId);
						index = 0;
					}
				}else{
					if(windowid[0]==120 || windowid[0]==119){
						windowid.Insert(1,winId);
						index = 1;
					}else{
						windowid.Insert(0,winId);
						index = 0;
					}
				}
				break;
			case 112:
			case 121:
			case 123:
			case 126:
			case 130:
			case 135:
			case 136:
			case 137:
			case 138:
			case 139:
			case 140:
			case 141:
			case 142:
			case 143:
			case 144:
			case 146:
			case 147:
			case 148:
			case 151:
			case 152:
			case 200:
			case 201:
			case 208:
			case 301:
				windowid.Add(winId);
				index = windowid.Count-1;
				break;
				
			}
		}else{
			windowid.Add(winId);
			index = 0;
		}
		// mActivityList[winId] throws if winId is not a key; RecieveActivity checks this before it
		// calls.
		if (ItemButton.ContainsKey (winId)) {
			ItemButton[winId].SetActive(true);
			ActivityItemArr[winId].SetName(mActivityList[winId].ToString());
			activityIcon.Add(ItemButton[winId]);
		}

		RefreshIcon();
		
	}
	
	/// <summary>
	/// Only HuoDong panels rebuild. Everything Init adds to is cleared first so its Add calls
	/// cannot collide, and the directly referenced items are hidden before Init decides which to
	/// show again.
	/// </summary>
	public void RefreshItem(){
		if (mActivityType == ActivityType.HuoDong) {
			ActivityItemArr.Clear();
	        ItemButton.Clear();
	        windowid.Clear();
	        windowFlag.Clear();
	        existWinFlag.Clear();
	        mActivityList.Clear();
			WYBQ_S.gameObject.SetActive(false);
			JHMDH_S.gameObject.SetActive(false);
			BOSS_S.gameObject.SetActive(false);
			OffDeadTime_S.gameObject.SetActive(false);
			SiHuoTime_S.gameObject.SetActive(false);
			Init(mActivityType);
		}
	}
	
	/// <summary>
	/// Clears isRemove so that queued adds can go ahead, then lays out both grids.
	/// </summary>
	private void RefreshIcon(){
		if(isRemove){
			isRemove = false;
			RefreshIcon();
		}
		Items.Reposition();
		SpecialGrid.Reposition();
	}
	
/// <summary>
/// Chooses which window IDs, title sprite and directly shown items Init sets up.
/// </summary>
public enum ActivityType{
		TeHui,
		FuLi,
		RiChang,
		HuoDong
	}
	
	private void DisbelMovies() {
	}

	/// <summary>
	/// Resets only the tracking lists; icons stay active and the dictionaries keep their entries.
	/// </summary>
	void Clear(){
		activityIcon.Clear();
		windowid.Clear();
		windowFlag.Clear();
		existWinFlag.Clear();
	}
	
	private void ClickSound(){
		Global.OpenCloseSound();
	}
	
	private void Close(){
		_UiMsgReceive.PanelOut(true);
	}
	
		/// <summary>
		/// The handlers below are reached from ActivityItem.OnClick through SendMessage with
		/// FunctionName, so renaming one breaks its button without a compile error. msgType 13576
		/// is shared with fulidating, jihuomaduihuan and dengjilibao, and param here is 2.
		/// </summary>
		private void zaixianjiangli(int id){
			InterSource.Msgparam msg = new InterSource.Msgparam();
			msg.msgType = 13576;
			msg.param = 2;
			msg.msgDirection = 0;
			Global.mUIReceive.SendMessage("uiToui",msg);
		}
	
		private void huangjinwuqi(int id){
			currentId = id;
			DisbelMovies();
			InterSource.Msgparam msg = new InterSource.Msgparam();
			msg.msgType = 13584;
			msg.msgDirection = 3;
			msg.param = 100;
			Global.mUIReceive.SendMessage("uiToui",msg);
		}
	
		private void zhongjijineng(int id){
			currentId = id;
			DisbelMovies();
			InterSource.Msgparam msg = new InterSource.Msgparam();
			msg.msgDirection = 1;
			msg.msgType = 4114;
			Global.mUIReceive.SendMessage("uiToui",msg);
	}

	private void qianwanfuweng(int id){
		currentId = id;
		DisbelMovies();
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 4112;
		msg.msgDirection = 0;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}
	
	private void zhuguangbaoqi(int id){
		currentId = id;
		DisbelMovies();
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 4120;
		msg.msgDirection = 0;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}
	
	private void zhizunhuiyuan(int id){
		currentId = id;
		DisbelMovies();
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 5888;
		msg.msgDirection = 1;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}
	
	
	private void shouchonglibao(int id){
		currentId = id;
		DisbelMovies();
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 13587;
		msg.msgDirection = 0;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}
	
	private void Show7DayPane(int id){
		currentId = id;
		DisbelMovies();
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 13570;
		msg.msgDirection = 0;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}
	
	private void ShowEveryDayPanel(int id){
		currentId = id;
		DisbelMovies();
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 13572;
		msg.msgDirection = 0;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}
	
	private void ShowBonusPanel(int id){
		currentId = id;
		DisbelMovies();
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 4161;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}

	private void qixinglianzhu(){
		Global.Alert("九星连珠即将开启，敬请期待！！！");

	}
	
	private void kaifuhuodong(int id){
		currentId = id;
		DisbelMovies();
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 14336;
		msg.msgDirection = 1;
		Global.mUIReceive.SendMessage("uiToui",msg);
		
	}
	
	private void fulidating(int id){
		currentId = id;
		DisbelMovies();
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 13576;
		msg.msgDirection = 0;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}

	private void meirihuodong(){
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 4167;
		msg.param = 0;
		msg.msgDirection = 0;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}

	/// <summary>
	/// Same msgType and param as meirihuodong; only msgDirection differs.
	/// </summary>
	private void woyaobianqiang(){
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 4167;
		msg.param = 0;
		msg.msgDirection = 1;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}

	private void jihuomaduihuan(){
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 13576;
		msg.param = 1;
		msg.msgDirection = 0;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}

	private void dengjilibao(){
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 13576;
		msg.param = 0;
		msg.msgDirection = 0;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}

	private void chaozhilibao(int id){
		currentId = id;
		DisbelMovies();
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 13589;
		msg.msgDirection = 0;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}
	
	private void jijin(int id){
		currentId = id;
		DisbelMovies();
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 13593;
		msg.msgDirection = 0;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}

	private void EMail(){
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 14592;
		msg.msgDirection = 0;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}
	
	private void jiuyouhuiyuan(){
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 13601;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}
	
	private void czhd(int id){
		currentId = id;
		DisbelMovies();
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 14848;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}
	
	private void Liveness(){
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 13605;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}
	
	private void qirichongzhidali(int id){
		currentId = id;
		DisbelMovies();
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 15616;
		msg.msgDirection = 0;
		msg.param = 0;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}
	
	private void jubaobagua(int id){
		currentId = id;
		DisbelMovies();
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 16640;
		msg.msgDirection = 0;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}
	
	private void huangchengzhengba(){
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 16896;
		msg.msgDirection = 1;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}
	
	private void boss(){
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 4169;
		msg.param = 1;
		msg.msgDirection = 0;
		Global.mUIReceive.SendMessage("uiToui",msg);
	
	}
	
	
	/// <summary>
	/// OffLineBackState is reset before the IconTalk request is made.
	/// </summary>
	private void openOffTime(){
		_UiMsgReceive.OffLineBackState = 0;
		Global.mInterClient.IconTalk("lxgj",string.Empty,"100");
	}
	
	
	/// <summary>
	/// Sends directly through _UiMsgReceive.uiToui and passes the remaining mSiHuoTime as param.
	/// </summary>
	private void openSiHuo(){
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 13603;
		msg.param = _UiMsgReceive.littleMap.mSiHuoTime;
		_UiMsgReceive.uiToui(msg);
	}
	
	/// <summary>
	/// Shares 15616 with qirichongzhidali, which sends param 0 instead of 1.
	/// </summary>
	private void danbichongzhi(){
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 15616;
		msg.msgDirection = 0;
		msg.param = 1;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}
	
	private void qianghualibao(){
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 4116;
		msg.msgDirection = 0;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}
	
	private void tehuilibao(){
		InterSource.Msgparam msg = new InterSource.Msgparam();
		msg.msgType = 4177;
		msg.msgDirection = 0;
		Global.mUIReceive.SendMessage("uiToui",msg);
	}
}
