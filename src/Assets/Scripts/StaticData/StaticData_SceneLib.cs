/*
 * Loads the scene table from SceneLib.bytes and builds a random level sequence from it.
 * InitGameData parses two header lines, then one scene per line, including a per-difficulty
 * availability list. GetRandomSceneList keeps only scenes of the requested theme that are enabled
 * for the current difficulty in RuntimeDataManager.worldData, and sorts them into shop, common,
 * treasure and boss pools. It then draws from those pools by weight and appends the chosen ids to
 * the lists the caller passes in.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class StaticData_SceneLib : GameData
{
    public StaticData_SceneItem[] sceneList;

    public StaticData_SceneLib()
    {
        dataName = "StaticData_SceneLib";
    }

    public override void InitGameData()
    {
        base.InitGameData();
        List<StaticData_SceneItem> tmpList = new List<StaticData_SceneItem>();
        
        byte[] bytes = File.ReadAllBytes(Config.PersistentPath + "/StaticDataTXT/" + "SceneLib.bytes");
        string txt = DataUtils.GetString(bytes);
        string[] arrayLine = txt.Split('\n');

        for (int i = 2; i < arrayLine.Length; ++i)
        {
            string[] arrayStr = arrayLine[i].Split('\t');
            StaticData_SceneItem item = new StaticData_SceneItem();
            item.sceneId = Fun.GetInt(arrayStr[0]);
            item.scenePath = arrayStr[1];
            item.sceneFuncType = (EnumDefine.ENUM_SceneFuncType)Fun.GetInt(arrayStr[2]);
            item.sceneThemeType = (EnumDefine.ENUM_SceneThemeType)Fun.GetInt(arrayStr[3]);
            item.sceneWeight = Fun.GetInt(arrayStr[4]);
            item.exitCount = Fun.GetInt(arrayStr[5]);
            // Column 6 has one flag per difficulty, indexed by the integer value of
            // ENUM_Difficuty; it must be long enough for any difficulty that GetRandomSceneList
            // may use.
            string[] difList = DataUtils.SplitStringToStringList(arrayStr[6]);
            item.difList = new List<bool>();
            for (int iDif = 0; iDif < difList.Length; ++iDif)
            {
                item.difList.Add(Fun.GetBool(difList[iDif]));
            }
            tmpList.Add(item);
        }
        sceneList = tmpList.ToArray();
    }

    /// <summary>
    /// Linear scan that returns the first scene with the id, or null when there is none.
    /// </summary>
    public StaticData_SceneItem GetSceneDataById(int id)
    {
        for (int i = 0; i < sceneList.Length; ++i)
        {
            if (sceneList[i].sceneId == id)
            {
                return sceneList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Appends to levelList and treasureList without clearing them, so both must be non-null. Level
    /// order is an optional shop, then three or four common scenes, then one boss, then a fixed
    /// final scene when the theme is E_Final. Treasure picks are made alongside the common ones and
    /// go into treasureList.
    /// </summary>
    public void GetRandomSceneList(ref List<int> levelList, ref List<int> treasureList, EnumDefine.ENUM_SceneThemeType theme, bool isShop)
    {
        List<StaticData_SceneItem> shopList = new List<StaticData_SceneItem>();
        List<StaticData_SceneItem> commonList = new List<StaticData_SceneItem>();
        List<StaticData_SceneItem> treasureTmpList = new List<StaticData_SceneItem>();
        List<StaticData_SceneItem> bossList = new List<StaticData_SceneItem>();
        int shopWeight = 0;
        int commonWeight = 0;
        int treasureWeight = 0;
        int bossWeight = 0;
        EnumDefine.ENUM_Difficuty difficulty = RuntimeDataManager.worldData.curDifficuty;
        int difIndex = (int)difficulty;
        // Only scenes whose theme matches and whose difList entry for the current difficulty is
        // true enter any pool; function types outside the four cases are ignored.
        for (int i = 0; i < sceneList.Length; ++i)
        {
            // 由主题剔除一批level
            if (sceneList[i].sceneThemeType == theme && sceneList[i].difList[difIndex])
            {
                switch (sceneList[i].sceneFuncType)
                {
                    case EnumDefine.ENUM_SceneFuncType.E_Common:
                        commonList.Add(sceneList[i]);
                        commonWeight += sceneList[i].sceneWeight;
                        break;
                    case EnumDefine.ENUM_SceneFuncType.E_Treasure:
                        treasureTmpList.Add(sceneList[i]);
                        treasureWeight += sceneList[i].sceneWeight;
                        break;
                    case EnumDefine.ENUM_SceneFuncType.E_Boss:
                        bossList.Add(sceneList[i]);
                        bossWeight += sceneList[i].sceneWeight;
                        break;
                    case EnumDefine.ENUM_SceneFuncType.E_Shop:
                        shopList.Add(sceneList[i]);
                        shopWeight += sceneList[i].sceneWeight;
                        break;
                }
            }
        }
        int rndResult = 0;
        if (isShop)
        {
            // Weighted pick: the roll is in [0, total) and each scene's weight is subtracted until
            // the roll falls below one. With weights 2, 5, 3 and a roll of 6, the roll passes the
            // first scene, drops to 4, and picks the second. An empty pool adds nothing.
            rndResult = Random.Range(0, shopWeight);
            for (int i = 0; i < shopList.Count; ++i)
            {
                if (rndResult < shopList[i].sceneWeight)
                {
                    levelList.Add(shopList[i].sceneId);
                    break;
                }
                else
                {
                    rndResult -= shopList[i].sceneWeight;
                }
            }
        }
        if (theme != EnumDefine.ENUM_SceneThemeType.E_Final)
        {
            // The integer form of Random.Range excludes its maximum, so this gives 3 or 4 rounds.
            int tmpListCount = Random.Range(3, 5);
            for (int i = 0; i < tmpListCount; ++i)
            {
                // Common picks are made without replacement: the chosen scene is removed and its
                // weight subtracted, so one call never repeats a common scene. Once the pool runs
                // out, later rounds add nothing.
                rndResult = Random.Range(0, commonWeight);
                for (int iCom = 0; iCom < commonList.Count; ++iCom)
                {
                    if (rndResult < commonList[iCom].sceneWeight)
                    {
                        levelList.Add(commonList[iCom].sceneId);
                        commonWeight -= commonList[iCom].sceneWeight;
                        commonList.RemoveAt(iCom);
                        break;
                    }
                    else
                    {
                        rndResult -= commonList[iCom].sceneWeight;
                    }
                }
                // Treasure also draws once per round without replacement, so treasureList can
                // receive fewer entries than there were rounds.
                rndResult = Random.Range(0, treasureWeight);
                for (int iTre = 0; iTre < treasureTmpList.Count; ++iTre)
                {
                    if (rndResult < treasureTmpList[iTre].sceneWeight)
                    {
                        treasureList.Add(treasureTmpList[iTre].sceneId);
                        treasureWeight -= treasureTmpList[iTre].sceneWeight;
                        treasureTmpList.RemoveAt(iTre);
                        break;
                    }
                    else
                    {
                        rndResult -= treasureTmpList[iTre].sceneWeight;
                    }
                }
            }
        }
        // The boss pick always runs, for the final theme too, and picks with replacement from the
        // full boss pool.
        rndResult = Random.Range(0, bossWeight);
        for (int i = 0; i < bossList.Count; ++i)
        {
            if (rndResult < bossList[i].sceneWeight)
            {
                levelList.Add(bossList[i].sceneId);
                break;
            }
            else
            {
                rndResult -= bossList[i].sceneWeight;
            }
        }
        // For E_Final, one hard-coded scene id per difficulty is appended after the boss; any
        // other difficulty appends nothing more.
        if (theme == EnumDefine.ENUM_SceneThemeType.E_Final)
        {
            // 终于
            switch (difficulty)
            {
                case EnumDefine.ENUM_Difficuty.E_Normal:
                    levelList.Add(998001);
                    break;
                case EnumDefine.ENUM_Difficuty.E_Hard:
                    levelList.Add(998002);
                    break;
                default:
                    break;
            }
        }
    }
}

public class StaticData_SceneItem
{
    public int sceneId;
    public string scenePath;
    public EnumDefine.ENUM_SceneFuncType sceneFuncType;
    public EnumDefine.ENUM_SceneThemeType sceneThemeType;
    /// <summary>
    /// Relative chance of being drawn within its pool; a weight of 0 means the weighted pick can
    /// never select the scene.
    /// </summary>
    public int sceneWeight;
    public int exitCount;
    /// <summary>
    /// One availability flag per difficulty, indexed by the integer value of ENUM_Difficuty.
    /// </summary>
    public List<bool> difList;
}
