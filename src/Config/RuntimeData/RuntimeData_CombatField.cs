/*
 * Holds the state of one combat run: the theme order, the pools of weapons, armor, skills and
 * passives that may drop, secret-item flags, and per-run counters such as soul gained and kills
 * per role. ResetRuntimeData_CombatField rebuilds all of this from the static libraries and from
 * the lock data held by RuntimeDataManager, so it needs those loaded first. During play,
 * OnPlayerKillRole and OnPlayerBeKilledByRole update kdData. A kill also rechecks kill-count
 * achievements against this run's kills plus the world's stored totals, and advances kill-role
 * daily missions. UnlockEquip and UnlockPassive record this run's unlocks without duplicates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RuntimeData_CombatField
{
    public int curScenePrefixIdx;
    public int curLevel;

    /// <summary>
    /// Rebuilt on every reset in a fixed order, with the final theme appended last.
    /// </summary>
    public List<EnumDefine.ENUM_SceneThemeType> themeList = new List<EnumDefine.ENUM_SceneThemeType>();
    /// <summary>
    /// Drop pools are filled on reset only with items whose equipment or passive is unlocked in the
    /// persistent lock data.
    /// </summary>
    public List<StaticData_LootItem> okWeaponList = new List<StaticData_LootItem>();
    public List<StaticData_LootItem> okArmorList = new List<StaticData_LootItem>();
    public List<StaticData_LootItem> okSkillList = new List<StaticData_LootItem>();
    public List<StaticData_LootItem> okPassiveList = new List<StaticData_LootItem>();

    #region RecordData
    public string apkVersion = string.Empty;
    public string deviceUniCode = string.Empty;

    public int mainPlayerGetSoul;
    /// <summary>
    /// A random count drawn from Config.LOOT_ATTRPASSIVECOUNTRANGE on each reset.
    /// </summary>
    public int curAttrPassiveCount;

    public List<StaticData_LootItem> spawnedEquipList = new List<StaticData_LootItem>();

    public List<int> unlockedEquipList = new List<int>();
    public List<int> unlockedPassiveList = new List<int>();

    /// <summary>
    /// Kill and death counts for this run only. Both handlers search by role id before adding, so
    /// each role id appears at most once.
    /// </summary>
    public List<RuntimeData_WorldData_KDData> kdData = new List<RuntimeData_WorldData_KDData>();

    /// <summary>
    /// This is static, so every instance shares it. It maps secret loot item ids to whether they
    /// are still hidden; reset fills it and ReleaseLootItemSecret flips entries to false.
    /// </summary>
    public static Dictionary<int, bool> secretDic = new Dictionary<int, bool>();

    public List<Vec2> spawnBuff = new List<Vec2>();

    public bool isRevived = false;
    public int followPetId;
    public bool isshowtutorial;

    #endregion

    #region Init / Reset Runtime Data

    public void InitRuntimeData_CombatField()
    {
    }

    public void ResetRuntimeData_CombatField()
    {
        themeList.Clear();
        themeList.Add(EnumDefine.ENUM_SceneThemeType.E_Graveyard);
        themeList.Add(EnumDefine.ENUM_SceneThemeType.E_Forest);
        themeList.Add(EnumDefine.ENUM_SceneThemeType.E_Cave);

        themeList.Add(EnumDefine.ENUM_SceneThemeType.E_Final);

        curScenePrefixIdx = 0;
        curLevel = 0;
        curAttrPassiveCount = 0;

        mainPlayerGetSoul = 0;
        isRevived = false;

        followPetId = 0;

        ResetOKEquipList();
        okPassiveList.Clear();
        // A false value in passiveLockDic means unlocked, and each unlocked passive contributes
        // the loot item named by its passiveResId.
        foreach (KeyValuePair<int, bool> pair in RuntimeDataManager.passiveData.passiveLockDic)
        {
            if (pair.Value == false)
            {
                StaticData_RolePassiveItem pI = StaticDataManager.passiveLib.GetPassiveById(pair.Key);
                okPassiveList.Add(StaticDataManager.lootItemLib.GetLootItemById(pI.passiveResId));
            }
        }

        okSkillList.Clear();
        // Every skill in the library is available, whatever its lock state.
        for (int i = 0; i < StaticDataManager.lootItemLib.itemList_skill.Length; i++)
        {
            okSkillList.Add(StaticDataManager.lootItemLib.itemList_skill[i]);
        }

        secretDic.Clear();
        // Each item flagged isSecrect starts the run hidden; the dictionary is cleared first, so
        // flags released in an earlier run are restored.
        for (int i = 0; i < StaticDataManager.lootItemLib.itemList.Length; i++)
        {
            if (StaticDataManager.lootItemLib.itemList[i].isSecrect == true)
            {
                secretDic.Add(StaticDataManager.lootItemLib.itemList[i].itemId, true);
            }
        }

        spawnedEquipList.Clear();
        kdData.Clear();

        unlockedEquipList.Clear();
        unlockedPassiveList.Clear();

        // A fresh attribute passive count is drawn as the last step of the reset.
        ResetRuntimeAttrPassiveCount();
    }

    /// <summary>
    /// Splits unlocked equipment into armor and weapon pools. An item is skipped if it is locked
    /// itself or if its whole equip type is locked. Any type other than E_Armor goes to
    /// okWeaponList.
    /// </summary>
    public void ResetOKEquipList()
    {
        okWeaponList.Clear();
        okArmorList.Clear();

        foreach (KeyValuePair<int, bool> pair in RuntimeDataManager.equipData.equipLockDic)
        {
            if (pair.Value == false)
            {
                StaticData_EquipItem eI = StaticDataManager.equipmentLib.GetEquipmentById(pair.Key);
                if (RuntimeDataManager.equipData.GetEquipTypeLocked(eI.equipType) == false)
                {
                    if (eI.equipType == EnumDefine.ENUM_EquipType.E_Armor)
                    {
                        okArmorList.Add(StaticDataManager.lootItemLib.GetLootItemById(eI.itemId));
                    }
                    else
                    {
                        StaticData_LootItem itemL = StaticDataManager.lootItemLib.GetLootItemById(eI.itemId);

                        okWeaponList.Add(StaticDataManager.lootItemLib.GetLootItemById(eI.itemId));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns false for ids that were never marked secret and for ids that have already been
    /// released.
    /// </summary>
    public bool IsLootItemInSecret(int id)
    {
        if (secretDic.ContainsKey(id))
        {
            return secretDic[id];
        }
        return false;
    }

    /// <summary>
    /// Only existing entries change, so an unknown id is ignored and cannot become secret here.
    /// </summary>
    public void ReleaseLootItemSecret(int id)
    {
        if (secretDic.ContainsKey(id))
        {
            secretDic[id] = false;
        }
    }

    public void ResetRuntimeAttrPassiveCount()
    {
        curAttrPassiveCount = UnityEngine.Random.Range(Config.LOOT_ATTRPASSIVECOUNTRANGE.x, Config.LOOT_ATTRPASSIVECOUNTRANGE.y);
    }

    #endregion

    #region Event while run-time

    public void OnMainplayerGetSoul(int value)
    {
        mainPlayerGetSoul += value;
    }

    /// <summary>
    /// Adds one kill for the role, or starts its record at 1, and then checks achievements and
    /// daily missions.
    /// </summary>
    public void OnPlayerKillRole(int rId)
    {
        bool found = false;
        for (int i = 0; i < kdData.Count; i++)
        {
            if (kdData[i].roleId == rId)
            {
                kdData[i].killCount += 1;
                found = true;
                break;
            }
        }
        if (!found)
        {
            RuntimeData_WorldData_KDData d = new RuntimeData_WorldData_KDData();
            d.roleId = rId;
            d.killCount = 1;

            kdData.Add(d);
        }

        //Recheck Achievement
        List<StaticData_AchievementItem> allKillRoleAchievement = new List<StaticData_AchievementItem>();
        for (int i = 0; i < RuntimeDataManager.achievementData.unlockRoleCountAchievement.Count; i++)
        {
            for (int j = 0; j < RuntimeDataManager.achievementData.unlockRoleCountAchievement[i].param1List.Length; j++)
            {
                if (rId == Fun.GetInt(RuntimeDataManager.achievementData.unlockRoleCountAchievement[i].param1List[j]))
                {
                    allKillRoleAchievement.Add(RuntimeDataManager.achievementData.unlockRoleCountAchievement[i]);
                }
            }
        }

        // Progress for an achievement sums, over all its listed roles, this run's kills plus the
        // world's stored kills. For example, roles 5 and 7 with 2 and 3 kills this run and 10
        // stored world kills on role 5 give 15, which unlocks the achievement when param2 is 15 or
        // less.
        for (int i = 0; i < allKillRoleAchievement.Count; i++)
        {
            int temp = 0;
            for (int j = 0; j < allKillRoleAchievement[i].param1List.Length; j++)
            {
                int tempRoleId = Fun.GetInt(allKillRoleAchievement[i].param1List[j]);

                for (int k = 0; k < kdData.Count; k++)
                {
                    if (kdData[k].roleId == tempRoleId)
                    {
                        temp += kdData[k].killCount;
                        break;
                    }
                }

                //Check total KDData
                for (int k = 0; k < RuntimeDataManager.worldData.kdData.Count; k++)
                {
                    if (RuntimeDataManager.worldData.kdData[k].roleId == tempRoleId)
                    {
                        temp += RuntimeDataManager.worldData.kdData[k].killCount;
                        break;
                    }
                }
            }

            int tempTarget = Fun.GetInt(allKillRoleAchievement[i].param2);
            if (temp >= tempTarget)
            {
                RuntimeDataManager.achievementData.UnlockAchievement(allKillRoleAchievement[i].achievementId, true);
            }
        }

        // Each unfinished kill-role daily mission that lists this role gains one count, and empty
        // slots are null and skipped. AddCount may finish the mission.
        for (int i = 0; i < RuntimeDataManager.dailyMissionData.dailyMissionList.Length; i++)
        {
            if (RuntimeDataManager.dailyMissionData.dailyMissionList[i] != null)
            {
                if (RuntimeDataManager.dailyMissionData.dailyMissionList[i].isFinished == false)
                {
                    StaticData_DailyMissionItem missionData = RuntimeDataManager.dailyMissionData.dailyMissionList[i].GetDailyMissionData();
                    if (missionData.dailyMissionType == EnumDefine.ENUM_DailyMissionType.E_KillRole)
                    {
                        for (int j = 0; j < missionData.param1List.Length; j++)
                        {
                            if (rId == Fun.GetInt(missionData.param1List[j]))
                            {
                                RuntimeDataManager.dailyMissionData.dailyMissionList[i].AddCount(1);
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mirrors the kill handler for deaths, but touches no achievements or missions.
    /// </summary>
    public void OnPlayerBeKilledByRole(int rId)
    {
        bool found = false;
        for (int i = 0; i < kdData.Count; i++)
        {
            if (kdData[i].roleId == rId)
            {
                kdData[i].bekilledCount += 1;
                found = true;
                break;
            }
        }
        if (!found)
        {
            RuntimeData_WorldData_KDData d = new RuntimeData_WorldData_KDData();
            d.roleId = rId;
            d.bekilledCount = 1;

            kdData.Add(d);
        }
    }

    void RecheckAchievement()
    {
    }

    public void ResetSpawnedEquipmentList()
    {
        spawnedEquipList.Clear();
    }

    /// <summary>
    /// Duplicate ids are ignored.
    /// </summary>
    public void UnlockEquip(int unlockEquipId)
    {
        if (!unlockedEquipList.Contains(unlockEquipId))
        {
            unlockedEquipList.Add(unlockEquipId);
        }
    }

    /// <summary>
    /// Only the first unlock of an id checks achievements, and it unlocks just the first
    /// E_UnlockItem achievement whose param1 equals the id.
    /// </summary>
    public void UnlockPassive(int unlockPassiveId)
    {
        if (!unlockedPassiveList.Contains(unlockPassiveId))
        {
            unlockedPassiveList.Add(unlockPassiveId);

            for (int i = 0; i < StaticDataManager.achievementLib.achievementList.Length; i++)
            {
                if (StaticDataManager.achievementLib.achievementList[i].achievementType == EnumDefine.ENUM_AchievementType.E_UnlockItem)
                {
                    int pId = Fun.GetInt(StaticDataManager.achievementLib.achievementList[i].param1);
                    if (pId == unlockPassiveId)
                    {
                        RuntimeDataManager.achievementData.UnlockAchievement(StaticDataManager.achievementLib.achievementList[i].achievementId, true);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Linear search over this run's recorded equipment unlocks.
    /// </summary>
    public bool GetEquipUnlocked(int equipId)
    {
        for (int i = 0; i < unlockedEquipList.Count; i++)
        {
            if (unlockedEquipList[i] == equipId)
            {
                return true;
            }
        }

        return false;
    }
    #endregion
}
