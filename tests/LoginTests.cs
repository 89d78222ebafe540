/*
 * Drives sign-in, server choice, character select, the bulletin panel, recharge and game entry
 * through the Play helpers. Each test resets the engine and scene with Play.Start, sets the
 * account in Application.Settings, clicks by scene path and waits on UI state with Play.Until.
 * SignInAndChooseTheServer is shared with EnterGameTests, and OpenTheNotices and NoticeServer are
 * shared between the notice tests, so their click paths and waits are relied on beyond one test.
 * The assembly turns off test parallelization, which the tests depend on because they share static
 * state such as Global, PlayerPrefs and Application.Settings.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LoginTests
{
    /// <summary>
    /// Looks the component up again on every access, so after a new Play.Start it reads the freshly
    /// built UI rather than one from an earlier start.
    /// </summary>
    static UIMsgReceive Ui { get { return Global.mUIReceive.GetComponent<UIMsgReceive>(); } }

    /// <summary>
    /// The server argument is the child's name under mGrid. It defaults to server0, which the
    /// successful sign-ins use.
    /// </summary>
    internal static void SignInAndChooseTheServer(string server = "server0")
    {
        // Clicks login only once the the_best_ip preference is non-empty. Until fails the test
        // with "timed out" after its default ten seconds.
        Play.Until(() => PlayerPrefs.GetString("the_best_ip") != "");
        Play.Do("click Login/QQButton", "wait 0.1");
        // Waits for the named entry itself, so asking for server1 or server2 waits for that child
        // and not merely for the list.
        Play.Until(() => GameObject.Find("UIRoot/mSelectServer/mGrid/" + server) != null);
        Play.Do("click UIRoot/mSelectServer/mGrid/" + server);
    }

    [Fact]
    public void SignsInChoosesTheServerAndListsTheAccountsCharacters()
    {
        // True also starts the in-process game server.
        Play.Start(true);
        Application.Settings["account"] = "player1";
        SignInAndChooseTheServer();
        // Checking the name as well as activation keeps the asserts below from reading the label
        // before it is filled.
        Play.Until(() => Ui.mSelectCharacter.gameObject.activeInHierarchy && Ui.mSelectCharacter.CharName.text != "");
        Assert.Equal("逍遥", Ui.mSelectCharacter.CharName.text);
        // Level and job share one label: "Lv." and the level, three spaces, then the job.
        Assert.Equal("Lv.30   战士", Ui.mSelectCharacter.CharLevelJob.text);
    }

    [Fact]
    public void AnAccountTheServerDoesNotHoldIsRefused()
    {
        Play.Start(true);
        Application.Settings["account"] = "stranger";
        SignInAndChooseTheServer();
        var login = GameObject.Find("Login").GetComponent<LoginController>();
        Play.Until(() => login.tipsText.text != "");
        // The account is put back before the asserts, so a failing assert cannot leave "stranger"
        // set for the next test.
        Application.Settings["account"] = "player1";
        Assert.Equal("验证失败！", login.tipsText.text);
        Assert.False(Ui.mSelectCharacter.gameObject.activeInHierarchy);
    }

    [Fact]
    public void AnEmptyServerAddressOrOneThatDoesNotAnswerFailsTheConnection()
    {
        Play.Start(true);
        Application.Settings["account"] = "player1";
        // No Until follows, so the empty-address failure must already be shown when the helper
        // returns.
        SignInAndChooseTheServer("server1");//维护中: no address
        Assert.Equal("网络异常！", GameObject.Find("Login").GetComponent<LoginController>().tipsText.text);
        Assert.NotNull(GameObject.Find("UIRoot/connectAgainTipsPanel"));

        // False restarts the client scene without starting the server again.
        Play.Start(false);
        SignInAndChooseTheServer("server2");//已关服: nothing listens
        // A port that does not answer fails only after a delay, so this case polls for the
        // reconnect panel instead of asserting at once.
        Play.Until(() => GameObject.Find("UIRoot/connectAgainTipsPanel") != null);
        Assert.False(Ui.mSelectCharacter.gameObject.activeInHierarchy);
    }

    //signs in and opens the notices from character select
    static LoginController OpenTheNotices()
    {
        Play.Start(true);
        Application.Settings["account"] = "player1";
        SignInAndChooseTheServer();
        Play.Until(() => Ui.mSelectCharacter.gameObject.activeInHierarchy && Ui.mSelectCharacter.CharName.text != "");
        var login = GameObject.Find("Login").GetComponent<LoginController>();
        Play.Do("click UIRoot/mSelectCharacter/mGonggaoBox");
        // Returns only once the About text has arrived, so callers begin with the first tab
        // loaded.
        Play.Until(() => login.AboutandFAQDesp.text != "");
        return login;
    }

    [Fact]
    public void TheNoticeButtonShowsAboutAndFaqAndEnteringListsTheBulletinsInTheirTimeWindow()
    {
        var login = OpenTheNotices();
        Assert.Equal("关于游戏", login.AboutandFAQTitle.text);
        Play.Do("click Login/BullentinPanel/FAQTab");
        Play.Until(() => login.AboutandFAQTitle.text == "常见问题");
        Assert.StartsWith("问：", login.AboutandFAQDesp.text);

        Play.Do("click Login/BullentinPanel/CloseButton", "click UIRoot/mSelectCharacter/mStartGameButton");
        Play.Until(() => login.PrefTran.childCount > 0);
        // Child names are id, underscore, title. The expected order puts id 4 before id 1, so the
        // list is not in ascending id order.
        Assert.Equal(new[] { "4_双倍经验周末", "1_本地服务器开放" }, login.PrefTran.Cast<Transform>().Select(t => t.name));//the ended one is dropped
        Play.Do("click Login/PrefTran/4_双倍经验周末");
        Play.Until(() => login.DetailDesp.text != "");
        Assert.Equal("双倍经验周末", login.DetailName.text);
        Assert.Equal("周六周日打怪经验翻倍。\n祝大家游戏愉快！", login.DetailDesp.text);
    }

    //the saved best address and the listed one for the notice server
    static void NoticeServer(LoginController login, string address)
    {
        // Reflection reads the private mAllIPList. The cast and [0] require an IpAddr array with
        // at least one entry, otherwise this throws.
        PlayerPrefs.SetString("best_ip", address);
        ((IpAddr[])typeof(LoginController).GetField("mAllIPList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(login))[0].Ip = address;
    }

    [Fact]
    public void AFaqOrNoticeThatCannotBeFetchedTakesTheLoadingAwayAndSaysSo()
    {
        var login = OpenTheNotices();
        NoticeServer(login, "127.0.0.1:1");//nothing listens
        // Deletes the notice cache folder recursively, if it exists, before the FAQ fetch below.
        if (Directory.Exists(Global.APP_Path + "/cache/data/notice")) Directory.Delete(Global.APP_Path + "/cache/data/notice", true);
        Play.Do("click Login/BullentinPanel/FAQTab");
        // Checked right after the click, with no frames run, so the loading indicator must turn on
        // synchronously.
        Assert.True(Ui.JiaZai.activeSelf);
        Play.Until(() => !Ui.JiaZai.activeSelf);
        // Comparing with a one-element array also proves that no other tip is showing.
        Assert.Equal(new[] { "网络异常！" }, Ui._ChatMessage.TipLabelArr.Select(t => t.Label.text));

        // The working address lets entering list the bulletins. The address is broken again at 111
        // just before the detail is fetched.
        NoticeServer(login, config.serveripaddr);
        Play.Do("click Login/BullentinPanel/CloseButton", "click UIRoot/mSelectCharacter/mStartGameButton");
        Play.Until(() => login.PrefTran.childCount > 0);
        NoticeServer(login, "127.0.0.1:1");
        Play.Do("click Login/PrefTran/4_双倍经验周末");
        Assert.True(Ui.JiaZai.activeSelf);
        Play.Until(() => !Ui.JiaZai.activeSelf);
        Assert.Equal("网络异常！", Ui._ChatMessage.TipLabelArr.Last().Label.text);
        // A failed detail fetch leaves the description empty rather than showing old text.
        Assert.Equal("", login.DetailDesp.text);
        Play.Until(() => Ui._DisplayGround.gameObject.activeInHierarchy);//the entry ends before the next test
    }
}

public class RechargeTests
{
    [Fact]
    public void TheRechargePanelGetsTheOrderFromTheServerAndThePaymentAnswersUnpaid()
    {
        var ui = InGame.Enter();
        int coins = Global.mInterClient.mMainCharacter.mVCoin;
        // The recharge panel is reached through this UI message rather than a click.
        ui.uiToui(new InterSource.Msgparam { msgType = 5890 });
        // The letter-like input 八 is not a number, so the loading indicator must stay off.
        Play.Do("type UIRoot/mChongZhiPanel/mMoney 八", "click UIRoot/mChongZhiPanel/OkButton");
        Assert.False(ui.JiaZai.activeSelf);//not a number: no charge
        Play.Do("type UIRoot/mChongZhiPanel/mMoney 6", "click UIRoot/mChongZhiPanel/OkButton");
        Assert.Equal("60", Recieve.GetSDKValue("Game_Charge_CoinNum"));//ten coins a 元
        // Typing 6 gives 60 coins (factor 10) and 600 money (factor 100).
        Assert.Equal("600", Recieve.GetSDKValue("Game_Charge_Money"));
        Play.Until(() => Recieve.GetSDKValue("Game_Charge_Money") == "");//U3D_PayResult: unpaid
        Play.Do("wait 0.5");
        Assert.False(ui.JiaZai.activeSelf);
        // Unpaid means the coin count is unchanged from before the panel opened.
        Assert.Equal(coins, Global.mInterClient.mMainCharacter.mVCoin);
        Assert.Null(GameObject.Find("UIRoot/_ChatMessage/TipsLabel"));

        string url = Recieve.GetSDKValue("Client_Url");
        // The finally restores the URL even if the wait times out, so later tests keep a working
        // charge endpoint.
        Recieve.SetSDKValue("Client_Url", url + "/closed");
        try
        {
            Play.Do("click UIRoot/mChongZhiPanel/OkButton");
            Play.Until(() => GameObject.Find("UIRoot/_ChatMessage/TipsLabel") != null);
        }
        finally { Recieve.SetSDKValue("Client_Url", url); }
        Assert.Equal("充值暂时不可用，请稍后再试。", GameObject.Find("UIRoot/_ChatMessage/TipsLabel/Label").GetComponent<UILabel>().text);
    }
}

public class EnterGameTests
{
    [Fact]
    public void TheChosenCharacterEntersTheGameAndTheHudShowsItsState()
    {
        Play.Start(true);
        Application.Settings["account"] = "player1";
        LoginTests.SignInAndChooseTheServer();
        var ui = Global.mUIReceive.GetComponent<UIMsgReceive>();
        Play.Until(() => ui.mSelectCharacter.gameObject.activeInHierarchy && ui.mSelectCharacter.CharName.text != "");
        Play.Do("click UIRoot/mSelectCharacter/mStartGameButton");
        Play.Until(() => ui._DisplayGround.gameObject.activeInHierarchy && ui.littleMap.gameObject.activeInHierarchy);
        // Scene.Show dumps the HUD as text. Waiting on the 320/320 line waits until the HP label
        // is filled.
        Play.Until(() => Scene.Show("UIRoot/_DisplayGround").Contains("Label_Lift [UILabel] text=\"320/320\""));
        Assert.Contains("Level [UILabel] text=\"30\"", Scene.Show("UIRoot/_DisplayGround"));
        Assert.Equal("500/8000", ui._DisplayGround.EXP.ExpPoint.text);
        // The server prefixes the name with a zone tag, which is stripped before comparing.
        Assert.Equal("逍遥", Global.mInterClient.mMainCharacter.mName.Replace("【1区】", ""));

        Play.Server("set me mExperienceNext 0");//no next level: the exp label stays empty on the next entry
        Play.Do("click UIRoot/_GamePanelController/SettingButton", "wait 0.1", "click UIRoot/settingPanel/ChangeRoleButton");
        Play.Until(() => ui.mSelectCharacter.gameObject.activeInHierarchy);
        Play.Do("click UIRoot/mSelectCharacter/mStartGameButton");
        // Waiting for mExperienceNext to be 0 on the client ensures the server change reached this
        // entry before the label is read.
        Play.Until(() => ui._DisplayGround.gameObject.activeInHierarchy && DisplayMap.mTarget != null && Global.mInterClient.mMainCharacter.mExperienceNext == 0);
        Play.Do("wait 0.1");
        Assert.Equal("", ui._DisplayGround.EXP.ExpPoint.text);
    }

    [Fact]
    public void ADeletedCharacterIsGoneFromTheNextSignInAndWithNoneLeftCreateCharacterOpens()
    {
        Play.Start(true);
        Application.Settings["account"] = "player1";
        System.Func<SelectCharacter> select = () => Global.mUIReceive.GetComponent<UIMsgReceive>().mSelectCharacter;
        // Each pass deletes the shown character. A non-null value is the character expected next,
        // and null marks the last pass, after which the loop breaks.
        foreach (var next in new[] { "紫霞[1转]", null })
        {
            LoginTests.SignInAndChooseTheServer();
            Play.Until(() => select().gameObject.activeInHierarchy && select().CharName.text != "");
            Play.Do("click UIRoot/mSelectCharacter/mDeleteButton", "click UIRoot/mSelectCharacter/mDelTips/OkButton");
            Play.Until(() => GameObject.Find("UIRoot/Panel33") != null);//create character
            Assert.Equal("角色已删除", GameObject.Find("UIRoot/_ChatMessage/TipsLabel/Label").GetComponent<UILabel>().text);

            // False keeps the running server and its data, so the deletion is still there at the
            // next sign-in.
            Play.Start(false);//the server keeps the deletion
            if (next == null) break;
            LoginTests.SignInAndChooseTheServer();
            Play.Until(() => select().gameObject.activeInHierarchy && select().CharName.text != "");
            Assert.Equal(next, select().CharName.text);
            Assert.Equal("Lv.45   道士", select().CharLevelJob.text);
            // Restarts the client so the next pass signs in afresh.
            Play.Start(false);
        }
        LoginTests.SignInAndChooseTheServer();
        Play.Until(() => GameObject.Find("UIRoot/Panel33") != null);
        // With no characters left, the client list is empty and only the create-character panel
        // opens.
        Assert.Empty(Global.mInterClient.mCharList);
        Assert.False(select().gameObject.activeInHierarchy);
    }
}
