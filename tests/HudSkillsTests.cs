/*
 * Plays the skill wheel, skill panel and top-right bar as a player would. Enter writes the wheel's
 * 13-slot layout file, or deletes it for the default layout, enters the game and waits for a
 * nonzero button. Each test then presses, drags and clicks by object path with Play.Do, changes
 * game state with Play.Server and polls with Play.Until before asserting. Enter rewrites the
 * shared layout file on every call, and the version test restores the data file it changes.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The skill wheel, the skill panel, the new-skill popup, the feature preview and the top-right bar.</summary>
public class HudSkillsTests
{
    /// <summary>
    /// R is the wheel, W its first page of buttons, S the skill panel and L the top-right bar; page
    /// two sits under R + "ButtonRotary_2/".
    /// </summary>
    const string R = "UIRoot/Rotary/", W = R + "ButtonRotary_1/", S = "UIRoot/SkillPanelObj/", L = "UIRoot/littleMap/";

    /// <summary>Enters the game with the wheel's layout file holding these slots ("id;type;pos;icon;flag" each, 13 in all; none: the default layout).</summary>
    internal static UIMsgReceive Enter(params string[] slots)
    {
        Scene.LoadSettings(true);
        string file = Application.persistentDataPath + "/cache/【1区】逍遥.txt";
        // File.Delete and File.WriteAllText both throw when the folder is missing, so the folder
        // is made first.
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        if (slots.Length == 0) File.Delete(file);//默认布局
        else File.WriteAllText(file, string.Concat(Enumerable.Range(0, 13).Select(i => (i < slots.Length && slots[i] != "" ? slots[i] : "0;0;0;0;-1") + ";")));
        var ui = InGame.Enter();
        Play.Until(() => ui.Rotary.ButtonTrans.Any(b => b.ButtonID != 0));
        return ui;
    }

    static bool Tip(UIMsgReceive ui, string text) { return ui._ChatMessage.TipLabelArr.Any(t => t.Label.text == text); }

    static void Tap(string path) { Play.Do("press " + path, "release " + path); }

    [Fact]
    public void TheWheelLoadsItsLayoutUsesAnItemDragsASkillTurnsThePageAndSavesTheLayout()
    {
        // Slot 0 is empty, 103 is in slot 1, 19073 in slot 2, 800 in slot 3 and 100 in slot 12.
        var ui = Enter("0;0;0;0;-1", "103;1283;-1;103;0", "19073;1027;1;0;0", "800;1283;0;0;0", "", "", "", "", "", "", "", "", "100;1283;0;0;1");
        var wheel = ui.Rotary.ButtonTrans;
        Tap(W + "Button2");
        var items = Global.mInterClient.mMainCharacter.mItems;
        Play.Until(() => { lock (items) return items.ContainsKey(1) && items[1].mZipNum == 2; });//the bag is refilled on the network thread
        // Holding Button1 for 1.2 s and releasing over Button0 drags 103 into the empty slot 0 and
        // empties slot 1; the layout file is written at once.
        Play.Do("press " + W + "Button1", "wait 1.2", "release " + W + "Button1 " + W + "Button0");
        Assert.Equal(new[] { 103, 0, 19073, 800 }, wheel.Take(4).Select(b => b.ButtonID));
        Assert.StartsWith("103;1283;", File.ReadAllText(Application.persistentDataPath + "/cache/【1区】逍遥.txt"));
        // Released 260 px right and 240 px down of the press, the drag is a swipe to page two
        // rather than a move.
        Play.Do("press " + W + "Button0 640 360", "release " + W + "Button0 900 600", "wait 0.5");
        Assert.Equal(3, ui.Rotary.RotaryStatus);
        Assert.Equal("deng_a", ui.Rotary.Title_3.spriteName);
        Assert.True(InGame.Shown(R + "ButtonRotary_2/Button4") && !InGame.Shown(W + "Button0"));
    }

    [Fact]
    public void ADraggedButtonSwipesAgainAndAnActiveToggleSkillDraggedOffTheWheelIsUsedOnce()
    {
        var ui = Enter("0;0;0;0;-1", "103;1283;-1;103;0");
        ((InterMsg.InterSkill)Global.mInterClient.mMainCharacter.mSkills[103]).mParam1 = 1;//开着
        Play.Do("wait 0.5");//the server has had the use sent when the layout put it on
        var log = new StringWriter();
        var console = System.Console.Out;
        // Sent messages are read from the console; the finally restores it even if a step throws,
        // so later tests do not write into this log.
        System.Console.SetOut(log);
        // First a drag between two wheel slots, then a drag from Button3 to screen point 100,100,
        // off the wheel.
        try { Play.Do("press " + W + "Button1", "wait 1.2", "release " + W + "Button1 " + W + "Button3", "press " + W + "Button3", "wait 1.2", "release " + W + "Button3 100 100", "wait 0.5"); }
        finally { System.Console.SetOut(console); }
        // Exactly one use of 103 goes out: the slot-to-slot move sends none and the drag off the
        // wheel sends one.
        Assert.Single(Regex.Matches(log.ToString(), "<- 7 \\{\"skill\":103"));
        // Button1 is empty now, and a swipe begun on it still turns the page.
        Play.Do("press " + W + "Button1 640 360", "release " + W + "Button1 900 600", "wait 0.5");
        Assert.Equal(3, ui.Rotary.RotaryStatus);
    }

    [Fact]
    public void TheWheelWaitsForTheCharactersNameBeforeLoadingItsLayout()
    {
        var ui = Enter("0;0;0;0;-1", "103;1283;-1;103;0");
        var me = Global.mInterClient.mMainCharacter;
        string name = me.mName;
        me.mName = "";
        // Init runs with a blank name; the final check shows that once the name is back, the
        // layout is loaded, with slot 1 holding 103.
        ui.Rotary.Init();
        Play.Do("wait 0.5");
        me.mName = name;
        Play.Do("wait 0.5");
        Assert.Equal(new[] { 0, 103, 0, 0 }, ui.Rotary.ButtonTrans.Take(4).Select(b => b.ButtonID));
    }

    [Fact]
    public void ANewSkillPopsUpIsEquippedFromThePanelAndChecksManaAndCooldown()
    {
        var ui = Enter("100;1283;0;0;0");
        Play.Server("skill 106");
        Play.Until(() => ui.mActivateTips != null && ui.mActivateTips.gameObject.activeSelf);
        Assert.Equal("烈火剑法", ui.mActivateTips.NameLabel.text);
        Play.Until(() => !ui.mActivateTips.gameObject.activeSelf);

        Play.Do("click UIRoot/mShortcutBar/SkillButton");
        Play.Until(() => ui.SkillPanelObj.ItemArr.Count == 4);
        // Select the skill, press mCurSkillOtherButton, then pick a wheel slot to equip the skill
        // there.
        Play.Do("click " + S + "mItemList/4_Item烈火剑法", "click " + S + "mCurSkillOtherButton", "click " + W + "Button2");
        Assert.Equal(106, ui.Rotary.ButtonTrans[2].ButtonID);

        Play.Server("set me mMp 3");
        Play.Until(() => Global.mInterClient.mMainCharacter.mMp == 3);
        // 3 mana is too little for 106 and gives the mana tip; 120 is enough.
        Tap(W + "Button2");
        Assert.True(Tip(ui, "您的魔法值不足。"));
        Play.Server("set me mMp 120");
        Play.Until(() => Global.mInterClient.mMainCharacter.mMp == 120);
        Tap(W + "Button0");//普通攻击: 找最近的怪
        Tap(W + "Button2");
        // The first use sets slot 2's mCDBegin; a tap during the cooldown gets the cooldown tip.
        Play.Until(() => ui.Rotary.ButtonTrans[2].mCDBegin);
        Tap(W + "Button2");
        Assert.True(Tip(ui, "技能冷却中"));
    }

    [Fact]
    public void TheSkillPanelDownloadsTheDefinitionsAndListsTheJobsSkills()
    {
        var ui = Enter();
        Play.Do("click UIRoot/mShortcutBar/SkillButton");
        var panel = ui.SkillPanelObj;
        // A nonempty current-skill name marks the downloaded definitions as applied.
        Play.Until(() => panel.ItemArr.Count == 4 && panel.mCurSkillName.text != "");
        Assert.Equal(new[] { "普通攻击 3", "斩月刺杀 1", "半月弯刀 未激活", "烈火剑法 未激活" }, panel.ItemArr.Select(i => i.mName.text + " " + i.mLevel.text));
        Play.Do("click " + S + "mItemList/2_Item斩月刺杀");
        Assert.Equal("斩月刺杀，攻击前方2格，伤害110%", panel.mCurSkillTips.text);
        Assert.Equal("斩月刺杀，攻击前方2格，伤害120%", panel.mNextSkillTips.text);
        // The required level 15 is colored f7be00 at first and ff0000 at level 12; the entry is
        // clicked again so the panel redraws it.
        Assert.Equal(new[] { "8", "10", "[f7be00]15[-]" }, new[] { panel.mCurSkillNeedMagic.text, panel.mNextSkillNeedMagic.text, panel.mNextSkillNeedLevel.text });
        Play.Server("set me mLevel 12");
        Play.Until(() => Global.mInterClient.mMainCharacter.mLevel == 12);
        Play.Do("click " + S + "mItemList/2_Item斩月刺杀");
        Assert.Equal("[ff0000]15[-]", panel.mNextSkillNeedLevel.text);
        Play.Do("click " + S + "mItemList/4_Item烈火剑法");
        Assert.Equal("[ff0000]未激活[-]", panel.mCurSkillState.text);
        Play.Do("click " + S + "mCurSkillBuyButton");
        Assert.True(InGame.Shown("UIRoot/Panel" + UIMsgReceive.ZJJN));//终极技能
    }

    [Fact]
    public void ANonIntegerSkillVersionIsAServerError()
    {
        // Saved so the finally can restore it for later tests.
        string ver = Path.Combine(Scene.DataFolder(), "www/asset/magicdef/magicdefver.txt"), was = File.ReadAllText(ver);
        var ui = Enter();
        // "3a" is not an integer, so opening the panel must give the server-error tip.
        File.WriteAllText(ver, "3a");
        try
        {
            Play.Do("click UIRoot/mShortcutBar/SkillButton");
            Play.Until(() => Tip(ui, "服务器异常，请联系管理员！"));
        }
        finally { File.WriteAllText(ver, was); }
    }

    [Fact]
    public void TheTopRightBarShowsPlaceTimeAndTheEnabledActivitiesWithBadges()
    {
        var ui = Enter();
        var bar = ui.littleMap;
        // The coordinates and a 5-character local time fill in after entry.
        Play.Until(() => bar.Label_Coordinate.text == "43,81" && bar.LocalTime.text.Length == 5);
        Play.Server("badge 201 3");
        Play.Until(() => bar.KFHDButtonLabel.text == "3");
        Assert.True(bar.ChouJiangButton.activeSelf && bar.RMBRankingButton.activeSelf && bar.XSHDButton.activeSelf);
        Assert.False(bar.SpecialButton.activeSelf);
        Play.Do("click " + L + "KFHDButton");
        Assert.True(ui.kaifuPanel.activeSelf);
    }

    [Fact]
    public void LeavingAnInstanceAsksThenFliesToTheMapItsPrefixNames()
    {
        var ui = Enter();
        Play.Do("click " + L + "mLeaveButton");
        Assert.True(ui.littleMap.mLeaveTips.activeSelf);
        // Cleared so the next check can tell whether a flight began.
        DisplayMap.mLastFindMap = "";
        Play.Do("click " + L + "mLeaveTips/2_Commit");//土城: 不是副本
        Assert.Equal("", DisplayMap.mLastFindMap);
        Play.Server("map fb31");
        Play.Until(() => Global.mInterClient.mMap.mMap_ID == "fb31");
        Play.Do("wait 0.5", "click " + L + "mLeaveButton", "click " + L + "mLeaveTips/2_Commit");
        Assert.False(ui.littleMap.mLeaveTips.activeSelf);
        // From fb31 the confirm hides the tips and sets the flight target: map bqwc at 17,104.
        Assert.Equal("bqwc 17 104", DisplayMap.mLastFindMap + " " + DisplayMap.mLastFindMapX + " " + DisplayMap.mLastFindMapY);
    }

    [Fact]
    public void ALevelUpRefreshesTheFeaturePreview()
    {
        var ui = Enter();
        var notice = ui._DisplayGround.GetComponentInChildren<FunPreNotice>();
        Play.Server("level me 7");
        // Level 7 previews the feature that comes at 8; level 30 moves the preview on to the one
        // at 42.
        Play.Until(() => notice.tipTop.text == "8级可获得");
        Assert.Equal("斩月刺杀", notice.tipBottom.text);
        Play.Server("level me 30");
        Play.Until(() => notice.tipTop.text == "42级获得");
        // Tapping the preview's background gives its text as a tip.
        Play.Do("click UIRoot/_DisplayGround/FunPreNotice/whole/bg");
        Assert.True(Tip(ui, "42级可获得恶魔之翼翅膀"));
    }

    [Fact]
    public void TheAttackButtonDragsToAnotherSlotAndChecksItsCooldown()
    {
        var ui = Enter("100;1283;0;0;0", "", "", "", "", "", "", "", "", "", "", "", "106;1283;0;0;0");
        Play.Server("skill 106");
        Play.Do("click " + R + "AttackButton/Attack");
        Tap(W + "Button0");
        Play.Do("click " + R + "AttackButton/Attack");
        // The attack button shares slot 12's cooldown, and pressing it meanwhile gives the
        // cooldown tip.
        Play.Until(() => ui.Rotary.ButtonTrans[12].mCDBegin);
        Play.Do("press " + R + "AttackButton/Attack");
        Assert.True(Tip(ui, "技能冷却中"));
        Play.Do("release " + R + "AttackButton/Attack");
        // After 11 s the cooldown is over; holding attack for 1.2 s and releasing over Button1
        // moves 106 from slot 12 to slot 1.
        Play.Do("wait 11", "press " + R + "AttackButton/Attack", "wait 1.2", "release " + R + "AttackButton/Attack " + W + "Button1");
        Assert.Equal(new[] { 100, 106, 0 }, new[] { ui.Rotary.ButtonTrans[0].ButtonID, ui.Rotary.ButtonTrans[1].ButtonID, ui.Rotary.ButtonTrans[12].ButtonID });
    }
}
