namespace InterMsg
{
    /// <summary>A character of the account, as the select panel lists it (mLevel's high 16 bits = rebirths).</summary>
    public class InterChar
    {
        public string mName = string.Empty;
        public int mLevel;
        public int mJob;
        public int mGender;
    }
}
