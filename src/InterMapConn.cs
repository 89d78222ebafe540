namespace InterMsg
{
    /// <summary>A gate on the map to another map.</summary>
    public class InterMapConn
    {
        public string mDesMapName = string.Empty;
        public int mFromX;
        public int mFromY;
    }
}
