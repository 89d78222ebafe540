/*
 * A mutable record shared by every kind of map object. Strings start empty and the dictionaries,
 * item table and skill table are allocated at construction, so readers can use them without null
 * checks. mInfoMounts has no initializer and stays null until assigned.
 */
using System.Collections;
using System.Collections.Generic;

namespace InterMsg
{
    /// <summary>Anything on the map (player, monster, NPC, item on the ground); the main character is one too.</summary>
    public class InterGhost
    {
        public uint mID;
        public int mType;
        public string mName = string.Empty;
        public string mNamePre = string.Empty;
        public int mNameColor = 0xFFFFFF;
        public int mNameHeight;
        public int mX;
        public int mY;
        public int mDir;
        public int mHp;
        public int mMaxHp;
        public int mMp;
        public int mMaxMp;
        public int mDead;
        public int mLevel;
        public int mRebornLevel;
        public int mJob;
        public int mGender;
        public int mGhostJob;
        public int mGhostGender;
        public int mCloth;
        public int mWeapon;
        public int mWing;
        public int mMount;
        public int mEquipEffect;
        public int mNpcShowFlags;
        public bool mSpecialMonster;
        public int mZhanShenSpecial;
        public int mTeamID;
        public int mAttackMode;
        public int mExperience;
        public int mExperienceNext;
        public int mGameMoney;
        public int mGameMoneyBind;
        public int mVCoin;
        public int mVip;
        public int mAllce;
        public int mGemStone;
        public int mUpgradeCount;
        public int yuanshenlevel;
        public int mGuildTitle;
        public string mGuildName = string.Empty;
        public uint mCreatTime;
        public uint mLevelUpTime;
        public InterMount mInfoMounts;
        /// <summary>
        /// Keyed by int, unlike mItems, which uses object keys through InterItemTable.
        /// </summary>
        public Dictionary<int, InterItem> mInfoItems = new Dictionary<int, InterItem>();
        /// <summary>
        /// ItemUtil locks on this table while it enumerates it.
        /// </summary>
        public InterItemTable mItems = new InterItemTable();
        /// <summary>
        /// An untyped Hashtable, so readers must cast both keys and values.
        /// </summary>
        public Hashtable mSkills = new Hashtable();
        /// <summary>
        /// Keyed by int, with InterStatus values whose id comes from InterStatusDef.
        /// </summary>
        public Dictionary<int, InterStatus> mStatus = new Dictionary<int, InterStatus>();
    }
}
