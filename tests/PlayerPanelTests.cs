/*
 * Exercises the VIP, growth-fund, gift-pack, guide and inspect panels in a running game. Each test
 * enters with InGame.Enter, changes state from the in-process server with Play.Server commands
 * such as windows, vip, set and ghost, clicks panel paths with Play.Do and then reads labels,
 * sprite names and active flags. Coins() and Tips() read the client's view, so after any server
 * change the tests wait with Until before asserting. Some tests end with a server command that
 * undoes what they set, such as vip 0 0 and bye 40002.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Player and money panels: VIP, VIP renewal, growth fund, value gift pack, inspect, guide.</summary>
public class PlayerPanelTests
{
    /// <summary>
    /// Joins the text of every active UILabel under _ChatMessage with "|", so Contains finds a tip
    /// wherever it is. GetComponentsInChildren skips inactive objects by default.
    /// </summary>
    static string Tips() { return string.Join("|", InGame.Ui._ChatMessage.GetComponentsInChildren<UILabel>().Select(l => l.text)); }
    static int Coins() { return Global.mInterClient.mMainCharacter.mVCoin; }

    [Fact]
    public void VipPanelBuysVipClaimsTheWelfareAndSendsAPlayerShortOfCoinsToRecharge()
    {
        var ui = InGame.Enter();
        // The special button appears only after this server command, so the test waits for it
        // before clicking.
        Play.Server("windows 119");
        Play.Until(() => InGame.Shown("UIRoot/littleMap/SpecialButton"));
        Play.Do("click UIRoot/littleMap/SpecialButton", "wait 0.1");
        var vip = ui.mVIP;
        Assert.True(vip.gameObject.activeSelf);
        // Before purchase the panel's button is wired to buyvip.
        Assert.Equal("buyvip", vip.mButtonFunction.functionName);
        Play.Do("click UIRoot/mVIP/mButton");
        Assert.Equal("仅需 [ff0000]36[-] 元即可享有尊贵VIP特权!", vip.NeedYB.text);
        Play.Do("click UIRoot/mVIP/BuyPanel/OK");
        // 30 days is 30 × 86400 = 2,592,000 seconds. Both the time and the coin balance must
        // arrive before the asserts.
        Play.Until(() => UIMsgReceive.VIPTIME == 30 * 86400 && Coins() == 640);
        Play.Do("wait 0.1");
        // After buying, the same button switches to the claim sprite lingqu. Claiming at 271 hides
        // it.
        Assert.Equal("lingqu", vip.mButton.spriteName);
        Assert.Equal("剩余时间 : [00ff00]30[-] 天", vip.VIPTime.text);
        Play.Do("click UIRoot/mVIP/mButton");
        Play.Until(() => !InGame.Shown("UIRoot/mVIP/mButton"));

        Play.Server("vip 7200 2");//SVIP offer: 720 coins, 640 left
        Play.Until(() => vip.mButton.spriteName == "lijicz_a");
        // Waiting more than a second lets the countdown tick. 7200 seconds less about one second
        // shows as 1 hour 59 minutes.
        Play.Do("wait 1.1");
        Assert.StartsWith("剩余时间 :\n    [00ff00]1[-]小时[00ff00]59[-]分", vip.VIPTime.text);
        Play.Do("click UIRoot/mVIP/mButton", "click UIRoot/mVIP/BuyPanel/OK");
        // With too few coins, OK opens the tip panel instead of completing the buy panel.
        Assert.True(vip.TipPanel.activeSelf && !vip.BuyPanel.activeSelf);
        Play.Do("click UIRoot/mVIP/TipPanel/OK");
        // The tip's OK sends the player to recharge and closes the VIP panel.
        Assert.True(InGame.Shown("UIRoot/mChongZhiPanel/mMoney") && !vip.gameObject.activeSelf);
        Play.Server("vip 0 0");
    }

    [Fact]
    public void VipRunningOutAsksToRenewAndRenewsWithEnoughCoins()
    {
        var ui = InGame.Enter();
        Play.Server("vip 86400 0");
        Play.Until(() => UIMsgReceive.VIPTIME == 86400);
        // Setting the time to 0 makes the renewal alert appear.
        Play.Server("vip 0");
        Play.Until(() => InGame.Shown("UIRoot/mVIPAlert"));
        Play.Do("click UIRoot/mVIPAlert/Renew");
        Assert.Contains("亲,元宝不足啦!赶紧去充值吧!", Tips());
        // After a refused renewal the alert stays open.
        Assert.True(InGame.Shown("UIRoot/mVIPAlert"));
        Play.Server("set me mVCoin 1500");
        Play.Until(() => Coins() == 1500);
        Play.Do("click UIRoot/mVIPAlert/Renew", "wait 0.1");
        Assert.False(InGame.Shown("UIRoot/mVIPAlert"));
        // 1500 − 1140 = 360 coins taken for a 30-day renewal.
        Play.Until(() => UIMsgReceive.VIPTIME == 30 * 86400 && Coins() == 1140);
        Play.Server("vip 0 0");
    }

    [Fact]
    public void GrowthFundShowsTheOfferBuysAndClaimsTheDailyRebate()
    {
        var ui = InGame.Enter();
        // Opens the fund through the activity controller's message rather than a click.
        ui._activityController.SendMessage("jijin", 137);
        var fund = ui.mJiJin;
        Play.Until(() => fund.mLab[1].text.StartsWith("您尚未购买基金"));
        Assert.Contains("[fbc501]5500[-]", fund.mLab[0].text);
        Assert.False(ui.JiaZai.activeSelf);
        // Before purchase only the buy button shows. The claim button at index 1 appears only
        // after buying.
        Assert.True(fund.mButton[0].activeSelf && !fund.mButton[1].activeSelf);
        Play.Do("click UIRoot/mJiJin/GouMai");
        Play.Until(() => fund.mButton[1].activeSelf);
        // After buying, the label shows total rebate, today's share and remaining days on three
        // lines.
        Assert.Equal("剩余总计: [00ff00]5500[-] 绑元.\n今日可领取: [00ff00]1000[-] 绑元.\n距离基金到期还有: [00ff00]10[-] 天.", fund.mLab[2].text);
        Assert.False(fund.mButton[0].activeSelf || fund.mButton[2].activeSelf || fund.YLQ.activeSelf);
        Play.Do("click UIRoot/mJiJin/LingQu");
        Play.Until(() => fund.YLQ.activeSelf);
        Assert.True(!fund.mButton[1].activeSelf && fund.mButton[2].activeSelf && fund.LingQuBG.spriteName == "anniu_b");
        // Besides the sprite change, the claim button's collider is disabled, so it cannot be
        // clicked again.
        Assert.False(fund.mButton[1].GetComponent<Collider>().enabled);
    }

    [Fact]
    public void GiftPackShowsTheItemsAndClaimsOnlyClosingWithEnoughCoins()
    {
        var ui = InGame.Enter();
        Play.Server("windows 135");
        Play.Until(() => InGame.Shown("UIRoot/littleMap/SpecialButton"));
        Play.Do("click UIRoot/littleMap/SpecialButton");
        var pack = ui.mChaoZhiHaoLi;
        // JiaZhi turning 888 marks the pack's data as loaded.
        Play.Until(() => pack.JiaZhi.text == "888");
        var cells = pack.Item.GetComponentsInChildren<SevenDayItem>();
        Assert.Equal(new[] { "0_1", "1_2" }, cells.Select(c => c.name));
        // The two cells sit symmetrically at ±60 around the centre.
        Assert.Equal(new[] { -60f, 60f }, cells.Select(c => c.transform.localPosition.x));
        Assert.Equal("+3", cells[0].UpGradeCount.text);
        Assert.Equal("5", cells[1].Num.text);
        Assert.Equal(30002, cells[0].Pos);
        Play.Server("set me mVCoin 100");
        Play.Until(() => Coins() == 100);
        // With 100 coins the client keeps the panel open, and the tip at 343 comes from the
        // server.
        Play.Do("click UIRoot/mChaoZhiHaoLi/LQ");
        Assert.True(pack.gameObject.activeSelf);
        Play.Until(() => Tips().Contains("元宝不足"));//the server refuses too
        Play.Do("click UIRoot/mChaoZhiHaoLi/CZ");
        // The recharge button opens the recharge panel and closes the pack.
        Assert.True(InGame.Shown("UIRoot/mChongZhiPanel/mMoney") && !pack.gameObject.activeSelf);
        Play.Server("set me mVCoin 300");
        Play.Until(() => Coins() == 300);
        // The half-second wait lets the reopened panel load before claiming.
        Play.Do("click UIRoot/littleMap/SpecialButton", "wait 0.5", "click UIRoot/mChaoZhiHaoLi/LQ");
        Assert.False(ui.mChaoZhiHaoLi.gameObject.activeSelf);//a new panel each opening
        Play.Until(() => Coins() == 0 && ItemUtil.CountItemNumber(10001) == 10);//300 taken; 5 金创药 given beside the bag's 5
    }

    [Fact]
    public void TheSpecialOfferPackOpensItsOwnPanelAfterSynthesis()
    {
        var ui = InGame.Enter();
        // The synthesis panel is opened and then closed by clicking outside before the offer
        // message is sent.
        Play.Do("click UIRoot/HeChengButton", "click UIRoot/_GamePanelOut");
        ui._activityController.SendMessage("tehuilibao");
        Assert.False(ui.mHeCheng.gameObject.activeSelf);
        // The offer message hides synthesis and shows Panel92.
        Assert.True(InGame.Shown("UIRoot/Panel92"));
    }

    [Fact]
    public void GuidePointsAtAButtonWaitsForTheClickAndGoesOn()
    {
        var ui = InGame.Enter();
        Play.Server("talk 0 0 guide OpenGuild");
        Play.Until(() => ui.GuildTipsFlag);
        Play.Do("wait 0.1");
        var guide = ui.guildTipsPanel.GetComponent<GuildTips>();
        Assert.Equal("点击头像", guide.TipsLabel.text);
        // The guide frame Kuang is placed over the portrait, so their x positions match.
        Assert.Equal(ui._DisplayGround._LeftTopController.Portrait.transform.position.x, guide.Kuang.transform.position.x);
        // The tip panel's name is read at run time because it is created for the guide.
        Play.Do("click UIRoot/" + ui.guildTipsPanel.name + "/Kuang", "wait 0.1");
        Assert.Equal("点击公会", guide.TipsLabel.text);
        Assert.True(ui.mShortcutBar.mBar.activeSelf);
        // The second step opens the shortcut bar and moves the frame onto ItemButton[4].
        Assert.Equal(ui.mShortcutBar.ItemButton[4].transform.position.x, guide.Kuang.transform.position.x);
        Play.Do("click UIRoot/" + ui.guildTipsPanel.name + "/Kuang", "wait 0.1");
        // Unity's == null is true once the panel is destroyed, so the last click ends the guide
        // and opens the guild panel.
        Assert.True(ui.guildTipsPanel == null && !ui.GuildTipsFlag && ui.guildPanel.activeSelf);
    }

    [Fact]
    public void StrengthenGuideStopsWhenTheLevelIsTooLow()
    {
        var ui = InGame.Enter();
        Play.Server("talk 0 0 guide QiangHuaGuild");
        // Waits for the first step's text, not just the flag, before clicking.
        Play.Until(() => ui.GuildTipsFlag && ui.guildTipsPanel.GetComponent<GuildTips>().TipsLabel.text == "点击强化石");
        var guide = ui.guildTipsPanel.GetComponent<GuildTips>();
        string kuang = "click UIRoot/" + ui.guildTipsPanel.name + "/Kuang";
        Play.Do(kuang, "wait 0.5");
        Assert.Equal("选择强化石", guide.TipsLabel.text);
        Play.Do(kuang, "wait 0.5");
        Assert.Equal("点击强化", guide.TipsLabel.text);
        Play.Do(kuang, "wait 0.1");
        // At the final step the server refuses for low level, and the guide ends instead of going
        // on.
        Assert.Contains("等级不足,无法强化!", Tips());
        Assert.True(ui.guildTipsPanel == null && !ui.GuildTipsFlag);
    }

    [Fact]
    public void InspectingAPlayerShowsTheirEquipmentBadgesAndMountAndTheNextShowsOnlyTheirOwn()
    {
        var ui = InGame.Enter();
        const string P = "UIRoot/PlayerProperty/";
        // Tap returns false until the player exists, so Until retries it. It stops at the first
        // true, so exactly one click is sent.
        Play.Until(() => Tap("路人甲"));
        Play.Do("click UIRoot/OplayerS/LookButton");
        var look = ui.PlayerProperty;
        Play.Until(() => look.gameObject.activeSelf && look.Label_Name.text == "路人甲");
        // Six values are compared in one array so a mismatch shows them all together.
        Assert.Equal(new[] { "45", "5200", "fashi", "+5", "+2", "+1" }, new[] { look.Label_Level.text, look.Label_Power.text, look.mJob.spriteName, look.Label_Weapon.text, look.Label_Clothing.text, look.Label_LeftEarring.text });
        Assert.Equal(new[] { "yuanshenb", "huangguan", "maozi", "yuanbao3", "50103", "8" }, look.StatPanel.GetComponentsInChildren<AttributeStatItem>().Select(b => b.ItemBg.spriteName));
        Assert.Equal(new Vector3(-92f, 7f, -4f), look.Weapon.transform.localPosition);//her weapon, not the viewer's
        Play.Do("click " + P + "StatPanel/PropertyStatItem(Clone)");
        Assert.True(look.StatExPanel.activeSelf);
        Play.Do("click " + P + "mRolePanel/WeaponIcon");
        // Clicking the weapon icon both closes the badge explanation and opens the weapon's tip.
        Assert.False(look.StatExPanel.activeSelf);//the next touch closes the badge's explanation
        Assert.Equal("[f29e0c]元神3级[-]", look.StatLabel.text);
        Assert.Equal("青铜剑", look.itemTipPanel.mNameLabel.text);
        Assert.False(look.itemTipPanel.UseButton.activeSelf);//her weapon can't be used from the viewer's bag
        Play.Do("click " + P + "MountButton");
        // The mount tab shows the mount's life, damage range and power.
        Assert.Equal(new[] { "120", "6 - 12", "60" }, new[] { look.mNowLife.text, look.mNowDC.text, look.mNowPower.text });

        // Closes the tips and the panel before inspecting the second player.
        Play.Do("click " + P + "RoleButton", "click " + P + "mRolePanel/WeaponIcon", "click UIRoot/_GamePanelOut");

        // Spawns a second player with only a weapon, no clothing, earring, mount or badges.
        Play.Server("ghost 40002 501 路人乙 50 85");
        Play.Until(() => Tap("路人乙"));
        Play.Do("click UIRoot/OplayerS/LookButton");
        Play.Until(() => look.Label_Name.text == "路人乙");
        Assert.False(look.itemTipPanel.gameObject.activeSelf || look.mItemTip.gameObject.activeSelf);//her tip went with the closed panel
        Assert.Equal("+1", look.Label_Weapon.text);
        Play.Do("click " + P + "mRolePanel/WeaponIcon");
        Assert.Equal("木剑", look.itemTipPanel.mNameLabel.text);
        // Slots she has nothing in are hidden, not left showing the last player's items.
        Assert.False(InGame.Shown(P + "mRolePanel/ClothingIcon") || InGame.Shown(P + "mRolePanel/LeftEarring") || InGame.Shown(P + "MountButton"));
        Assert.Empty(look.StatPanel.GetComponentsInChildren<AttributeStatItem>());
        Play.Server("bye 40002");
    }

    /// <summary>The player's touch on another player on the map (what the host's click does to the object).</summary>
    static bool Tap(string name)
    {
        // Searches only under Game/otherPlayerParent, matching by mName. The first match gets
        // OnClick.
        var player = GameObject.Find("Game/otherPlayerParent").GetComponentsInChildren<DisplayObjectPlayer>().FirstOrDefault(p => p.mName == name);
        if (player != null) player.SendMessage("OnClick");
        return player != null;
    }
}
