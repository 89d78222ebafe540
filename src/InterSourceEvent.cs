namespace InterMsg
{
    /// <summary>Events of the network side that the scene listens to; InterClient raises ENTERGAMEOK (param: the InterMap) on the main thread once a map entry has been handed to the scene.</summary>
    public class InterSourceEvent
    {
        public static System.Action<object> ENTERGAMEOK;
    }
}
