using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Start-up: saved settings after a restart, the server's toasts, the SDK's game events and the recharge panel.</summary>
public class StartupTests
{
    //the game starts again with these saved values
    static void Restart(System.Action saved)
    {
        GameServer.Start();
        EngineLoop.Reset();
        // saved runs after LoadSettings and before Build, so the values it writes are the ones the
        // scene starts from.
        Scene.LoadSettings(true);
        saved();
        Scene.Build();
        EngineLoop.Step();
    }

    [Fact]
    public void TheUiCameraTakesTheSavedSizeAfterARestart()
    {
        Restart(() => PlayerPrefs.SetFloat("UICameraSize", 1.2f));
        Play.Do("wait 1.5");
        Assert.Equal(1.2f, UICamera.mainCamera.orthographicSize, 3);
    }

    [Fact]
    public void AHiddenLevelStaysHiddenAfterARestart()
    {
        Restart(() => PlayerPrefs.SetInt("level_flag", 1));
        Application.Settings["account"] = "player1";
        LoginTests.SignInAndChooseTheServer();
        Play.Until(() => InGame.Ui.mSelectCharacter.CharName.text != "");
        Play.Do("click UIRoot/mSelectCharacter/mStartGameButton");
        // Waits for any plate of 路人甲. The closing quote in the next check proves the plate carries
        // no level.
        Play.Until(() => Scene.Show("Game/otherPlayerParent").Contains("text=\"路人甲"));
        Assert.Contains("text=\"路人甲\"", Scene.Show("Game/otherPlayerParent"));
    }

    [Fact]
    public void AnEmptyToastFromTheServerShowsNoTipBar()
    {
        var ui = InGame.Enter();
        // The empty alert goes first. Only the later one may add a tip bar.
        Play.Server("alert");
        Play.Server("alert 背包已满");
        Play.Until(() => ui._ChatMessage.TipLabelArr.Count > 0);
        Play.Do("wait 0.1");
        Assert.Equal(new[] { "背包已满" }, ui._ChatMessage.TipLabelArr.Select(t => t.Label.text));
    }

    [Fact]
    public void TheSdkHearsTheChosenServerAndTheEnteredGame()
    {
        Scene.LoadSettings(true);//the SDK stand-in takes its values from the settings at its first call
        // Both values are cleared, so the ones read after Enter come from this run.
        Recieve.SetSDKValue("Game_Server_Id", "");
        Recieve.SetSDKValue("Game_Role_Level", "");
        InGame.Enter();
        Assert.Equal("1", Recieve.GetSDKValue("Game_Server_Id"));
        Assert.Equal("30", Recieve.GetSDKValue("Game_Role_Level"));
    }
}
