namespace InterSource
{
    /// <summary>UI message codes named by the engine side.</summary>
    public enum MsgType
    {
        UIButtonDown = 0x1000,
    }
}
