using System.Threading;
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
        Assert.False(timer.IsUpdateTime(200));
    }
}
