/*
 * Renders one chat message in an NGUI label with inline emoticon and VIP sprites, and handles
 * clicks on it. init optionally blanks the VIP tag, configures the label and calls RealDecodeEmo.
 * RealDecodeEmo records each [%n%] code's character position in the symbol-stripped text and
 * replaces the code with two full-width spaces. When codes or a VIP tag are present, it schedules
 * fillEmo 0.1 s later, which measures character corners through NGUIText and clones the inactive
 * emoOrigin sprite over each recorded position. The Attach methods stack messages and size a
 * padded BoxCollider for OnClick.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class ChatText : MonoBehaviour
{
	public UIPanel panel;
    public UILabel label;
    public UISprite emoOrigin;
    protected ChatEventHandler handler;
	
	/// <summary>
	/// Scratch buffers shared by every instance; fillEmo clears them before each measurement, so
	/// they only hold the latest one.
	/// </summary>
	protected static BetterList<Vector3> verts = new BetterList<Vector3>();
	protected static BetterList<int> indices = new BetterList<int> ();
	/// <summary>
	/// Matches an emoticon code made of "[%", one or two digits and "%]", for example "[%7%]" or
	/// "[%12%]".
	/// </summary>
	public static Regex regex = new Regex(@"\[%\d{1,2}%]");
	
	protected List<KeyValuePair<int, string>> emos;
	protected volatile bool isDecoded = false;

    protected int VIPIconIndex = -1;

    protected string NonEmoString = string.Empty;

    /// <summary>
    /// Index of "[VIP]" in the stripped text; only values above 0 make RealDecodeEmo schedule
    /// fillEmo and make BuildVIP place the sprite.
    /// </summary>
    protected int vipindex = -1;
	// Use this for initialization
	void Start ()
	{
	    if (isDecoded == false)
            StartCoroutine(decodeEmo());

	}

	/// <summary>
	/// Allocates a fresh emos list before RealDecodeEmo, so indices from an earlier init are
	/// discarded; sprites built earlier stay as children, and Trumpet deletes the numerically named
	/// ones.
	/// </summary>
	public void init(ChatEventHandler handler, int fontSize, int width, int type, string text, bool showVIP = false)
	{
	    this.handler = handler;

	    if (type == 6)
	    {
	    }

	    if (showVIP)
	    {
	        text = DecodeVIP(text);
	    }
	    
		label.fontSize = fontSize;
		label.width = width;
		label.text = text;
		emoOrigin.atlas = handler.GetFaceAtlas();
		
		emos = new List<KeyValuePair<int, string>>();
		RealDecodeEmo();

		label.keepCrispWhenShrunk = UILabel.Crispness.Never; //ja tama je divna stvar >.> toto som nastavil kvoli phone emulatoru, ked ho nemam nema to vplyv na build
	}
	
    protected string DecodeVIP(string text)
    {
        // Only the text from the first colon onward is searched, so the colored VIP mark must
        // follow the nickname's colon; without a colon or without the mark, the text is returned
        // unchanged.
        int colonIndex = text.IndexOf(":");

        if (colonIndex < 0)
        {
            return text;
        }
        
        string afterNickname = text.Substring(colonIndex);

        int vipMarkIndex = afterNickname.IndexOf("[ff9900] [VIP][-]");

        if (vipMarkIndex < 0)
        {
            return text;
        }
        
        NonEmoString = NGUIText.StripSymbols(text);//可以查出[VIP][-]之类的格式

        vipindex = NonEmoString.IndexOf("[VIP]");

        if (vipindex > 0)
        {
            // Every "[VIP]" is replaced, so the five-character tag shrinks to two blank
            // characters, which BuildVIP later covers with the vip sprite.
            text = text.Replace("[VIP]", "　　");
        }

        return text;
    }
    

    public void AttachChatTextTop(ChatText target)
	{
		Vector3 pos = target.transform.localPosition;
		Vector3 newpos = new Vector3 (pos.x, pos.y + target.RealHeight (), 0);
		label.transform.localPosition = newpos;
		
		BoxCollider bc = label.GetComponent<BoxCollider>();
		// The collider spans from 5 below the label's origin to 15 above its height: a height of
		// 40 gives center y 25 and size 60, covering -5 to 55.
		bc.center = new Vector3(label.width * 0.5f, label.height * 0.5f + 5, 0);
		bc.size = new Vector3(label.width,label.height + 20,0);
	}
	
	public IEnumerator AppendAttachChatTextTop (ChatText target)
	{
		yield return 0;
		Vector3 tPos = target.transform.localPosition;
		Vector3 newpos = new Vector3 (tPos.x, tPos.y + target.RealHeight (), 0);
		label.transform.localPosition = newpos;
		
		BoxCollider bc = label.GetComponent<BoxCollider>();
		bc.center = new Vector3(label.width * 0.5f, label.height * 0.5f + 5, 0);
		bc.size = new Vector3(label.width,label.height + 20,0);
	}

    //为无滚动条的面板添加聊天消息，放入1个小标签里。
	public void AttachPanel(UIPanel target)
	{
		panel = target;
		Vector4 clipRegion = target.baseClipRegion;
		Vector2 panelPos = target.transform.localPosition;
		Vector3 newPos = new Vector3(panelPos.x + (clipRegion.x) - (clipRegion.z * 0.5f), panelPos.y + (clipRegion.y) - (clipRegion.w * 0.5f), 0);
		label.transform.localPosition = newPos;

		BoxCollider bc = label.GetComponent<BoxCollider>();
		bc.center = new Vector3(label.width * 0.5f, label.height * 0.5f + 5, 0);
		bc.size = new Vector3(label.width, label.height+20, 0);
	}
	
	protected virtual IEnumerator decodeEmo ()
	{
        yield return 0;
        
        if (isDecoded == true)
            yield break;
        
        isDecoded = true;

        RealDecodeEmo();
        label.spacingY = 22;
	}

    protected void RealDecodeEmo()
    {
       label.UpdateNGUIText(); //存储弄进去的东西的信息

       NonEmoString = NGUIText.StripSymbols(label.processedText);//可以查出[VIP][-]之类的格式

        MatchCollection matches = regex.Matches(NonEmoString);//可以查出[%00%]格式

        // Each code shrinks to two characters in the displayed text, so later indices shift left
        // by its length minus 2. For "ab[%12%]cd[%3%]", the first code at 2 with length 6 is saved
        // at 2 and offset becomes 4. The second code at 10 is saved at 6, which is the first blank
        // after "cd" in "ab", two blanks, "cd".
        int offset = 0;

        for (int i = 0; i < matches.Count; i++)
        {
            SaveIndex(matches[i].Index - offset, matches[i].Value);

            offset += matches[i].Length - 2;
        }


        label.text = regex.Replace(label.processedText, "　　");

        if (emos.Count > 0 || vipindex>0)
        {
            label.spacingY = 22;
            // Cancelling first keeps at most one pending fillEmo, so repeated decodes within 0.1 s
            // build the sprites only once.
            CancelInvoke("fillEmo");
            Invoke("fillEmo", 0.1f);
        }
    }

	protected void SaveIndex (int index, string emoCode)
	{
		string temp = emoCode.Substring (2, emoCode.Length - 4);
		emos.Add(new KeyValuePair<int, string>(index, temp));
	}
	
	protected void fillEmo ()
	{
		NonEmoString = NGUIText.StripSymbols(label.processedText);//可以查出[VIP][-]之类的格式

		verts.Clear(); 
		indices.Clear();
		
		label.UpdateNGUIText();
		
		NGUIText.PrintExactCharacterPositions(NonEmoString, verts, indices);

		BuildVIP();
		Vector4 xywh = new Vector4();
		for (int i = emos.Count - 1; i >= 0; i--)
		{

			xywh = findXYWH(emos[i].Key, xywh);
			string name = emos[i].Value;
		
			buildEmoticon(xywh, name);

		}
		AfterFill();
	}

    private void BuildVIP()
    {
        if (vipindex > 0)
        {
            Vector4 xywh = new Vector4();

            xywh = findXYWH(vipindex, xywh);

            GameObject go = buildEmoticon(xywh, "vip");

            go.GetComponent<UISprite>().MakePixelPerfect();//规划像素
            Vector3 gopos = go.transform.localPosition;
            go.transform.localPosition = new Vector3(gopos.x - 10,gopos.y,gopos.z);//微调
        }
    }

    private GameObject buildEmoticon(Vector4 xywh, string name)
    {
        // The sprite name is set on the template before cloning, so the copy starts with the right
        // sprite; the clone is named after it, for example "12" or "vip", and AfterFill and
        // Trumpet match on that name.
        emoOrigin.spriteName = name;
        GameObject go = NGUITools.AddChild(gameObject, emoOrigin.gameObject);
        go.transform.localPosition = new Vector3(xywh.x + 2, label.height + xywh.y + xywh.z * 0.5f, 0);
        go.SetActive(true);//sir, u must promise the emoOrigin object is NOT active, or this wont work.
        go.name = name;

        return go;
    }

    private Vector4 findXYWH(int indices_index, Vector4 xywh)
    {
        // Character i's corners sit at verts[2i] and verts[2i+1]; for i = 3 these are verts[6] and
        // verts[7], and z and w hold their x and y differences.
        int doubleIndex = indices_index << 1;
        xywh.x = verts[doubleIndex].x;
        xywh.y = verts[doubleIndex].y;
        xywh.z = verts[doubleIndex + 1].x - xywh.x;
        xywh.w = verts[doubleIndex + 1].y - xywh.y;

        return xywh;
    }

    //计算点击的区域，在chat面板上不好点击内容，增加了取周围一个区域，解决这个问题
    void OnClick()
	{
		Vector2 currentPos = transform.InverseTransformPoint(UICamera.lastWorldPosition);

		string tUrl = null;
        string tUrl1 = null;
        string tUrl2 = null;

        // Tries the exact point first, then points 20 units below and above it. If both probes hit
        // the same URL, that URL is used; if they hit different URLs, none is used; if only one
        // hits, that one is used.
        tUrl = label.GetUrlAtPosition(currentPos);

	    if (tUrl == null)
	    {
            tUrl1 = label.GetUrlAtPosition(currentPos + new Vector2(0,-20));//取一个区域
            tUrl2 = label.GetUrlAtPosition(currentPos + new Vector2(0, 20));

	        if (tUrl1 != null && tUrl2 != null)    
	        {
	            if (tUrl1 == tUrl2)
	            {
                    tUrl = tUrl1;
                }
            }else if (tUrl1 != null)
	        {
	            tUrl = tUrl1;
	        }else if (tUrl2 != null)
	        {
	            tUrl = tUrl2;
	        }
        }

        if (tUrl != null )
		{
			handler.HadleLink(tUrl,this);
		}else
		{
			UIMsgReceive tmessage = Global.mUIReceive.GetComponent<UIMsgReceive>();
		    if (tmessage.UIPanelState != (int)UIPanelState.CHATSETTING)
		    {
                InterSource.Msgparam mp = new InterSource.Msgparam();
                mp.msgType = (int)EnumUItoUI.CHAT_SETTINGCHANGEUIPANEL_TOUPANNEL_Show;
                Global.mUIReceive.gameObject.SendMessage("uiToui", mp);
            }

			
		}
	}

	public virtual int RealHeight ()
	{
		if (isDecoded == false)
			return label.height + 20;
		return label.height;
	}
	
	public virtual void AfterFill ()
	{
	}
}
