/*
 * Holds the count of each resource item from the static loot list and mirrors it to
 * resourceData.bytes as JSON. InitRuntimeData_ResourceItem reads the file and passes its text to
 * ResetDataByText, which keys resourceCount from StaticDataManager.lootItemLib.itemList_resource.
 * Both AddResource overloads update counts and then save the whole table through GetSaveDataText
 * and SaveDataByText.
 */
using UnityEngine;
using System.Collections.Generic;

public class RuntimeData_ResourceItem {
    /// <summary>
    /// Maps item id to count. Only ids from itemList_resource are present, so adds for any other id
    /// are ignored.
    /// </summary>
    public Dictionary<int, int> resourceCount = new Dictionary<int, int>();


    public void InitRuntimeData_ResourceItem() {
        string saveDataText = string.Empty;
        if (System.IO.File.Exists(Config.RuntimeData_PersistentPath + "resourceData.bytes")) {
            byte[] saveData = System.IO.File.ReadAllBytes(Config.RuntimeData_PersistentPath + "resourceData.bytes");
            saveDataText = DataUtils.GetString(saveData);
        }
        ResetDataByText(saveDataText);
    }

    /// <summary>
    /// Counts are taken as saved. Saved ids missing from the static list are dropped, new ones
    /// start at 0, and a repeated static itemId makes Add throw.
    /// </summary>
    public void ResetDataByText(string saveDataText) {
        RuntimeData_ResourceItem_SaveData saveData = JsonUtility.FromJson(saveDataText, typeof(RuntimeData_ResourceItem_SaveData)) as RuntimeData_ResourceItem_SaveData;

        resourceCount.Clear();
        for (int i = 0; i < StaticDataManager.lootItemLib.itemList_resource.Length; i++) {
            int itemId = StaticDataManager.lootItemLib.itemList_resource[i].itemId;

            // 获取资源数量
            int count = 0;

            // 加载本地存储
            if (saveData != null) {
                for (int j = 0; j < saveData.resourceCountList.Count; j++) {
                    if (itemId == saveData.resourceCountList[j].x) {
                        count = saveData.resourceCountList[j].y;
                        break;
                    }
                }
            }

            resourceCount.Add(itemId, count);
        }

        // Resaves when there is no usable save or the version or device stamp is missing.
        if (saveData == null || string.IsNullOrEmpty(saveData.apkVersion) || string.IsNullOrEmpty(saveData.deviceUniCode)) {
            SaveData();
        }
    }

    /// <summary>
    /// Unknown ids read as 0.
    /// </summary>
    public int GetResourceCount(int itemId) {
        if (resourceCount.ContainsKey(itemId))
            return resourceCount[itemId];
        return 0;
    }

    /// <summary>
    /// itemCount is added as given, so a negative value subtracts. Unknown ids cause neither a
    /// change nor a save.
    /// </summary>
    public void AddResource(int itemId, int itemCount) {
        if (resourceCount.ContainsKey(itemId)) {
            resourceCount[itemId] = resourceCount[itemId] + itemCount;

            SaveData();
        }
    }

    /// <summary>
    /// Each Vec2 carries an item id in x and an amount in y. Unknown ids are skipped, and the state
    /// is saved once after the loop, even if nothing matched.
    /// </summary>
    public void AddResource(List<Vec2> itemList) {
        for (int i = 0; i < itemList.Count; i++) {
            if (resourceCount.ContainsKey(itemList[i].x)) {
                resourceCount[itemList[i].x] = resourceCount[itemList[i].x] + itemList[i].y;
            }
        }
        SaveData();
    }

    public void SaveData() {
        // 生成存储文本
        string saveDataText = GetSaveDataText();
        // 存储存档
        SaveDataByText(saveDataText);
    }

    public string GetSaveDataText() {
        RuntimeData_ResourceItem_SaveData saveData = new RuntimeData_ResourceItem_SaveData();
        saveData.deviceUniCode = SystemInfo.deviceUniqueIdentifier;
        saveData.apkVersion = Config.curAPKVer;

        // Counts of 0 or below are not written, so they reload as 0.
        foreach (KeyValuePair<int, int> kv in resourceCount) {
            // 资源数量
            if (kv.Value > 0) {
                saveData.resourceCountList.Add(new Vec2(kv.Key, kv.Value));
            }
        }

        string saveDataText = JsonUtility.ToJson(saveData);
        return saveDataText;
    }

    public void SaveDataByText(string saveDataText) {
        if (!System.IO.Directory.Exists(Config.RuntimeData_PersistentPath)) {
            System.IO.Directory.CreateDirectory(Config.RuntimeData_PersistentPath);
        }

        DataUtils.SaveStringToPath(saveDataText, Config.RuntimeData_PersistentPath + "resourceData.bytes");
    }
}

[System.Serializable]
public class RuntimeData_ResourceItem_SaveData {
    public string apkVersion = string.Empty;
    public string deviceUniCode = string.Empty;
    public List<Vec2> resourceCountList = new List<Vec2>();
}
