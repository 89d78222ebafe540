namespace InterSource
{
    /// <summary>A message between the network client, the scene (uiTogame/interTogame) and the UI (uiToui).</summary>
    public class Msgparam
    {
        public int msgType;
        public object param;
        public int msgDirection;
    }
}
