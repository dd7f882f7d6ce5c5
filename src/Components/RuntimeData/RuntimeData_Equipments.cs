/*
 * Keeps the player's equipment progress in memory and mirrors it to a JSON file under
 * Config.RuntimeData_PersistentPath. InitRuntimeData_Equipments reads the file and passes its text
 * to ResetDataByText. ResetDataByText rebuilds the three dictionaries from the static equipment
 * list and the equip type enum, and fills gaps with defaults. Equip_LevelUp, UnlockEquip and
 * UnlockEquipType each change one dictionary entry and then call SaveData, which serializes the
 * whole state through GetSaveDataText and writes it with SaveDataByString. Only after saving do
 * they notify listeners, achievements or daily missions. RuntimeData_Equipments_SaveData is the
 * flat, JsonUtility-friendly form of that state.
 */
using UnityEngine;
using System.Collections.Generic;

public class RuntimeData_Equipments {
    /// <summary>
    /// Raised after a level-up has been saved, with the equipment id and its new level. It is null
    /// when nobody has subscribed, which Equip_LevelUp checks before invoking it.
    /// </summary>
    public Delegate_RuntimeDataEquipments_OnLevelUp Event_OnLevelUp;
    public delegate void Delegate_RuntimeDataEquipments_OnLevelUp(int id, int level);

    /// <summary>
    /// Raised by UnlockEquip after the unlock is saved; type unlocks do not raise it.
    /// </summary>
    public Delegate_RuntimeDataEquipments_OnUnlock Event_OnUnlock;
    public delegate void Delegate_RuntimeDataEquipments_OnUnlock(int id);

    /// <summary>
    /// Maps each equipment type to a flag where true means locked. After ResetDataByText it holds
    /// one entry for every value of ENUM_EquipType.
    /// </summary>
    public Dictionary<EnumDefine.ENUM_EquipType, bool> equipTypeLockDic = new Dictionary<EnumDefine.ENUM_EquipType, bool>();
    /// <summary>
    /// Maps equipment id to upgrade level, where 0 means never upgraded. Keys come only from
    /// StaticDataManager.equipmentLib, so ids absent from the static list never appear.
    /// </summary>
    public Dictionary<int,int> equipLevelDic = new Dictionary<int, int>();
    /// <summary>
    /// Maps equipment id to its locked flag, keyed by the same ids as equipLevelDic.
    /// </summary>
    public Dictionary<int, bool> equipLockDic = new Dictionary<int, bool>();

    /// <summary>
    /// With no file the text stays empty. Whatever JsonUtility parses from it, every id missing
    /// from the parsed lists gets the default level 0 and the locked state.
    /// </summary>
    public void InitRuntimeData_Equipments() {
        string saveDataText = string.Empty;
        if (System.IO.File.Exists(Config.RuntimeData_PersistentPath + "equipmentData.bytes")) {
            byte[] saveData = System.IO.File.ReadAllBytes(Config.RuntimeData_PersistentPath + "equipmentData.bytes");
            saveDataText = DataUtils.GetString(saveData);
        }
        ResetDataByText(saveDataText);
    }

    /// <summary>
    /// Rebuilds all state from save text. The dictionaries are cleared first, so repeated calls
    /// replace rather than merge. Entries come from static data, not from the save, so saved ids
    /// that are no longer in the static lists are dropped and new static ids get defaults.
    /// </summary>
    public void ResetDataByText(string saveDataText) {
        RuntimeData_Equipments_SaveData saveData = JsonUtility.FromJson(saveDataText, typeof(RuntimeData_Equipments_SaveData)) as RuntimeData_Equipments_SaveData;

        equipLevelDic.Clear();
        equipLockDic.Clear();
        equipTypeLockDic.Clear();

        // Each type defaults to locked unless a saved pair whose x equals the enum's integer value
        // says otherwise. Because of the break, the first matching pair wins.
        foreach (EnumDefine.ENUM_EquipType type in System.Enum.GetValues(typeof(EnumDefine.ENUM_EquipType))) {
            // 获取装备类型的解锁状态
            bool isLocked = true;
            if (saveData != null) {
                for (int i = 0; i < saveData.equipTypeLockList.Count; i++) {
                    if (saveData.equipTypeLockList[i].x == (int)type) {
                        // Type flags are decoded with Fun.GetBool, while equipment flags below
                        // compare y against exactly 1.
                        isLocked = Fun.GetBool(saveData.equipTypeLockList[i].y);
                        break;
                    }
                }
            }
            // This runs after the save is read, so types listed in Config.EQUIPMENTTYPE_INITUNLOCK
            // end up unlocked even if the save marks them locked.
            for (int i = 0; i < Config.EQUIPMENTTYPE_INITUNLOCK.Length; i++) {
                if (type == Config.EQUIPMENTTYPE_INITUNLOCK[i]) {
                    isLocked = false;
                    break;
                }
            }
            equipTypeLockDic.Add(type, isLocked);
        }

        // Dictionary.Add throws ArgumentException on a repeated key, so equipment ids in the
        // static list must be unique for the rebuild to complete.
        for (int i = 0; i < StaticDataManager.equipmentLib.equipList.Length; i++) {
            int equipId = StaticDataManager.equipmentLib.equipList[i].equipId;

            // 获取装备等级
            int equipLevel = 0;

            // 获取装备解锁状态
            bool isLocked = true;

            // 加载本地存储
            if (saveData != null) {
                for (int j = 0; j < saveData.equipLevelList.Count; j++) {
                    if (equipId == saveData.equipLevelList[j].x) {
                        equipLevel = saveData.equipLevelList[j].y;
                        // Saved levels are clamped on load. For example, with a cap of 3, a saved
                        // level of 5 loads as 3.
                        if (equipLevel > Config.EQUIPMENT_UPGRADELEVEL_CAP) {
                            equipLevel = Config.EQUIPMENT_UPGRADELEVEL_CAP;
                        }
                        break;
                    }
                }
                for (int j = 0; j < saveData.equipLockList.Count; j++) {
                    if (equipId == saveData.equipLockList[j].x) {
                        Vec2 lockData = saveData.equipLockList[j];
                        // Only a saved y of exactly 1 restores the locked state; any other value,
                        // including 0, leaves the item unlocked.
                        isLocked = lockData.y.Equals(1);
                        break;
                    }
                }
            }
            // Same override as for types: ids in Config.EQUIPMENT_INITUNLOCK are unlocked after
            // loading, whatever the save says.
            for (int j = 0; j < Config.EQUIPMENT_INITUNLOCK.Length; j++) {
                if (Config.EQUIPMENT_INITUNLOCK[j] == equipId) {
                    isLocked = false;
                    break;
                }
            }


            equipLevelDic.Add(equipId, equipLevel);
            equipLockDic.Add(equipId, isLocked);
        }
        // Writes the file back when there was no usable save or it lacks the version or device
        // stamp. A fresh or unstamped file is thus replaced by one carrying the current stamp and
        // the rebuilt state.
        if (saveData == null || string.IsNullOrEmpty(saveData.apkVersion) || string.IsNullOrEmpty(saveData.deviceUniCode)) {
            SaveData();
        }
    }

    /// <summary>
    /// Unknown ids read as level 0, the same as the default for a never-upgraded item.
    /// </summary>
    public int GetEquipLevel(int equipId) {
        if (equipLevelDic.ContainsKey(equipId))
            return equipLevelDic[equipId];
        return 0;
    }

    /// <summary>
    /// Ids that were not loaded from static data are ignored. The new level is saved before
    /// Event_OnLevelUp fires and achievements are rechecked, so handlers see the updated
    /// dictionary. Clamping to Config.EQUIPMENT_UPGRADELEVEL_CAP happens only when the save is
    /// loaded again.
    /// </summary>
    public void Equip_LevelUp(int equipId) {
        if (equipLevelDic.ContainsKey(equipId)) {
            equipLevelDic[equipId] += 1;

            SaveData();
            if (Event_OnLevelUp != null) {
                Event_OnLevelUp(equipId, equipLevelDic[equipId]);
            }
            ReCheckAchievement();

            // Every unfinished daily mission of type E_UpgradeEquip advances by one per level-up;
            // null slots and finished missions are skipped.
            for (int i = 0; i < RuntimeDataManager.dailyMissionData.dailyMissionList.Length; i++) {
                if (RuntimeDataManager.dailyMissionData.dailyMissionList[i] != null && RuntimeDataManager.dailyMissionData.dailyMissionList[i].isFinished == false) {
                    StaticData_DailyMissionItem data = RuntimeDataManager.dailyMissionData.dailyMissionList[i].GetDailyMissionData();
                    if (data.dailyMissionType == EnumDefine.ENUM_DailyMissionType.E_UpgradeEquip) {
                        RuntimeDataManager.dailyMissionData.dailyMissionList[i].AddCount(1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts equipment at exactly 1, 2 and 3 stars, so levels of 0 or above 3 are not counted. It
    /// then finishes each E_UpgradeWeapon achievement whose threshold is met.
    /// </summary>
    public void ReCheckAchievement() {
        int oneStarEquipmentNum = 0;
        int twoStarEquipmentNum = 0;
        int threeStarEquipmentNum = 0;
        foreach (KeyValuePair<int, int> kv in equipLevelDic) {
            if (kv.Value == 1) {
                oneStarEquipmentNum++;
            }
            if (kv.Value == 2) {
                twoStarEquipmentNum++;
            }
            if (kv.Value == 3) {
                threeStarEquipmentNum++;
            }
        }

        for (int i = 0; i < StaticDataManager.achievementLib.achievementList.Length; i++) {
            if (StaticDataManager.achievementLib.achievementList[i].achievementType == EnumDefine.ENUM_AchievementType.E_UpgradeWeapon) {
                // param1 must split into at least two parts, the minimum star level and then the
                // required count; otherwise strs[1] throws.
                string[] strs = DataUtils.SplitStringToStringList(StaticDataManager.achievementLib.achievementList[i].param1);
                int minStarNum = Fun.GetInt(strs[0]);
                int minCount = Fun.GetInt(strs[1]);

                // An item counts toward the threshold when its level is at least minStarNum.
                // Example: levels {1,2,3,3} give one=1, two=1, three=2; with minStarNum 2 and
                // minCount 3, three+two = 3 >= 3, so the achievement unlocks. A minStarNum of 0 or
                // below matches none of the branches.
                if ((minStarNum >= 3 && threeStarEquipmentNum >= minCount) ||
                    (minStarNum == 2 && threeStarEquipmentNum + twoStarEquipmentNum >= minCount) ||
                    (minStarNum == 1 && threeStarEquipmentNum + twoStarEquipmentNum + oneStarEquipmentNum >= minCount)) {
                    // Already finished achievements are skipped, so UnlockAchievement runs once
                    // per achievement.
                    if (!RuntimeDataManager.achievementData.GetAchievementFinished(StaticDataManager.achievementLib.achievementList[i].achievementId)) {
                        // 此成就未点亮，点亮此成就
                        RuntimeDataManager.achievementData.UnlockAchievement(StaticDataManager.achievementLib.achievementList[i].achievementId, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unknown ids report as locked.
    /// </summary>
    public bool GetEquipLocked(int equipId) {
        if (equipLockDic.ContainsKey(equipId))
            return equipLockDic[equipId];
        return true;
    }

    public bool GetEquipTypeLocked(EnumDefine.ENUM_EquipType type) {
        if (equipTypeLockDic.ContainsKey(type))
            return equipTypeLockDic[type];
        return true;
    }

    /// <summary>
    /// The log line is written even for unknown ids, which are otherwise ignored. The flag is saved
    /// before the user-data update and the unlock event run.
    /// </summary>
    public void UnlockEquip(int equipId) {
        Debug.Log("[RuntimeData] Unlock equipment Id : " + equipId);
        if (equipLockDic.ContainsKey(equipId)) {
            equipLockDic[equipId] = false;

            SaveData();
            RuntimeDataManager.UpdateUserData(false, false, true, false, false, false, false, false);

            if (Event_OnUnlock != null) {
                Event_OnUnlock(equipId);
            }
        }
    }

    public void UnlockEquipType(EnumDefine.ENUM_EquipType type) {
        Debug.Log("[RuntimeData] Unlock equipment type : " + type.ToString());
        if (equipTypeLockDic.ContainsKey(type)) {
            equipTypeLockDic[type] = false;

            SaveData();
            RuntimeDataManager.UpdateUserData(false, false, true, false, false, false, false, false);

            // E_UnlockWeaponType achievements store an equip type's integer value in param1. Only
            // the ones matching the type just unlocked, and not yet finished, are completed.
            for (int i = 0; i < StaticDataManager.achievementLib.achievementList.Length; i++) {
                if (StaticDataManager.achievementLib.achievementList[i].achievementType == EnumDefine.ENUM_AchievementType.E_UnlockWeaponType && !RuntimeDataManager.achievementData.GetAchievementFinished(StaticDataManager.achievementLib.achievementList[i].achievementId)) {
                    EnumDefine.ENUM_EquipType param1 = (EnumDefine.ENUM_EquipType)Fun.GetInt(StaticDataManager.achievementLib.achievementList[i].param1);
                    if (param1 == type) {
                        RuntimeDataManager.achievementData.UnlockAchievement(StaticDataManager.achievementLib.achievementList[i].achievementId, true);
                    }
                }
            }
        }
    }

    public void SaveData() {
        // 生成存储文本
        string saveDataText = GetSaveDataText();
        // 存储存档
        SaveDataByString(saveDataText);
    }

    /// <summary>
    /// Stamps the current device id and Config.curAPKVer into the save; ResetDataByText checks both
    /// to decide whether a resave is needed.
    /// </summary>
    public string GetSaveDataText() {
        RuntimeData_Equipments_SaveData saveData = new RuntimeData_Equipments_SaveData();
        saveData.deviceUniCode = SystemInfo.deviceUniqueIdentifier;
        saveData.apkVersion = Config.curAPKVer;

        foreach (KeyValuePair<EnumDefine.ENUM_EquipType, bool> kv in equipTypeLockDic) {
            // 装备类型的解锁状态
            int key = (int)kv.Key;
            // x holds the enum's integer value and y holds 1 for locked, 0 for unlocked.
            int value = kv.Value ? 1 : 0;
            saveData.equipTypeLockList.Add(new Vec2(key, value));
        }
        // Levels of 0 are omitted, since 0 is already the load default for ids missing from the
        // list.
        foreach (KeyValuePair<int, int> kv in equipLevelDic) {
            // 装备等级
            if (kv.Value > 0) {
                saveData.equipLevelList.Add(new Vec2(kv.Key, kv.Value));
            }
        }
        // Lock flags are written for every id, locked as 1 and unlocked as 0, so the y == 1 test
        // on load restores both states.
        foreach (KeyValuePair<int, bool> kv in equipLockDic) {
            // 装备解锁状态
            saveData.equipLockList.Add(new Vec2(kv.Key, kv.Value ? 1 : 0));
        }

        string saveDataText = JsonUtility.ToJson(saveData);
        return saveDataText;
    }

    public void SaveDataByString(string saveDataText) {
        // Creates the persistence folder on first save so the write has a directory to go into.
        if (!System.IO.Directory.Exists(Config.RuntimeData_PersistentPath)) {
            System.IO.Directory.CreateDirectory(Config.RuntimeData_PersistentPath);
        }


        DataUtils.SaveStringToPath(saveDataText, Config.RuntimeData_PersistentPath + "equipmentData.bytes");
    }
}

/// <summary>
/// Serializable so JsonUtility writes its public fields. Each Vec2 pairs an id or enum value in x
/// with a level or a 1/0 flag in y.
/// </summary>
[System.Serializable]
public class RuntimeData_Equipments_SaveData {
    public string apkVersion = string.Empty;
    public string deviceUniCode = string.Empty;
    public List<Vec2> equipTypeLockList = new List<Vec2>();
    public List<Vec2> equipLevelList = new List<Vec2>();
    public List<Vec2> equipLockList = new List<Vec2>();
}
