/*
 * Forty-one buff ids from 1 to 41 with no gaps, listed in alphabetical order of name rather than
 * grouped. Being const, the values are compiled into every caller, so renumbering one needs those
 * callers rebuilt.
 */
namespace InterMsg
{
    /// <summary>The buff ids of InterStatus.id.</summary>
    public class InterStatusDef
    {
        /// <summary>
        /// The lowest id is 1, so 0 names no status here.
        /// </summary>
        public const int STATUS_AC_ADD = 1;
        public const int STATUS_ALPHA_COLOR = 2;
        public const int STATUS_BATTER_ADD_HP = 3;
        public const int STATUS_BATTER_ADD_MP = 4;
        public const int STATUS_DAOSHENPIHU = 5;
        public const int STATUS_DC_ADD = 6;
        public const int STATUS_Dead_THING_PROTECT = 7;
        public const int STATUS_EXP_MULTIPLE = 8;
        public const int STATUS_GREEN_COLOR = 9;
        public const int STATUS_HP_ADD_AC_GEM = 10;
        public const int STATUS_HP_ADD_DC_GEM = 11;
        public const int STATUS_HP_ADD_HP_GEM = 12;
        public const int STATUS_HP_ADD_MAC_GEM = 13;
        public const int STATUS_HP_ADD_MC_GEM = 14;
        public const int STATUS_HP_ADD_SC_GEM = 15;
        public const int STATUS_JIEJIAOJIEZAO_ALL_BUFF = 16;
        public const int STATUS_JINJIABAO_DC = 17;
        public const int STATUS_JINJIABAO_MAC = 18;
        public const int STATUS_JINJIABAO_MC = 19;
        public const int STATUS_JINJIABAO_SC = 20;
        public const int STATUS_MABIYE = 21;
        public const int STATUS_MAC_ADD = 22;
        public const int STATUS_MC_ADD = 23;
        public const int STATUS_MOCONGSHENPIHU = 24;
        public const int STATUS_MOFADUN = 25;
        public const int STATUS_MOFADUN_BIG = 26;
        public const int STATUS_MONSTER_DROP_PROB_ADD = 27;
        public const int STATUS_MULTI_ATTACK = 28;
        public const int STATUS_PAODIAN = 29;
        public const int STATUS_PKVALUE_DEL = 30;
        public const int STATUS_RECOV_SPEED = 31;
        public const int STATUS_RONGYAO_ALL_BUFF = 32;
        public const int STATUS_SC_ADD = 33;
        public const int STATUS_SHANBI_CHANCE_UP = 34;
        public const int STATUS_SVIP_STATUS_ATTR_ADD = 35;
        public const int STATUS_TOP_ALL_UP = 36;
        public const int STATUS_VIP_DAMAGE_ADD = 37;
        public const int STATUS_WUDI = 38;
        public const int STATUS_YAOSHEN = 39;
        public const int STATUS_YAOSHENXIAO = 40;
        /// <summary>
        /// The highest id is 41.
        /// </summary>
        public const int STATUS_ZHONGDU = 41;
    }
}
