// 伤害标志
public enum InjuryFlagDef
{
	DAMAGE_NORMAL = 0,
	DAMAGE_SHANBI = 1
}
