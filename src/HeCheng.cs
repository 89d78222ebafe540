/*
 * Drives an item fusion screen: it scans the player's bag for stones, feathers, gems, gem chips
 * and luck charms, builds a grid of tiles for each target that can be made, and sends the chosen
 * ingredients through DoGemStoneFusion. CheckFusionItemsInBag fills the per-position records and
 * per-type totals that every Init and RefreshShow method reads, and it runs on open and again in
 * HeChengResult. Clicking a target tile (Item_Click) or a charm (ShowLuckClick) writes into
 * SendPostion, a seven-slot request where int.MaxValue marks an empty bag position, and
 * HeChengClick sends it as it stands. Icons are cached in AllItemTex, and when a definition or
 * texture is not ready yet, coroutines poll again every half second. The charm panel slides in and
 * out with iTween, and its MoveOut and MoveBack callbacks own AllLuckShowState.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeCheng : MonoBehaviour {
	/// <summary>
	/// Category the next ItemInstantiate call builds: 0 builds all four kinds, 1 stones, 2
	/// feathers, 3 gems. Each call moves it on to the next value, wrapping 3 back to 0.
	/// </summary>
	public int ShowItemByType = 0;
	public Transform Items;
	public Transform Lucks;
	public Shader Item_Shader;
	public UISprite XuanZhong;
	public UISprite mItemEffect;
	public UILabel SuccessPercent;
	public UIPanel mClipping;
	public UIScrollBar mScroll;
	public UITexture SelectedLuckTex;
	public BoxCollider ShowLuckBox;
	public GameObject HelpPanel;
	public GameObject AllLucks;
	public GameObject ItemPrefab;
	public GameObject LuckPrefab;
	public GameObject TeXiao;
	public GameObject UnloadLuck;
	public GameObject AutoBuyTip;
	public GameObject LoadingRound;
	/// <summary>
	/// Per-slot effect objects, indexed like SendPostion. HeChengClick shows the pair for each
	/// filled slot, so both lists need at least as many entries as SendPostion; null entries are
	/// skipped.
	/// </summary>
	public List<GameObject> TeXiao_Bao = new List<GameObject>();
	public List<GameObject> TeXiao_He = new List<GameObject>();
	/// <summary>
	/// Slot 0 shows the fusion target and slots 1 to 4 the ingredient copies; the fill loops only
	/// run when the fusion amount is at most 4, which keeps them inside these slots.
	/// </summary>
	public List<UITexture> ItemTex = new List<UITexture>();
	public List<UISprite> LuckKuang = new List<UISprite>();
	/// <summary>
	/// Sound[0] plays with the fusion effect, Sound[1] for a reply whose first field is "1",
	/// Sound[2] for any other reply.
	/// </summary>
	public List<AudioSource> Sound = new List<AudioSource>();
	/// <summary>
	/// Request for DoGemStoneFusion: indexes 0 to 3 hold ingredient bag positions, 4 the target
	/// type ID, 5 the charm bag position and 6 the type ID of a charm to auto-buy. ClearAllPos
	/// resets every entry to int.MaxValue except the last, which it sets to 0. The list comes from
	/// the inspector and must hold at least seven entries.
	/// </summary>
	public List<int> SendPostion;
	/// <summary>
	/// Fusion settings copied from the client in Awake and read by index: 0 to 2 are the amounts
	/// needed for stones, feathers and gems, 3 and 4 the stone and feather max levels, 5 the gem
	/// max level, 6 the highest gem type index, 7 the gem type index that marks chips, 8 the bind
	/// priority flag.
	/// </summary>
	public List<int> FusionData = new List<int>();
	public List<UISprite> mItemSprite = new List<UISprite>();
	/// <summary>
	/// Charm tile chosen for the current fusion, or null. ShowLuckClick compares it by reference to
	/// skip re-applying the same charm.
	/// </summary>
	public HCRaw SelectedLuckItem = new HCRaw();
	/// <summary>
	/// Target tile currently selected. ClearAllPos sets it to null, and the RefreshShow methods
	/// swap in a rebuilt tile with the same type ID.
	/// </summary>
	public HCRaw SelectedItem = new HCRaw();
	/// <summary>
	/// True when AllLuckInit received fewer than five charm IDs; picks the one-row layout, the
	/// frame sizes in LuckKuangBgInit and the hidden spot the panel slides back to.
	/// </summary>
	public bool isSmallLuck = true;
	/// <summary>
	/// Type ID of the charm picked by auto-buy or last clicked; 0 when none.
	/// </summary>
	public int AutoBuyLuckID = 0;
	/// <summary>
	/// Unscaled seconds since the selection marker last changed frame.
	/// </summary>
	private float sTime = 0;
	private float LoadingTime = 0;
	/// <summary>
	/// Current marker frame, cycling 1 to 4.
	/// </summary>
	private int ShinePicState = 1;
	private int NoneItemIndex = 0;
	/// <summary>
	/// Local position of the last clicked tile; ReGridItem puts the marker back here after a
	/// rebuild when IsShowXuanZhong is set.
	/// </summary>
	private Vector3 XZPos = Vector3.zero;
	private UIMsgReceive _UIMsgReceive;
	/// <summary>
	/// While true, Update counts AddIndex up toward AddPercent one step per frame to animate the
	/// charm bonus.
	/// </summary>
	private bool StarAddSucc = false;
	private bool WaitForServerResponse = false;
	private bool IsAutoBuyLuck = false;
	/// <summary>
	/// Set by UnloadSelectedLuck so the next charm click is applied even if it is the charm chosen
	/// before.
	/// </summary>
	private bool IsManualUnLoadLuck = false;
	/// <summary>
	/// Tells ReGridItem whether to show the marker again after laying out the grid.
	/// </summary>
	private bool IsShowXuanZhong = false;
	/// <summary>
	/// CurPercent is the base success rate of the selected fusion, AddPercent the charm bonus, and
	/// AddIndex the part of the bonus shown so far in the count-up.
	/// </summary>
	private int CurPercent = 0;
	private int AddPercent = 0;
	private int AddIndex = 0;
	/// <summary>
	/// Set to 1 by MoveOut when the slide-in finishes and back to 0 by MoveBack when the slide-out
	/// finishes; ShowLuckClick and OtherClick read it to choose a direction.
	/// </summary>
	private int AllLuckShowState = 0;
	/// <summary>
	/// Icon cache keyed by item type ID. A key holding null means the definition is known but the
	/// texture has not loaded yet; Update_ItemIcon fills such entries later.
	/// </summary>
	private Dictionary<int,Texture> AllItemTex = new Dictionary<int, Texture>();
	/// <summary>
	/// Per-type totals keyed by type ID, summed by CountItemNum from the per-position records
	/// below.
	/// </summary>
	private Dictionary<int,int> LuckNum = new Dictionary<int, int>();
	private Dictionary<int,int> StoneNum = new Dictionary<int, int>();
	private Dictionary<int,int> FeatherNum = new Dictionary<int, int>();
	private Dictionary<int,int> GemNum = new Dictionary<int, int>();
	private Dictionary<int,int> GemChipNum = new Dictionary<int, int>();
	/// <summary>
	/// Bag records keyed by bag position and rebuilt by CheckFusionItemsInBag; a position seen
	/// twice keeps the last record.
	/// </summary>
	private Dictionary<int,LuckyItems> AllmLuckInBag = new Dictionary<int, LuckyItems>();
	private Dictionary<int,Stones> AllmStoneInBag = new Dictionary<int, Stones>();
	private Dictionary<int,Feathers> AllmFeatherInBag = new Dictionary<int, Feathers>();
	private Dictionary<int,GemChips> AllmGemChipInBag = new Dictionary<int, GemChips>();
	private Dictionary<int,Gems> AllmGemInBag = new Dictionary<int, Gems>();
	/// <summary>
	/// One charm tile per charm type ID, created by AllLuckInit or RefreshLuckDef.
	/// </summary>
	private Dictionary<int,HCRaw> AllShowLucks = new Dictionary<int, HCRaw>();
	/// <summary>
	/// Target tiles in the grid keyed by the type ID they produce, which is the ingredient ID plus
	/// one, except level-one gems, keyed 130000 + type * 100 and made from chips.
	/// </summary>
	private Dictionary<int,HCRaw> AllShowItems = new Dictionary<int, HCRaw>();
	
//---------------------------------------- 初始化 ------------------------------------

	void Awake()
	{
		// Empties the slot images and fills SendPostion with its empty markers before any click
		// can read it.
		ClearAllPos();
		gameObject.GetComponent<ParticleRenderQ>().SetRenderQ(gameObject.GetComponent<UIPanel>().startingRenderQueue + 5);
		_UIMsgReceive = Global.mUIReceive.GetComponent<UIMsgReceive>();
		// Every later read uses fixed indexes into FusionData, so the order of these Add calls
		// defines their meaning.
		FusionData.Add(Global.mInterClient.mUpStoneFusionNum);
		FusionData.Add(Global.mInterClient.mFeatherFusionNum);
		FusionData.Add(Global.mInterClient.mGemStoneFusionNum);
		
		FusionData.Add(Global.mInterClient.mUpStoneMaxLevel);
		FusionData.Add(Global.mInterClient.mFeatherMaxLevel);
		FusionData.Add(Global.mInterClient.mGemStoneMaxLevel);
		FusionData.Add(Global.mInterClient.mGemStoneTypeMax);
		
		FusionData.Add(Global.mInterClient.mGemStoneDebrislType);
		
		FusionData.Add(Global.mInterClient.mFusionPriorityBindFlag);
	}
	
	/// <summary>
	/// Points item sprites at the shared atlas, preloads icons for each ID range this screen can
	/// show, then scans the bag and builds the first grid. The gem loop covers type indexes 0
	/// through FusionData[6] and level indexes 0 to FusionData[5] - 1; with FusionData[6] = 5 and
	/// FusionData[5] = 3 that is 130000-130002, 130100-130102 and so on up to 130500-130502. Chip
	/// 139000 is loaded on its own.
	/// </summary>
	void Start()
	{
		foreach(UISprite mSprite in mItemSprite)
		{
			if(mSprite != null)
			{
				mSprite.atlas = Global.ItemAtlas;
			}
		}
		for (int i = 0; i < 20; i++)
		{
			GetItemTex(18000 + i);
		}
		for (int i = 0; i < FusionData[3]; i++)
		{
			GetItemTex(12001 + i);
		}
		for (int i = 0; i < FusionData[4]; i++)
		{
			GetItemTex(10846 + i);
		}
		for (int i = 0; i < FusionData[6] + 1; i++)
		{
			for (int j = 0; j < FusionData[5]; j++)
			{
				GetItemTex(130000 + i * 100 + j);
			}
		}
		GetItemTex(139000);
		CheckFusionItemsInBag(true);
	}

//---------------------------------------- 更新显示 ----------------------------------

	void FixedUpdate()
	{
		// Accumulates unscaled time and, once it reaches SelectedEffectTime, advances the marker
		// sprite through the names 0001, 0002, 0003, 0004 and back to 0001.
		sTime += Time.unscaledDeltaTime;
		if (sTime >= _UIMsgReceive.SelectedEffectTime) {
			sTime = 0;
			ShinePicState += 1;
			if (ShinePicState > 4)
				ShinePicState = 1;
			if (XuanZhong != null)
				XuanZhong.spriteName = "000" + ShinePicState;
		}
	}
	
	/// <summary>
	/// Runs the bonus count-up and spins the loading ring. The count-up adds 1 per frame, so a 20
	/// point bonus takes 20 frames to reach Cur+20. The ring turns -8 degrees about z whenever at
	/// least 0.01 unscaled seconds have passed since its last turn.
	/// </summary>
	void Update() 
	{
		if(StarAddSucc)
		{
			if(AddIndex<AddPercent){
				AddIndex ++;
				SuccessPercent.text = CurPercent.ToString()+"+"+AddIndex.ToString();
			}
			else
			{
				StarAddSucc = false;
			}
		}
		
		LoadingTime += Time.unscaledDeltaTime;
		if(LoadingTime>= 0.01f){
			LoadingTime = 0;
			LoadingRound.transform.Rotate(new Vector3(0,0,-8f));
		}
	}
	
	/// <summary>
	/// Selects a fusion target: moves the marker onto the tile, clears the previous request, turns
	/// auto-buy off, shows target and ingredient icons, reads the base rate and fills SendPostion
	/// through UseBindFirst. Stones and feathers read the rate of the ingredient, type ID minus
	/// one; level-one gems read it from chip 139000. Clicking the type already selected, or a tile
	/// whose Type is 0, does nothing.
	/// </summary>
	public void Item_Click(HCRaw Item)
	{
		if(SelectedItem != null && Item.mTypeID == SelectedItem.mTypeID)
			return;
		
		if(Item.Type == 0)
		{
			return;
		}
		
		XuanZhong.gameObject.transform.localPosition = new Vector3(Item.transform.localPosition.x, Item.transform.localPosition.y,0);
		XZPos = new Vector3(Item.transform.localPosition.x, Item.transform.localPosition.y,0);
		
		if(!XuanZhong.gameObject.activeSelf)
		{
			XuanZhong.gameObject.SetActive(true);
		}
		
		// ClearAllPos also nulls SelectedItem and SelectedLuckItem, so a charm picked for the
		// previous target is dropped; SelectedItem is set again further down.
		ClearAllPos();
		
		// With the mode on, AutoBuyLuck switches it off and unloads the charm through
		// UnloadSelectedLuck.
		if(IsAutoBuyLuck)
		{
			AutoBuyLuck();
		}

		OtherClick();

		ItemTex[0].mainTexture = Item.ItemTex.mainTexture;
		ItemTex[0].gameObject.SetActive(true);
		
		// The selected-effect sprite is the tile's effect sprite name with a _1 suffix from the
		// same atlas; with no active effect, both name and atlas are cleared.
		if(Item.ItemEffect.gameObject.activeSelf)
		{
			mItemEffect.atlas = Item.ItemEffect.atlas;
			mItemEffect.spriteName = (Item.ItemEffect.spriteName +"_1");
		}
		else
		{
			mItemEffect.spriteName = string.Empty;
			mItemEffect.atlas = null;
		}
		SelectedItem = Item;
		// Index 4 of the request carries the target type ID.
		SendPostion[4] = Item.mTypeID;
		
		switch(Item.Type)
		{
			case 1 : 
				// Example: clicking target 12005 reads the definition of 12004, the stone it is
				// made from.
				CurPercent = Global.mInterClient.mItemDesp2[Item.mTypeID - 1].mLuck;
				SuccessPercent.text = CurPercent.ToString();
				if(FusionData[0]<=4)
				{
					for(int i=1;i<=FusionData[0];i++){
						ItemTex[i].mainTexture = AllItemTex[Item.mTypeID - 1];
						ItemTex[i].gameObject.SetActive(true);
					}
				}
				UseBindFirst(Item.Type, Item.mTypeID - 1);
				break;
			case 2 : 
				CurPercent = Global.mInterClient.mItemDesp2[Item.mTypeID - 1].mLuck;
				SuccessPercent.text = CurPercent.ToString();
				if(FusionData[1]<=4)
				{
					for(int i=1;i<=FusionData[1];i++){
						ItemTex[i].mainTexture = AllItemTex[Item.mTypeID - 1];
						ItemTex[i].gameObject.SetActive(true);
					}
				}
				UseBindFirst(Item.Type, Item.mTypeID - 1);
				break;
			case 3 : 
				if(FusionData[2]<=4)
				{
					// Type IDs ending in 00 are level-one gems, made from chips, so rate, icons
					// and bag positions all come from item 139000.
					if(Item.mTypeID % 100 == 0)
					{
						CurPercent = Global.mInterClient.mItemDesp2[139000].mLuck;
						SuccessPercent.text = CurPercent.ToString();
						for(int i=1;i<=FusionData[2];i++){
							ItemTex[i].mainTexture = AllItemTex[139000];
							ItemTex[i].gameObject.SetActive(true);
						}
						UseBindFirst(Item.Type, 139000);
					}
					else
					{
						CurPercent = Global.mInterClient.mItemDesp2[Item.mTypeID - 1].mLuck;
						SuccessPercent.text = CurPercent.ToString();
						for(int i=1;i<=FusionData[2];i++){
							ItemTex[i].mainTexture = AllItemTex[Item.mTypeID - 1];
							ItemTex[i].gameObject.SetActive(true);
						}
						UseBindFirst(Item.Type, Item.mTypeID - 1);
					}
				}
				break;
			default :
				// Any other Type clears the rate, every slot image and the request.
				CurPercent = AddPercent = AddIndex = 0;
				SuccessPercent.text = "0";
				for(int i=0;i<ItemTex.Count;i++)
				{
					ItemTex[i].mainTexture = null;
					ItemTex[i].gameObject.SetActive(false);
				}
				ClearAllPos();
				break;
		}
	}
	
	/// <summary>
	/// Entry point for the charm tiles, which AllLuckInit gives Type 5; it forwards to
	/// ShowLuckClick.
	/// </summary>
	public void Luck_Click(HCRaw hc)
	{
		ShowLuckClick(hc);
	}
	
	/// <summary>
	/// Fills SendPostion[0] to [n-1] with the bag positions to consume for TypeID, where n is the
	/// fusion amount of that kind, taking bound stacks before unbound ones. Each position is listed
	/// once per item in its stack, so one stack can fill several slots. Example: n = 3, a bound
	/// stack of 2 at position 7 and an unbound stack of 5 at position 12 give 7, 7, 12. Within each
	/// group positions follow dictionary enumeration order.
	/// </summary>
	private void UseBindFirst(int Type, int TypeID)
	{
			List<int> BindPos = new List<int>();
			List<int> UnbindPos = new List<int>();
			switch(Type)
			{
				case 1 : 
					foreach(int i in AllmStoneInBag.Keys)
					{
						if(AllmStoneInBag[i].TypeID == TypeID)
						{
							if(AllmStoneInBag[i].Bind)
							{
								for(int p=0;p<AllmStoneInBag[i].Num;p++)
								{
									BindPos.Add(i);
								}
							}
							else
							{
								for(int p=0;p<AllmStoneInBag[i].Num;p++)
								{
									UnbindPos.Add(i);
								}
							}
						}
					}
					for(int i = 0; i < FusionData[0]; i++)
					{
						if(BindPos.Count > i)
						{
							SendPostion[i] = BindPos[i];
						}
						else
						{
							// Reached once the bound entries run out; i - BindPos.Count indexes
							// the unbound entries from 0.
							SendPostion[i] = UnbindPos[i - BindPos.Count];
						}
					}
					break;
				case 2 : 
					foreach(int i in AllmFeatherInBag.Keys)
					{
						if(AllmFeatherInBag[i].TypeID == TypeID)
						{
							if(AllmFeatherInBag[i].Bind)
							{
								for(int p=0;p<AllmFeatherInBag[i].Num;p++)
								{
									BindPos.Add(i);
								}
							}
							else
							{
								for(int p=0;p<AllmFeatherInBag[i].Num;p++)
								{
									UnbindPos.Add(i);
								}
							}
						}
					}
					for(int i = 0; i < FusionData[1]; i++)
					{
						if(BindPos.Count > i)
						{
							SendPostion[i] = BindPos[i];
						}
						else
						{
							SendPostion[i] = UnbindPos[i - BindPos.Count];
						}
					}
					break;
				case 3 :
					// 139000 is the chip item, so its positions come from the chip records rather
					// than the gem records.
					if(TypeID != 139000)
					{
						foreach(int i in AllmGemInBag.Keys)
						{
							if(AllmGemInBag[i].TypeID == TypeID)
							{
								if(AllmGemInBag[i].Bind)
								{
									for(int p=0;p<AllmGemInBag[i].Num;p++)
									{
										BindPos.Add(i);
									}
								}
								else
								{
									for(int p=0;p<AllmGemInBag[i].Num;p++)
									{
										UnbindPos.Add(i);
									}
								}
							}
						}
					}
					else
					{
						foreach(int i in AllmGemChipInBag.Keys)
						{
							if(AllmGemChipInBag[i].TypeID == TypeID)
							{
								if(AllmGemChipInBag[i].Bind)
								{
									for(int p=0;p<AllmGemChipInBag[i].Num;p++)
									{
										BindPos.Add(i);
									}
								}
								else
								{
									for(int p=0;p<AllmGemChipInBag[i].Num;p++)
									{
										UnbindPos.Add(i);
									}
								}
							}
						}
					}
					for(int i = 0; i < FusionData[2]; i++)
					{
						if(BindPos.Count > i)
						{
							SendPostion[i] = BindPos[i];
						}
						else
						{
							SendPostion[i] = UnbindPos[i - BindPos.Count];
						}
					}
					break;
				default :
					// An unknown kind clears the whole request and both selections.
					ClearAllPos();
					break;
			}
			BindPos.Clear();
			UnbindPos.Clear();
	}
	
	/// <summary>
	/// Clears the selected target and everything derived from it: rate display, slot images, effect
	/// sprite, the whole SendPostion request, the charm image and the marker, then closes the charm
	/// and help panels.
	/// </summary>
	public void UnloadItemClick()
	{
		CurPercent = AddPercent = AddIndex = 0;
		SuccessPercent.text = "0";
		for(int i=0;i<ItemTex.Count;i++)
		{
			ItemTex[i].mainTexture = null;
			ItemTex[i].gameObject.SetActive(false);
		}
		mItemEffect.spriteName = string.Empty;
		mItemEffect.atlas = null;
		ClearAllPos();
		SelectedLuckTex.mainTexture = null;
		if(XuanZhong.gameObject.activeSelf)
		{
			XuanZhong.gameObject.SetActive(false);
		}
		OtherClick();
	}
	
	/// <summary>
	/// Toggles the sliding charm panel and, when closing it from a charm tile, applies that charm.
	/// With AllLuckShowState 0 it activates the panel and slides it to local (0,0,0), and MoveOut
	/// marks it shown. Otherwise it slides back to the hidden spot for the current layout, where
	/// MoveBack hides it. ShowLuckBox's collider is off until the tween callback, so that button
	/// cannot be clicked again mid-slide.
	/// </summary>
	public void ShowLuckClick(HCRaw Luck = null)
	{
		ShowLuckBox.enabled = false;
		if(AllLuckShowState == 0)
		{
			AllLucks.SetActive(true);
			iTween.MoveTo(AllLucks, iTween.Hash("position", new Vector3(0, 0, 0), "islocal", true, "time", 0.2f, "EaseType", iTween.EaseType.linear, "oncomplete", "MoveOut", "oncompletetarget", gameObject));
		}
		else
		{
			if(Luck != null)
			{
				if(SelectedItem == null)
				{
					// No target yet: alert, re-enable the button and leave the panel where it is.
					Global.Alert("请先选择需要合成的道具!");
					ShowLuckBox.enabled = true;
					return;
				}
				// Applying a charm stores its bag position in SendPostion[5] and restarts the
				// bonus count-up from 0.
				if(IsManualUnLoadLuck || Luck != SelectedLuckItem)
				{
					IsManualUnLoadLuck = false;
					SelectedLuckTex.mainTexture = Luck.ItemTex.mainTexture;
					SendPostion[5] = Luck.mLuckPos;
					AddPercent = Luck.AddSuccess;
					AddIndex = 0;
					StarAddSucc = true;
					SelectedLuckItem = Luck;
					AutoBuyLuckID = Luck.mTypeID;
				}
			}
			Vector3 MovePos = Vector3.zero;
			if(isSmallLuck)
			{
				// These hidden spots match the starting positions that LuckKuangBgInit gives
				// AllLucks for each layout.
				MovePos = new Vector3(-540f, 220f, 0);
			}
			else
			{
				MovePos = new Vector3(-540f, -320f, 0);
			}
			iTween.MoveTo(AllLucks, iTween.Hash("position", MovePos, "islocal", true, "time", 0.2f, "EaseType", iTween.EaseType.linear, "oncomplete", "MoveBack", "oncompletetarget", gameObject));
		}
	}
	/// <summary>
	/// Starts a fusion for the selected target: closes panels, jumps the bonus count-up to its
	/// final value, shows the effect pair for each request slot in use, plays the effect once and
	/// sends the request. If TeXiao is still active from an earlier click, the effect and sound are
	/// not restarted and no second CloseTeXiao is scheduled, but the request is still sent.
	/// </summary>
	public void HeChengClick()
	{
		if(SelectedItem == null)
		{
			return;
		}
		OtherClick();
		if(StarAddSucc){
			StarAddSucc = false;
			if(AddPercent != 0)
				SuccessPercent.text = CurPercent.ToString()+"+"+AddPercent.ToString();
			else
				SuccessPercent.text = CurPercent.ToString();
		}
		for(int i = 0; i < SendPostion.Count; i++)
		{
			// Slots holding int.MaxValue are unused, so their effects are hidden.
			if(SendPostion[i] == int.MaxValue)
			{
				if(TeXiao_Bao[i] != null)
				{
					TeXiao_Bao[i].SetActive(false);
				}
				if(TeXiao_He[i] != null)
				{
					TeXiao_He[i].SetActive(false);
				}
			}
			else
			{
				if(TeXiao_Bao[i] != null)
				{
					TeXiao_Bao[i].SetActive(true);
				}
				if(TeXiao_He[i] != null)
				{
					TeXiao_He[i].SetActive(true);
				}
			}
		}
		if(!TeXiao.activeSelf)
		{
			TeXiao.SetActive(true);
			Sound[0].Play();
			// CloseTeXiao hides the effect and stops Sound[0] 1.8 seconds later.
			Invoke("CloseTeXiao", 1.8f);
		}
		SendMsgToServer();
	}
	
	void CloseTeXiao()
	{
		TeXiao.SetActive(false);
		if(Sound[0].isPlaying)
		{
			Sound[0].Stop();
		}
	}
	
	/// <summary>
	/// Passes request entries 0 to 6 to DoGemStoneFusion in index order; entries past index 6 are
	/// not sent.
	/// </summary>
	private void SendMsgToServer()
	{
		Global.mInterClient.DoGemStoneFusion(SendPostion[0], SendPostion[1], SendPostion[2], SendPostion[3], SendPostion[4],SendPostion[5], SendPostion[6]);
	}
	
	/// <summary>
	/// Handles a fusion reply: re-reads the bag and rebuilds tiles and charm states first, then
	/// plays Sound[1] when the first '?'-separated field is "1" and Sound[2] otherwise, stopping
	/// the other sound so only one plays. Example: "1?..." plays Sound[1]; "0?..." or any other
	/// first field plays Sound[2].
	/// </summary>
	public void HeChengResult(object Msg)
	{
		CheckFusionItemsInBag(false);
		string Result = (string)Msg;
		string[] cut = Result.Split('?');
		string YorN = cut[0];
		if(YorN == "1")
		{
			if(Sound[2].isPlaying)
			{
				Sound[2].Stop();
			}
			if(!Sound[1].isPlaying)
			{
				Sound[1].Play();
			}
		}
		else
		{
			if(Sound[1].isPlaying)
			{
				Sound[1].Stop();
			}
			if(!Sound[2].isPlaying)
			{
				Sound[2].Play();
			}
		}
	}
	
	/// <summary>
	/// Removes the chosen charm: switches auto-buy off if on, clears the charm image,
	/// SelectedLuckItem and SendPostion[5] and [6], drops the bonus so the display shows only
	/// CurPercent, then toggles the charm panel.
	/// </summary>
	public void UnloadSelectedLuck()
	{
		// AutoBuyLuck clears IsAutoBuyLuck before calling back into this method, so the nested
		// call skips this branch.
		if(IsAutoBuyLuck)
		{
			AutoBuyLuck();
		}
		IsManualUnLoadLuck = true;
		SelectedLuckTex.mainTexture = null;
		SelectedLuckItem = null;
		SendPostion[5] = int.MaxValue;
		SendPostion[6] = AutoBuyLuckID = 0; 
		AddPercent = AddIndex = 0;
		SuccessPercent.text = CurPercent.ToString();
		ShowLuckClick();
	}
	
	/// <summary>
	/// Builds one charm tile per ID in the first '?'-separated field of msg, where IDs are
	/// separated by '_'. Fewer than five IDs gives one row at y 50; otherwise the first five go on
	/// a row at y 100 and the rest on a row at y 0. Tiles sit 105 units apart from x -210. Owned
	/// charms get a collider, gold text and a bag position; others are grey with no icon or
	/// collider. A charm with no definition yet is requested and finished later by RefreshLuckDef.
	/// </summary>
	public void AllLuckInit(string msg)
	{
		string[] Msgs1 = msg.Split('?');
		string[] Msgs2 = Msgs1[0].Split('_');
		AllShowLucks.Clear();
		if(Msgs2.Length < 5)
		{
			isSmallLuck = true;
		}
		else
		{
			isSmallLuck = false;
		}
		LuckKuangBgInit();
		for(int i=0;i<Msgs2.Length;i++)
		{
			int TypeID = 0;
			// An ID that does not parse becomes 0.
			int.TryParse(Msgs2[i], out TypeID);
			GameObject Item = Instantiate(LuckPrefab) as GameObject;
			Item.name = TypeID.ToString();
			Item.transform.parent = Lucks;
			Item.transform.localScale = Vector3.one;
			if(isSmallLuck)
			{
				Item.transform.localPosition = new Vector3(-210f+(105f*i), 50, 0);
			}
			else
			{
				if(i < 5)
				{
					Item.transform.localPosition = new Vector3(-210f+(105f*i), 100f, 0);
				}
				else
				{
					Item.transform.localPosition = new Vector3(-210f+(105f*(i-5)), 0f, 0);
				}
			}
			// The unload button moves on every pass, so it ends beside the last tile: with three
			// IDs the last tile is at x 0 and the button at (105, 50). In the two-row layout index
			// 4 ends the top row, so with exactly five IDs the button wraps to (-210, 0).
			Vector3 UnloadPos = Vector3.zero;
			if(!isSmallLuck && i == 4)
			{
				UnloadPos = new Vector3(-210f, 0, 0);
			}
			else
			{
				UnloadPos = new Vector3(Item.transform.localPosition.x + 105, Item.transform.localPosition.y, Item.transform.localPosition.z);
			}
			UnloadLuck.transform.localPosition = UnloadPos;
			HCRaw hc = Item.GetComponent<HCRaw>();
			hc.mTarget = gameObject;
			hc.Type = 5;
			hc.Index = i+1;
			hc.mTypeID = TypeID;
			bool IsLoad = false;
			lock(Global.mInterClient.mItemDesp2)
			{
				if(Global.mInterClient.mItemDesp2.ContainsKey(TypeID))
				{
					IsLoad = true;
					InterMsg.InterItemDef iid = Global.mInterClient.mItemDesp2[TypeID];
					hc.Num.color = Color.gray;
					hc.Num.text = iid.mLuck.ToString() + "%\n幸运符";
					hc.AddSuccess = iid.mLuck;
					if(LuckNum != null && LuckNum.ContainsKey(TypeID))
					{
						Item.GetComponent<BoxCollider>().enabled = true;
						// Chooses a bag position for the charm: the first bound stack found wins
						// and ends the search, while each unbound stack before it overwrites the
						// choice, so with no bound stack the last unbound one is used.
						foreach(int tp in AllmLuckInBag.Keys)
						{
							if(AllmLuckInBag[tp].TypeID == TypeID )
							{
								hc.Num.color = new Color(0.8039216f, 0.57254905f, 0.03137255f);
								if(AllmLuckInBag[tp].Bind)
								{
									hc.mLuckPos = AllmLuckInBag[tp].Pos;
									break;
								}
								else
								{
									hc.mLuckPos = AllmLuckInBag[tp].Pos;
								}
							}
						}
						if(AllItemTex.ContainsKey(TypeID) && AllItemTex[TypeID]!=null)
						{
							hc.ItemTex.mainTexture = AllItemTex[TypeID];
							hc.ItemTex.gameObject.SetActive(true);
						}
						else
						{
							// No icon yet: RefreshLuck retries every 0.5 seconds until AllItemTex
							// holds a texture for this ID.
							Dictionary<string, object> temp = new Dictionary<string, object>();
							temp.Add("Key", TypeID);
							temp.Add("mLuck", hc.ItemTex);
							StartCoroutine("RefreshLuck", temp);
						}
					}
					else
					{
						Item.GetComponent<BoxCollider>().enabled = false;
						hc.ItemTex.mainTexture = null;
						hc.ItemTex.gameObject.SetActive(false);
					}
					// A repeated ID in msg keeps only the latest tile in AllShowLucks.
					if(!AllShowLucks.ContainsKey(TypeID))
					{
						AllShowLucks.Add(TypeID, hc);
					}
					else
					{
						AllShowLucks[TypeID] = hc;
					}
				}
				// Unknown definition: request it and let UpdataLuckDef finish this tile after 0.5
				// seconds, repeating until it arrives.
				if(!IsLoad)
				{
					Global.mInterClient.GetItemDesp(TypeID, string.Empty);
					Dictionary<string, object> temp = new Dictionary<string, object>();
					temp.Add("typeid", TypeID);
					temp.Add("mItem", hc);
					StartCoroutine("UpdataLuckDef", temp);
				}
			}
		}
	}
	
	/// <summary>
	/// Re-applies ownership to every charm tile after the bag changes, then re-checks the selected
	/// charm. Unlike AllLuckInit, the first matching bag record is used whether bound or not, and
	/// that record's own texture is shown. If no charm is selected or its position is empty, the
	/// bonus, auto-buy ID and charm image are cleared and the display falls back to CurPercent.
	/// </summary>
	void RefreshShowLuck()
	{
		foreach(int i in AllShowLucks.Keys)
		{
			if(LuckNum.ContainsKey(i))
			{
				bool Loaded = false;
				foreach(int p in AllmLuckInBag.Keys)
				{
					if(AllmLuckInBag[p].TypeID == i )
					{
						Loaded = true;
						AllShowLucks[i].Num.color = new Color(0.8039216f, 0.57254905f, 0.03137255f);
						AllShowLucks[i].ItemTex.mainTexture = AllmLuckInBag[p].mTex;
						AllShowLucks[i].mLuckPos = AllmLuckInBag[p].Pos;
						AllShowLucks[i].GetComponent<BoxCollider>().enabled = true;
						AllShowLucks[i].ItemTex.gameObject.SetActive(true);
						break;
					}
				}
				if(!Loaded)
				{
					AllShowLucks[i].Num.color = Color.gray;
					AllShowLucks[i].ItemTex.mainTexture = null;
					AllShowLucks[i].mLuckPos = int.MaxValue;
					AllShowLucks[i].GetComponent<BoxCollider>().enabled = false;
					AllShowLucks[i].ItemTex.gameObject.SetActive(false);
				}
			}
			else
			{
				AllShowLucks[i].Num.color = Color.gray;
				AllShowLucks[i].ItemTex.mainTexture = null;
				AllShowLucks[i].mLuckPos = int.MaxValue;
				AllShowLucks[i].GetComponent<BoxCollider>().enabled = false;
				AllShowLucks[i].ItemTex.gameObject.SetActive(false);
			}
		}
		if(SendPostion[5] != int.MaxValue && SelectedLuckItem != null)
		{
			RefreshSelectedLuck(SelectedLuckItem);
		}
		else
		{
			AddPercent = AutoBuyLuckID = SendPostion[6] = 0;
			SelectedLuckTex.mainTexture = null;
			SuccessPercent.text = CurPercent.ToString();
		}
	}
	
	/// <summary>
	/// Finds a new bag position for the selected charm type, preferring a bound stack as
	/// AllLuckInit does. When none is left, auto-buy mode keeps the bonus and puts the charm type
	/// into SendPostion[6]; otherwise the bonus, auto-buy ID and image are cleared. In both cases
	/// the position slot becomes empty and SelectedLuckItem null.
	/// </summary>
	private void RefreshSelectedLuck(HCRaw Luck)
	{
		bool Loaded = false;
		foreach(int i in AllmLuckInBag.Keys)
		{
			if(AllmLuckInBag[i].TypeID == Luck.mTypeID)
			{
				Loaded = true;
				if(AllmLuckInBag[i].Bind)
				{
					SendPostion[5] = AllmLuckInBag[i].Pos;
					break;
				}
				else
				{
					SendPostion[5] = AllmLuckInBag[i].Pos;
				}
			}
		}
		if(!Loaded)
		{
			if(IsAutoBuyLuck)
			{
				AutoBuyLuckID = SelectedLuckItem.mTypeID;
				SendPostion[6] = AutoBuyLuckID;
			}
			else
			{
				AddPercent = AutoBuyLuckID = SendPostion[6] = 0;
				SelectedLuckTex.mainTexture = null;
				SuccessPercent.text = CurPercent.ToString();
			}
			SendPostion[5] = int.MaxValue;
			SelectedLuckItem = null;
		}
	}
	
	/// <summary>
	/// Updates stone target tiles after a bag change: removes stone tiles that fail the count tests
	/// below, creates tiles for targets the stock now allows, updates counts on existing ones,
	/// re-points SelectedItem at a rebuilt tile with the same ID, re-checks the selection and lays
	/// out the grid after 0.25 seconds. A count label is how many fusions the stock allows: 7
	/// stones with FusionData[0] = 3 show 2.
	/// </summary>
	void RefreshShowStone()
	{
		// The keys are copied because entries are removed from AllShowItems inside the loop.
		List<int> Keys = new List<int>(AllShowItems.Keys);
		for(int i = 0; i < Keys.Count; i++)
		{
			// Stone targets run from 12002 to 12000 + FusionData[3]; 12001 is never a target since
			// targets are ingredient plus one.
			if(Keys[i]>12001 && Keys[i]< 12001+FusionData[3])
			{
				if(!GemNum.ContainsKey(Keys[i]-1))
				{
					Destroy(AllShowItems[Keys[i]].gameObject);
					AllShowItems.Remove(Keys[i]);
				}
				else if(GemNum[Keys[i]-1] < FusionData[0])
				{
					Destroy(AllShowItems[Keys[i]].gameObject);
					AllShowItems.Remove(Keys[i]);
				}
			}
		}
		foreach(int i in StoneNum.Keys)
		{
			// i is the ingredient ID, and i < 12000 + FusionData[3] stops at the level below the
			// maximum. With FusionData[3] = 10, stones 12001 to 12009 give targets 12002 to 12010,
			// and 12010 itself makes nothing.
			if(!AllShowItems.ContainsKey(i+1) && StoneNum[i]>=FusionData[0] && i< 12000+FusionData[3])
			{
				GameObject Item = Instantiate(ItemPrefab) as GameObject;
				Item.name = "0_" + (i+1).ToString();
				Item.transform.parent = Items;
				Item.transform.localPosition = Vector3.zero;
				Item.transform.localScale = Vector3.one;
				HCRaw hc = Item.GetComponent<HCRaw>();
				hc.mTarget = gameObject;
				hc.Type = 1;
				hc.mTypeID = i+1;
				hc.ItemEffect.atlas = _UIMsgReceive.Res_ItemEffect;
				hc.ItemEffect.spriteName = string.Empty;
				hc.OpenEffect = true;
				hc.StartLoading = true;
				
				// Quality stays 0 when the definition is missing; the definition is requested and
				// the tile takes the default case with no effect and white text.
				int Quality = 0;
				lock(Global.mInterClient.mItemDesp2)
				{
					if(Global.mInterClient.mItemDesp2.ContainsKey(hc.mTypeID))
					{
						Quality = Global.mInterClient.mItemDesp2[hc.mTypeID].mQuality;
					}
					else
					{
						Global.mInterClient.GetItemDesp(hc.mTypeID, string.Empty);
					}
				}
				
				// Quality 1 to 5 set the text colour and, when that colour's DisplayMap flag is
				// on, the effect colour name; any other value turns the effect off and uses white
				// text.
				switch(Quality)
				{
					case 1 :
						if(DisplayMap.mBlueEffectFlag)
						{
							hc.EffectColor = "Blue";
						}
						else
						{
							hc.EffectColor = string.Empty;
						}
						hc.Info.color = new Color(0, 0.69411767f, 1);
						break;
					case 2 :
						if(DisplayMap.mPurpleEffectFlag)
						{
							hc.EffectColor = "Purple";
						}
						else
						{
							hc.EffectColor = string.Empty;
						}
						hc.Info.color = new Color(0.94509804f, 0, 1);
						break;
					case 3 :
						if(DisplayMap.mGoldenEffectFlag)
						{
							hc.EffectColor = "Yellow";
						}
						else
						{
							hc.EffectColor = string.Empty;
						}
						hc.Info.color = new Color(1, 0.98039216f, 0);
						break;
					case 4 :
						if(DisplayMap.mOrangeEffectFlag)
						{
							hc.EffectColor = "Orange";
						}
						else
						{
							hc.EffectColor = string.Empty;
						}
						hc.Info.color = new Color(1, 0.5176471f, 0);
						break;
					case 5 :
						if(DisplayMap.mRedEffectFlag)
						{
							hc.EffectColor = "Red";
						}
						else
						{
							hc.EffectColor = string.Empty;
						}
						hc.Info.color = new Color(1, 0,0);
						break;
					default :
						hc.OpenEffect = false;
						hc.Info.color = Color.white; 
						break;
				}
				// The label shows the target level i - 12000 + 1, so ingredient 12004 is labelled
				// +5.
				hc.Info.text = "+"+(i - 12000+1).ToString()+"强化石";
				hc.Num.text = (StoneNum[i] / FusionData[0]).ToString();
				// A missing icon is filled later by RefreshTex, polling every 0.5 seconds.
				if(AllItemTex.ContainsKey(i+1) && AllItemTex[i+1]!=null)
				{
					hc.ItemTex.mainTexture = AllItemTex[i+1];
				}else{
					Dictionary<string, object> temp = new Dictionary<string, object>();
					temp.Add("Key", i+1);
					temp.Add("mItem", hc);
					StartCoroutine("RefreshTex", temp);
				}
				if(!AllShowItems.ContainsKey(i+1))
				{
					AllShowItems.Add(i+1, hc);
				}
				// The rebuilt tile replaces the selected reference so later clicks and refreshes
				// see the live object.
				if(SelectedItem != null)
				if(SelectedItem.mTypeID == hc.mTypeID)
				{
					SelectedItem = hc;
				}
			}
			else if(AllShowItems.ContainsKey(i+1))
			{
				AllShowItems[i+1].Num.text = (StoneNum[i] / FusionData[0]).ToString();
			}
		}
		// Only a selected stone target is re-checked here; other kinds are handled by their own
		// RefreshShow method.
		if(SelectedItem != null)
		if(SelectedItem.mTypeID >12001 && SelectedItem.mTypeID < 12001+FusionData[3])
		{
			RefreshSelectedStone(SelectedItem);
		}
		Invoke("ReGridItem", 0.25f);
	}
	
	/// <summary>
	/// If the selected target still has a tile, its ingredient positions are picked again from the
	/// new bag and the marker is restored; otherwise the selection, ingredient and target slots,
	/// request positions, effect sprite and rate are cleared.
	/// </summary>
	private void RefreshSelectedStone(HCRaw Stone)
	{
		if(AllShowItems.ContainsKey(Stone.mTypeID))
		{
			IsShowXuanZhong = true;
			UseBindFirst(1, Stone.mTypeID - 1);
		}
		else
		{
			if(FusionData[0]<=4)
			{
				for(int i=0; i<FusionData[0]; i++)
				{
					SendPostion[i] = int.MaxValue;
					ItemTex[i+1].mainTexture = null;
				}
			}
			ItemTex[0].mainTexture = null;
			SendPostion[4] = int.MaxValue;
			SelectedItem = null;
			IsShowXuanZhong = false;
			mItemEffect.spriteName =string.Empty;
			mItemEffect.atlas = null;
			CurPercent = AddPercent = AddIndex = 0;
			SuccessPercent.text = "0";
		}
	}

	/// <summary>
	/// Feather counterpart of RefreshShowStone, using FeatherNum, FusionData[1] for the amount and
	/// FusionData[4] for the max level; targets run from 10847 to 10845 + FusionData[4].
	/// </summary>
	void RefreshShowFeather()
	{
		List<int> Keys = new List<int>(AllShowItems.Keys);
		for(int i = 0; i < Keys.Count; i++)
		{
			if(Keys[i]>10846 && Keys[i]< 10846 +FusionData[4])
			{
				if(!FeatherNum.ContainsKey(Keys[i]-1))
				{
					Destroy(AllShowItems[Keys[i]].gameObject);
					AllShowItems.Remove(Keys[i]);
				}
				else if(FeatherNum[Keys[i]-1] < FusionData[1])
				{
					Destroy(AllShowItems[Keys[i]].gameObject);
					AllShowItems.Remove(Keys[i]);
				}
			}
		}
		foreach(int i in FeatherNum.Keys)
		{
			// Ingredient i makes i + 1 only while i < 10845 + FusionData[4], the level below the
			// maximum.
			if(!AllShowItems.ContainsKey(i+1) && FeatherNum[i]>= FusionData[1] && i< 10845+FusionData[4])
			{
				GameObject Item = Instantiate(ItemPrefab) as GameObject;
				Item.name = "1_" + (i+1).ToString();
				Item.transform.parent = Items;
				Item.transform.localPosition = Vector3.zero;
				Item.transform.localScale = Vector3.one;
				HCRaw hc = Item.GetComponent<HCRaw>();
				hc.mTarget = gameObject;
				hc.Type = 2;
				hc.mTypeID = i+1;
				hc.ItemEffect.atlas = _UIMsgReceive.Res_ItemEffect;
				hc.ItemEffect.spriteName = string.Empty;
				hc.OpenEffect = true;
				hc.StartLoading = true;
				
				int Quality = 0;
				lock(Global.mInterClient.mItemDesp2)
				{
					if(Global.mInterClient.mItemDesp2.ContainsKey(hc.mTypeID))
					{
						Quality = Global.mInterClient.mItemDesp2[hc.mTypeID].mQuality;
					}
					else
					{
						Global.mInterClient.GetItemDesp(hc.mTypeID, string.Empty);
					}
				}
				
				switch(Quality)
				{
					case 1 :
						if(DisplayMap.mBlueEffectFlag)
						{
							hc.EffectColor = "Blue";
						}
						else
						{
							hc.EffectColor = string.Empty;
						}
						hc.Info.color = new Color(0, 0.69411767f, 1);
						break;
					case 2 :
						if(DisplayMap.mPurpleEffectFlag)
						{
							hc.EffectColor = "Purple";
						}
						else
						{
							hc.EffectColor = string.Empty;
						}
						hc.Info.color = new Color(0.94509804f, 0, 1);
						break;
					case 3 :
						if(DisplayMap.mGoldenEffectFlag)
						{
							hc.EffectColor = "Yellow";
						}
						else
						{
							hc.EffectColor = string.Empty;
						}
						hc.Info.color = new Color(1, 0.98039216f, 0);
						break;
					case 4 :
						if(DisplayMap.mOrangeEffectFlag)
						{
							hc.EffectColor = "Orange";
						}
						else
						{
							hc.EffectColor = string.Empty;
						}
						hc.Info.color = new Color(1, 0.5176471f, 0);
						break;
					case 5 :
						if(DisplayMap.mRedEffectFlag)
						{
							hc.EffectColor = "Red";
						}
						else
						{
							hc.EffectColor = string.Empty;
						}
						hc.Info.color = new Color(1, 0,0);
						break;
					default :
						hc.OpenEffect = false;
						hc.Info.color = Color.white; 
						break;
				}
				// Level label is i - 10845 + 1: ingredient 10846, level 1, labels its target 2.
				hc.Info.text = (i - 10845+1).ToString()+"级羽毛";
				hc.Num.text = (FeatherNum[i] / FusionData[1]).ToString();
				if(AllItemTex.ContainsKey(i+1) && AllItemTex[i+1]!=null)
				{
					hc.ItemTex.mainTexture = AllItemTex[i+1];
				}else{
					Dictionary<string, object> temp = new Dictionary<string, object>();
					temp.Add("Key", i+1);
					temp.Add("mItem", hc);
					StartCoroutine("RefreshTex", temp);
				}
				if(!AllShowItems.ContainsKey(i+1))
				{
					AllShowItems.Add(i+1, hc);
				}
				if(SelectedItem != null)
				if(SelectedItem.mTypeID == hc.mTypeID)
				{
					SelectedItem = hc;
				}
			}
			else if(AllShowItems.ContainsKey(i+1))
			{
				AllShowItems[i+1].Num.text = (FeatherNum[i] / FusionData[1]).ToString();
			}
		}
		if(SelectedItem != null)
		if(SelectedItem.mTypeID > 10846 && SelectedItem.mTypeID < 10846 + FusionData[4])
		{
			RefreshSelectedFeather(SelectedItem);
		}
		Invoke("ReGridItem", 0.25f);
	}

	/// <summary>
	/// Same as RefreshSelectedStone for feathers, using FusionData[1] for the slot count.
	/// </summary>
	private void RefreshSelectedFeather(HCRaw Feather)
	{
		if(AllShowItems.ContainsKey(Feather.mTypeID))
		{
			IsShowXuanZhong = true;
			UseBindFirst(2, Feather.mTypeID - 1);
		}
		else
		{
			if(FusionData[1]<=4)
			{
				for(int i=0; i<FusionData[1]; i++)
				{
					SendPostion[i] = int.MaxValue;
					ItemTex[i+1].mainTexture = null;
				}
			}
			ItemTex[0].mainTexture = null;
			SendPostion[4] = int.MaxValue;
			SelectedItem = null;
			IsShowXuanZhong = false;
			mItemEffect.spriteName =string.Empty;
			mItemEffect.atlas = null;
			CurPercent = AddPercent = AddIndex = 0;
			SuccessPercent.text = "0";
		}
	}
	
	/// <summary>
	/// All level-one gems are made from the same chip 139000, so one chip total decides every
	/// level-one tile: at or above FusionData[2] missing tiles are created and counts updated,
	/// while below it or with no chips each of the FusionData[6] + 1 tiles is destroyed. Type
	/// indexes 0 to 5 get IDs 130000 to 130500 and fixed names; any higher index gets ID 0 and the
	/// generic name.
	/// </summary>
	void RefreshShowLevelOneGem()
	{
		if(GemChipNum != null && GemChipNum.ContainsKey(139000))
		{
			if(GemChipNum[139000]>=FusionData[2])
			{
				for(int i=0;i< FusionData[6]+1;i++)
				{
					if(!AllShowItems.ContainsKey(130000+i*100))
					{
						GameObject Item = Instantiate(ItemPrefab) as GameObject;
						HCRaw hc = Item.GetComponent<HCRaw>();
						string GemName = string.Empty;
						switch(i)
						{
							case 0:
								GemName = "生命";
								hc.mTypeID = 130000;
								break;
							case 1:
								GemName = "物防";
								hc.mTypeID = 130100;
								break;
							case 2:
								GemName = "魔防";
								hc.mTypeID = 130200;
								break;
							case 3:
								GemName = "物攻";
								hc.mTypeID = 130300;
								break;
							case 4:
								GemName = "魔攻";
								hc.mTypeID = 130400;
								break;
							case 5:
								GemName = "道攻";
								hc.mTypeID = 130500;
								break;
							default :
								GemName = "宝石";
								hc.mTypeID = 0;
								break;
						}
						Item.name = "2_" + hc.mTypeID.ToString();
						Item.transform.parent = Items;
						Item.transform.localPosition = Vector3.zero;
						Item.transform.localScale = Vector3.one;
						hc.mTarget = gameObject;
						hc.Type = 3;
						hc.ItemEffect.atlas = _UIMsgReceive.Res_ItemEffect;
						hc.ItemEffect.spriteName = string.Empty;
						hc.OpenEffect = true;
						hc.StartLoading = true;
						
						int Quality = 0;
						lock(Global.mInterClient.mItemDesp2)
						{
							if(Global.mInterClient.mItemDesp2.ContainsKey(hc.mTypeID))
							{
								Quality = Global.mInterClient.mItemDesp2[hc.mTypeID].mQuality;
							}
							else
							{
								Global.mInterClient.GetItemDesp(hc.mTypeID, string.Empty);
							}
						}
						
						switch(Quality)
						{
							case 1 :
								if(DisplayMap.mBlueEffectFlag)
								{
									hc.EffectColor = "Blue";
								}
								else
								{
									hc.EffectColor = string.Empty;
								}
								hc.Info.color = new Color(0, 0.69411767f, 1);
								break;
							case 2 :
								if(DisplayMap.mPurpleEffectFlag)
								{
									hc.EffectColor = "Purple";
								}
								else
								{
									hc.EffectColor = string.Empty;
								}
								hc.Info.color = new Color(0.94509804f, 0, 1);
								break;
							case 3 :
								if(DisplayMap.mGoldenEffectFlag)
								{
									hc.EffectColor = "Yellow";
								}
								else
								{
									hc.EffectColor = string.Empty;
								}
								hc.Info.color = new Color(1, 0.98039216f, 0);
								break;
							case 4 :
								if(DisplayMap.mOrangeEffectFlag)
								{
									hc.EffectColor = "Orange";
								}
								else
								{
									hc.EffectColor = string.Empty;
								}
								hc.Info.color = new Color(1, 0.5176471f, 0);
								break;
							case 5 :
								if(DisplayMap.mRedEffectFlag)
								{
									hc.EffectColor = "Red";
								}
								else
								{
									hc.EffectColor = string.Empty;
								}
								hc.Info.color = new Color(1, 0,0);
								break;
							default :
								hc.OpenEffect = false;
								hc.Info.color = Color.white; 
								break;
						}
						hc.Info.text = "1级" + GemName;
						// Every level-one tile shows the same count: 10 chips with FusionData[2] =
						// 3 give 3.
						hc.Num.text = (GemChipNum[139000]/FusionData[2]).ToString();
						if(AllItemTex.ContainsKey(130000+i*100) && AllItemTex[130000+i*100]!=null)
						{
							hc.ItemTex.mainTexture = AllItemTex[130000+i*100];
						}else{
							Dictionary<string, object> temp = new Dictionary<string, object>();
							temp.Add("Key", 130000+i*100);
							temp.Add("mItem", hc);
							StartCoroutine("RefreshTex", temp);
						}
						if(!AllShowItems.ContainsKey(hc.mTypeID))
						{
							AllShowItems.Add(hc.mTypeID, hc);
						}
						if(SelectedItem != null)
						if(SelectedItem.mTypeID == hc.mTypeID)
						{
							SelectedItem = hc;
						}
					}
					else
					{
						AllShowItems[130000+i*100].Num.text = (GemChipNum[139000]/FusionData[2]).ToString();
					}
				}
			}
			else
			{
				for(int i=0;i < FusionData[6]+1 ;i++)
				{
					if(AllShowItems.ContainsKey(130000+i*100))
					{
						Destroy(AllShowItems[130000+i*100].gameObject);
						AllShowItems.Remove(130000+i*100);
					}
				}
			}
		}
		else
		{
			for(int i=0;i < FusionData[6]+1 ;i++)
			{
				if(AllShowItems.ContainsKey(130000+i*100))
				{
					Destroy(AllShowItems[130000+i*100].gameObject);
					AllShowItems.Remove(130000+i*100);
				}
			}
		}
		// IDs of the form 13TT00 are level-one gems.
		if(SelectedItem != null)
		if(SelectedItem.mTypeID/10000 == 13 && (SelectedItem.mTypeID - 130000)%100 == 0)
		{
			RefreshSelectedLevelOneGem(SelectedItem);
		}
		Invoke("ReGridItem", 0.25f);
	}

	/// <summary>
	/// Same as RefreshSelectedStone for level-one gems, except ingredients come from chip 139000
	/// whatever gem type is selected.
	/// </summary>
	private void RefreshSelectedLevelOneGem(HCRaw LevelOneGem)
	{
		if(AllShowItems.ContainsKey(LevelOneGem.mTypeID))
		{
			IsShowXuanZhong = true;
			UseBindFirst(3, 139000);
		}
		else
		{
			if(FusionData[2]<=4)
			{
				for(int i=0; i<FusionData[2]; i++)
				{
					SendPostion[i] = int.MaxValue;
					ItemTex[i+1].mainTexture = null;
				}
			}
			ItemTex[0].mainTexture = null;
			SendPostion[4] = int.MaxValue;
			SelectedItem = null;
			IsShowXuanZhong = false;
			mItemEffect.spriteName =string.Empty;
			mItemEffect.atlas = null;
			CurPercent = AddPercent = AddIndex = 0;
			SuccessPercent.text = "0";
		}
	}
	
	/// <summary>
	/// Gem counterpart for levels above one: targets are 13TTLL with LL not 00, and the ingredient
	/// is one ID lower in the same type. Uses GemNum and FusionData[2], and FusionData[5] caps the
	/// level.
	/// </summary>
	void RefreshShowGem()
	{
		List<int> Keys = new List<int>(AllShowItems.Keys);
		for(int i = 0; i < Keys.Count; i++)
		{
			// Selects gem tiles above level one; level-one tiles belong to RefreshShowLevelOneGem.
			if(Keys[i]/10000 == 13 && (Keys[i] - 130000)%100 != 0)
			{
				if(!GemNum.ContainsKey(Keys[i]-1))
				{
					Destroy(AllShowItems[Keys[i]].gameObject);
					AllShowItems.Remove(Keys[i]);
				}
				else if(GemNum[Keys[i]-1] < FusionData[2])
				{
					Destroy(AllShowItems[Keys[i]].gameObject);
					AllShowItems.Remove(Keys[i]);
				}
			}
		}
		foreach(int i in GemNum.Keys)
		{
			// (i - 130000) % 100 is the ingredient's level index, 0 for level 1; it must be below
			// FusionData[5] - 1 so the target index stays at most FusionData[5] - 1. With
			// FusionData[5] = 10, ingredients 130300 to 130308 make 130301 to 130309.
			if(!AllShowItems.ContainsKey(i+1) && GemNum[i]>=FusionData[2] && (i - 130000)%100 < FusionData[5]-1)
			{
				GameObject Item = Instantiate(ItemPrefab) as GameObject;
				HCRaw hc = Item.GetComponent<HCRaw>();
				string GemLevel = string.Empty;
				string GemName = string.Empty;
				// (i - 130000) / 100 is the gem type index: 3 for 130305.
				switch((i - 130000)/100)
				{
					case 0:
						GemName = "生命";
						break;
					case 1:
						GemName = "物防";
						break;
					case 2:
						GemName = "魔防";
						break;
					case 3:
						GemName = "物攻";
						break;
					case 4:
						GemName = "魔攻";
						break;
					case 5:
						GemName = "道攻";
						break;
					default :
						GemName = "宝石";
						break;
				}
				// Target level is the ingredient index plus 2, so ingredient 130302, level 3,
				// labels its target 4.
				GemLevel = ((i - 130000)%100 + 2).ToString()+"级";
				Item.name = "2_" + (i+1).ToString();
				Item.transform.parent = Items;
				Item.transform.localPosition = Vector3.zero;
				Item.transform.localScale = Vector3.one;
				hc.mTarget = gameObject;
				hc.Type = 3;
				hc.mTypeID = i + 1;
				hc.ItemEffect.atlas = _UIMsgReceive.Res_ItemEffect;
				hc.ItemEffect.spriteName = string.Empty;
				hc.OpenEffect = true;
				hc.StartLoading = true;
				
				int Quality = 0;
				lock(Global.mInterClient.mItemDesp2)
				{
					if(Global.mInterClient.mItemDesp2.ContainsKey(hc.mTypeID))
					{
						Quality = Global.mInterClient.mItemDesp2[hc.mTypeID].mQuality;
					}
					else
					{
						Global.mInterClient.GetItemDesp(hc.mTypeID, string.Empty);
					}
				}
				
					switch(Quality)
					{
						case 1 :
							if(DisplayMap.mBlueEffectFlag)
							{
								hc.EffectColor = "Blue";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(0, 0.69411767f, 1);
							break;
						case 2 :
							if(DisplayMap.mPurpleEffectFlag)
							{
								hc.EffectColor = "Purple";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(0.94509804f, 0, 1);
							break;
						case 3 :
							if(DisplayMap.mGoldenEffectFlag)
							{
								hc.EffectColor = "Yellow";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(1, 0.98039216f, 0);
							break;
						case 4 :
							if(DisplayMap.mOrangeEffectFlag)
							{
								hc.EffectColor = "Orange";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(1, 0.5176471f, 0);
							break;
						case 5 :
							if(DisplayMap.mRedEffectFlag)
							{
								hc.EffectColor = "Red";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(1, 0,0);
							break;
						default :
							hc.OpenEffect = false;
							hc.Info.color = Color.white; 
							break;
					}
					hc.Info.text = GemLevel+GemName;
					hc.Num.text = (GemNum[i]/FusionData[2]).ToString();
					if(AllItemTex.ContainsKey(i+1) && AllItemTex[i+1]!=null)
					{
						hc.ItemTex.mainTexture = AllItemTex[i+1];
					}else{
						Dictionary<string, object> temp = new Dictionary<string, object>();
						temp.Add("Key", i+1);
						temp.Add("mItem", hc);
						StartCoroutine("RefreshTex", temp);
					}
					if(!AllShowItems.ContainsKey(i+1))
					{
						AllShowItems.Add(i+1, hc);
					}
					if(SelectedItem != null)
					if(SelectedItem.mTypeID == hc.mTypeID)
					{
						SelectedItem = hc;
					}
			}
			else if(AllShowItems.ContainsKey(i+1))
			{
				AllShowItems[i+1].Num.text = (GemNum[i]/FusionData[2]).ToString();
			}
		}
		if(SelectedItem != null)
		if(SelectedItem.mTypeID/10000 == 13 && (SelectedItem.mTypeID - 130000)%100 != 0)
		{
			RefreshSelectedGem(SelectedItem);
		}
		Invoke("ReGridItem", 0.25f);
	}

	/// <summary>
	/// Same as RefreshSelectedStone for gems above level one, taking the selected ID minus one as
	/// the ingredient.
	/// </summary>
	private void RefreshSelectedGem(HCRaw Gem)
	{
		if(AllShowItems.ContainsKey(Gem.mTypeID))
		{
			IsShowXuanZhong = true;
			UseBindFirst(3, Gem.mTypeID - 1);
		}
		else
		{
			if(FusionData[2]<=4)
			{
				for(int i=0; i<FusionData[2]; i++)
				{
					SendPostion[i] = int.MaxValue;
					ItemTex[i+1].mainTexture = null;
				}
			}
			ItemTex[0].mainTexture = null;
			SendPostion[4] = int.MaxValue;
			SelectedItem = null;
			IsShowXuanZhong = false;
			mItemEffect.spriteName =string.Empty;
			mItemEffect.atlas = null;
			CurPercent = AddPercent = AddIndex = 0;
			SuccessPercent.text = "0";
		}
	}
	
	/// <summary>
	/// Creates stone target tiles from scratch for ItemInstantiate, with the same bounds, labels
	/// and colours as the creation branch of RefreshShowStone but without checking for existing
	/// tiles or the current selection.
	/// </summary>
	void InitStones()
	{
		if(StoneNum != null)
		foreach(int i in StoneNum.Keys)
		{
			if(StoneNum[i]>=FusionData[0] && i< 12000+FusionData[3])
			{
				GameObject Item = Instantiate(ItemPrefab) as GameObject;
				Item.name = "0_" + (i+1).ToString();
				Item.transform.parent = Items;
				Item.transform.localPosition = Vector3.zero;
				Item.transform.localScale = Vector3.one;
				HCRaw hc = Item.GetComponent<HCRaw>();
				hc.mTarget = gameObject;
				hc.Type = 1;
				hc.mTypeID = i+1;
				hc.ItemEffect.atlas = _UIMsgReceive.Res_ItemEffect;
				hc.ItemEffect.spriteName = string.Empty;
				hc.OpenEffect = true;
				hc.StartLoading = true;
				
				int Quality = 0;
				lock(Global.mInterClient.mItemDesp2)
				{
					if(Global.mInterClient.mItemDesp2.ContainsKey(hc.mTypeID))
					{
						Quality = Global.mInterClient.mItemDesp2[hc.mTypeID].mQuality;
					}
					else
					{
						Global.mInterClient.GetItemDesp(hc.mTypeID, string.Empty);
					}
				}
				
					switch(Quality)
					{
						case 1 :
							if(DisplayMap.mBlueEffectFlag)
							{
								hc.EffectColor = "Blue";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(0, 0.69411767f, 1);
							break;
						case 2 :
							if(DisplayMap.mPurpleEffectFlag)
							{
								hc.EffectColor = "Purple";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(0.94509804f, 0, 1);
							break;
						case 3 :
							if(DisplayMap.mGoldenEffectFlag)
							{
								hc.EffectColor = "Yellow";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(1, 0.98039216f, 0);
							break;
						case 4 :
							if(DisplayMap.mOrangeEffectFlag)
							{
								hc.EffectColor = "Orange";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(1, 0.5176471f, 0);
							break;
						case 5 :
							if(DisplayMap.mRedEffectFlag)
							{
								hc.EffectColor = "Red";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(1, 0,0);
							break;
						default :
							hc.OpenEffect = false;
							hc.Info.color = Color.white; 
							break;
					}
					hc.Info.text = "+"+(i - 12000+1).ToString()+"强化石";
					hc.Num.text = (StoneNum[i] / FusionData[0]).ToString();
					if(AllItemTex.ContainsKey(i+1) && AllItemTex[i+1]!=null)
					{
						hc.ItemTex.mainTexture = AllItemTex[i+1];
					}else{
						Dictionary<string, object> temp = new Dictionary<string, object>();
						temp.Add("Key", i+1);
						temp.Add("mItem", hc);
						StartCoroutine("RefreshTex", temp);
					}
					if(!AllShowItems.ContainsKey(i+1))
					{
						AllShowItems.Add(i+1, hc);
					}
			}
		}
	}
	
	/// <summary>
	/// Feather counterpart of InitStones, with the bounds and labels of RefreshShowFeather.
	/// </summary>
	void InitFeathers()
	{
		if(FeatherNum != null)
		foreach(int i in FeatherNum.Keys)
		{
			if(FeatherNum[i]>= FusionData[1] && i< 10845+FusionData[4])
			{
				GameObject Item = Instantiate(ItemPrefab) as GameObject;
				Item.name = "1_" + (i+1).ToString();
				Item.transform.parent = Items;
				Item.transform.localPosition = Vector3.zero;
				Item.transform.localScale = Vector3.one;
				HCRaw hc = Item.GetComponent<HCRaw>();
				hc.mTarget = gameObject;
				hc.Type = 2;
				hc.mTypeID = i+1;
				hc.ItemEffect.atlas = _UIMsgReceive.Res_ItemEffect;
				hc.ItemEffect.spriteName = string.Empty;
				hc.OpenEffect = true;
				hc.StartLoading = true;
				
				int Quality = 0;
				lock(Global.mInterClient.mItemDesp2)
				{
					if(Global.mInterClient.mItemDesp2.ContainsKey(hc.mTypeID))
					{
						Quality = Global.mInterClient.mItemDesp2[hc.mTypeID].mQuality;
					}
					else
					{
						Global.mInterClient.GetItemDesp(hc.mTypeID, string.Empty);
					}
				}
				
					switch(Quality)
					{
						case 1 :
							if(DisplayMap.mBlueEffectFlag)
							{
								hc.EffectColor = "Blue";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(0, 0.69411767f, 1);
							break;
						case 2 :
							if(DisplayMap.mPurpleEffectFlag)
							{
								hc.EffectColor = "Purple";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(0.94509804f, 0, 1);
							break;
						case 3 :
							if(DisplayMap.mGoldenEffectFlag)
							{
								hc.EffectColor = "Yellow";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(1, 0.98039216f, 0);
							break;
						case 4 :
							if(DisplayMap.mOrangeEffectFlag)
							{
								hc.EffectColor = "Orange";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(1, 0.5176471f, 0);
							break;
						case 5 :
							if(DisplayMap.mRedEffectFlag)
							{
								hc.EffectColor = "Red";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(1, 0,0);
							break;
						default :
							hc.OpenEffect = false;
							hc.Info.color = Color.white; 
							break;
					}
					hc.Info.text = (i - 10845+1).ToString()+"级羽毛";
					hc.Num.text = (FeatherNum[i] / FusionData[1]).ToString();
					if(AllItemTex.ContainsKey(i+1) && AllItemTex[i+1]!=null)
					{
						hc.ItemTex.mainTexture = AllItemTex[i+1];
					}else{
						Dictionary<string, object> temp = new Dictionary<string, object>();
						temp.Add("Key", i+1);
						temp.Add("mItem", hc);
						StartCoroutine("RefreshTex", temp);
					}
					if(!AllShowItems.ContainsKey(i+1))
					{
						AllShowItems.Add(i+1, hc);
					}
			}
		}
	}
	
	/// <summary>
	/// Creates one level-one tile per gem type 0 to FusionData[6] when the chip total reaches
	/// FusionData[2], as RefreshShowLevelOneGem does, without checking for existing tiles.
	/// </summary>
	void InitLevelOneGems()
	{
		if(GemChipNum != null && GemChipNum.ContainsKey(139000) && GemChipNum[139000]>=FusionData[2])
		{
			for(int i=0;i< FusionData[6]+1;i++)
			{
				GameObject Item = Instantiate(ItemPrefab) as GameObject;
				HCRaw hc = Item.GetComponent<HCRaw>();
				string GemName = string.Empty;
				switch(i)
				{
					case 0:
						GemName = "生命";
						hc.mTypeID = 130000;
						break;
					case 1:
						GemName = "物防";
						hc.mTypeID = 130100;
						break;
					case 2:
						GemName = "魔防";
						hc.mTypeID = 130200;
						break;
					case 3:
						GemName = "物攻";
						hc.mTypeID = 130300;
						break;
					case 4:
						GemName = "魔攻";
						hc.mTypeID = 130400;
						break;
					case 5:
						GemName = "道攻";
						hc.mTypeID = 130500;
						break;
					default :
						GemName = "宝石";
						hc.mTypeID = 0;
						break;
				}
				Item.name = "2_" + hc.mTypeID.ToString();
				Item.transform.parent = Items;
				Item.transform.localPosition = Vector3.zero;
				Item.transform.localScale = Vector3.one;
				hc.mTarget = gameObject;
				hc.Type = 3;
				hc.ItemEffect.atlas = _UIMsgReceive.Res_ItemEffect;
				hc.ItemEffect.spriteName = string.Empty;
				hc.OpenEffect = true;
				hc.StartLoading = true;
				
				int Quality = 0;
				lock(Global.mInterClient.mItemDesp2)
				{
					if(Global.mInterClient.mItemDesp2.ContainsKey(hc.mTypeID))
					{
						Quality = Global.mInterClient.mItemDesp2[hc.mTypeID].mQuality;
					}
					else
					{
						Global.mInterClient.GetItemDesp(hc.mTypeID, string.Empty);
					}
				}
				
					switch(Quality)
					{
						case 1 :
							if(DisplayMap.mBlueEffectFlag)
							{
								hc.EffectColor = "Blue";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(0, 0.69411767f, 1);
							break;
						case 2 :
							if(DisplayMap.mPurpleEffectFlag)
							{
								hc.EffectColor = "Purple";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(0.94509804f, 0, 1);
							break;
						case 3 :
							if(DisplayMap.mGoldenEffectFlag)
							{
								hc.EffectColor = "Yellow";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(1, 0.98039216f, 0);
							break;
						case 4 :
							if(DisplayMap.mOrangeEffectFlag)
							{
								hc.EffectColor = "Orange";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(1, 0.5176471f, 0);
							break;
						case 5 :
							if(DisplayMap.mRedEffectFlag)
							{
								hc.EffectColor = "Red";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(1, 0,0);
							break;
						default :
							hc.OpenEffect = false;
							hc.Info.color = Color.white; 
							break;
					}
					hc.Info.text = "1级" + GemName;
					hc.Num.text = (GemChipNum[139000]/FusionData[2]).ToString();
					if(AllItemTex.ContainsKey(130000+i*100) && AllItemTex[130000+i*100]!=null)
					{
						hc.ItemTex.mainTexture = AllItemTex[130000+i*100];
					}else{
						Dictionary<string, object> temp = new Dictionary<string, object>();
						temp.Add("Key", 130000+i*100);
						temp.Add("mItem", hc);
						StartCoroutine("RefreshTex", temp);
					}
					if(!AllShowItems.ContainsKey(hc.mTypeID))
					{
						AllShowItems.Add(hc.mTypeID, hc);
					}
			}
		}
	}
	
	/// <summary>
	/// Creates gem tiles above level one with the bounds and labels of RefreshShowGem, without
	/// checking for existing tiles.
	/// </summary>
	void InitGems()
	{
		if(GemNum != null)
		foreach(int i in GemNum.Keys)
		{
			if(GemNum[i]>=FusionData[2] && (i - 130000)%100 < FusionData[5]-1)
			{
				GameObject Item = Instantiate(ItemPrefab) as GameObject;
				HCRaw hc = Item.GetComponent<HCRaw>();
				string GemLevel = string.Empty;
				string GemName = string.Empty;
				switch((i - 130000)/100)
				{
					case 0:
						GemName = "生命";
						break;
					case 1:
						GemName = "物防";
						break;
					case 2:
						GemName = "魔防";
						break;
					case 3:
						GemName = "物攻";
						break;
					case 4:
						GemName = "魔攻";
						break;
					case 5:
						GemName = "道攻";
						break;
					default :
						GemName = "宝石";
						break;
				}
				GemLevel = ((i - 130000)%100 + 2).ToString()+"级";
				Item.name = "2_" + (i+1).ToString();
				Item.transform.parent = Items;
				Item.transform.localPosition = Vector3.zero;
				Item.transform.localScale = Vector3.one;
				hc.mTarget = gameObject;
				hc.Type = 3;
				hc.mTypeID = i + 1;
				hc.ItemEffect.atlas = _UIMsgReceive.Res_ItemEffect;
				hc.ItemEffect.spriteName = string.Empty;
				hc.OpenEffect = true;
				hc.StartLoading = true;
				
				int Quality = 0;
				lock(Global.mInterClient.mItemDesp2)
				{
					if(Global.mInterClient.mItemDesp2.ContainsKey(hc.mTypeID))
					{
						Quality = Global.mInterClient.mItemDesp2[hc.mTypeID].mQuality;
					}
					else
					{
						Global.mInterClient.GetItemDesp(hc.mTypeID, string.Empty);
					}
				}
				
					switch(Quality)
					{
						case 1 :
							if(DisplayMap.mBlueEffectFlag)
							{
								hc.EffectColor = "Blue";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(0, 0.69411767f, 1);
							break;
						case 2 :
							if(DisplayMap.mPurpleEffectFlag)
							{
								hc.EffectColor = "Purple";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(0.94509804f, 0, 1);
							break;
						case 3 :
							if(DisplayMap.mGoldenEffectFlag)
							{
								hc.EffectColor = "Yellow";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(1, 0.98039216f, 0);
							break;
						case 4 :
							if(DisplayMap.mOrangeEffectFlag)
							{
								hc.EffectColor = "Orange";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(1, 0.5176471f, 0);
							break;
						case 5 :
							if(DisplayMap.mRedEffectFlag)
							{
								hc.EffectColor = "Red";
							}
							else
							{
								hc.EffectColor = string.Empty;
							}
							hc.Info.color = new Color(1, 0,0);
							break;
						default :
							hc.OpenEffect = false;
							hc.Info.color = Color.white; 
							break;
					}
					hc.Info.text = GemLevel+GemName;
					hc.Num.text = (GemNum[i]/FusionData[2]).ToString();
					if(AllItemTex.ContainsKey(i+1) && AllItemTex[i+1]!=null)
					{
						hc.ItemTex.mainTexture = AllItemTex[i+1];
					}else{
						Dictionary<string, object> temp = new Dictionary<string, object>();
						temp.Add("Key", i+1);
						temp.Add("mItem", hc);
						StartCoroutine("RefreshTex", temp);
					}
					if(!AllShowItems.ContainsKey(i+1))
					{
						AllShowItems.Add(i+1, hc);
					}
			}
		}
	}
	
	/// <summary>
	/// Waits 0.5 seconds, then runs ReSetTex; started by name with one object argument, a
	/// dictionary holding "Key" and "mItem".
	/// </summary>
	IEnumerator RefreshTex(object obj)
	{
		yield return new WaitForSeconds(0.5f);
		ReSetTex(obj);
	}
	
	/// <summary>
	/// Puts the cached icon on the tile once it has loaded; otherwise schedules itself again with a
	/// fresh dictionary, so the poll repeats every 0.5 seconds for as long as the entry is missing
	/// or null.
	/// </summary>
	private void ReSetTex(object obj)
	{
		Dictionary<string, object> tmp = (Dictionary<string, object>)obj;
		int typeid = (int)tmp["Key"];
		HCRaw hc = (HCRaw)tmp["mItem"];
		if(AllItemTex.ContainsKey(typeid) && AllItemTex[typeid]!=null)
		{
			hc.ItemTex.mainTexture = AllItemTex[typeid];
		}
		else
		{
			Dictionary<string, object> temp = new Dictionary<string, object>();
			temp.Add("Key", typeid);
			temp.Add("mItem", hc);
			StartCoroutine("RefreshTex", temp);
		}
	}
	
	/// <summary>
	/// Charm counterpart of RefreshTex; its dictionary holds "Key" and the charm's UITexture under
	/// "mLuck".
	/// </summary>
	IEnumerator RefreshLuck(object obj)
	{
		yield return new WaitForSeconds(0.5f);
		ReSetLuck(obj);
	}
	
	/// <summary>
	/// Sets and shows the charm icon once cached, otherwise reschedules RefreshLuck as ReSetTex
	/// does.
	/// </summary>
	private void ReSetLuck(object obj)
	{
		Dictionary<string, object> tmp = (Dictionary<string, object>)obj;
		int typeid = (int)tmp["Key"];
		UITexture mLuck = (UITexture)tmp["mLuck"];
		if(AllItemTex.ContainsKey(typeid) && AllItemTex[typeid]!=null)
		{
			mLuck.mainTexture = AllItemTex[typeid];
			mLuck.gameObject.SetActive(true);
		}
		else
		{
			Dictionary<string, object> temp = new Dictionary<string, object>();
			temp.Add("Key", typeid);
			temp.Add("mLuck", mLuck);
			StartCoroutine("RefreshLuck", temp);
		}
	}
	
	/// <summary>
	/// Loads an icon into AllItemTex. With a known definition the key is added with null first, so
	/// Update_ItemIcon can still fill it if LoadData returns nothing now; a decoded texture is
	/// assigned to a material using Item_Shader and the material's main texture is stored. With no
	/// definition, one is requested and RefreshItemDef retries after 0.5 seconds.
	/// </summary>
	private void GetItemTex(int TypeID)
	{
		lock(Global.mInterClient.mItemDesp2)
		{
			if(Global.mInterClient.mItemDesp2.ContainsKey(TypeID))
			{
				if(!AllItemTex.ContainsKey(TypeID))
				{
					AllItemTex.Add(TypeID, null);
				}
				string IconUrl = ToolsID2String.tran(Global.mInterClient.mItemDesp2[TypeID].mIconID);
				string iconPath = "data/i/" + IconUrl + ".png";
				byte[] temp = Global.netload.LoadData(iconPath, 1042);
				if(temp != null)
				{
					Texture2D tex = new Texture2D(4, 4, Global.TextureFormatMode, false);
					tex = Global.byte2texture(temp);
					if(tex != null)
					{
						Material mat = new Material(Item_Shader);
						mat.mainTexture = tex;
						if(AllItemTex.ContainsKey(TypeID))
						{
							AllItemTex[TypeID] = mat.mainTexture;
						}
						tex = null;
						mat = null;
					}
					temp = null;
				}
			}
			else
			{
				Global.mInterClient.GetItemDesp(TypeID, string.Empty);
				Dictionary<string, int> temp = new Dictionary<string, int>();
				temp.Add("typeid", TypeID);
				StartCoroutine("UpdataInterDef", temp);
			}
		}
	}
	
	IEnumerator UpdataInterDef(object param)
	{
		yield return new WaitForSeconds(0.5f);
		RefreshItemDef(param);
	}
	
	/// <summary>
	/// Retry step for GetItemTex: does the same load once the definition exists, otherwise requests
	/// it again and reschedules itself through UpdataInterDef.
	/// </summary>
	private void RefreshItemDef(object tmp)
	{
		Dictionary<string, int> tmp_dic = (Dictionary<string, int>)tmp;
		int TypeID = tmp_dic["typeid"];
		lock(Global.mInterClient.mItemDesp2)
		{
			if(Global.mInterClient.mItemDesp2.ContainsKey(TypeID))
			{
				if(!AllItemTex.ContainsKey(TypeID))
				{
					AllItemTex.Add(TypeID, null);
				}
				string IconUrl = ToolsID2String.tran(Global.mInterClient.mItemDesp2[TypeID].mIconID);
				string iconPath = "data/i/" + IconUrl + ".png";
				byte[] temp = Global.netload.LoadData(iconPath, 1042);
				if(temp != null)
				{
					Texture2D tex = new Texture2D(4, 4, Global.TextureFormatMode, false);
					tex = Global.byte2texture(temp);
					if(tex != null)
					{
						Material mat = new Material(Item_Shader);
						mat.mainTexture = tex;
						if(AllItemTex.ContainsKey(TypeID))
						{
							AllItemTex[TypeID] = mat.mainTexture;
						}
						tex = null;
						mat = null;
					}
					temp = null;
				}
			}
			else
			{
				Global.mInterClient.GetItemDesp(TypeID, string.Empty);
				tmp_dic = new Dictionary<string,int>();
				tmp_dic.Add("typeid", TypeID);
				StartCoroutine("UpdataInterDef", tmp_dic);
			}
		}
	}
	
	/// <summary>
	/// Reloads icons whose path equals url. For each cached type ID with a known definition, the
	/// path data/i/&lt;name&gt;.png is rebuilt and compared exactly with url; on a match the bytes
	/// are loaded and decoded again and the cached texture replaced. Entries still null from
	/// GetItemTex get their texture here.
	/// </summary>
	public void Update_ItemIcon(string url)
	{
		List<int> Keys = new List<int>(AllItemTex.Keys);
		for(int i = 0; i < Keys.Count; i++)
		{
			if(Global.mInterClient.mItemDesp2.ContainsKey(Keys[i]))
			{
				InterMsg.InterItemDef ii = Global.mInterClient.mItemDesp2[Keys[i]];
				string IconUrl = ToolsID2String.tran(ii.mIconID);
				string iconPath = "data/i/" + IconUrl + ".png";
				if(iconPath == url)
				{
					byte[] temp = Global.netload.LoadData(iconPath, 1042);
					if(temp != null)
					{
						Texture2D tex = new Texture2D(4, 4, Global.TextureFormatMode, false);
						tex = Global.byte2texture(temp);
						if(tex != null)
						{
							Material mat = new Material(Item_Shader);
							mat.mainTexture = tex;
							if(AllItemTex.ContainsKey(Keys[i]))
							{
								AllItemTex[Keys[i]] = mat.mainTexture;
							}
							tex = null;
							mat = null;
						}
						temp = null;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Waits 0.5 seconds, then runs RefreshLuckDef with a dictionary holding "typeid" and "mItem".
	/// </summary>
	IEnumerator UpdataLuckDef(object param)
	{
		yield return new WaitForSeconds(0.5f);
		RefreshLuckDef(param);
	}
	
	/// <summary>
	/// Retry step for a charm tile created before its definition arrived: once the definition
	/// exists, it applies the same setup as AllLuckInit (name, label, ownership, bag position,
	/// icon) and registers the tile; otherwise it requests the definition again and reschedules.
	/// </summary>
	private void RefreshLuckDef(object tmp)
	{
		Dictionary<string, object> tmp_dic = (Dictionary<string, object>)tmp;
		int TypeID = (int)tmp_dic["typeid"];
		HCRaw hc = (HCRaw)tmp_dic["mItem"];
		bool IsLoad = false;
		lock(Global.mInterClient.mItemDesp2)
		{
			if(Global.mInterClient.mItemDesp2.ContainsKey(TypeID))
			{
				IsLoad = true;
				hc.gameObject.name = TypeID.ToString();
				InterMsg.InterItemDef iid = Global.mInterClient.mItemDesp2[TypeID];
				hc.Num.color = Color.gray;
				hc.Num.text = iid.mLuck.ToString() + "%\n幸运符";
				hc.AddSuccess = iid.mLuck;
				if(LuckNum != null && LuckNum.ContainsKey(TypeID))
				{
					hc.GetComponent<BoxCollider>().enabled = true;
					foreach(int tp in AllmLuckInBag.Keys)
					{
						if(AllmLuckInBag[tp].TypeID == TypeID )
						{
							hc.Num.color = new Color(0.8039216f, 0.57254905f, 0.03137255f);
							if(AllmLuckInBag[tp].Bind)
							{
								hc.mLuckPos = AllmLuckInBag[tp].Pos;
								break;
							}
							else
							{
								hc.mLuckPos = AllmLuckInBag[tp].Pos;
							}
						}
					}
					if(AllItemTex.ContainsKey(TypeID) && AllItemTex[TypeID]!=null)
					{
						hc.ItemTex.mainTexture = AllItemTex[TypeID];
						hc.ItemTex.gameObject.SetActive(true);
					}
					else
					{
						Dictionary<string, object> temp = new Dictionary<string, object>();
						temp.Add("Key", TypeID);
						temp.Add("mLuck", hc.ItemTex);
						StartCoroutine("RefreshLuck", temp);
					}
				}
				else
				{
					hc.GetComponent<BoxCollider>().enabled = false;
					hc.ItemTex.mainTexture = null;
					hc.ItemTex.gameObject.SetActive(false);
				}
				if(!AllShowLucks.ContainsKey(TypeID))
				{
					AllShowLucks.Add(TypeID, hc);
				}
				else
				{
					AllShowLucks[TypeID] = hc;
				}
			}
			if(!IsLoad)
			{
				Global.mInterClient.GetItemDesp(TypeID, string.Empty);
				tmp_dic = new Dictionary<string, object>();
				tmp_dic.Add("typeid", TypeID);
				tmp_dic.Add("mItem", hc);
				StartCoroutine("UpdataLuckDef", tmp_dic);
			}
		}
	}
	
	/// <summary>
	/// Toggles auto-buy mode. Turning it off clears the auto-buy ID, hides the tip and unloads the
	/// charm. Turning it on needs a selected target whose base rate is below 100, then opens a
	/// confirm dialog whose wording depends on config.SongShen; AutoBuyLuckResult receives the
	/// answer.
	/// </summary>
	public void AutoBuyLuck()
	{
		if(IsAutoBuyLuck)
		{
			SendPostion[6] = 0;
			IsAutoBuyLuck = false;
			AutoBuyTip.SetActive(false);
			UnloadSelectedLuck();
		}
		else
		{
			if(SelectedItem != null)
			{
				if(CurPercent >=100)
				{
					Global.Alert("成功率已满,无需购买幸运符!");
					return;
				}
			}
			else
			{
				Global.Alert("请先选择需要合成的道具!");
				return;
			}
			if(config.SongShen)
			{
				_UIMsgReceive.confirmWindow.Init("[FFFF00]选中后系统将自动花费金币购买相应幸运符[-]", AutoBuyLuckResult);
			}
			else
			{
				_UIMsgReceive.confirmWindow.Init("[FFFF00]选中后系统将自动花费元宝购买相应幸运符[-]", AutoBuyLuckResult);
			}
		}
	}
	
	/// <summary>
	/// Plays the click sound for either answer; on confirm it picks a charm with AutoLuckCount,
	/// switches the mode on, shows the tip and toggles the charm panel.
	/// </summary>
	public void AutoBuyLuckResult(bool result) {
		PlaySound();
		if(result)
		{
			AutoLuckCount();
			IsAutoBuyLuck = true;
			AutoBuyTip.SetActive(true);
			ShowLuckClick();
		}
	}
	
	/// <summary>
	/// Picks the auto-buy charm from the shown tiles' bonuses, sorted ascending. If even the
	/// largest bonus keeps CurPercent + bonus at or under 100, the largest is taken; otherwise the
	/// smallest that reaches 100. Example: bonuses 5, 10, 20 with CurPercent 70 pick 20 (90); with
	/// CurPercent 90, 20 would give 110, so 10 is taken (100). AllShowLucks must hold at least one
	/// tile, since index Count - 1 is read.
	/// </summary>
	private void AutoLuckCount()
	{
		List<int> LuckValue = new List<int>();
		foreach(int i in AllShowLucks.Keys)
		{
			LuckValue.Add(AllShowLucks[i].AddSuccess);
		}
		LuckValue.Sort();
		if(LuckValue[LuckValue.Count - 1] + CurPercent <= 100)
		{
			foreach(int p in AllShowLucks.Keys)
			{
				// Ties go to the first tile in dictionary order with that bonus.
				if(AllShowLucks[p].AddSuccess == LuckValue[LuckValue.Count - 1])
				{
					AutoBuyLuckID = p;
					// An owned charm is used from its bag position; otherwise the position slot
					// stays empty and the charm type goes into SendPostion[6].
					if(CheckNeedBuyLuck())
					{
						SendPostion[5] = int.MaxValue;
						SendPostion[6] = AutoBuyLuckID;
						SelectedLuckItem = null;
					}
					else
					{
						SendPostion[5] = CheckLuckPos();
						SendPostion[6] = 0;
						SelectedLuckItem = AllShowLucks[p];
					}
					if(AllItemTex.ContainsKey(p) && AllItemTex[p]!=null)
					{
						SelectedLuckTex.mainTexture = AllItemTex[p];
					}
					// The count-up restarts only when the bonus actually changes.
					if(AddPercent != AllShowLucks[p].AddSuccess)
					{
						AddPercent = AllShowLucks[p].AddSuccess;
						AddIndex = 0;
						StarAddSucc = true;
					}
					break;
				}
			}
		}
		else
		{
			for(int i=0; i<LuckValue.Count; i++)
			{
				if(LuckValue[i] + CurPercent >= 100)
				{
					foreach(int p in AllShowLucks.Keys)
					{
						if(AllShowLucks[p].AddSuccess == LuckValue[i])
						{
							AutoBuyLuckID = p;
							if(CheckNeedBuyLuck())
							{
								SendPostion[5] = int.MaxValue;
								SendPostion[6] = AutoBuyLuckID;
								SelectedLuckItem = null;
							}
							else
							{
								SendPostion[5] = CheckLuckPos();
								SendPostion[6] = 0;
								SelectedLuckItem = AllShowLucks[p];
							}
							if(AllItemTex.ContainsKey(p) && AllItemTex[p]!=null)
							{
								SelectedLuckTex.mainTexture = AllItemTex[p];
							}
							if(AddPercent != AllShowLucks[p].AddSuccess)
							{
								AddPercent = AllShowLucks[p].AddSuccess;
								AddIndex = 0;
								StarAddSucc = true;
							}
							break;
						}
					}
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// True when no bag record has type AutoBuyLuckID.
	/// </summary>
	private bool CheckNeedBuyLuck()
	{
		foreach(int i in AllmLuckInBag.Keys)
		{
			if(AllmLuckInBag[i].TypeID == AutoBuyLuckID)
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Returns the bag position, the dictionary key, of the first record of type AutoBuyLuckID with
	/// no bound preference, or int.MaxValue when there is none.
	/// </summary>
	private int CheckLuckPos()
	{
		foreach(int i in AllmLuckInBag.Keys)
		{
			if(AllmLuckInBag[i].TypeID == AutoBuyLuckID)
			{
				return i;
			}
		}
		return int.MaxValue;
	}

	public void HelpButtonClick()
	{
		if(HelpPanel.activeSelf)
		{
			HelpPanel.SetActive(false);
		}
		else
		{
			HelpPanel.SetActive(true);
		}
	}
	
	/// <summary>
	/// iTween callback after the slide-in: marks the panel shown and re-enables the toggle button.
	/// </summary>
	void MoveOut()
	{
		AllLuckShowState = 1;
		ShowLuckBox.enabled = true;
	}
	
	/// <summary>
	/// iTween callback after the slide-out: hides the panel and re-enables the button; auto-buy
	/// mode is switched off here if no target is selected by then.
	/// </summary>
	void MoveBack()
	{
		AllLuckShowState = 0;
		ShowLuckBox.enabled = true;
		AllLucks.SetActive(false);
		if(IsAutoBuyLuck && SelectedItem == null)
		{
			IsAutoBuyLuck = false;
			AutoBuyTip.SetActive(false);
		}
	}
	
	public void PlaySound()
	{
		Global.OpenCloseSound();
	}
	
	/// <summary>
	/// Starts the charm panel's slide-out if it is fully shown and hides the help panel.
	/// </summary>
	public void OtherClick()
	{
		if(AllLuckShowState == 1)
		{
			ShowLuckClick();
		}
		if(HelpPanel.activeSelf)
		{
			HelpPanel.SetActive(false);
		}
	}
	
	/// <summary>
	/// Rebuilds the grid for the category in ShowItemByType and then advances it: 0 builds all
	/// kinds and moves to 1, 1 builds stones then 2, 2 feathers then 3, 3 gems then 0. Old tiles
	/// and AllShowItems are cleared first, filler tiles bring the grid up to 12, and ReGridItem
	/// lays it out after 0.25 seconds.
	/// </summary>
	public void ItemInstantiate()
	{
		ClearItems();
		AllShowItems.Clear();
		switch(ShowItemByType)
		{
			case 0 :
				InitStones();
				InitFeathers();
				InitLevelOneGems();
				InitGems();
				ShowItemByType = 1;
				break;
			case 1 :
				InitStones();
				ShowItemByType = 2;
				break;
			case 2 :
				InitFeathers();
				ShowItemByType = 3;
				break;
			case 3 :
				InitLevelOneGems();
				InitGems();
				ShowItemByType = 0;
				break;
		}
		NoneItemInstantiate();
		Invoke("ReGridItem", 0.25f);
	}
	
	/// <summary>
	/// Empties every target and ingredient slot image and the charm image, resets SendPostion to
	/// int.MaxValue except its last entry, which becomes 0, and drops both selections. The rate
	/// display and bonus fields are left as they are.
	/// </summary>
	void ClearAllPos()
	{
		for(int i=0; i<ItemTex.Count; i++)
		{
			ItemTex[i].mainTexture = null;
			ItemTex[i].gameObject.SetActive(false);
		}
		SelectedLuckTex.mainTexture = null;
		for(int i = 0; i < SendPostion.Count; i++)
		{
			SendPostion[i] = int.MaxValue;
			if(i == SendPostion.Count - 1)
			{
				SendPostion[i] = 0;
			}
		}
		SelectedItem = SelectedLuckItem = null;
	}
	
	/// <summary>
	/// Lays out the grid: UIGrid is enabled just long enough to sort alphabetically by name and
	/// reposition, then disabled again. The name prefixes 0_ stones, 1_ feathers, 2_ gems and
	/// 4_None fillers group tiles by kind with fillers after the items. The marker is hidden during
	/// layout and shown at XZPos again only when IsShowXuanZhong is set.
	/// </summary>
	void ReGridItem()
	{
		XuanZhong.gameObject.SetActive(false);
		UIGrid ug = Items.gameObject.GetComponent<UIGrid>();
		if(!ug.enabled)
		{
			ug.enabled = true;
		}
		ug.sorting = UIGrid.Sorting.Alphabetic;
		ug.Reposition();
		if(ug.enabled)
		{
			ug.enabled = false;
		}
		LoadingRound.gameObject.SetActive(false);
		Items.gameObject.SetActive(true);
		if(IsShowXuanZhong)
		{
			XuanZhong.transform.localPosition = XZPos;
			XuanZhong.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Hides the grid behind the loading ring and destroys every child except one named
	/// 5_XuanZhong; a SpringPanel on the grid object is removed as well. Unity's Destroy takes
	/// effect at the end of the frame, so tiles created in the same frame exist alongside the old
	/// ones until then.
	/// </summary>
	void ClearItems()
	{
		Items.gameObject.SetActive(false);
		LoadingRound.gameObject.SetActive(true);
		foreach (Transform t in Items)
		{
			if(t.name != "5_XuanZhong")
			Destroy(t.gameObject);
		}
		SpringPanel sp = Items.gameObject.GetComponent<SpringPanel>();
		if(sp != null)
		{
			Destroy(sp);
		}
	}
	
	public void ReSetScroll()
	{
		mScroll.barSize = 0.16667f;
		mScroll.Velvovan_IsChange = true;
		mScroll.foregroundWidget.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Sizes and positions the charm panel frame for one row (height 220, clip 540 by 220) or two
	/// rows (height 320, clip 540 by 320). Pieces 1 to 4 sit at the corners and 5 and 6 at top and
	/// bottom centre, 50 units further out each way in the two-row layout, and AllLucks starts at
	/// the hidden spot ShowLuckClick slides it back to.
	/// </summary>
	private void LuckKuangBgInit()
	{
		if(isSmallLuck)
		{
			AutoBuyTip.transform.parent.localPosition = new Vector3(-20f, -50f, 0);
			LuckKuang[0].height = 220;
			LuckKuang[8].width = LuckKuang[7].width =150;
			LuckKuang[1].transform.localPosition = new Vector3(-245f, 85f, 0);
			LuckKuang[2].transform.localPosition = new Vector3(245f, 85f, 0);
			LuckKuang[3].transform.localPosition = new Vector3(-245f, -85f, 0);
			LuckKuang[4].transform.localPosition = new Vector3(245f, -85f, 0);
			LuckKuang[5].transform.localPosition = new Vector3(0, 85f, 0);
			LuckKuang[6].transform.localPosition = new Vector3(0, -85f, 0);
			LuckKuang[9].transform.localPosition = new Vector3(-251f, 91f, 0);
			LuckKuang[9].transform.localRotation = new Quaternion(0, 0, 0, 0);
			ShowLuckBox.transform.localPosition = new Vector3(231f, -137, 0);
			ShowLuckBox.transform.localRotation = new Quaternion(0, 0, 0, 0);
			AllLucks.transform.localPosition = new Vector3(-540f, 220f, 0);
			mClipping.transform.localPosition = new Vector3(463f, -228f, 0);
			mClipping.baseClipRegion = new Vector4(0,0,540,220);
		}
		else
		{
			AutoBuyTip.transform.parent.localPosition = new Vector3(-20f, -100f, 0);
			LuckKuang[0].height = 320;
			LuckKuang[8].width = LuckKuang[7].width =250;
			LuckKuang[1].transform.localPosition = new Vector3(-245f, 135f, 0);
			LuckKuang[2].transform.localPosition = new Vector3(245f, 135f, 0);
			LuckKuang[3].transform.localPosition = new Vector3(-245f, -135f, 0);
			LuckKuang[4].transform.localPosition = new Vector3(245f, -135f, 0);
			LuckKuang[5].transform.localPosition = new Vector3(0, 135f, 0);
			LuckKuang[6].transform.localPosition = new Vector3(0, -135f, 0);
			LuckKuang[9].transform.localPosition = new Vector3(-251f, -141f, 0);
			LuckKuang[9].transform.localRotation = new Quaternion(180, 0, 0, 0);
			ShowLuckBox.transform.localPosition = new Vector3(231f, -78, 0);
			ShowLuckBox.transform.localRotation = new Quaternion(180, 0, 0, 0);
			AllLucks.transform.localPosition = new Vector3(-540f, -320f, 0);
			mClipping.transform.localPosition = new Vector3(463f, 63f, 0);
			mClipping.baseClipRegion = new Vector4(0,0,540,320);
		}
		ShowLuckBox.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Re-reads the bag: clears every record and total table, classifies the items in bag slots 0
	/// to 49, totals them, then builds or refreshes the grid. On first open ItemInstantiate builds
	/// everything and the marker stays hidden; later calls clear the tiles, run the charm, stone,
	/// feather, level-one gem and gem refreshes in that order, then add filler tiles.
	/// </summary>
	void CheckFusionItemsInBag(bool IsFirstOpen)
	{
		GemNum.Clear();
		AllmGemInBag.Clear();
		GemChipNum.Clear();
		AllmGemChipInBag.Clear();
		LuckNum.Clear();
		AllmLuckInBag.Clear();
		StoneNum.Clear();
		AllmStoneInBag.Clear();
		FeatherNum.Clear();
		AllmFeatherInBag.Clear();
		AllShowItems.Clear();
		NoneItemIndex = 0;
		// mItems stays locked while it is read and the totals are computed.
		lock(Global.mInterClient.mMainCharacter.mItems)
		{
			for(int i = 0; i < 50; i++)
			{
				if(Global.mInterClient.mMainCharacter.mItems.ContainsKey(i))
				{
					InterMsg.InterItem it = Global.mInterClient.mMainCharacter.mItems[i];
					// Subtype 201 is tested first, so such items are treated as charms whatever
					// their ID.
					if(it.mSubType == 201)
					{
						AddItem(5, it);
					}
					else if(it.mTypeID >= 12001 && it.mTypeID < 12001+FusionData[3])
					{
						// Stone IDs 12001 to 12000 + FusionData[3], top level included, though
						// only lower levels get target tiles.
						AddItem(1, it);
						
					}
					else if(it.mTypeID >= 10846 && it.mTypeID < 10846+FusionData[4])
					{
						AddItem(2, it);
					}
					else if(it.mTypeID /10000 == 13)
					{
						// Within IDs 130000 to 139999, the type index FusionData[7] marks chips;
						// every other type index is a gem.
						if((it.mTypeID - 130000)/100 == FusionData[7])
						{
							AddItem(4, it);
						}
						else
						{
							AddItem(3, it);
						}
					}
				}
			}
			CountItemNum();
		}
		// ItemInstantiate schedules its own ReGridItem, so the first open lays out the grid twice,
		// 0.25 seconds after this call.
		if(IsFirstOpen)
		{
			ItemInstantiate();
			IsShowXuanZhong = false;
			Invoke("ReGridItem", 0.25f);
		}
		else
		{
			ClearItems();
			RefreshShowLuck();
			RefreshShowStone();
			RefreshShowFeather();
			RefreshShowLevelOneGem();
			RefreshShowGem();
			NoneItemInstantiate();
		}
	}
	
	/// <summary>
	/// Adds blank 4_None tiles so the grid holds at least 12 entries: 5 item tiles get 7 blanks,
	/// and with 12 or more the count is zero or negative so none are added.
	/// </summary>
	private void NoneItemInstantiate()
	{
		if(AllShowItems != null)
		{
			NoneItemIndex = 12 - AllShowItems.Keys.Count;
		}
		else
		{
			NoneItemIndex = 12;
		}
		for(int i=0;i<NoneItemIndex;i++)
		{
			GameObject Item = Instantiate(ItemPrefab) as GameObject;
			Item.name = "4_None";
			Item.transform.parent = Items;
			Item.transform.localPosition = Vector3.zero;
			Item.transform.localScale = Vector3.one;
			Item.GetComponent<BoxCollider>().isTrigger = false;
			HCRaw hc = Item.GetComponent<HCRaw>();
			hc.mTarget = gameObject;
		}
	}
	
	/// <summary>
	/// Turns one bag entry into a record of the given kind (1 stone, 2 feather, 3 gem, 4 chip, 5
	/// charm) keyed by bag position, with stack size, a bound flag from bit 0 of mItemFlags and,
	/// when the definition is known, an icon texture. A second entry at the same position replaces
	/// the first.
	/// </summary>
	private void AddItem(int Type, InterMsg.InterItem it)
	{
		switch(Type)
		{
			case 1 :
				Stones s = new Stones();
				s.TypeID = it.mTypeID;
				s.Pos = it.mPosition;
				s.Num = it.mZipNum;
				if((1 & it.mItemFlags) != 0) {
					s.Bind = true;
				}
				else {
					s.Bind = false;
				}
				// Stone level is the last two digits: 12005 gives 5.
				s.Level = it.mTypeID % 100;
				if(Global.mInterClient.mItemDesp2.ContainsKey(it.mTypeID))
				{
					InterMsg.InterItemDef iid = Global.mInterClient.mItemDesp2[it.mTypeID];
					string IconUrl = ToolsID2String.tran(iid.mIconID);
					string iconPath = "data/i/" + IconUrl + ".png";
					byte[] temp = Global.netload.LoadData(iconPath, 1042);
					if(temp != null)
					{
						Texture2D tex = new Texture2D(4, 4, Global.TextureFormatMode, false);
						tex = Global.byte2texture(temp);
						if(tex != null)
						{
							s.mTex = tex;
							tex = null;
						}
						temp = null;
					}
				}
				if(!AllmStoneInBag.ContainsKey(it.mPosition))
				{
					AllmStoneInBag.Add(it.mPosition, s);
				}
				else
				{
					AllmStoneInBag[it.mPosition] = s;
				}
				break;
			case 2 :
				Feathers f = new Feathers();
				f.TypeID = it.mTypeID;
				f.Pos = it.mPosition;
				f.Num = it.mZipNum;
				if((1 & it.mItemFlags) != 0) {
					f.Bind = true;
				}
				else {
					f.Bind = false;
				}
				// Feather level counts from 10846 as level 1.
				f.Level = it.mTypeID - 10845;
				if(Global.mInterClient.mItemDesp2.ContainsKey(it.mTypeID))
				{
					InterMsg.InterItemDef iid = Global.mInterClient.mItemDesp2[it.mTypeID];
					string IconUrl = ToolsID2String.tran(iid.mIconID);
					string iconPath = "data/i/" + IconUrl + ".png";
					byte[] temp = Global.netload.LoadData(iconPath, 1042);
					if(temp != null)
					{
						Texture2D tex = new Texture2D(4, 4, Global.TextureFormatMode, false);
						tex = Global.byte2texture(temp);
						if(tex != null)
						{
							f.mTex = tex;
							tex = null;
						}
						temp = null;
					}
				}
				if(!AllmFeatherInBag.ContainsKey(it.mPosition))
				{
					AllmFeatherInBag.Add(it.mPosition, f);
				}
				else
				{
					AllmFeatherInBag[it.mPosition] = f;
				}
				break;
			case 3 :
				Gems g = new Gems();
				g.TypeID = it.mTypeID;
				g.Pos = it.mPosition;
				// Gem type is the hundreds part and level the last two digits plus one: 130302 is
				// type 3, level 3.
				g.Type = (it.mTypeID - 130000) / 100;
				g.Level = (it.mTypeID - 130000) % 100 + 1;
				g.Num = it.mZipNum;
				if((1 & it.mItemFlags) != 0) {
					g.Bind = true;
				}
				else {
					g.Bind = false;
				}
				if(Global.mInterClient.mItemDesp2.ContainsKey(it.mTypeID))
				{
					InterMsg.InterItemDef iid = Global.mInterClient.mItemDesp2[it.mTypeID];
					string IconUrl = ToolsID2String.tran(iid.mIconID);
					string iconPath = "data/i/" + IconUrl + ".png";
					byte[] temp = Global.netload.LoadData(iconPath, 1042);
					if(temp != null)
					{
						Texture2D tex = new Texture2D(4, 4, Global.TextureFormatMode, false);
						tex = Global.byte2texture(temp);
						if(tex != null)
						{
							g.mTex = tex;
							tex = null;
						}
						temp = null;
					}
				}
				if(!AllmGemInBag.ContainsKey(it.mPosition))
				{
					AllmGemInBag.Add(it.mPosition, g);
				}
				else
				{
					AllmGemInBag[it.mPosition] = g;
				}
				break;
			case 4 :
				GemChips gc = new GemChips();
				gc.TypeID = it.mTypeID;
				gc.Pos = it.mPosition;
				gc.Num = it.mZipNum;
				if((1 & it.mItemFlags) != 0) {
					gc.Bind = true;
				}
				else {
					gc.Bind = false;
				}
				if(Global.mInterClient.mItemDesp2.ContainsKey(it.mTypeID))
				{
					InterMsg.InterItemDef iid = Global.mInterClient.mItemDesp2[it.mTypeID];
					string IconUrl = ToolsID2String.tran(iid.mIconID);
					string iconPath = "data/i/" + IconUrl + ".png";
					byte[] temp = Global.netload.LoadData(iconPath, 1042);
					if(temp != null)
					{
						Texture2D tex = new Texture2D(4, 4, Global.TextureFormatMode, false);
						tex = Global.byte2texture(temp);
						if(tex != null)
						{
							gc.mTex = tex;
							tex = null;
						}
						temp = null;
					}
				}
				if(!AllmGemChipInBag.ContainsKey(it.mPosition))
				{
					AllmGemChipInBag.Add(it.mPosition, gc);
				}
				else
				{
					AllmGemChipInBag[it.mPosition] = gc;
				}
				break;
			case 5:
				LuckyItems li = new LuckyItems();
				li.TypeID = it.mTypeID;
				li.Pos = it.mPosition;
				li.Num = it.mZipNum;
				if((1 & it.mItemFlags) != 0) {
					li.Bind = true;
				}
				else {
					li.Bind = false;
				}
				if(Global.mInterClient.mItemDesp2.ContainsKey(it.mTypeID))
				{
					InterMsg.InterItemDef iid = Global.mInterClient.mItemDesp2[it.mTypeID];
					// Charm records also keep the bonus from the definition.
					li.AddLuckPoint = iid.mLuck;
					string IconUrl = ToolsID2String.tran(iid.mIconID);
					string iconPath = "data/i/" + IconUrl + ".png";
					byte[] temp = Global.netload.LoadData(iconPath, 1042);
					if(temp != null)
					{
						Texture2D tex = new Texture2D(4, 4, Global.TextureFormatMode, false);
						tex = Global.byte2texture(temp);
						if(tex != null)
						{
							li.mTex = tex;
							tex = null;
						}
						temp = null;
					}
				}
				if(!AllmLuckInBag.ContainsKey(it.mPosition))
				{
					AllmLuckInBag.Add(it.mPosition, li);
				}
				else
				{
					AllmLuckInBag[it.mPosition] = li;
				}
				break;
		}
	}
	
	/// <summary>
	/// Sums stack sizes per type ID across bag positions for each kind: stacks of 4 and 6 of item
	/// 12003 give StoneNum[12003] = 10.
	/// </summary>
	private void CountItemNum()
	{
		foreach(int i in AllmStoneInBag.Keys)
		{
			if(!StoneNum.ContainsKey(AllmStoneInBag[i].TypeID))
			{
				StoneNum.Add(AllmStoneInBag[i].TypeID, AllmStoneInBag[i].Num);
			}
			else
			{
				StoneNum[AllmStoneInBag[i].TypeID] += AllmStoneInBag[i].Num;
			}
		}
		foreach(int i in AllmFeatherInBag.Keys)
		{
			if(!FeatherNum.ContainsKey(AllmFeatherInBag[i].TypeID))
			{
				FeatherNum.Add(AllmFeatherInBag[i].TypeID, AllmFeatherInBag[i].Num);
			}
			else
			{
				FeatherNum[AllmFeatherInBag[i].TypeID] += AllmFeatherInBag[i].Num;
			}
		}
		foreach(int i in AllmGemInBag.Keys)
		{
			if(!GemNum.ContainsKey(AllmGemInBag[i].TypeID))
			{
				GemNum.Add(AllmGemInBag[i].TypeID, AllmGemInBag[i].Num);
			}
			else
			{
				GemNum[AllmGemInBag[i].TypeID] += AllmGemInBag[i].Num;
			}
		}
		foreach(int i in AllmGemChipInBag.Keys)
		{
			if(!GemChipNum.ContainsKey(AllmGemChipInBag[i].TypeID))
			{
				GemChipNum.Add(AllmGemChipInBag[i].TypeID, AllmGemChipInBag[i].Num);
			}
			else
			{
				GemChipNum[AllmGemChipInBag[i].TypeID] += AllmGemChipInBag[i].Num;
			}
		}
		foreach(int i in AllmLuckInBag.Keys)
		{
			if(!LuckNum.ContainsKey(AllmLuckInBag[i].TypeID))
			{
				LuckNum.Add(AllmLuckInBag[i].TypeID, AllmLuckInBag[i].Num);
			}
			else
			{
				LuckNum[AllmLuckInBag[i].TypeID] += AllmLuckInBag[i].Num;
			}
		}
	}
}
