/*
 * Item definitions plus static checks that classify a type id by integer division by 10000.
 */
namespace InterMsg
{
    /// <summary>An item type. Type ids by range (typeID / 10000): 0-2 consumables, 3 weapons, 4 clothes,
    /// 5-6 jewellery and helmets, 7 wings, 8 medals, 9 artifacts, 12 stones, 13 gems.</summary>
    public class InterItemDef
    {
        public int mTypeID;
        public string mName = string.Empty;
        public int SubType;
        public int mIconID;
        public int mInnerID;
        public int mResourceID;
        public int mQuality;
        public int mColor;
        public int mLuck;
        public int mNeedType;
        public int mNeedParam;
        public int mNeedParam2;
        public int mDoAction;
        public int mComatEffectiveness;
        public int mMaxHp;
        public int mAC;
        public int mACMax;
        public int mMAC;
        public int mMACMax;
        public int mDC;
        public int mDCMax;
        public int mMC;
        public int mMCMax;
        public int mSC;
        public int mSCMax;

        /// <summary>
        /// IsPosInBag depends on this: positions 0 to 49 are in the bag, while 50 and above and
        /// negative positions are not.
        /// </summary>
        public static int BagSize() { return 50; }
        public static bool IsPosInBag(int pos) { return pos >= 0 && pos < BagSize(); }
        /// <summary>
        /// Integer division: 29999 gives 2 and is consumable, 30000 gives 3 and is a weapon.
        /// Negative ids above -10000 also give 0 and count as consumable.
        /// </summary>
        public static bool IsDissipative(int id) { return id / 10000 < 3; }
        public static bool IsWeapon(int id) { return id / 10000 == 3; }
        public static bool IsCloth(int id) { return id / 10000 == 4; }
        /// <summary>
        /// Covers 30000 to 69999, so weapons and clothes are equipment too.
        /// </summary>
        public static bool IsEquipment(int id) { return id / 10000 >= 3 && id / 10000 <= 6; }
        public static bool IsWingEquip(int id) { return id / 10000 == 7; }
        public static bool Isshenqi(int id) { return id / 10000 == 9; }
        public static bool IsGemStone(int id) { return id / 10000 == 13; }
    }
}
