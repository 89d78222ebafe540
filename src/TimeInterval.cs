/*
 * Measures elapsed wall-clock time in milliseconds: ticks are 100 ns, so dividing by 10000 gives
 * ms. StartTime sets both marks; IsUpdateTime restarts the interval from now. GetTime always
 * counts from StartTime.
 */
using System;

public class TimeInterval
{
    private long mStartTime;
    private long mOrgTime;

    public TimeInterval()
    {
    }

    public void StartTime()
    {
        mStartTime = DateTime.Now.ToUniversalTime().Ticks;
        mOrgTime = mStartTime;
    }

    public bool IsUpdateTime(int interval_time)
    {
        long currenttime = DateTime.Now.ToUniversalTime().Ticks;
        if ((((currenttime - mStartTime) / 10000) >= interval_time))
        {
            mStartTime = currenttime;
            return true;
        }
        return false;
    }

    public void ResetTime()
    {
        mStartTime = DateTime.Now.ToUniversalTime().Ticks;
    }

    public int GetTime()
    {
        long currenttime = DateTime.Now.ToUniversalTime().Ticks;
        long timesm = currenttime - mOrgTime;
        return (int)(timesm / 10000);
    }
};
