/*
 * Loads the skill table from SkillLib.bytes and keeps it as an array of StaticData_SkillItem for
 * lookup by id. Loading skips two header lines and reads 15 tab-separated columns per line into
 * fixed fields. The rect column is converted with Fun.GetRect, and the animation column is split
 * into a list. Name and description are stored as language keys and localized when read.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;

public class StaticData_SkillLib : GameData
{
    public StaticData_SkillItem[] skillList;

    public StaticData_SkillLib()
    {
        dataName = "StaticData_SkillLib";
    }

    public override void InitGameData()
    {
        base.InitGameData();
        List<StaticData_SkillItem> tmpList = new List<StaticData_SkillItem>();
        
        byte[] bytes = File.ReadAllBytes(Config.PersistentPath + "/StaticDataTXT/" + "SkillLib.bytes");
        string txt = DataUtils.GetString(bytes);
        string[] arrayLine = txt.Split('\n');

        // Every data line must have at least 15 tab-separated columns, indexes 0 to 14, or the
        // indexing throws.
        for (int i = 2; i < arrayLine.Length; ++i)
        {
            string[] arrayStr = arrayLine[i].Split('\t');
            StaticData_SkillItem item = new StaticData_SkillItem();
            item.skillId = Fun.GetInt(arrayStr[0]);
            item._skillName = arrayStr[1];
            item._skillDes = arrayStr[2];
            item.skillIcon = arrayStr[3];
            item.isIgnoreCanBreak = Fun.GetBool(arrayStr[4]);
            item.skillMP = Fun.GetInt(arrayStr[5]);
            item.skillRage = Fun.GetInt(arrayStr[6]);
            item.skillCooldown = Fun.GetFloat(arrayStr[7]);
            item.actionName = arrayStr[8];
            // Column 9 is split into a list of animation names; no empty check is made, so the
            // splitter always receives the cell.
            item.skillAnimList = DataUtils.SplitStringToStringList(arrayStr[9]);
            item.aiWeight = Fun.GetInt(arrayStr[10]);
            item.aiActiveRange = Fun.GetRect(arrayStr[11]);
            item.isCleanSkillEffect = Fun.GetBool(arrayStr[12]);
            item.param1 = arrayStr[13];
            item.param2 = arrayStr[14];
            tmpList.Add(item);
        }
        skillList = tmpList.ToArray();
    }

    /// <summary>
    /// Returns the first skill with a matching id, or null; skillList must already be filled by
    /// InitGameData.
    /// </summary>
    public StaticData_SkillItem GetSkillById(int id)
    {
        for (int i = 0; i < skillList.Length; ++i)
        {
            if (skillList[i].skillId == id)
            {
                return skillList[i];
            }
        }
        return null;
    }
}

/// <summary>
/// Marked serializable so Unity can serialize skill items held in serialized fields.
/// </summary>
[System.Serializable]
public class StaticData_SkillItem
{
    public int skillId;
    public string _skillName;
    public string _skillDes;
    public string skillIcon;
    public bool isIgnoreCanBreak;
    public int skillMP;
    public int skillRage;
    public float skillCooldown;
    public string actionName;
    public string[] skillAnimList;
    public int aiWeight;
    public Rect aiActiveRange;
    public bool isCleanSkillEffect;
    public string param1;
    public string param2;

    public string skillName
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_skillName);
        }
    }

    public string skillDes
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_skillDes);
        }
    }
}
