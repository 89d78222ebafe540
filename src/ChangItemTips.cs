/*
 * Shows a suggested item to equip, with a countdown that equips it automatically. AddChangItemTip
 * builds the item slot, finds the bag item by type and position, and fills name, combat value,
 * quality color and icon from mItemDesp2. If the description is not cached, it requests it and
 * retries every 0.5 seconds through UpdataInterDef and RefreshItemDef. FixedUpdate animates the
 * selection frame and runs the countdown, which ends in ChangeItem_Click. CloseChange posts a
 * close message and clears the shared ChatMessage state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChangItemTips : MonoBehaviour
{
	public UISprite XuanZhong;
	
	public UILabel ZHANDOULI,NAME,TIME;
	
	public Shader Item_Shader;
	/// <summary>
	/// Holds one material per icon ID string, shared by every icon-loading path. A second texture
	/// for the same icon is destroyed and the cached material reused.
	/// </summary>
	private Dictionary<string,Material> ItemMat=new Dictionary<string, Material>();
	
	public GameObject ItemPrefab;
	
	/// <summary>
	/// Frame index 1 to 4, giving selection sprite names "0001" to "0004".
	/// </summary>
	private int ShinePicState = 1;
	
	public List<UISprite> mItemSprite=new List<UISprite>();
	
	public UIMsgReceive _UIMsgReceive;
	
	private InterMsg.InterItem It;
	
	public int position;
	public int typeID;
	
	private bool StartCountTime = false;
	
	private SevenDayItem ShownItem;
	
	/// <summary>
	/// cTime times countdown ticks; mTime times selection-frame steps of 0.2 seconds.
	/// </summary>
	private float cTime,mTime;
	private int TimeCount;
	
	void Start()
	{
		foreach (UISprite item in mItemSprite) {
			if(item!=null)
			{
				item.atlas=Global.ItemAtlas;
			}
		}
		// Stays true until CloseChange clears it.
		ChatMessage.isChangItem=true;
	}
	
	void FixedUpdate()
	{
		mTime+=Time.unscaledDeltaTime;
		if(mTime>=0.2f)
		{
			mTime = 0;
			ShinePicState++;
			if(ShinePicState>4){ShinePicState = 1;}
			
			if(XuanZhong!=null)
			{
				XuanZhong.spriteName="000"+ShinePicState;
			}
		}
		
		
		if(StartCountTime)
		{
			cTime+=Time.unscaledDeltaTime;
			// One tick per second: ticks 1 to 5 show 4 down to 0. Tick 6, about six seconds after
			// start, clears the text, resets the count and equips.
			if(TimeCount<6&&cTime>=1)
			{
				
				cTime=0;
				TimeCount++;
				switch (TimeCount) {
				case 1:
					TIME.text="[00ff00]4[-] 秒后自动装备";
					break;
				case 2:
					TIME.text="[00ff00]3[-] 秒后自动装备";
					break;
				case 3:
					TIME.text="[00ff00]2[-] 秒后自动装备";
					break;
				case 4:
					TIME.text="[00ff00]1[-] 秒后自动装备";
					break;
				case 5:
					TIME.text="[00ff00]0[-] 秒后自动装备";
					break;
				case 6:
					TIME.text=string.Empty;
					TimeCount = 0;
					StartCountTime = false;
					ChangeItem_Click();
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// msg must be an InterSource.Msgparam whose param boxes the bag position and whose
	/// msgDirection holds the item type ID. It stays null when no bag item matches both; Item_Click
	/// checks for this.
	/// </summary>
	public void AddChangItemTip(object msg)
	{
		GameObject item= GameObject.Instantiate(ItemPrefab);
		item.transform.parent=gameObject.transform;
		item.transform.localScale=Vector3.one;
		item.transform.localPosition=new Vector3(-185,0,-1);
		SevenDayItem Item = item.GetComponent<SevenDayItem>();
		Item.init(gameObject);
		position = (int)((InterSource.Msgparam)msg).param;
		typeID = ((InterSource.Msgparam)msg).msgDirection;
		lock(Global.mInterClient.mMainCharacter.mItems) {
			foreach(object entry in Global.mInterClient.mMainCharacter.mItems.Values)
			{
				InterMsg.InterItem itemInfo = entry as InterMsg.InterItem;
				if(itemInfo.mTypeID == typeID && itemInfo.mPosition == position)
				{
					It = itemInfo;
					break;
				}
			}
		}
		// The countdown starts whether or not the description is available.
		StartCountTime = true;
		bool isItemDesp = false;
		lock (Global.mInterClient.mItemDesp2) {
			if(Global.mInterClient.mItemDesp2.ContainsKey(typeID))
			{
				isItemDesp = true;
				Item.Pos = typeID;
				ShownItem=Item;
				//加载物品图片
				Texture2D mark = null;
				NAME.text = Global.mInterClient.mItemDesp2[typeID].mName;
				ZHANDOULI.text = "+" + Global.mInterClient.mItemDesp2[typeID].mComatEffectiveness;
				string itemId = ToolsID2String.tran(Global.mInterClient.mItemDesp2[typeID].mIconID);
				
				Item.ItemEffect.atlas = _UIMsgReceive.Res_ItemEffect;
				Item.OpenEffect = true;
				Item.StartLoading=true;
				Item.mEffectID=Random.Range(0,4);
				// Qualities 1 to 5 each set a name color and an effect color name when that
				// quality's DisplayMap flag is on. Any other value turns the effect off and makes
				// the name white.
				switch(Global.mInterClient.mItemDesp2[typeID].mQuality)
				{
				case 1:
					//传奇 蓝色
					if(DisplayMap.mBlueEffectFlag)
					{
						Item.EffectColor = "Blue";
					}else{Item.EffectColor=string.Empty;}
					NAME.color=new Color(0/255.0f,177/255.0f,255/255.0f);
					break;
				case 2:
					//神话 紫色
					if(DisplayMap.mPurpleEffectFlag)
					{
						Item.EffectColor = "Purple";
					}else{Item.EffectColor=string.Empty;}
					NAME.color=new Color(192/255.0f,0/255.0f,255/255.0f);
					break;
				case 3:
					//远古 金色
					if(DisplayMap.mGoldenEffectFlag)
					{
						Item.EffectColor = "Yellow";
					}else{Item.EffectColor=string.Empty;}
					NAME.color=new Color(255/255.0f,250/255.0f,0/255.0f);
					break;
				case 4:
					//上古 橙色
					if(DisplayMap.mOrangeEffectFlag)
					{
						Item.EffectColor = "Orange";
					}else{Item.EffectColor=string.Empty;}
					NAME.color=new Color(255/255.0f,132/255.0f,0/255.0f);
					break;
				case 5:
					//太古 红色
					if(DisplayMap.mRedEffectFlag)
					{
						Item.EffectColor = "Red";
					}else{Item.EffectColor=string.Empty;}
					NAME.color=new Color(255/255.0f,0/255.0f,0/255.0f);
					break;
				default:
					Item.OpenEffect=false;
					NAME.color=new Color(255/255.0f,255/255.0f,255/255.0f);
					break;
				}
				
				string itemurl = "data/i/"+itemId+ ".png";
				byte[] mArray=Global.netload.LoadData(itemurl,1032);
				if(mArray!=null)
				{
					mark = Global.byte2texture(mArray);
					if(mark!=null)
					{
						// A material is created only for the first texture of an icon ID, and the
						// material then uses that texture.
						if(ItemMat.ContainsKey(itemId))
						{
							Item.ItemTex.material =ItemMat[itemId];
							Destroy(mark);
						}
						else
						{
							Material mItemtexturemat=new Material(Item_Shader);
							mItemtexturemat.mainTexture=mark;
							Item.ItemTex.material=mItemtexturemat;
							ItemMat[itemId]=mItemtexturemat;
						}
						mark=null;
					}
					mArray=null;
				}
			}
			// The description is requested, and the coroutine polls for it every 0.5 seconds.
			if(!isItemDesp)
			{
				Global.mInterClient.GetItemDesp(typeID, string.Empty);
				
				Dictionary<string,object> item_Param=new Dictionary<string, object>();
				item_Param.Add("typeid", typeID);
				item_Param.Add("mItem", Item);
				StartCoroutine("UpdataInterDef",item_Param);
			}		
		}
	}
	
	public void Update_RoleIcon(string url)
	{
		byte[] mArray;
		Texture2D mark = null;
		string itemId;
		lock (Global.mInterClient.mItemDesp2) {
			// Reads the description for ShownItem.Pos, so it works only after a lookup has set
			// ShownItem. The icon is applied only when url matches this item's path.
			InterMsg.InterItemDef Itemdefs=Global.mInterClient.mItemDesp2[ShownItem.Pos];
			itemId = ToolsID2String.tran(Itemdefs.mIconID);
			string itemurl = "data/i/"+itemId+".png";
			if(url==itemurl)
			{
				mArray=Global.netload.LoadData(itemurl,1032);
				if(mArray!=null)
				{
					mark = Global.byte2texture(mArray);
					if(mark!=null)
					{
						if(ItemMat.ContainsKey(itemId))
						{
							ShownItem.ItemTex.material =ItemMat[itemId];
							Destroy(mark);
						}
						else
						{
							Material mItemtexturemat=new Material(Item_Shader);
							mItemtexturemat.mainTexture=mark;
							ShownItem.ItemTex.material=mItemtexturemat;
							ItemMat[itemId]=mItemtexturemat;
						}
						mark=null;
					}
					mArray=null;
				}
			}
		}
	}
	
	IEnumerator UpdataInterDef(object param)
    {
		// Waits 0.5 seconds before the next check of the description cache.
		yield return new WaitForSeconds(0.5f);
		RefreshItemDef(param);
    }
	
	/// <summary>
	/// Same display path as AddChangItemTip for the slot passed in the dictionary. If the
	/// description is still missing, it restarts UpdataInterDef, so polling continues until the
	/// description arrives.
	/// </summary>
	private void RefreshItemDef(object tmp)
	{
		Dictionary<string,object> param=(Dictionary<string,object>)tmp;
		int typeid=(int)param["typeid"];
		SevenDayItem item=(SevenDayItem)param["mItem"];
		bool isItemDesp = false;
		lock(Global.mInterClient.mItemDesp2) {
			//物品tips
			if(Global.mInterClient.mItemDesp2.ContainsKey(typeid))
			{
				isItemDesp = true;
				item.Pos = typeid;
				ShownItem=item;
				//加载物品图片
				Texture2D mark = null;
				NAME.text = Global.mInterClient.mItemDesp2[typeid].mName;
				ZHANDOULI.text = "+" + Global.mInterClient.mItemDesp2[typeid].mComatEffectiveness;
				string itemId = ToolsID2String.tran(Global.mInterClient.mItemDesp2[typeid].mIconID);
				
				item.ItemEffect.atlas = _UIMsgReceive.Res_ItemEffect;
				item.OpenEffect = true;
				item.StartLoading=true;
				item.mEffectID=Random.Range(0,4);
				switch(Global.mInterClient.mItemDesp2[typeid].mQuality)
				{
				case 1:
					//传奇 蓝色
					if(DisplayMap.mBlueEffectFlag)
					{
						item.EffectColor = "Blue";
					}else{item.EffectColor=string.Empty;}
					NAME.color=new Color(0/255.0f,177/255.0f,255/255.0f);
					break;
				case 2:
					//神话 紫色
					if(DisplayMap.mPurpleEffectFlag)
					{
						item.EffectColor = "Purple";
					}else{item.EffectColor=string.Empty;}
					NAME.color=new Color(192/255.0f,0/255.0f,255/255.0f);
					break;
				case 3:
					//远古 金色
					if(DisplayMap.mGoldenEffectFlag)
					{
						item.EffectColor = "Yellow";
					}else{item.EffectColor=string.Empty;}
					NAME.color=new Color(255/255.0f,250/255.0f,0/255.0f);
					break;
				case 4:
					//上古 橙色
					if(DisplayMap.mOrangeEffectFlag)
					{
						item.EffectColor = "Orange";
					}else{item.EffectColor=string.Empty;}
					NAME.color=new Color(255/255.0f,132/255.0f,0/255.0f);
					break;
				case 5:
					//太古 红色
					if(DisplayMap.mRedEffectFlag)
					{
						item.EffectColor = "Red";
					}else{item.EffectColor=string.Empty;}
					NAME.color=new Color(255/255.0f,0/255.0f,0/255.0f);
					break;
				default:
					item.OpenEffect=false;
					NAME.color=new Color(255/255.0f,255/255.0f,255/255.0f);
					break;
				}
				
				string itemurl = "data/i/"+itemId+ ".png";
				byte[] mArray=Global.netload.LoadData(itemurl,1032);
				if(mArray!=null)
				{
					mark = Global.byte2texture(mArray);
					if(mark!=null)
					{
						if(ItemMat.ContainsKey(itemId))
						{
							item.ItemTex.material =ItemMat[itemId];
							Destroy(mark);
						}
						else
						{
							Material mItemtexturemat=new Material(Item_Shader);
							mItemtexturemat.mainTexture=mark;
							item.ItemTex.material=mItemtexturemat;
							ItemMat[itemId]=mItemtexturemat;
						}
						mark=null;
					}
					mArray=null;
				}
			}
			if(!isItemDesp)
			{
				param=new Dictionary<string, object>();
				param.Add("typeid", typeid);
				param.Add("mItem", item);
				StartCoroutine("UpdataInterDef",param);
			}		
		}
	}

    void Item_Click(GameObject obj)
    {
	    SevenDayItem mitem = obj.GetComponent<SevenDayItem>();
		// It is set only when AddChangItemTip found a matching bag item; the selection frame is
		// shown either way.
		if(It!=null)
		{
			_UIMsgReceive.itemTipPanel.Init(It, 0, string.Empty, true, true, -1);
		}
		_UIMsgReceive.itemTipPanel.mTargetTip = XuanZhong.gameObject;
		XuanZhong.gameObject.SetActive(true);
    }

	//装备按钮
	public void ChangeItem_Click()
	{
		// Uses the position and typeID stored by AddChangItemTip, then closes the popup.
		Global.mInterClient.BagUseItem(position, typeID,1);
		CloseChange();
	}
	
	void Close()
	{
		// Closing without equipping also reopens the chat's item change panel.
		CloseChange();
		_UIMsgReceive._ChatMessage.ShowItemChangePanel();
	}

	//关闭界面
	public void CloseChange(bool gc_clean = true)
	{
		// The close message carries gc_clean. This position is then removed from the chat's
		// ItemList, isChangItem is cleared, and the matched item is released.
		InterSource.Msgparam param = new InterSource.Msgparam();
		param.msgType = 4869;
		param.param = gc_clean;
		Global.mUIReceive.SendMessage("uiToui",param);
        if(_UIMsgReceive._ChatMessage.ItemList.ContainsKey(position))
        {
          _UIMsgReceive._ChatMessage.ItemList.Remove(position);
        }
        ChatMessage.isChangItem = false;
        It = null;
    }

    void ButtonSound()
    {
        Global.OpenCloseSound();
    }
}
