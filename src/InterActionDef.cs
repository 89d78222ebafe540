/*
 * Six attack-mode ints numbered 0 to 5 with no gaps; an unassigned int field reads as 0, which
 * matches PKMODE_PEACE.
 */
namespace InterMsg
{
    /// <summary>The PK (attack) modes of mMainCharacter.mAttackMode.</summary>
    public class InterActionDef
    {
        public const int PKMODE_PEACE = 0;
        public const int PKMODE_PKALL = 1;
        public const int PKMODE_TEAM = 2;
        public const int PKMODE_GUILD = 3;
        public const int PKMODE_KING = 4;
        public const int PKMODE_WARSTATE = 5;
    }
}
