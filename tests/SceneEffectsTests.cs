/*
 * Sends scene messages from the in-process server with Play.Server (movement, turns, name colour,
 * renames, mounts, buffs, hits, HP, titles) and checks how the client shows them. Each test enters
 * the game, waits with Until for the objects involved, issues the commands, then waits for the
 * last effect before asserting the rest. The constructor clears the ENTERGAMEOK handler first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The scene's other server messages, buff effects, floating combat text and name plates.</summary>
public class SceneEffectsTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so the handler is cleared before each one.
    /// </summary>
    public SceneEffectsTests() { InterMsg.InterSourceEvent.ENTERGAMEOK = null; }

    /// <summary>
    /// The player's own display object.
    /// </summary>
    static DisplayObjectPlayer Me { get { return DisplayMap.mTarget; } }

    [Fact]
    public void TheServersOtherSceneMessagesReachTheirHandlers()
    {
        var ui = InGame.Enter();
        Play.Until(() => GameSceneTests.Obj(40001) != null && GameSceneTests.Obj(30001) != null);
        Play.Server("idle me 44 82 2");
        Play.Server("change 45 82 3 7");//near, of another move step: ignored
        Play.Server("turn 40001 5");
        // Waiting for the later turn first shows that the earlier change had time to be handled,
        // so X still being 44 means it was ignored.
        Play.Until(() => GameSceneTests.Obj(40001).mPlayer.Direction == 5);
        Assert.Equal(44, Me.mLogicPositionX);
        Play.Server("change 50 90 3");
        Play.Server("back 50 90 3 45 85 4");//pulled back from where it stands
        Play.Until(() => Me.mLogicPositionX == 45 && Me.mLogicPositionY == 85);
        Play.Server("gotook 40001 47 83");
        Play.Server("pk 40001 ff0000");
        Play.Server("pk 30001 ff0000");//a monster's name keeps its colour
        Play.Server("rename 40001 龙城||剑圣");
        Play.Server("mount 40001 1");
        Play.Server("set 40001 mMount 3");
        Play.Server("itemtalk 10001 7 去找土城老兵");
        Play.Server("skillex me 412 40001 47 83");
        // Waits for the last effects of the batch, the inspect panel and the item talk, before
        // checking the earlier ones.
        Play.Until(() => ui.OplayerS.gameObject.activeSelf && Game().mItemTalkID == 10001);
        Assert.Equal(47, GameSceneTests.Obj(40001).mLogicPositionX);
        Assert.Equal(Color.red, GameSceneTests.Obj(40001).mTextName.color);
        Assert.Equal(Color.white, GameSceneTests.Obj(30001).mTextName.color);
        // Only the part after "||" is shown, followed by the level.
        Assert.Equal("剑圣 Lv.25", GameSceneTests.Obj(40001).mTextName.text);
        Assert.False(GameSceneTests.Obj(40001).Mount_sprite.gameObject.activeSelf);
    }

    static XmlDataParse Game() { return Global.mGameReceive.GetComponent<XmlDataParse>(); }

    [Fact]
    public void TheMagicShieldShowsWhileItLastsAndBuffsTintThePlayer()
    {
        InGame.Enter();
        Play.Until(() => GameSceneTests.Obj(40001) != null);
        // Buffs 25 and 21 on the player give the shield effect and a grey tint. Buffs 2 and 9 on
        // 40001 give half-transparent green.
        Play.Server("buff me 25 60");
        Play.Server("buff me 21 60");
        Play.Server("buff 40001 2 60");
        Play.Server("buff 40001 9 60");
        Play.Until(() => Me.MoFaDunEffect.activeSelf && GameSceneTests.Obj(40001).Clothing_sprite.color != Color.white);
        Assert.Equal(Color.gray, Me.Clothing_sprite.color);
        Assert.Equal(new Color(0, 1, 0, 0.5f), GameSceneTests.Obj(40001).Clothing_sprite.color);
        // A duration of 0 removes a buff, which clears both the shield and the tint.
        Play.Server("buff me 25 0");
        Play.Server("buff me 21 0");
        Play.Until(() => !Me.MoFaDunEffect.activeSelf && Me.Clothing_sprite.color == Color.white);
    }

    [Fact]
    public void EachHitFlagRisesItsOwnTextAndAnHpGainShowsItsChange()
    {
        InGame.Enter();
        Play.Until(() => GameSceneTests.Obj(30001) != null);
        Play.Server("hit 30001 50 30 10001 2");
        Play.Server("hit 30001 20 30 10001 3");
        Play.Server("hit 30001 20 120 10001 4");
        Play.Until(() => GameSceneTests.Obj(30001).GetComponentsInChildren<RisingText>().Length == 3);
        // One more frame runs so the three texts finish setting up before their sprites are read.
        EngineLoop.Step();
        var texts = GameSceneTests.Obj(30001).GetComponentsInChildren<RisingText>();
        // Flags 2 and 3 turn on the highest-damage and double-injury sprites. Flag 4 makes an
        // experience text.
        Assert.True(texts[0].HighestSprite.activeSelf && texts[1].DoubleInjurySprite.activeSelf);
        Assert.Equal(RisingText.LabelType.AddExp, texts[2].RisingTextType);
        Assert.Equal("经验+120", texts[2].Label.text);
        Play.Server("hp me 200");
        Play.Until(() => Me.mHp == 200);
        Play.Server("hp me 250");
        // HP 200 to 250 rises "+50".
        Play.Until(() => Me.GetComponentsInChildren<RisingText>().Any(r => r.Label.text == "+50"));
        Assert.Single(Me.GetComponentsInChildren<RisingText>());//a loss rises nothing
        Play.Server("hit me 100 150 30001");
        Play.Server("hp me 130");//the gain counts from the hp after the hit
        // The hit leaves HP at 100, so HP 130 rises 130 − 100 = "+30".
        Play.Until(() => Me.GetComponentsInChildren<RisingText>().Any(r => r.Label.text == "+30"));
    }

    [Fact]
    public void APlayerStartsWithoutStarOrShieldAndTheTitleSpriteGoesOnItsLayer()
    {
        InGame.Enter();
        Play.Server("ghost 60003 501 战士甲 47 82");
        Play.Until(() => GameSceneTests.Obj(60003) != null);
        // A new player object starts with the star and shield both off.
        Assert.False(GameSceneTests.Obj(60003).isSetStar || GameSceneTests.Obj(60003).setStar.activeSelf || GameSceneTests.Obj(60003).MoFaDunEffect.activeSelf);
        Play.Server("title 战士甲");
        Play.Until(() => GameMsgReceive.ZhanShenID == 60003);
        // One frame after the ID is set, the title object has its sprite.
        EngineLoop.Step();
        var title = GameMsgReceive.ZhanShenTitle.GetComponent<GemBuffName>();
        Assert.Equal("zhanshen", title.sp.spriteName);
        Assert.Equal("Layer 2", title.sp.GetComponent<Renderer>().sortingLayerName);
    }
}
