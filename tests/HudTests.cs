/*
 * Checks HUD parts right after game entry, changing state with Play.Server and polling with
 * Play.Until before asserting on component fields.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The HUD from game entry: the wheel's mana check, the top-right bar's badges, countdowns and battery,
/// the mirror-map check, the feature preview and the experience bar.</summary>
public class HudTests
{
    const string L = "UIRoot/littleMap/";

    static bool Tip(UIMsgReceive ui, string text) { return ui._ChatMessage.TipLabelArr.Any(t => t.Label.text == text); }

    [Fact]
    public void TheWheelChecksManaWithoutTheSkillPanelEverOpened()
    {
        // The skill tests' Enter puts 106 on wheel slot 0.
        var ui = HudSkillsTests.Enter("106;1283;0;0;0");
        Play.Server("skill 106");
        Play.Server("set me mMp 3");
        // The mana check needs 106's description, which must arrive even though the skill panel is
        // never opened.
        Play.Until(() => Global.mInterClient.mMainCharacter.mMp == 3 && Global.mInterClient.mSkillDesp.ContainsKey(106));
        Play.Do("press UIRoot/Rotary/ButtonRotary_1/Button0", "release UIRoot/Rotary/ButtonRotary_1/Button0");
        Assert.True(Tip(ui, "您的魔法值不足。"));
    }

    [Fact]
    public void ABadgeHidesWithItsButtonAndTheBatteryShowsTheSdksValue()
    {
        var bar = InGame.Enter().littleMap;
        // Boxed so that the float and the sprite name compare in one assert; 0.8f must match
        // exactly.
        Assert.Equal(new object[] { 0.8f, "dianliang" }, new object[] { bar.BatteryPower.sliderValue, bar.BatteryFull.spriteName });
        Play.Server("badge 201 3");
        Play.Until(() => bar.KFHDButtonLabel.text == "3");
        Play.Server("windows 153");
        // Hiding activity 153 hides KFHDButton, and its badge goes inactive with it.
        Play.Until(() => !bar.KFHDButton.activeSelf);
        Assert.False(bar.KFHDButtonLabel.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TheServersCountdownsShowOnTheBarAndInTheHubsAndOpenTheirPanels()
    {
        var ui = InGame.Enter();
        var bar = ui.littleMap;
        Play.Server("sihuo 90");
        Play.Server("xshd 3700");
        Play.Server("offline 61");
        Play.Server("jihuo 1");
        Play.Until(() => bar.SiHuoButton.activeSelf && bar.mXSHDTimeObj.activeSelf && bar.OffTimeButton.activeSelf && ui.ShowJiHuo == 1);
        Play.Do("wait 1.1");
        // Worked: 90 s less about 1.1 s reads 01:28 or 01:29; 3700 s is 1 h 1 min 40 s, so
        // 01:01:3x or 01:01:4x; 61 s reads 01:00, 00:59 or 00:58.
        Assert.Matches("^01:2[89]$", bar.mSiHuoTimeLabel.text);
        Assert.Matches("^01:01:[34][0-9]$", bar.mXSHDLabel.text);
        Assert.Matches("^(01:00|00:5[89])$", bar.OffTimeLabel.text);
        // FuLiButton's hub shows entries 6 and 8, and entry 2 of TeHuiButton's hub opens the SIHUO
        // panel.
        Play.Do("click " + L + "TopGrid/FuLiButton", "wait 0.5");
        Assert.True(InGame.Shown("UIRoot/_activityController/6") && InGame.Shown("UIRoot/_activityController/8"));//激活码兑换, 离线挂机
        Play.Do("click " + L + "TopGrid/TeHuiButton", "wait 0.5", "click UIRoot/_activityController/2");
        Assert.True(InGame.Shown("UIRoot/Panel" + UIMsgReceive.SIHUO));
    }

    [Fact]
    public void AMirrorMapWithoutItsMirrorMonsterCallsTheLeaveGuide()
    {
        var ui = InGame.Enter();
        Play.Server("map hghy1");
        Play.Until(() => Global.mInterClient.mMap.mMap_ID == "hghy1");
        Play.Do("wait 5.5");
        // After 5.5 s on hghy1 the guide turns to LeaveFB.
        Assert.Equal(GuildTips.GuildType.LeaveFB, ui.guildTipsPanel.GetComponent<GuildTips>().mType);
        Play.Do("click UIRoot/GuildTips(Clone)/Kuang", "wait 0.1");//the next step shows its hint too
        Assert.Equal("点击确定", ui.guildTipsPanel.GetComponent<GuildTips>().TipsLabel.text);
        Assert.True(InGame.Shown("UIRoot/GuildTips(Clone)/TipsFontBG"));
    }

    [Fact]
    public void TheFeaturePreviewShowsFromEntryWithItsPictureAndHidesAfterARebirth()
    {
        var ui = InGame.Enter();
        var notice = ui._DisplayGround.GetComponentInChildren<FunPreNotice>();
        Assert.Equal("42级获得", notice.tipTop.text);
        Play.Server("level me 7");
        Play.Until(() => notice.uiTexture.gameObject.activeSelf && !notice.loading.activeSelf);
        // A rebirth level of 1 hides the preview's top tip at the next level-up.
        Play.Server("set me mRebornLevel 1");
        Play.Server("level me 8");
        Play.Until(() => !notice.tipTop.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TheExperienceBarFollowsTheServersExperience()
    {
        var exp = InGame.Enter()._DisplayGround.EXP;
        Play.Server("set me mExperience 1234");
        // Worked: 1234 of 8000 gives "1234/8000" and an x-scale of 0.15425, checked within 0.001.
        Play.Until(() => exp.ExpPoint.text == "1234/8000" && Mathf.Abs(exp.ExpSprite.transform.localScale.x - 1234 / 8000f) < 0.001f);
        Play.Server("set me mExperienceNext 0");
        // A need of 0 empties the text instead of showing a ratio.
        Play.Until(() => exp.ExpPoint.text == "");
    }
}
