using UnityEngine;
using Xunit;

public class LoginTests
{
    static UIMsgReceive Ui { get { return Global.mUIReceive.GetComponent<UIMsgReceive>(); } }

    static void SignInAndChooseTheServer()
    {
        Play.Until(() => PlayerPrefs.GetString("the_best_ip") != "");
        Play.Do("click Login/QQButton", "wait 0.1");
        Play.Until(() => GameObject.Find("UIRoot/mSelectServer/mGrid/server0") != null);
        Play.Do("click UIRoot/mSelectServer/mGrid/server0");
    }

    [Fact]
    public void SignsInChoosesTheServerAndListsTheAccountsCharacters()
    {
        Play.Start(true);
        Application.Settings["account"] = "player1";
        SignInAndChooseTheServer();
        Play.Until(() => Ui.mSelectCharacter.gameObject.activeInHierarchy && Ui.mSelectCharacter.CharName.text != "");
        Assert.Equal("逍遥", Ui.mSelectCharacter.CharName.text);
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
        Application.Settings["account"] = "player1";
        Assert.Equal("验证失败！", login.tipsText.text);
        Assert.False(Ui.mSelectCharacter.gameObject.activeInHierarchy);
    }
}

public class EnterGameTests
{
    [Fact]
    public void TheChosenCharacterEntersTheGameAndTheHudShowsItsState()
    {
        Play.Start(true);
        Application.Settings["account"] = "player1";
        Play.Until(() => PlayerPrefs.GetString("the_best_ip") != "");
        Play.Do("click Login/QQButton", "wait 0.1");
        Play.Until(() => GameObject.Find("UIRoot/mSelectServer/mGrid/server0") != null);
        Play.Do("click UIRoot/mSelectServer/mGrid/server0");
        var ui = Global.mUIReceive.GetComponent<UIMsgReceive>();
        Play.Until(() => ui.mSelectCharacter.gameObject.activeInHierarchy && ui.mSelectCharacter.CharName.text != "");
        Play.Do("click UIRoot/mSelectCharacter/mStartGameButton");
        Play.Until(() => ui._DisplayGround.gameObject.activeInHierarchy && ui.littleMap.gameObject.activeInHierarchy);
        Play.Until(() => Scene.Show("UIRoot/_DisplayGround").Contains("Label_Lift [UILabel] text=\"320/320\""));
        Assert.Contains("Level [UILabel] text=\"30\"", Scene.Show("UIRoot/_DisplayGround"));
        Assert.Equal("逍遥", Global.mInterClient.mMainCharacter.mName.Replace("【1区】", ""));
    }
}
