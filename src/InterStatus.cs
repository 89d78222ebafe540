namespace InterMsg
{
    /// <summary>A buff on a ghost: id (an InterStatusDef), seconds left, and its value.</summary>
    public class InterStatus
    {
        public int id;
        public int dura;
        public int param;
    }
}
