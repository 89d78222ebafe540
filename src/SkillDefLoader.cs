/*
 * Loads skill definitions into Global.mInterClient.mSkillDesp and formats their descriptions.
 * BeginLoadSkillJson starts a coroutine on the given MonoBehaviour that fetches a version number.
 * If the server number is higher than the cached one, the JSON is downloaded, both files are
 * cached and the JSON is parsed; otherwise, or after a network error, the cached JSON is parsed.
 * The callback runs after parsing, but not when the version text is not a number or the downloaded
 * JSON is empty. GetSkillDescription picks the raw text for a level and replaces P1, P2… with that
 * level's parameters.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;
using InterMsg;
using LitJson;

public class SkillDefLoader
{
    public delegate void LoadJsonDone();
    /// <summary>
    /// Run by SetSkillJson after each parse attempt, including a failed or empty one.
    /// </summary>
    private LoadJsonDone loadJsonDone;

    /// <summary>
    /// Host for the coroutines, since this class is not a MonoBehaviour and cannot start them
    /// itself.
    /// </summary>
    private MonoBehaviour skillPanel;

    /// <summary>
    /// Set in DownLoadVer; GetLocalVer and GetLocalJson need it, so they only work after that
    /// point.
    /// </summary>
    private string LocalSavePath;

    private string VerFileName = "magicdefver.txt";
    private string JsonFileName = "magicdef.json";


    public void BeginLoadSkillJson(MonoBehaviour skillPanel, LoadJsonDone loadDone)
    {
        this.skillPanel = skillPanel;
        loadJsonDone = loadDone;

        skillPanel.StartCoroutine(DownLoadVer());
    }

    public string GetSkillDescription(int skillID, int skillLevel)
    {
        // Returns empty for an unknown id or a level above maxLevel. Levels outside 1–4 get no
        // parameters, so their placeholders stay in the text.
        if (!Global.mInterClient.mSkillDesp.ContainsKey(skillID))
            return string.Empty;

        InterSkillDef skillDef = (InterSkillDef)Global.mInterClient.mSkillDesp[skillID];
        if (skillDef.maxLevel < skillLevel)
            return string.Empty;

        string desc = GetRawDesc(skillDef, skillLevel);
        int[] parameters = GetSkillParam(skillDef, skillLevel);
        for (int i = 0; i < parameters.Length; ++i)
        {
            // Placeholders are replaced in order; e.g. parameters {30, 5} turn "P1" into "30" and
            // "P2" into "5".
            string key = "P" + (i + 1);
            int value = parameters[i];
            desc = desc.Replace(key, value.ToString());
        }

        return desc;
    }

    string GetRawDesc(InterSkillDef skillDef, int skillLevel)
    {
        bool has = SkillUtil.IsHasSkill(skillDef.skill_id);
        // Example: maxLevel 4 and level 3 return maxGetWay when it is non-empty.
        if (skillLevel == skillDef.maxLevel -1 && !string.IsNullOrEmpty(skillDef.maxGetWay))
        {
            return skillDef.maxGetWay;
        }
        if (has) //有技能
        {
            return skillDef.descriptionHas;
        }
        // The literal text "null" in the JSON counts as no level-0 description.
        if (skillDef.descriptionL0.Equals("null"))
            return skillDef.descriptionHas;
        else
            return skillDef.descriptionL0;
    }
    int[] GetSkillParam(InterSkillDef skillDef, int level)
    {
        switch (level)
        {
            case 1:
                return skillDef.paramL1;
            case 2:
                return skillDef.paramL2;
            case 3:
                return skillDef.paramL3;
            case 4:
                return skillDef.paramL4;
            default:
                return new int[] { };
        }
    }
    void MakeSkillDefs(object retVal, object param)
    {
        // A null result is ignored. A parse or field error is logged, which ends the loop while
        // keeping the entries stored before it. Duplicate ids overwrite earlier ones.
        if (retVal == null)
            return;
        try
        {
            JsonData jsonData = JsonMapper.ToObject(retVal as string);
            if (jsonData != null && jsonData.IsArray)
            {
                for (int i = 0; i < jsonData.Count; ++i)
                {
                    InterSkillDef skillDef = MakeSKillDef(jsonData[i]);
                    Global.mInterClient.mSkillDesp[skillDef.skill_id] = skillDef;
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message+ "\n" + retVal as string);
        }
    }

    InterSkillDef MakeSKillDef(JsonData jdSkill)
    {
        // Every listed key must be present; a missing key or a non-numeric value throws to
        // MakeSkillDefs' catch.
        InterSkillDef skillDef = new InterSkillDef
        {
            skill_id = int.Parse(jdSkill["MagicID"].ToString()),
            spell = int.Parse(jdSkill["Spell"].ToString()),
            spell_def = int.Parse(jdSkill["SpellDef"].ToString()),
            L1_need = int.Parse(jdSkill["NeedL1"].ToString()),
            L1_train = int.Parse(jdSkill["L1Train"].ToString()),
            L2_need = int.Parse(jdSkill["NeedL2"].ToString()),
            L2_train = int.Parse(jdSkill["L2Train"].ToString()),
            L3_need = int.Parse(jdSkill["NeedL3"].ToString()),
            L3_train = int.Parse(jdSkill["L3Train"].ToString()),
            L4_need = int.Parse(jdSkill["NeedL4"].ToString()),
            maxLevel = int.Parse(jdSkill["MaxLevel"].ToString()),

            descriptionL0 = jdSkill["descriptionL0"].ToString(),
            descriptionHas = jdSkill["descriptionHas"].ToString(),
            paramL1 = MakeSkillParams(jdSkill["paramL1"]),
            paramL2 = MakeSkillParams(jdSkill["paramL2"]),
            paramL3 = MakeSkillParams(jdSkill["paramL3"]),
            paramL4 = MakeSkillParams(jdSkill["paramL4"]),
            maxGetWay = jdSkill["MaxGetWay"].ToString()
        };
        return skillDef;
    }
    private int[] MakeSkillParams(JsonData jd)
    {
        string str = jd.ToString();
        // Fields are '#'-separated with empty entries dropped, then truncated from float; e.g.
        // "12.5#3##" gives {12, 3}.
        string[] arr = str.Split(new char[]{'#'},StringSplitOptions.RemoveEmptyEntries);
        int[] ret = new int[arr.Length];
        for (int i = 0; i < arr.Length; ++i)
        {
            ret[i] = (int)float.Parse(arr[i]);
        }
        return ret;
    }
    void SetSkillJson(string text)
    {
        MakeSkillDefs(text, null);
        if (loadJsonDone != null)
            loadJsonDone();
    }

    IEnumerator DownLoadVer()
    {
        LocalSavePath = Global.APP_Path + "/cache/data/magicdef/";
        // The version file comes over HTTP from the host chosen by Global.GetBestIP.
        string url = "http://" + Global.GetBestIP() + "/asset/magicdef/" + VerFileName;
        WWW verData = new WWW(url);
        yield return verData;

        if (verData.error != null)
        {
            Debug.Log(verData.error + "\nURL = " + url);
            SetSkillJson(GetLocalJson());//取不到版本：用本地缓存
        }
        else
        {
            GetVerUrl(verData.text);
        }
    }

    void GetVerUrl(string msg)
    {
        // The trimmed text is both parsed and saved as the new local version.
        msg = msg.Trim();
        int netVer = 0;
        if (int.TryParse(msg, out netVer))
        {
            int localVer = GetLocalVer();
            // Example: local 3 and server 4 download the JSON; equal or lower versions use the
            // cache.
            if (netVer > localVer)  //服务器版本较新
            {
                //保存本地
                byte[] netverbytes = Encoding.UTF8.GetBytes(msg);
                skillPanel.StartCoroutine(GetNetJson(netverbytes));
            }
            else  //本地版本较新
            {
                SetSkillJson(GetLocalJson());
            }
        }
        else
        {
            // With a non-numeric version the callback never runs, so the skill list is not built.
            Global.Alert("服务器异常，请联系管理员！");
        }
    }

    int GetLocalVer()
    {
        int localVer = 0;
        // The local version counts only when both cache files exist; otherwise it is 0, so any
        // positive server version starts a download.
        if (File.Exists(LocalSavePath + VerFileName) && File.Exists(LocalSavePath + JsonFileName))
        {
            try
            {
                byte[] localverbytes = Global.ReadBytes(LocalSavePath + VerFileName);
                string localstr = Encoding.UTF8.GetString(localverbytes);
                int.TryParse(localstr, out localVer);
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }
        return localVer;
    }
    string GetLocalJson()
    {
        string json = string.Empty;
        // A missing or unreadable file yields an empty string, which is still passed to
        // SetSkillJson.
        if (File.Exists(LocalSavePath + JsonFileName))
        {
            try
            {
                byte[] localjsonbytes = Global.ReadBytes(LocalSavePath + JsonFileName);
                json = Encoding.UTF8.GetString(localjsonbytes);
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }
        return json;
    }

    IEnumerator GetNetJson(byte[] netverbytes)
    {
        string url = "http://" + Global.GetBestIP() + "/asset/magicdef/" + JsonFileName;
        WWW jsonData = new WWW(url);
        yield return jsonData;

        if (jsonData.error != null)
        {
            Debug.Log(jsonData.error + "\nURL = " + url);
            SetSkillJson(GetLocalJson());//下载失败：用本地缓存
        }
        else
        {
            //保存文件
            SaveNetParam(netverbytes, jsonData.bytes);
            string text = Encoding.UTF8.GetString(jsonData.bytes);
            if (!string.IsNullOrEmpty(text))
            {
                SetSkillJson(text);
            }
            else
            {
                // An empty download does not run the callback.
                Debug.Log("NetJsonIsNullOrEmpty");
            }
        }
    }

    private void SaveNetParam(byte[] netverbytes, byte[] netjsonbytes)
    {
        try
        {
            Global.WriteBytes(LocalSavePath + VerFileName, netverbytes);
            Global.WriteBytes(LocalSavePath + JsonFileName, netjsonbytes);
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }

}
