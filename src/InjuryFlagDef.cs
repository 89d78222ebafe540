// 伤害标志
public enum InjuryFlagDef
{
	/// <summary>
	/// As 0, this is also the default value of an unset field of this type.
	/// </summary>
	DAMAGE_NORMAL = 0,
	DAMAGE_SHANBI = 1,
	DAMAGE_BAOJI = 2,
	DAMAGE_DOUBLE = 3,
	DAMAGE_EXP = 4
}
