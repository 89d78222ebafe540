/*
 * Runs the login screen: it shows the background, handles the login buttons, connects and
 * authenticates against the game server, checks resource versions, reports character creation and
 * deletion over HTTP, and drives an announcement board. The board fetches a notice list, shows
 * time-valid entries as stacked prefabs, slides to a detail view with iTween, and has two text
 * tabs whose long content is split into pages. The HTTP coroutines share one host-selection
 * pattern: the PlayerPrefs key "best_ip" first, then each entry of mAllIPList, caching the first
 * host that answers, and config.severurl when the list is empty. Update runs the timers that
 * depend on shared flags: the 15-second network watchdog (mCheckNet), the 8-second connect timeout
 * (mStartConnect), the UI camera zoom (startChange), the back-label and arrow animations, and FAQ
 * paging. Which tab is selected is read back from the sprite names "biapqian_a" (selected) and
 * "biapqian_b" (unselected), so those names are state, not just looks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System;
using System.Security.Cryptography;
using LitJson;
using System.Text;
using System.IO;
using InterSource;

/// <summary>
/// MonoBehaviour whose public GameObject, widget and label fields are wired from the scene; Start
/// dereferences many of them, so each must be assigned before the object starts.
/// </summary>
public class LoginController : MonoBehaviour 
{
    /// <summary>
    /// Server state that EnterGame tears down with DestroyTheEnd before it opens a new connection.
    /// </summary>
    public ServerData mServerData = new ServerData();
    /// <summary>
    /// Filled only by PostBullentinData when auto_show is true, sorted, and turned into one prefab
    /// per entry; more than four entries turns on list scrolling.
    /// </summary>
    public List<BullentinData> mBullentinDataList = new List<BullentinData>();
    /// <summary>
    /// Sent as "servernum" in the authentication request and as "zoneid" in the character add,
    /// delete and player reports.
    /// </summary>
    public string mServerID = string.Empty;
    public GameObject QQButton;
    public GameObject WeiChatButton;
    public GameObject GameCon;
    public GameObject LittleMap;
    public GameObject mBg;
    public GameObject mAuthenTips;
    public GameObject mServerFullTips;
    public GameObject BullentinPanel;
    public GameObject BullentinListAndDetail;
    public GameObject GGPrefab;
    public GameObject jinruyouxi_button;
    public UISprite mBullentinJiantou;
    public UISprite GGButtonBG;
    public UISprite AboutGameButtonBG;
    public UISprite FAQButtonBG;
    public UITexture StaticBG;
    public UILabel tipsText;
    public UILabel AboutandFAQTitle;
    public UILabel AboutandFAQDesp;
    public UILabel DetailName;
    public UILabel DetailDesp;
    public UILabel DetailTime;
    public UILabel DetailBack;
    public Transform BullentinTran;
    public Transform PrefTran;
    public Transform DetailDespTran;
    public UIScrollBar GGScrollBar;
    public UIScrollBar DetailScrollBar;
    public BoxCollider BullentinBGCollider;
    /// <summary>
    /// Static, so any script can set it; while it is true Update steps the UI camera's orthographic
    /// size toward DisplayMap.ChangeCameraParam, and it clears itself on arrival.
    /// </summary>
    public static bool startChange = false;
    public TaskLabelData mTaskLabels;
    public string mPassword;
    public string mCharacterName;
    public string mUrl;
    public string mUid;
    public string mSession_id;
    public string mPid;
    public float connectTime;
    /// <summary>
    /// Unscaled seconds since mStartConnect was set; Update fires the connect-failed message once
    /// this reaches 8.
    /// </summary>
    public float mConnectTime;
    public bool IsCutover;
    public bool CutoverOver;
    /// <summary>
    /// Set by EnterGame and GETVesion when a new InterClient is created; Connect clears it, which
    /// ends the 8-second timeout.
    /// </summary>
    public bool mStartConnect;
    /// <summary>
    /// While true, Update counts mCheckNetTime toward 15 seconds and then tears the client down;
    /// GET clears it when verification fails.
    /// </summary>
    public bool mCheckNet;
    public string ItunsURL { get; set; }
    string AboutGameString;
    string FAQString;
    string mIPAddr;
    string DetailContent;
    string AboutGameggID;
    string FAQVersion;
    string AboutGameVersion;
    /// <summary>
    /// Starts empty so FAQ_Click does nothing until a type "12" notice entry has supplied an id.
    /// </summary>
    string FAQggID = string.Empty;
    /// <summary>
    /// Frame index 0 to 3 for the detail back label; each value adds one chevron before the text.
    /// </summary>
    int ArrowCount = 0;
    /// <summary>
    /// 0 for the notice list, 1 for the about-game tab and 2 for the FAQ tab; GetContent uses it to
    /// pick the cache folder and SetAboutGameOrFAQContent uses it to pick the tab sprites and
    /// title.
    /// </summary>
    int AboutOrFAQ = 0;
    /// <summary>
    /// Number of 3900-character pages in AboutFAQDesp; paging in Update runs only when this is
    /// above 1.
    /// </summary>
    int TotalPage = 0;
    /// <summary>
    /// 1-based key of the page currently in AboutandFAQDesp; SetFAQDragable moves it by one in
    /// either direction.
    /// </summary>
    int CurPage = 1;
    /// <summary>
    /// Duration in seconds of the iTween slide between the list and the detail view, in both
    /// directions.
    /// </summary>
    float ShowDetailTime = 0.3f;
    /// <summary>
    /// Seconds between steps of the back-label chevron animation.
    /// </summary>
    float ArrowCountTime = 0.3f;
    float Change_time;
    float BackLabelChangeTime;
    float mCheckNetTime;
    /// <summary>
    /// Last GGScrollBar value Update saw, compared with the current value to tell scrolling down
    /// from scrolling up during FAQ paging.
    /// </summary>
    float mScrollValue;
    bool ShowDetail;
    /// <summary>
    /// Remembers whether the notice list needed its scroll bar, so GongGao_Click and DetailMoveIn
    /// can restore it after the detail view or a text tab hid it.
    /// </summary>
    bool ShowGGScrollBar;
    /// <summary>
    /// Page number (from 1) to raw text chunk; it is rebuilt from scratch each time
    /// SetAboutGameOrFAQContent runs.
    /// </summary>
    Dictionary<int, string> AboutFAQDesp = new Dictionary<int, string>();
    Recieve m_Recieve;
    UIMsgReceive _uiMsgRec;

    UIScrollView GGDrag;
    UIScrollView DetailDrag;
    UIScrollView AboutGameDrag;
    Transform AboutGameDragPos;
    UIPanel AboutGameDragPanel;

    /// <summary>
    /// Candidate server hosts read once in Start; the HTTP coroutines try them in order when the
    /// cached "best_ip" host fails or is missing.
    /// </summary>
    IpAddr[] mAllIPList;

    void Awake() 
    {
        // Awake runs before Start, so the background is in place before any other setup on this
        // object.
        ShowStaticBG();
    }
	// Use this for initialization
	void Start () {
		QQButton.SetActive(true);
		WeiChatButton.SetActive(true);
        // Fetched once here; every later request coroutine reads this cached array.
        mAllIPList = Initializer.GetInstance().GetAllIps();

        // Looks the receiver up by object name, so the scene must contain an object named
        // AF_Recieve that carries a Recieve component.
        m_Recieve = GameObject.Find("AF_Recieve").GetComponent<Recieve>();

        _uiMsgRec = Global.mUIReceive.GetComponent<UIMsgReceive>();
        // Copies the pending camera-size flag so Update starts the zoom animation on the first
        // frame if one is waiting.
        startChange = DisplayMap.ChangeCameraSize;//UI相机移到保存的大小
        // Stretches the board's background collider across the screen anchors: width is right x
        // minus left x and height is top y minus down y, so anchors at plus and minus 640 and plus
        // and minus 360 give 1280 by 720.
        BullentinBGCollider.size = new Vector3(_uiMsgRec.rightAnchor.transform.localPosition.x - _uiMsgRec.leftAnchor.transform.localPosition.x, _uiMsgRec.TopAnchor.transform.localPosition.y - _uiMsgRec.DownAnchor.transform.localPosition.y,0);
        Invoke("CheckIsNoNetwork",2);
        GGScrollBar.barSize = 0.1556f;
        GGScrollBar.Karl_IsChange = true;
        DetailScrollBar.barSize = 0.2336f;
        DetailScrollBar.Karl_IsChange = true;
        // Caches the three scroll views; the about/FAQ view is the parent of the description
        // label, and its transform and panel are moved directly when pages change.
        GGDrag = BullentinTran.GetComponent<UIScrollView>();
        DetailDrag = DetailDespTran.GetComponent<UIScrollView>();
        AboutGameDrag = AboutandFAQDesp.transform.parent.GetComponent<UIScrollView>();
        AboutGameDragPos = AboutGameDrag.GetComponent<Transform>();
        AboutGameDragPanel = AboutGameDrag.GetComponent<UIPanel>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Network watchdog on scaled time (Time.deltaTime), so a time scale of zero freezes it,
        // unlike the connect timer below, which uses unscaled time.
        if (mCheckNet)
        {
            if (mCheckNetTime < 15f)
            {
                mCheckNetTime += Time.deltaTime;
            }
            else
            {
                // After 15 seconds the client is destroyed, the flag is cleared so the watchdog
                // fires only once, and the UI receiver gets the connect-failed message.
                mCheckNetTime = 0f;
                if (Global.mInterClient != null)
                {
                    Global.mInterClient.DestroyTheEnd();
                    Global.mInterClient = null;
                }
                
                mCheckNet = false;

                Msgparam msg = new Msgparam();
                msg.msgType = InterMsg.InterClient.UI_CONNECT_FAILED;
                Global.mUIReceive.SendMessage("uiToui", msg);
            }
        }
        else
        {
            // Resetting while idle means the next watchdog period starts from zero rather than
            // from a leftover count.
            mCheckNetTime = 0;
        }

        // Animates the "more below" arrow on the notice list or the tall text tabs and hides it
        // once the scroll bar is at the bottom, where 0.999 or more counts as the bottom.
        if (BullentinPanel.activeSelf && GGScrollBar.gameObject.activeSelf)
        {
            if (mBullentinDataList.Count > 4 || AboutandFAQDesp.height > 380 )
            {
                if (GGScrollBar.scrollValue >= 0.999f)
                {
                    mBullentinJiantou.gameObject.SetActive(false);
                }
                else
                {
                    mBullentinJiantou.gameObject.SetActive(true);
                    Vector3 pos = mBullentinJiantou.gameObject.transform.localPosition;
                    float posy = pos.y;
                    // The arrow falls 60 units per second and gains 2 alpha per second; from -246
                    // down to -293 is 47 units, so each cycle lasts about 0.78 seconds before it
                    // jumps back to -246 with alpha 0.
                    posy -= Time.deltaTime * 60;

                    // X and z are forced to 0, so the arrow only moves vertically.
                    mBullentinJiantou.gameObject.transform.localPosition = new Vector3(0, posy, 0);
                    mBullentinJiantou.alpha += Time.deltaTime * 2;
                    if (posy <= -293f)
                    {
                        mBullentinJiantou.gameObject.transform.localPosition = new Vector3(0, -246f, 0);
                        mBullentinJiantou.alpha = 0f;
                    }
                }
               
            }
        }
        // Same arrow animation for the detail view, with no entry-count check because
        // DetailMoveOut only shows this scroll bar when the text is tall enough.
        if (BullentinPanel.activeSelf && DetailScrollBar.gameObject.activeSelf)
        {
            if (DetailScrollBar.scrollValue >= 0.999f)
            {
                mBullentinJiantou.gameObject.SetActive(false);
            }
            else
            {
                mBullentinJiantou.gameObject.SetActive(true);
                Vector3 pos = mBullentinJiantou.gameObject.transform.localPosition;
                float posy = pos.y;
                posy -= Time.deltaTime * 60;

                mBullentinJiantou.gameObject.transform.localPosition = new Vector3(0, posy, 0);
                mBullentinJiantou.alpha += Time.deltaTime * 2;
                if (posy <= -293f)
                {
                    mBullentinJiantou.gameObject.transform.localPosition = new Vector3(0, -246f, 0);
                    mBullentinJiantou.alpha = 0f;
                }
            }

        }

        // The anchors stay active while the camera size animates and are hidden again when it
        // arrives.
        if (startChange)
        {
            _uiMsgRec.CenterAnchor.gameObject.SetActive(true);
            _uiMsgRec.leftAnchor.gameObject.SetActive(true);
            _uiMsgRec.rightAnchor.gameObject.SetActive(true);
            _uiMsgRec.TopAnchor.gameObject.SetActive(true);
            _uiMsgRec.DownAnchor.gameObject.SetActive(true);

            // At most one step of 0.005 per 0.02 unscaled seconds and at most one step per frame,
            // so going from 1.0 to 1.1 takes 20 steps, at least 0.4 seconds.
            Change_time += Time.unscaledDeltaTime;
            if (Change_time >= 0.02f)
            {
                // Grows when below the target; otherwise it shrinks, so a size already equal to
                // the target takes one step down, drops below it and is clamped back, which ends
                // the animation.
                if (DisplayMap.ChangeCameraParam > UICamera.mainCamera.orthographicSize)
                {
                    UICamera.mainCamera.orthographicSize += 0.005f;
                    Change_time = 0;

                    if (UICamera.mainCamera.orthographicSize >= DisplayMap.ChangeCameraParam)
                    {
                        // Overshoot is clamped to the exact target before the flag is cleared.
                        UICamera.mainCamera.orthographicSize = DisplayMap.ChangeCameraParam;
                        startChange = false;

                        _uiMsgRec.CenterAnchor.gameObject.SetActive(false);
                        _uiMsgRec.leftAnchor.gameObject.SetActive(false);
                        _uiMsgRec.rightAnchor.gameObject.SetActive(false);
                        _uiMsgRec.TopAnchor.gameObject.SetActive(false);
                        _uiMsgRec.DownAnchor.gameObject.SetActive(false);
                    }
                }
                else
                {
                    UICamera.mainCamera.orthographicSize -= 0.005f;
                    Change_time = 0;
                    if (UICamera.mainCamera.orthographicSize <= DisplayMap.ChangeCameraParam)
                    {
                        UICamera.mainCamera.orthographicSize = DisplayMap.ChangeCameraParam;
                        startChange = false;
                        
                        _uiMsgRec.CenterAnchor.gameObject.SetActive(false);
                        _uiMsgRec.leftAnchor.gameObject.SetActive(false);
                        _uiMsgRec.rightAnchor.gameObject.SetActive(false);
                        _uiMsgRec.TopAnchor.gameObject.SetActive(false);
                        _uiMsgRec.DownAnchor.gameObject.SetActive(false);
                    }
                }
            }
        }

        // Connect timeout on unscaled time: 8 seconds after EnterGame or GETVesion without a call
        // to Connect, a connect-failed message is sent.
        if (mStartConnect)
        {
            if (mConnectTime < 8f)
            {
                mConnectTime += Time.unscaledDeltaTime;
            }
            else
            {
                mConnectTime = 0;
                mStartConnect = false;

                // If the UI receiver still has a login panel, the timeout ends quietly; the flag
                // and timer are already reset, so it will not fire again.
                UIMsgReceive uiMsgReceive = Global.mUIReceive.GetComponent<UIMsgReceive>();
                if (uiMsgReceive != null)
                {
                    if (uiMsgReceive.loginPanel != null)
                    {
                        return;
                    }
                }

                Msgparam msg = new Msgparam();
                msg.msgType = InterMsg.InterClient.UI_CONNECT_FAILED;
                Global.mUIReceive.SendMessage("uiToui", msg);
            }
        }
       
        // While the detail view is open, the back label cycles through zero to three chevrons
        // every ArrowCountTime seconds, wrapping from 3 back to 0.
        if (ShowDetail)
        {
            BackLabelChangeTime += Time.unscaledDeltaTime;
            if (BackLabelChangeTime >= ArrowCountTime)
            {
                BackLabelChangeTime = 0;
                switch (ArrowCount)
                {
                    case 0:
                        DetailBack.text = "点击返回";
                        break;
                    case 1:
                        DetailBack.text = "< 点击返回";
                        break;
                    case 2:
                        DetailBack.text = "<< 点击返回";
                        break;
                    case 3:
                        DetailBack.text = "<<< 点击返回";
                        break;
                }
                ArrowCount++;
                if (ArrowCount > 3)
                {
                    ArrowCount = 0;
                }
            }
        }

        // FAQ paging runs only while the FAQ tab sprite is selected and the content has more than
        // one page; reaching either end of the scroll bar swaps in the next or previous page.
        if (FAQButtonBG.spriteName == "biapqian_a" && AboutFAQDesp != null && TotalPage > 1)
        {
            // A rise in the scroll value means the user is scrolling down; a page change starts
            // only when the value lands on exactly 1 and a later page exists.
            if (GGScrollBar.value > mScrollValue)
            {
                mScrollValue = GGScrollBar.value;
                if (mScrollValue == 1f)
                {   
                    if (CurPage < TotalPage)
                    {
                        // The spring is stopped and destroyed and the scroll bar detached, so
                        // nothing moves the view while SetFAQDragable repositions it.
                        SpringPanel aboutGameSpringPanel = AboutGameDrag.GetComponent<SpringPanel>();
                        if(aboutGameSpringPanel != null)
                        {
                            if(aboutGameSpringPanel.enabled)
                            {
                                aboutGameSpringPanel.target = new Vector3(0f,-210f,0f);
                                aboutGameSpringPanel.enabled = false;
                            }
                            GameObject.Destroy(aboutGameSpringPanel);
                        }
                        
                        AboutGameDrag.verticalScrollBar = null;

                        AboutGameDrag.restrictWithinPanel = GGScrollBar.enabled = AboutGameDrag.enabled = false;
                        // Started by name so the StopCoroutine(string) calls here and in the tab
                        // handlers can cancel it; Unity only stops coroutines by name when they
                        // were started by name.
                        StopCoroutine("SetFAQDragable");
                        StartCoroutine("SetFAQDragable", 1);
                    }
                }
            }
            // A fall to exactly 0 while a previous page exists loads that page with the view
            // placed at its bottom.
            if (GGScrollBar.value < mScrollValue)
            {
                mScrollValue = GGScrollBar.value;
                if (mScrollValue == 0f)
                {   
                    if (CurPage > 1)
                    {
                        SpringPanel aboutGameSpringPanel = AboutGameDrag.GetComponent<SpringPanel>();
                        if(aboutGameSpringPanel != null)
                        {
                            if(aboutGameSpringPanel.enabled)
                            {
                                aboutGameSpringPanel.target = new Vector3(0f,6837+210f,0f);
                                aboutGameSpringPanel.enabled = false;
                            }
                            GameObject.Destroy(aboutGameSpringPanel);
                        }
                        
                        AboutGameDrag.verticalScrollBar = null;

                        AboutGameDrag.restrictWithinPanel = GGScrollBar.enabled = AboutGameDrag.enabled = false;
                        StopCoroutine("SetFAQDragable");
                        StartCoroutine("SetFAQDragable", 0);
                    }
                }
            }
        }
	}
    /// <summary>
    /// 设置Description,可上下滑动
    /// </summary>
    /// <param name="UporDown"></param>
    /// <returns></returns>
    IEnumerator SetFAQDragable(int UporDown)
    {
        // Waits 0.1 seconds of scaled time; dragging and the scroll bar stay disabled from Update
        // until the end of this method.
        yield return new WaitForSeconds(0.1f);

        switch (UporDown)
        {
            // Previous page: the view is placed at its bottom with scroll value 1, local y
            // 6837+210 = 7047 and clip offset -6837-210-210 = -7257, so reading continues upward
            // from the end of that page.
            case 0:
                if(AboutFAQDesp.ContainsKey(CurPage - 1))
                {
                    AboutandFAQDesp.text = TipStringHander(AboutFAQDesp[CurPage - 1]);    
                }
                GGScrollBar.value = mScrollValue = 1f;//手动设置Scrollbar的slider到最低点
                AboutGameDragPos.localPosition = new Vector3(0,6837+210,0f);
                AboutGameDragPanel.clipOffset = new Vector2(0f, -6837-210-210);
                // CurPage changes even when the key is missing; the label then keeps the old text
                // but the page counter still moves.
                CurPage--;
                break;
            // Next page: the view goes back to the top, y -210 with a zero clip offset, which
            // matches the top position AboutGame_Click and FAQ_Click set.
            case 1:
                if (AboutFAQDesp.ContainsKey(CurPage + 1))
                {
                    AboutandFAQDesp.text = TipStringHander(AboutFAQDesp[CurPage + 1]);
                }
                GGScrollBar.value = mScrollValue = 0f;//手动设置Scrollbar的slider到最高点
                AboutGameDragPos.localPosition = new Vector3(0, 0-210, 0f);
                AboutGameDragPanel.clipOffset = Vector2.zero;
                CurPage++;
                break;
            default:
                break;
        }
        // The collider is resized to the new text before the scroll bar, panel restriction and
        // dragging are turned back on.
        AboutandFAQDesp.ResizeCollider();

        AboutGameDrag.verticalScrollBar = GGScrollBar;
        AboutGameDrag.restrictWithinPanel = GGScrollBar.enabled = AboutGameDrag.enabled = true;
    }
    void CheckIsNoNetwork()
    {
    }

    /// <summary>
    /// 获取游戏公告数据
    /// </summary>
    /// <param name="auto_show">是否是自动显示</param>
    /// <returns></returns>
    IEnumerator PostBullentinData(bool auto_show)
    {
        // The channel string is split on '_': "a_b" gives operating "a" and platform "b", "a_b_c"
        // also gives "a" and "b", and a channel with no underscore leaves both empty.
        string channel = m_Recieve.getChannel();
        string operating = string.Empty;
        string platform = string.Empty;
        string extra = Recieve.GetSDKValue("SDK_LOGIN_EXTRA");
        string uid = m_Recieve.uid;

        if (!string.IsNullOrEmpty(channel))
        {
            string[] data = channel.Split('_');
            if (data.Length > 1)
            {
                operating = data[0];
                platform = data[1];
            }
        }
        WWWForm form = new WWWForm();
        form.AddField("func", "getNoticeList");
        form.AddField("operating", operating);
        form.AddField("platform", platform);
        form.AddField("extra", extra);
        form.AddField("uid", uid);

        WWW getData = null;
        bool findIP = false;

        // The cached host is tried first; on an error the loop below scans the whole list again.
        if (PlayerPrefs.HasKey("best_ip"))
        {
            getData = new WWW("http://" + PlayerPrefs.GetString("best_ip") + "/server/getjson.php", form);
            yield return getData;
            if (getData.error == null)
            {
                findIP = true;
            }
        }
        if (!findIP)
        {
            if (mAllIPList != null && mAllIPList.Length > 0)
            {
                // Hosts are tried in order and the first one without an error becomes the new
                // "best_ip"; if all fail, getData holds the last failed request and the error
                // check below skips the parsing.
                foreach (var ip in mAllIPList)
                {
                    getData = new WWW("http://" + ip.Ip + "/server/getjson.php", form);
                    yield return getData;
                    if (getData.error != null)
                    {
                        continue;
                    }
                    else
                    {
                        PlayerPrefs.SetString("best_ip", ip.Ip);
                        break;
                    }
                }
            }
            else
            {
                // The fallback request is created here but awaited only by the yield below.
                getData = new WWW(config.severurl, form);
            }
        }

        if (getData != null)
        {
            // For the config.severurl request this is the wait that completes it; the other
            // requests finished inside the branches above.
            yield return getData;

            if (getData.error == null)
            {
                // An empty body, or any body containing the text "null" anywhere, including inside
                // a title, is dropped whole, so the board is not updated at all.
                if (!string.IsNullOrEmpty(getData.text) && !getData.text.Contains("null"))
                {
                    // The body is read as a JSON array of notice objects; elements without a
                    // "type" key are skipped.
                    JsonData jsons = JsonMapper.ToObject(getData.text);

                    for (int i = 0; i < jsons.Count; i++)
                    {
                        JsonData json = jsons[i];
                        string type = string.Empty;
                        if (JsonDataContainsKey(json, "type"))
                        {
                            type = (string)json["type"];

                            string ggid = string.Empty;
                            string starttime = string.Empty;
                            string endtime = string.Empty;
                            string title = string.Empty;
                            string url = string.Empty;

                            if (JsonDataContainsKey(json, "ggid"))
                            {
                                ggid = (string)json["ggid"];
                            }
                            if (JsonDataContainsKey(json, "starttime"))
                            {
                                starttime = (string)json["starttime"];
                            }
                            if (JsonDataContainsKey(json, "endtime"))
                            {
                                endtime = (string)json["endtime"];
                            }
                            if (JsonDataContainsKey(json, "title"))
                            {
                                title = (string)json["title"];
                            }
                            if (JsonDataContainsKey(json, "url"))
                            {
                                url = (string)json["url"];
                            }
                            // Types "11" and "12" only set the about-game and FAQ tab titles, ids
                            // and versions and never reach the list; "21" (text) and "22" (image
                            // link) become list entries; any other type is skipped.
                            switch (type)
                            {
                                case "11":
                                    if (!string.IsNullOrEmpty(title))
                                    {
                                        AboutGameString = TipStringHander(title);
                                    }
                                    if (!string.IsNullOrEmpty(ggid))
                                    {
                                        AboutGameggID = ggid;
                                    }
                                    if (JsonDataContainsKey(json, "ver"))
                                    {
                                        AboutGameVersion = (string)json["ver"];
                                    }
                                    continue;
                                case "12":
                                    if (!string.IsNullOrEmpty(title))
                                    {
                                        FAQString = TipStringHander(title);
                                    }
                                    if (!string.IsNullOrEmpty(ggid))
                                    {
                                        FAQggID = ggid;
                                    }
                                    if (JsonDataContainsKey(json, "ver"))
                                    {
                                        FAQVersion = (string)json["ver"];
                                    }
                                    continue;
                                case "21"://文本
                                    break;
                                case "22"://图片链接
                                    break;
                                default:
                                    continue;
                            }
                            BullentinData data = new BullentinData();
                            if (!string.IsNullOrEmpty(ggid))
                            {
                                // A non-numeric ggid leaves the id at 0, because TryParse writes 0
                                // to its out argument on failure, overwriting the -1.
                                int id = -1;
                                int.TryParse(ggid, out id);
                                data.ggID = id;
                            }
                            if (!string.IsNullOrEmpty(type))
                            {
                                data.Type = type;
                            }
                            if (!string.IsNullOrEmpty(starttime))
                            {
                                data.startTime = starttime;
                            }
                            if (!string.IsNullOrEmpty(endtime))
                            {
                                data.endTime = endtime;
                            }
                            if (!string.IsNullOrEmpty(title))
                            {
                                data.title = title;
                            }
                            if (!string.IsNullOrEmpty(url))
                            {
                                data.textureUrl = url;
                            }

                            // Convert.ToDateTime throws on a string it cannot parse, which ends
                            // the coroutine partway through the list.
                            DateTime start = Convert.ToDateTime(data.startTime);
                            DateTime end = Convert.ToDateTime(data.endTime);
                            DateTime now = DateTime.Now;

                            // An entry is kept only when start is not after now and end is not
                            // before now, both bounds inclusive and in local time, and only on the
                            // auto_show path; manual fetches still refresh the tab headers.
                            if (DateTime.Compare(start, now) <= 0 && DateTime.Compare(end, now) >= 0)
                            {
                                if (auto_show)
                                {
                                    mBullentinDataList.Add(data);
                                }
                            }
                        }
                    }

                    // The response is released before the UI is rebuilt on the next frame.
                    if(getData != null && getData.assetBundle != null)
                    {
                        getData.assetBundle.Unload(false);
                    }
                    getData = null;
                    yield return null;

                    if (mBullentinDataList.Count > 0)
                    {
                        // The list is reset to y -45 with a zero clip offset and an 810 by 450
                        // clip range, restriction off and any spring removed, so leftover scroll
                        // motion does not carry into the new content.
                        BullentinTran.localPosition = new Vector3(0, -45f, 0f);
                        BullentinTran.GetComponent<UIScrollView>().restrictWithinPanel = false;
                        StopMoveDown();
                        UIPanel uiPanel = BullentinTran.GetComponent<UIPanel>();
                        if (uiPanel != null)
                        {
                            //reset clipOffset and clip Range
                            uiPanel.clipOffset = Vector2.zero;
                            uiPanel.clipRange = new Vector4(0f, 0f, 810f, 450f);
                        }

                        // Sorting uses BullentinData's own ordering, and SetGongGaoPrefab stacks
                        // the prefabs in that order.
                        mBullentinDataList.Sort();

                        //游戏还在加载画面，只是获取到公告数据后才显示公告面板
                        if (DisplayMap.mTarget == null)
                        {
                            // GongGao_Click returns early if the list tab is already selected;
                            // DetailMoveIn and the position reset still return the board to the
                            // list view.
                            GongGao_Click();
                            DetailMoveIn();
                            BullentinListAndDetail.transform.localPosition = Vector3.zero;
                            BullentinPanel.SetActive(true);
                        }

                        SetGongGaoPrefab();
                        // Restriction and the scroll bar reset are applied 0.05 seconds later,
                        // after the new prefabs are in place.
                        Invoke("GGCanDrag", 0.05f);
                    }
                    else
                    {
                        if (DisplayMap.mTarget == null)//游戏还在加载画面，只是获取到公告数据后才显示公告面板
                        {
                            BullentinPanel.SetActive(true);
                        }
                        // With no time-valid entries the board falls back to the about-game tab,
                        // and AboutGame_Click does nothing unless a type "11" entry supplied an
                        // id.
                        AboutGame_Click();
                    }
                }
            }
        }
        else
        {
            yield return null;
        }
    }

    void SetGongGaoPrefab()
    {
        // Prefabs stack downward from y 183: each text entry moves the next one down by its
        // background height plus 10, so a height of 80 places the next entry at 93; image entries
        // use the texture height, and any other type does not move the next one.
        float startY = 183;
        for (int i = 0; i < mBullentinDataList.Count; i++)
        {
            GameObject obj = Instantiate(GGPrefab) as GameObject;
            BullebtinPrefab prefab = obj.GetComponent<BullebtinPrefab>();
            // Named "ggID_title" under PrefTran; Close_Click is where these children are
            // destroyed.
            obj.name = mBullentinDataList[i].ggID + "_" + mBullentinDataList[i].title;

            obj.transform.parent = PrefTran;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(0, startY, 0);

            switch (mBullentinDataList[i].Type)
            {
                case "21"://文本
                    startY -= (prefab.BG.height + 10);
                    break;
                case "22"://图片链接                    
                    startY -= (prefab.mTexture.height + 10);
                    break;
            }

            prefab.SetData(gameObject, mBullentinDataList[i]);
        }

        // Up to four entries fit without scrolling; the choice is kept in ShowGGScrollBar so later
        // views can restore it.
        if(mBullentinDataList.Count > 4)
        {
            GGDrag.enabled = true;
            ShowGGScrollBar = true;
            GGScrollBar.gameObject.SetActive(true);
        }
        else
        {
            GGDrag.enabled = false;
            ShowGGScrollBar = false;
            GGScrollBar.gameObject.SetActive(false);
        }
        
    }
    //返回公告获取内容的处理，替换[br]为char(10)，由Label组件支持该标签，游戏直接使用引擎的Label并不支持[br]标签，逆转换由工具处理
    string TipStringHander(string desp)
    {
        // Null and empty input come back unchanged; "A[br]B" becomes "A", a newline, then "B".
        if (!string.IsNullOrEmpty(desp))
        {
            desp = desp.Replace("[br]", "\n");
        }
        return desp;
    }
    /// <summary>
    /// 是否自动获取公告
    /// </summary>
    /// <param name="auto_show"></param>
    public void GetBullentin(bool auto_show = false)
    {
        // Ignored while the board is open.
        if (BullentinPanel.activeSelf)
        {
            return;
        }

        if (auto_show)
        {
            // Only the automatic path clears the list, and only that path adds entries to it.
            mBullentinDataList.Clear();
        }

        StartCoroutine(PostBullentinData(auto_show));
    }
    public void StopMoveDown()
    {
        // Removes the list's SpringPanel so an unfinished spring does not pull the list away from
        // the position PostBullentinData has just set.
        SpringPanel spring = BullentinTran.GetComponent<SpringPanel>();
        if (spring != null)
        {
            GameObject.Destroy(spring);
        }
    }
    /// <summary>
    /// 设置公告可拖动
    /// </summary>
    void GGCanDrag()
    {
        // Turns back on the restriction PostBullentinData switched off, and scrolls to the top.
        GGDrag.restrictWithinPanel = true;
        GGScrollBar.value = 0f;
        if (!GGScrollBar.gameObject.activeSelf)//公告个数小于等于4个时隐藏进度条和箭头
        {
            mBullentinJiantou.gameObject.SetActive(false);
        }
        else
        {
            mBullentinJiantou.gameObject.SetActive(true);
        }
    }
    public void GongGao_Click()
    {
        // Selecting the tab that is already selected does nothing, because the selected sprite
        // name serves as the tab state.
        if(GGButtonBG.spriteName == "biapqian_a")
        {
            return;
        }

        AboutOrFAQ = 0;
        GGButtonBG.spriteName = "biapqian_a";        
        AboutGameButtonBG.spriteName = "biapqian_b";
        FAQButtonBG.spriteName = "biapqian_b";

        GGButtonBG.MakePixelPerfect();
        AboutGameButtonBG.MakePixelPerfect();
        FAQButtonBG.MakePixelPerfect();

        // Shows the list and detail container and hides the about/FAQ text panel.
        BullentinListAndDetail.SetActive(true);

        AboutandFAQTitle.transform.parent.gameObject.SetActive(false);
        HideDetail();       
        DetailScrollBar.gameObject.SetActive(false);

        GGScrollBar.value = 0f;
        if (ShowGGScrollBar)
        {
            GGDrag.enabled = true;
            GGScrollBar.gameObject.SetActive(true);
        }
        else
        {
            GGDrag.enabled = false;
            GGScrollBar.gameObject.SetActive(false);
        }
        // Ends any pending FAQ page swap so it cannot overwrite the text tab after switching away.
        StopCoroutine("SetFAQDragable");
    }
    public void AboutGame_Click()
    {
        if(AboutGameButtonBG.spriteName == "biapqian_a")
        {
            return;
        }
        // The tab stays inert until a type "11" notice entry has supplied its id.
        if(string.IsNullOrEmpty(AboutGameggID))
        {
            return;
        }
        AboutOrFAQ = 1;

        
        // Raises the loading indicator to depth 550 while content loads; SetAboutGameOrFAQContent
        // and the error path lower it back to depth 5.
        _uiMsgRec.SetDepth(_uiMsgRec.JiaZai, 550, 0);
        _uiMsgRec.JiaZai.SetActive(true);

        // Scroll state and view position are reset to the top before loading, to the same values
        // SetFAQDragable uses for a page's top.
        mScrollValue = GGScrollBar.value = 0f;        
        AboutGameDragPos.localPosition = new Vector3(0, 0-210, 0f);
        AboutGameDragPanel.clipOffset = Vector2.zero;

        // Restarting by name means a second click cancels the first download, but the tab sprites
        // switch only when content arrives, so the old tab looks selected until then.
        StopCoroutine("GetContent");
        StartCoroutine("GetContent", AboutGameggID);
        StopCoroutine("SetFAQDragable");
    }
    public void FAQ_Click()
    {
        if (FAQButtonBG.spriteName == "biapqian_a")
        {
            return;
        }
        // Needs a ggid from a type "12" entry.
        if (string.IsNullOrEmpty(FAQggID))
        {
            return;
        }
        AboutOrFAQ = 2;

        _uiMsgRec.SetDepth(_uiMsgRec.JiaZai, 550, 0);
        _uiMsgRec.JiaZai.SetActive(true);

        mScrollValue = GGScrollBar.value = 0f;
        AboutGameDragPos.localPosition = new Vector3(0, 0-210, 0f);
        AboutGameDragPanel.clipOffset = Vector2.zero;

        StopCoroutine("GetContent");
        StartCoroutine("GetContent", FAQggID);
    }
    IEnumerator GetContent(string ggID)
    {
        string localpath = string.Empty;
        switch (AboutOrFAQ)
        {
            case 1:
                // The cache file is named after the version sent with the notice list, so for FAQ
                // version "3" the file is cache/data/notice/faq/3.txt under Global.APP_Path; a new
                // version misses the cache and is downloaded.
                localpath = Global.APP_Path + "/cache/data/notice/aboutgame/" + AboutGameVersion.ToString() + ".txt";
                break;
            case 2:
                localpath = Global.APP_Path + "/cache/data/notice/faq/" + FAQVersion.ToString() + ".txt";
                break;
        }
        if (File.Exists(localpath))
        {
            // A cached file is decoded as UTF-8 and shown without any network request.
            SetAboutGameOrFAQContent(Encoding.UTF8.GetString(Global.ReadBytes(localpath), 0, Global.ReadBytes(localpath).Length));
        }
        else
        {
            
            string channel = m_Recieve.getChannel();
            string operating = string.Empty;
            string platform = string.Empty;
            string extra = Recieve.GetSDKValue("SDK_LOGIN_EXTRA");
            string uid = m_Recieve.uid;

            if (!string.IsNullOrEmpty(channel))
            {
                string[] data = channel.Split('_');
                if (data.Length > 1)
                {
                    operating = data[0];
                    platform = data[1];
                }
            }
            // Same request shape as the notice list, but with func "getNoticeContent" and the
            // tab's ggid.
            WWWForm form = new WWWForm();
            form.AddField("func", "getNoticeContent");
            form.AddField("operating", operating);
            form.AddField("platform", platform);
            form.AddField("ggid", ggID);
            form.AddField("extra", extra);
            form.AddField("uid", uid);

            WWW getData = null;
            bool findIP = false;

            if (PlayerPrefs.HasKey("best_ip"))
            {
                getData = new WWW("http://" + PlayerPrefs.GetString("best_ip") + "/server/getjson.php", form);
                yield return getData;
                if (getData.error == null)
                {
                    findIP = true;
                }
            }
            if (!findIP)
            {
                if (mAllIPList != null && mAllIPList.Length > 0)
                {
                    foreach (var ip in mAllIPList)
                    {
                        getData = new WWW("http://" + ip.Ip + "/server/getjson.php", form);
                        yield return getData;
                        if (getData.error != null)
                        {
                            continue;
                        }
                        else
                        {
                            PlayerPrefs.SetString("best_ip", ip.Ip);
                            break;
                        }
                    }
                }
                else
                {
                    getData = new WWW(config.severurl, form);
                }
            }

            if (getData != null)
            {
                yield return getData;
                // On a network error the loader is lowered and hidden and an alert is shown; the
                // tab selection and content stay as they were.
                if (getData.error != null)
                {
                    Debug.Log("getData.error = " + getData.error);
                    _uiMsgRec.SetDepth(_uiMsgRec.JiaZai, 5, 0);
                    _uiMsgRec.JiaZai.SetActive(false);
                    Global.Alert("网络异常！");
                }
                else
                {
                    // The text is shown first; then the tab's whole cache folder is deleted and
                    // only the new file is written, so older versions such as faq/2.txt are
                    // removed when faq/3.txt is saved.
                    SetAboutGameOrFAQContent(getData.text);
                    string dirPath = localpath.Substring(0, localpath.LastIndexOf('/'));
                    if (Directory.Exists(dirPath))
                    {
                        Directory.Delete(dirPath, true);
                    }
                    Global.WriteBytes(localpath, getData.bytes);
                }
            }
        }
    }
    void SetAboutGameOrFAQContent(string content)
    {
        // Lowers and hides the loading indicator raised by the tab click.
        _uiMsgRec.SetDepth(_uiMsgRec.JiaZai, 5, 0);
        _uiMsgRec.JiaZai.SetActive(false);

        // The tab sprites change here, after loading, rather than in the click handlers.
        GGButtonBG.spriteName = "biapqian_b";
        switch (AboutOrFAQ)
        {
            case 1:
                AboutGameButtonBG.spriteName = "biapqian_a";
                FAQButtonBG.spriteName = "biapqian_b";
                AboutandFAQTitle.text = AboutGameString;
                break;
            case 2:
                AboutGameButtonBG.spriteName = "biapqian_b";
                FAQButtonBG.spriteName = "biapqian_a";
                AboutandFAQTitle.text = FAQString;
                break;
        }
        GGButtonBG.MakePixelPerfect();
        AboutGameButtonBG.MakePixelPerfect();
        FAQButtonBG.MakePixelPerfect();

        BullentinListAndDetail.SetActive(false);

        AboutFAQDesp.Clear();
        // Content is cut into 3900-character pages: 8000 characters gives 8000 / 3900 = 2 with a
        // remainder, so 3 pages covering 0-3899, 3900-7799 and 7800-7999; exactly 7800 gives 2
        // pages; 3900 or fewer, including empty text, gives one page.
        int PageMaxNum = 3900;
        TotalPage = 0;
        if (content.Length <= PageMaxNum)
        {
            TotalPage = 1;
            AboutFAQDesp.Add(1, content);
        }
        else
        {
            if (content.Length % PageMaxNum == 0)
            {
                TotalPage = content.Length / PageMaxNum;
            }
            else
            {
                TotalPage = content.Length / PageMaxNum + 1;
            }

            for (int i = 1; i < TotalPage + 1; i++)
            {
                if (i == TotalPage)
                {
                    AboutFAQDesp.Add(i, content.Substring(PageMaxNum * (i - 1)));
                }
                else
                {
                    AboutFAQDesp.Add(i, content.Substring(PageMaxNum * (i - 1), PageMaxNum));
                }
            }
        }
        
        // Page 1 always exists, so this lookup cannot miss; empty text shows the no-content
        // placeholder instead.
        AboutandFAQDesp.text = TipStringHander(AboutFAQDesp[1]);
        CurPage = 1;
        if (string.IsNullOrEmpty(AboutandFAQDesp.text))
        {
            AboutandFAQDesp.text = "暂无内容";
        }

        AboutandFAQTitle.transform.parent.gameObject.SetActive(true);

        HideDetail();

        // Both scroll bars are reset and hidden; the list scroll bar comes back only when the
        // first page is taller than 380, which is also the height that starts the arrow animation
        // in Update.
        GGScrollBar.value = DetailScrollBar.value = 0f;
        GGScrollBar.gameObject.SetActive(false);
        DetailScrollBar.gameObject.SetActive(false);
        GGScrollBar.value = 0f;
        if (AboutandFAQDesp.height > 380)
        {
            AboutGameDrag.enabled = true;
            AboutandFAQDesp.ResizeCollider();
            GGScrollBar.gameObject.SetActive(true);
        }
        else
        {
            AboutGameDrag.enabled = false;
            GGScrollBar.gameObject.SetActive(false);
        }
    }
    void HideDetail()
    {
        // Stops any slide in progress and snaps the container back to the list, clearing the
        // detail view.
        iTween.Stop(BullentinListAndDetail);
        DetailMoveIn();
        BullentinListAndDetail.transform.localPosition = Vector3.zero;
    }
    public void Close_Click()
    {
        // Closing also lowers and hides the loading indicator, in case a request is still pending.
        _uiMsgRec.SetDepth(_uiMsgRec.JiaZai, 5, 0);
        _uiMsgRec.JiaZai.SetActive(false);

        BullentinPanel.SetActive(false);
        // The prefab instances are destroyed here; Destroy takes effect at the end of the frame.
        foreach (Transform child in PrefTran)
        {
            GameObject.Destroy(child.gameObject);
        }
        iTween.Stop(BullentinListAndDetail);
    }
    void ShowDetail_Click(BullentinData data)
    {
        // Raises the loading indicator and restarts the detail download by name, so a later click
        // cancels the earlier download.
        _uiMsgRec.SetDepth(_uiMsgRec.JiaZai, 550, 0);
        _uiMsgRec.JiaZai.SetActive(true);

        StopCoroutine("GetBullebtinContent");
        StartCoroutine("GetBullebtinContent", data);
    }
    IEnumerator GetBullebtinContent(BullentinData bullentin)
    {
        string channel = m_Recieve.getChannel();
        string operating = string.Empty;
        string platform = string.Empty;
        string extra = Recieve.GetSDKValue("SDK_LOGIN_EXTRA");
        // The detail request sends the parsed numeric id, so a ggid that failed to parse is sent
        // as "0".
        string ggid = bullentin.ggID.ToString();
        string uid = m_Recieve.uid;

        if (!string.IsNullOrEmpty(channel))
        {
            string[] data = channel.Split('_');
            if (data.Length > 1)
            {
                operating = data[0];
                platform = data[1];
            }
        }
        WWWForm form = new WWWForm();
        form.AddField("func", "getNoticeContent");
        form.AddField("operating", operating);
        form.AddField("platform", platform);
        form.AddField("ggid", ggid);
        form.AddField("extra", extra);
        form.AddField("uid", uid);

        WWW getData = null;
        bool findIP = false;

        if (PlayerPrefs.HasKey("best_ip"))
        {
            getData = new WWW("http://" + PlayerPrefs.GetString("best_ip") + "/server/getjson.php", form);
            yield return getData;
            if (getData.error == null)
            {
                findIP = true;
            }
        }
        if (!findIP)
        {
            if (mAllIPList != null && mAllIPList.Length > 0)
            {
                foreach (var ip in mAllIPList)
                {
                    getData = new WWW("http://" + ip.Ip + "/server/getjson.php", form);
                    yield return getData;
                    if (getData.error != null)
                    {
                        continue;
                    }
                    else
                    {
                        PlayerPrefs.SetString("best_ip", ip.Ip);
                        break;
                    }
                }
            }
            else
            {
                getData = new WWW(config.severurl, form);
            }
        }

        if (getData != null)
        {
            yield return getData;
            if (getData.error != null)
            {
                Debug.Log("getData.error = " + getData.error);
                _uiMsgRec.SetDepth(_uiMsgRec.JiaZai, 5, 0);
                _uiMsgRec.JiaZai.SetActive(false);
                Global.Alert("网络异常！");
            }
            else
            {
                // The text is stored and the container slides left 812 units in local space over
                // ShowDetailTime; when the slide finishes, iTween calls DetailMoveOut on this
                // object with the notice as its argument.
                DetailContent = getData.text;
                iTween.MoveTo(BullentinListAndDetail, iTween.Hash("position", new Vector3(-812, 0, 0), "time", ShowDetailTime, "EaseType", iTween.EaseType.linear, "islocal", true, "oncomplete", "DetailMoveOut", "oncompleteparams", bullentin, "oncompletetarget", gameObject));
            }                        
        }
    }
    void DetailMoveOut(BullentinData data)
    {
        // Runs as the end-of-slide callback, so the loading indicator stays up until the detail
        // view is fully in place.
        _uiMsgRec.SetDepth(_uiMsgRec.JiaZai, 5, 0);
        _uiMsgRec.JiaZai.SetActive(false);

        GGScrollBar.value = 0f;
        GGScrollBar.gameObject.SetActive(false);

        ShowDetail = true;
        DetailName.text = TipStringHander(data.title);

        DetailDesp.text = TipStringHander(DetailContent);
        if (string.IsNullOrEmpty(DetailDesp.text))
        {
            DetailDesp.text = "暂无内容";
        }

        // Keeps the text before the first space of each time string, so a date followed by a time
        // shows only the date; a value with no space makes Substring throw.
        DetailTime.text = TipStringHander(data.startTime.Substring(0, data.startTime.IndexOf(" "))) + " ~ " + TipStringHander(data.endTime.Substring(0, data.endTime.IndexOf(" ")));
        // The date range is built but left hidden, and the title is placed at y 124.
        DetailTime.gameObject.SetActive(false);
        DetailName.transform.localPosition = new Vector3(0, 124f, 0f);
        DetailDespTran.GetComponent<UIScrollView>().restrictWithinPanel = true;
        // The detail text scrolls, and shows its scroll bar and arrow, only when it is taller than
        // 304.
        if (DetailDesp.height > 304f)
        {
            DetailDrag.enabled = true;
            DetailScrollBar.gameObject.SetActive(true);
            mBullentinJiantou.gameObject.SetActive(true);
        }
        else
        {
            DetailDrag.enabled = false;
            DetailScrollBar.gameObject.SetActive(false);
            mBullentinJiantou.gameObject.SetActive(false);
        }
    }
    public void DetailBack_Click()
    {        
        // Slides back to the list, and DetailMoveIn runs when the slide ends.
        iTween.MoveTo(BullentinListAndDetail, iTween.Hash("position", Vector3.zero, "time", ShowDetailTime, "EaseType", iTween.EaseType.linear, "islocal", true, "oncomplete", "DetailMoveIn", "oncompletetarget", gameObject));
        
    }
    void DetailMoveIn()
    {        
        // Serves as the tween callback and as a direct reset from HideDetail and
        // PostBullentinData; it restores the list scroll bar from ShowGGScrollBar and clears all
        // detail text.
        if (ShowGGScrollBar)
        {
            GGDrag.enabled = true;
            GGScrollBar.gameObject.SetActive(true);
        }
        else
        {
            GGDrag.enabled = false;
            GGScrollBar.gameObject.SetActive(false);
        }

        ShowDetail = false;
        DetailName.text = DetailDesp.text = DetailTime.text = DetailContent = string.Empty;
        DetailScrollBar.value = 0f;
        DetailScrollBar.gameObject.SetActive(false);
        mBullentinJiantou.gameObject.SetActive(false);
    }
    public void SetLoginName(string name,string password)
    {
        // The name goes to the shared DisplayMap, which GET reads for the username field.
        DisplayMap.mLoginName = name;
        mPassword = password;
    }

    public string GetMD5HashHex(string input)
    {
        MD5 md5Hash = new MD5CryptoServiceProvider();
        DES des = new DESCryptoServiceProvider();
        // Uses Encoding.Default, so non-ASCII input hashes to different bytes on platforms whose
        // default encoding differs.
        byte[] inputBytes = Encoding.Default.GetBytes(input);
        byte[] md5data = md5Hash.ComputeHash(inputBytes, 0, inputBytes.Length);
        string hexString = string.Empty;
        for (int i = 0; i < md5data.Length; i++)
        {
            // Uri.HexEscape turns each byte into "%XX" with uppercase hex; after the percent signs
            // are removed and the text is lowercased, byte 0x0A becomes "0a" and the 16 MD5 bytes
            // give a 32-character string.
            hexString += Uri.HexEscape((char)md5data[i]);//每个字节返回的是一个2位数的16进制数
        }
        if (!string.IsNullOrEmpty(hexString))
        {
            hexString = hexString.Replace("%", string.Empty);
        }
        hexString = hexString.ToLower();
        return hexString;
    }

    IEnumerator GET()
    {
        string username = DisplayMap.mLoginName;
        string unionid = "YOUR_UNION_ID";
        string servernum = mServerID;

        WWWForm form = new WWWForm();
        form.AddField("username", username);
        form.AddField("unionid", unionid);
        form.AddField("servernum", servernum);
        // The sign is the MD5 of username, unionid and servernum joined, followed by
        // Global.serverkey; the server presumably checks the same concatenation.
        form.AddField("sign", GetMD5HashHex(username + unionid + servernum + Global.serverkey));
        form.AddField("device", GetDeviceData());//获取设备相关信息
        WWW getData = new WWW(Global.server, form);

        yield return getData;
        if (getData.error == null)
        {
            // A reply shorter than 4 characters, or no live client, is treated as failed
            // verification: the tip is shown, the watchdog is stopped and the UI is told to go
            // back to the login connect step.
            if (getData.text.Length < 4 || Global.mInterClient == null)
            {
                tipsText.text = "验证失败！";
                mAuthenTips.SetActive(true);
                mCheckNet = false;
                mCheckNetTime = 0f;
                Msgparam msg = new Msgparam();
                msg.msgType = (int)EMSG_UI.MSG_LOGIN_CONNECT;
                Global.mUIReceive.SendMessage("uiToui", msg);
            }
            else
            {
                // Otherwise the full reply text is passed to the client as the authentication
                // token.
                Global.mInterClient.Authenticate(101, getData.text, 1999, 0);
            }
        }
    }

    //获取设备相关信息
    string GetDeviceData()
    {
        DeviceData dd = new DeviceData();
        dd.uid = m_Recieve.uid;
        dd.u3d_id = SystemInfo.deviceUniqueIdentifier;
        // The identifier fields come from native library calls by name; os and aid are not set
        // here, so they keep whatever DeviceData holds by default.
        dd.mac = AndroidNotification.U3D_GetFromLibrary<string>("A_GetMac");
        dd.device_id = AndroidNotification.U3D_GetFromLibrary<string>("A_GetDeviceId");
        dd.serial = AndroidNotification.U3D_GetFromLibrary<string>("A_GetSerialNumber");
        dd.android_id = AndroidNotification.U3D_GetFromLibrary<string>("A_GetAndroidId");
        dd.imsi = AndroidNotification.U3D_GetFromLibrary<string>("A_GetImsi");

        // The JSON object is assembled by string formatting, and the values are inserted as they
        // are.
        string str = "\"uid\":\"{0}\",\"os\":\"{1}\",\"u3d_id\":\"{2}\",\"mac\":\"{3}\",\"device_id\":\"{4}\",\"serial\":\"{5}\",\"android_id\":\"{6}\",\"imsi\":\"{7}\",\"aid\":\"{8}\"";
        string body = string.Format(str, dd.uid, dd.os, dd.u3d_id, dd.mac, dd.device_id, dd.serial, dd.android_id, dd.imsi, dd.aid);
        body = "{" + body + "}";
        return body;
    }
    
    public void EnterGame()
    {
        // Without a server IP, the network tip and the connect-failed message are shown and no
        // client is created.
        if (string.IsNullOrEmpty(Global.serverIP))
        {
            tipsText.text = "网络异常！";
            mAuthenTips.SetActive(true);
            Msgparam msg = new Msgparam();
            msg.msgType = InterMsg.InterClient.UI_CONNECT_FAILED;
            Global.mUIReceive.SendMessage("uiToui", msg);            

            return;
        }

        // With no network at all, two UI messages are sent and the auto-connect state is reset to
        // NONE before returning.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Msgparam msg = new Msgparam();
            msg.msgType = 8195;
            Global.mUIReceive.SendMessage("uiToui", msg);
            msg.msgType = InterMsg.InterClient.UI_CONNECT_FAILED;
            Global.mUIReceive.SendMessage("uiToui", msg);
            DisplayMap.mConnectState = AutoConnectState.NONE;
            return;
        }

        // The old server data and any existing client are torn down before a new one is made, so
        // only one InterClient exists at a time.
        mServerData.DestroyTheEnd();
        
        if (Global.mInterClient != null)
        {
            Global.mInterClient.DestroyTheEnd();
            Global.mInterClient = null;
        }
        
        // The flag is set before the client starts, so the 8-second timeout in Update covers the
        // whole connection attempt.
        mStartConnect = true; 
        string ip = Global.IsIPV6 ? Global.IPV4AddressToIPV6(Global.serverIP) : Global.serverIP;
        Global.mInterClient = new InterMsg.InterClient();
        Global.mInterClient.TheInit(ip, Global.serverPort);
    }
    IEnumerator GETVesion()
    {
        string oldVesion = string.Empty;
        // The local resource version comes from version.txt, and "1.0.1" is used when that file is
        // missing.
        if (File.Exists(Global.APP_Path + "/version.txt"))
        {
            byte[] bt = Global.ReadBytes(Global.APP_Path + "/version.txt");
            oldVesion = Encoding.UTF8.GetString(bt, 0, bt.Length);
        }
        else
        {
            oldVesion = "1.0.1";
        }
        
        WWWForm form = new WWWForm();
        form.AddField("type", "res");
        form.AddField("version", oldVesion);
        
        WWW getData = null;
        bool findIP = false;

        if (PlayerPrefs.HasKey("best_ip"))
        {
            getData = new WWW("http://" + PlayerPrefs.GetString("best_ip") + "/update/update.php", form);
            yield return getData;
            if (getData.error == null)
            {
                findIP = true;
            }
        }
        // Unlike the notice requests, there is no config.severurl fallback, so with no cached host
        // and an empty list getData stays null and no client is created.
        if (!findIP && mAllIPList != null && mAllIPList.Length > 0)
        {
            foreach (var ip in mAllIPList)
            {
                getData = new WWW("http://" + ip.Ip + "/update/update.php", form);
                yield return getData;
                if (getData.error != null)
                {
                    continue;
                }
                else
                {
                    PlayerPrefs.SetString("best_ip", ip.Ip);
                    break;
                }
            }
        }
        
        if (getData != null)
        {
            yield return getData;

            if (getData.error == null)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                string strXml = Encoding.UTF8.GetString(getData.bytes, 0, getData.bytes.Length);
                XmlNodeList nodeList = null;

                ServerData data = new ServerData();

                try
                {
                    // Removes the exact BOM and XML declaration prefix before parsing; any parse
                    // failure is swallowed and leaves nodeList null.
                    xmlDoc.LoadXml(strXml.Replace("\uFEFF<?xml version=\"1.0\" encoding=\"UTF-8\"?>", string.Empty));
                    nodeList = Global.SelectNodeFromXmlDocument(xmlDoc, "info").ChildNodes;
                }
                catch
                {

                }
                
                if (nodeList != null)
                {
                    List<string> folderList = new List<string>();
                    
                    foreach (XmlNode xn in nodeList)
                    {
                        if(xn.Name == "resversion")
                        {
                            string newVersion = xn.Attributes["ver"].Value;
                            if (!string.IsNullOrEmpty(newVersion))
                            {
                                if(!string.IsNullOrEmpty(oldVesion))
                                {
                                    bool isNewVesion = false;
                                    // Only the first three dotted parts are compared, as numbers
                                    // and in order, and a part that is not a number counts as 0:
                                    // old 1.0.9 against new 1.1.0 is newer because 1 > 0 in the
                                    // second part, and versions with fewer than three parts never
                                    // count as newer.
                                    string[] oldData = oldVesion.Split('.');
                                    string[] newData = newVersion.Split('.');
                                    if (oldData.Length > 2 && newData.Length > 2)
                                    {
                                        List<int> oldNumList = new List<int>();
                                        List<int> newNumList = new List<int>();

                                        int num = 0;
                                        for (int v = 0; v < 3; v++)
                                        {
                                            int.TryParse(oldData[v], out num);
                                            oldNumList.Add(num);

                                            int.TryParse(newData[v], out num);
                                            newNumList.Add(num);
                                        }

                                        if (newNumList[0] > oldNumList[0])
                                        {
                                            isNewVesion = true;
                                        }
                                        else if (newNumList[0] == oldNumList[0])
                                        {
                                            if (newNumList[1] > oldNumList[1])
                                            {
                                                isNewVesion = true;
                                            }
                                            else if (newNumList[1] == oldNumList[1])
                                            {
                                                if (newNumList[2] > oldNumList[2])
                                                {
                                                    isNewVesion = true;
                                                }
                                            }
                                        }
                                    }
                                    if (isNewVesion)
                                    {
                                        // Only for a newer version are the child <folder> names
                                        // collected, each once, for deletion.
                                        foreach (XmlNode xnItem in xn.ChildNodes)
                                        {
                                            if (xnItem.Name == "folder")
                                            {
                                                if (!string.IsNullOrEmpty(xnItem.InnerText) && !folderList.Contains(xnItem.InnerText))
                                                {
                                                    folderList.Add(xnItem.InnerText);
                                                }
                                            }
                                        }
                                    }
                                }
                                // The reported version is written back even when it is not newer,
                                // so the next check compares against the server's value.
                                Global.WriteBytes(Global.APP_Path + "/version.txt", Encoding.UTF8.GetBytes(newVersion));
                            }
                        }
                        
                    }
                    if (folderList.Count > 0)
                    {
                        string url = string.Empty;
                        foreach (string dir in folderList)
                        {
                            url = Global.APP_Path + "/" + dir;
                            // GetFullPath resolves ".." segments, so a name such as "../x" that
                            // points outside the app folder is skipped.
                            if (Path.GetFullPath(url).StartsWith(Path.GetFullPath(Global.APP_Path + "/")))//只删数据目录里的
                            {
                                DeleteFolder(url);
                            }
                        }
                    }
                }

                if (getData != null && getData.assetBundle != null)
                {
                    getData.assetBundle.Unload(false);
                }
            }

            // The connection is rebuilt whether or not the version request succeeded, as long as a
            // request was made.
            getData = null;
            if (Global.mInterClient != null)
            {
                Global.mInterClient.DestroyTheEnd();
                Global.mInterClient = null;
            }
            mStartConnect = true;
            string newServerIP = Global.IsIPV6 ? Global.IPV4AddressToIPV6(Global.serverIP) : Global.serverIP;
            Global.mInterClient = new InterMsg.InterClient();
            Global.mInterClient.TheInit(newServerIP, Global.serverPort);
        }
        else
        {
            yield return null;
        }
    }
    void DeleteFolder(string dir)
    {
        // Accepts either a file or a folder path; a path that is neither does nothing.
        if (File.Exists(dir)) //如果是文件  
        {
            //把只读属性变成正常属性，否则不能删除  
            FileInfo tfileinfo = new FileInfo(dir);
            if (tfileinfo.Attributes.ToString().IndexOf("ReadOnly") != -1)
            {
                tfileinfo.Attributes = FileAttributes.Normal;
            }
            File.Delete(dir);//直接删除其中的文件  
        }
        else if (Directory.Exists(dir))//如果是文件夹  
        {
            string curDir = string.Empty;
            foreach (string d in Directory.GetFileSystemEntries(dir))
            {
                // Backslashes are turned into forward slashes before the entry is checked and
                // deleted or recursed into.
                curDir = d.Replace("\\", "/");
                if (File.Exists(curDir))
                {
                    //把只读属性变成正常属性，否则不能删除  
                    FileInfo tfileinfo = new FileInfo(curDir);
                    if (tfileinfo.Attributes.ToString().IndexOf("ReadOnly") != -1)
                    {
                        tfileinfo.Attributes = FileAttributes.Normal;
                    }
                    File.Delete(curDir);//直接删除其中的文件    
                }
                else
                {
                    DeleteFolder(curDir);//递归删除子文件夹
                }
            }
            // Recursive delete of the folder itself once its contents have been handled.
            Directory.Delete(dir, true);//删除已空文件夹
        }
    }
    public void Connect()
    {
        // Clearing the flag and timer stops the 8-second connect timeout before the authentication
        // request starts.
        mStartConnect = false;
        mConnectTime = 0;
        StartCoroutine(GET());
    }

    public void ListCharacter()
    {
        int gameArea = 0;
        // A non-numeric game area is sent as area 0.
        int.TryParse(DisplayMap.mGameArea, out gameArea);
        Global.mInterClient.ListCharacter(gameArea);
    }
    public void SetCharacterName(string character_name)
    {
        mCharacterName = character_name;
    }
    public void StartGame()
    {
        Msgparam msg = new Msgparam();
        // Sends the chosen character name to the game receiver with message type 0 and resets the
        // task label effects.
        msg.msgType = 0;
        msg.param = mCharacterName;
        Global.mGameReceive.SendMessage("uiTogame", msg);
        mTaskLabels.ResetEffectPos();

        // A second UI message follows one second later.
        Invoke("EightDiagramNotification", 1);
    }
    void EightDiagramNotification()
    {
        Msgparam msg = new Msgparam();
        msg.msgType = 16644;
        Global.mUIReceive.SendMessage("uiToui", msg);
    }
    public void InGame()
    {
        // Shows the in-game controls, reparents the buff display next to the left panel at local
        // (122, 69), shows the minimap and notifies the receiver.
        GameCon.SetActive(true);
        
        _uiMsgRec._gameMsgReceive.Buff.transform.parent = _uiMsgRec.LeftPanel.transform.parent;
        _uiMsgRec._gameMsgReceive.Buff.transform.localPosition = new Vector3(122f, 69f, 0);
        LittleMap.SetActive(true);
        m_Recieve.OnEnterGame();
    }
    public bool IsNetworkConnect()
    {
         // Only reports whether any network is reachable; it says nothing about whether the game
         // server answers.
         if (Application.internetReachability == NetworkReachability.NotReachable)
         {
            return false;
         }
         return true;
    }

    public void SetSDKData(string url, string uid, string session_id, string pid)
    {
        mUrl = url;
        // The SDK uid becomes both mUid and the shared login name.
        DisplayMap.mLoginName = mUid = uid;
        mSession_id = session_id;
        mPid = pid;
    }
    public void AddCharacter()
    {
        
        // The role server address is fetched once and reused; index 0 of GetIPAddr means add and
        // any other value means delete.
        if (string.IsNullOrEmpty(mIPAddr))
        {
            StartCoroutine(GetIPAddr(0));
        }
        else
        {
            StartCoroutine(PostAddCharacter());
        }
    }
    IEnumerator GetIPAddr(int index)
    {
        WWW getData = new WWW("http://cdn.example/lyzt/res/xml/gongyong/update/appstore/appstore.xml");
        yield return getData;
        // When this request fails, only a log line is written and no add or delete request
        // follows.
        if (getData.error != null)
        {
            Debug.Log("Error: " + getData.error);
        }
        else
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            string strXml = Encoding.UTF8.GetString(getData.bytes, 0, getData.bytes.Length);
            XmlNodeList nodeList = null;
            try
            {
                xmlDoc.LoadXml(strXml.Replace("\uFEFF<?xml version=\"1.0\" encoding=\"UTF-8\"?>", string.Empty));
                nodeList = xmlDoc.ChildNodes;
            }
            catch
            { }
            if (nodeList != null)
            {
                // Takes the text of the first <ip> element under the first <info> root node; if
                // none is found, mIPAddr stays empty and the post falls back to
                // config.serveripaddr.
                foreach (XmlNode node in nodeList)
                {
                    if (node.Name == "info")
                    {
                        nodeList = node.ChildNodes;
                        foreach (XmlNode xn in nodeList)
                        {
                            if (xn.Name == "ip")
                            {
                                mIPAddr = xn.InnerText;
                                break;
                            }
                        }
                        break;
                    }
                }
            }

            if (index == 0)
            {
                StartCoroutine(PostAddCharacter());
            }
            else
            {
                StartCoroutine(PostDelectChar());
            }

        }
    }
    IEnumerator PostAddCharacter()
    {
        if (string.IsNullOrEmpty(mIPAddr))
        {
            mIPAddr = config.serveripaddr;
        }
        WWWForm wwwForm = new WWWForm();
        // 621355968000000000 is the tick count of the Unix epoch, and dividing by 10,000,000 ticks
        // per second gives whole Unix seconds in UTC.
        long time = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000000;
        wwwForm.AddField("a", "add");
        wwwForm.AddField("account", DisplayMap.mLoginName);
        wwwForm.AddField("zoneid", mServerID);
        wwwForm.AddField("time", time.ToString());
        // The sign is the MD5 of the salt followed by the timestamp, so it changes every second;
        // the reply is not read.
        wwwForm.AddField("sign", GetMD5HashHex("YOUR_SIGN_SALT" + time.ToString()));

        WWW getData = new WWW("http://" + mIPAddr + "/role/role.php", wwwForm);
        yield return getData;
    }
    IEnumerator AccountChar()
    {
        // Waits two minutes of scaled time before reporting the character; StopAccountChar can
        // cancel that wait only if the coroutine was started by name.
        yield return new WaitForSeconds(120);
        WWWForm wwwForm = new WWWForm();
        long time = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000000;
        wwwForm.AddField("account", DisplayMap.mLoginName);
        wwwForm.AddField("chrname", mCharacterName);
        wwwForm.AddField("zoneid", mServerID);
        wwwForm.AddField("time", time.ToString());
        wwwForm.AddField("sign", GetMD5HashHex("YOUR_SIGN_SALT" + time.ToString()));
        WWW getData = new WWW("http://" + mIPAddr + "/player/player.php", wwwForm);
        yield return getData;
    }
    public void StopAccountChar()
    {
        StopCoroutine("AccountChar");
    }
    public void DelectChar()
    {
        if (string.IsNullOrEmpty(mIPAddr))
        { 
            StartCoroutine(GetIPAddr(1));
        }
        else
        {
            StartCoroutine(PostDelectChar());
        }
    }
    IEnumerator PostDelectChar()
    {
        // Same fallback and signing as the add request, with action "del".
        if (string.IsNullOrEmpty(mIPAddr))
        {
            mIPAddr = config.serveripaddr;
        }
        WWWForm wwwForm = new WWWForm();
        long time = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000000;
        wwwForm.AddField("a", "del");
        wwwForm.AddField("account", DisplayMap.mLoginName);
        wwwForm.AddField("zoneid", mServerID);
        wwwForm.AddField("time", time.ToString());
        wwwForm.AddField("sign", GetMD5HashHex("YOUR_SIGN_SALT" + time.ToString()));
        
        WWW getData = new WWW("http://" + mIPAddr + "/role/role.php", wwwForm);
        yield return getData;
    }   

    /// <summary>
    /// 关闭验证失败与“服务器满”提示框，
    /// 验证失败时切换账号
    /// </summary>
    public void CloseTips()
    {
        // The account is switched only when the verification failure tip was showing; closing only
        // the server-full tip does not switch accounts.
        if (mAuthenTips.activeSelf)
        {
            m_Recieve.SwitchAccount();
        }
        mAuthenTips.SetActive (false);
        mServerFullTips.SetActive (false);
    }

    /// <summary>
    /// 显示服务器列表
    /// </summary>
    public void ShowSelectServer()
    {
        // Hides the server-full tip and asks the UI receiver for the server list with a fixed
        // message type.
        mServerFullTips.SetActive(false);
        Msgparam msg = new Msgparam();
        msg.msgType = 5136;
        msg.param = null;
        Global.mUIReceive.SendMessage("uiToui", msg);
    }

    public void PlaySound()
    {
        Global.OpenCloseSound();
    }
    public void ShowStaticBG()
    {
        // The texture is loaded only when none is assigned, so repeated calls reuse it.
        if (StaticBG.mainTexture == null)
        {
            StaticBG.mainTexture = Global.TextAssetToTexture("login/Login_BG");
        }
       
        mBg.SetActive(true);
    }
    public void HideStaticBG()
    {
        mBg.SetActive(false);
        // Dropping the texture reference lets UnloadUnusedAssets free it, and the garbage
        // collection then reclaims managed memory right away.
        StaticBG.mainTexture = null;
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
    public void QQ_Click()
    {
        // Each login button forwards straight to the SDK receiver found in Start.
        m_Recieve.QQ_Login();
    }
    public void WEI_Click()
    {
        m_Recieve.WeiXin_Login();
    }
    public void EnterGame_Click()
    {
        m_Recieve.Login();
    }

    public static bool JsonDataContainsKey(JsonData data, string key)
    {
        // Returns false for a null value and for anything that is not a JSON object, such as
        // arrays and strings; otherwise it checks the key through the object's IDictionary view.
        bool result = false;
        if (data == null)
        {
            return result;
        }
        if (!data.IsObject)
        {
            return result;
        }
        IDictionary dictionary = (IDictionary)data;
        if (dictionary == null)
        {
            return result;
        }
        if (dictionary.Contains(key))
        {
            result = true;
        }
        return result;
    }
}
