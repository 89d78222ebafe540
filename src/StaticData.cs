namespace InterSource
{
    /// <summary>Where the client downloads data from (MAINURL, ends with '/') and keeps its cache (SavePath).</summary>
    public class StaticData
    {
        public static string MAINURL = string.Empty;
        public static string SavePath = string.Empty;
    }
}
