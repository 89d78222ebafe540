/*
 * Runs the settings window tab by tab in a game entered through InGame. Each test clicks controls
 * by scene path, then checks sprites, PlayerPrefs, cameras and which objects are active.
 * comebackButton is the restore-defaults control, and the tests check that it resets the values
 * they changed. NamePlate reads other players' name plates from the scene dump to see the
 * level-display setting.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Signs in as player1, enters the game with 逍遥 (warrior, job 100) and opens the settings window from the HUD.</summary>
static class InGame
{
    /// <summary>
    /// The component is read on each access, so it follows whatever Global.mUIReceive currently is.
    /// </summary>
    public static UIMsgReceive Ui { get { return Global.mUIReceive.GetComponent<UIMsgReceive>(); } }

    public static UIMsgReceive Enter()
    {
        Play.Start(true);
        Application.Settings["account"] = "player1";
        // A saved best IP means the server probe has finished, and the login button can be used.
        Play.Until(() => PlayerPrefs.GetString("the_best_ip") != "");
        Play.Do("click Login/QQButton", "wait 0.1");
        Play.Until(() => GameObject.Find("UIRoot/mSelectServer/mGrid/server0") != null);
        Play.Do("click UIRoot/mSelectServer/mGrid/server0");
        // A non-empty character name means the character list has arrived.
        Play.Until(() => Ui.mSelectCharacter.gameObject.activeInHierarchy && Ui.mSelectCharacter.CharName.text != "");
        Play.Do("click UIRoot/mSelectCharacter/mStartGameButton");
        // Entry counts as done once the ground view is active and the map's middle layer exists.
        Play.Until(() => Ui._DisplayGround.gameObject.activeInHierarchy && DisplayMap.mLayerMid != null);
        return Ui;
    }

    public static SettingPanelController OpenSettings()
    {
        Play.Do("click UIRoot/_GamePanelController/SettingButton", "wait 0.1");
        return Ui.settingPanel.GetComponent<SettingPanelController>();
    }

    /// <summary>
    /// GameObject.Find only returns active objects, so Shown also means active in the hierarchy.
    /// </summary>
    public static bool Shown(string path) { return GameObject.Find(path) != null; }
}

public class SettingsTests
{
    const string W = "UIRoot/settingPanel/";

    [Fact]
    public void TheWindowSwitchesTabsDropsUnsavedHookTicksOpensTheUserCentreAndSwitchesRole()
    {
        var ui = InGame.Enter();
        var window = InGame.OpenSettings();
        Assert.True(InGame.Shown(W + "UISettingPanel"));
        Play.Do("click " + W + "HookTab", "wait 0.1");
        Assert.Equal("biapqian_a", window.mBgList[0].spriteName);
        // The hook tab replaces the UI settings panel and also hides comebackButton.
        Assert.True(InGame.Shown(W + "HookPanel") && !InGame.Shown(W + "UISettingPanel") && !InGame.Shown(W + "comebackButton"));
        Play.Do("click " + W + "HookPanel/9_Random");
        Assert.True(InGame.Shown(W + "HookPanel/9_Random/Select"));
        // Switching away and back without saving must drop the 9_Random tick.
        Play.Do("click " + W + "MusicTab", "click " + W + "HookTab");
        Assert.False(InGame.Shown(W + "HookPanel/9_Random/Select"));
        Assert.False(InGame.Shown(W + "comebackButton") || InGame.Shown(W + "MusicSettingPanel"));

        // Console output is captured to see the SDK's user-centre call, and it is put back in
        // finally so later tests keep their output.
        var log = new StringWriter();
        var console = System.Console.Out;
        System.Console.SetOut(log);
        try { Play.Do("click " + W + "UITab", "click " + W + "PersonalCentreButton"); }
        finally { System.Console.SetOut(console); }
        Assert.Contains("SDK: user centre of account player1", log.ToString());

        // Changing role closes the window and turns off auto login, and it returns to character
        // select with the same character.
        Play.Do("click " + W + "ChangeRoleButton");
        Play.Until(() => ui.mSelectCharacter.gameObject.activeInHierarchy && ui.mSelectCharacter.CharName.text == "逍遥");
        Assert.False(ui.settingPanel.activeSelf);
        Assert.False(DisplayMap.mIsAutoLogin);
    }

    [Fact]
    public void UiSettingsMoveTheJoystickAndTheCamerasAndRestoreTheDefaults()
    {
        InGame.Enter();
        PlayerPrefs.SetFloat("GameCameraSize", 5f);//out of 0.2-0.7: the panel puts the current size back
        InGame.OpenSettings();
        var panel = GameObject.Find(W + "UISettingPanel").GetComponent<UISettingPanel>();
        Assert.Equal(DisplayMap.GameCameraSize, PlayerPrefs.GetFloat("GameCameraSize"), 3);
        Assert.Equal("zuo", panel.mLeftOrRightSP.spriteName);

        // ChangeDirButton flips the sprite from zuo to you, stores isLeftDir 1 and shows the
        // right-hand joystick.
        Play.Do("click " + W + "UISettingPanel/ChangeDirButton", "wait 0.1");
        Assert.Equal("you", panel.mLeftOrRightSP.spriteName);
        Assert.Equal(1, PlayerPrefs.GetInt("isLeftDir"));
        Assert.True(InGame.Shown(W + "UISettingPanel/RightHand") && !InGame.Shown(W + "UISettingPanel/LeftHand"));

        Play.Do("press " + W + "UISettingPanel/GameSlider", "release " + W + "UISettingPanel/GameSlider 700 360");//a finger drags each slider past its right end
        Play.Do("press " + W + "UISettingPanel/UISlider", "release " + W + "UISettingPanel/UISlider 700 360");
        Play.Do("wait 0.1");
        // Dragging past the ends pins the sliders at their maximums: 0.7 for the game camera and
        // 1.3 for the UI camera, and the UI size is saved.
        Assert.Equal(0.7f, Camera.main.orthographicSize, 3);
        Assert.Equal(1.3f, UICamera.mainCamera.orthographicSize, 3);
        Assert.Equal(1.3f, PlayerPrefs.GetFloat("UICameraSize"), 3);

        Play.Do("click " + W + "comebackButton", "wait 0.1");
        Assert.Equal("zuo", panel.mLeftOrRightSP.spriteName);
        Assert.Equal(0, PlayerPrefs.GetInt("isLeftDir"));
        // The restored game size is 0.5 divided by Screen.height/7/80, clamped to 0.3–0.7; for a
        // height of 720 that is 0.5/1.286 = 0.389.
        float game = Mathf.Clamp(0.5f / (Screen.height / 7f / 80f), 0.3f, 0.7f);
        Assert.Equal(game, Camera.main.orthographicSize, 3);
        Assert.Equal(1.0f, UICamera.mainCamera.orthographicSize, 3);
    }

    [Fact]
    public void EffectSettingsHideLevelsAndGlowsLimitPlayersAndRestore()
    {
        InGame.Enter();
        // Polls the scene dump so the test can wait for the plate to show Lv.25.
        System.Func<string> stranger = () => NamePlate("路人甲");
        Play.Until(() => stranger().Contains("Lv.25"));
        InGame.OpenSettings();
        Play.Do("click " + W + "EffectTab", "wait 0.1");
        // Blue and Limit20 are the ticks at the start.
        Assert.True(InGame.Shown(W + "EffectSettingPanel/Blue/Select") && InGame.Shown(W + "EffectSettingPanel/Limit20/Select"));

        // Hides levels, turns the blue glow off and raises the player limit to 50 in one pass.
        Play.Do("click " + W + "EffectSettingPanel/mLevelFlagParent", "click " + W + "EffectSettingPanel/Blue", "click " + W + "EffectSettingPanel/Limit50");
        Assert.Equal("路人甲", stranger());
        Assert.False(DisplayMap.mBlueEffectFlag);
        Assert.Equal(0, PlayerPrefs.GetInt("blue_effect_flag"));
        Assert.Equal(50, DisplayMap.mShowPlayerNum);
        Assert.True(InGame.Shown(W + "EffectSettingPanel/Limit50/Select") && !InGame.Shown(W + "EffectSettingPanel/Limit20/Select"));

        Play.Do("click " + W + "comebackButton");
        // Restoring shows levels again, turns the glow back on and sets the limit back to 20.
        Assert.Equal("路人甲 Lv.25", stranger());
        Assert.True(DisplayMap.mBlueEffectFlag && InGame.Shown(W + "EffectSettingPanel/Blue/Select"));
        Assert.Equal(20, PlayerPrefs.GetInt("show_player_num"));
        Assert.False(InGame.Shown(W + "EffectSettingPanel/mLevelFlagParent/mLevelFlag"));
    }

    //the name plate of the ghost with that name, as show prints it
    static string NamePlate(string name)
    {
        // Captures the text attribute from the name up to the next quote; with no match,
        // Groups[1].Value is empty.
        var m = System.Text.RegularExpressions.Regex.Match(Scene.Show("Game/otherPlayerParent"), "text=\"(" + name + "[^\"]*)\"");
        return m.Groups[1].Value;
    }

    [Fact]
    public void MusicSettingsTurnEachKindOffAndOnAndRestore()
    {
        InGame.Enter();
        InGame.OpenSettings();
        Play.Do("click " + W + "MusicTab", "wait 0.1");
        Assert.True(InGame.Shown(W + "MusicSettingPanel/GameMusic/Select") && !InGame.Shown(W + "MusicSettingPanel/AllMusicOff/Select"));
        Play.Do("click " + W + "MusicSettingPanel/GameMusic");
        Assert.Equal(1, PlayerPrefs.GetInt("isGameMusicOn"));//1 = off
        Assert.False(InGame.Shown(W + "MusicSettingPanel/GameMusic/Select"));
        // Clicking twice brings the incidental music back on, stored as 0.
        Play.Do("click " + W + "MusicSettingPanel/IncidentalMusic", "click " + W + "MusicSettingPanel/IncidentalMusic");
        Assert.Equal(0, PlayerPrefs.GetInt("isIncidentalMusicOn"));
        Play.Do("click " + W + "comebackButton");
        // Restoring turns game music back on and puts its tick back.
        Assert.Equal(0, PlayerPrefs.GetInt("isGameMusicOn"));
        Assert.True(InGame.Shown(W + "MusicSettingPanel/GameMusic/Select"));
    }

    [Fact]
    public void TurningAllMusicOffTurnsBothKindsOffAndSilencesTheGame()
    {
        InGame.Enter();
        InGame.OpenSettings();
        Play.Do("click " + W + "MusicTab", "click " + W + "MusicSettingPanel/AllMusicOff", "wait 0.1");
        // All off also marks both kinds off and sets the listener volume to 0.
        Assert.Equal(1, PlayerPrefs.GetInt("isAllMusicOff"));
        Assert.Equal(1, PlayerPrefs.GetInt("isGameMusicOn"));
        Assert.Equal(1, PlayerPrefs.GetInt("isIncidentalMusicOn"));
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(InGame.Shown(W + "MusicSettingPanel/GameMusic/Select") || InGame.Shown(W + "MusicSettingPanel/IncidentalMusic/Select"));
        Play.Do("click " + W + "MusicSettingPanel/GameMusic", "wait 0.1");//a kind back on clears "all off"
        Assert.Equal(0, PlayerPrefs.GetInt("isAllMusicOff"));
        // The volume returns to 1 once the all-off flag is cleared.
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void HookSettingsShowTheThresholdsTickBoxesAndSave()
    {
        InGame.Enter();
        var hook = GameObject.Find("Game").GetComponent<HookController>();
        InGame.OpenSettings();
        Play.Do("click " + W + "HookTab", "wait 0.1");
        var panel = GameObject.Find(W + "HookPanel").GetComponent<HookPanel>();
        // The defaults are 70 for normal HP and 2000 ms for the escape time.
        Assert.Equal("70", panel.mNormalAutoHPLabel.text);
        Assert.Equal("2000", panel.mEscapeHPTimeLabel.text);
        // The skill row shown depends on the character: AutoFire appears and AutoShield does not.
        Assert.True(InGame.Shown(W + "HookPanel/mSkill_AutoFire") && !InGame.Shown(W + "HookPanel/mSkill_AutoShield"));

        Play.Do("click " + W + "HookPanel/1_Equip");
        // Range(15, 6) covers entries 15 to 20, all of which 1_Equip ticks.
        Assert.True(Enumerable.Range(15, 6).All(i => panel.mSelectedSpriteList[i].activeSelf));
        Play.Do("click " + W + "HookPanel/1_Equip", "click " + W + "HookPanel/17_PickUp");
        // After 1_Equip again and 17_PickUp, entries 1 and 17 are ticked and 16 is not.
        Assert.True(panel.mSelectedSpriteList[1].activeSelf && panel.mSelectedSpriteList[17].activeSelf && !panel.mSelectedSpriteList[16].activeSelf);

        Play.Do("type " + W + "HookPanel/mSpecialAutoHPLabel 45", "click " + W + "HookPanel/SaveButton");
        Assert.Equal(45, hook.mSpecialAutoHPLowBP);
        Assert.Equal(45, PlayerPrefs.GetInt("hook_SpecialAutoHPLowBP"));
        // Saving writes each tick under hook plus its index, with 1 for ticked and 0 for unticked.
        Assert.Equal(1, PlayerPrefs.GetInt("hook17"));
        Assert.Equal(0, PlayerPrefs.GetInt("hook16"));
    }

    [Fact]
    public void AHookValueOfAHundredOrMoreShows99AndANonNumber0()
    {
        InGame.Enter();
        InGame.OpenSettings();
        Play.Do("click " + W + "HookTab", "type " + W + "HookPanel/mNormalAutoHPLabel 150", "type " + W + "HookPanel/mEscapeHPLabel abc");
        var panel = GameObject.Find(W + "HookPanel").GetComponent<HookPanel>();
        // 150 is capped to 99, and text that is not a number becomes 0.
        Assert.Equal("99", panel.mNormalAutoHPLabel.text);
        Assert.Equal("0", panel.mEscapeHPLabel.text);
        Play.Do("type " + W + "HookPanel/mNormalAutoHPLabel 100");
        // 100 is also capped, so the cap applies from 100 upward.
        Assert.Equal("99", panel.mNormalAutoHPLabel.text);
    }
}
