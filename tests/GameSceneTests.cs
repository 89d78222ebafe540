/*
 * Each test pushes map events (ghosts, moves, hits, deaths, buffs, levels, paths, safe areas) and
 * checks what the map objects and HUD show afterwards. Obj looks a player up by id on the middle
 * layer and returns null once it is gone, so Play.Until on it can wait for either arrival or
 * removal. Some tests set state directly to reach a case without a long script, for example
 * filling item slots under the item table's lock or switching map and auto-fight flags.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game scene: the server stand-in's pushes reach the map through GameMsgReceive's queue.</summary>
public class GameSceneTests
{
    //each test's scene is a new game: the map-entry event keeps no listener of an earlier one
    public GameSceneTests() { InterMsg.InterSourceEvent.ENTERGAMEOK = null; }

    /// <summary>
    /// The as-cast also yields null for an object on the layer that is not a DisplayObjectPlayer.
    /// </summary>
    internal static DisplayObjectPlayer Obj(uint id) { return DisplayMap.mLayerMid.find_object(id) as DisplayObjectPlayer; }
    static GameMsgReceive Game { get { return Global.mGameReceive.GetComponent<GameMsgReceive>(); } }
    /// <summary>
    /// Collects the label text of every RisingText under the player, in child order.
    /// </summary>
    static string[] Rising(DisplayObjectPlayer p) { return p.GetComponentsInChildren<RisingText>().Select(r => r.Label.text).ToArray(); }

    [Fact]
    public void GhostsAppearOnceMoveTakeFlagsAndTitlesAndLeave()
    {
        InGame.Enter();
        Play.Until(() => Obj(40001) != null);
        Play.Server("ghost 60001 502 骷髅精灵 50 85 300");
        Play.Until(() => Obj(60001) != null);
        Play.Server("ghost 60001 502 别的名字 51 86");//already on the map: ignored
        // The trailing digit of "守护神兽3" does not appear in the name plate.
        Play.Server("ghost 60002 502 守护神兽3 52 86");
        // Move takes 60001 to 52,87, npc gives 20001 the "wenhao" flag, and title puts
        // ZhanShenTitle under player 40001. The single wait covers these before the checks.
        Play.Server("move 60001 52 87 3");
        Play.Server("npc 20001 10");
        Play.Server("title 路人甲");
        Play.Until(() => Obj(60002) != null && Obj(60001).mLogicPositionX == 52 && GameMsgReceive.ZhanShenID == 40001);
        Assert.Equal("骷髅精灵", Obj(60001).mTextName.text);
        Assert.Equal("守护神兽", Obj(60002).mTextName.text);
        Assert.Equal(87, Obj(60001).mLogicPositionY);
        Assert.Equal("wenhao", Obj(20001).Npc_flags.GetComponent<UISprite>().spriteName);
        Assert.Equal(Obj(40001).transform, GameMsgReceive.ZhanShenTitle.transform.parent);
        // Bye removes the ghost from the layer.
        Play.Server("bye 60001");
        Play.Until(() => Obj(60001) == null);
    }

    [Fact]
    public void LeavingAMapClearsItAndTheNextOneComesUpWithItsBagWarning()
    {
        var ui = InGame.Enter();
        Play.Until(() => Obj(30001) != null);
        Play.Server("map bqwc 比奇王城 20 30");
        // On the new map the target stands at 20,30, and objects of the old map, such as 30001,
        // are gone.
        Play.Until(() => DisplayMap.mTarget != null && DisplayMap.mTarget.mLogicPositionX == 20);
        Assert.Null(Obj(30001));
        Assert.Equal(20, DisplayMap.mTarget.mLogicPositionX);
        Assert.Equal(30, DisplayMap.mTarget.mLogicPositionY);

        // Slots 4 to 45 are filled with items under the table's lock, and the tenth-floor state is
        // set. Entering tmzc then raises a tip with the free bag slots, 3 here.
        lock (Global.mInterClient.mMainCharacter.mItems)
            for (int i = 4; i < 46; i++) Global.mInterClient.mMainCharacter.mItems[i] = new InterMsg.InterItem { mPosition = i, mTypeID = 10001 };
        DisplayMap.mTmzcState = Global.TmzcState.TENTH_FLOOR;
        Play.Server("map tmzc 屠魔战场 10 10");
        Play.Until(() => ui._ChatMessage.TipLabelArr.Count > 0);
        Assert.Equal("背包空格数量仅剩3，请及时清理！", ui._ChatMessage.TipLabelArr[0].Label.text);
    }

    [Fact]
    public void HitsDeathRevivalAndThePkModeShow()
    {
        var ui = InGame.Enter();
        Play.Until(() => Obj(30001) != null);
        // The first hit leaves 30001 at 50 of 80 and raises "-30". The second, with the extra 1,
        // raises "Miss".
        Play.Server("hit 30001 50 30 10001");
        Play.Server("hit 30001 50 0 10001 1");
        // Mode 1 shows the "quanti" PK sprite. Dying shows the revival panel, and reliving hides
        // it with HP back at 320/320.
        Play.Server("mode 1");
        Play.Server("die me 40001");
        Play.Until(() => DisplayMap.mTarget.mState == DisplayObjectPlayer.STATE_DIE && ui._DisplayGround._LeftTopController.PeaceMode.spriteName == "quanti");
        Assert.Equal("50/80", Obj(30001).HpText[1].GetComponent<UILabel>().text);
        Assert.Equal(new[] { "-30", "Miss" }, Rising(Obj(30001)));
        Assert.True(InGame.Shown("UIRoot/Panel58"));//the revival panel
        Play.Server("relive me");
        Play.Until(() => DisplayMap.mTarget.mState == DisplayObjectPlayer.STATE_IDLE && !InGame.Shown("UIRoot/Panel58"));
        Assert.Equal("320/320", DisplayMap.mTarget.HpText[1].GetComponent<UILabel>().text);

        //auto-hook with hook9: a player's hit at half HP stops it, and it starts again a second later
        PlayerPrefs.SetInt("hook9", 1);
        Play.Do("click UIRoot/Rotary/mHookButton");
        Play.Server("hit me 150 170 40001");
        // mAutoFightState drops to 0 on the hit and is back at 1 after 1.1 s.
        Play.Until(() => DisplayMap.mAutoFightState == 0);
        EngineLoop.Run(1.1f);
        Assert.Equal(1, DisplayMap.mAutoFightState);
    }

    [Fact]
    public void BuffsAndRingsShowTheirIconAndTipAndTheParalysisMarkAnimates()
    {
        InGame.Enter();
        // Buff 37 shows the pushed 15 in its tip, and buff 6 uses icon buff9. Pushing 0 for buff 6
        // removes it, leaving one buff.
        Play.Server("buff me 37 60 15");
        Play.Server("buff me 6 60 20");
        Play.Until(() => Game.Buff.mBuffs.Count == 2);
        Assert.Equal("VIP伤害提升：15%", Game.Buff.mBuffs[37].tip.text);
        Assert.Equal("buff9", Game.Buff.mBuffs[6].icon.spriteName);
        Play.Server("buff me 6 0");
        Play.Until(() => Game.Buff.mBuffs.Count == 1);
        Play.Server("set me mEquipEffect 5");//rings 50103 and 50105, and the paralysis mark
        Play.Until(() => Game.Buff.mBuffs.ContainsKey(50105) && DisplayMap.mTarget.ParalysisStat != null);
        Assert.Equal("死亡后立即满血蓝复活。", Game.Buff.mBuffs[50105].tip.text);
        Assert.True(Game.Buff.mBuffs.ContainsKey(50103));
        var mark = DisplayMap.mTarget.ParalysisStat.GetComponent<DisplayParalysis>().mParalysisEffect;
        EngineLoop.Run(0.1f);
        // The mark's frame ids run from 1 to 9. A 0.08 s step moves to the next id and wraps 9 to
        // 1: 4 goes to 5, and 9 goes to 1.
        int frame = mark.spriteId;
        EngineLoop.Run(0.08f);
        Assert.Equal(frame % 9 + 1, mark.spriteId);
    }

    [Fact]
    public void ALevelUpUpdatesTheLabelsAndOffersOnlyFittingEquipment()
    {
        var ui = InGame.Enter();
        lock (Global.mInterClient.mMainCharacter.mItems)
            Global.mInterClient.mMainCharacter.mItems[4] = new InterMsg.InterItem { mPosition = 4, mTypeID = 50103, mDuration = 1 };//needs level 40
        // Reaching level 31 updates the level label and the " Lv.31" suffix of the name. The
        // offered equipment keys, 3 and 12, leave out the level-40 ring in slot 4.
        Play.Server("level me 31");
        Play.Until(() => ui._DisplayGround._LeftTopController.Level.text == "31");
        Assert.EndsWith(" Lv.31", DisplayMap.mTarget.mTextName.text);
        Assert.Equal(new[] { 3, 12 }, ui._ChatMessage.ItemList.Keys.ToArray());//青铜剑 and 天使之翼, not the ring
        Assert.Equal("青铜剑", ui.mChangItemTips.NAME.text);

        Play.Server("level me 12");//the character keeps it: entered again at 12, level 14 opens the guild
        Play.Do("click UIRoot/_GamePanelController/SettingButton", "wait 0.1", "click UIRoot/settingPanel/ChangeRoleButton");
        Play.Until(() => ui.mSelectCharacter.gameObject.activeInHierarchy);
        Play.Do("click UIRoot/mSelectCharacter/mStartGameButton");
        Play.Until(() => DisplayMap.mTarget != null && Global.mInterClient.mMainCharacter != null);
        Play.Do("wait 1");//the HUD is built
        Play.Server("level me 14");
        Play.Until(() => ui.mShortcutBar.NewFunctionTip.mNameLabel.text == "公会系统");
    }

    [Fact]
    public void ArrivingTalksToTheNpcFightsTheMonsterAndPicksUpTheItem()
    {
        InGame.Enter();
        Play.Until(() => Obj(20001) != null);
        // Arriving at 46,80 by the named NPC sets the talk flag for NPC 20001 and shows the target
        // ring, with no cross-map travel. Arriving by the named monster switches auto-fight to
        // state 2.
        Play.Server("path tc 46 80 土城老兵");
        Play.Until(() => Game.TalkToNpc);
        Assert.Equal(20001u, Game.LastFindNpcID);
        Assert.True(Game._xmlDataParse.TargetRingObj.activeSelf);
        Assert.False(DisplayMap.mIsCrossAuto);

        Play.Server("path tc 54 89 稻草人");
        Play.Until(() => DisplayMap.mAutoFightState == 2);

        // Auto-fight is reset so that only the pick-up flag acts. The ring ghost must then leave
        // the layer, and item 50103 must reach the character's items.
        DisplayMap.mAutoFightState = 0;
        DisplayMap.mStartAutoFight = false;
        Play.Server("ghost 50002 503 麻痹戒指 55 88 50103");
        Play.Until(() => DisplayMap.mLayerMid.find_object(50002) != null);
        XmlDataParse.BeginPickUp = true;//the pick-up button
        Play.Until(() => DisplayMap.mLayerMid.find_object(50002) == null);
        Play.Until(() => Global.mInterClient.mMainCharacter.mItems.Values.Cast<InterMsg.InterItem>().Any(i => i.mTypeID == 50103));
    }

    [Fact]
    public void DamageTextRisesFadesAndGoes()
    {
        InGame.Enter();
        Play.Until(() => Obj(30001) != null);
        Play.Server("hit 30001 20 60 10001");
        Play.Until(() => Rising(Obj(30001)).Length == 1);
        var text = Obj(30001).GetComponentInChildren<RisingText>();
        Assert.Equal(RisingText.LabelType.CutHp, text.RisingTextType);
        // At 0.9 s the rising text has started fading, and by 1.9 s it is gone.
        EngineLoop.Run(0.9f);
        Assert.True(text.Label.alpha < 1f);
        EngineLoop.Run(1f);
        Assert.Empty(Rising(Obj(30001)));
    }

    [Fact]
    public void TheSafeAreaDrawsItsDiamondBorderFrameByFrame()
    {
        InGame.Enter();
        Play.Server("safe 2 50 60");
        Play.Server("safe 0 40 40");//no border
        // The size-2 area is ready once its border map holds 4 tiles. The size-0 area keeps an
        // empty map.
        Play.Until(() => Game.otherPlayerParent.GetComponentsInChildren<DisplayObjectSafeArea>().Any(a => a.mSafeareaSize == 2 && a.mSafeareaMap.Count == 4));
        var areas = Game.otherPlayerParent.GetComponentsInChildren<DisplayObjectSafeArea>();
        Assert.Empty(areas.Single(a => a.mSafeareaSize == 0).mSafeareaMap);
        var area = areas.Single(a => a.mSafeareaSize == 2);
        // The frame's offsets trace the diamond. px runs 0, 2, 4, 6, 8 and then back down to 0,
        // while py is 0 for frames 0 to 4 and 2 for frames 5 to 9.
        int frame = area.mCurID, px = new[] { 0, 2, 4, 6, 8, 8, 6, 4, 2, 0 }[frame], py = new[] { 0, 0, 0, 0, 0, 2, 2, 2, 2, 2 }[frame];
        // Tiles are keyed by x shifted left 16 bits plus y, so (51 << 16) + 60 = 3342396. The
        // local position is (x*48 - 11 + px, -(y*32 - 76 + py)), which is (2437, -1844) at frame
        // 0.
        var tile = area.mSafeareaMap[(51 << 16) + 60];
        Assert.Equal(new Vector3(51 * 48 - 11 + px, -(60 * 32 - 76 + py), 0), new Vector3(tile.transform.localPosition.x, tile.transform.localPosition.y, 0));
        // The tile's sprite name is its frame number. Each 0.1 s moves to the next frame, wrapping
        // 9 to 0.
        Assert.Equal(frame.ToString(), tile.Safe.spriteName);
        EngineLoop.Run(0.1f);
        Assert.Equal((frame + 1) % 10, area.mCurID);

        var art = new GameObject("art").AddComponent<tk2dSpriteCollectionData>();//a collection whose frames have their own names
        art.spriteNames.AddRange(new[] { "safe_a", "safe_b" });
        // SetTexture takes the name at index 1 of the given collection's list.
        tile.SetTexture(art, 1);
        Assert.Equal("safe_b", tile.Safe.spriteName);
    }

    [Fact]
    public void NamePlatesShowRebirthAndLevelAndTheTileSetsThePosition()
    {
        InGame.Enter();
        Play.Server("ghost 60003 501 战士甲 47 82");
        Play.Until(() => Obj(60003) != null);
        Assert.Equal("战士甲 Lv.1", Obj(60003).mTextName.text);
        // A ghost is placed at x*48, -y*32, with z = -y*32/100, so 47,82 gives (2256, -2624,
        // -26.24).
        Assert.Equal(new Vector3(47 * 48, -82 * 32, -82 * 32 / 100f), Obj(60003).transform.localPosition);
        Play.Server("set 60003 mRebornLevel 2");
        Play.Until(() => Obj(60003).mTextName.text != "战士甲 Lv.1");
        // Rebirth level 2 inserts "[2转]" and gives the level a purple colour. Level 5 switches to
        // the "飞2" form with red level text.
        Assert.Equal("战士甲 [f1cc00][2转][-][f100ff] Lv.1[-]", Obj(60003).mTextName.text);
        Play.Server("set 60003 mRebornLevel 5");
        Play.Until(() => Obj(60003).mTextName.text.Contains("飞"));
        Assert.Equal("战士甲 [f1cc00][飞2][-][ff0000] Lv.1[-]", Obj(60003).mTextName.text);
        lock (Global.mInterClient.mMap.mGhosts) Global.mInterClient.mMap.mGhosts.Remove("60003");//no longer in the map's table
        // Once the ghost is gone from the map's table, SetName shows only the bare name.
        Obj(60003).SetName("战士甲", 0xffffff, false);
        Assert.Equal("战士甲", Obj(60003).mTextName.text);
    }
}
