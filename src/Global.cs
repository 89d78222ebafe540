/*
 * Holds static state and helpers shared across the client: the connection, receiver GameObjects,
 * paths, server settings and UI fonts are static fields that the helpers read directly. Alerts go
 * out as messages through mUIReceive, and the three UI sound helpers reuse the one UIOpen source.
 * IsBagFull reads the main character's items from mInterClient, so these fields must be assigned
 * before those helpers run. The IPv6 helpers rewrite IPv4 hosts into DNS64 addresses, and
 * ControlList and getControlList turn hex flag strings into bit lists and pack runs of bits back
 * into integers.
 */
using UnityEngine;
using System.Collections.Generic;
using InterMsg;
using System.Net;
using System.Text.RegularExpressions;
using System.Net.Sockets;
using System;
using System.Xml;
using System.IO;
using InterSource;


/// <summary>
/// Codes are grouped by their hex hundreds: 0x1xx for actions, 0x200 to 0x207 for the eight facing
/// values, 0x3xx for equipment changes and 0x4xx for effects.
/// </summary>
public class GameMsgType
{
	//游戏场景消息
	public const int ENTERGAME = 0;	//进入游戏

	public const int ATTACK = 0x100;	
	public const int DIE = 0x101;	
	public const int IDLE = 0x102;	
	public const int MAGIC = 0x103;	
	public const int RUN = 0x104;	
	public const int WALK = 0x105;
	public const int PLAYER_UP = 0x200;
	public const int PLAYER_TOP_RIGHT = 0x201;
	public const int PLAYER_RIGHT = 0x202;
	public const int PLAYER_RIGHT_DOWN = 0x203;
	public const int PLAYER_DOWN = 0x204;
	public const int PLAYER_LIFT_DOWN = 0x205;
	public const int PLAYER_LIFT = 0x206;
	public const int PLAYER_TOP_LIFT = 0x207;
	public const int CHANGE_CLOTHING = 0x300;
	public const int CHANGE_WEAPON = 0x301;
	public const int PLAY_EFFECT = 0x400;
}

public class Global
{
	public static InterMsg.InterClient mInterClient;
	public static GameObject mGameReceive;
	public static GameObject mUIReceive;
	public static AudioSource UIOpen;
	
	public static string APP_Path = Application.persistentDataPath;
	public static string AF_PATH;
	public static string ASSERT_PATH = config.ASSERT_PATH;
	public static string INTER_ASSET_PATH;//资源保存字符串
	public static TextureFormat TextureFormatMode;
	
	public static string server;
	public static string serverIP;
	public static int serverPort;
	public static string serverkey;
	public static string serverRes;
	public static string platAsset;
	public static NetLoadData netload = new NetLoadData();
	
	public static List<string> FunctionOpen = new List<string>();

	public static string saveLastWords;
	public static string saveLastName;
	public static int lastChatType;
	public static int eightDiagramsLeftMin = 0;
	
	/// <summary>
	/// Looks the component up on every access instead of caching it; mUIReceive must already be
	/// set.
	/// </summary>
	public static UIMsgReceive uiMsgReceive
	{
		get
		{
			return mUIReceive.GetComponent<UIMsgReceive>();
		}
	}
	
    #region authentic
    /// <summary>
    /// FunctionOpen holds each name at most once, because a name is added only when the linear
    /// Contains scan does not find it.
    /// </summary>
    public static void AddFunctionOpen(string functionName)
	{
		if (FunctionOpen.Contains(functionName)) return;
		
		FunctionOpen.Add(functionName);
	}
	#endregion
    
	public static Texture2D BlankBg = null;
	/// <summary>
	/// Holds the last non-empty value that isChild read, as decimal text.
	/// </summary>
	private static string mIsChild = "100";  //是否防沉迷，默认为满18岁  
	
    /// <summary>
    /// Uses config.serveripaddr unless PlayerPrefs holds a non-empty saved IP; in that case it
    /// returns the saved IP and saved port joined as "ip:port".
    /// </summary>
    public static string GetBestIP()
    {
        string  serveripaddr = config.serveripaddr;
        if (PlayerPrefs.HasKey("the_best_ip") && !string.IsNullOrEmpty(PlayerPrefs.GetString("the_best_ip")))
        {
            serveripaddr = PlayerPrefs.GetString("the_best_ip") + ":" + PlayerPrefs.GetString("the_best_port");
        }
        return serveripaddr;
    }

    #region IPv6
    /// <summary>
    /// While this is false, GetIPV6URL returns every URL unchanged; IPV4AddressToIPV6 does not
    /// check it.
    /// </summary>
    public static bool IsIPV6 = false;

    /// <summary>
    /// Return the url with its ipv4 host mapped to a DNS64 ipv6 address
    /// </summary>
    /// <param name="url">An http url whose host is an ipv4 address</param>
    public static string GetIPV6URL(string url)
    {
        if (Global.IsIPV6 && url.StartsWith("http://") && IsContainsIP(url))
        {
            int index = url.IndexOf('/', 7);
            if (index < 0) index = url.Length;//没有路径
            string ips = url.Substring(index);
            string ipports = url.Substring(7, index - 7);
            Debug.Log(ipports);
            string ip = ipports.Contains(":") ? ipports.Substring(0, ipports.IndexOf(":")) : ipports; 
            int port = ipports.Contains(":") ? Convert.ToInt32(ipports.Substring(ipports.IndexOf(":") + 1)) : 80; 
            IPAddress addr;
            if (!IPAddress.TryParse(ip, out addr)) return url;//主机是域名，ip只在路径里
            return string.Format("http://[{0}]:{1}{2}", DNS64MapToIPv6(addr),port, ips);
        }
        return url;
    }

    public static bool IsContainsIP(string url)
    {
        // The pattern is unanchored, so it finds four dot-separated numbers from 0 to 255 anywhere
        // in the text, even inside a longer digit run. The [01]?\d\d? branch covers 0 to 199.
        return Regex.IsMatch(url, @"((2[0-4]\d|25[0-5]|[01]?\d\d?)\.){3}(2[0-4]\d|25[0-5]|[01]?\d\d?)");
    }

    /// <summary>
    /// Return the DNS64 ipv6 address of an ipv4 address, or ip unchanged if it can't be mapped
    /// </summary>
    public static string IPV4AddressToIPV6(string ip)
    {
        // Falls back to the input text on a parse failure, or when the input is IPv6 and
        // DNS64MapToIPv6 throws ArgumentException.
        try
        {
            return DNS64MapToIPv6(IPAddress.Parse(ip)).ToString();
        }
        catch
        {
            return ip;
        }
    }

    private static IPAddress DNS64MapToIPv6(IPAddress addr)
    {
        if (addr.AddressFamily != AddressFamily.InterNetwork)
        {
            throw new ArgumentException("Must pass an IPv4 address to DNS64MapToIPv6");
        }
        // Appends the dotted IPv4 text to the 64:ff9b:: prefix; IPv6 text may end in a dotted
        // quad, so the four IPv4 bytes become the last 32 bits.
        return IPAddress.Parse("64:ff9b::" + addr.ToString());
    }
    #endregion

    /// <summary>
    /// Reads the SDK value again on every access and stores any non-empty value in mIsChild, so an
    /// empty read returns the last value stored. Non-numeric text makes Convert.ToInt32 throw.
    /// </summary>
    public static int isChild
	{
		get
		{
			//从服务器那获得是否防沉迷，要加载sdk成功之后才有数据
			string isChild = Recieve.GetSDKValue("Game_Role_Is_Child");
			if(!string.IsNullOrEmpty(isChild))
			{
				mIsChild = isChild;
			}
			return Convert.ToInt32(mIsChild);
		}
	}
	
	public static AudioClip buttonsound;
	public static AudioClip interfacesound;
	public static AudioClip mTabClickSound;
	
	/// <summary>
	/// The three sound helpers share UIOpen: a playing clip is stopped before the swap, volume is
	/// fixed at 0.5, and spatialBlend 0 makes the sound fully 2D. A disabled source still gets the
	/// clip but does not play it, and a null UIOpen does nothing.
	/// </summary>
	public static void OpenCloseSound()  //按钮关闭声音
	{
		if (UIOpen != null)
		{
			if (UIOpen.isPlaying)
				UIOpen.Stop();
			UIOpen.clip = buttonsound;
			UIOpen.volume = 0.5f;
			UIOpen.spatialBlend = 0.0f;
			if (UIOpen.enabled)
				UIOpen.Play();
		}
	}
	
	public static void UIOpenSound()  //界面开启声音
	{
		if (UIOpen != null)
		{
			if (UIOpen.isPlaying)
				UIOpen.Stop();
			UIOpen.clip = interfacesound;
			UIOpen.volume = 0.5f;
			UIOpen.spatialBlend = 0.0f;
			if (UIOpen.enabled)
				UIOpen.Play();
		}
	}

	public static void PlayTabSound()  //标签页点击声音
	{
		if (UIOpen != null)
		{
			if (UIOpen.isPlaying)
				UIOpen.Stop();
			UIOpen.clip = mTabClickSound;
			UIOpen.volume = 0.5f;
			UIOpen.spatialBlend = 0.0f;
			if (UIOpen.enabled)
				UIOpen.Play();
		}
	}

	public static UIAtlas ItemAtlas;
	public static UIFont mFont14;
    public static UIFont RankFont;
    public static UIFont ShouChongFont;
    public static UIFont LiBaoMoney;
	public static UIFont QiangHuaFont;
    public static UIFont UpGradeFont;
	public static class TmzcState
	{
		public const string NO_FLOOR        = "";
		public const string FIRST_FLOOR     = "event:talk_jinru";
		public const string SECOND_FLOOR    = "event:talk_jinru1";
		public const string THIRD_FLOOR     = "event:talk_jinru2";
		public const string FOURTH_FLOOR    = "event:talk_jinru3";
		public const string FIFTH_FLOOR     = "event:talk_jinru4";
		public const string SIXTH_FLOOR     = "event:talk_jinru5";
		public const string SEVENTH_FLOOR   = "event:talk_jinru6";
		public const string EIGHTH_FLOOR    = "event:talk_jinru7";
		public const string NINTH_FLOOR     = "event:talk_jinru8";
		public const string TENTH_FLOOR     = "event:talk_jinru9";
	}
	#region Logo
	/// <summary>
	/// Chooses a Resources texture by Application.productName; MakePixelPerfect sizes the widget to
	/// it, then the parent is scaled evenly in x and y with z kept at 1. An unlisted name only logs
	/// the name, and logo must have a parent.
	/// </summary>
	public static void SetLogo(UITexture logo)
	{
		switch (Application.productName)
		{
			case "烈焰天下":
				logo.mainTexture = Global.TextAssetToTexture("Logo/LOGO_lytx");
				logo.MakePixelPerfect();
				logo.transform.parent.localScale = new Vector3(0.8f,0.8f,1f);
				break;
			case "皇城霸业":
				logo.mainTexture = Global.TextAssetToTexture("Logo/LOGO_hcby");
				logo.MakePixelPerfect();
				logo.transform.parent.localScale = new Vector3(0.6f,0.6f,1f);
				break;
			case "傲势屠龙":
				logo.mainTexture = Global.TextAssetToTexture("Logo/LOGO_astl");
				logo.MakePixelPerfect();
				logo.transform.parent.localScale = new Vector3(0.8f,0.8f,1f);
				break;
			case "狂战屠龙":
				logo.mainTexture = Global.TextAssetToTexture("Logo/LOGO_kztl");
				logo.MakePixelPerfect();
				logo.transform.parent.localScale = new Vector3(0.5f,0.5f,1f);
				break;
			case "热血沙巴克":
				logo.mainTexture = Global.TextAssetToTexture("Logo/LOGO_rxsbk");
				logo.MakePixelPerfect();
				logo.transform.parent.localScale = new Vector3(0.4f,0.4f,1f);
				break;
			case "血域天下":
				logo.mainTexture = Global.TextAssetToTexture("Logo/LOGO_xytx");
				logo.MakePixelPerfect();
				logo.transform.parent.localScale = new Vector3(0.15f,0.15f,1f);
				break;
			case "烈焰一刀":
				logo.mainTexture = Global.TextAssetToTexture("Logo/LOGO_lyyd");
				logo.MakePixelPerfect();
				logo.transform.parent.localScale = new Vector3(0.8f,0.8f,1f);
				break;
			case "烈火争霸":
				logo.mainTexture = Global.TextAssetToTexture("Logo/LOGO_lhzb");
				logo.MakePixelPerfect();
				logo.transform.parent.localScale = new Vector3(0.4f,0.4f,1f);
				break;
			case "烽火裁决":
				logo.mainTexture = Global.TextAssetToTexture("Logo/LOGO_fhcj");
				logo.MakePixelPerfect();
				logo.transform.parent.localScale = new Vector3(0.5f,0.5f,1f);
				break;
			case "英雄裁决":
				logo.mainTexture = Global.TextAssetToTexture("Logo/LOGO_yxcj");
				logo.MakePixelPerfect();
				logo.transform.parent.localScale = new Vector3(0.4f,0.4f,1f);
				break;
			case "杀戮霸业":
				logo.mainTexture = Global.TextAssetToTexture("Logo/LOGO_slby");
				logo.MakePixelPerfect();
				logo.transform.parent.localScale = new Vector3(0.2f,0.2f,1f);
				break;
			case "嗜血之巅":
				logo.mainTexture = Global.TextAssetToTexture("Logo/LOGO_sxzd");
				logo.MakePixelPerfect();
				logo.transform.parent.localScale = new Vector3(0.4f,0.4f,1f);
				break;
			case "烈焰天下OL":
				logo.mainTexture = Global.TextAssetToTexture("Logo/LOGO_lytxol");
				logo.MakePixelPerfect();
				logo.transform.parent.localScale = new Vector3(0.4f,0.4f,1f);
				break;
			case "血域皇城":
				logo.mainTexture = Global.TextAssetToTexture("Logo/LOGO_xyhc");
				logo.MakePixelPerfect();
				logo.transform.parent.localScale = new Vector3(0.5f,0.5f,1f);
				break;
			case "嗜血攻沙":
				logo.mainTexture = Global.TextAssetToTexture("Logo/LOGO_sxgs");
				logo.MakePixelPerfect();
				logo.transform.parent.localScale = new Vector3(0.4f,0.4f,1f);
				break;
			case "屠龙天下":
				logo.mainTexture = Global.TextAssetToTexture("Logo/LOGO_tltx");
				logo.MakePixelPerfect();
				logo.transform.parent.localScale = new Vector3(0.6f,0.6f,1f);
				break;
			case "嗜血怒斩":
				logo.mainTexture = Global.TextAssetToTexture("Logo/LOGO_sxnz");
				logo.MakePixelPerfect();
				logo.transform.parent.localScale = new Vector3(0.4f,0.4f,1f);
				break;
            case "傲世霸业":
                logo.mainTexture = Global.TextAssetToTexture("Logo/LOGO_asby");
                logo.MakePixelPerfect();
                logo.transform.parent.localScale = new Vector3(0.4f, 0.4f, 1f);
                break;
            case "血饮狂沙":
                logo.mainTexture = Global.TextAssetToTexture("Logo/LOGO_xyks");
                logo.MakePixelPerfect();
                logo.transform.parent.localScale = new Vector3(0.2f, 0.2f, 1f);
                break;
            case "散人霸业":
                logo.mainTexture = Global.TextAssetToTexture("Logo/LOGO_srby");
                logo.MakePixelPerfect();
                logo.transform.parent.localScale = new Vector3(0.5f, 0.5f, 1f);
                break;
			default:
				Debug.Log(Application.productName);
				break;
		}
	}
	#endregion

	/// <summary>
	/// LoadImage replaces the 0x0 placeholder's size, and its format where needed, with those of
	/// the encoded image. Clamp stops edge pixels from wrapping to the opposite side, and null
	/// input gives null.
	/// </summary>
	public static Texture2D byte2texture(byte[] bytes)
	{
		if (bytes == null)
			return null;	
		
		Texture2D texture = new Texture2D(0,0,TextureFormat.RGB24 , false);
        texture.LoadImage(bytes);
        texture.wrapMode = TextureWrapMode.Clamp;
		return texture;
	}
	
	/// <summary>
	/// Decodes image bytes stored as a Resources TextAsset into a new texture on every call; a
	/// missing asset returns null.
	/// </summary>
	public static Texture TextAssetToTexture(string path)
	{
		TextAsset asset = Resources.Load(path,typeof(TextAsset)) as TextAsset; 
		if(asset != null)
		{
			return byte2texture(asset.bytes);
		}
		return null;
	}
	
	/// <summary>
	/// Milliseconds since startup with the fraction dropped; realtimeSinceStartup ignores
	/// timeScale.
	/// </summary>
	public static uint getTime()
	{
		float time = Time.realtimeSinceStartup*1000;
		return (uint)time;
	}
	
	/// <summary>
	/// Caches the texture after the first load; if the load fails, BlankBg stays null and the next
	/// call tries again.
	/// </summary>
	public static Texture2D getBlankBg()
	{
		if(BlankBg == null)
		{
			BlankBg = Resources.Load("GameController/default" , typeof(Texture2D)) as Texture2D;
			return BlankBg;		
		}
		else
		{
			return BlankBg;	
		}
	}
	
	public static Vector2 ScreenToPiex(float x,float y)
	{
		Vector2 pos;
		// Dividing by GameScale turns world units back into scene pixels; Camera.main must exist.
		float pixinhale = 1f/GameMsgReceive.GameScale;
		Vector3 scenePos = Camera.main.ScreenToWorldPoint(new Vector3(x,y,0));
		pos = new Vector2(scenePos.x*pixinhale,scenePos.y*pixinhale);
		return pos; 
	}
	
	public static Vector2 ScreenToLogic(float x,float y)
	{
		Vector2 pos;
		float pixinhale = 1f/GameMsgReceive.GameScale;
		Vector3 scenePos = Camera.main.ScreenToWorldPoint(new Vector3 (x,y,0));
		Vector2 pos1 = new Vector2(scenePos.x*pixinhale,scenePos.y*pixinhale);
		// Divides the scene pixels by 48 on x and 32 on y without rounding, so (96, 64) gives (2,
		// 2) and (100, 64) gives about (2.08, 2).
		pos = new Vector2(pos1.x/48,pos1.y/32);
		return pos;
	}
	
	/// <summary>
	/// Reads hex digits from last to first, because the index steps back one for every four bits
	/// already added, and appends each digit's bits lowest first. So entry i is bit i of the whole
	/// number: "A3" gives 1,1,0,0 then 0,1,0,1. An empty string gives an empty list, and a non-hex
	/// character throws.
	/// </summary>
	public static List<int> ControlList(string control)
	{
		List<int> showlist = new List<int>();
		int flag = 0x01;
		int Locked =0;
		foreach(char i in control)
		{
			string str = control.Substring(control.Length - 1-showlist.Count / 4, 1);
			int val = Convert.ToInt32(str , 16);
			for(int j=0;j<=3;j++)
			{
				if((flag & val) != 0)
				{
					Locked = 1;
				}
				else
				{
					Locked = 0;
				}
				showlist.Add(Locked);
				val >>= 1;
			}
		}
		return showlist;
	}
	
	/// <summary>
	/// Packs conut entries from start with the first entry as the highest bit, so 1,1,0 gives 6,
	/// the reverse of ControlList's order. Reading past the end throws.
	/// </summary>
	public static int getControlList(List<int> showlist ,int start,int conut)
	{
		int val = 0;
		for(int i = 0; i < conut; i++)
		{
			val = (val<<1) + showlist[start+i];
		}
		return val;
	}
	
	/// <summary>
	/// Null or empty text is skipped; any other text is sent to uiToui on mUIReceive as a UI_ALERT
	/// Msgparam.
	/// </summary>
	public static void Alert(string msg)
	{
		if(!string.IsNullOrEmpty(msg))
		{
			Msgparam alert = new Msgparam();
			alert.msgType = InterClient.UI_ALERT;
			alert.param = msg;        
			mUIReceive.SendMessage("uiToui",alert);
		}
	}
	
	/// <summary>
	/// Passes when height divided by width lies strictly between 0.73 and 0.78: a 2048x1536
	/// landscape screen (0.75) passes, while 1920x1080 (0.5625) and any portrait screen fail.
	/// </summary>
	public static bool IsIpadScreen() {
		float screen_scale = Screen.height / (float)Screen.width;
		if (screen_scale > 0.73f && screen_scale < 0.78f){
			return true;
		}
		return false;
	}

	public static string[] SplitString(string src,char c)
	{
		// Empty pieces are dropped, so "a,,b," split on ',' gives only "a" and "b".
		return src.Split(new[] { c }, StringSplitOptions.RemoveEmptyEntries);
	}
	
	public static bool IsBagFull()
	{
		int count = 0;
		// Counts bag-slot items while holding a lock on the item collection; the bag is full once
		// the count reaches BagSize().
		lock(Global.mInterClient.mMainCharacter.mItems)
		{
			foreach(InterItem item in Global.mInterClient.mMainCharacter.mItems.Values)
			{
				if(InterItemDef.IsPosInBag(item.mPosition))
					count ++;
			}
		}

		return count >= InterItemDef.BagSize();
	}
	
	//xml操作
	public static XmlNode SelectNodeFromXmlDocument(XmlDocument XmlDoc,string NodeName)
	{
		// SelectSingleNode takes XPath and returns the first match or null.
		return 		XmlDoc.SelectSingleNode(NodeName);
	}
	
	public static XmlNode SelectNodeFromXmlNode(XmlNode xmlnode, string NodeName)
	{
		return xmlnode.SelectSingleNode(NodeName);
	}

    public static byte[] ReadBytes(string filePath)
    {
        return File.ReadAllBytes(filePath);
    }

	/// <summary>
	/// 
	/// 写文件
	/// </summary>
	/// <param name="filePath">File path.</param>
	/// <param name="bytes">Bytes.</param>
    public static void  WriteBytes(string filePath, byte[] bytes)
    {
		// Only forward slashes are recognised, and a path with no '/' makes Substring throw.
		// Missing parent folders are created, and an existing file is overwritten.
		string filePath_dir = filePath.Substring(0,filePath.LastIndexOf('/'));
		if(!Directory.Exists(filePath_dir))
		{
			Directory.CreateDirectory(filePath_dir);
		}

		File.WriteAllBytes(filePath, bytes);
    }
}
class Job
{
	public const int ZHANSHI_INDEX = 100;
	public const int FASHI_INDEX = 101;
	public const int DAOSHI_INDEX = 102;
	public const string NAN_FASHI = "nanfashi";
	public const string NAN_FASHI_DISABLE = "nanfashi_1";
	public const string NAN_ZHANSHI = "nanzhanshi";
	public const string NAN_ZHANSHI_DISABLE = "nanzhanshi_1";
	public const string NAN_DAOSHI = "nandaoshi";
	public const string NAN_DAOSHI_DISABLE = "nandaoshi_1";
	public const string Nv_FASHI = "nvfashi";
	public const string Nv_FASHI_DISABLE = "nvfashi_1";
	public const string Nv_ZHANSHI = "nvzhanshi";
	public const string Nv_ZHANSHI_DISABLE = "nvzhanshi_1";
	public const string Nv_DAOSHI = "nvdaoshi";
	public const string Nv_DAOSHI_DISABLE = "nvdaoshi_1";
	public const string JOB_FASHI = "fashi";
	public const string JOB_FASHI_DISABLE = "fashi_1";
	public const string JOB_DAOSHI = "daoshi";
	public const string JOB_DAOSHI_DISABLE = "daoshi_1";
	public const string JOB_ZHANSHI = "zhanshi";
	public const string JOB_ZHANSHI_DISABLE = "zhanshi_1";
	public Job(){}
}

class Sex
{
	public const int NAN = 200;
	public const int NV = 201;
	public Sex(){}
}

class AutoConnectState
{
	//无状态
	public const int NONE = 0;
	//正在通知
	public const int NOTICE = 1;
	//正在选择服务器
	public const int SELECTSERVER = 2;
	//正在选择角色
	public const int SELECTCHAR = 3;
	//创建角色界面
	public const int CREATECHAR = 4;
	//重新进入游戏
	public const int ENTERGAME = 5;
	
	public AutoConnectState(){}
}
