namespace InterMsg
{
    /// <summary>An item the character holds; mPosition 0-49 is the bag, negative positions are worn.</summary>
    public class InterItem
    {
        public int mPosition;
        public int mTypeID;
        public int mSubType;
        public int mDuration;
        public int mZipNum;
        public int mItemFlags;
        public int mUpgradeCount;
        public int mStone1;
        public int mStone2;
        public int mStone3;
        public int mStone4;
    }
}
