/*
 * Loads the role table from RoleLib.bytes under the persistent data path and turns it into an
 * array of StaticData_RoleItem that other code looks up by id. InitGameData splits the file into
 * lines and tab-separated columns, skips the first two lines, and maps each column by a fixed
 * index onto one item field. Compound columns are broken up with the DataUtils splitting helpers.
 * Scalar columns are converted with the Fun helpers. InitGameData must run before GetRoleItemById,
 * because roleList stays null until then. The role name is kept as a language key and resolved
 * through the language library on every read.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class StaticData_RoleLib : GameData
{
    /// <summary>
    /// Filled only by InitGameData, in the same order as the data rows of the file; null before the
    /// first load.
    /// </summary>
    public StaticData_RoleItem[] roleList;

    /// <summary>
    /// Only sets dataName; no file is read here, so an instance is empty until InitGameData is
    /// called.
    /// </summary>
    public StaticData_RoleLib()
    {
        dataName = "StaticData_RoleLib";
    }

    public override void InitGameData()
    {
        base.InitGameData();
        List<StaticData_RoleItem> tmpList = new List<StaticData_RoleItem>();
        
        // File.ReadAllBytes throws if RoleLib.bytes is missing, and the exception leaves roleList
        // unchanged.
        byte[] bytes = File.ReadAllBytes(Config.PersistentPath + "/StaticDataTXT/" + "RoleLib.bytes");
        string txt = DataUtils.GetString(bytes);
        string[] arrayLine = txt.Split('\n');

        // Starts at index 2 because the first two lines of the file are header rows and are never
        // parsed as roles.
        for (int i = 2; i < arrayLine.Length; ++i)
        {
            // Columns are read by fixed position up to index 30, so every data line needs at least
            // 31 tab-separated fields or the indexing throws.
            string[] arrayStr = arrayLine[i].Split('\t');
            StaticData_RoleItem item = new StaticData_RoleItem();
            item.roleId = Fun.GetInt(arrayStr[0]);
            item._roleName = arrayStr[1];
            item.modelResPath = DataUtils.SplitStringToStringList(arrayStr[2]);
            item.bossPortraitPath = arrayStr[3];
            item.modelSize = Fun.GetFloat(arrayStr[4]);
            item.effectSize = Fun.GetFloat(arrayStr[5]);
            item.isBoss = Fun.GetBool(arrayStr[6]);
            item.isDieAnim = Fun.GetBool(arrayStr[7]);
            item.isDieDisappear = Fun.GetBool(arrayStr[8]);
            item.isBlocker = Fun.GetBool(arrayStr[9]);
            item.speed = Fun.GetFloat(arrayStr[10]);
            item.canMove = Fun.GetBool(arrayStr[11]);
            item.canTurnFace = Fun.GetBool(arrayStr[12]);
            item.canAttack = Fun.GetBool(arrayStr[13]);
            item.canBeHit = Fun.GetBool(arrayStr[14]);
            item.canBeHitBack = Fun.GetBool(arrayStr[15]);
            item.canBeHitFly = Fun.GetBool(arrayStr[16]);
            item.canBeHitBreak = Fun.GetBool(arrayStr[17]);
            item.canTakeDamage = Fun.GetBool(arrayStr[18]);
            item.canBeFire = Fun.GetBool(arrayStr[19]);
            item.canBePoison = Fun.GetBool(arrayStr[20]);
            item.canBeFrozen = Fun.GetBool(arrayStr[21]);
            item.canBeShock = Fun.GetBool(arrayStr[22]);
            item.isTriggerBeKill = Fun.GetBool(arrayStr[23]);
            item.moveBrokenObj = arrayStr[24];
            item.lootId = Fun.GetInt(arrayStr[25]);

            // Column 26 holds brace groups: the first lists unlock item ids and the optional
            // second lists unlock passive ids. An empty cell gives two empty arrays, so both
            // fields are never null after loading.
            if (!string.IsNullOrEmpty(arrayStr[26]))
            {
                string[] unlockDataList = DataUtils.SplitStringToStringListBrace(arrayStr[26]);
                string[] unlockItemStr = DataUtils.SplitStringToStringList(unlockDataList[0]);
                item.unlockItemList = new int[unlockItemStr.Length];
                for (int iUnlockItem = 0; iUnlockItem < unlockItemStr.Length; ++iUnlockItem)
                {
                    item.unlockItemList[iUnlockItem] = Fun.GetInt(unlockItemStr[iUnlockItem]);
                }

                // With only one brace group, the passive list becomes an empty array rather than
                // being left null.
                if (unlockDataList.Length > 1)
                {
                    unlockItemStr = DataUtils.SplitStringToStringList(unlockDataList[1]);
                    item.unlockPassiveList = new int[unlockItemStr.Length];
                    for (int iArchieve = 0; iArchieve < unlockItemStr.Length; ++iArchieve)
                    {
                        item.unlockPassiveList[iArchieve] = Fun.GetInt(unlockItemStr[iArchieve]);
                    }
                }
                else
                {
                    item.unlockPassiveList = new int[0];
                }
            }
            else
            {
                item.unlockItemList = new int[0];
                item.unlockPassiveList = new int[0];
            }

            // Column 27 needs at least two brace groups when it is not empty: the first is
            // resourceValue and the second is a list of id:count pairs. For example, an entry 7:3
            // becomes Vec2(7, 3).
            if (!string.IsNullOrEmpty(arrayStr[27]))
            {
                string[] dropValueData = DataUtils.SplitStringToStringListBrace(arrayStr[27]);
                item.resourceValue = Fun.GetInt(dropValueData[0]);

                string[] dropLootListArr = DataUtils.SplitStringToStringList(dropValueData[1]);
                item.resourceLootList = new Vec2[dropLootListArr.Length];
                for (int iLoot = 0; iLoot < dropLootListArr.Length; ++iLoot)
                {
                    string[] dropLootStr = dropLootListArr[iLoot].Split(':');
                    int resId = Fun.GetInt(dropLootStr[0]);
                    int count = Fun.GetInt(dropLootStr[1]);
                    item.resourceLootList[iLoot] = new Vec2(resId, count);
                }
            }
            else
            {
                item.resourceLootList = new Vec2[0];
            }

            // Column 28 must give two flags, in the order normal, then hard; a single value makes
            // visible[1] throw.
            string[] visible = DataUtils.SplitStringToStringList(arrayStr[28]);
            item.isShowInLib = Fun.GetBool(visible[0]);
            item.isShowInLib_Hard = Fun.GetBool(visible[1]);

            // Unlike columns 26, 27 and 30, this column has no empty check, so its content is
            // always handed to the splitter.
            string[] levelCount = DataUtils.SplitStringToStringList(arrayStr[29]);
            item.levelCount = new int[levelCount.Length];
            for (int iLevel = 0; iLevel < levelCount.Length; ++iLevel)
            {
                item.levelCount[iLevel] = Fun.GetInt(levelCount[iLevel]);
            }
            // An empty column gives an empty array, so callers can iterate preloadList without a
            // null check.
            item.preloadList = string.IsNullOrEmpty(arrayStr[30]) ? new string[0] : DataUtils.SplitStringToStringList(arrayStr[30]);
            tmpList.Add(item);
        }
        // The field is replaced only after every row has parsed, so a failure partway through
        // keeps the previous array.
        roleList = tmpList.ToArray();
    }

    /// <summary>
    /// Scans roleList linearly and returns the first match, so with duplicate ids the earlier row
    /// wins. Returns null when no row has the id.
    /// </summary>
    public StaticData_RoleItem GetRoleItemById(int id)
    {
        for (int i = 0; i < roleList.Length; ++i)
        {
            if (roleList[i].roleId == id)
            {
                return roleList[i];
            }
        }
        return null;
    }
}

/// <summary>
/// Holds one parsed row of RoleLib.bytes; every field is public and set directly by
/// StaticData_RoleLib.InitGameData.
/// </summary>
public class StaticData_RoleItem
{
    public int roleId;
    /// <summary>
    /// Holds a language key rather than display text; read roleName for the localized string.
    /// </summary>
    public string _roleName;
    public string[] modelResPath;
    public string bossPortraitPath;
    public float modelSize;
    public float effectSize;
    public bool isBoss;
    public bool isDieAnim;
    public bool isDieDisappear;
    public bool isBlocker;
    public float speed;
    public bool canMove;
    public bool canTurnFace;
    public bool canAttack;
    public bool canBeHit;
    public bool canBeHitBack;
    public bool canBeHitFly;
    public bool canBeHitBreak;
    public bool canTakeDamage;
    public bool canBeFire;
    public bool canBePoison;
    public bool canBeFrozen;
    public bool canBeShock;
    public bool isTriggerBeKill;
    public string damageEventStr;
    public string moveBrokenObj;
    public int lootId;
    /// <summary>
    /// Item ids from the first brace group of column 26; an empty array, not null, when the cell is
    /// empty.
    /// </summary>
    public int[] unlockItemList;
    /// <summary>
    /// Passive ids from the second brace group of column 26; an empty array when that group or the
    /// whole cell is absent.
    /// </summary>
    public int[] unlockPassiveList;
    public int resourceValue;
    /// <summary>
    /// Each entry stores a resource id in the first component and its count in the second.
    /// </summary>
    public Vec2[] resourceLootList;
    /// <summary>
    /// Visibility flag for normal difficulty; isShowInLib_Hard is its hard-difficulty counterpart
    /// from the same column.
    /// </summary>
    public bool isShowInLib;
    public bool isShowInLib_Hard;
    public int[] levelCount;
    public string[] preloadList;

    /// <summary>
    /// Resolves _roleName through languageLib on every access, with no caching, so the result
    /// follows the current language table.
    /// </summary>
    public string roleName
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_roleName);
        }
    }
}
