// Stand-in for Tencent Bugly's BuglyAgent: crash reporting is not done here; every call does nothing.
public static class BuglyAgent
{
    public static void ConfigDebugMode(bool enable) { }
    public static void ConfigDefault(string channel, string version, string user, long delay) { }
    public static void InitWithAppId(string appId) { }
    public static void EnableExceptionHandler() { }
    public static void SetUserId(string userId) { }
}
