namespace InterMsg
{
    /// <summary>Codes of the messages InterClient hands to AFEngine.MsgDispatch listeners.</summary>
    public enum InterMessage
    {
        Wn_talk = 1,
    }
}
