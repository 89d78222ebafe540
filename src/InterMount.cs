namespace InterMsg
{
    /// <summary>A player's mount: its type and the bonuses trained onto it.</summary>
    public class InterMount
    {
        /// <summary>
        /// The mount's type id, in the TPPxxxxx form that InterMountDef.GetPhase reads.
        /// </summary>
        public int mTypeId;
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
    }
}
