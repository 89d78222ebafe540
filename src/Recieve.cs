/*
 * Connects the game to an Android SDK Java class through static calls and a shared string
 * key-value store (globalSetValue/globalGetValue); many methods write keys there before invoking
 * an AF_ function. On start it initializes the SDK and picks a texture format from GPU support. It
 * then chooses a server, trying a cached PlayerPrefs ip/port first, then the first responding
 * entry of a downloaded XML list, then config.serveripaddr. The chosen server rewrites Client_Url
 * and the resource URL, and only after that does AF_Init run. Charging first posts to Client_Url
 * for a cpid and only then calls AF_Charge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using LitJson;
using InterSource;

using UnityEngine;

/// <summary>
/// 通用SDK接入-接收SDK信息
/// </summary>
public class Recieve : MonoBehaviour
{
    #region Internal

    /// <summary>
    /// Android上的类
    /// </summary>
    private const string AF_SDK_CLASS = "com.brivania.library.AFSDK";
    private const string BuglyAppIDForAndroid = "YOUR_BUGLY_APP_ID";

    /// <summary>
    /// Runs as a coroutine so AF_Init waits until server selection has finished and Client_Url has
    /// been rewritten.
    /// </summary>
    private IEnumerator Start()
    {
        CallSDKFun("globalInit", "unity3d", 0);
        //按显卡支持的压缩格式选贴图格式
        switch (new GUIInfo().getSupportType())
        {
            case GUIInfo.Support.PVRTC: Global.TextureFormatMode = TextureFormat.PVRTC_RGBA4; break;
            case GUIInfo.Support.ATC: Global.TextureFormatMode = TextureFormat.ATC_RGBA8; break;
            case GUIInfo.Support.DXT: Global.TextureFormatMode = TextureFormat.DXT5; break;
            case GUIInfo.Support.ASTC: Global.TextureFormatMode = TextureFormat.ASTC_RGBA_8x8; break;
            case GUIInfo.Support.ETC2: Global.TextureFormatMode = TextureFormat.ETC2_RGBA8; break;
            // Uncompressed RGBA4444 is the fallback when no listed compressed format is reported.
            default: Global.TextureFormatMode = TextureFormat.RGBA4444; break;
        }
        yield return StartCoroutine(DoSetupBestIP());
        CallSDKFun("AF_Init");
    }

    /// <summary>
    /// Uses the SDK's "Sdk" key as the crash-report channel name.
    /// </summary>
    string GetBuglyChannel()
    {
        return GetSDKValue("Sdk");
    }

    public void SetBuglyUserId(string userId)
    {
        BuglyAgent.SetUserId(userId);
    }

    /// <summary>
    /// Channel and debug settings are configured before InitWithAppId, and the exception handler is
    /// enabled last.
    /// </summary>
    void InitBugly()
    {
        BuglyAgent.ConfigDebugMode(false);
        BuglyAgent.ConfigDefault(GetBuglyChannel(), null, string.Empty, 0);
        BuglyAgent.InitWithAppId(BuglyAppIDForAndroid);
        BuglyAgent.EnableExceptionHandler();
    }

    public bool EnterInnerNet = false;

    private int mCoinNum;

    /// <summary>
    /// A cached server is reused only if its /check.html answers; otherwise the cache is cleared
    /// and the XML list is probed.
    /// </summary>
    IEnumerator DoSetupBestIP()
    {
        var ip   = PlayerPrefs.GetString("the_best_ip");
        var port = PlayerPrefs.GetString("the_best_port");
        if (string.IsNullOrEmpty(ip) || string.IsNullOrEmpty(port))
        {
            // Both keys are blanked because TrySetupFromXML reads "the_best_ip" afterwards to
            // decide whether to fall back to the default address.
            PlayerPrefs.SetString("the_best_ip", string.Empty);
            PlayerPrefs.SetString("the_best_port", string.Empty);
            yield return StartCoroutine(TrySetupFromXML());
        }
        else
        {
            string url = "http://" + ip + ":" + port + "/check.html";
            var paramCoroutine = this.StartCoroutine<bool>(CheckUrlValid(url));
            yield return paramCoroutine.coroutine;

            bool isOk = false;
            // Any exception from reading the probe result counts as failure.
            try
            {
                isOk = paramCoroutine.Value;
            }
            catch { }
            if (!isOk)
            {
                PlayerPrefs.SetString("the_best_ip", string.Empty);
                PlayerPrefs.SetString("the_best_port", string.Empty);
                yield return StartCoroutine(TrySetupFromXML());
            }
            else
            {
                SetupClientURL(ip, port);
            }
        }
    }

    /// <summary>
    /// Download errors or unparsable XML leave info null, so no entry is probed and the default
    /// address is used.
    /// </summary>
    IEnumerator TrySetupFromXML()
    {
        using (var www = new WWW(config.cdn_address_xml))
        {
            yield return www;

            XElement info = null;
            try
            {
                if (string.IsNullOrEmpty(www.error)) info = XDocument.Parse(www.text).Element("info");
            }
            catch (Exception) { }
            if (info != null)
            {
                // Entries are probed one at a time in document order; the first that answers is
                // cached and used, and the rest are skipped.
                foreach (var ipNode in info.Elements("ip"))
                {
                    string ip = ipNode.Value;
                    string port = (string)ipNode.Attribute("port");

                    string url = "http://" + ip + ":" + port + "/check.html";
                    var paramCoroutine = this.StartCoroutine<bool>(CheckUrlValid(url));
                    yield return paramCoroutine.coroutine;

                    if (paramCoroutine.Value)
                    {
                        PlayerPrefs.SetString("the_best_ip", ip);
                        PlayerPrefs.SetString("the_best_port", port);
                        SetupClientURL(ip, port);
                        break;
                    }
                }
            }
        }
        // This is still empty when no entry answered, because the caller cleared the key
        // beforehand.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("the_best_ip")))
        {
            //列表取不到或没有服务器应答：用默认地址
            string[] host = config.serveripaddr.Split(':');
            // For example, "host:8080" gives port "8080", while "host" alone gives port "80".
            SetupClientURL(host[0], host.Length > 1 ? host[1] : "80");
        }
    }

    void SetupClientURL(string ip, string port)
    {
        string clientUrl = GetSDKValue("Client_Url");
        int index = clientUrl.IndexOf('/', ("http://").Length);
        string ext = clientUrl.Substring(index);
        string nsUrl = "http://" + ip + ":" + port + ext;
        SetSDKValue("Client_Url", nsUrl);
        //资源服务器: 最佳服务器
        Global.serverRes = "http://" + Global.GetBestIP() + "/";
        StaticData.MAINURL = Global.serverRes;
        FunctionVersion.RequestNetVersion();
    }

    /// <summary>
    /// Yields a single bool as its last value: false when the request reports any error, true
    /// otherwise.
    /// </summary>
    IEnumerator CheckUrlValid(string url)
    {
        using (var www = new WWW(url))
        {
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                yield return false;               
            }
            else
            {
                yield return true; 
            }
        }
    }

    private void U3D_InitResult(string param)
    {
        Login();
    }

    void Update()
    {
        // On Android the back button arrives as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CallSDKFun("AF_QuitDialog");
        }
    }

    #endregion

    #region 登陆相关

    public string uid = string.Empty;
    public string mServer = "PC_BrivaniaTest";

    /// <summary>
    /// The login type is stored before AF_Login so it is already set when login starts.
    /// </summary>
    public void QQ_Login()
    {
        SetSDKValue("MSDK_LOGIN_TYPE", "QQ_Login");
        CallSDKFun("AF_Login");
    }

    public void WeiXin_Login()
    {
        SetSDKValue("MSDK_LOGIN_TYPE", "WeiXin_Login");
        CallSDKFun("AF_Login");
    }


    public void Login()
    {
    }

    private bool isFirstLogin = true;

    /// <summary>
    /// An empty result is ignored. A non-empty one becomes uid and clears isFirstLogin, so a later
    /// retry in WaitAndTryLogin calls SwitchAccount instead of Login.
    /// </summary>
    private void U3D_LoginResult(string param)
    {
        Debug.Log("!!! U3D_LoginResult param = " + param);
        if (!string.IsNullOrEmpty(param))
        {
            uid = param;
            isFirstLogin = false;
            Enter_Game();
        }
    }


    /// <summary>
    /// Forwards uid to the UI with blank sessionId and pid, then runs the update check using
    /// From_Id, which defaults to "1".
    /// </summary>
    private void Enter_Game()
    {
        var param = new Dictionary<string, string>();

        param["uid"] = uid;
        param["sessionId"] = string.Empty;
        param["pid"] = string.Empty;

        Msgparam msg = new Msgparam();
        msg.msgType = (int)EMSG_UI.MSG_LOGIN_CONTINUE;
        msg.param = param;
        Global.mUIReceive.SendMessage("uiToui", msg);

        string fromId = GetSDKValue("From_Id");
        if (string.IsNullOrEmpty(fromId))
        {
            fromId = "1";
        }

        SDKApi.update(this, fromId);
    }

    public void SwitchAccount()
    {//切换账号
        // Clearing uid lets WaitAndTryLogin retry if no new login result arrives.
        uid = string.Empty;
        CallSDKFun("AF_SwitchAccount");
    }

    public void OpenAccountsManager()
    {//进入用户中心
        CallSDKFun("AF_EnterUserCenter");
    }

    public void isSessionValid()
    {
        CallSDKFun("AF_CheckSessionValid");
    }

    private void backtologin()
    {
        Msgparam msg = new Msgparam();
        msg.msgType = (int)EMSG_UI.MSG_LOGIN_CONNECT;
        msg.param = false;
        Global.mUIReceive.SendMessage("uiToui", msg);
    }

    /// <summary>
    /// With a map loaded, the return to the login screen is delayed by 0.2 s through Invoke;
    /// otherwise the open login panels are simply closed.
    /// </summary>
    private void U3D_BackToLogin(string param)
    {
        uid = string.Empty;

        if (DisplayMap.mTarget != null)
        {
            // Invoke looks the method up by name, so this string must match backtologin.
            Invoke("backtologin", 0.2f);
        }
        else
        {
            UIMsgReceive uiMsgReceive = Global.mUIReceive.GetComponent<UIMsgReceive>();
            if (uiMsgReceive != null)
            {
                uiMsgReceive.CloseAllLoginPanel();
            }
        }
    }
    #endregion 登陆相关
    #region 社区&客服

    public string getChannel()
    {
        return GetSDKValue("Channel");
    }

    #endregion 社区&客服

    #region 充值

    /// <summary>
    /// 充值开始
    /// </summary>
    /// <param name="coinNum">金钥匙数量</param>
    /// <param name="money">真实金额</param>
    public void ChargeCoin(int coinNum, float money)
    {
        // A numeric "Test_Game_Charge_CoinNum" value overrides coinNum; a non-numeric value is
        // swallowed and ignored.
        var coin = GetSDKValue("Test_Game_Charge_CoinNum");
        try
        {
            if (!string.IsNullOrEmpty(coin))
            {
                int tempCoin = Convert.ToInt32(coin);
                coinNum = tempCoin;
            }
        }
        catch
        {
        }

        mCoinNum = coinNum;
        // The amount is sent in hundredths; for example, 6 becomes "600".
        string tmpMoney = (money * 100).ToString();
        SetSDKValue("Game_Charge_Money", tmpMoney);
        SetSDKValue("Game_Charge_CoinNum", coinNum.ToString());

        StartCoroutine(DoGetCpidAndPay());
    }

    /// <summary>
    /// The coin count comes from mCoinNum, which ChargeCoin caches just before starting this
    /// coroutine.
    /// </summary>
    IEnumerator DoGetCpidAndPay()
    {
        string zoneId = DisplayMap.mServerId;
        string username = Global.mInterClient.mMainCharacter.mName;
        string extra = GetSDKValue("Game_Charge_Extra_Info");
        if (string.IsNullOrEmpty(extra))
        {
            extra = string.Empty;
        }

        //创建一个form,并将SDK要求的信息加入
        WWWForm sdkForm = new WWWForm();
        sdkForm.AddField("operation", "GET_CPID");
        sdkForm.AddField("zoneId", zoneId);
        sdkForm.AddField("paytouser", uid);
        sdkForm.AddField("chrname", username);
        sdkForm.AddField("coinNum", mCoinNum);
        sdkForm.AddField("extra", extra);

        //得到url
        string url = GetSDKValue("Client_Url");
        //发送请求,等待服务器返回这次充值的cpid
        WWW www = new WWW(url, sdkForm);
        yield return www;
        // The loading indicator is hidden once the request completes, whatever the outcome.
        Global.mUIReceive.GetComponent<UIMsgReceive>().JiaZai.SetActive(false);

        //取得服务器返回的信息
        bool isServerOk = false;
        if (string.IsNullOrEmpty(www.error))
        {
            try
            {
                Debug.Log("!!! GetCpidOK text = " + www.text.Trim());
                // A non-JSON reply, a missing "cpid" key or an empty cpid leaves isServerOk false,
                // and the alert is shown.
                string cpid = (string)JsonMapper.ToObject(www.text.Trim())["cpid"];
                if (!string.IsNullOrEmpty(cpid))
                {
                    isServerOk = true;
                    //执行与SDK交互的充值步骤,将cpid在内,将缓存的金额和充值钥匙数发送给SDK
                    SetSDKValue("Game_Charge_Cpid", cpid);
                    CallSDKFun("AF_Charge");
                }
            }
            catch
            { }
        }
        if (!isServerOk)
        {
            Global.Alert("充值暂时不可用，请稍后再试。");
        }
        // Dispose runs only after the coroutine resumes, because the request must stay alive
        // during the yield.
        www.Dispose();
    }

    private void U3D_PayResult(string param)
    {
        // The cpid and amount are cleared whatever param reports, so each charge must fetch a
        // fresh cpid.
        SetSDKValue("Game_Charge_Cpid", string.Empty);
        SetSDKValue("Game_Charge_Money", string.Empty);
    }

    #endregion 充值

    #region Session处理

    private void U3D_SessionResult(string param)
    {
        // Only the exact string "true" maps to true.
        bool isBack = param == "true" ? true : false;
        Global.mUIReceive.SendMessage("IsBackToLogin", isBack);
    }

    #endregion Session处理

    #region 游戏状态接册

    public void OnRoleCreate(string roleName)
    {
        uint createTime = Global.mInterClient.mMainCharacter.mCreatTime;
        SetSDKValue("Game_Role_Create_Time", createTime.ToString());
        // "-1" is sent on creation instead of reading mLevelUpTime.
        SetSDKValue("Game_Role_Previous_Level_Time", "-1");

        SetSDKValue("Game_Server_Id", DisplayMap.mServerId);
        SetSDKValue("Game_Server_Name", DisplayMap.mServerName);
        SetSDKValue("Game_Role_Name", roleName);
        CallSDKFun("AF_OnRoleCreate");
    }

    public void OnChoosedServer()
    {
        SetSDKValue("Game_Server_Id", DisplayMap.mServerId);
        SetSDKValue("Game_Server_Name", DisplayMap.mServerName);
        CallSDKFun("AF_OnChoosedServer");
    }

    public void OnEnterGame()
    {
        uint createTime = Global.mInterClient.mMainCharacter.mCreatTime;
        SetSDKValue("Game_Role_Create_Time", createTime.ToString());
        uint previousTime = Global.mInterClient.mMainCharacter.mLevelUpTime;
        SetSDKValue("Game_Role_Previous_Level_Time", previousTime.ToString());

        SetupGameMiniData();
        CallSDKFun("AF_OnEnterGame");
    }

    /// <summary>
    /// Writes the shared server and role fields that the following AF_ call reports. VIP is sent
    /// only as a flag, "1" when VIPTIME is positive and "0" otherwise.
    /// </summary>
    void SetupGameMiniData()
    {
        SetSDKValue("Game_Server_Id", DisplayMap.mServerId);
        SetSDKValue("Game_Server_Name", DisplayMap.mServerName);
        SetSDKValue("Game_Role_Name", Global.mInterClient.mMainCharacter.mName);
        SetSDKValue("Game_Role_Level", Global.mInterClient.mMainCharacter.mLevel.ToString());
        SetSDKValue("Game_Role_Guild_Name", Global.mInterClient.mMainCharacter.mGuildName);
        SetSDKValue("Game_Role_Vip_Level", UIMsgReceive.VIPTIME > 0 ? "1" : "0");
        SetSDKValue("Game_Role_Money", Global.mInterClient.mMainCharacter.mVCoin.ToString());
    }

    public void OnRoleLevelUp()
    {
        SetupGameMiniData();

        uint previousTime = Global.mInterClient.mMainCharacter.mLevelUpTime;
        // Written after SetupGameMiniData, so this value is in place when AF_OnRoleLevelUp is
        // called.
        SetSDKValue("Game_Role_Previous_Level_Time", previousTime.ToString());
        CallSDKFun("AF_OnRoleLevelUp");
    }
    #endregion

    public void FreshVcoin()
    {
        CallSDKFun("AF_FreshVcoin");
    }

    private ChouJiangPanel.ShareCallBack _shareCallback;

    /// <summary>
    /// Only one callback is held at a time, so a second Share before a result replaces the first.
    /// </summary>
    public void Share(ChouJiangPanel.ShareCallBack callback)
    {
        _shareCallback = callback;
        SDKApi.U3D_SendToAndroid("A_Share");
    }

    private void U3D_ShareResult(string param)
    {
        if (_shareCallback != null)
        {
            // The callback is cleared after one use, so any duplicate results are ignored.
            _shareCallback(param == "true" ? true : false);
            _shareCallback = null;
        }
    }

    void OnApplicationFocus(bool isFocus)
    {
        if (isFocus)
        {
            // The string overloads are paired because StopCoroutine(string) stops only coroutines
            // started by name.
            StartCoroutine("WaitAndTryLogin");
        }
        else
        {
            StopCoroutine("WaitAndTryLogin");
        }
    }

    /// <summary>
    /// A single cached wait object is reused across retries.
    /// </summary>
    WaitForSeconds WaitTryLoginTime = new WaitForSeconds(5);
    IEnumerator WaitAndTryLogin()
    {
        yield return WaitTryLoginTime;

        // Retries only when no login result has set uid within the 5 seconds.
        if (string.IsNullOrEmpty(uid))
        {
            if (isFirstLogin)
            {
                Login();
            }
            else
            {
                SwitchAccount();
            }
        }
    }

    /// <summary>
    /// Creates and disposes a new AndroidJavaClass on every call, and args are passed through
    /// unchanged to the static Java method.
    /// </summary>
    private static void CallSDKFun(string method, params object[] args)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(AF_SDK_CLASS))
        {
            jc.CallStatic(method, args);
        }
    }

    private static T GetFromSDK<T>(string method, params object[] args)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(AF_SDK_CLASS))
        {
            return jc.CallStatic<T>(method, args);
        }
    }

    /// <summary>
    /// Keys written here are read back by GetSDKValue.
    /// </summary>
    public static void SetSDKValue(string key, string value)
    {
        CallSDKFun("globalSetValue", key, value);
    }

    public static string GetSDKValue(string key)
    {
        return GetFromSDK<string>("globalGetValue", key);
    }
}
