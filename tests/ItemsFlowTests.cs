using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Items, activities and panels as a player meets them: the synthesis confirmation and filter, item icons,
/// tips of one's own, the hubs' entries and counts, duel invitations, and the server's answers.</summary>
public class ItemsFlowTests
{
    /// <summary>
    /// Reads the chat area's dump and looks for a label with exactly this text.
    /// </summary>
    static bool Toast(string text) { return Scene.Show("UIRoot/_ChatMessage").Contains("text=\"" + text + "\""); }
    static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

    [Fact]
    public void SynthesisAutoBuyAsksFirstAndTheFilterShowsItsList()
    {
        var ui = InGame.Enter();
        Play.Server("item 18001");//a luck charm the server adds
        Play.Until(() => ItemUtil.CountItemNumber(18001) > 0);
        Play.Do("click UIRoot/HeChengButton");
        const string H = "UIRoot/mHeCheng/";
        Play.Until(() => InGame.Shown(H + "Items/0_12002") && InGame.Shown(H + "Lucks/18001"));
        // Gives the charm cells a moment before their collider is read.
        Play.Do("wait 0.1");
        Assert.True(GameObject.Find(H + "Lucks/18001").GetComponent<BoxCollider>().enabled);//in the bag: it can be chosen
        Play.Do("click " + H + "Items/0_12002/Item", "click " + H + "AutoBuyButton");
        Assert.Equal("[FFFF00]选中后系统将自动花费元宝购买相应幸运符[-]", ui.confirmWindow.mText.text);
        Play.Do("click UIRoot/confirmWindow/CancelButton");
        // Cancelling leaves auto-buy off.
        Assert.False(ui.confirmWindow.gameObject.activeSelf);
        Assert.False(ui.mHeCheng.AutoBuyTip.activeSelf);
        Play.Do("click " + H + "AutoBuyButton", "click UIRoot/confirmWindow/OKButton");
        Assert.True(ui.mHeCheng.AutoBuyTip.activeSelf);
        Play.Do("wait 0.5", "click " + H + "HeChengButton", "wait 0.5");//the fusion closes the charms' list
        Assert.True(ui.mHeCheng.AutoBuyTip.activeSelf);//auto-buy goes on for the next fusions

        Play.Do("click " + H + "FilterButton", "wait 0.5");//the stones only
        Assert.True(InGame.Shown(H + "Items/0_12002") && !ui.mHeCheng.LoadingRound.activeSelf);
        Assert.Equal(12, GameObject.Find(H + "Items").transform.Cast<Transform>().Count(t => t.name != "5_XuanZhong"));//empty slots fill the rest
    }

    //opens the mall and waits for its first cell (金创药) and that cell's icon
    static MallItem OpenTheMall()
    {
        Play.Do("click UIRoot/MallButton");
        // Declared before the lambda so the wait can both assign and test it.
        var potion = (MallItem)null;
        // The cell may not exist yet, so the lookup uses ?. and the wait retries.
        Play.Until(() => (potion = GameObject.Find("UIRoot/mMall/mGrid/MallItem0")?.GetComponent<MallItem>()) != null && !potion.mLoading.activeSelf);
        return potion;
    }

    [Fact]
    public void MallCellsGetTheirIconAndGoodsPricedInGoldTakeGold()
    {
        var ui = InGame.Enter();
        var potion = OpenTheMall();
        Assert.NotNull(potion.tex.mainTexture);
        Assert.Equal("jinbi", potion.mPriceTypeSP.spriteName);
        Play.Do("wait 0.1", "click UIRoot/mMall/mGrid/MallItem0/mBuyButton");
        Play.Until(() => Global.mInterClient.mMainCharacter.mGameMoney == 19990);
        // A good priced in gold leaves the yuanbao at 1000.
        Assert.Equal(1000, Global.mInterClient.mMainCharacter.mVCoin);
        // 5 gold is less than the potion's price, so the buy is refused with a toast.
        Play.Server("set me mGameMoney 5");
        Play.Until(() => Global.mInterClient.mMainCharacter.mGameMoney == 5);
        Play.Do("click UIRoot/mMall/mGrid/MallItem0/mBuyButton");
        Play.Until(() => Toast("金币不足"));
    }

    [Fact]
    public void AMallCellThatWaitsForItsItemsDescriptionKeepsItsGoods()
    {
        var ui = InGame.Enter();
        var potion = OpenTheMall();
        // The descriptions are locked before removal, as the other code here does with shared
        // collections.
        lock (Global.mInterClient.mItemDesp2) Global.mInterClient.mItemDesp2.Remove(10001);//金创药 not known yet
        ui.mMall.Update_Icon(potion.mTextUrl);//its icon arrives: the cell asks for the description and tries again
        Play.Until(() => Global.mInterClient.mItemDesp2.ContainsKey(10001));
        Play.Do("wait 0.5", "click UIRoot/mMall/mGrid/MallItem0/mBuyButton");
        // Once the description arrives, the same cell still sells its goods for gold.
        Play.Until(() => Global.mInterClient.mMainCharacter.mGameMoney == 19990);
    }

    [Fact]
    public void UsingTheBetterItemFromItsTipEndsThePromptsCountdown()
    {
        var ui = InGame.Enter();
        Play.Server("level me 31");
        Play.Until(() => InGame.Shown("UIRoot/mChangItemTips/ChangItemTips.ItemPrefab(Clone)"));
        Play.Do("click UIRoot/mChangItemTips/ChangItemTips.ItemPrefab(Clone)");
        Assert.True(ui.itemTipPanel.UseButton.activeSelf);
        Play.Do("click UIRoot/itemTipPanel/UseButton");
        Assert.False(ui.mChangItemTips.gameObject.activeSelf);
        Play.Do("wait 5.5");
        Assert.False(Toast("物品不存在"));//no second use of the item already worn
    }

    [Fact]
    public void OnlineRewardKeepsItsCountAfterTheCountdown()
    {
        var ui = InGame.Enter();
        var t = (System.Collections.Generic.Dictionary<object, object>)Global.mInterClient.mCountDownTime[112];
        lock (Global.mInterClient.mCountDownTime) t["delay"] = (int)t["delay"] - 598;//the reward's countdown: 2 s left
        Play.Server("windows 112");
        Play.Server("badge 112 3");
        Play.Until(() => ui.mActivityNum.ContainsKey(112));
        Play.Do("click UIRoot/littleMap/TopGrid/FuLiButton");
        Play.Until(() => InGame.Shown("UIRoot/_activityController/Items/2/Sign"), 5);
        Assert.Equal("3", Text("UIRoot/_activityController/Items/2/activityNum"));
        // Closes the hub so the next click opens it again from scratch.
        Play.Do("click UIRoot/_GamePanelOut");
        lock (Global.mInterClient.mCountDownTime) t["delay"] = (int)t["delay"] - 5;//its end has passed on the clock too
        Play.Do("click UIRoot/littleMap/TopGrid/FuLiButton");//opened anew after the countdown
        Play.Until(() => InGame.Shown("UIRoot/_activityController/Items/2/Sign"), 3);
        // The badge count of 3 still shows after the countdown has ended.
        Assert.Equal("3", Text("UIRoot/_activityController/Items/2/activityNum"));
    }

    [Fact]
    public void TheHubOpensTheVipPanelForAVipPlayer()
    {
        var ui = InGame.Enter();
        Play.Server("vip 86400 0");
        Play.Server("windows 119");
        Play.Until(() => UIMsgReceive.VIPTIME == 86400);
        Play.Do("click UIRoot/littleMap/TopGrid/HuoDongButton", "wait 0.5", "click UIRoot/_activityController/Items/105");
        Play.Until(() => ui.mVIP != null && ui.mVIP.gameObject.activeSelf);
        // VIPTIME is static, so it is set back to 0 to keep this VIP state out of other tests.
        Play.Server("vip 0 0");
    }

    [Fact]
    public void NoMoreDuelsKeepsTheNextInvitationAway()
    {
        var ui = InGame.Enter();
        Play.Server("talk 0 7 hdts 100#x:pk1#0#0#@路人甲@向你发起决斗#local:wulin.jpg");
        Play.Until(() => ui.mHDTS.gameObject.activeSelf);
        // NoMore is ticked before the right button, so refusing this duel also turns off later
        // ones.
        Play.Do("click UIRoot/mHDTS/NoMore", "click UIRoot/mHDTS/RightButtonMSG");
        Assert.False(ui.mHDTS.gameObject.activeSelf);
        Play.Server("talk 0 8 hdts 100#x:pk2#0#0#@路人乙@向你发起决斗#local:wulin.jpg");
        // Gives the second invitation time to arrive, so the hidden panel is a real refusal.
        Play.Do("wait 0.5");
        Assert.False(ui.mHDTS.gameObject.activeSelf);
        Play.Server("talk 0 0 hdts 3#bqwc#17#104#沙城争霸开始了#local:wulin.jpg");//other pushes still show
        Play.Until(() => ui.mHDTS.gameObject.activeSelf);
    }
}
