/*
 * Keeps the player's persistent world progress in memory and mirrors it to a JSON file named
 * worldData.bytes under Config.RuntimeData_PersistentPath. InitRuntimeData_SaveData reads that
 * file and passes its text to ResetData, which rebuilds every runtime field from the deserialized
 * RuntimeData_WorldData_SaveData, or from defaults when deserialization gives null. Most setters
 * change a field and then call SaveRuntimeData, which rebuilds a save object with
 * GetSaveDataString and writes the whole state again. Kill/death records per role feed an
 * experience total, and a role's level comes from walking that role's levelCount table.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Serialized shape of worldData.bytes. Field names here differ from the runtime class
/// (purchasedList vs purchasedIdList, curHairId vs currentHair), so GetSaveDataString and ResetData
/// map them by hand.
/// </summary>
[System.Serializable]
public class RuntimeData_WorldData_SaveData
{
    /// <summary>
    /// Filled from Config.curAPKVer on every save. ResetData forces a save when this or
    /// deviceUniCode is empty.
    /// </summary>
    public string apkVersion = string.Empty;
    public string deviceUniCode = string.Empty;
    public bool isCheckedTestPlay = false;
    public int curSoul = 0;
    public bool isFinishNormalLevels = false;
    public int finishCount_Normal = 0;
    public int finishCount_Hard = 0;
    public EnumDefine.ENUM_Difficuty curDifficuty = EnumDefine.ENUM_Difficuty.E_Normal;
    public List<RuntimeData_WorldData_KDData> kdData = new List<RuntimeData_WorldData_KDData>();
    public List<string> purchasedList = new List<string>();
    public List<string> testplayrewardList = new List<string>();
    public string lastServerTimeStr = string.Empty;
    /// <summary>
    /// Per-promotion flags: x holds the promotion id and y holds 1 or 0, as written by
    /// SetDontShowPromotionId.
    /// </summary>
    public List<Vec2> dontShowDataList = new List<Vec2>();
    public bool isHairUnlocked = false;
    public int curHairId = -1;
    public bool isStaticHair = false;
    public float hairColor_r = 0f;
    public float hairColor_g = 0f;
    public float hairColor_b = 0f;
    public int wishPoolCount = 0;
    public bool isBuy100Soul = false;
}

public class RuntimeData_WorldData {

    /// <summary>
    /// Soul count is read back from curMainPlayerSoul_bytes through MemHelper with
    /// AttributeItem._byteXor, and it has no setter. Writes go through SetCurSoul.
    /// </summary>
    public int curMainPlayerSoul
    {
        get
        {
            return MemHelper.GetInt(curMainPlayerSoul_bytes, AttributeItem._byteXor);
        }
    }
    /// <summary>
    /// Backing bytes for curMainPlayerSoul. InitRuntimeData_SaveData sets them from 0 before
    /// ResetData, so SetCurSoul's delta is taken against a known zero.
    /// </summary>
    public byte[] curMainPlayerSoul_bytes;

    public bool isCheckedTestPlay = false;

    public bool isFinishNormalLevels = false;
    public int finishCount_Normal = 0;
    public int finishCount_Hard = 0;

    public EnumDefine.ENUM_Difficuty curDifficuty = EnumDefine.ENUM_Difficuty.E_Normal;

    public List<RuntimeData_WorldData_KDData> kdData = new List<RuntimeData_WorldData_KDData>();

    public List<string> purchasedIdList = new List<string>();
    public List<string> testplayRewardList = new List<string>();

    public string lastTimeServerTime = string.Empty;

    public List<Vec2> dontShowDataList = new List<Vec2>();

    public bool isHairUnlocked = false;
    public int currentHair = -1;
    public bool isStaticHair = false;
    public float hairColor_r = 0f;
    public float hairColor_g = 0f;
    public float hairColor_b = 0f;

    public int wishPoolCount = 0;
    public bool isBuy100Soul = false;


    #region 主数据操作区域
    public void InitRuntimeData_SaveData()
    {
        // The byte form of 0 must exist before ResetData runs, because SetCurSoul computes value
        // minus the current soul.
        curMainPlayerSoul_bytes = MemHelper.GetBytes(0, AttributeItem._byteXor);

        string str = string.Empty;
        if (File.Exists(Config.RuntimeData_PersistentPath + "worldData.bytes"))
        {
            byte[] textBytes = File.ReadAllBytes(Config.RuntimeData_PersistentPath + "worldData.bytes");
            str = DataUtils.GetString(textBytes);
        }

        // Called with an empty string when the file does not exist. ResetData then applies
        // defaults for whatever FromJson returns.
        ResetData(str);
    }
    #endregion

    #region 数据初始化

    /// <summary>
    /// Rebuilds all runtime fields from saved JSON text. Every field falls back to a fixed default
    /// when _data is null. Lists are cleared and refilled rather than replaced, so any outside
    /// references to them stay valid.
    /// </summary>
    public void ResetData(string dataText)
    {
        RuntimeData_WorldData_SaveData _data = JsonUtility.FromJson(dataText, typeof(RuntimeData_WorldData_SaveData)) as RuntimeData_WorldData_SaveData;


        isCheckedTestPlay = _data == null ? false : _data.isCheckedTestPlay;
        // isSaveData is false so that loading does not write the file halfway through the rebuild.
        SetCurSoul(_data == null ? 0 : _data.curSoul,false);

        isFinishNormalLevels = _data == null ? false : _data.isFinishNormalLevels;
        finishCount_Normal = _data == null ? 0 : _data.finishCount_Normal;
        finishCount_Hard = _data == null ? 0 : _data.finishCount_Hard;
      



        curDifficuty = _data == null ? EnumDefine.ENUM_Difficuty.E_Normal : _data.curDifficuty;

        // KD entries are created only for roles flagged isShowInLib or isShowInLib_Hard. Saved
        // entries for any other role are dropped, and a shown role with no saved entry starts at
        // zero.
        kdData.Clear();
        //KD表
        for (int i = 0; i < StaticDataManager.roleLib.roleList.Length; i++)
        {
            if (StaticDataManager.roleLib.roleList[i].isShowInLib || StaticDataManager.roleLib.roleList[i].isShowInLib_Hard)
            {
                StaticData_RoleItem _roleData = StaticDataManager.roleLib.roleList[i];

                RuntimeData_WorldData_KDData _tempRuntimeData = new RuntimeData_WorldData_KDData();
                _tempRuntimeData.roleId = _roleData.roleId;

                if (_data != null)
                {
                    for (int j = 0; j < _data.kdData.Count; j++)
                    {
                        // There is no break, so if the save holds two entries for one role, the
                        // later entry's values win.
                        if (_data.kdData[j].roleId == _roleData.roleId)
                        {
                            _tempRuntimeData.killCount = _data.kdData[j].killCount;
                            _tempRuntimeData.bekilledCount = _data.kdData[j].bekilledCount;
                            _tempRuntimeData.exp = _data.kdData[j].exp;

                            int tempExp = _tempRuntimeData.exp;
                            int tempRLevel = _roleData.levelCount.Length;

                            // Level is the count of whole levelCount steps the experience covers.
                            // For example, with levelCount [10,20,30] and exp 25, m=0 subtracts 10
                            // to leave 15, and m=1 stops because 15 < 20, giving level 1. With exp
                            // 60 every step is paid, so level equals levelCount.Length, which is
                            // 3.
                            for (int m = 0; m < _roleData.levelCount.Length; m++)
                            {
                                if (tempExp < _roleData.levelCount[m])
                                {
                                    tempRLevel = m;
                                    break;
                                }
                                else
                                {
                                    tempExp -= _roleData.levelCount[m];
                                }
                            }
                            _tempRuntimeData.roleLevel = tempRLevel;
                        }
                    }
                }
                kdData.Add(_tempRuntimeData);
            }
        }

        purchasedIdList.Clear();
        if (_data != null)
        {
            for (int i = 0; i < _data.purchasedList.Count; i++)
            {
                purchasedIdList.Add(_data.purchasedList[i]);
            }
        }


        testplayRewardList.Clear();
        if (_data != null)
        {
            for (int i = 0; i < _data.testplayrewardList.Count; i++)
            {
                testplayRewardList.Add(_data.testplayrewardList[i]);
            }
        }

        dontShowDataList.Clear();
        if (_data != null)
        {
            for (int i = 0; i < _data.dontShowDataList.Count; i++)
            {
                // A new Vec2 is made for each entry instead of reusing the deserialized element.
                dontShowDataList.Add(new Vec2(_data.dontShowDataList[i].x, _data.dontShowDataList[i].y));
            }
        }

        // With no save data the server time string becomes "0", not empty.
        lastTimeServerTime = _data == null ? "0" : _data.lastServerTimeStr;


        isHairUnlocked = _data == null ? false : _data.isHairUnlocked;
        isStaticHair = _data == null ? false : _data.isStaticHair;
        currentHair = _data == null ? -1 : _data.curHairId;
        hairColor_r = _data == null ? 0f : _data.hairColor_r;
        hairColor_g = _data == null ? 0f : _data.hairColor_g;
        hairColor_b = _data == null ? 0f : _data.hairColor_b;

        wishPoolCount = _data == null ? 0 : _data.wishPoolCount;
        isBuy100Soul = _data == null ? false : _data.isBuy100Soul;

        // Writes a fresh file when there was no usable data or when the identity fields were
        // empty. The save stamps apkVersion and deviceUniCode from the current device and build.
        if (_data == null || string.IsNullOrEmpty(_data.apkVersion) || string.IsNullOrEmpty(_data.deviceUniCode))
        {
            SaveRuntimeData();
        }
    }
    #endregion

    #region 普通数据修改区域
    /// <summary>
    /// Applies the difference value - curMainPlayerSoul through MemHelper.Add, so the stored soul
    /// ends at value. For example, from 30 to 50 it adds 20. Saves unless isSaveData is false.
    /// </summary>
    public void SetCurSoul(int value, bool isSaveData = true)
    {
        MemHelper.Add(ref curMainPlayerSoul_bytes, value - curMainPlayerSoul, AttributeItem._byteXor);

        if(isSaveData)
        {
            SaveRuntimeData();
        }
    }

    /// <summary>
    /// Marks normal levels as finished and counts one finish for the current difficulty. E_Hard and
    /// E_Onelife share finishCount_Hard.
    /// </summary>
    public void SetIsFinished()
    {
        bool _isFirstGet = false;
        if (!isFinishNormalLevels)
        {
            _isFirstGet = true;
        }

        isFinishNormalLevels = true;

        switch (curDifficuty)
        {
           case EnumDefine.ENUM_Difficuty.E_Normal:
                finishCount_Normal++;
                break;
            case EnumDefine.ENUM_Difficuty.E_Hard:
            case EnumDefine.ENUM_Difficuty.E_Onelife:
                finishCount_Hard++;
                break;
        }



        //咪咕关卡切换强制为Hard
        if (HotUpdate.instance.platformIdx == Config.PLATFORM_MIGU)
        {
            ChangeDifficultyType(EnumDefine.ENUM_Difficuty.E_Hard);
        }




    }

    /// <summary>
    /// Merges one match's kill/death counts into kdData by roleId. Roles not yet listed are
    /// appended. Kills count as experience only once isFinishNormalLevels is true. This method does
    /// not save.
    /// </summary>
    public void UpdateKDData(List<RuntimeData_WorldData_KDData> kdList)
    {
        for(int q  = 0; q <kdList.Count; q++)
        {
            // Logs each incoming record as roleId, kills and deaths.
            Debug.Log(kdList[q].roleId + " :: " + kdList[q].killCount + " :: " + kdList[q].bekilledCount);

        }

        for (int i = 0; i < kdList.Count; i++)
        {
            RuntimeData_WorldData_KDData tempAddKDData = kdList[i];
            RuntimeData_WorldData_KDData _hasKDData = null;
            for (int j = 0; j < kdData.Count; j++)
            {
                if(kdData[j].roleId == tempAddKDData.roleId)
                {
                    _hasKDData = kdData[j];

                    _hasKDData.killCount += tempAddKDData.killCount;
                    _hasKDData.bekilledCount += tempAddKDData.bekilledCount;

                    if(this.isFinishNormalLevels)
                    {
                        _hasKDData.exp += tempAddKDData.killCount;
                    }
                    break;
                }
            }
            if(_hasKDData == null)
            {
                _hasKDData = new RuntimeData_WorldData_KDData();
                _hasKDData.roleId = tempAddKDData.roleId;
                _hasKDData.killCount = tempAddKDData.killCount;
                _hasKDData.bekilledCount = tempAddKDData.bekilledCount;
                if (this.isFinishNormalLevels)
                {
                    _hasKDData.exp = tempAddKDData.killCount;
                }
                kdData.Add(_hasKDData);
            }

            // Level is recomputed with the same levelCount walk used in ResetData, starting from
            // the role's total exp after the merge.
            StaticData_RoleItem _roleData = StaticDataManager.roleLib.GetRoleItemById(_hasKDData.roleId);
            int killCount = _hasKDData.killCount;

            int tempRLevel = _roleData.levelCount.Length;
            int tempExp = _hasKDData.exp;

            for (int m = 0; m < _roleData.levelCount.Length; m++)
            {
                if (tempExp < _roleData.levelCount[m])
                {
                    tempRLevel = m;
                    break;
                }
                else
                {
                    tempExp -= _roleData.levelCount[m];
                }
            }


            tempAddKDData.roleLevel = tempRLevel;
        }
    }

    /// <summary>
    /// Linear search over kdData. Returns null when no role matches.
    /// </summary>
    public RuntimeData_WorldData_KDData GetKDDataByRoleId(int rId)
    {
        for (int i = 0; i < kdData.Count; i++)
        {
            if (kdData[i].roleId == rId)
            {
                return kdData[i];
            }
        }
        return null;
    }

    /// <summary>
    /// A promotion with no entry in dontShowDataList counts as shown and returns true. Otherwise
    /// the result comes from Fun.GetBool on the stored pair.
    /// </summary>
    public bool IsShowForPromotionId(int id)
    {
        for (int i = 0; i < dontShowDataList.Count; i++)
        {
            if (dontShowDataList[i].x == id)
            {
                return Fun.GetBool(dontShowDataList[i]);
            }
        }
        return true;
    }

    /// <summary>
    /// Keeps one entry per promotion id: an existing pair is replaced in place, and a new id is
    /// appended.
    /// </summary>
    public void SetDontShowPromotionId(int id,bool isShow)
    {
        for (int i = 0; i < dontShowDataList.Count; i++)
        {
            if (dontShowDataList[i].x == id)
            {
                dontShowDataList[i] = new Vec2(id, isShow ? 1 : 0);
                return;
            }
        }

        dontShowDataList.Add(new Vec2(id, isShow ? 1 : 0));


        SaveRuntimeData();
    }

    /// <summary>
    /// Saves locally first, then calls RuntimeDataManager.UpdateUserData with only its second flag
    /// set. The next three methods follow the same order.
    /// </summary>
    public void AddPurchasedItem(string item)
    {
        purchasedIdList.Add(item);
        SaveRuntimeData();
        RuntimeDataManager.UpdateUserData(false, true, false, false, false, false, false, false);
    }

    public void AddTestPlayReward(string item)
    {
        testplayRewardList.Add(item);
        SaveRuntimeData();
        RuntimeDataManager.UpdateUserData(false, true, false, false, false, false, false, false);
    }

    public void CleanTestPlayReward()
    {
        testplayRewardList.Clear();
        SaveRuntimeData();
        RuntimeDataManager.UpdateUserData(false, true, false, false, false, false, false, false);
    }

    public void SetIsCheckedTestPlay()
    {
        isCheckedTestPlay = true;
        SaveRuntimeData();
        RuntimeDataManager.UpdateUserData(false, true, false, false, false, false, false, false);
    }

    public void SaveTimerServerTime(string timeStr)
    {
        lastTimeServerTime = timeStr;
        SaveRuntimeData();
    }

    public void ChangeDifficultyType(EnumDefine.ENUM_Difficuty t)
    {
        curDifficuty = t;
        SaveRuntimeData();
    }


    /// <summary>
    /// Besides setting the flag, completes every hair-style achievement that is not already
    /// finished, then saves.
    /// </summary>
    public void UnlockHair()
    {
        isHairUnlocked = true;
        for (int i = 0; i < StaticDataManager.achievementLib.achievementList.Length; i++)
        {
            if (StaticDataManager.achievementLib.achievementList[i].achievementType == EnumDefine.ENUM_AchievementType.E_UnlockHairStyle)
            {
                if (!RuntimeDataManager.achievementData.GetAchievementFinished(StaticDataManager.achievementLib.achievementList[i].achievementId))
                {
                    RuntimeDataManager.achievementData.UnlockAchievement(StaticDataManager.achievementLib.achievementList[i].achievementId, true);
                }
            }
        }
        SaveRuntimeData();
    }

    /// <summary>
    /// The colour components arrive as ints and are stored into the float fields unchanged in
    /// value.
    /// </summary>
    public void ChangeHair(int hairId,int r,int g,int b)
    {
        currentHair = hairId;
        hairColor_r = r;
        hairColor_g = g;
        hairColor_b = b;
        SaveRuntimeData();
    }

    /// <summary>
    /// Adds count to the running total and saves. It then completes any unfinished wish-pool
    /// achievement whose param1 threshold the new total reaches. For example, a total of 12 meets a
    /// param1 of "10".
    /// </summary>
    public void AddWishPoolCount(int count)
    {
        wishPoolCount += count;
        SaveRuntimeData();

        for (int i = 0; i < StaticDataManager.achievementLib.achievementList.Length; i++)
        {
            if (StaticDataManager.achievementLib.achievementList[i].achievementType == EnumDefine.ENUM_AchievementType.E_WishPool)
            {
                if (!RuntimeDataManager.achievementData.GetAchievementFinished(StaticDataManager.achievementLib.achievementList[i].achievementId))
                {
                    int tempValue = Fun.GetInt(StaticDataManager.achievementLib.achievementList[i].param1);
                    if (wishPoolCount >= tempValue)
                    {
                        RuntimeDataManager.achievementData.UnlockAchievement(StaticDataManager.achievementLib.achievementList[i].achievementId, true);
                    }
                }
            }
        }

        // Every unfinished wish-pool daily mission advances by one per call, whatever count was
        // passed. Null slots are skipped.
        for(int i = 0; i < RuntimeDataManager.dailyMissionData.dailyMissionList.Length; i++)
        {
            if(RuntimeDataManager.dailyMissionData.dailyMissionList[i] != null && !RuntimeDataManager.dailyMissionData.dailyMissionList[i].isFinished)
            {
                StaticData_DailyMissionItem tempMission = RuntimeDataManager.dailyMissionData.dailyMissionList[i].GetDailyMissionData();
                if (tempMission.dailyMissionType == EnumDefine.ENUM_DailyMissionType.E_WishPool)
                {
                    RuntimeDataManager.dailyMissionData.dailyMissionList[i].AddCount(1);
                }
            }
        }
    }
    #endregion
    #region 数据存储区域
    /// <summary>
    /// Always writes the full state, never a partial update.
    /// </summary>
    public void SaveRuntimeData()
    {
        string str = GetSaveDataString();
        SaveRuntimeDataByString(str);
    }
    public void SaveRuntimeDataByString(string saveDataText)
    {
        // Creates the save folder when missing, so the first save on a new install can write the
        // file.
        if (!System.IO.Directory.Exists(Config.RuntimeData_PersistentPath))
        {
            System.IO.Directory.CreateDirectory(Config.RuntimeData_PersistentPath);
        }

        DataUtils.SaveStringToPath(saveDataText, Config.RuntimeData_PersistentPath + "worldData.bytes");
    }
    /// <summary>
    /// Builds the save object from current runtime fields and serializes it with
    /// JsonUtility.ToJson. The lists are assigned by reference rather than copied into the save
    /// object.
    /// </summary>
    public string GetSaveDataString()
    {
        RuntimeData_WorldData_SaveData d = new RuntimeData_WorldData_SaveData();

        d.isCheckedTestPlay = isCheckedTestPlay;
        // Device id and APK version are taken fresh on every save, not carried over from the
        // loaded file.
        d.deviceUniCode = SystemInfo.deviceUniqueIdentifier;
        d.apkVersion = Config.curAPKVer;
        d.curDifficuty = curDifficuty;
        // Read through the getter, so the file holds the plain soul number.
        d.curSoul = curMainPlayerSoul;
        d.isFinishNormalLevels = isFinishNormalLevels;
        d.finishCount_Normal = finishCount_Normal;
        d.finishCount_Hard = finishCount_Hard;

        d.kdData = kdData;
        d.purchasedList = purchasedIdList;
        d.testplayrewardList = testplayRewardList;
        d.lastServerTimeStr = lastTimeServerTime;
        d.dontShowDataList = dontShowDataList;


        d.isHairUnlocked = isHairUnlocked;
        d.curHairId = currentHair;
        d.isStaticHair = isStaticHair;
        d.hairColor_r = hairColor_r;
        d.hairColor_g = hairColor_g;
        d.hairColor_b = hairColor_b;
        d.wishPoolCount = wishPoolCount;
        d.isBuy100Soul = isBuy100Soul;


        string str = JsonUtility.ToJson(d);

        return str;
    }
    #endregion
}

/// <summary>
/// One role's combat record. roleLevel is derived from exp and levelCount, not entered directly.
/// </summary>
[System.Serializable]
public class RuntimeData_WorldData_KDData
{
    public int roleId = 0;
    public int killCount = 0;
    public int bekilledCount = 0;
    public int exp = 0;
    public int roleLevel = 0;
}
