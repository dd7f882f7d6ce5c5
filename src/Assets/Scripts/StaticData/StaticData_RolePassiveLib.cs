/*
 * Loads the passive-skill table from RolePassiveLib.bytes and expands each row into per-level
 * data. The file has two header lines and tab-separated columns. Some columns are stretched to
 * fixed lengths: paramList always has six entries and the upgrade arrays have
 * Config.PASSIVE_UPGRADELEVEL_CAP entries. In both cases a missing level reuses the value of the
 * level before it. Each item builds its localized description at read time, filling format
 * placeholders with the parameters for the player's current passive level from
 * RuntimeDataManager.passiveData. GetPassiveDesByLevel shows another level's values with colour
 * tags relative to the current level.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class StaticData_RolePassiveLib : GameData
{
    /// <summary>
    /// Null until InitGameData has run; rows keep their file order.
    /// </summary>
    public StaticData_RolePassiveItem[] passiveList;

    public StaticData_RolePassiveLib()
    {
        dataName = "StaticData_RolePassiveLib";
    }

    public override void InitGameData()
    {
        base.InitGameData();
        List<StaticData_RolePassiveItem> tmpList = new List<StaticData_RolePassiveItem>();
        
        byte[] bytes = File.ReadAllBytes(Config.PersistentPath + "/StaticDataTXT/" + "RolePassiveLib.bytes");
        string txt = DataUtils.GetString(bytes);
        string[] arrayLine = txt.Split('\n');

        // Skips two header lines; each data line needs at least 24 tab-separated columns, since
        // indexes 0 to 23 are read unconditionally.
        for (int i = 2; i < arrayLine.Length; ++i)
        {
            string[] arrayStr = arrayLine[i].Split('\t');
            StaticData_RolePassiveItem item = new StaticData_RolePassiveItem();
            item.passiveId = Fun.GetInt(arrayStr[0]);
            item._passiveName = arrayStr[1];
            item._passiveDes = arrayStr[2];

            // Column 3 holds one brace group per passive level. Each group is the raw list of
            // format arguments for that level, which is split again only when a description is
            // built.
            if (!string.IsNullOrEmpty(arrayStr[3]))
            {
                string[] passiveDesParamListPre = DataUtils.SplitStringToStringListBrace(arrayStr[3]);
                item._passiveDesParamList = new string[passiveDesParamListPre.Length];
                for (int iPassiveDesParam = 0; iPassiveDesParam < passiveDesParamListPre.Length; ++iPassiveDesParam)
                {
                    item._passiveDesParamList[iPassiveDesParam] = passiveDesParamListPre[iPassiveDesParam];
                }
            }
            else
            {
                item._passiveDesParamList = new string[0];
            }

            item._passiveLockDes = arrayStr[4];
            item.passiveDesigner = arrayStr[5];
            string[] visible = DataUtils.SplitStringToStringList(arrayStr[6]);
            item.isItemPassive_Normal = Fun.GetBool(visible[0]);
            item.isItemPassive_Hard = Fun.GetBool(visible[1]);
            item.passiveResId = Fun.GetInt(arrayStr[7]);
            item.passiveItemPieceId = Fun.GetInt(arrayStr[8]);
            // The integer is cast straight to the enum with no range check, so an unlisted number
            // is kept as an undefined enum value.
            item.passiveType = (EnumDefine.ENUM_RolePassiveType)Fun.GetInt(arrayStr[9]);
            item.passiveMaxStack = Fun.GetInt(arrayStr[10]);

            // Column 11 lists trigger types by enum member name, not by number. Enum.Parse is
            // case-sensitive and throws ArgumentException on an unknown name, while an empty entry
            // becomes E_None.
            string[] triggerTypePre = DataUtils.SplitStringToStringList(arrayStr[11]);
            item.triggerType = new EnumDefine.ENUM_RolePassiveTriggerType[triggerTypePre.Length];
            for (int iTriggerTime = 0; iTriggerTime < triggerTypePre.Length; ++iTriggerTime)
            {
                if (!string.IsNullOrEmpty(triggerTypePre[iTriggerTime]))
                {
                    item.triggerType[iTriggerTime] = (EnumDefine.ENUM_RolePassiveTriggerType)System.Enum.Parse(typeof(EnumDefine.ENUM_RolePassiveTriggerType), 
                                                                                                               triggerTypePre[iTriggerTime]);
                }
                else
                {
                    item.triggerType[iTriggerTime] = EnumDefine.ENUM_RolePassiveTriggerType.E_None;
                }
            }

            item.triggerParam = arrayStr[12];
            item.effect = arrayStr[13];

            // A maxStar of zero or less makes the description properties skip level parameters
            // entirely.
            item.maxStar = Fun.GetInt(arrayStr[14]);
            // Always six entries, and an empty cell inherits the entry before it. For example,
            // columns 15 to 20 as "5", "", "8", "", "", "" give 5, 5, 8, 8, 8, 8. Column 15 has no
            // fallback and is taken as it is.
            item.paramList = new string[6];
            item.paramList[0] = arrayStr[15];
            item.paramList[1] = string.IsNullOrEmpty(arrayStr[16]) ? item.paramList[0] : arrayStr[16];
            item.paramList[2] = string.IsNullOrEmpty(arrayStr[17]) ? item.paramList[1] : arrayStr[17];
            item.paramList[3] = string.IsNullOrEmpty(arrayStr[18]) ? item.paramList[2] : arrayStr[18];
            item.paramList[4] = string.IsNullOrEmpty(arrayStr[19]) ? item.paramList[3] : arrayStr[19];
            item.paramList[5] = string.IsNullOrEmpty(arrayStr[20]) ? item.paramList[4] : arrayStr[20];

            // Column 21 lists material ids, column 22 has one brace group per level with counts
            // aligned to those ids, and column 23 lists one price per level.
            item.upgradeMaterialList = new string[Config.PASSIVE_UPGRADELEVEL_CAP];
            item.upgradePriceList = new int[Config.PASSIVE_UPGRADELEVEL_CAP];
            string[] upgradeMatIdList = DataUtils.SplitStringToStringList(arrayStr[21]);
            string[] upgradeMatNumList = DataUtils.SplitStringToStringListBrace(arrayStr[22]);
            string[] upgradePriceList = DataUtils.SplitStringToStringList(arrayStr[23]);
            // Seeded from the first brace group so that levels past the listed groups repeat the
            // last listed one. For example, with three groups and a cap of five, levels 3 and 4
            // reuse group 2.
            string lastMatCostList = upgradeMatNumList[0];
            int lastCost = 0;
            for (int iLevel = 0; iLevel < Config.PASSIVE_UPGRADELEVEL_CAP; ++iLevel)
            {
                string resultMatCost = string.Empty;
                string eachMatCost = iLevel < upgradeMatNumList.Length ? upgradeMatNumList[iLevel] : lastMatCostList;
                lastMatCostList = eachMatCost;
                string[] matNumList = DataUtils.SplitStringToStringList(eachMatCost);
                for (int iMatId = 0; iMatId < upgradeMatIdList.Length; ++iMatId)
                {
                    // Every count group must have at least as many entries as there are material
                    // ids. Counts of zero or less are left out, so ids 101 and 102 with counts 2
                    // and 0 give "[101:2]", and all-zero counts give an empty string.
                    int needNum = Fun.GetInt(matNumList[iMatId]);
                    if (needNum > 0)
                    {
                        resultMatCost += "[" + upgradeMatIdList[iMatId] + ":" + needNum + "]";
                    }
                }
                item.upgradeMaterialList[iLevel] = resultMatCost;
                // A level beyond the listed prices copies the previous level's price. lastCost
                // starts at 0, so a missing first price becomes 0.
                item.upgradePriceList[iLevel] = iLevel < upgradePriceList.Length ? Fun.GetInt(upgradePriceList[iLevel]) : lastCost;
                lastCost = item.upgradePriceList[iLevel];
            }

            tmpList.Add(item);
        }
        passiveList = tmpList.ToArray();
    }

    /// <summary>
    /// Linear scan that returns the first row with a matching passiveId, or null when none matches.
    /// </summary>
    public StaticData_RolePassiveItem GetPassiveById(int id)
    {
        for (int i = 0; i < passiveList.Length; ++i)
        {
            if (passiveList[i].passiveId == id)
            {
                return passiveList[i];
            }
        }
        return null;
    }
}

/// <summary>
/// One parsed row of RolePassiveLib.bytes. Its underscore fields are language keys, and the public
/// properties turn them into display text.
/// </summary>
public class StaticData_RolePassiveItem 
{
    public int passiveId;
    public string _passiveName;
    public string _passiveDes;
    /// <summary>
    /// One raw parameter string per passive level, indexed by level; empty when column 3 was empty.
    /// </summary>
    public string[] _passiveDesParamList;
    public string _passiveLockDes;
    public string passiveDesigner;
    public bool isItemPassive_Normal;
    public bool isItemPassive_Hard;
    public int passiveResId;
    public int passiveItemPieceId;
    public EnumDefine.ENUM_RolePassiveType passiveType;
    public int passiveMaxStack;
    /// <summary>
    /// One entry per item in column 11; empty entries hold E_None.
    /// </summary>
    public EnumDefine.ENUM_RolePassiveTriggerType[] triggerType;
    public string triggerParam;
    public string effect;
    public int maxStar;
    /// <summary>
    /// Always six entries after loading, with blanks filled forward from the previous entry.
    /// </summary>
    public string[] paramList;
    /// <summary>
    /// Per-level material cost strings in the form [id:count][id:count]; an empty string means that
    /// level needs no materials.
    /// </summary>
    public string[] upgradeMaterialList;
    /// <summary>
    /// Per-level prices, the same length as upgradeMaterialList; missing levels repeat the previous
    /// price.
    /// </summary>
    public int[] upgradePriceList;

    public string passiveName
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_passiveName);
        }
    }

    /// <summary>
    /// Looks up the player's current level for this passive and clamps it to the last parameter
    /// group. It then splits that group and passes one to three arguments to string.Format on the
    /// localized text. For example, with three groups and level 5, group index 2 is used. Any other
    /// argument count returns the unformatted text, and so does a zero or negative maxStar.
    /// </summary>
    public string passiveDes
    {
        get
        {
            if (maxStar <= 0)
            {
                return StaticDataManager.languageLib.GetLanaguage(_passiveDes);
            }
            else
            {
                int passiveLevel = RuntimeDataManager.passiveData.GetPassiveLevel(passiveId); // 得到被动等级
                // When the group list is empty this clamp yields -1, which is why the Length check
                // below guards the array access.
                if (passiveLevel >= _passiveDesParamList.Length) passiveLevel = _passiveDesParamList.Length - 1;
                if (_passiveDesParamList.Length > 0)
                {
                    string tmpParam = _passiveDesParamList[passiveLevel];
                    string[] tmpArray = DataUtils.SplitStringToStringList(tmpParam);
                    // Only one, two or three arguments are passed; string.Format throws
                    // FormatException if the localized text has a placeholder index beyond the
                    // arguments given.
                    if (tmpArray.Length == 1)
                    {
                        return string.Format(StaticDataManager.languageLib.GetLanaguage(_passiveDes), tmpArray[0]);
                    }
                    else if (tmpArray.Length == 2)
                    {
                        return string.Format(StaticDataManager.languageLib.GetLanaguage(_passiveDes), tmpArray[0], tmpArray[1]);
                    }
                    else if (tmpArray.Length == 3)
                    {
                        return string.Format(StaticDataManager.languageLib.GetLanaguage(_passiveDes), tmpArray[0], tmpArray[1], tmpArray[2]);
                    }
                    else // 变参数数为0
                    {
                        return StaticDataManager.languageLib.GetLanaguage(_passiveDes);
                    }
                }
                else
                {
                    return StaticDataManager.languageLib.GetLanaguage(_passiveDes);
                }
            }
        }
    }

    public string passiveLockDes
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_passiveLockDes);
        }
    }

    /// <summary>
    /// Formats the description with tarLv's parameter group, which must be a valid index into
    /// _passiveDesParamList. Each argument is wrapped in Unity rich-text colour tags that compare
    /// tarLv with the current level: green when higher, red when lower, and no tags when equal. For
    /// example, at current level 1, tarLv 2 shows green values.
    /// </summary>
    public string GetPassiveDesByLevel(int tarLv)
    {
        if (maxStar <= 0)
        {
            return StaticDataManager.languageLib.GetLanaguage(_passiveDes);
        }
        else
        {
            int passiveLevel = RuntimeDataManager.passiveData.GetPassiveLevel(passiveId); // 得到被动等级
            // The clamped current level is used only for the colour comparison; tarLv itself is
            // not clamped.
            if (passiveLevel >= _passiveDesParamList.Length) passiveLevel = _passiveDesParamList.Length - 1;
            string tmpParam = _passiveDesParamList[tarLv];
            string[] tmpArray = DataUtils.SplitStringToStringList(tmpParam);
            string colorPre = tarLv > passiveLevel ? "<color=#008000ff>" : tarLv < passiveLevel ? "<color=#ff0000ff>" 
                            : string.Empty;
            string colorEnd = tarLv == passiveLevel ? string.Empty : "</color>";
            if (tmpArray.Length == 1)
            {
                return string.Format(StaticDataManager.languageLib.GetLanaguage(_passiveDes), colorPre + tmpArray[0] + colorEnd);
            }
            else if (tmpArray.Length == 2)
            {
                return string.Format(StaticDataManager.languageLib.GetLanaguage(_passiveDes), colorPre + tmpArray[0] + colorEnd, colorPre + tmpArray[1] + colorEnd);
            }
            else if (tmpArray.Length == 3)
            {
                return string.Format(StaticDataManager.languageLib.GetLanaguage(_passiveDes), colorPre + tmpArray[0] + colorEnd, colorPre + tmpArray[1] + colorEnd, colorPre + tmpArray[2] + colorEnd);
            }
            else // 变参数数为0
            {
                return StaticDataManager.languageLib.GetLanaguage(_passiveDes);
            }
        }
    }
}
