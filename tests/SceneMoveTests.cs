/*
 * Moves the player by hand and by route through the Play helpers: joystick drags, the hook button,
 * leaving instances, routes across maps, an NPC's floor choice and gathering. Each test enters the
 * game, sends input or server commands such as map, path and ghost, and waits with Until for
 * positions or flags on DisplayMap. Routes are followed through mIsCrossAuto, which is cleared
 * when the route ends and again by every Play.Start.
 */
using UnityEngine;
using Xunit;

/// <summary>The game scene by the player's hand: the joystick, the hook button, routes across maps, an NPC's floor choice, gathering.</summary>
public class SceneMoveTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so the handler is cleared before each one.
    /// </summary>
    public SceneMoveTests() { InterMsg.InterSourceEvent.ENTERGAMEOK = null; }

    [Fact]
    public void AShortDragWalksOneTileAndALongOneRunsTwo()
    {
        var ui = InGame.Enter();
        // Lets the coordinate label update before reading the start tile 43,81.
        Play.Do("wait 0.5");
        Assert.Equal("43,81", ui.littleMap.Label_Coordinate.text);
        // A 20-pixel drag to the right walks one tile, from x 43 to 44.
        Play.Do("press UIRoot/Joystick 640 360", "release UIRoot/Joystick 660 360", "wait 0.4");//right
        Assert.Equal("44,81", ui.littleMap.Label_Coordinate.text);
        // A 100-pixel upward drag runs two tiles. Screen-up lowers the tile y from 81 to 79.
        Play.Do("press UIRoot/Joystick 640 360", "release UIRoot/Joystick 640 460", "wait 0.4");//far up
        Assert.Equal("44,79", ui.littleMap.Label_Coordinate.text);
    }

    [Fact]
    public void TheHookButtonStartsAndStopsAutoFight()
    {
        InGame.Enter();
        Play.Do("click UIRoot/Rotary/mHookButton");
        Assert.Equal(AutoFightState.AUTO_HOOKING, DisplayMap.mAutoFightState);
        Play.Until(() => DisplayMap.mStartAutoFight);
        // Auto-fight picks 30001 as its first target.
        Assert.Equal(30001u, DisplayMap.mLastFindTargetID);//稻草人
        Play.Do("click UIRoot/Rotary/mHookButton");
        Assert.Equal(AutoFightState.AUTO_NONE, DisplayMap.mAutoFightState);
        Assert.False(DisplayMap.mStartAutoFight);
    }

    [Fact]
    public void LeavingAnInstanceWalksToItsExitAndOnInTheNextMap()
    {
        InGame.Enter();
        Play.Server("map bosstz BOSS挑战 11 23");
        // Waits for bosstz's connections to include tc, so leaving has an exit to walk to.
        Play.Until(() => DisplayMap.mTarget != null && Global.mInterClient.mMap.mMap_ID == "bosstz" && DisplayMap.mMapconn.ContainsKey("tc"));
        Play.Do("click UIRoot/littleMap/mLeaveButton", "click UIRoot/littleMap/mLeaveTips/2_Commit");
        Play.Until(() => DisplayMap.mTarget.mLogicPositionX == 8 && DisplayMap.mTarget.mLogicPositionY == 20);//the exit
        Play.Server("map tc 土城 40 78");
        // Arriving in tc, the route carries the player on to 43,81.
        Play.Until(() => DisplayMap.mTarget != null && Global.mInterClient.mMap.mMap_ID == "tc" && DisplayMap.mTarget.mLogicPositionX == 43 && DisplayMap.mTarget.mLogicPositionY == 81);
        Play.Until(() => !DisplayMap.mIsCrossAuto);//arrived: the route ends
    }

    [Fact]
    public void ARouteThroughAMapOnTheWayGoesOnToThatMapsExitOnceItsExitsArrive()
    {
        InGame.Enter();
        Play.Server("path bqwc 17 104 比奇卫士");
        Play.Until(() => DisplayMap.mIsCrossAuto);
        Play.Server("map fb3 神秘宝藏 14 16");
        Play.Until(() => DisplayMap.mTarget != null && Global.mInterClient.mMap.mMap_ID == "fb3" && DisplayMap.mTarget.mLogicPositionX == 10 && DisplayMap.mTarget.mLogicPositionY == 12);//fb3's exit towards bqwc
        Play.Server("map bqwc 烈焰城 10 100");
        Play.Until(() => !DisplayMap.mIsCrossAuto && DisplayMap.mTarget.mLogicPositionX == 17 && DisplayMap.mTarget.mLogicPositionY == 104);//arrived: the route ends
    }

    [Fact]
    public void TheFloorChosenAtTheNpcIsKept()
    {
        var ui = InGame.Enter();
        Play.Server("ghost 20002 500 屠魔使者 45 80");
        // The NPC must exist on the map before the route to it is sent.
        Play.Until(() => DisplayMap.mLayerMid.find_object(20002) != null);
        Play.Server("path tc 45 80 屠魔使者");
        Play.Until(() => InGame.Shown("UIRoot/_dialogController/Options/talk_jinru9"));
        Play.Do("click UIRoot/_dialogController/Options/talk_jinru9");
        Assert.Equal(Global.TmzcState.TENTH_FLOOR, DisplayMap.mTmzcState);
        // Choosing a floor sets the state and closes the dialog.
        Assert.False(ui._dialogController.gameObject.activeSelf);
    }

    [Fact]
    public void ATappedPlantIsWalkedToAndGatheredWithTheLoaderShown()
    {
        InGame.Enter();
        Play.Server("ghost 70001 507 草药 45 81 10001");
        Play.Until(() => DisplayMap.mLayerMid.find_object(70001) != null);
        // Clicking the plant makes the player walk to it and start gathering.
        Play.Do("click Game/otherPlayerParent/70001");
        Play.Until(() => DisplayMap.mPlantLoading.gameObject.activeSelf);
        // Gathering starts only once the player has walked to the plant's column, x 45.
        Assert.Equal(45, DisplayMap.mTarget.mLogicPositionX);
        Play.Until(() => DisplayMap.mLayerMid.find_object(70001) == null);//picked: the server takes it off the map
        Assert.False(DisplayMap.mPlantLoading.gameObject.activeSelf);
    }
}
