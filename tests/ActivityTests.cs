/*
 * Each test enters the game, then drives the activity screens with scripted clicks, waits and
 * lines pushed from the server. It then checks labels, sprites and which objects are shown.
 * Results are read either through the UI object that InGame.Enter returns or by full scene path,
 * with each test's string constant naming the root of the panel under test. Play.Until waits for a
 * condition, some with a limit in seconds. Fixed "wait" steps give an animation or a reply time to
 * land before a plain assertion.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Activities: the hub, tips, special gameplay and bosses, Eight Diagrams, treasure dig, pushes, camp war.</summary>
public class ActivityTests
{
    /// <summary>
    /// These helpers look objects up by full scene path. If a child is renamed or moved,
    /// GameObject.Find returns null and the GetComponent call throws instead of failing an
    /// assertion.
    /// </summary>
    static string Label(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }
    static string Sprite(string path) { return GameObject.Find(path).GetComponent<UISprite>().spriteName; }
    /// <summary>
    /// A toast counts as shown when its text appears in the string Play.Do returns for showing the
    /// chat overlay, so any earlier line holding the same text also matches.
    /// </summary>
    static bool Toast(string text) { return Play.Do("show UIRoot/_ChatMessage").Contains(text); }

    [Fact]
    public void HubOpensWithItsTypeShowsTheEnabledIconsWithBadgesAndTheIconsSendTheirMessages()
    {
        var ui = InGame.Enter();
        const string H = "UIRoot/_activityController/";
        // The welfare button opens the hub with the "fuli" title and only icons 1, 3 and 4. Icon 1
        // carries a badge of 1, and clicking it swaps the activity panel for the welfare panel.
        Play.Do("click UIRoot/littleMap/TopGrid/FuLiButton", "wait 0.5");
        Assert.Equal("fuli", ui._activityController.mTitle.spriteName);
        Assert.True(InGame.Shown(H + "Items/1/Sign") && InGame.Shown(H + "Items/3") && InGame.Shown(H + "Items/4"));
        Assert.Equal("1", Label(H + "Items/1/activityNum"));
        Assert.False(InGame.Shown(H + "Items/2") || InGame.Shown(H + "SpecialObj"));
        Play.Do("click " + H + "Items/1", "wait 0.1");
        Assert.True(ui.fuliPanel.activeSelf && !ui.ActivityPanel.activeSelf);

        // The activity button reuses the same controller with the "huodong" title. Special child
        // 100 shows a badge of 2, icon 108 and the boss icon appear, one special icon only raises
        // a toast, and child 100 opens the treasure dig.
        Play.Do("click UIRoot/littleMap/TopGrid/HuoDongButton", "wait 0.5");
        Assert.Equal("huodong", ui._activityController.mTitle.spriteName);
        Assert.Equal("2", Label(H + "SpecialChild/100/activityNum"));
        Assert.True(InGame.Shown(H + "Items/108") && InGame.Shown(H + "SpecialObj/boss"));
        Play.Do("click " + H + "SpecialObj/qixinglianzhu", "wait 0.1");
        Assert.True(Toast("九星连珠即将开启，敬请期待！！！"));
        Play.Do("click " + H + "SpecialChild/100", "wait 0.5");
        Assert.True(ui.mTreasureDig.gameObject.activeSelf);
    }

    [Fact]
    public void RemovingAHubIconHidesThatIconEvenWhenItWasPutInFront()
    {
        var ui = InGame.Enter();
        const string H = "UIRoot/_activityController/";
        Play.Server("windows 126 119");//119 (slot 105) goes in front of 126 (slot 108)
        Play.Do("wait 0.5", "click UIRoot/littleMap/TopGrid/HuoDongButton", "wait 0.5");
        // Removing activity id 119 must hide slot 105, where 119 was placed ahead of 126, and
        // leave slot 108 showing.
        ui._activityController.SendMessage("RemoveActivity", 119);
        Assert.False(InGame.Shown(H + "Items/105"));
        Assert.True(InGame.Shown(H + "Items/108"));
    }

    [Fact]
    public void ActivityTipShowsItsColouredTextAndFadesAway()
    {
        var ui = InGame.Enter();
        Play.Server("talk 0 0 acttips <font color='#ff0000'>沙城争霸</font>今晚开启<br>速来");
        Play.Do("wait 0.3");
        // The pushed font tag becomes a colour code closed by [-], and <br> becomes a newline. The
        // whole text is then wrapped in the tip colour f9ee1c.
        Assert.Equal("[f9ee1c][ff0000]沙城争霸[-]今晚开启\n速来[-]", ui.mActivityTips.label.text);
        // At 4.5 s the panel is still fully opaque. Only after that does alpha drop, and the panel
        // must then switch off within one more second.
        Play.Do("wait 4.5");
        Assert.Equal(1f, ui.mActivityTips.panel.alpha);
        Play.Until(() => ui.mActivityTips.panel.alpha < 1);
        Assert.True(ui.mActivityTips.gameObject.activeSelf);
        Play.Until(() => !ui.mActivityTips.gameObject.activeSelf, 1);

        Play.Server("talk 0 0 acttips 第一条");
        Play.Until(() => ui.mActivityTips.label.text == "[f9ee1c]第一条[-]");
        Play.Do("wait 0.1");
        ui.mActivityTips.AddAcitivityTips("第二条");//queued behind the tip shown
        // The queued tip replaces the first only after that one has run its course, hence the
        // six-second limit, and it starts again at full alpha.
        Play.Until(() => ui.mActivityTips.label.text == "[f9ee1c]第二条[-]", 6);
        Assert.Equal(1f, ui.mActivityTips.panel.alpha);
        Play.Until(() => !ui.mActivityTips.gameObject.activeSelf, 6);
    }

    [Fact]
    public void DailyActivitiesAndBossesListFromTheXmlAndGoWalksThereUnlessThePlaceIsEmpty()
    {
        var ui = InGame.Enter();
        const string T = "UIRoot/mTesewanfaPanel/";
        Play.Do("click UIRoot/littleMap/TopGrid/HuoDongButton", "wait 0.5", "click UIRoot/_activityController/SpecialObj/meirihuodong");
        // The description label starts empty, so waiting for it to fill marks the point where the
        // activity data has been read.
        Play.Until(() => ui.mTesewanfaPanel.mHdDescribeLab.text != "");
        Assert.Equal("活动期间打怪经验翻倍", ui.mTesewanfaPanel.mHdDescribeLab.text);
        Assert.Equal("12:00-13:00\n20:00-21:00", ui.mTesewanfaPanel.mTimeLab.text);
        Assert.Equal(2, ui.mTesewanfaPanel.mTesewanfaItemListPanel.transform.childCount);
        // Go closes the panel and records the walk target: map "tc" at x 50.
        Play.Do("click " + T + "mGotoActivityButton");
        Assert.Equal("tc", DisplayMap.mLastFindMap);
        Assert.Equal(50, DisplayMap.mLastFindMapX);
        Assert.False(ui.mTesewanfaPanel.gameObject.activeSelf);

        Play.Do("click UIRoot/littleMap/TopGrid/BossButton");
        Play.Until(() => ui.mTesewanfaPanel.mTimeLab.text == "每2小时");
        Play.Server("talk 0 0 BossReliveTime 1_1:2_0:");//the same as the reply to the panel's request
        // Waiting on the second row's state label means both rows are filled. In "1_1:2_0:" a 1
        // gives the green refreshed text for row 0, and a 0 gives the red text for row 1.
        Play.Until(() => BossDropList.itemList[1].mBossStateLab.text != "");
        Assert.Equal("BOSS掉落", ui.mTesewanfaPanel.RewardLab.text);
        Assert.Equal("[00ff00]已刷新[-]", BossDropList.itemList[0].mBossStateLab.text);
        Assert.Equal("[ff0000]未刷新[-]", BossDropList.itemList[1].mBossStateLab.text);
        Assert.True(InGame.Shown(T + "mGotoActivityButton"));
        // On the world boss tab the go button is hidden.
        Play.Do("click " + T + "SJBoss/Tab");
        Play.Until(() => ui.mTesewanfaPanel.mTimeLab.text == "每天20:00 随机出现");
        Assert.False(InGame.Shown(T + "mGotoActivityButton"));
    }

    [Fact]
    public void BossTimesReachTheListShownAfterATabChangeOrAClickOnTheActiveTab()
    {
        var ui = InGame.Enter();
        const string T = "UIRoot/mTesewanfaPanel/";
        // First reads the top row each time it is called, so it follows the list as the list is
        // rebuilt after a tab change.
        TesewanfaItem First() { return ui.mTesewanfaPanel.mTesewanfaItemListPanel.GetComponentInChildren<TesewanfaItem>(); }
        Play.Do("click UIRoot/littleMap/TopGrid/BossButton");
        Play.Until(() => ui.mTesewanfaPanel.mTimeLab.text == "每2小时");
        Play.Do("click " + T + "SJBoss/Tab");
        Play.Until(() => ui.mTesewanfaPanel.mTimeLab.text == "每天20:00 随机出现");
        Play.Server("talk 0 0 BossReliveTime 3_1:");
        Play.Until(() => First().mBossStateLab.text == "[00ff00]已刷新[-]");//the world boss, not the elite ones gone before it

        Play.Do("click " + T + "JYBoss/Tab");
        // Waiting for the elite list's first sprite confirms the switch before the active tab is
        // clicked again. The later reply "1_0:2_1:" must still reach that list, which turns its
        // top row red.
        Play.Until(() => First().mHdNameSP.spriteName == "zumajiaozhu");
        Play.Do("wait 0.5", "click " + T + "JYBoss/Tab", "wait 0.5");
        Play.Server("talk 0 0 BossReliveTime 1_0:2_1:");
        Play.Until(() => First().mBossStateLab.text == "[ff0000]未刷新[-]");
    }

    [Fact]
    public void EightDiagramsLightsATrigramPer2700SecondsCountsDownAndPlaysTheGifts()
    {
        var ui = InGame.Enter();
        const string E = "UIRoot/mEightDiagrams/";
        Play.Until(() => Global.eightDiagramsLeftMin == 261);//(21600 - 6000) / 60 + 1, one second after entering
        Play.Do("click UIRoot/littleMap/TopGrid/HuoDongButton", "wait 0.5", "click UIRoot/_activityController/SpecialChild/101");
        Play.Until(() => Label(E + "LeftTime/Min") == "35");//6000 s: 2 trigrams, 2700 - 600 s left
        // With two trigrams lit, only the right and lower-right lights are on.
        Assert.True(InGame.Shown(E + "rightDiagram/mLight") && InGame.Shown(E + "downrightDiagram/mLight"));
        Assert.False(InGame.Shown(E + "upDiagram/mLight") || InGame.Shown(E + "downDiagram/mLight"));
        Assert.Equal("kungua", Sprite(E + "diagramName"));
        Assert.Equal("3", Label(E + "DiagramCenter/mEnergyPoint"));
        // Get plays the gifts one after the other, and afterwards the right trigram's light is off
        // again.
        Play.Do("click " + E + "Get");
        Play.Until(() => Label(E + "DiagramCenter/mGiftName") == "金创药");
        Play.Until(() => Label(E + "DiagramCenter/mGiftName") == "强化石");
        Assert.False(InGame.Shown(E + "rightDiagram/mLight"));

        // An empty gift list followed by a new state line sets the energy points to the pushed
        // gouyu value, 5.
        Play.Server("talk 0 0 bagua <bagualibao></bagualibao>");
        Play.Server("talk 0 0 bagua <bagua><gouyu>5</gouyu><lastgx>1</lastgx><time>6000</time></bagua>");
        Play.Until(() => Label(E + "DiagramCenter/mEnergyPoint") == "5");
    }

    [Fact]
    public void TreasureDigDigsOnceOrTenTimesAndShowsTheRewards()
    {
        var ui = InGame.Enter();
        const string D = "UIRoot/mTreasureDig/";
        Play.Do("click UIRoot/littleMap/TopGrid/XunBaoButton");
        // A single dig costs 100 and shows a dig count of 3 with the shovel sprite. One dig shows
        // reward 30002 with a count of 1.
        Play.Until(() => ui.mTreasureDig.NeedVcoin.text == "100");
        Assert.Equal("3", ui.mTreasureDig.mDig.text);
        Assert.Equal("chanzi", ui.mTreasureDig.OneDigType.spriteName);
        Play.Do("click " + D + "BonusPanel/OneButton");
        Play.Until(() => InGame.Shown(D + "OneTran/30002"));
        Assert.Equal("1", Label(D + "OneTran/30002/Num"));
        // On the gem tab, ten digs fill two rows of five. The last child of the second row is the
        // tenth reward, with a count of 9, and the shown cost moves to 200.
        Play.Do("click " + D + "GemTab", "click " + D + "BonusPanel/TenButton");
        Play.Until(() => ui.mTreasureDig.TenTran2.childCount == 5, 15);
        Assert.Equal(5, ui.mTreasureDig.TenTran1.childCount);
        Assert.Equal("9", ui.mTreasureDig.TenTran2.GetChild(4).GetComponent<SevenDayItem>().Num.text);//the tenth reward
        Assert.Equal("200", ui.mTreasureDig.NeedVcoin.text);
    }

    [Fact]
    public void TreasureDigNeedsFreeDepotSlotsAndCoins()
    {
        var ui = InGame.Enter();
        const string D = "UIRoot/mTreasureDig/";
        Play.Server("set me mVCoin 50");
        Play.Do("click UIRoot/littleMap/TopGrid/XunBaoButton");
        Play.Until(() => ui.mTreasureDig.mVcoin.text == "50");
        // With 50 coins, the ten-dig button only raises the toast about lacking coins.
        Play.Do("click " + D + "BonusPanel/TenButton");
        Assert.True(Toast("元宝不足，以后再来吧"));
        for (int i = 0; i < 9; i++) Global.mInterClient.IconTalk("TreasureDig", "", "digyuanbao10gem");//the rewards fill the depot
        Global.mInterClient.IconTalk("TreasureDig", "", "dig1gem");
        Play.Until(() => InGame.Shown(D + "OneTran/130001") && Global.mInterClient.mMainCharacter.mItems.ContainsKey(2090));//91 of 100 slots
        Play.Server("set me mVCoin 5000");
        // After reopening with enough coins, 100 - 91 leaves 9 free depot slots, too few for ten
        // digs. The animation panel therefore stays hidden, while a single dig still starts it.
        Play.Do("click " + D + "GetItemPanel/BackButton", "click UIRoot/littleMap/TopGrid/XunBaoButton", "wait 0.5", "click " + D + "BonusPanel/TenButton");
        Assert.True(Toast("宝藏仓库空间不足，请整理后再尝试"));
        Assert.False(ui.mTreasureDig.AnimPanel.gameObject.activeSelf);
        Play.Do("click " + D + "BonusPanel/OneButton");
        Assert.True(ui.mTreasureDig.AnimPanel.gameObject.activeSelf);
    }

    [Fact]
    public void PushShowsTheActivityAndWalksThereAcceptsADuelAndRefusesAnUnknownId()
    {
        var ui = InGame.Enter();
        const string P = "UIRoot/mHDTS/";
        // The push fields are split on '#': id 3, map bqwc, two numbers, the content and a local
        // image. The test waits for the image texture before checking the title, content and
        // button text.
        Play.Server("talk 0 0 hdts 3#bqwc#17#104#沙城争霸开始了#local:wulin.jpg");
        Play.Until(() => ui.mHDTS.BossTex.mainTexture != null);
        Assert.Equal("shachengzb", ui.mHDTS.Title.spriteName);
        Assert.Equal("沙城争霸开始了", ui.mHDTS.Content.text);
        Assert.Equal("立即前往", ui.mHDTS.LeftButton.text);
        // The left button walks to the pushed map and closes the window.
        Play.Do("click " + P + "LeftButtonMSG");
        Assert.Equal("bqwc", DisplayMap.mLastFindMap);
        Assert.False(ui.mHDTS.gameObject.activeSelf);

        // For the duel push with id 100, the @ marks are stripped from the name shown in the
        // content.
        Play.Server("talk 0 7 hdts 100#x:pk1#0#0#@路人甲@向你发起决斗#local:wulin.jpg");
        Play.Until(() => ui.mHDTS.gameObject.activeSelf);
        Assert.Equal("juedou_z", ui.mHDTS.Title.spriteName);
        Assert.Equal("路人甲向你发起决斗", ui.mHDTS.Content.text);
        // Console output is captured around the two clicks so the message sent can be checked. The
        // finally block restores the writer even when an assertion inside fails.
        var log = new StringWriter();
        var console = System.Console.Out;
        System.Console.SetOut(log);
        try
        {
            // The first click only turns the button into a confirm button. The second click sends
            // message 10, carrying the seed 7 from the talk line and the "pk1" from the push's
            // second field.
            Play.Do("click " + P + "LeftButtonMSG");
            Assert.Equal("确      认", ui.mHDTS.LeftButton.text);
            Play.Do("click " + P + "LeftButtonMSG", "wait 0.5");
        }
        finally { System.Console.SetOut(console); }
        Assert.Contains("<- 10 {\"seed\":7,\"msg\":\"pk1\"}", log.ToString());

        // An unknown id, 42, raises the failure toast and leaves the window closed.
        Play.Server("talk 0 0 hdts 42#tc#1#1#x#y");
        Play.Until(() => Toast("活动 42 推送失败！"));
        Assert.False(ui.mHDTS.gameObject.activeSelf);
    }

    [Fact]
    public void CampWarBoardRanksBothCampsByPoints()
    {
        var ui = InGame.Enter();
        // Ghost 9001 is set to team 2. In the zyz line, the head "3_120_80_200" gives the camp
        // count 3, this camp's labels 120 and 200, and the other camp's 80.
        Play.Server("ghost 9001 999 flag 40 80");
        Play.Server("set 9001 mTeamID 2");
        Play.Server("talk 0 0 zyz 3_120_80_200#【1区】张三丰啊_50#李四_30#王五_0#赵六_70#_0#钱七_10");
        Play.Until(() => ui.zyzPanel != null);
        var zyz = ui.zyzPanel.GetComponent<ZYZ>();
        Assert.Equal(new[] { "魔族", "120", "200" }, zyz.mCampLabels.ConvertAll(l => l.text).ToArray());
        Assert.Equal(new[] { "神族", "80" }, zyz.oCampLabels.ConvertAll(l => l.text).ToArray());
        Assert.Equal("3", zyz.mCampNum.text);
        string Row(Transform t, int i) { return t.GetChild(i).GetComponent<ZYZParam>().Name.text; }
        // In the expected rows, the second, fourth and sixth names go to this camp and rank by
        // points: 赵六 70, 李四 30, 钱七 10. In the other camp only the 50-point name is listed, cut
        // with "...", and the unfilled rows show a placeholder.
        Assert.Equal(new[] { "1.赵六", "2.李四", "3.钱七" }, new[] { Row(zyz.mCampTran, 0), Row(zyz.mCampTran, 1), Row(zyz.mCampTran, 2) });
        Assert.Equal(new[] { "1.【1区】张三丰...", "2.暂无记录", "3.暂无记录" }, new[] { Row(zyz.oCampTran, 0), Row(zyz.oCampTran, 1), Row(zyz.oCampTran, 2) });
    }
}
