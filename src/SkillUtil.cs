/*
 * Answers skill questions for the main character. Job ownership comes from id ranges alone.
 * Learned skills and max levels are read while holding a lock on the client's shared tables.
 */
using InterMsg;

/// <summary>
/// 技能工具：是否本职业技能、是否已学会、是否满级。
/// </summary>
public class SkillUtil
{
    //战士 1xx，法师 4xx，道士 5xx；100 与 800 所有职业都有
    public static bool IsMyJobSkill(int skillID)
    {
        if (skillID == 100 || skillID == 800)
            return true;
        switch (Global.mInterClient.mMainCharacter.mJob)
        {
            // Both bounds are exclusive, so 105 counts as a warrior skill while 200 does not.
            case Job.ZHANSHI_INDEX: return skillID > 100 && skillID < 200;
            case Job.FASHI_INDEX: return skillID > 400 && skillID < 500;
            case Job.DAOSHI_INDEX: return skillID > 500 && skillID < 600;
        }
        // Any other job value has only skills 100 and 800.
        return false;
    }

    public static bool IsHasSkill(int skillID)
    {
        lock (Global.mInterClient.mMainCharacter.mSkills)
        {
            return Global.mInterClient.mMainCharacter.mSkills.ContainsKey(skillID);
        }
    }

    public static bool IsMaxLevel(int skillID, int level)
    {
        lock (Global.mInterClient.mSkillDesp)
        {
            if (!Global.mInterClient.mSkillDesp.ContainsKey(skillID))
                return true;
            InterSkillDef def = (InterSkillDef)Global.mInterClient.mSkillDesp[skillID];
            // For example, with maxLevel 3, level 3 gives true and level 2 gives false.
            return level >= def.maxLevel;
        }
    }
}
