/*
 * Keeps a level for each talent-map entry and persists it as JSON in talentData.bytes.
 * InitRuntimeData_Talent reads the file into ResetDataByText, which rebuilds talentDic from
 * StaticDataManager.talentMapLib with 0 for anything unsaved. Talent_LevelUp is the only mutator
 * here. It raises a level, saves through GetSaveDataText and SaveDataByText, notifies
 * Event_OnLevelUp, and then updates achievements and daily missions.
 */
using UnityEngine;
using System.Collections.Generic;

public class RuntimeData_Talent {
    /// <summary>
    /// Raised after the new level is saved, with the talent id and its new level; it is only
    /// invoked when non-null.
    /// </summary>
    public Delegate_RuntimeDataTalent_OnLevelUp Event_OnLevelUp;
    public delegate void Delegate_RuntimeDataTalent_OnLevelUp(int id, int level);

    /// <summary>
    /// Maps talent-map id to level, where 0 means not learned.
    /// </summary>
    public Dictionary<int, int> talentDic = new Dictionary<int, int>();

    public void InitRuntimeData_Talent() {
        string saveDataText = string.Empty;
        if (System.IO.File.Exists(Config.RuntimeData_PersistentPath + "talentData.bytes")) {
            byte[] saveBytes = System.IO.File.ReadAllBytes(Config.RuntimeData_PersistentPath + "talentData.bytes");
            saveDataText = DataUtils.GetString(saveBytes);
        }

        ResetDataByText(saveDataText);
    }

    /// <summary>
    /// Clears talentDic and rebuilds it from the static talent map list. Saved levels are used
    /// unchanged, saved ids not in the list are dropped, and Add throws on a repeated talentMapId.
    /// </summary>
    public void ResetDataByText(string saveDataText) {
        RuntimeData_Talent_SaveData saveData = JsonUtility.FromJson(saveDataText, typeof(RuntimeData_Talent_SaveData)) as RuntimeData_Talent_SaveData;

        talentDic.Clear();

        for (int i = 0; i < StaticDataManager.talentMapLib.talentMapList.Length; i++) {
            int talentMapId = StaticDataManager.talentMapLib.talentMapList[i].talentMapId;

            int talentLv = 0;

            if (saveData != null) {
                for (int j = 0; j < saveData.talentList.Count; j++) {
                    if (talentMapId == saveData.talentList[j].x) {
                        talentLv = saveData.talentList[j].y;
                        break;
                    }
                }
            }

            talentDic.Add(talentMapId, talentLv);
        }

        // Resaves when there is no usable save or the version or device stamp is missing.
        if (saveData == null || string.IsNullOrEmpty(saveData.apkVersion) || string.IsNullOrEmpty(saveData.deviceUniCode)) {
            SaveData();
        }
    }

    /// <summary>
    /// Ids not in the talent map read as 0.
    /// </summary>
    public int GetTalentLv(int talentId) {
        if (talentDic.ContainsKey(talentId))
            return talentDic[talentId];
        return 0;
    }

    /// <summary>
    /// Ids not loaded from static data are ignored. This method raises the level by one with no
    /// upper bound.
    /// </summary>
    public void Talent_LevelUp(int talentId) {
        if (talentDic.ContainsKey(talentId)) {
            talentDic[talentId] += 1;

            SaveData();

            if (Event_OnLevelUp != null) {
                Event_OnLevelUp(talentId, talentDic[talentId]);
            }

            // Sums every talent level for the E_TalentCount thresholds; for example, levels
            // {2,1,0} give 3, which meets a param1 of 3.
            int totalTalentLv = 0;
            foreach (KeyValuePair<int, int> kv in talentDic) {
                totalTalentLv += kv.Value;
            }

            for (int i = 0; i < StaticDataManager.achievementLib.achievementList.Length; i++) {
                if (StaticDataManager.achievementLib.achievementList[i].achievementType == EnumDefine.ENUM_AchievementType.E_TalentCount && !RuntimeDataManager.achievementData.GetAchievementFinished(StaticDataManager.achievementLib.achievementList[i].achievementId)) {
                    int param1 = Fun.GetInt(StaticDataManager.achievementLib.achievementList[i].param1);
                    if (totalTalentLv >= param1) {
                        RuntimeDataManager.achievementData.UnlockAchievement(StaticDataManager.achievementLib.achievementList[i].achievementId, true);
                    }
                }
                // E_UnlockTalentId achievements finish when the talent just raised matches param1,
                // whatever its new level.
                if (StaticDataManager.achievementLib.achievementList[i].achievementType == EnumDefine.ENUM_AchievementType.E_UnlockTalentId && !RuntimeDataManager.achievementData.GetAchievementFinished(StaticDataManager.achievementLib.achievementList[i].achievementId)) {
                    int param1 = Fun.GetInt(StaticDataManager.achievementLib.achievementList[i].param1);
                    if (talentId == param1) {
                        RuntimeDataManager.achievementData.UnlockAchievement(StaticDataManager.achievementLib.achievementList[i].achievementId, true);
                    }
                }
            }

            // Each unfinished E_UpgradeTalent daily mission advances by one per level-up; null
            // slots are skipped.
            for (int i = 0; i < RuntimeDataManager.dailyMissionData.dailyMissionList.Length; i++) {
                if (RuntimeDataManager.dailyMissionData.dailyMissionList[i] != null && RuntimeDataManager.dailyMissionData.dailyMissionList[i].isFinished == false) {
                    StaticData_DailyMissionItem data = RuntimeDataManager.dailyMissionData.dailyMissionList[i].GetDailyMissionData();
                    if (data.dailyMissionType == EnumDefine.ENUM_DailyMissionType.E_UpgradeTalent) {
                        RuntimeDataManager.dailyMissionData.dailyMissionList[i].AddCount(1);
                    }
                }
            }
        }
    }


    public void SaveData() {
        // 生成存储文本
        string saveDataText = GetSaveDataText();
        // 存储存档
        SaveDataByText(saveDataText);
    }

    public string GetSaveDataText() {
        RuntimeData_Talent_SaveData saveData = new RuntimeData_Talent_SaveData();
        saveData.deviceUniCode = SystemInfo.deviceUniqueIdentifier;
        saveData.apkVersion = Config.curAPKVer;


        // Only levels above 0 are written; missing ids reload as 0.
        foreach (KeyValuePair<int, int> kv in talentDic) {
            if (kv.Value > 0) {
                saveData.talentList.Add(new Vec2(kv.Key, kv.Value));
            }
        }

        string saveDataText = JsonUtility.ToJson(saveData);
        return saveDataText;
    }

    public void SaveDataByText(string saveDataText) {
        if (!System.IO.Directory.Exists(Config.RuntimeData_PersistentPath)) {
            System.IO.Directory.CreateDirectory(Config.RuntimeData_PersistentPath);
        }


        DataUtils.SaveStringToPath(saveDataText, Config.RuntimeData_PersistentPath + "talentData.bytes");
    }
}

/// <summary>
/// JsonUtility form of the state: each Vec2 holds a talent-map id in x and its level in y.
/// </summary>
[System.Serializable]
public class RuntimeData_Talent_SaveData {
    public string apkVersion = string.Empty;
    public string deviceUniCode = string.Empty;
    public List<Vec2> talentList = new List<Vec2>();
}
