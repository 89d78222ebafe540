/*
 * Drives a tabbed activity and boss information panel. OpenPanel decides which tab buttons and
 * boss-drop widgets are visible. Each Click_ handler highlights one tab and calls GetData with a
 * state code from 0 to 4. GetData picks a cached XML file or a remote URL, and GetXmlData
 * downloads it, rebuilds the row list and selects the first row. Selecting a row fills the time,
 * description, reward icons and picture for that row. Boss states 2 and 3 also store each row's
 * reward string in the shared BossDropList and turn it into drop icons after a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class TesewanfaPanel : MonoBehaviour
{
	//节日活动界面
	public UISprite Title;
	/// <summary>
	/// Five tab sprites, one per state position: 0 daily, 1 FBSystem, 2 elite boss, 3 world boss, 4
	/// NewFBSystem. The active tab gets "biapqian_a" and the rest get "biapqian_b". OpenPanel shows
	/// or hides each sprite's parent object.
	/// </summary>
	public List<UISprite> mBgList;
	public UITexture mHdImg;
	public UILabel mTimeLab;
	public UILabel mTimeStateLab;
	public UILabel mHdDescribeLab;
	public GameObject mSelectBg;
	public TesewanfaItem mTesewanfaItemPref;
	public UIPanel mTesewanfaItemListPanel;
	public GameObject mGotoActivityButton;
	public RewardItem mRewardPref;
	public Transform mRewardListPanel;
	/// <summary>
	/// State code of the list currently shown. At -1 nothing has been loaded, so the first Click_
	/// call always proceeds. It is set only after an XML download parses, so a failed load keeps
	/// the previous value and the same tab can be clicked again.
	/// </summary>
	public int mState = -1;
	private UIMsgReceive _uiMsgRec;
	public UIScrollView mUIDragPanel;
	public GameObject mScrollPanel;
	private XmlDataParse _Xml;
	public UISprite TitleText;
	public UILabel RewardLab;

	/// <summary>
	/// Row selected last; ClickActivityItem ignores a repeat click on the same row.
	/// </summary>
	private GameObject mSelectedSender;
	/// <summary>
	/// Underscore-separated travel data of the selected row, read by GotoActivity.
	/// </summary>
	private string mLinkText = string.Empty;
	/// <summary>
	/// Reward string of the selected row, kept so UpdateRewardImg can rebuild the icons.
	/// </summary>
	private string mRewardIconStr = string.Empty;

	/// <summary>
	/// Rows in display order. A row's index here sets its y offset of -87 per row and the target of
	/// the selection highlight.
	/// </summary>
	private List<TesewanfaItem> mTesewanfaItemList = new List<TesewanfaItem>();

	public List<GameObject> BossDrop;
	public GameObject BossDropParent;
	public UIGrid BossDropGrid;
	/// <summary>
	/// Rows created in the current load, counted from 1. Each row receives its own count, and
	/// LoadBossUpdateTime sizes its arrays with it.
	/// </summary>
	int itemCount;
	public int mFromID;

	/// <summary>
	/// Caches the message receiver and the XmlDataParse found on the object named "Game", then
	/// resets the shared BossDropList.
	/// </summary>
	void Start()
	{
		_uiMsgRec = Global.mUIReceive.GetComponent<UIMsgReceive>();
		GameObject game = GameObject.Find("Game");
		_Xml = game.GetComponent<XmlDataParse>();
		BossDropList.AllClear();
		itemCount = 0;
	}

	/// <summary>
	/// teseorboss 0 opens activity mode, and tesetype picks the tab: 0 daily, 1 FBSystem, 2
	/// NewFBSystem. teseorboss 1 opens boss mode on the elite boss tab. In mode 0 any other
	/// tesetype selects no tab, but the title is still moved and all seven BossDrop objects are
	/// shown.
	/// </summary>
	public void OpenPanel(int teseorboss, int tesetype = -1)
	{

		switch (teseorboss)
		{
			case 0:
				switch (tesetype)
				{
					case 0:
						// Tabs 0 and 2 hide the title and all five tab buttons, so that list is
						// shown without tab switching.
						Title.gameObject.SetActive(false);
						mBgList[0].transform.parent.gameObject.SetActive(false);
						mBgList[1].transform.parent.gameObject.SetActive(false);
						mBgList[2].transform.parent.gameObject.SetActive(false);
						mBgList[3].transform.parent.gameObject.SetActive(false);
						mBgList[4].transform.parent.gameObject.SetActive(false);
						Click_RCHD();
						break;
					case 1:
						Title.spriteName = "woyaobianqiangtittle";
						mBgList[0].transform.parent.gameObject.SetActive(false);
						mBgList[1].transform.parent.gameObject.SetActive(true);
						mBgList[2].transform.parent.gameObject.SetActive(false);
						mBgList[3].transform.parent.gameObject.SetActive(false);
						mBgList[4].transform.parent.gameObject.SetActive(false);
						Click_FBSystem();
						break;
					case 2:
						Title.gameObject.SetActive(false);
						mBgList[0].transform.parent.gameObject.SetActive(false);
						mBgList[1].transform.parent.gameObject.SetActive(false);
						mBgList[2].transform.parent.gameObject.SetActive(false);
						mBgList[3].transform.parent.gameObject.SetActive(false);
						mBgList[4].transform.parent.gameObject.SetActive(false);
						Click_NewFBSystem();
						break;
				}
				Title.transform.localPosition = new Vector3(0, 317, 0);
				BossDrop[0].SetActive(true);
				BossDrop[1].SetActive(true);
				BossDrop[2].SetActive(true);
				BossDrop[3].SetActive(true);
				BossDrop[4].SetActive(true);
				BossDrop[5].SetActive(true);
				BossDrop[6].SetActive(true);
				break;
			// Boss mode shows only the two boss tab buttons, indices 2 and 3. The fifth button's
			// parent keeps whatever visibility it already had.
			case 1:
				Title.spriteName = "bossdiaoluo";
				Title.transform.localPosition = new Vector3(0, 321, 0);
				mBgList[0].transform.parent.gameObject.SetActive(false);
				mBgList[1].transform.parent.gameObject.SetActive(false);
				mBgList[2].transform.parent.gameObject.SetActive(true);
				mBgList[3].transform.parent.gameObject.SetActive(true);
				BossDrop[0].SetActive(false);
				BossDrop[1].SetActive(true);
				BossDrop[2].SetActive(true);
				BossDrop[3].SetActive(false);
				BossDrop[4].SetActive(false);
				BossDrop[5].SetActive(false);
				BossDrop[6].SetActive(true);
				Click_EliteBoss();
				break;
		}
		Title.MakePixelPerfect();
	}

	/// <summary>
	/// 日常活动
	/// </summary>
	public void Click_RCHD()
	{
		// Clicking the tab already loaded does nothing. Otherwise the tab is highlighted and the
		// texts reset at once, while GetData loads asynchronously, so the old rows stay until the
		// download finishes.
		if (mState == 0)
			return;
		mBgList[0].spriteName = "biapqian_a";
		mBgList[1].spriteName = "biapqian_b";
		mBgList[2].spriteName = "biapqian_b";
		mBgList[3].spriteName = "biapqian_b";
		mBgList[4].spriteName = "biapqian_b";
		TitleText.spriteName = "huodongshuoming";
		TitleText.MakePixelPerfect();
		RewardLab.text = "活动奖励";
		foreach (UISprite sp in mBgList)
		{
			sp.MakePixelPerfect();
		}
		GetData(0);
	}

	/// <summary>
	/// 玩法介绍
	/// </summary>
	public void Click_FBSystem()
	{
		if (mState == 1)
			return;
		mBgList[0].spriteName = "biapqian_b";
		mBgList[1].spriteName = "biapqian_a";
		mBgList[2].spriteName = "biapqian_b";
		mBgList[3].spriteName = "biapqian_b";
		mBgList[4].spriteName = "biapqian_b";
		TitleText.spriteName = "huodongshuoming";
		TitleText.MakePixelPerfect();
		RewardLab.text = "活动奖励";
		foreach (UISprite sp in mBgList)
		{
			sp.MakePixelPerfect();
		}
		GetData(1);
	}

	public void Click_NewFBSystem()
	{
		// This tab uses state 4, because 2 and 3 are the boss states; it highlights the fifth
		// sprite.
		if (mState == 4)
			return;
		mBgList[0].spriteName = "biapqian_b";
		mBgList[1].spriteName = "biapqian_b";
		mBgList[2].spriteName = "biapqian_b";
		mBgList[3].spriteName = "biapqian_b";
		mBgList[4].spriteName = "biapqian_a";
		TitleText.spriteName = "huodongshuoming";
		TitleText.MakePixelPerfect();
		RewardLab.text = "活动奖励";
		foreach (UISprite sp in mBgList)
		{
			sp.MakePixelPerfect();
		}
		GetData(4);
	}

	/// <summary>
	/// 精英boss入口点击
	/// </summary>
	public void Click_EliteBoss()
	{
		if (mState == 2)
			return;
		mBgList[0].spriteName = "biapqian_b";
		mBgList[1].spriteName = "biapqian_b";
		mBgList[2].spriteName = "biapqian_a";
		mBgList[3].spriteName = "biapqian_b";
		mBgList[4].spriteName = "biapqian_b";
		TitleText.spriteName = "BOSSshuoming";
		TitleText.MakePixelPerfect();
		RewardLab.text = "BOSS掉落";
		foreach (UISprite sp in mBgList)
		{
			sp.MakePixelPerfect();
		}
		GetData(2);
		// If drop icons are shown, they are cleared and a rebuild for row 0 is queued. GetXmlData
		// queues another rebuild, but the empty check in doParseBossDropRewardUrl lets only the
		// first one to run add icons.
		if (BossDropList.BoosdropReward.Count > 0)
		{
			BossDropList.ClearBossDropReward();
			StartCoroutine(doParseBossDropRewardUrl(0, 2));
		}
	}

	/// <summary>
	/// 世界boss入口点击
	/// </summary>
	public void Click_WorldBoss()
	{
		if (mState == 3)
			return;
		mBgList[0].spriteName = "biapqian_b";
		mBgList[1].spriteName = "biapqian_b";
		mBgList[2].spriteName = "biapqian_b";
		mBgList[3].spriteName = "biapqian_a";
		mBgList[4].spriteName = "biapqian_b";
		TitleText.spriteName = "BOSSshuoming";
		TitleText.MakePixelPerfect();
		RewardLab.text = "BOSS掉落";
		foreach (UISprite sp in mBgList)
		{
			sp.MakePixelPerfect();
		}
		GetData(3);
		if (BossDropList.BoosdropReward.Count > 0)
		{
			BossDropList.ClearBossDropReward();
			StartCoroutine(doParseBossDropRewardUrl(0, 3));
		}
	}

	/// <summary>
	/// On a download error or a parse failure the panel is left untouched. On success it resets the
	/// scroll view, destroys the old rows, creates one row per "item" element, and enables
	/// scrolling only when there are more than six rows.
	/// </summary>
	IEnumerator GetXmlData(string url, int state)
	{
		WWW getData = new WWW(url);

		yield return getData;

		if (getData.error != null)
		{
			Debug.Log("error = " + getData.error);
		}
		else
		{
			XmlDocument xmlDoc = new XmlDocument();
			XmlNodeList nodeList = null;
			try
			{
				// Only this exact prefix, a BOM followed by this declaration, is removed before
				// LoadXml; a declaration written any other way stays in the text.
				xmlDoc.LoadXml(getData.text.Replace("\uFEFF<?xml version=\"1.0\" encoding=\"UTF-8\"?>", string.Empty));
				nodeList = Global.SelectNodeFromXmlDocument(xmlDoc, "root").ChildNodes;
			}
			catch (System.Exception ex)
			{
				Debug.Log("Failed to GetXmlData <<>> " + ex.Message);
			}
			if (nodeList != null)
			{
				mState = state;
				mTesewanfaItemList.Clear();
				// itemList is rebuilt together with mTesewanfaItemList, so the boss-timer methods
				// index the same rows.
				BossDropList.itemList.Clear();
				itemCount = 0;
				if (mUIDragPanel != null)
				{
					mUIDragPanel.restrictWithinPanel = false;
				}
				// Removing any SpringPanel stops a scroll animation in progress, so it cannot move
				// the panel away from the reset position set below.
				SpringPanel spPanel = mUIDragPanel.GetComponent<SpringPanel>();
				if (spPanel != null)
				{
					Destroy(spPanel);
				}
				// Fixed offset and clip values return the list to its top before the new rows are
				// added.
				mTesewanfaItemListPanel.transform.localPosition = new Vector3(-371, 158, -1);
				mTesewanfaItemListPanel.clipOffset = new Vector2(0, 0);
				mTesewanfaItemListPanel.clipRange = new Vector4(172, -216, 678, 520);
				foreach (Transform child in mTesewanfaItemListPanel.transform)
				{
					// The selection highlight sits under this one child, so it survives the clear.
					// Destroy takes effect at the end of the frame.
					if (child == mSelectBg.transform.parent)
						continue;
					Destroy(child.gameObject);
				}
				Resources.UnloadUnusedAssets();

				int index = 0;
				foreach (XmlNode xn in nodeList)
				{
					// Children other than "item" are skipped. Inside an item, an empty element
					// leaves its field as an empty string, and "id" and "name" are read but
					// discarded.
					if (xn.Name == "item")
					{
						//活动名称（界面中不会显示）
						string nameid = string.Empty;
						//活动时间类型
						string timestate = string.Empty;
						//活动时间数据
						string time = string.Empty;
						//活动等级
						string level = string.Empty;
						//活动描述
						string desp = string.Empty;
						//快捷传送
						string linktext = string.Empty;
						//活动掉落
						string reward = string.Empty;
						//boss图标
						string bossicon = string.Empty;
						string timezone = string.Empty;
						foreach (XmlNode itemNode in xn.ChildNodes)
						{
							switch (itemNode.Name)
							{
								case "id":
									break;
								case "name":
									break;
								case "name_id":
									if (!string.IsNullOrEmpty(itemNode.InnerText))
									{
										nameid = itemNode.InnerText;
									}
									break;
								case "time_state":
									if (!string.IsNullOrEmpty(itemNode.InnerText))
									{
										timestate = itemNode.InnerText;
									}
									break;
								case "time_zone":
									if (!string.IsNullOrEmpty(itemNode.InnerText))
									{
										timezone = itemNode.InnerText;
									}
									break;
								case "time":
									if (!string.IsNullOrEmpty(itemNode.InnerText))
									{
										time = itemNode.InnerText;
									}
									break;
								case "level":
									if (!string.IsNullOrEmpty(itemNode.InnerText))
									{
										level = itemNode.InnerText;
									}
									break;
								case "desp":
									if (!string.IsNullOrEmpty(itemNode.InnerText))
									{
										desp = itemNode.InnerText;
									}
									break;
								case "position":
									if (!string.IsNullOrEmpty(itemNode.InnerText))
									{
										linktext = itemNode.InnerText;
									}
									break;
								case "reward":
									if (!string.IsNullOrEmpty(itemNode.InnerText))
									{
										// Whitespace is stripped so the string splits cleanly on
										// '_' and ':'. For example, "Sword:12_\n Gold:5" becomes
										// "Sword:12_Gold:5".
										reward = itemNode.InnerText.Replace("\n", string.Empty).Replace("\r", string.Empty).Replace("\t", string.Empty).Replace(" ", string.Empty);
									}
									break;
								case "bossicon":
									if (!string.IsNullOrEmpty(itemNode.InnerText))
									{
										bossicon = itemNode.InnerText;
									}
									break;
								default:
									break;
							}
						}
						//创建对应的活动列表项
						TesewanfaItem item = Instantiate(mTesewanfaItemPref) as TesewanfaItem;
						if (item != null)
						{
							item.transform.parent = mTesewanfaItemListPanel.transform;
							// Rows are spaced 87 units apart, so the third row (index 2) sits at y
							// = -174.
							item.transform.localPosition = new Vector3(0, -87 * index, 0);
							item.transform.localScale = Vector3.one;
							item._UIMsgReceive = _uiMsgRec;

							itemCount++;
							// The count passed here is 1-based, which matches the index argument
							// of SetBossUpdateTime, where that method subtracts one.
							item.SetItemData(nameid, timestate, time, level, desp, linktext, reward, state, bossicon, itemCount, timezone);
							BossDropList.itemList.Add(item);
							item.gameObject.SetActive(true);

							UIButtonMessage btnMsg = item.GetComponent<UIButtonMessage>();
							if (btnMsg != null)
							{
								// Row clicks are sent to this panel's GameObject.
								btnMsg.target = gameObject;
							}
							mTesewanfaItemList.Add(item);
							if (index == 0)
							{
								// The first row is selected as soon as it exists, before the rest
								// of the list is built.
								ClickActivityItem(item.gameObject);
							}
							++index;
						}

						// Every boss row appends its reward string, even an empty one, so that
						// index n in these lists lines up with row n.
						if (state == 2)
							BossDropList.JYBossdropRewardList.Add(reward);
						if (state == 3)
							BossDropList.SJBossdropRewardList.Add(reward);
					}
				}
				if (mUIDragPanel != null)
				{
					// Six rows or fewer disable dragging and hide the scroll object. More rows
					// turn dragging back on, with restrictWithinPanel set.
					if (index <= 6)
					{
						mUIDragPanel.enabled = false;
						mScrollPanel.SetActive(false);
					}
					else
					{
						mUIDragPanel.restrictWithinPanel = true;
						mUIDragPanel.enabled = true;
						mScrollPanel.SetActive(true);
					}
				}

				// Boss states queue the drop icons for row 0. State 2 also sends an IconTalk call
				// named "BossReliveTime".
				if (state == 2 || state == 3)
					StartCoroutine(doParseBossDropRewardUrl(0, state));
				if (state == 2)
					Global.mInterClient.IconTalk("BossReliveTime", string.Empty, "100");
			}
			if (getData != null && getData.assetBundle != null)
			{
				getData.assetBundle.Unload(false);
			}
		}
	}

	/// <summary>
	/// Waits 0.2 s, then builds icons only if none exist, so overlapping requests produce a single
	/// set.
	/// </summary>
	IEnumerator doParseBossDropRewardUrl(int index, int state)
	{
		yield return new WaitForSeconds(0.2f);
		if (BossDropList.BoosdropReward.Count.Equals(0))
		{
			ParseBossDropRewardUrl(index, state);
		}
	}

	/// <summary>
	/// The reward string holds entries separated by '_', each written "name:iconId". For example,
	/// "Ring:305_Cape:77" gives two icons. States other than 2 and 3 produce none. The grid is
	/// repositioned once, after all icons are added.
	/// </summary>
	private void ParseBossDropRewardUrl(int index, int state)
	{
		string[] BossdropReward;
		if (state.Equals(2))
		{
			BossdropReward = BossDropList.JYBossdropRewardList[index].Split('_');
		}
		else if (state.Equals(3))
		{
			BossdropReward = BossDropList.SJBossdropRewardList[index].Split('_');
		}
		else
			BossdropReward = new string[0];
		for (int i = 0; i < BossdropReward.Length; i++)
		{
			string[] nameAndIcon = BossdropReward[i].Split(':');
			SetBossDropReward(nameAndIcon[1], nameAndIcon[0]);
		}
		BossDropGrid.Reposition();
	}

	/// <summary>
	/// Each icon is registered in BoosdropReward so ClearBossDropReward can remove it. Every icon
	/// starts at the same local position, and the later Reposition call lays out the grid. A
	/// non-numeric icon id parses to 0, and the count text is "0".
	/// </summary>
	private void SetBossDropReward(string reward_url, string name)
	{
		RewardItem item = Instantiate(mRewardPref) as RewardItem;
		
		BossDropList.BoosdropReward.Add(item.gameObject);
	
		item.transform.parent = BossDropParent.transform;
		item.transform.localPosition = new Vector3(150f + 14f, 120, 0);
		item.transform.localScale = Vector3.one;
		
		BossDropParent.transform.localPosition = new Vector3(-50f , 50f, 0); 
		
		item.gameObject.SetActive(true);
		
		if (item != null)
		{
			int iconID;
			int.TryParse(reward_url, out iconID);
			string iconPath = "data/i/" + ToolsID2String.tran(iconID) + ".png";
			item.AutoSetData(iconPath, name, "0");
		}
	}

	/// <summary>
	/// param holds ':'-separated "bossId_state" entries, one per row, applied in row order. Entries
	/// are read only when there are more of them than itemCount. Example: "11_1:12_0:" with two
	/// rows splits into three entries, so the rows get (11,1) and (12,0). Otherwise each row logs a
	/// message and gets 0 and 0.
	/// </summary>
	public void LoadBossUpdateTime(string param)
	{
		string[] entries = param.Split(':');
		int[] nbossid = new int[itemCount];
		int[] nState = new int[itemCount];
		for (int i = 0; i < itemCount; i++)
		{
			if (entries.Length > itemCount)
			{
				string[] word = entries[i].Split('_');
				int bossid = 0;
				int state = 0;
				int.TryParse(word[0], out bossid);
				int.TryParse(word[1], out state);
				nbossid[i] = bossid;
				nState[i] = state;
			}
			else
			{
				Debug.Log("BOSS ID Out Of Range");
			}
		}
		SetBossUpdateTime(nbossid, nState);
	}

	/// <summary>
	/// index is the 1-based row count given to the row at creation, so index 3 updates itemList[2];
	/// an index beyond the list only logs.
	/// </summary>
	public void SetBossUpdateTime(string param, int index)
	{
		string[] word = param.Split('_');
		int bossid = 0;
		int state = 0;
		int.TryParse(word[0], out bossid);
		int.TryParse(word[1], out state);

		if (BossDropList.itemList.Count > index - 1)
		{
			BossDropList.itemList[index - 1].SetBossTime(bossid, state);
		}
		else
		{
			Debug.Log("BOSS ID Out Of Range");
		}
	}

	/// <summary>
	/// Walks itemList, whose count after a load equals itemCount, the size of both arrays.
	/// </summary>
	private void SetBossUpdateTime(int[] bossIds, int[] states)
	{
		for (int i = 0; i < BossDropList.itemList.Count; i++)
		{
			BossDropList.itemList[i].SetBossTime(bossIds[i], states[i]);
		}
	}

	//读取活动数据（优先本地缓存）
	public void GetData(int state)
	{
		// Maps the state to its XML file. A state outside 0–4 leaves the path as the bare cache
		// folder.
		string path = InterSource.StaticData.SavePath + "/cache/data/xml/";
		switch (state)
		{
			case 0:
				path = ResolveXmlPath(path + "TesewanfaXml/rchd.xml", "TesewanfaXml/");
				break;
			case 1:
				path = ResolveXmlPath(path + "TesewanfaXml/fbxt.xml", "TesewanfaXml/");
				break;
			case 2:
				path = ResolveXmlPath(path + "BossXml/jyboss.xml", "BossXml/");
				break;
			case 3:
				path = ResolveXmlPath(path + "BossXml/sjboss.xml", "BossXml/");
				break;
			case 4:
				path = ResolveXmlPath(path + "TesewanfaXml/mrrw.xml", "TesewanfaXml/");
				break;
		}
		StartCoroutine(GetXmlData(path, state));
	}

	private static string ResolveXmlPath(string cachePath, string folder)
	{
		if (File.Exists(cachePath))
			return "file://" + cachePath;
		return Global.ASSERT_PATH + cachePath.Substring(cachePath.LastIndexOf(folder));
	}

	//加载奖励列表
	void ClickActivityItem(GameObject sender)
	{
		if (sender != null)
		{
			if (mSelectedSender == sender)
				return;
			mSelectedSender = sender;

			TesewanfaItem item = sender.GetComponent<TesewanfaItem>();
			if (item != null)
			{
				int index = mTesewanfaItemList.IndexOf(item);
				Vector3 pos = new Vector3(mSelectBg.transform.localPosition.x, -87 * index, mSelectBg.transform.localPosition.z);
				iTween.MoveTo(mSelectBg, iTween.Hash("position", pos, "time", 0.5f, "EaseType", "easeOutCubic", "islocal", true));

				if (BossDropList.BoosdropReward.Count > 0)
				{
					BossDropList.ClearBossDropReward();
					// The drop icons are rebuilt for the clicked row, using the state currently
					// loaded.
					StartCoroutine(doParseBossDropRewardUrl(index, mState));
				}

				// For these three activities a time string "a,b,c" is shown as "a、b" and "c" on
				// two lines; any other commas also become line breaks.
				if (item.mHdNameSP.spriteName == "shuangbeijingyan" || item.mHdNameSP.spriteName == "shuangbeikaohuo" || item.mHdNameSP.spriteName == "hundunzhanchang")
				{
					string[] times = item.mTime.Split(',');
					string timesText = item.mTime;

					if (times.Length == 3)
					{
						timesText = times[0] + "、" + times[1] + "," + times[2];
					}
					mTimeLab.text = timesText.Replace(",", "\n");
				}
				else
					mTimeLab.text = item.mTime;

				// A full-width colon is appended after the time type.
				mTimeStateLab.text = item.mTimeState + "：";

				mLinkText = item.mLinkText;

				mRewardIconStr = item.mRewardIcon;
				CreateRewardItem(item.mRewardIcon);

				if (string.IsNullOrEmpty(item.mLinkText))
				{
					mGotoActivityButton.SetActive(false);
				}
				else
				{
					mGotoActivityButton.SetActive(true);
				}

				// The previous picture's material is destroyed and the picture is hidden until
				// GetImgData delivers a new one.
				if (mHdImg.mainTexture != null)
				{
					Material oldMat = mHdImg.material;
					mHdImg.material = null;
					Destroy(oldMat);
					Resources.UnloadUnusedAssets();
				}
				mHdImg.gameObject.SetActive(false);

				// Only the daily tab shows the description, and it moves the reward row and button
				// lower to make room.
				if (mState == 0)
				{
					mRewardListPanel.parent.localPosition = new Vector3(-56.5f, -295, 0);
					mGotoActivityButton.transform.localPosition = new Vector3(321, -285, 0);
					mHdDescribeLab.text = item.mDesp;
					mHdDescribeLab.gameObject.SetActive(true);
				}
				else
				{
					mRewardListPanel.parent.localPosition = new Vector3(-56.5f, -240, 0);
					mGotoActivityButton.transform.localPosition = new Vector3(321, -260, 0);
					mHdDescribeLab.gameObject.SetActive(false);
				}
				string imgUrl;
				imgUrl = Global.ASSERT_PATH + "Activity/";
				imgUrl = imgUrl + item.mNameId + "_tu.jpg";

				// The picture is fetched only for states 0 and 4.
				if (mState != 1 && mState != 2 && mState != 3)
				{
					StartCoroutine(GetImgData(imgUrl));
				}
			}
		}
	}

	IEnumerator GetImgData(string url)
	{
		WWW getData = new WWW(url);

		yield return getData;

		if (getData.error != null)
		{
			Debug.Log("getData.error = " + getData.error);
		}
		else if (!RewardLab.text.Equals("BOSS掉落"))
		{
			mHdImg.mainTexture = Global.byte2texture(getData.bytes);
			mHdImg.gameObject.SetActive(true);
		}
	}

	//创建奖励物品
	void CreateRewardItem(string reward_str)
	{
		foreach (Transform child in mRewardListPanel)
		{
			Destroy(child.gameObject);
		}
		Resources.UnloadUnusedAssets();

		// Split always returns at least one element, so an empty string still creates one icon,
		// with id 0.
		string[] words = reward_str.Split('_');

		if (words.Length > 0)
		{
			for (int i = 0; i < words.Length; i++)
			{
				RewardItem item = Instantiate(mRewardPref) as RewardItem;
				item.transform.parent = mRewardListPanel;
				// Up to 3 icons: full size, 130 apart. Up to 6: half size, 60 apart, at y -25. Up
				// to 12: two rows of six; for example, i = 8 gives row 1, column 2, at (120, -50).
				// More than 12 keep the prefab's position.
				if (words.Length <= 3)
				{
					item.transform.localPosition = new Vector3(130 * i, 0, -1);
					item.transform.localScale = Vector3.one;
				}
				else if (words.Length <= 6)
				{
					item.transform.localPosition = new Vector3(60 * i, -25, -1);
					item.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
				}
				else if (words.Length <= 12)
				{
					int row = i / 6;
					int col = i % 6;
					item.transform.localPosition = new Vector3(60 * col, -50 * row, -1);
					item.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
				}
				//按钮消息
				UIButtonMessage btnMsg = item.GetComponent<UIButtonMessage>();
				if (btnMsg != null)
				{
					btnMsg.target = gameObject;
				}
				// Each entry is either "name:iconId" or a bare icon id without a name.
				string[] rewards = words[i].Split(':');

				if (rewards.Length > 1)
				{
					int iconID = 0; 
					int.TryParse(rewards[1], out iconID);
					string iconPath = "data/i/" + ToolsID2String.tran(iconID) + ".png";
					item.AutoSetData(iconPath, rewards[0], string.Empty);
				}
				else
				{
					int iconID = 0;
					int.TryParse(words[i], out iconID);
					string iconPath = "data/i/" + ToolsID2String.tran(iconID) + ".png";
					item.AutoSetData(iconPath, string.Empty, string.Empty);
				}
			}
		}
	}

	//刷新奖励图片
	public void UpdateRewardImg()
	{
		CreateRewardItem(mRewardIconStr);
	}

	//去活动(快速传送)
	public void GotoActivity()
	{
		if (!string.IsNullOrEmpty(mLinkText))
		{
			// The link has the form map_x_y and may carry more fields. Field 3 is never read; a
			// fifth field becomes a named target search with the flag true.
			string[] linkMsg = mLinkText.Split('_');
			int x = 0;
			int y = 0;
			int.TryParse(linkMsg[1], out x);
			int.TryParse(linkMsg[2], out y);
			// Current movement is stopped and task and auto-fight flags are cleared before the new
			// route is recorded and requested.
			if (DisplayMap.mTarget != null)
			{
				DisplayMap.mTarget.StopMove();
			}
			DisplayMap.mIsDoTask = false;
			DisplayMap.mIsDoingTask = false;
			DisplayMap.mIsCrossAuto = false;
			DisplayMap.mAutoFightState = 0;
			DisplayMap.mLastFindMap = linkMsg[0];
			DisplayMap.mLastFindMapX = x;
			DisplayMap.mLastFindMapY = y;
			DisplayMap.mWalk = 1;
			_Xml.mFlyButtonState = 1;
			if (linkMsg.Length > 4)
			{
				DisplayMap.mLastFindTargetName = linkMsg[4];
				DisplayMap.CrossAutoFindRoad(linkMsg[0], x, y, linkMsg[4], 1, true);
			}
			else
			{
				DisplayMap.mLastFindTargetName = string.Empty;
				DisplayMap.CrossAutoFindRoad(linkMsg[0], x, y, string.Empty, 1, false);
			}
		}

		// The panel closes even when there is no link.
		_uiMsgRec.PanelOut(true);
	}
}
