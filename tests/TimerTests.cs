/*
 * Checks that TimeInterval reports each elapsed interval only once, and that the task tip hides on
 * time even while the game's time scale is zero.
 */
using System.Threading;
using UnityEngine;
using Xunit;

public class TimerTests
{
    [Fact]
    public void SaysOncePerIntervalThatTheTimeIsUp()
    {
        var timer = new TimeInterval();
        timer.StartTime();
        Assert.False(timer.IsUpdateTime(200));
        Thread.Sleep(250);
        Assert.True(timer.IsUpdateTime(200));
        // The true result restarts the interval, so an immediate second check is false.
        Assert.False(timer.IsUpdateTime(200));
    }

    [Fact]
    public void APausedGameStillHidesTheTaskTipAfterItsTime()
    {
        var ui = InGame.Enter();
        Time.timeScale = 0;
        Play.Server("tip task 击杀赤月恶魔");
        Play.Until(() => ui.mTaskTips.activeSelf);
        Play.Do("wait 3");
        Assert.False(ui.mTaskTips.activeSelf);
    }
}
