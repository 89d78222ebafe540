/*
 * Fields mirror the JSON keys. Strings start empty and the four param arrays start as zero-length
 * arrays, so a definition that lacks them can still be read without null checks.
 */
namespace InterMsg
{
    /// <summary>A skill type, from the magicdef.json that SkillDefLoader downloads.</summary>
    public class InterSkillDef
    {
        public int skill_id;
        public int spell;
        public int spell_def;
        public int maxLevel;
        public int L1_need;
        public int L2_need;
        public int L3_need;
        public int L4_need;
        public int L1_train;
        public int L2_train;
        public int L3_train;
        public string descriptionL0 = string.Empty;
        public string descriptionHas = string.Empty;
        public string maxGetWay = string.Empty;
        public int[] paramL1 = new int[0];
        public int[] paramL2 = new int[0];
        public int[] paramL3 = new int[0];
        public int[] paramL4 = new int[0];
    }
}
