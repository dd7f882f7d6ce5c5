/*
 * Tracks level and lock state for the passives flagged isItemPassive_Normal or isItemPassive_Hard,
 * and persists them as JSON in passiveData.bytes. InitRuntimeData_Equipments reads the file and
 * passes its text to ResetDataByText, which rebuilds both dictionaries from the static passive
 * list with defaults. Passive_LevelUp and UnlockPassive each change one entry and immediately save
 * the whole state through GetSaveDataText and SaveDataByText. A level-up then also drives
 * achievements and daily missions.
 */
using UnityEngine;
using System.Collections.Generic;

public class RuntimeData_Passive {
    /// <summary>
    /// Maps passive id to star level, where 0 means not upgraded; only item passives have keys.
    /// </summary>
    public Dictionary<int, int> passiveLevelDic = new Dictionary<int, int>();
    /// <summary>
    /// Maps passive id to its locked flag, with the same keys as passiveLevelDic.
    /// </summary>
    public Dictionary<int, bool> passiveLockDic = new Dictionary<int, bool>();

    public void InitRuntimeData_Equipments() {
        string saveDataText = string.Empty;
        if (System.IO.File.Exists(Config.RuntimeData_PersistentPath + "passiveData.bytes")) {
            byte[] saveData = System.IO.File.ReadAllBytes(Config.RuntimeData_PersistentPath + "passiveData.bytes");
            saveDataText = DataUtils.GetString(saveData);
        }
        ResetDataByText(saveDataText);
    }

    /// <summary>
    /// Clears both dictionaries first, then keys them only from static passives that pass the item
    /// flag check, so saved entries for any other id are dropped. Unlike the equipment loader,
    /// saved levels are taken as stored, without clamping.
    /// </summary>
    public void ResetDataByText(string saveDataText) {
        RuntimeData_Passive_SaveData saveData = JsonUtility.FromJson(saveDataText, typeof(RuntimeData_Passive_SaveData)) as RuntimeData_Passive_SaveData;

        passiveLevelDic.Clear();
        passiveLockDic.Clear();

        for (int i = 0; i < StaticDataManager.passiveLib.passiveList.Length; i++) {
            if (StaticDataManager.passiveLib.passiveList[i].isItemPassive_Normal || StaticDataManager.passiveLib.passiveList[i].isItemPassive_Hard) {
                int passiveId = StaticDataManager.passiveLib.passiveList[i].passiveId;

                // 获取被动等级
                int passiveLevel = 0;

                // 获取被动解锁状态
                bool isLocked = true;

                // 加载本地存储
                if (saveData != null) {
                    for (int j = 0; j < saveData.passiveLevelList.Count; j++) {
                        if (passiveId == saveData.passiveLevelList[j].x) {
                            passiveLevel = saveData.passiveLevelList[j].y;
                            break;
                        }
                    }
                    for (int j = 0; j < saveData.passiveLockList.Count; j++) {
                        if (passiveId == saveData.passiveLockList[j].x) {
                            Vec2 lockData = saveData.passiveLockList[j];
                            // Only a saved y of exactly 1 restores the locked state; any other
                            // value leaves the passive unlocked.
                            isLocked = lockData.y.Equals(1);
                            break;
                        }
                    }
                }

                // Runs after the save is read, so ids in Config.PASSIVE_INITUNLOCK are unlocked
                // regardless of what was saved.
                for (int j = 0; j < Config.PASSIVE_INITUNLOCK.Length; j++) {
                    if (Config.PASSIVE_INITUNLOCK[j] == passiveId) {
                        isLocked = false;
                        break;
                    }
                }

                // Add throws if two static item passives share a passiveId.
                passiveLevelDic.Add(passiveId, passiveLevel);
                passiveLockDic.Add(passiveId, isLocked);
            }
        }

        // Resaves when there was no usable save or it lacked its version or device stamp.
        if (saveData == null || string.IsNullOrEmpty(saveData.apkVersion) || string.IsNullOrEmpty(saveData.deviceUniCode)) {
            SaveData();
        }
    }

    public int GetPassiveLevel(int passiveId) {
        if (passiveLevelDic.ContainsKey(passiveId))
            return passiveLevelDic[passiveId];
        return 0;
    }

    /// <summary>
    /// The level rises by one but never above the passive's maxStar: at level 3 with maxStar 3,
    /// Mathf.Min(4, 3) keeps it at 3. Even when the level is capped, the save, the achievement
    /// recheck and the daily mission count still run.
    /// </summary>
    public void Passive_LevelUp(int passiveId) {
        if (passiveLevelDic.ContainsKey(passiveId)) {
            StaticData_RolePassiveItem passiveData = StaticDataManager.passiveLib.GetPassiveById(passiveId);

            passiveLevelDic[passiveId] = Mathf.Min(passiveLevelDic[passiveId] + 1, passiveData.maxStar);

            SaveData();

            ReCheckAchievement();

            // Each unfinished E_UpgradePassiveItem daily mission advances by one per call; null
            // slots are skipped.
            for (int i = 0; i < RuntimeDataManager.dailyMissionData.dailyMissionList.Length; i++) {
                if (RuntimeDataManager.dailyMissionData.dailyMissionList[i] != null && RuntimeDataManager.dailyMissionData.dailyMissionList[i].isFinished == false) {
                    StaticData_DailyMissionItem data = RuntimeDataManager.dailyMissionData.dailyMissionList[i].GetDailyMissionData();
                    if (data.dailyMissionType == EnumDefine.ENUM_DailyMissionType.E_UpgradePassiveItem) {
                        RuntimeDataManager.dailyMissionData.dailyMissionList[i].AddCount(1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the same scheme as the equipment version, against E_UpgradePassiveItem achievements. A
    /// passive counts when its level is exactly 1, 2 or 3 and at least minStarNum. Example: levels
    /// {3,3,1} with a star level of 3 and a count of 2 give three=2 &gt;= 2, so the achievement
    /// unlocks.
    /// </summary>
    public void ReCheckAchievement() {
        int oneStarPassiveNum = 0;
        int twoStarPassiveNum = 0;
        int threeStarPassiveNum = 0;
        foreach (KeyValuePair<int, int> kv in passiveLevelDic) {
            if (kv.Value == 1) {
                oneStarPassiveNum++;
            }
            if (kv.Value == 2) {
                twoStarPassiveNum++;
            }
            if (kv.Value == 3) {
                threeStarPassiveNum++;
            }
        }

        for (int i = 0; i < StaticDataManager.achievementLib.achievementList.Length; i++) {
            if (StaticDataManager.achievementLib.achievementList[i].achievementType == EnumDefine.ENUM_AchievementType.E_UpgradePassiveItem) {
                // param1 must split into at least two parts, the star level and then the count, or
                // strs[1] throws.
                string[] strs = DataUtils.SplitStringToStringList(StaticDataManager.achievementLib.achievementList[i].param1);
                int minStarNum = Fun.GetInt(strs[0]);
                int minCount = Fun.GetInt(strs[1]);

                if ((minStarNum >= 3 && threeStarPassiveNum >= minCount) ||
                    (minStarNum == 2 && threeStarPassiveNum + twoStarPassiveNum >= minCount) ||
                    (minStarNum == 1 && threeStarPassiveNum + twoStarPassiveNum + oneStarPassiveNum >= minCount)) {
                    if (!RuntimeDataManager.achievementData.GetAchievementFinished(StaticDataManager.achievementLib.achievementList[i].achievementId)) {
                        // 此成就未点亮，点亮此成就
                        RuntimeDataManager.achievementData.UnlockAchievement(StaticDataManager.achievementLib.achievementList[i].achievementId, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unknown ids, including passives that are not item passives, read as locked.
    /// </summary>
    public bool GetPassiveLocked(int passiveId) {
        if (passiveLockDic.ContainsKey(passiveId))
            return passiveLockDic[passiveId];
        return true;
    }

    /// <summary>
    /// Unknown ids are logged and otherwise ignored. Unlike equipment, this raises no event and
    /// does not recheck achievements.
    /// </summary>
    public void UnlockPassive(int passiveId) {
        Debug.Log("[RuntimeData] Unlock passive Id : " + passiveId);
        if (passiveLockDic.ContainsKey(passiveId)) {
            passiveLockDic[passiveId] = false;

            SaveData();
            RuntimeDataManager.UpdateUserData(false, false, false, false, false, true, false, false);
        }
    }



    public void SaveData() {
        // 生成存储文本
        string saveDataText = GetSaveDataText();
        // 存储存档
        SaveDataByText(saveDataText);
    }

    public string GetSaveDataText() {
        RuntimeData_Passive_SaveData saveData = new RuntimeData_Passive_SaveData();
        saveData.deviceUniCode = SystemInfo.deviceUniqueIdentifier;
        saveData.apkVersion = Config.curAPKVer;
        

        // Zero levels are skipped because they reload as 0; lock flags below are written for every
        // id.
        foreach (KeyValuePair<int, int> kv in passiveLevelDic) {
            // 被动等级
            if (kv.Value > 0) {
                saveData.passiveLevelList.Add(new Vec2(kv.Key, kv.Value));
            }
        }
        foreach (KeyValuePair<int, bool> kv in passiveLockDic) {
            // 被动解锁状态
            saveData.passiveLockList.Add(new Vec2(kv.Key, kv.Value ? 1 : 0));
        }

        string saveDataText = JsonUtility.ToJson(saveData);
        return saveDataText;
    }

    public void SaveDataByText(string saveDataText) {
        if (!System.IO.Directory.Exists(Config.RuntimeData_PersistentPath)) {
            System.IO.Directory.CreateDirectory(Config.RuntimeData_PersistentPath);
        }


        DataUtils.SaveStringToPath(saveDataText, Config.RuntimeData_PersistentPath + "passiveData.bytes");
    }
}

/// <summary>
/// JsonUtility form of the state: x holds the passive id, and y holds the level or a 1/0 locked
/// flag.
/// </summary>
[System.Serializable]
public class RuntimeData_Passive_SaveData {
    public string apkVersion = string.Empty;
    public string deviceUniCode = string.Empty;
    public List<Vec2> passiveLevelList = new List<Vec2>();
    public List<Vec2> passiveLockList = new List<Vec2>();
}
