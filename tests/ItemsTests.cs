/*
 * Walks the item and crafting panels from the HUD. Each test enters the game, opens a panel by
 * clicking its button path, pushes state with Play.Server, polls with Play.Until and then reads
 * labels, sprites and active flags. Text reads a UILabel by path, and Toast searches the chat
 * message dump for an exact quoted text. XiDianUtil's cost text is also checked directly, with no
 * scene.
 */
using UnityEngine;
using Xunit;

/// <summary>Items and crafting: synthesis, medals, wash points, the better-item prompt, tip banners, the gem picker,
/// the reward cell and using an item, each opened as a player does from the HUD or by the server stand-in.</summary>
public class ItemsTests
{
    /// <summary>
    /// GameObject.Find returns null for a missing path, so a missing label fails with a
    /// NullReferenceException instead of an assert.
    /// </summary>
    static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }
    /// <summary>
    /// Matching text="..." with both quotes counts only a whole label text.
    /// </summary>
    static bool Toast(string text) { return Scene.Show("UIRoot/_ChatMessage").Contains("text=\"" + text + "\""); }

    [Fact]
    public void SynthesisListsWhatTheBagMakesAddsLuckAndPlaysTheServersAnswer()
    {
        var ui = InGame.Enter();
        Play.Do("click UIRoot/HeChengButton");
        const string H = "UIRoot/mHeCheng/";
        // Waits for the stone's row and the luck charm 18000 before reading counts.
        Play.Until(() => InGame.Shown(H + "Items/0_12002") && InGame.Shown(H + "Lucks/18000"));
        Assert.Equal("+2强化石", Text(H + "Items/0_12002/Info"));
        Assert.Equal("2", Text(H + "Items/0_12002/Num"));//7 stones, 3 a fusion
        // Auto-buy with no item chosen gives the choose-first toast.
        Play.Do("click " + H + "AutoBuyButton");
        Assert.True(Toast("请先选择需要合成的道具!"));

        Play.Do("click " + H + "Items/0_12002/Item", "click " + H + "Lucks/18000/Luck", "wait 0.5", "click " + H + "Lucks/18000/Luck", "wait 0.5");
        // The rate shows its two parts apart: 30 and the charm's 10.
        Assert.Equal("30+10", Text(H + "SuccessPercent"));
        Play.Do("click " + H + "HeChengButton");
        Play.Until(() => ui.mHeCheng.Sound[1].isPlaying);//"1?": success
        // A "0?" answer plays sound 2 and stops the success sound.
        Play.Server("talk 0 0 hecheng 0?");
        Play.Until(() => ui.mHeCheng.Sound[2].isPlaying && !ui.mHeCheng.Sound[1].isPlaying);
    }

    [Fact]
    public void MedalShowsStatsAndMaterialsUpgradesAndAsksBeforeUsingAPremiumMedal()
    {
        var ui = InGame.Enter();
        Play.Do("click UIRoot/MedalButton");
        var medal = ui.mMedal;
        // The needed-count label is the sign that the medal data has loaded.
        Play.Until(() => medal.mNeedWuHunNum.text != "");
        Assert.Equal("一级勋章", medal.mCurMedalName.text);
        Assert.Equal("5 - 10", medal.mDCNum.text);
        // Counts read held/needed: 1 of 1 medal and 3 of 5 materials.
        Assert.Equal("1/1", medal.mNeedMedalNum.text);
        Assert.Equal("3/5", medal.mNeedWuHunNum.text);

        // The upgrade moves the panel on to level two, with its premium chance, power and
        // materials.
        Play.Do("click UIRoot/mMedal/LevelUpButton");
        Play.Until(() => medal.mCurMedalName.text == "二级勋章" && medal.mNeedZhengQiNum.text != "");
        Assert.Equal("合成此勋章时5%几率可获得极品属性:", medal.mMedalTips.text);
        Assert.Equal("10%", medal.mMedalTips2.text);
        Assert.Equal("600", medal.mMedalPower.text);
        Assert.Equal("极品一级勋章", medal.mNeedMedalName.text);
        Assert.Equal("0/2", medal.mNeedZhengQiNum.text);

        Play.Do("click UIRoot/mMedal/LevelUpButton");//a 极品 material: confirm first
        Assert.True(medal.mUpLevelTipsPanel.activeSelf);
        Play.Do("click UIRoot/mMedal/mUpLevelTipsPanel/OkButton");
        Assert.False(medal.mUpLevelTipsPanel.activeSelf);
    }

    [Fact]
    public void WashPointsLockBuyPillsWashAndReplace()
    {
        var ui = InGame.Enter();
        Play.Do("click UIRoot/WashButton");
        var x = ui.mXiDian;
        Play.Until(() => x.nowAttributeList[0].text != "");
        Assert.Equal("100/500", x.nowAttributeList[0].text);
        // White when the stock covers the need and red when short: 2w of 1000 is enough, 3 pills
        // of 5 are not.
        Assert.Equal("[ffffff]2w/1000", x.labelCostTip1.text);
        Assert.Equal("[ff0000]3/5", x.labelCostTip2.text);

        Play.Do("click UIRoot/mXiDian/1");
        Play.Until(() => x.objCheckList[0].activeSelf);
        Assert.Equal("110", x.btnReplace.labelCost.text);//100 + the locked row's 10

        Play.Do("click UIRoot/mXiDian/btnCommon");//3 pills of 5: the buy panel
        Play.Until(() => x.buyPanel.labelPrice.text == "20");
        Assert.True(x.buyPanel.objContent.activeSelf);
        // Two adds from a starting count of 1 make 3 pills, and 3 × 20 = 60.
        Play.Do("click UIRoot/mXiDian/buyPanel/objContent/AddButton", "click UIRoot/mXiDian/buyPanel/objContent/AddButton");
        Assert.Equal("60", x.buyPanel.labelAllPrice.text);
        Play.Do("click UIRoot/mXiDian/buyPanel/objContent/BuyButton");
        // 3 pills held plus 3 bought gives 6 of 5, now white.
        Play.Until(() => x.labelCostTip2.text == "[ffffff]6/5");
        Assert.Equal("110", x.btnReplace.labelCost.text);//the lock still counts after the bag changed

        Play.Do("click UIRoot/mXiDian/btnCommon");
        // The wash result fills the new column; row 1 shows a red 5 with a red arrow, row 2 shows
        // "--", and the power change shows 18 in green.
        Play.Until(() => x.newAttributeList[0].text == "112");
        Assert.Equal("[FF0000]5[-]", x.changeAttributeList[1].text);
        Assert.Equal("hongjiantou", x.changeSpriteList[1].spriteName);
        Assert.Equal("[E6C263]--[-]", x.changeAttributeList[2].text);
        Assert.Equal("[00FF00]18[-]", x.labelWashChangePower.text);
        // Replace copies the washed value into the current column, giving 112 of 500.
        Play.Do("click UIRoot/mXiDian/btnReplace");
        Play.Until(() => x.nowAttributeList[0].text == "112/500");

        Play.Server("level me 10");//below the level the data asks (20)
        Play.Until(() => Global.mInterClient.mMainCharacter.mLevel == 10);
        Play.Do("click UIRoot/mXiDian/btnCommon");
        Assert.True(Toast("洗点功能20级才开放喔!"));
    }

    [Fact]
    public void CostTextIsRedWhenShortAndCountsTenThousandsAsW()
    {
        var util = new XiDianUtil();
        // Worked: 9999 held of 20000 needed is short, so red, and 20000 shows as 2w; 35000 of 9999
        // is enough, so white, and 35000 shows as 3w, with whole ten-thousands rounded down.
        Assert.Equal("[ff0000]9999/2w", util.MakeUILabelCostText(9999, 20000));
        Assert.Equal("[ffffff]3w/9999", util.MakeUILabelCostText(35000, 9999));
    }

    [Fact]
    public void RewardCellShowsTheItemsGlowAndOpensItsTip()
    {
        var ui = InGame.Enter();
        Play.Do("click UIRoot/WashButton");
        var cell = ui.mXiDian.itemCost2;
        // The cell counts as filled once the pill's name arrives.
        Play.Until(() => cell.mName == "洗髓丹");
        Assert.Equal("Purple", cell.mEffectSP.spriteName);
        Assert.True(cell.mEffectSP.gameObject.activeSelf);
        Assert.Equal("", cell.NumLab.text);//"0" shows nothing
        Play.Do("click UIRoot/mXiDian/itemCost2");
        Assert.True(ui.itemTipPanel.gameObject.activeSelf);
        Assert.Equal("洗髓丹", ui.itemTipPanel.mNameLabel.text);
        // The tip is for the cell's item, type 10050, the same id the mall test below counts after
        // a buy.
        Assert.Equal(10050, ui.itemTipPanel.mTypeID);
    }

    [Fact]
    public void ALevelUpPromptsTheWearableItemAndEquipsItAfterTheCountdown()
    {
        var ui = InGame.Enter();
        // Level 31 makes the prompt offer a wearable item, its name colored by quality and its
        // power gain shown.
        Play.Server("level me 31");
        var tips = ui.mChangItemTips;
        Play.Until(() => tips.gameObject.activeSelf && tips.NAME.text != "");
        Assert.Equal("青铜剑", tips.NAME.text);
        Assert.Equal("+60", tips.ZHANDOULI.text);
        Assert.Equal(new Color(192 / 255f, 0, 1), tips.NAME.color);
        // The countdown reaches 2 s, the prompt closes, and item 30002 then turns up under key -3,
        // read under the items lock.
        Play.Until(() => tips.TIME.text == "[00ff00]2[-] 秒后自动装备");
        Play.Until(() => !tips.gameObject.activeSelf);
        Play.Until(() => { var items = Global.mInterClient.mMainCharacter.mItems; lock (items) return items.ContainsKey(-3) && items[-3].mTypeID == 30002; });
    }

    [Fact]
    public void TipBannersShowTheServersTextAndTheTaskTipHides()
    {
        var ui = InGame.Enter();
        Play.Server("tip equip 您的[ff0000]屠龙刀[-]耐久不足");
        Play.Server("tip task 击杀<font color='#ff0000'>赤月恶魔</font><br>奖励经验");
        Play.Until(() => ui.mTaskTips.activeSelf && ui.mEquipTips.gameObject.activeSelf);
        Assert.Equal("您的[ff0000]屠龙刀[-]耐久不足", ui.mEquipTips.EquipTipLabel.text);
        // The task banner turns the font tag into [ff0000]…[-] and <br> into a newline, while the
        // equipment banner keeps the text as sent.
        Assert.Equal("击杀[ff0000]赤月恶魔[-]\n奖励经验", ui.mTaskTips.GetComponent<TaskTips>().TaskLabel.text);
        // After 2.6 s the task banner has hidden while the equipment banner still shows.
        Play.Do("wait 2.6");
        Assert.False(ui.mTaskTips.activeSelf);
        Assert.True(ui.mEquipTips.gameObject.activeSelf);//30 s
    }

    [Fact]
    public void GemPickerListsTheBagsFittingGemsAndSaysWhenNoneFits()
    {
        var ui = InGame.Enter();
        // Hole 1_3 opens the picker with the bag's gems that fit it.
        Play.Do("click UIRoot/XiangQianButton", "click UIRoot/mXiangQian/1_3");//a red (attack) hole
        const string P = "UIRoot/mXiangQian/mGemsPopup/gemParent/";
        var cells = GameObject.Find(P).GetComponentsInChildren<GemToBeSeclect>();
        Assert.Equal(2, cells.Length);
        // Two kinds fit, listed highest type first, each with its bag count.
        Assert.Equal("红色物攻(二级)", cells[0].name.text);//highest type first
        Assert.Equal("1", cells[0].NumLabel.text);
        Assert.Equal("红色物攻", cells[1].name.text);
        Assert.Equal("2", cells[1].NumLabel.text);
        // Picking the first cell sets 130302 as InlayTask[1] and closes the popup.
        Play.Do("click " + P + "origin(Clone)/Button");
        Assert.Equal(130302, ui.mXiangQian.InlayTask[1]);
        Assert.False(ui.mXiangQian.mGemsPopup.gameObject.activeSelf);

        Play.Do("click UIRoot/mXiangQian/2_1");//no orange defence gem in the bag
        Assert.True(Toast("您没有合适的橙红色物防宝石！"));
    }

    [Fact]
    public void MallCellsShowNamePriceKindGlowAndLimitAndBuyOne()
    {
        var ui = InGame.Enter();
        Play.Do("click UIRoot/MallButton");
        const string M = "UIRoot/mMall/mGrid/";
        Play.Until(() => InGame.Shown(M + "MallItem5"));
        // Cells 3 to 5 cover three price sprites: yuanbao, gongxiandu and jinbi.
        var pill = GameObject.Find(M + "MallItem3").GetComponent<MallItem>();
        Assert.Equal("洗髓丹", pill.mNameLabel.text);
        Assert.Equal("20", pill.mSpriceLabel.text);
        Assert.Equal("yuanbao", pill.mPriceTypeSP.spriteName);
        Assert.Equal("Purple", pill.mEffectSP.spriteName);
        Assert.True(pill.mHotSellGo.activeSelf && !pill.mLock.activeSelf);
        var medal = GameObject.Find(M + "MallItem4").GetComponent<MallItem>();
        Assert.Equal("gongxiandu", medal.mPriceTypeSP.spriteName);
        Assert.Equal("2", medal.mLimitNumLab.text);
        var gem = GameObject.Find(M + "MallItem5").GetComponent<MallItem>();
        Assert.Equal("jinbi", gem.mPriceTypeSP.spriteName);
        Assert.True(gem.mLock.activeSelf);
        Assert.False(gem.mBuyButton.activeSelf);//a guild good with nothing left to buy

        // Buying one pill brings the count to 4 and takes its price of 20 off mVCoin, leaving 980.
        Play.Do("wait 0.1", "click " + M + "MallItem3/mBuyButton");
        Play.Until(() => ItemUtil.CountItemNumber(10050) == 4);
        Assert.Equal(980, Global.mInterClient.mMainCharacter.mVCoin);
    }

    [Fact]
    public void WingCellsShowTheBagsWingsWithTheirGlowAndATapOpensTheTip()
    {
        var ui = InGame.Enter();
        Play.Do("click UIRoot/WingButton");
        const string W = "UIRoot/WingPanelObj/mGrid/";
        // Wing cells are named by bag position, 12 and 13, which the tip confirms as mPosition 13.
        var angel = GameObject.Find(W + "WingItem12").GetComponent<WingItem>();
        var demon = GameObject.Find(W + "WingItem13").GetComponent<WingItem>();
        Assert.Equal("天使之翼", angel.ItemLabel.text);
        Assert.Equal("Orange", angel.mQuality.spriteName);
        Assert.Equal("Red", demon.mQuality.spriteName);
        Play.Until(() => demon.ItemTexture.mainTexture != null);//the icon, asked of the server, ends the spinner
        Play.Do("wait 0.1");
        Assert.False(demon.Loading.activeSelf);
        Play.Do("click " + W + "WingItem13");
        Assert.Equal("恶魔之翼", ui.itemTipPanel.mNameLabel.text);
        Assert.Equal(13, ui.itemTipPanel.mItem.mPosition);
        Play.Do("click UIRoot/itemTipPanel/CloseButton");
        Assert.False(ui.itemTipPanel.gameObject.activeSelf);
        Play.Do("click " + W + "WingItem12", "click UIRoot/littleMap/TopGrid/FuLiButton");//another panel: the tip goes with the wings
        Assert.False(ui.itemTipPanel.gameObject.activeSelf);
    }

    [Fact]
    public void UsingAnItemFromItsTipSendsTheUseAndAFullBagKeepsABoxShut()
    {
        var ui = InGame.Enter();
        Play.Server("level me 31");
        Play.Until(() => InGame.Shown("UIRoot/mChangItemTips/ChangItemTips.ItemPrefab(Clone)"));
        Play.Do("click UIRoot/mChangItemTips/ChangItemTips.ItemPrefab(Clone)", "click UIRoot/itemTipPanel/UseButton");
        Play.Until(() => { var items = Global.mInterClient.mMainCharacter.mItems; lock (items) return items.ContainsKey(-3) && items[-3].mTypeID == 30002; });

        var items = Global.mInterClient.mMainCharacter.mItems;
        InterMsg.InterItem box = items[11];
        int used = 0;
        // Counts bag positions, the nonnegative keys, so worn items such as the one at -3 are left
        // out; worked: 12 used positions means 38 more potions to reach 50.
        foreach (object pos in items.Keys) if ((int)pos >= 0) used++;
        for (; used < 50; used++) Play.Server("item 10001");//fill the bag
        // Waits for the game itself to report the bag full before the box is used.
        Play.Until(() => Global.IsBagFull());
        ui.itemTipPanel.Init(box, 0, string.Empty, true, true);//the box's tip, as the bag opens it
        Play.Do("click UIRoot/itemTipPanel/UseButton", "wait 0.3");
        // The box at position 11 still holds its stack of 2, so the full bag kept it from opening.
        Assert.Equal(2, ((InterMsg.InterItem)Global.mInterClient.mMainCharacter.mItems[11]).mZipNum);
    }
}
