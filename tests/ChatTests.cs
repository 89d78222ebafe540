/*
 * Covers the chat overlay: a pushed chat line, a horn line, a floating tip and the item showcase.
 * Each is checked for its rewritten markup, the sprites laid over it, its timing, and what a tap
 * on it opens.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ChatTests
{
    const string C = "UIRoot/_ChatMessage/";

    /// <summary>
    /// Returns every sprite under the given object whose GameObject name matches, such as "12" for
    /// an emoticon or "vip" for the badge.
    /// </summary>
    static UISprite[] Sprites(GameObject line, string name)
    {
        return line.GetComponentsInChildren<UISprite>().Where(s => s.gameObject.name == name).ToArray();
    }

    [Fact]
    public void AChatLineShowsItsEmoticonsVipBadgeAndLinksAndATapFollowsTheLink()
    {
        var ui = InGame.Enter();
        //"张三:", the VIP badge and "看看看" take 192 px, so the link covers the middle of the 435 px line, where a tap lands
        Play.Server("say 张三 [ff9900] [VIP][-]看看看[url=青铜剑]【青铜剑】[/url][%12%]");
        Play.Until(() => ui._ChatMessage.GetComponentInChildren<ChatMessageChatText>() != null);
        var line = ui._ChatMessage.GetComponentInChildren<ChatMessageChatText>();
        // The [VIP] tag and the [%12%] code each become two full-width spaces. These hold room for
        // the 44 px badge and the 28 px emoticon sprites, which appear after the 0.2 s wait.
        Assert.Equal("张三:[ff9900] 　　[-]看看看[url=青铜剑]【青铜剑】[/url]　　", line.label.text);
        Play.Do("wait 0.2");
        Assert.Single(Sprites(line.gameObject, "12"));
        Assert.Equal(28, Sprites(line.gameObject, "12")[0].width);
        Assert.Equal(44, Sprites(line.gameObject, "vip").Single().width);

        Play.Do("click " + C + line.gameObject.name, "wait 0.1");
        Assert.True(ui._ChatMessage.mShowPanel.gameObject.activeSelf);
        Assert.Equal("青铜剑", ui._ChatMessage.mShowPanel.label.text);

        Play.Server("say 李四 你好");
        Play.Until(() => ui._ChatMessage.GetComponentsInChildren<ChatMessageChatText>().Length == 2);
        var plain = ui._ChatMessage.GetComponentsInChildren<ChatMessageChatText>()[1];
        Play.Do("click " + C + plain.gameObject.name);//no link under the tap: the chat panel opens
        Assert.Equal((int)UIPanelState.CHATSETTING, ui.UIPanelState);
        // The face panel lists emoticon 12 with a 70 by 70 collider.
        Assert.Equal("12", GameObject.Find("UIRoot/chatPanel/FacePanel/12").GetComponent<UISprite>().spriteName);
        Assert.Equal(new Vector3(70, 70, 0), GameObject.Find("UIRoot/chatPanel/FacePanel/12").GetComponent<BoxCollider>().size);
    }

    [Fact]
    public void TheHornScrollsAVipLineWithItsLinkThenHides()
    {
        var ui = InGame.Enter();
        var horn = ui._ChatMessage.mTrumpet;
        Play.Server("horn 李四 [ff9900] [VIP][-][vrl=麻痹戒指]【麻痹戒指】[/vrl]出售[%5%]");
        // The horn splits off the sender's name and switches on its own VIP badge instead of
        // reserving room in the text. It rewrites [vrl=] to [url=] and turns the emoticon into two
        // full-width spaces.
        Play.Until(() => horn.gameObject.activeSelf && horn.chatText.label.text != "");
        Assert.Equal("李四", horn.name.text);
        Assert.True(horn.vip.gameObject.activeSelf);
        Assert.Equal("[url=麻痹戒指]【麻痹戒指】[/url]出售　　", horn.chatText.label.text);
        float x = horn.chatText.transform.localPosition.x;
        // After two seconds the line must have scrolled left by more than 100 px. Ten more seconds
        // hide the horn and clear its text.
        Play.Do("wait 2");
        Assert.True(horn.chatText.transform.localPosition.x < x - 100);
        Assert.Single(Sprites(horn.chatText.gameObject, "5"));
        EngineLoop.Run(10f);
        Assert.False(horn.gameObject.activeSelf);
        Assert.Equal("", horn.chatText.label.text);
    }

    [Fact]
    public void AFloatingTipFadesInHoldsFadesOutAndGoes()
    {
        var ui = InGame.Enter();
        Play.Server("alert 背包已满");
        Play.Until(() => ui._ChatMessage.TipLabelArr.Count == 1);
        var tip = ui._ChatMessage.TipLabelArr[0];
        Assert.Equal("背包已满", tip.Label.text);
        // After 0.6 s the tip is fully faded in and in its Wait state. 3.6 s more fade it out,
        // drop it from TipLabelArr and remove its object from the scene.
        EngineLoop.Run(0.6f);
        Assert.Equal(1f, tip.Label.alpha);
        Assert.Equal(TipsLabel.LabelStat.Wait, tip.mStatus);
        EngineLoop.Run(3.6f);
        Assert.Empty(ui._ChatMessage.TipLabelArr);
        Assert.Null(GameObject.Find(C + "TipsLabel"));
    }

    [Fact]
    public void TheItemShowcaseShowsTheItemWithItsQualityGlow()
    {
        var ui = InGame.Enter();
        var horn = ui._ChatMessage.mTrumpet;
        Play.Server("horn 李四 [vrl=麻痹戒指]【麻痹戒指】[/vrl]出售");
        Play.Until(() => horn.chatText.label.text.Contains("url"));
        Play.Do("click " + C + "mTrumpet/chatText");//the horn's line starts with the link
        var show = ui._ChatMessage.mShowPanel;
        Play.Until(() => show.EffectSP.gameObject.activeSelf);
        Assert.Equal("麻痹戒指", show.label.text);
        Assert.Equal("Orange", show.EffectSP.spriteName);//quality 4
        // The glow steps from "Orange" to "Orange_1" to "Orange_2", one step per 0.3 s wait.
        Play.Do("wait 0.3");
        Assert.Equal("Orange_1", show.EffectSP.spriteName);
        Play.Do("wait 0.3");
        Assert.Equal("Orange_2", show.EffectSP.spriteName);
        Play.Do("click " + C + "mShowPanel/Close");
        Assert.False(show.gameObject.activeSelf);
    }
}
