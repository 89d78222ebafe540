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
        DateTime dt = System.DateTime.Now.ToUniversalTime();
        mStartTime = dt.Ticks;
        mOrgTime = mStartTime;
    }

    public bool IsUpdateTime(int interval_time)
    {
        DateTime dt = System.DateTime.Now.ToUniversalTime();
        long currenttime = dt.Ticks;
        if ((((currenttime - mStartTime) / 10000) >= interval_time))
        {
            mStartTime = currenttime;
            return true;
        }
        return false;
    }

    public void ResetTime()
    {
        DateTime dt = System.DateTime.Now.ToUniversalTime();
        mStartTime = dt.Ticks;
    }

    public int GetTime()
    {
        DateTime dt = System.DateTime.Now.ToUniversalTime();
        long currenttime = dt.Ticks;
        long timesm = currenttime - mOrgTime;
        return (int)(timesm / 10000);
    }
};
