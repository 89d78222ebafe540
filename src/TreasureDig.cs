/*
 * Runs a dig panel: it reads dig costs from server messages, counts the player's dig items and
 * currency, and starts a single or ten-fold dig only when the storage has room and the player can
 * pay. Update plays the dig animation, then sends an IconTalk request chosen by DigType and
 * ChouType and shows the spinning Round, which ShowResult hides again. Replies pass through
 * GetOneData or GetTenData into ShowResult, which clears the old result and builds item cells; the
 * ten-item path adds one cell per ScaleTime through a coroutine that restarts itself. Missing item
 * definitions are requested and polled every half second, and materials are shared per icon name
 * in ItemMat.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
public class TreasureDig : MonoBehaviour 
{
	public Transform OneTran,TenTran1,TenTran2;
	public GameObject BonusPanel,GetItemPanel;
	public GameObject OneItem,TenItem,HelpPanel;
	public GameObject ItemPrefab;
	public GameObject Round;
	public UISprite Title,AnimSprite,AgainButtonFont,SelectedEffect,AnimBG,OneDigType,EquipButtonBG,GemButtonBG,ZSSprite;
	public UILabel mDig,mVcoin,NeedDig,NeedVcoin;
	public UIPanel AnimPanel;
	public AudioSource OpenBoxSound;
	public UIButtonMessage AgainButton;
	public Shader Item_Shader;
	public UIMsgReceive _UIMsgReceive;
	/// <summary>
	/// StartAnim drives the frame animation in Update and blocks digs, ItemPrev and BounsDepot
	/// while true; ChangeAlpha fades AnimPanel in.
	/// </summary>
	bool StartAnim,ChangeAlpha;
	/// <summary>
	/// Last full cost message, kept so GetData can parse it again when ChouType changes.
	/// </summary>
	string mMsg = string.Empty;
	string ItemMsg = string.Empty;
	int NeedDigNum,TenNeedVcoinNum,OneNeedVcoinNum;
	/// <summary>
	/// DigType is 1 or 10, set when a dig starts; it picks the request sent when the animation
	/// ends.
	/// </summary>
	int mDigNum,mVcoinNum,DigType;
	int SelectedState = 1;
	/// <summary>
	/// Index into ItemMsg of the next cell in the ten-item sequence.
	/// </summary>
	int StartIndex;
	/// <summary>
	/// Frame of the dig animation; frames 0 to 7 are shown and the value 8 ends the animation.
	/// </summary>
	int ShinePicState;
	/// <summary>
	/// 0 or 1, set by ChouEquip_Click and ChouGem_Click; it picks which cost fields GetData reads
	/// and which request is sent.
	/// </summary>
	int ChouType;
	float LoadingTime;
	/// <summary>
	/// Length of each cell's shrink tween and the delay between cells in a ten-item result.
	/// </summary>
	float ScaleTime = 0.35f;
	float sTime,mTime;
	/// <summary>
	/// One Material per icon name, so cells with the same icon share it; cleared on each new result
	/// and on leaving the result panel.
	/// </summary>
	Dictionary<string,Material> ItemMat = new Dictionary<string, Material>();
	/// <summary>
	/// Cells whose item definition was found; only these are searched by Update_Icon.
	/// </summary>
	List<SevenDayItem> Items = new List<SevenDayItem>();
	List<GameObject> TweenObjs = new List<GameObject>();
	/// <summary>
	/// True while a result is being built or shown; CreatSingeItem stops once it is false.
	/// </summary>
	bool GetItem;
	// Use this for initialization
	void Start () 
	{
		// Stretches AnimBG past the anchors by 100 units in total, e.g. anchors at x -640 and 640
		// give a width of 1380.
		AnimBG.width = (int)(_UIMsgReceive.rightAnchor.transform.localPosition.x - _UIMsgReceive.leftAnchor.transform.localPosition.x + 100);
		AnimBG.height = (int)(_UIMsgReceive.TopAnchor.transform.localPosition.y - _UIMsgReceive.DownAnchor.transform.localPosition.y + 100);
	}
	void Update()
	{
		//选中效果
		if(SelectedEffect.atlas != null)
		{
			// Animates only after ShowResult has set the atlas; the sprite cycles through 0001 to
			// 0004, one step per SelectedEffectTime seconds.
			mTime += Time.deltaTime;
			if(mTime >= _UIMsgReceive.SelectedEffectTime)
			{
				mTime = 0;
				SelectedState ++;
				if(SelectedState > 4)
				{
					SelectedState = 1;
				}
			SelectedEffect.spriteName = "000" + SelectedState;
			}
		}
		//动画
		if(StartAnim)
		{
			// One step every 0.15 s: eight steps show frames 0 to 7 and the ninth ends the
			// animation, so it lasts about 1.35 s.
			sTime += Time.deltaTime;
			if(sTime >= 0.15f)
			{
				sTime = 0;
				if(ShinePicState > 7)
				{
					StartAnim = false;
					// Resets alpha and frame so the next dig starts from frame 0 and fades in
					// again, then sends the request. Round is shown even if the DigType and
					// ChouType pair matches no case.
					AnimPanel.gameObject.SetActive(false);
					AnimPanel.alpha = 0;
					ShinePicState = 0;
					AnimSprite.spriteName = "0";
					switch(DigType)
					{
					case 1:
						switch(ChouType)
						{
						case 0:
							Global.mInterClient.IconTalk("TreasureDig","","dig1equip");
						break;
						case 1:
							Global.mInterClient.IconTalk("TreasureDig","","dig1gem");
						break;
						}
						break;
					case 10:
						switch(ChouType)
						{
						case 0:
							Global.mInterClient.IconTalk("TreasureDig","","digyuanbao10equip");
						break;
						case 1:
							Global.mInterClient.IconTalk("TreasureDig","","digyuanbao10gem");
						break;
						}
						break;
					}
					Round.SetActive(true);
				}else
				{
					AnimSprite.spriteName = "" + ShinePicState;
					ShinePicState ++;
				}
			}
		}
		//动画背景渐变
		if(ChangeAlpha)
		{
			if(AnimPanel.alpha < 1)
			{
				// Alpha rises by 2 per second, so the fade takes about half a second before it is
				// clamped to 1.
				AnimPanel.alpha += Time.deltaTime * 2;
			}else
			{
				AnimPanel.alpha = 1;
				ChangeAlpha =false;
			}
		}
		LoadingTime += Time.deltaTime;
		// The timer resets every tick, so Round turns at most -8 degrees about z per frame, e.g.
		// 480 degrees per second at 60 fps.
		if(LoadingTime >= 0.01f)
		{
			LoadingTime = 0;
			Round.transform.Rotate (new Vector3(0,0,-8));	
		}
	}
	/// <summary>
	/// Drops anything after '?' and reads underscore-separated fields: ChouType 0 reads fields 0, 1
	/// and 2 and needs at least 3; ChouType 1 reads fields 0, 3 and 4 and needs at least 5. For
	/// example "5_100_20_90_18" with ChouType 1 gives NeedDigNum 5, ten cost 90 and single cost 18.
	/// Shorter messages leave the costs as they were, and a field that fails to parse becomes 0.
	/// </summary>
	public void GetData(string msg)
	{
		mMsg = msg;
		msg = msg.Split('?')[0];
		if(msg.Contains("_"))
		{
			switch(ChouType)
			{
			case 0:
				if(msg.Split('_').Length > 2)
				{
					int.TryParse(msg.Split('_')[0],out NeedDigNum);
					int.TryParse(msg.Split('_')[1],out TenNeedVcoinNum);
					int.TryParse(msg.Split('_')[2],out OneNeedVcoinNum);
					GetmData();
				}
			break;
			case 1:
				if(msg.Split('_').Length > 4)
				{
					int.TryParse(msg.Split('_')[0],out NeedDigNum);
					int.TryParse(msg.Split('_')[3],out TenNeedVcoinNum);
					int.TryParse(msg.Split('_')[4],out OneNeedVcoinNum);
					GetmData();
				}
			break;
			}
		}
	}
	public void GetOneData(string msg)
	{
		// Keeps only the first entry, in the idxcount form that CreatOneItem splits on 'x'.
		msg = msg.Split('?')[0].Split('_')[0];
		GetmData();
		ShowResult(msg,1);
	}
	public void GetTenData(string msg)
	{
		msg = msg.Split('?')[0];
		GetmData();
		ShowResult(msg,10);
	}
	public void ChouEquip_Click()
	{
		// Switching type parses the stored message again so the costs shown follow the new type;
		// the panel returns to BonusPanel even if the type is unchanged.
		if(ChouType != 0)
		{
			ChouType = 0;
			EquipButtonBG.spriteName = "biapqian_a";
			GemButtonBG.spriteName = "biapqian_b";
			ZSSprite.spriteName = "bcjinse";
			EquipButtonBG.MakePixelPerfect();
			GemButtonBG.MakePixelPerfect();
			ZSSprite.MakePixelPerfect();
			GetData(mMsg);
		}
		BackToBonusPanel();
	}
	public void ChouGem_Click()
	{
		if(ChouType != 1)
		{
			ChouType = 1;
			EquipButtonBG.spriteName = "biapqian_b";
			GemButtonBG.spriteName = "biapqian_a";
			ZSSprite.spriteName = "bcsiji";
			EquipButtonBG.MakePixelPerfect();
			GemButtonBG.MakePixelPerfect();
			ZSSprite.MakePixelPerfect();
			GetData(mMsg);
		}
		BackToBonusPanel();
	}
	void ShowResult(string msg,int type)
	{
		// Resets the view before building: hides the panels, empties the material cache and Items,
		// stops definition polling and cancels any pending again-button; GetItem lets the cell
		// sequence run.
		Title.spriteName = "huodewupin";
		Title.MakePixelPerfect();
		SelectedEffect.atlas = _UIMsgReceive.SelectedEffect;
		SelectedEffect.transform.parent = GetItemPanel.transform;
		SelectedEffect.gameObject.SetActive(false);
		BonusPanel.SetActive(false);
		GetItemPanel.SetActive(false);
		OneItem.SetActive(false);
		TenItem.SetActive(false);
		AgainButton.gameObject.SetActive(false);
		ItemMat.Clear();
		Items.Clear();
		StopCoroutine("UpdataInterDef");
		GetItem = true;
		CancelInvoke("ShowAgainButton");
		switch(type)
		{
		case 1:
			// Removes the previous result's cells before the new one is added.
			foreach(Transform tran in OneTran)
			{
				Destroy(tran.gameObject);
			}
			OneItem.SetActive(true);
			TenItem.SetActive(false);
			GetItemPanel.SetActive(true);
			AgainButton.functionName = "One_Treasure";
			AgainButtonFont.spriteName = "zaixunyici";
			AgainButtonFont.MakePixelPerfect();
			// The again-button appears once the single cell's tween has finished.
			Invoke("ShowAgainButton",ScaleTime);
			CreatOneItem(msg,type,0);
		break;
		case 10:
			foreach(Transform tran in TenTran1)
			{
				Destroy(tran.gameObject);
			}
			foreach(Transform tran in TenTran2)
			{
				Destroy(tran.gameObject);
			}
			OneItem.SetActive(false);
			TenItem.SetActive(true);
			GetItemPanel.SetActive(true);
			AgainButton.functionName = "Ten_Treasure";
			AgainButtonFont.spriteName = "zaixun10ci";
			AgainButtonFont.MakePixelPerfect();
			// The delay grows with the number of entries, e.g. 10 parts give 3.5 s; CreatSingeItem
			// builds a cell for each split part except the last.
			Invoke("ShowAgainButton",ScaleTime * msg.Split('_').Length);
			CreatTenItem(msg);
		break;
		default:
		break;
		}
		if(Round.activeSelf == true)
		{
			// Hiding Round lets One_Treasure and Ten_Treasure accept the next dig.
			Round.SetActive(false);
		}
	}
    void ShowAgainButton()
	{
		AgainButton.gameObject.SetActive(true);
	}
	/// <summary>
	/// Empty messages create nothing. Each cell starts at scale 5 and shrinks to 1 over ScaleTime,
	/// with its collider off until EnableBoxCollider runs on completion, so it cannot be clicked
	/// mid-tween.
	/// </summary>
	void CreatOneItem(string msg,int type,int index)
	{
		if(string.IsNullOrEmpty(msg))
		{
			return ;
		}
		GameObject Obj = (GameObject)Instantiate(ItemPrefab);
		// Depth 12 plus index draws later cells above earlier ones.
		Obj.GetComponent<UIPanel>().depth = 12 + index;
		Obj.GetComponent<BoxCollider>().enabled = false;
		TweenObjs.Add(Obj);
		switch(type)
		{
		case 1:
			Obj.transform.parent = OneTran;
			Obj.transform.localPosition = Vector3.zero;
		break;
		case 10:
				// Indexes 0 to 4 go in the first row at x -320, -160, 0, 160, 320, and 5 to 9 in
				// the second at the same x; index 7, for example, gives x 0 in TenTran2.
				if(index < 5)
				{
					Obj.transform.parent = TenTran1;
					Obj.transform.localPosition = new Vector3(160 * index - 320,0,0);
				}else
				{
					Obj.transform.parent = TenTran2;
					Obj.transform.localPosition = new Vector3(160 * (index-5) - 320,0,0);
				}
		break;
		}
		Obj.transform.localScale = new Vector3(5,5,1);
		Obj.GetComponent<AudioSource>().enabled = true;
		iTween.ScaleTo(Obj,iTween.Hash("scale",Vector3.one,"time",ScaleTime,"easeType",iTween.EaseType.linear,"islocal",true,"oncomplete","EnableBoxCollider","oncompleteparams",Obj,"oncompletetarget",this.gameObject));
		SevenDayItem tmpItem = Obj.GetComponent<SevenDayItem>();
		tmpItem.init(this.gameObject);
		//奖品id
		Obj.name = msg.Split('x')[0];
		//奖品数量
		tmpItem.Num.fontSize = 24;
		tmpItem.Num.pivot = UIWidget.Pivot.BottomRight;
		tmpItem.Num.transform.localPosition = new Vector3(40,-44,0);
		tmpItem.Num.text = msg.Split('x')[1];
		//奖品icon
		bool isFound = false;
		// The same lock is taken in Update_Icon and RefreshItemDef while they read the
		// definitions.
		lock(Global.mInterClient.mItemDesp2) 
		{	
			int id = -1;
			// If parsing fails, TryParse sets id to 0, not -1.
			int.TryParse(msg.Split('x')[0],out id);
			if (Global.mInterClient.mItemDesp2.ContainsKey(id)) 
			{
				isFound = true;
				tmpItem.Pos = id;
				Items.Add(tmpItem);
				Texture2D texture = new Texture2D(4, 4, Global.TextureFormatMode, false);
				byte[] texData;
				string iconName = ToolsID2String.tran(Global.mInterClient.mItemDesp2[id].mIconID);
				//物品标准
				tmpItem.ItemEffect.atlas = _UIMsgReceive.Res_ItemEffect;
				tmpItem.OpenEffect = true;
				tmpItem.StartLoading = true;
				// The int form of Range excludes the upper bound, so this yields 0 to 3.
				tmpItem.mEffectID = UnityEngine.Random.Range(0,4);
				// Qualities 1 to 5 get a colour only when the matching DisplayMap flag is set and
				// an empty colour otherwise; any other quality turns the effect off.
				switch(Global.mInterClient.mItemDesp2[id].mQuality)
				{
				case 1://蓝色
					if(DisplayMap.mBlueEffectFlag == true)
					{
						tmpItem.EffectColor = "Blue";
					}else
					{
						tmpItem.EffectColor = "";
					}
				break;
				case 2://紫色
					if(DisplayMap.mPurpleEffectFlag == true)
					{
						tmpItem.EffectColor = "Purple";
					}else
					{
						tmpItem.EffectColor = "";
					}
				break;
				case 3://金色
					if(DisplayMap.mGoldenEffectFlag == true)
					{
						tmpItem.EffectColor = "Yellow";
					}else
					{
						tmpItem.EffectColor = "";
					}
				break;
				case 4://橙色
					if(DisplayMap.mOrangeEffectFlag == true)
					{
						tmpItem.EffectColor = "Orange";
					}else
					{
						tmpItem.EffectColor = "";
					}
				break;
				case 5://红色
					if(DisplayMap.mRedEffectFlag == true)
					{
						tmpItem.EffectColor = "Red";
					}else
					{
						tmpItem.EffectColor = "";
					}
				break;
				default:
					tmpItem.OpenEffect = false;
				break;
				}
				//icon
				string uri;
				uri = "data/i/" + iconName + ".png";
				
				texData = Global.netload.LoadData(uri,1045);
				// With no bytes the icon stays unset; a later Update_Icon call with this uri can
				// fill it in.
				if(texData != null)
				{
					texture = Global.byte2texture(texData);
					if(texture != null)
					{
						// On a cache hit the shared material is used and the texture just decoded
						// is dropped.
						if(ItemMat.ContainsKey(iconName))
						{
							tmpItem.ItemTex.material = ItemMat[iconName];
						}else
						{
							Material tmpMat = new Material(Item_Shader);
							tmpMat.mainTexture = texture;
							tmpItem.ItemTex.material = tmpMat;
							ItemMat[iconName] = tmpMat;
						}
						texture = null;
					}
					texData = null;
				}
			}
			// The cell is added to Items only after RefreshItemDef finds its definition.
			if (!isFound) 
			{
				//取物品互动信息
				Global.mInterClient.GetItemDesp(id,"");
				//间隔更新
				Dictionary<string,object> args = new Dictionary<string,object>();
				args.Add("typeid",id);
				args.Add("mItem",tmpItem);
				StartCoroutine("UpdataInterDef",args);
			}
		}	
	}
	void EnableBoxCollider(GameObject go)
	{
		go.GetComponent<BoxCollider>().enabled = true;
	}
	void CreatTenItem(string msg)
	{
		StartIndex = 0;
		ItemMsg = msg;
		// The first cell appears at once; each later one waits ScaleTime.
		StartCoroutine(CreatSingeItem(ItemMsg.Split('_')[StartIndex]));
	}
	IEnumerator CreatSingeItem(string msg)
	{
		if(StartIndex == 0)
		{
			yield return new WaitForSeconds(0);
		}else
		{
			yield return new WaitForSeconds(ScaleTime);
		}
		if(GetItem == false)
		{
			yield break;
		}
		// Builds one cell, then starts the next run; the chain stops at Length-1 or when GetItem
		// turns false.
		if(StartIndex < ItemMsg.Split('_').Length-1)
		{
			CreatOneItem(msg,10,StartIndex);
			StartIndex ++;
			StartCoroutine(CreatSingeItem(ItemMsg.Split('_')[StartIndex]));
		}
	}
	public void One_Treasure()
	{
		// Checked in order: no pending reply, at least one free storage slot, no running
		// animation, then enough dig items or enough currency for one dig. The request itself is
		// sent by Update when the animation ends.
		if(Round.activeSelf)
		{
			Global.Alert("服务器繁忙，请稍后再尝试");
			return;
		}
		Close_Help();
		if(CheckNullPos() < 1)
		{
			Global.Alert("宝藏仓库空间不足，请整理后再尝试");
			return;
		}
		if(StartAnim)
		{
			Global.Alert("寻宝中，请稍后");
			return;
		}
		if(mDigNum >= NeedDigNum || mVcoinNum >= OneNeedVcoinNum)
		{
			DigType = 1;
			AnimPanel.gameObject.SetActive(true);
			ChangeAlpha = true;
			StartAnim = true;
			if(OpenBoxSound.isPlaying)
			{
				// Stopping first makes the sound replay from its start.
				OpenBoxSound.Stop();
			}
			if(OpenBoxSound.enabled == true)
			{
				OpenBoxSound.Play();
			}
			SelectedEffect.transform.parent = GetItemPanel.transform;
			
		}else
		{		
			Global.Alert("元宝不足，以后再来吧");
			return;
		}
	}
	public void Ten_Treasure()
	{
		if(Round.activeSelf)
		{
			Global.Alert("服务器繁忙，请稍后再尝试");
			return;
		}
		Close_Help();
		// A ten-fold dig needs ten free slots and is paid only in currency.
		if(CheckNullPos() < 10)
		{
			Global.Alert("宝藏仓库空间不足，请整理后再尝试");
			return;
		}
		if(StartAnim)
		{
			Global.Alert("寻宝中，请稍后");
			return;
		}
		if( mVcoinNum >= TenNeedVcoinNum)
		{
			DigType = 10;
			AnimPanel.gameObject.SetActive(true);
			ChangeAlpha = true;
			StartAnim = true;
			if(OpenBoxSound.isPlaying)
			{
				OpenBoxSound.Stop();
			}
			if(OpenBoxSound.enabled == true)
			{
				OpenBoxSound.Play();
			}
			SelectedEffect.transform.parent = GetItemPanel.transform;
		}else
		{
			Global.Alert("元宝不足，以后再来吧");
			return;
		}
	}
	public void ItemPrev()
	{
		Close_Help();
		if(StartAnim)
		{
			Global.Alert("寻宝中，请稍后");
			return;
		}
		Global.mUIReceive.SendMessage("uiToui", new InterSource.Msgparam(){msgType = 1030});
	}
	public void BounsDepot()
	{
		Close_Help();
		if(StartAnim)
		{
			Global.Alert("寻宝中，请稍后");
			return;
		}
		Global.mUIReceive.SendMessage("uiToui", new InterSource.Msgparam(){msgType = 4163});
	}
	public void BackToBonusPanel()
	{
		Title.spriteName = "xunlongduobao";
		Title.MakePixelPerfect();
		GetItem = false;
		GetItemPanel.SetActive(false);
		BonusPanel.SetActive(true);
		ItemMat.Clear();
		Items.Clear();
		StopCoroutine("UpdataInterDef");
		//清空奖品管理数组里面的信息
		for(int i=0;i<TweenObjs.Count;i++)
		{
			if(TweenObjs[i] != null)
			{
				// The tween is stopped before its object is destroyed; entries already destroyed
				// compare equal to null and are skipped.
				iTween.Stop(TweenObjs[i]);
				Destroy(TweenObjs[i]);
			}
		}
	}
	public void Help_Click()
	{
		if(HelpPanel.activeSelf == true)
		{
			HelpPanel.SetActive(false);
		}else
		{
			HelpPanel.SetActive(true);
		}
	}
	public void Close_Help()
	{
		HelpPanel.SetActive(false);
	}
	public void ButtonSound()
	{
		Global.OpenCloseSound();
	}
	void Item_Click(GameObject obj)
	{
		SevenDayItem item = obj.GetComponent<SevenDayItem>();
		// Opens the tip for the cell's item id and moves the selection frame onto the cell,
		// copying its parent, scale and position.
		_UIMsgReceive.itemTipPanel.Init(null, item.Pos, "", true, true, -1);
		_UIMsgReceive.itemTipPanel.mTargetTip = SelectedEffect.gameObject;
		
		//将物品选中效果转接到选中物品上
		SelectedEffect.gameObject.transform.parent = obj.transform.parent;
		SelectedEffect.gameObject.transform.localScale = new Vector3(obj.transform.localScale.x,obj.transform.localScale.y,obj.transform.localScale.z);
		SelectedEffect.gameObject.transform.localPosition = new Vector3(obj.transform.localPosition.x,obj.transform.localPosition.y,obj.transform.localPosition.z);
		//使选中框显示
		SelectedEffect.gameObject.SetActive(true);
	}
	void GetmData()
	{
		//重新获取钻石和金币
		mDigNum = 0;
		mVcoinNum = 0;
		lock(Global.mInterClient.mMainCharacter.mItems)
		{
			// Sums mZipNum over items of type 19073 in keys 0 to 49.
			for(int key = 0;key < 50;key ++)
			{
				if(Global.mInterClient.mMainCharacter.mItems.ContainsKey(key))
				{
					InterMsg.InterItem item = (InterMsg.InterItem)Global.mInterClient.mMainCharacter.mItems[key];
					if(item.mTypeID == 19073)
					{
						mDigNum += item.mZipNum;
					}
				}
			}
		}
		mVcoinNum = Global.mInterClient.mMainCharacter.mVCoin;
		mDig.text = mDigNum + "";
		mVcoin.text = mVcoinNum+"";
		// Matches One_Treasure's either-or check: with enough dig items the single cost shows
		// NeedDigNum, otherwise the currency cost.
		if(mDigNum >= NeedDigNum)
		{
			NeedDig.text = NeedDigNum + "";
			OneDigType.spriteName = "chanzi";
		}else
		{
			NeedDig.text = OneNeedVcoinNum + "";
			OneDigType.spriteName = "yuanbao";
		}
		OneDigType.MakePixelPerfect();
		NeedVcoin.text = TenNeedVcoinNum+"";
	}
	public void Update_Icon(string url)
    {	
		
		byte[] texData;
		string mIconFull = "";
		Texture2D texture = new Texture2D(4,4,Global.TextureFormatMode,false);
		lock(Global.mInterClient.mItemDesp2)
		{	
			// Indexes mItemDesp2 directly because Items holds only cells whose definition was
			// found; only cells whose icon uri equals url are updated.
			for (int i = Items.Count - 1; i >= 0; i--)
			{
				InterMsg.InterItemDef item = Global.mInterClient.mItemDesp2[Items[i].Pos];
				mIconFull = ToolsID2String.tran(item.mIconID);
				string uri;
				uri = "data/i/" + mIconFull + ".png";
				if(url == uri)
				{
					texData = Global.netload.LoadData(uri,1045);
					if(texData != null)
					{
						texture = Global.byte2texture(texData);
						if(texture != null)
						{
							if(ItemMat.ContainsKey(mIconFull))
							{
								Items[i].ItemTex.material = ItemMat[mIconFull];
							}else
							{
								Material tmpMat = new Material(Item_Shader);
								tmpMat.mainTexture = texture;
								Items[i].ItemTex.material = tmpMat;
								ItemMat[mIconFull] = tmpMat;
							}
							texture = null;
						}
						texData = null;
					}
				}
			}
		}
	}
	IEnumerator UpdataInterDef(System.Object param) 
	 {
		// RefreshItemDef starts this again while the definition is still missing, so polling goes
		// on every 0.5 s until it is found or ShowResult or BackToBonusPanel stops it.
		yield return new WaitForSeconds(0.5f);
		RefreshItemDef(param);
	 }
	//物品定义表
	void RefreshItemDef(System.Object param) 
	{
		Dictionary<string,object> args = (Dictionary<string,object>)param;
		int typeid = (int)args["typeid"];
		SevenDayItem go = (SevenDayItem)args["mItem"];
		bool isFound = false;
		lock(Global.mInterClient.mItemDesp2) 
		{	
			if (Global.mInterClient.mItemDesp2.ContainsKey(typeid)) 
			{
				isFound = true;
				go.Pos = typeid;
				Items.Add(go);
				Texture2D texture = new Texture2D(4, 4, Global.TextureFormatMode, false);
				byte[] texData;
				string iconName = ToolsID2String.tran(Global.mInterClient.mItemDesp2[typeid].mIconID);
				//物品标准
				go.ItemEffect.atlas = _UIMsgReceive.Res_ItemEffect;
				go.OpenEffect = true;
				go.StartLoading = true;
				go.mEffectID = UnityEngine.Random.Range(0,4);
				switch(Global.mInterClient.mItemDesp2[typeid].mQuality)
				{
				case 1://蓝色
					if(DisplayMap.mBlueEffectFlag == true)
					{
						go.EffectColor = "Blue";
					}else
					{
						go.EffectColor = "";
					}
				break;
				case 2://紫色
					if(DisplayMap.mPurpleEffectFlag == true)
					{
						go.EffectColor = "Purple";
					}else
					{
						go.EffectColor = "";
					}
				break;
				case 3://金色
					if(DisplayMap.mGoldenEffectFlag == true)
					{
						go.EffectColor = "Yellow";
					}else
					{
						go.EffectColor = "";
					}
				break;
				case 4://橙色
					if(DisplayMap.mOrangeEffectFlag == true)
					{
						go.EffectColor = "Orange";
					}else
					{
						go.EffectColor = "";
					}
				break;
				case 5://红色
					if(DisplayMap.mRedEffectFlag == true)
					{
						go.EffectColor = "Red";
					}else
					{
						go.EffectColor = "";
					}
				break;
				default:
					go.OpenEffect = false;
				break;
				}
				//icon
				string uri;
				uri = "data/i/" + iconName + ".png";
				texData = Global.netload.LoadData(uri,1045);
				if(texData != null)
				{
					texture = Global.byte2texture(texData);
					if(texture != null)
					{
						if(ItemMat.ContainsKey(iconName))
						{
							go.ItemTex.material = ItemMat[iconName];
						}else
						{
							Material tmpMat = new Material(Item_Shader);
							tmpMat.mainTexture = texture;
							go.ItemTex.material = tmpMat;
							ItemMat[iconName] = tmpMat;
						}
						texture = null;
					}
					texData = null;
				}
			}
			if (!isFound) 
			{
				//间隔更新
				Dictionary<string,object> newArgs = new Dictionary<string,object>();
				newArgs.Add("typeid",typeid);
				newArgs.Add("mItem",go);
				StartCoroutine("UpdataInterDef",newArgs);
			}
		}	
	}
	//检测背包
	int CheckNullPos()
	{
		// Storage is keys 2000 to 2099, 100 slots; e.g. 97 used leaves 3, enough for a single dig
		// but not for ten.
		int usedCount = 0;
		lock(Global.mInterClient.mMainCharacter.mItems)
		{
			for(int i = 2000;i < 2100;i ++)
			{
				if(Global.mInterClient.mMainCharacter.mItems.ContainsKey(i))
				{
					usedCount ++;
				}
			}
		}
		return 100 - usedCount;
	}
}
