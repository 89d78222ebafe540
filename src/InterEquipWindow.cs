namespace InterMsg
{
    /// <summary>The strengthening level of one equipment slot of an inspected player.</summary>
    public class InterEquipWindow
    {
        public int mPosition;
        public int mLevel;
    }
}
