/*
 * Loads the talent table from TalentLib.bytes, skipping two header lines and reading eight
 * tab-separated columns per row into StaticData_TalentItem. GetTalentById finds an entry by a
 * linear search once InitGameData has filled talentList. The talent name and description are
 * stored as language keys and localized on each read.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class StaticData_TalentLib : GameData
{
    public StaticData_TalentItem[] talentList;

    public StaticData_TalentLib()
    {
        dataName = "StaticData_RoleTalentLib";
    }

    public override void InitGameData()
    {
        base.InitGameData();
        List<StaticData_TalentItem> tmpList = new List<StaticData_TalentItem>();
        
        byte[] bytes = File.ReadAllBytes(Config.PersistentPath + "/StaticDataTXT/" + "TalentLib.bytes");
        string txt = DataUtils.GetString(bytes);
        string[] arrayLine = txt.Split('\n');

        for (int i = 2; i < arrayLine.Length; ++i)
        {
            string[] arrayStr = arrayLine[i].Split('\t');
            StaticData_TalentItem item = new StaticData_TalentItem();
            item.talentId = Fun.GetInt(arrayStr[0]);
            item._talentName = arrayStr[1];
            item._talentDes = arrayStr[2];
            item.talentIcon = arrayStr[3];
            // The integer column is cast directly to ENUM_TalentType with no check that the value
            // is defined.
            item.talentType = (EnumDefine.ENUM_TalentType)Fun.GetInt(arrayStr[4]);
            item.talentMaxStack = Fun.GetInt(arrayStr[5]);
            item.param1 = arrayStr[6];
            item.param2 = arrayStr[7];
            tmpList.Add(item);
        }
        talentList = tmpList.ToArray();
    }

    /// <summary>
    /// Returns the first talent with the id, or null when there is none or the table has not been
    /// loaded yet.
    /// </summary>
    public StaticData_TalentItem GetTalentById(int id)
    {
        for (int i = 0; i < talentList.Length; ++i)
        {
            if (talentList[i].talentId == id)
            {
                return talentList[i];
            }
        }
        return null;
    }
}

public class StaticData_TalentItem
{
    public int talentId;
    public string _talentName;
    public string _talentDes;
    public string talentIcon;
    public EnumDefine.ENUM_TalentType talentType;
    public int talentMaxStack;
    public string param1;
    public string param2;

    public string talentName
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_talentName);
        }
    }

    public string talentDes
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_talentDes);
        }
    }
}
