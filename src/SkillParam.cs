/*
 * Downloads the skill definition JSON in a coroutine on Global.uiMsgReceive and fills the static
 * data table and SkillName map; until that finishes, data has zero rows.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 技能参数表，取自服务器的技能定义（asset/magicdef/magicdef.json）。
/// data 每行：0 技能ID，1 类型（0 主动，其它 被动），2 冷却，3 需要等级，4 星级，5 耗魔，6 基础耗魔。
/// SkillName：技能ID（字符串）→ 技能名。
/// </summary>
public class SkillParam
{
    public static int[,] data = new int[0, 7];
    public static Dictionary<string, string> SkillName = new Dictionary<string, string>();

    public static void Init()
    {
        Global.uiMsgReceive.StartCoroutine(Load());
    }

    static IEnumerator Load()
    {
        WWW www = new WWW("http://" + config.serveripaddr + "/asset/magicdef/magicdef.json");
        yield return www;
        // On a download error only a log line is written and the previous table stays.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            yield break;
        }
        JsonData skills = JsonMapper.ToObject(www.text);
        // Key order fixes the column order of data, so column 0 is MagicID; each value is parsed
        // from its JSON text, and a non-integer throws and ends the load.
        string[] keys = { "MagicID", "Type", "DelayTime", "NeedL1", "Star", "Spell", "SpellDef" };
        int[,] table = new int[skills.Count, keys.Length];
        Dictionary<string, string> names = new Dictionary<string, string>();
        for (int i = 0; i < skills.Count; i++)
        {
            for (int k = 0; k < keys.Length; k++)
            {
                table[i, k] = int.Parse(skills[i][keys[k]].ToString());
            }
            names[table[i, 0].ToString()] = skills[i]["MagicName"].ToString();
        }
        // Both are swapped in only after every row parses, so readers never see a half-filled
        // table.
        SkillName = names;
        data = table;
    }
}
