/*
 * Loads the talent map layout from two files: TalentMap.bytes for nodes and TalentMapLine.bytes
 * for the connecting lines. Neither file has header lines, and each loop stops one line short of
 * the end of the split. Each node records a talent id, an integer grid position, a cost,
 * prerequisite ids and the ids of its lines. Those line ids can be resolved through GetMapLineById
 * to a start position and offset. Both lookup methods scan linearly and return null when no entry
 * matches.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class StaticData_TalentMap : GameData
{
    public StaticData_TalentMapItem[] talentMapList;
    public StaticData_TalentMapLine[] mapLineList;

    public StaticData_TalentMap()
    {
        dataName = "StaticData_TalentMapLib";
    }

    public override void InitGameData()
    {
        base.InitGameData();
        List<StaticData_TalentMapItem> tmpList = new List<StaticData_TalentMapItem>();
        
        byte[] bytes = File.ReadAllBytes(Config.PersistentPath + "/StaticDataTXT/" + "TalentMap.bytes");
        string txt = DataUtils.GetString(bytes);
        string[] arrayLine = txt.Split('\n');

        // Starts at 0, since these files have no header rows, and excludes the last element of the
        // split, such as the empty string left after a trailing newline.
        for (int i = 0; i < arrayLine.Length - 1; ++i)
        {
            string[] arrayStr = arrayLine[i].Split('\t');
            StaticData_TalentMapItem item = new StaticData_TalentMapItem();
            item.talentMapId = Fun.GetInt(arrayStr[0]);
            item.talentId = Fun.GetInt(arrayStr[1]);
            Vector2 tarPos = Fun.GetVector2(arrayStr[2]);
            // The position is parsed as a Vector2, then each component goes through Fun.GetInt, so
            // the node is stored on an integer grid as a Vec2.
            item.mapPos = new Vec2(Fun.GetInt(tarPos.x), Fun.GetInt(tarPos.y));
            item.costValue = Fun.GetInt(arrayStr[3]);
            // An empty condition cell gives an empty array, so talentConditionList is never null
            // after loading.
            if (!string.IsNullOrEmpty(arrayStr[4]))
            {
                string[] tmpNumArr = DataUtils.SplitStringToStringList(arrayStr[4]);
                item.talentConditionList = new int[tmpNumArr.Length];
                for (int iNum = 0; iNum < tmpNumArr.Length; ++iNum)
                {
                    item.talentConditionList[iNum] = Fun.GetInt(tmpNumArr[iNum]);
                }
            }
            else
            {
                item.talentConditionList = new int[0];
            }
            // Ids in this column are looked up in mapLineList through GetMapLineById; an empty
            // cell gives an empty array.
            if (!string.IsNullOrEmpty(arrayStr[5]))
            {
                string[] tmpLineArr = DataUtils.SplitStringToStringList(arrayStr[5]);
                item.lineIdList = new int[tmpLineArr.Length];
                for (int iLine = 0; iLine < tmpLineArr.Length; ++iLine)
                {
                    item.lineIdList[iLine] = Fun.GetInt(tmpLineArr[iLine]);
                }
            }
            else
            {
                item.lineIdList = new int[0];
            }
            tmpList.Add(item);
        }
        talentMapList = tmpList.ToArray();

        List<StaticData_TalentMapLine> tmpList2 = new List<StaticData_TalentMapLine>();
        // The line file is parsed the same way as the node file, with no header rows and the last
        // split element skipped, into a separate array.
        bytes = File.ReadAllBytes(Config.PersistentPath + "/StaticDataTXT/" + "TalentMapLine.bytes");
        txt = DataUtils.GetString(bytes);
        arrayLine = txt.Split('\n');

        for (int i = 0; i < arrayLine.Length - 1; ++i)
        {
            string[] arrayStr = arrayLine[i].Split('\t');
            StaticData_TalentMapLine item = new StaticData_TalentMapLine();
            item.lineId = Fun.GetInt(arrayStr[0]);
            item.lineStartPos = Fun.GetVector2(arrayStr[1]);
            item.lineOffset = Fun.GetVector2(arrayStr[2]);
            tmpList2.Add(item);
        }
        mapLineList = tmpList2.ToArray();
    }

    /// <summary>
    /// Finds a node by talentMapId, not by talentId; returns the first match or null.
    /// </summary>
    public StaticData_TalentMapItem GetTalentMapById(int id)
    {
        for (int i = 0; i < talentMapList.Length; ++i)
        {
            if (talentMapList[i].talentMapId == id)
            {
                return talentMapList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first line whose lineId matches, or null; mapLineList is filled only in the
    /// second half of InitGameData.
    /// </summary>
    public StaticData_TalentMapLine GetMapLineById(int id)
    {
        for (int i = 0; i < mapLineList.Length; ++i)
        {
            if (mapLineList[i].lineId == id)
            {
                return mapLineList[i];
            }
        }
        return null;
    }
}

public class StaticData_TalentMapItem
{
    public int talentMapId;
    public int talentId;
    public Vec2 mapPos;
    public int costValue;
    /// <summary>
    /// Prerequisite ids parsed from column 4; empty when the node has none.
    /// </summary>
    public int[] talentConditionList;
    public int[] lineIdList;
}

public class StaticData_TalentMapLine
{
    public int lineId;
    /// <summary>
    /// lineStartPos and lineOffset are read as Vector2 from columns 1 and 2 and kept as floats,
    /// unlike node positions.
    /// </summary>
    public Vector2 lineStartPos;
    public Vector2 lineOffset;
}
