/*
 * Keeps five potion upgrade levels for the attribute passives, loads them from a JSON text file
 * under the persistent data path, and writes them back when they change. Loading runs
 * InitRuntimeData_AttrPassive then ResetDataByText, which zeroes the levels, copies any parsed
 * values and calls ResetPotionLevel so the shared loot table's hard-mode weights match the levels.
 * Each Upgrade method raises one level to a cap of 2, reapplies the weights and saves. Saving
 * builds a RuntimeData_AttrPassive_SaveData stamped with the device identifier and current version
 * and serializes it with JsonUtility.
 */
using UnityEngine;
using System.IO;

public class RuntimeData_AttrPassive
{
    /// <summary>
    /// The Upgrade methods never raise a level past 2, and ResetPotionLevel only reacts to levels
    /// 0, 1 and 2.
    /// </summary>
    public int atkPotionLevel;
    public int defPotionLevel;
    public int hpPotionLevel;
    public int critPotionLevel;
    public int heartPotionLevel;

    public void InitRuntimeData_AttrPassive()
    {
        // When no save file exists, this empty text is what ResetDataByText receives.
        string saveDataStr = string.Empty;
        if (File.Exists(Config.RuntimeData_PersistentPath + "attrPassive.bytes"))
        {
            byte[] bytes = File.ReadAllBytes(Config.RuntimeData_PersistentPath + "attrPassive.bytes");
            saveDataStr = DataUtils.GetString(bytes);
        }

        ResetDataByText(saveDataStr);
    }

    public void ResetDataByText(string saveDataText)
    {
        RuntimeData_AttrPassive_SaveData data = JsonUtility.FromJson(saveDataText, typeof(RuntimeData_AttrPassive_SaveData)) as RuntimeData_AttrPassive_SaveData;

        // Levels are zeroed first so that text which parses to null leaves no values from an
        // earlier load.
        atkPotionLevel = 0;
        defPotionLevel = 0;
        hpPotionLevel = 0;
        critPotionLevel = 0;
        heartPotionLevel = 0;
        if (data != null)
        {
            atkPotionLevel = data.atkPotionLevel;
            defPotionLevel = data.defPotionLevel;
            hpPotionLevel = data.hpPotionLevel;
            critPotionLevel = data.critPotionLevel;
            heartPotionLevel = data.heartPotionLevel;
        }

        // The weights must be refreshed after every load because the loot table is shared static
        // data and is not part of this save.
        ResetPotionLevel();

        // A file without a version or device stamp is rewritten at once so the next load finds a
        // stamped file. For example, on a first launch with no file, data is null and SaveData
        // writes all-zero levels.
        if (data == null || string.IsNullOrEmpty(data.apkVersion) || string.IsNullOrEmpty(data.deviceUniCode))
        {
            SaveData();
        }
    }

    public void UpgradeATKPotion()
    {
        // At the cap a call changes nothing and does not save. The other Upgrade methods follow
        // the same pattern.
        if (atkPotionLevel >= 2)
            return;

        // The level changes before ResetPotionLevel so the weights match the new level, and
        // SaveData comes last so the file records it.
        atkPotionLevel++;
        ResetPotionLevel();
        SaveData();
    }

    public void UpgradeDEFPotion()
    {
        if (defPotionLevel >= 2)
            return;

        defPotionLevel++;
        ResetPotionLevel();
        SaveData();
    }

    public void UpgradeHPPotion()
    {
        if (hpPotionLevel >= 2)
            return;

        hpPotionLevel++;
        ResetPotionLevel();
        SaveData();
    }

    public void UpgradeCritPotion()
    {
        if (critPotionLevel >= 2)
            return;

        critPotionLevel++;
        ResetPotionLevel();
        SaveData();
    }

    public void UpgradeHeartPotion()
    {
        if (heartPotionLevel >= 2)
            return;

        heartPotionLevel++;
        ResetPotionLevel();
        SaveData();
    }

    /// <summary>
    /// For each listed item id, the hard-mode weight becomes 1 only when its potion's level equals
    /// that id's position in its group of three; otherwise it becomes 0. For example,
    /// atkPotionLevel 1 gives 1052001 weight 0, 1052002 weight 1 and 1052003 weight 0. Items with
    /// ids not listed here keep their weights.
    /// </summary>
    public void ResetPotionLevel()
    {
        for (int i = 0; i < StaticDataManager.lootItemLib.itemList_attrPassive.Length; i++)
        {
            switch (StaticDataManager.lootItemLib.itemList_attrPassive[i].itemId)
            {
                case 1052001:
                    StaticDataManager.lootItemLib.itemList_attrPassive[i].randWeight_Hard = (atkPotionLevel == 0) ? 1 : 0;
                    break;
                case 1052002:
                    StaticDataManager.lootItemLib.itemList_attrPassive[i].randWeight_Hard = (atkPotionLevel == 1) ? 1 : 0;
                    break;
                case 1052003:
                    StaticDataManager.lootItemLib.itemList_attrPassive[i].randWeight_Hard = (atkPotionLevel == 2) ? 1 : 0;
                    break;
                case 1052101:
                    StaticDataManager.lootItemLib.itemList_attrPassive[i].randWeight_Hard = (defPotionLevel == 0) ? 1 : 0;
                    break;
                case 1052102:
                    StaticDataManager.lootItemLib.itemList_attrPassive[i].randWeight_Hard = (defPotionLevel == 1) ? 1 : 0;
                    break;
                case 1052103:
                    StaticDataManager.lootItemLib.itemList_attrPassive[i].randWeight_Hard = (defPotionLevel == 2) ? 1 : 0;
                    break;
                case 1052201:
                    StaticDataManager.lootItemLib.itemList_attrPassive[i].randWeight_Hard = (hpPotionLevel == 0) ? 1 : 0;
                    break;
                case 1052202:
                    StaticDataManager.lootItemLib.itemList_attrPassive[i].randWeight_Hard = (hpPotionLevel == 1) ? 1 : 0;
                    break;
                case 1052203:
                    StaticDataManager.lootItemLib.itemList_attrPassive[i].randWeight_Hard = (hpPotionLevel == 2) ? 1 : 0;
                    break;
                case 1052301:
                    StaticDataManager.lootItemLib.itemList_attrPassive[i].randWeight_Hard = (critPotionLevel == 0) ? 1 : 0;
                    break;
                case 1052302:
                    StaticDataManager.lootItemLib.itemList_attrPassive[i].randWeight_Hard = (critPotionLevel == 1) ? 1 : 0;
                    break;
                case 1052303:
                    StaticDataManager.lootItemLib.itemList_attrPassive[i].randWeight_Hard = (critPotionLevel == 2) ? 1 : 0;
                    break;
            }
        }
    }

    public void SaveData()
    {
        string json = GetSaveDataText();
        SaveDataByText(json);
    }

    public string GetSaveDataText()
    {
        // The stamps are taken from the running device and version on every save, so a loaded file
        // that lacked them gains them here.
        RuntimeData_AttrPassive_SaveData data = new RuntimeData_AttrPassive_SaveData();
        data.deviceUniCode = SystemInfo.deviceUniqueIdentifier;
        data.apkVersion = Config.curAPKVer;
        data.atkPotionLevel = atkPotionLevel;
        data.defPotionLevel = defPotionLevel;
        data.hpPotionLevel = hpPotionLevel;
        data.critPotionLevel = critPotionLevel;
        data.heartPotionLevel = heartPotionLevel;

        string json = JsonUtility.ToJson(data);
        return json;
    }

    public void SaveDataByText(string saveDataText)
    {
        if(!Directory.Exists("attrPassive"))
        {
            Directory.CreateDirectory(Config.RuntimeData_PersistentPath);
        }
        // DataUtils performs the actual write of the JSON text to the save file.
        DataUtils.SaveStringToPath(saveDataText, Config.RuntimeData_PersistentPath + "attrPassive.bytes");
    }
}

/// <summary>
/// Plain data mirror of the save file, whose public fields JsonUtility serializes. apkVersion and
/// deviceUniCode default to empty, so a file missing them makes ResetDataByText rewrite it.
/// </summary>
public class RuntimeData_AttrPassive_SaveData
{
    public int atkPotionLevel;
    public int defPotionLevel;
    public int hpPotionLevel;
    public int critPotionLevel;
    public int heartPotionLevel;
    public string apkVersion = string.Empty;
    public string deviceUniCode = string.Empty;
}
