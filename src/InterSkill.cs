namespace InterMsg
{
    /// <summary>A skill the character has learned.</summary>
    public class InterSkill
    {
        public int mTypeID;
        public int mLevel;
        public int mExp;
        public int mParam1;
    }
}
