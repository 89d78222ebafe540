/*
 * Shows a pushed event notice built from a '#'-separated message: event id, map name, x, y, text
 * and image location. SetDate resets the panel to a go/decline pair, then picks the title sprite
 * from the id. Id 100 turns the notice into a duel invite with a confirmation step, and any
 * unlisted id shows an alert and closes. The buttons call methods by the name held in
 * UIButtonMessage.functionName, so changing that name changes what a click does. FlyTo starts a
 * path search, ShowSurePanel switches to GoToPK, and NoGo closes the panel and may pass the
 * message on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using InterMsg;
using NetMsg;
using InterSource;

public class HDTS : MonoBehaviour 
{
	
	public UISprite Title;
	public UITexture BossTex;
	public UILabel Content;
	public UILabel LeftButton;
	public UILabel RightButton;
	public UIButtonMessage LeftButtonMSG;
	public UIButtonMessage RightButtonMSG;
	public UIMsgReceive mUIMsg;
	public BoxCollider NameClick;
	public GameObject Gou;
	public GameObject MSG;
	public GameObject NoMore;
	public GameObject RUS;
	public XmlDataParse _Xml;
	public LevelUpHDTSSound _LevelUpHDTSSound;
	string MapName;
	string Path;
	string PKMSG;
	string PKName;
	int ID = 0;
	int Pos_X,Pos_Y;
	/// <summary>
	/// Stays -1 for ordinary notices; only duel notices store the sender's seed, which NoGo checks.
	/// </summary>
	int mSeed;
	/// <summary>
	/// Set for unknown ids so that NoGo sends nothing back.
	/// </summary>
	bool Error = false;
	string mParam = string.Empty;
	
	
	public void SetDate(string msg, int seed = -1)
	{
		mParam = msg;
		Error = false;
		// Clears every text and handler before the fields are parsed, so nothing carries over from
		// the previous notice.
		Title.spriteName = LeftButtonMSG.functionName = RightButtonMSG.functionName = LeftButton.text = RightButton.text = PKName = PKMSG = string.Empty;
		ID = 0;
		mSeed = -1;
		NameClick.enabled = false;
		LeftButtonMSG.functionName = "FlyTo";
		LeftButton.text = "立即前往";
		RightButtonMSG.functionName = "NoGo";
		RightButton.text = "我 没 空";
		MSG.SetActive(true);
		NoMore.SetActive(false);
		RUS.SetActive(false);
		// A non-numeric id parses to 0 and falls through to the default branch.
		int.TryParse(msg.Split('#')[0],out ID);
		MapName = msg.Split('#')[1];
		int.TryParse(msg.Split('#')[2],out Pos_X);
		int.TryParse(msg.Split('#')[3],out Pos_Y);
		Content.text = msg.Split('#')[4];
		string address = string.Empty;
		address = msg.Split('#')[5];
		// Example: "local:boss.png" becomes ASSERT_PATH + "hdts/boss.png". Any other address is
		// loaded by WWW as it stands.
		if(address.Contains("local"))
		{
			Path = Global.ASSERT_PATH + "hdts/" + address.Split(':')[1];
		}
		else
		{
			Path = address;
		}
		switch (ID) 
		{
			case 1:
				Title.spriteName = "wulinzb";
				ShowHDTS();
				break;
			case 3:
				Title.spriteName = "shachengzb";
				ShowHDTS();
				break;
			case 5:
				Title.spriteName = "shipo_z";
				ShowHDTS();
				break;
			case 6:
				Title.spriteName = "shijie_z";
				ShowHDTS();
				break;
			case 7:
				Title.spriteName = "yongzhe_z";
				ShowHDTS();
				break;
			case 16:
				Title.spriteName = "caishen_z";
				ShowHDTS();
				break;
			case 17:
				Title.spriteName = "guaiwu_z";
				ShowHDTS();
				break;
			case 18:
				Title.spriteName = "sanshen_z";
				ShowHDTS();
				break;
			case 19:
				Title.spriteName = "zhenyingzhan";
				ShowHDTS();
				break;
		    case 20:
				Title.spriteName = "hundunzc";
				ShowHDTS();
				break;
		    case 21:
				Title.spriteName = "gonghuifb";
				ShowHDTS();
				break;
		    case 22:
				Title.spriteName = "jiqingpd";
				ShowHDTS();
				break;
			case 100:
				Title.spriteName = "juedou_z";
				LeftButtonMSG.functionName = "ShowSurePanel";
				LeftButton.text = "接      受";
				RightButton.text = "取      消";
				mSeed = seed;
				// The duel reply text is the part of the map field after ':'.
				PKMSG = MapName.Split(':')[1];
				// The opponent's name lies between the first two '@' signs. For example, "from
				// @Hero@" gives "Hero", and the '@' signs are stripped from the shown text.
				PKName = Match_Name(msg.Split('#')[4],"@","@");
				Content.text = msg.Split('#')[4].Replace("@",string.Empty);
				NameClick.enabled = true;
				NoMore.SetActive(true);
				ShowHDTS();
				break;
			default:
				Error = true;
				Global.Alert("活动 " + ID + " 推送失败！");
				Close_This();
				break;
		}
	}
	
	void FlyTo()
	{	
		// Travel only starts when a client and a map target exist. Any movement, task or
		// auto-fight state is cleared first so the path search is not overridden. The panel closes
		// either way.
		if(Global.mInterClient != null && DisplayMap.mTarget != null) 
		{
			DisplayMap.mTarget.StopMove();
			DisplayMap.mIsDoTask = false;
			DisplayMap.mIsDoingTask = false;
			DisplayMap.mIsCrossAuto = false;
			DisplayMap.mAutoFightState = 0;
			DisplayMap.mLastFindMap = MapName;
			DisplayMap.mLastFindMapX = Pos_X;
			DisplayMap.mLastFindMapY = Pos_Y;
			DisplayMap.mLastFindTargetName = string.Empty;
			DisplayMap.mWalk = 1;
			_Xml.mFlyButtonState = 1;
			DisplayMap.CrossAutoFindRoad(MapName,Pos_X,Pos_Y,string.Empty,DisplayMap.mWalk);
		}				
		Global.OpenCloseSound();
		iTween.Stop(gameObject);
		Close_This();
	}
	
	void ShowSurePanel()
	{
		Global.OpenCloseSound();
		MSG.SetActive(false);
		NoMore.SetActive(false);
		RUS.SetActive(true);
		// Repoints the left button, so the next click confirms the duel.
		LeftButtonMSG.functionName = "GoToPK";
		LeftButton.text = "确      认";
	}
	
	void GoToPK()
	{
		Global.OpenCloseSound();
		iTween.Stop(gameObject);
		Close_This();
		if(Global.mInterClient != null && DisplayMap.mTarget != null) 
		{
			Global.mInterClient.PlayerTalk(mSeed,PKMSG);
		}
	}
	
	void NoGo()
	{
		Global.OpenCloseSound();
		iTween.Stop(gameObject);
		Close_This();
		// Sends nothing after a failed notice, or for a duel notice while RecPKHDTS is false.
		// Otherwise it forwards the original message as type 6.
		if(Error || (mSeed != -1 && !mUIMsg.RecPKHDTS)) return;
		Msgparam msg = new Msgparam();
		msg.msgType = 6;
		msg.param = mParam;
		Global.mUIReceive.SendMessage("uiToui",msg);
		
	}	
	
	public void PKCheckName()
	{
		Global.OpenCloseSound();
		Msgparam msg = new Msgparam();
		msg.msgType = 3843;
		msg.msgDirection = 1;
		msg.param = PKName;
		Global.mUIReceive.SendMessage("uiToui", msg);
	}
	
	/// <summary>
	/// Toggles the check mark. RecPKHDTS ends up the opposite of the mark's visibility.
	/// </summary>
	public void NoRecMore()
	{
		if(Gou.activeSelf)
		{
			Gou.SetActive(false);
			mUIMsg.RecPKHDTS = true;
		}
		else
		{
			Gou.SetActive(true);
			mUIMsg.RecPKHDTS = false;
		}
	}
	
	void ShowHDTS()
	{
		Title.MakePixelPerfect();
		gameObject.SetActive(true);
		// Stopping first means only one image load runs at a time.
		StopCoroutine("SetTexture");
		StartCoroutine("SetTexture");
		PlayAnimation();
	}
	
	void PlayAnimation()
	{
		_LevelUpHDTSSound.GetComponent<AudioSource>().volume = 0.5f;
		_LevelUpHDTSSound.PlaySound(10216);
		// Scales the panel to unit size over 0.3 seconds.
		iTween.ScaleTo(gameObject,iTween.Hash("scale",Vector3.one,"time",0.3f,"easeType",iTween.EaseType.linear,"islocal",true));
	}
	
	void Close_This()
	{
		Msgparam msg = new Msgparam();
		msg.msgType = 4884;
		Global.mUIReceive.SendMessage("uiToui",msg);		
	}
	
	/// <summary>
	/// Returns the text between the first open marker and the next close marker after it.
	/// </summary>
	private string Match_Name(string text,string open,string close)
	{
		int startIndex= text.IndexOf(open,0)+open.Length;
		int endIndex = text.IndexOf(close,startIndex);
		return text.Substring(startIndex,endIndex-startIndex);
	}
	
	IEnumerator SetTexture()
	{
		// On a load error the message is only logged, and the previous image stays.
		WWW getData = new WWW(Path);
		yield return getData;
		if(getData.error != null)
		{
			Debug.Log(getData.error);
		}
		else
		{
			BossTex.mainTexture = Global.byte2texture(getData.bytes);
			BossTex.MakePixelPerfect();
		}
	}
	
}
