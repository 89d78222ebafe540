// 技能类型: 105 近战物理攻击, 503 远程物理攻击, 412 魔法盾, 400 以上为法术
public enum SkillTypeConstant
{
	DEFAULT = 0,
	SKILL_TYPE_105 = 105,
	SKILL_TYPE_400 = 400,
	SKILL_TYPE_MAGIC = 412,
	SKILL_TYPE_ATTACK_FOION = 503,
	LEVEL_UP_EFFECT = 1000
}
