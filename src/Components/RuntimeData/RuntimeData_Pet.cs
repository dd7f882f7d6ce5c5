/*
 * Stores which follow pets are unlocked and which one is following, saved as JSON in
 * petData.bytes. InitRuntimeData_Pet reads the file into ResetDataByText, which rebuilds
 * petLockDic from the static pet list and restores curFollowPetId. UnlockPet flips one flag, saves
 * through GetSaveDataText and SaveDataByText, and then rechecks E_UnlockPet achievements.
 */
using UnityEngine;
using System.Collections.Generic;

public class RuntimeData_Pet {
    /// <summary>
    /// Maps pet id to its locked flag. Pets missing from the save default to locked, and no
    /// initial-unlock list applies here.
    /// </summary>
    public Dictionary<int, bool> petLockDic = new Dictionary<int, bool>();
    /// <summary>
    /// Id of the pet currently following, or 0 when no save was loaded; it is restored as saved
    /// without being checked against petLockDic.
    /// </summary>
    public int curFollowPetId;

    public void InitRuntimeData_Pet() {
        string saveDataText = string.Empty;
        if (System.IO.File.Exists(Config.RuntimeData_PersistentPath + "petData.bytes")) {
            byte[] saveData = System.IO.File.ReadAllBytes(Config.RuntimeData_PersistentPath + "petData.bytes");
            saveDataText = DataUtils.GetString(saveData);
        }
        ResetDataByText(saveDataText);
    }

    public void ResetDataByText(string saveDataText) {
        RuntimeData_Pet_SaveData saveData = JsonUtility.FromJson(saveDataText, typeof(RuntimeData_Pet_SaveData)) as RuntimeData_Pet_SaveData;

        petLockDic.Clear();
        for (int i = 0; i < StaticDataManager.followpetLib.petList.Length; i++) {
            int petId = StaticDataManager.followpetLib.petList[i].petId;

            // 获取宠物解锁状态
            bool isLocked = true;

            // 加载本地存储
            if (saveData != null) {
                for (int j = 0; j < saveData.petLockList.Count; j++) {
                    if (petId == saveData.petLockList[j].x) {
                        // Decoded with Fun.GetBool rather than the y == 1 test used for equipment
                        // and passives.
                        isLocked = Fun.GetBool(saveData.petLockList[j].y);
                        break;
                    }
                }
            }

            petLockDic.Add(petId, isLocked);
        }


        curFollowPetId = 0;
        if (saveData != null) {
            curFollowPetId = saveData.curFollowPetId;
        }

        // Resaves when there is no usable save or the version or device stamp is missing.
        if (saveData == null || string.IsNullOrEmpty(saveData.apkVersion) || string.IsNullOrEmpty(saveData.deviceUniCode)) {
            SaveData();
        }
    }

    public bool GetPetLocked(int petId) {
        if (petLockDic.ContainsKey(petId))
            return petLockDic[petId];
        return true;
    }

    /// <summary>
    /// Unknown ids only produce the log line. A known id is saved and achievements are rechecked;
    /// no user-data update or event follows.
    /// </summary>
    public void UnlockPet(int petId) {
        Debug.Log("[RuntimeData] Unlock pet Id : " + petId);
        if (petLockDic.ContainsKey(petId)) {
            petLockDic[petId] = false;

            SaveData();
            ReCheckAchievement();
        }
    }

    /// <summary>
    /// Counts unlocked pets, meaning those with a false flag. It then finishes each unfinished
    /// E_UnlockPet achievement whose param1 count is reached; for example, 4 unlocked pets satisfy
    /// any param1 up to 4.
    /// </summary>
    public void ReCheckAchievement() {
        int unLockPetNum = 0;
        foreach (KeyValuePair<int, bool> kv in petLockDic) {
            if (!kv.Value) {
                unLockPetNum++;
            }
        }

        for (int i = 0; i < StaticDataManager.achievementLib.achievementList.Length; i++) {
            if (StaticDataManager.achievementLib.achievementList[i].achievementType == EnumDefine.ENUM_AchievementType.E_UnlockPet) {
                int minCount = Fun.GetInt(StaticDataManager.achievementLib.achievementList[i].param1);
                if (unLockPetNum >= minCount) {
                    if (!RuntimeDataManager.achievementData.GetAchievementFinished(StaticDataManager.achievementLib.achievementList[i].achievementId)) {
                        // 此成就未点亮，点亮此成就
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
        SaveDataByText(saveDataText);
    }

    public string GetSaveDataText() {
        RuntimeData_Pet_SaveData saveData = new RuntimeData_Pet_SaveData();
        saveData.deviceUniCode = SystemInfo.deviceUniqueIdentifier;
        saveData.apkVersion = Config.curAPKVer;


        foreach (KeyValuePair<int, bool> kv in petLockDic) {
            // 宠物解锁状态
            saveData.petLockList.Add(new Vec2(kv.Key, kv.Value ? 1 : 0));
        }
        // Saved alongside the lock flags so the following pet survives a reload.
        saveData.curFollowPetId = curFollowPetId;

        string saveDataText = JsonUtility.ToJson(saveData);
        return saveDataText;
    }

    public void SaveDataByText(string saveDataText) {
        if (!System.IO.Directory.Exists(Config.RuntimeData_PersistentPath)) {
            System.IO.Directory.CreateDirectory(Config.RuntimeData_PersistentPath);
        }


        DataUtils.SaveStringToPath(saveDataText, Config.RuntimeData_PersistentPath + "petData.bytes");
    }
}

[System.Serializable]
public class RuntimeData_Pet_SaveData {
    public string apkVersion = string.Empty;
    public string deviceUniCode = string.Empty;
    public List<Vec2> petLockList = new List<Vec2>();
    public int curFollowPetId;
}
