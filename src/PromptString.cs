// 提示文字
public class PromptString
{
	/// <summary>
	/// These fields are public static and not readonly, so any code can reassign them at run time.
	/// </summary>
	public static string cItemTipDian = "点";
	/// <summary>
	/// The only full sentence here; the other entries are short labels or units.
	/// </summary>
	public static string cRecverAutoRelive = "您已死亡，即将自动复活";
	public static string cStatusACAdd = "物理防御增加";
	public static string cStatusDCAdd = "物理攻击增加";
	public static string cStatusMACAdd = "魔法防御增加";
	public static string cStatusMCAdd = "魔法攻击增加";
	public static string cStatusSCAdd = "道术攻击增加";
	public static string cStatusDoushenpihu = "斗神庇护";
	public static string cStatusMoshenpihu = "魔神庇护";
	public static string cStatusFashenlindun = "法神灵盾";
	public static string cStatusExpMul = "经验加成";
	public static string cStatusHuifuHP = "每次恢复生命";
	public static string cStatusHuifuMP = "每次恢复魔法";
	public static string cStatusMabi = "麻痹";
	public static string cStatusMonDropAddProb = "打怪掉落几率增加";
	public static string cStatusPaoDian = "泡点经验中";
	public static string cStatusPKDown1 = "PK值每分钟减少";
	/// <summary>
	/// Holds only the unit 点, the same text as cItemTipDian.
	/// </summary>
	public static string cStatusPKDown2 = "点";
	public static string cStatusSiwangwupingbaohu = "死亡物品保护几率";
	public static string cStatusWudi = "伤害减免";
	public static string cStatusYingshen = "隐身";
	public static string cStatusYingshengBig = "高级隐身";
	public static string cStatusZhongdu = "中毒";
	public static string cStatusZhongduJianshaofangyu = "中毒，防御减少";
}
