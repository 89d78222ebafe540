namespace InterMsg
{
    /// <summary>A mount type: base bonuses, art, star grade. Type ids read TPPPxxx: T = title kind, PP = phase.</summary>
    public class InterMountDef
    {
        public int mType_id;
        public int mResource_id;
        public int mGrade;
        public int mAdd_hp;
        public int mAdd_ac;
        public int mAdd_acmax;
        public int mAdd_dc;
        public int mAdd_dcmax;
        public int mAdd_mc;
        public int mAdd_mcmax;
        public int mAdd_sc;
        public int mAdd_sc_max;
        public int mAdd_mac;
        public int mAdd_macmax;
        public int mAdd_comat_effectiveness;

        public static int GetPhase(int typeId)
        {
            return typeId / 100000 % 100;
        }
    }
}
