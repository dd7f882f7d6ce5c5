/*
 * Tracks three daily mission slots, a running count of finished missions and the time a mission
 * was last added, all saved as JSON under the persistent path. Loading places each saved item in
 * the slot given by its idx, or seeds three fixed missions when nothing parses. Progress arrives
 * through RuntimeData_DailyMissionItem.AddCount, which calls FinishDailyMission when the target is
 * reached. Claiming a reward, or deleting an unfinished mission, empties its slot, and
 * AddNewDailyMission later fills the first empty slot with a random mission not already held.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;

public class RuntimeData_DailyMission
{
    /// <summary>
    /// Lifetime total of finished missions, compared against the targets of E_FinishDailyMission
    /// achievements.
    /// </summary>
    public int finishedDailyMissionCount;
    /// <summary>
    /// Set to the caller's time string whenever AddNewDailyMission fills a slot.
    /// </summary>
    public string lastTimeDailyMission = string.Empty;

    /// <summary>
    /// Three fixed slots, where a null entry means an empty slot.
    /// </summary>
    public RuntimeData_DailyMissionItem[] dailyMissionList = new RuntimeData_DailyMissionItem[3];

    public void InitRuntimeData_DailyMission()
    {
        string saveDataStr = string.Empty;
        if (File.Exists(Config.RuntimeData_PersistentPath + "dailyMissionData.bytes"))
        {
            byte[] bytes = File.ReadAllBytes(Config.RuntimeData_PersistentPath + "dailyMissionData.bytes");
            saveDataStr = DataUtils.GetString(bytes);
        }

        ResetDataByText(saveDataStr);
    }

    public void ResetDataByText(string saveDataText)
    {
        RuntimeData_DailyMission_SaveData data = JsonUtility.FromJson(saveDataText, typeof(RuntimeData_DailyMission_SaveData)) as RuntimeData_DailyMission_SaveData;
        // When nothing parses, the time and the counter fall back to empty defaults.
        this.lastTimeDailyMission = (data == null) ? string.Empty : data.lastTimeDailyMission;
        this.finishedDailyMissionCount = (data == null) ? 0 : data.finishDailyMissionCount;

        // Slots are rebuilt fresh so any slot absent from the save stays null. Each saved item's
        // idx chooses its slot, so an item saved from slot 2 returns to slot 2 even when slots 0
        // and 1 were empty.
        this.dailyMissionList = new RuntimeData_DailyMissionItem[3]; 
        if (data != null)
        {
            for (int i = 0; i < data.dailyMissionList.Count; i++)
            {
                // The static mission data sits in a private field that JsonUtility does not
                // restore, so it is looked up again by id.
                data.dailyMissionList[i].ResetStaticData();
                this.dailyMissionList[data.dailyMissionList[i].idx] = data.dailyMissionList[i];
            }
        }
        else
        {
            // Without parsed data, three fixed missions fill the slots.
            RuntimeData_DailyMissionItem item = new RuntimeData_DailyMissionItem(0, 1051006);
            dailyMissionList[0] = item;

            item = new RuntimeData_DailyMissionItem(1, 1041001);
            dailyMissionList[1] = item;

            item = new RuntimeData_DailyMissionItem(2, 1011001);
            dailyMissionList[2] = item;
        }
    }

    /// <summary>
    /// Fills only the first empty slot, then saves and returns. With no empty slot, nothing changes
    /// and the time is not updated. The random draw repeats until it picks a mission id not held in
    /// any slot.
    /// </summary>
    public void AddNewDailyMission(string curTimeStr)
    {
        for (int i = 0; i < dailyMissionList.Length; i++)
        {
            if (this.dailyMissionList[i] == null)
            {
                int randIdx = 0;
                int missionId = 0;
                bool hasRand = false;
                while (hasRand == false)
                {
                    randIdx = UnityEngine.Random.Range(0, StaticDataManager.dailyMissionLib.dailyMissionList.Length);
                    missionId = StaticDataManager.dailyMissionLib.dailyMissionList[randIdx].dailyMissionId;

                    bool contains = false;
                    for (int j = 0; j < dailyMissionList.Length; j++)
                    {
                        if (dailyMissionList[j] != null && missionId == dailyMissionList[j].dailyMissionId)
                        {
                            contains = true;
                            break;
                        }
                    }

                    if (contains == false)
                    {
                        hasRand = true;
                    }
                }

                dailyMissionList[i] = new RuntimeData_DailyMissionItem(i, missionId);
                lastTimeDailyMission = curTimeStr;
                SaveData();
                return;
            }
        }
    }

    /// <summary>
    /// Marks each slot holding this id as finished, shows the hint and the finish icon, and adds
    /// one to the finished count. It then unlocks each not-yet-finished E_FinishDailyMission
    /// achievement whose target the new count reaches; for example, when the count goes from 4 to
    /// 5, an achievement with param1 5 unlocks.
    /// </summary>
    public void FinishDailyMission(int id)
    {
        for (int i = 0; i < dailyMissionList.Length; i++)
        {
            if (dailyMissionList[i] != null && dailyMissionList[i].dailyMissionId == id)
            {
                dailyMissionList[i].isFinished = true;
                UIManager.instance.achievementPanel.ShowUI_DailyMissionHint(dailyMissionList[i]);
                UIManager.instance.combatfieldPanel.missionFinishIcon.gameObject.SetActive(true);
                finishedDailyMissionCount++;

                for (int j = 0; j < StaticDataManager.achievementLib.achievementList.Length; j++)
                {
                    if (StaticDataManager.achievementLib.achievementList[j].achievementType == EnumDefine.ENUM_AchievementType.E_FinishDailyMission)
                    {
                        int targetCount = Fun.GetInt(StaticDataManager.achievementLib.achievementList[j].param1);
                        if (finishedDailyMissionCount >= targetCount && !RuntimeDataManager.achievementData.GetAchievementFinished(StaticDataManager.achievementLib.achievementList[j].achievementId))
                        {
                            RuntimeDataManager.achievementData.UnlockAchievement(StaticDataManager.achievementLib.achievementList[j].achievementId, true);
                        }
                    }
                }
            }
        }

        SaveData();
    }

    /// <summary>
    /// Only a finished mission pays out, and its slot is then cleared so the same reward cannot be
    /// claimed twice.
    /// </summary>
    public void GetDailyMissionReward(int id)
    {
        for (int i = 0; i < dailyMissionList.Length; i++)
        {
            if (dailyMissionList[i] != null && dailyMissionList[i].dailyMissionId == id && dailyMissionList[i].isFinished)
            {
                StaticData_DailyMissionItem missionData = dailyMissionList[i].GetDailyMissionData();

                switch (missionData.dailyMissionRewardType)
                {
                    // The main player's soul plus the reward is stored in world data, and the same
                    // amount is sent to all clients through the AdjustSoulNetwork RPC.
                    case "Soul":
                        int outputSoul = Fun.GetInt(missionData.dailyMissionRewardValue);
                        int curSoul = CombatFieldInfo.instance.mainPlayer.soul + outputSoul;
						CombatFieldInfo.instance.mainPlayer.photonView.photonView.RPC("AdjustSoulNetwork", PhotonTargets.All, outputSoul);
                        RuntimeDataManager.worldData.SetCurSoul(curSoul, true);
                        break;
                    case "Item":
                        // The reward value is split into entries, each parsed as a Vec2, and all
                        // of them are added as resources in one call.
                        string[] curList = DataUtils.SplitStringToStringList(missionData.dailyMissionRewardValue);
                        List<Vec2> allV2List = new List<Vec2>();
                        for (int v2li = 0; v2li < curList.Length; v2li++)
                        {
                            allV2List.Add(Fun.GetVec2(curList[v2li]));
                        }
                        RuntimeDataManager.resouceItemData.AddResource(allV2List);
                        break;
                }

                dailyMissionList[i] = null;
            }
        }

        SaveData();
    }

    /// <summary>
    /// Only unfinished missions are removed, so a finished one stays until its reward is claimed.
    /// TimeManager recalculates after the save.
    /// </summary>
    public void DeleteDaiyMission(int id)
    {
        for (int i = 0; i < dailyMissionList.Length; i++)
        {
            if (dailyMissionList[i] != null && dailyMissionList[i].dailyMissionId == id && dailyMissionList[i].isFinished == false)
            {
                dailyMissionList[i] = null;
            }
        }
        SaveData();

        TimeManager.instance.RecalculateDailyMission(false);
    }

    public void SaveData()
    {
        string json = GetSaveDataText();
        SaveDataByText(json);
    }

    /// <summary>
    /// Only non-null slots are written, and each item carries its own idx so loading can put it
    /// back in place.
    /// </summary>
    public string GetSaveDataText()
    {
        RuntimeData_DailyMission_SaveData data = new RuntimeData_DailyMission_SaveData();
        data.deviceUniCode = SystemInfo.deviceUniqueIdentifier;
        data.apkVersion = Config.curAPKVer;
        data.lastTimeDailyMission = this.lastTimeDailyMission;
        data.finishDailyMissionCount = this.finishedDailyMissionCount;
        data.dailyMissionList.Clear();
        for (int i = 0; i < dailyMissionList.Length; i++)
        {
            if (this.dailyMissionList[i] != null)
            {
                
                data.dailyMissionList.Add(this.dailyMissionList[i]);
            }
        }

        string json = JsonUtility.ToJson(data);
        // After serializing, the list is emptied so the save object holds no references to the
        // live items.
        data.dailyMissionList.Clear();
        return json;
    }

    public void SaveDataByText(string saveDataText)
    {
        if (!Directory.Exists("dailyMissionData"))
        {
            Directory.CreateDirectory(Config.RuntimeData_PersistentPath);
        }
        DataUtils.SaveStringToPath(saveDataText, Config.RuntimeData_PersistentPath + "dailyMissionData.bytes");
    }
}

/// <summary>
/// Marked Serializable so JsonUtility writes the nested list of items.
/// </summary>
[System.Serializable]
public class RuntimeData_DailyMission_SaveData
{
    public string lastTimeDailyMission;
    public int finishDailyMissionCount;
    public string apkVersion = string.Empty;
    public string deviceUniCode = string.Empty;
    public List<RuntimeData_DailyMissionItem> dailyMissionList = new List<RuntimeData_DailyMissionItem>();
}

/// <summary>
/// idx, dailyMissionId, curCount and isFinished are saved; the private static-data reference is
/// not.
/// </summary>
[System.Serializable]
public class RuntimeData_DailyMissionItem
{
    public int idx;
    public int dailyMissionId;
    public int curCount;
    public bool isFinished;

    private StaticData_DailyMissionItem staticDailyMissionData;	

    /// <summary>
    /// Looks up the static mission data immediately so AddCount can read the target.
    /// </summary>
    public RuntimeData_DailyMissionItem(int i, int id)
    {
        this.idx = i;
        this.dailyMissionId = id;
        this.curCount = 0;
        this.isFinished = false;
        this.ResetStaticData();
    }

    /// <summary>
    /// Reloads the static data by id when it is missing.
    /// </summary>
    public StaticData_DailyMissionItem GetDailyMissionData()
    {
        if (this.staticDailyMissionData == null)
        {
            ResetStaticData();
        }

        return this.staticDailyMissionData;
    }

    public void ResetStaticData()
    {
        staticDailyMissionData = StaticDataManager.dailyMissionLib.GetDailyMissionDataById(this.dailyMissionId);
    }

    /// <summary>
    /// Finishes the mission once curCount reaches targetCount; for example, a target of 10 with
    /// curCount 9 finishes on AddCount(1). It reads the static field directly, so ResetStaticData
    /// must have run, which the constructor and the load both do.
    /// </summary>
    public void AddCount(int value)
    {
        this.curCount += value;
        if (curCount >= staticDailyMissionData.targetCount)
        {
            RuntimeDataManager.dailyMissionData.FinishDailyMission(this.dailyMissionId);
        }
    }
}
