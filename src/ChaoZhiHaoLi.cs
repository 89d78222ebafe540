/*
 * Builds a reward panel from a server message. Init takes the bracketed item entries out of the
 * message and reads a cost, a displayed value and a request string from the remaining underscore
 * fields. It then creates one SevenDayItem per entry in a centred row and fills each one from the
 * shared item description table in Global.mInterClient. When an item type is not in that table
 * yet, it requests the description and retries every half second through UpdataInterDef and
 * RefreshItemDef. Icon materials are cached per icon id so items with the same icon share one
 * material, and Item_Click moves the animated highlight onto the clicked item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using InterSource;
using InterMsg;
using NetMsg;
public class ChaoZhiHaoLi : MonoBehaviour 
{
	public UITexture Nv;
	public UITexture BG;
	public Transform Item;
	public string Need;
	public UILabel JiaZhi;
	public GameObject ItemPrefab;
	public UIMsgReceive _UIMsgReceive;
	public Shader Item_Shader;
	public UISprite SelectedEffect;
	/// <summary>
	/// Unscaled seconds since the highlight last changed frame; Update resets it each time it
	/// reaches _UIMsgReceive.SelectedEffectTime.
	/// </summary>
	float mTime;
	/// <summary>
	/// Current highlight frame, cycling 1 to 4.
	/// </summary>
	int SelectedState = 1;
	/// <summary>
	/// Only items whose description was found are added here, so Update_Icon can index mItemDesp2
	/// by their Pos.
	/// </summary>
	List<SevenDayItem> Items = new List<SevenDayItem>();
	/// <summary>
	/// One material per icon id, shared by every item that shows that icon.
	/// </summary>
	Dictionary<string,Material> ItemMat = new Dictionary<string, Material>();
	/// <summary>
	/// Fourth header field of the Init message, sent through IconTalk when LQ runs.
	/// </summary>
	string BTMsg = string.Empty;
	public int mFromID = 0;
	
	void Awake()
	{
		// Hidden until an item is clicked.
		SelectedEffect.gameObject.SetActive(false);
	}
	
	void Start () 
	{
		if(config.SongShen)
		{
			Nv.mainTexture = Global.TextAssetToTexture("Women/nan_1");
			Nv.MakePixelPerfect();
			Nv.transform.localPosition = new Vector3(-521f,-336f,0);
		}
		else
		{
			Nv.mainTexture = Global.TextAssetToTexture("Women/nv_1");
			Nv.MakePixelPerfect();
			Nv.transform.localPosition = new Vector3(-521f,-336f,0);
		}
		BG.mainTexture = Global.TextAssetToTexture("HuoDongKuang/huodong_kuang");
		BG.MakePixelPerfect();
	}
	
	void Update()
	{
		// The highlight timer only runs after Init assigns the atlas.
		if(SelectedEffect.atlas != null)
		{
			// Unscaled time keeps the highlight animating even when timeScale is zero.
			mTime += Time.unscaledDeltaTime;
			if(mTime >= _UIMsgReceive.SelectedEffectTime)
			{
				mTime = 0;
				SelectedState += 1;
				if(SelectedState > 4) SelectedState = 1;
				// Frames go 1,2,3,4,1, giving sprite names "0001" to "0004".
				SelectedEffect.spriteName = "000" + SelectedState.ToString();
			}
		}
	}
	
	public void Init(string msg)
	{
		SelectedEffect.atlas = _UIMsgReceive.SelectedEffect;
		// Example: "a_50_300_buy_[7_1001_2_0]_[8_1002_1_3]?x" becomes
		// "a_50_300_buy#7_1001_2_0##8_1002_1_3#?x". The regex matches each #...# pair, and
		// removing the matches leaves "a_50_300_buy?x".
		msg = msg.Replace("_[","#");
		msg = msg.Replace("]","#");
		Regex regex = new Regex(@"#(.*?)#");
		MatchCollection matches = regex.Matches(msg);
		List<string> mList = new List<string>();
		if(matches.Count > 0)
		{
			foreach(Match match in matches)
			{
				mList.Add(match.Value);
				msg = msg.Replace(match.Value,string.Empty);
			}
		}
		// In that example, Need is "50", JiaZhi shows "300" and BTMsg is "buy". The header fields
		// are read from the text before the first '?'.
		Need = msg.Split('?')[0].Split('_')[1];
		JiaZhi.text = msg.Split('?')[0].Split('_')[2];
		BTMsg = msg.Split('?')[0].Split('_')[3];
		// Centres a row with 120-unit spacing. For 3 items, startX is -120, so the items sit at
		// -120, 0 and 120.
		float startX = (mList.Count - 1) * (-60f);
		for(int i = 0; i < mList.Count; i++)
		{
			// Removing the delimiters leaves the fields: 0 is the name suffix, 1 is the type id, 2
			// is the count and 3 is the upgrade level.
			mList[i] = mList[i].Replace("#",string.Empty);
			GameObject mOBJ = (GameObject)Instantiate(ItemPrefab);
			mOBJ.transform.parent = Item;
			mOBJ.transform.localScale = Vector3.one;
			mOBJ.transform.localPosition = new Vector3(startX + i * 120f,0f,0);
			SevenDayItem Sev = mOBJ.GetComponent<SevenDayItem>();
			Sev.init(gameObject);
			// Prefixing the row index keeps names distinct even when two entries share field 0.
			Sev.name = i + "_" + mList[i].Split('_')[0];
			// A z of -3 draws the count label in front of the icon.
			Sev.Num.gameObject.transform.localPosition = new Vector3(Sev.Num.gameObject.transform.localPosition.x,Sev.Num.gameObject.transform.localPosition.y,-3f);
			Sev.Num.text = mList[i].Split('_')[2];
			string mUpGrade = mList[i].Split('_')[3];
			// "0" means no upgrade. Any other value shows "+n", and the whole entry is passed to
			// SetUpGradeDate.
			if(mUpGrade != "0")
			{
				Sev.UpGradeCount.text = "+" + mUpGrade;
				Sev.SetUpGradeDate(mList[i]);
			}
			bool HasItem = false;
			lock(Global.mInterClient.mItemDesp2)
			{	
				int typeID = -1;
				// If parsing fails, TryParse sets typeID to 0, not -1.
				int.TryParse(mList[i].Split('_')[1],out typeID);
				if(Global.mInterClient.mItemDesp2.ContainsKey(typeID))
				{
					HasItem = true;
					Sev.Pos = typeID;
					Items.Add(Sev);
					Texture2D mItemTex = null;
					byte[] bytes;
					string mIcoID = ToolsID2String.tran(Global.mInterClient.mItemDesp2[typeID].mIconID);
					Sev.ItemEffect.atlas = _UIMsgReceive.Res_ItemEffect;
					Sev.OpenEffect = true;
					Sev.StartLoading = true;
					// Random.Range with ints excludes the upper bound, so the effect id is 0 to 3.
					Sev.mEffectID = Random.Range(0,4);
					// Qualities 1 to 5 pick a glow colour when the matching DisplayMap flag is
					// set, and an empty colour otherwise. Any other quality turns the effect off.
					switch(Global.mInterClient.mItemDesp2[typeID].mQuality)
					{
					case 1:
						if(DisplayMap.mBlueEffectFlag)
						{
							Sev.EffectColor = "Blue";
						}
						else Sev.EffectColor = string.Empty;
						break;
					case 2:
						if(DisplayMap.mPurpleEffectFlag)
						{
							Sev.EffectColor = "Purple";
						}
						else Sev.EffectColor = string.Empty;
						break;
					case 3:
						if(DisplayMap.mGoldenEffectFlag)
						{
							Sev.EffectColor = "Yellow";
						}
						else Sev.EffectColor = string.Empty;
						break;
					case 4:
						if(DisplayMap.mOrangeEffectFlag)
						{
							Sev.EffectColor = "Orange";
						}
						else Sev.EffectColor = string.Empty;
						break;
					case 5:
						if(DisplayMap.mRedEffectFlag)
						{
							Sev.EffectColor = "Red";
						}
						else Sev.EffectColor = string.Empty;
						break;
					default:
						Sev.OpenEffect = false;
						break;
					}
					string url = "data/i/" + mIcoID + ".png";
					// If no bytes come back, the item gets no material here. Update_Icon can apply
					// it later when called with this URL.
					bytes = Global.netload.LoadData(url,1049);
					if(bytes != null)
					{
						mItemTex = Global.byte2texture(bytes);
						if(mItemTex != null)
						{
							// On a cache hit, the freshly decoded texture is destroyed so each
							// icon keeps only one texture alive.
							if(ItemMat.ContainsKey(mIcoID))
							{
								Sev.ItemTex.material = ItemMat[mIcoID];
								Destroy(mItemTex);
							}
							else
							{
								Material mMAT = new Material(Item_Shader);
								mMAT.mainTexture = mItemTex;
								Sev.ItemTex.material = mMAT;	
								ItemMat[mIcoID] = mMAT;
							}
							mItemTex = null;
						}
						bytes = null;
					}
				}
				if(!HasItem)
				{
					// Requests the missing description, then polls for it through the coroutine,
					// passing the type id and the item in a dictionary.
					Global.mInterClient.GetItemDesp(typeID,string.Empty);
					Dictionary<string,object> mTile = new Dictionary<string, object>();
					mTile.Add("typeid",typeID);
					mTile.Add("mItem",Sev);
					StartCoroutine("UpdataInterDef",mTile);
				}
			}	
		}
		// Hides the loading indicator once every entry has been built.
		_UIMsgReceive.JiaZai.SetActive(false);
	}
	
	/// <summary>
	/// Rebuilds each item's icon URL the same way Init does. Items that match the given URL get the
	/// cached material, or a new one is made and cached.
	/// </summary>
	public void Update_Icon(string url)
	{
		byte[] bytes;
		string mIcoID;
		Texture2D mItemTex = null;
		for(int i = 0 ; i < Items.Count; i++)
		{
			lock(Global.mInterClient.mItemDesp2)
			{
				InterMsg.InterItemDef mItem = Global.mInterClient.mItemDesp2[Items[i].Pos];
				mIcoID = ToolsID2String.tran(mItem.mIconID);
				string mURL = "data/i/" + mIcoID + ".png";
				if(url == mURL)
				{
					bytes = Global.netload.LoadData(mURL,1049);
					if(bytes != null)
					{
						mItemTex = Global.byte2texture(bytes);
						if(mItemTex != null)
						{
							if(ItemMat.ContainsKey(mIcoID))
							{
								Items[i].ItemTex.material = ItemMat[mIcoID];
								Destroy(mItemTex);
							}
							else
							{
								Material mMAT = new Material(Item_Shader);
								mMAT.mainTexture = mItemTex;
								Items[i].ItemTex.material = mMAT;	
								ItemMat[mIcoID] = mMAT;
							}
							mItemTex = null;
						}
						bytes = null;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Waits half a second, then checks the description table once more.
	/// </summary>
	IEnumerator UpdataInterDef(object param)
	{
		yield return new WaitForSeconds(0.5f);
        RefreshItemDef(param);
	}
	
	/// <summary>
	/// Repeats Init's setup for a found item. If the type is still missing, it schedules another
	/// UpdataInterDef, so polling continues every half second until the description appears.
	/// </summary>
	void RefreshItemDef(object tmp)
    {
		Dictionary<string,object> mTile = (Dictionary<string,object>)tmp;
		int mTypeID = (int)mTile["typeid"];
		SevenDayItem Sev = (SevenDayItem)mTile["mItem"];
		bool HasItem = false;
		lock(Global.mInterClient.mItemDesp2)
		{	
			if(Global.mInterClient.mItemDesp2.ContainsKey(mTypeID))
			{
				HasItem = true;
				Sev.Pos = mTypeID;
				Items.Add(Sev);
				Texture2D mItemTex = null;
				byte[] bytes;
				string mIcoID = ToolsID2String.tran(Global.mInterClient.mItemDesp2[mTypeID].mIconID);
				Sev.ItemEffect.atlas = _UIMsgReceive.Res_ItemEffect;
				Sev.OpenEffect = true;
				Sev.StartLoading = true;
				Sev.mEffectID = Random.Range(0,4);
				switch(Global.mInterClient.mItemDesp2[mTypeID].mQuality)
				{
				case 1:
					if(DisplayMap.mBlueEffectFlag)
					{
						Sev.EffectColor = "Blue";
					}
					else Sev.EffectColor = string.Empty;
					break;
				case 2:
					if(DisplayMap.mPurpleEffectFlag)
					{
						Sev.EffectColor = "Purple";
					}
					else Sev.EffectColor = string.Empty;
					break;
				case 3:
					if(DisplayMap.mGoldenEffectFlag)
					{
						Sev.EffectColor = "Yellow";
					}
					else Sev.EffectColor = string.Empty;
					break;
				case 4:
					if(DisplayMap.mOrangeEffectFlag)
					{
						Sev.EffectColor = "Orange";
					}
					else Sev.EffectColor = string.Empty;
					break;
				case 5:
					if(DisplayMap.mRedEffectFlag)
					{
						Sev.EffectColor = "Red";
					}
					else Sev.EffectColor = string.Empty;
					break;
				default:
					Sev.OpenEffect = false;
					break;
				}
				string url = "data/i/" + mIcoID + ".png";
				bytes = Global.netload.LoadData(url,1049);
				if(bytes != null)
				{
					mItemTex = Global.byte2texture(bytes);
					if(mItemTex != null)
					{
						if(ItemMat.ContainsKey(mIcoID))
						{
							Sev.ItemTex.material = ItemMat[mIcoID];
							Destroy(mItemTex);
						}
						else
						{
							Material mMAT = new Material(Item_Shader);
							mMAT.mainTexture = mItemTex;
							Sev.ItemTex.material = mMAT;	
							ItemMat[mIcoID] = mMAT;
						}
						mItemTex = null;
					}
					bytes = null;
				}
			}
			if(!HasItem)
			{
				mTile = new Dictionary<string, object>();
				mTile.Add("typeid",mTypeID);
				mTile.Add("mItem",Sev);
				StartCoroutine("UpdataInterDef",mTile);
			}
		}
    }
	
	
	/// <summary>
	/// Always sends BTMsg, then opens UI message 13590 only when the character's VCoin is at least
	/// Need. If Need does not parse, mNeed becomes 0.
	/// </summary>
	void LQ()
	{
		PlaySound();
		Global.mInterClient.IconTalk("czhl",string.Empty,BTMsg);
		int mNeed = -1;
		int.TryParse(Need,out mNeed);
		if(Global.mInterClient.mMainCharacter.mVCoin >= mNeed)
		{
			InterSource.Msgparam mTemp = new InterSource.Msgparam();
        	mTemp.msgType = 13590;
        	Global.mUIReceive.SendMessage("uiToui",mTemp);
		}
	}
	
	void CZ()
	{
		PlaySound();
		InterSource.Msgparam mTemp = new InterSource.Msgparam();
        mTemp.msgType = 5890;
        Global.mUIReceive.SendMessage("uiToui",mTemp);
	}
	
	/// <summary>
	/// The tip uses the item's upgrade data when present; otherwise it uses the type id stored in
	/// Pos.
	/// </summary>
	void Item_Click(GameObject obj)
    {
        SevenDayItem mSev = obj.GetComponent<SevenDayItem>();
        if(mSev.ItemWithUpGrade != null)
        {
            _UIMsgReceive.itemTipPanel.Init(mSev.ItemWithUpGrade,0,string.Empty,true,true);
        }
        else
        {
            _UIMsgReceive.itemTipPanel.Init(null,mSev.Pos,string.Empty,true,true);
        }
        _UIMsgReceive.itemTipPanel.mTargetTip = SelectedEffect.gameObject;
        SelectedEffect.gameObject.transform.parent = obj.transform.parent;
        SelectedEffect.gameObject.transform.localScale = new Vector3(obj.transform.localScale.x,obj.transform.localScale.y,obj.transform.localScale.z);
        // The highlight shares the item's parent and scale and sits 48 scaled units to its right.
        // Example: an item at x 120 with scale 1 puts it at x 168.
        SelectedEffect.gameObject.transform.localPosition = new Vector3(obj.transform.localPosition.x + (48f * obj.transform.localScale.x),obj.transform.localPosition.y,obj.transform.localPosition.z);
        SelectedEffect.gameObject.SetActive(true);
    }
	
	void PlaySound()
	{
		Global.OpenCloseSound();
	}
}
