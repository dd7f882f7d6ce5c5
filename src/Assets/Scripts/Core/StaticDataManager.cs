/*
 * Holds every static game table as a static field and builds them from tab-separated text files
 * under Config.PersistentPath/StaticDataTXT. InitLanguage must run before InitStaticData, because
 * InitStaticData registers languageLib first in gameDataList. InitStaticData only constructs the
 * other libraries and registers them in a fixed order; each one's rows are filled when its
 * InitGameData runs. Each table's InitGameData splits the text on '\n', skips the first two lines,
 * splits each remaining line on '\t', and reads columns by fixed index into item objects. Items
 * look up their display names through languageLib each time they are read.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class StaticDataManager
{
    public static StaticData_Language languageLib;
    public static StaticData_WeaponAnimLib weaponAnimLib;
    public static StaticData_LootItemLib lootItemLib;
    public static StaticData_LootWeightLib lootWeightLib;
    public static StaticData_RoleAIActionItemLib roleAIActionItemLib;
    public static StaticData_RoleAILib roleAILib;
    public static StaticData_RoleLib roleLib;
    public static StaticData_RoleAttrLib roleAttrLib;
    public static StaticData_BuffLib buffLib;
    public static StaticData_RolePassiveLib passiveLib;
    public static StaticData_SkillLib skillLib;
    public static StaticData_EquipmentLib equipmentLib;
    public static StaticData_EquipmentEnchantLib equipmentEnchantLib;
    public static StaticData_ProjectileLib projectileLib;
    public static StaticData_HairStyleLib hairStyleLib;
    public static StaticData_TalentLib talentLib;
    public static StaticData_TalentMap talentMapLib;
    public static StaticData_SceneLib sceneLib;
    public static StaticData_FollowPetLib followpetLib;
    public static StaticData_StoreProductLib storeProductLib;
    public static StaticData_AchievementLib achievementLib;
    public static StaticData_DailyMissionLib dailyMissionLib;

    /// <summary>
    /// Registration list in the order InitStaticData adds entries. languageLib is always first.
    /// </summary>
    public static List<GameData> gameDataList;

    /// <summary>
    /// Creates and fills the language table on its own, so text lookups work before the other
    /// tables exist.
    /// </summary>
    public static void InitLanguage()
    {
        languageLib = new StaticData_Language();
        languageLib.InitGameData();
    }

    public static void InitStaticData()
    {

        // A new list is made on every call, so calling this again drops earlier registrations and
        // creates new library objects.
        gameDataList = new List<GameData>();
        gameDataList.Add(languageLib);

        weaponAnimLib = new StaticData_WeaponAnimLib();
        gameDataList.Add(weaponAnimLib);
        lootItemLib = new StaticData_LootItemLib();
        gameDataList.Add(lootItemLib);
        lootWeightLib = new StaticData_LootWeightLib();
        gameDataList.Add(lootWeightLib);



        skillLib = new StaticData_SkillLib();
        gameDataList.Add(skillLib);



        roleAIActionItemLib = new StaticData_RoleAIActionItemLib();
        gameDataList.Add(roleAIActionItemLib);
        roleAILib = new StaticData_RoleAILib();
        gameDataList.Add(roleAILib);
        roleLib = new StaticData_RoleLib();
        gameDataList.Add(roleLib);



        roleAttrLib = new StaticData_RoleAttrLib();
        gameDataList.Add(roleAttrLib);
        buffLib = new StaticData_BuffLib();
        gameDataList.Add(buffLib);
        passiveLib = new StaticData_RolePassiveLib();
        gameDataList.Add(passiveLib);

        equipmentLib = new StaticData_EquipmentLib();
        gameDataList.Add(equipmentLib);
        equipmentEnchantLib = new StaticData_EquipmentEnchantLib();
        gameDataList.Add(equipmentEnchantLib);

        projectileLib = new StaticData_ProjectileLib();
        gameDataList.Add(projectileLib);

        hairStyleLib = new StaticData_HairStyleLib();
        gameDataList.Add(hairStyleLib);

        talentLib = new StaticData_TalentLib();
        gameDataList.Add(talentLib);
        talentMapLib = new StaticData_TalentMap();
        gameDataList.Add(talentMapLib);

        sceneLib = new StaticData_SceneLib();
        gameDataList.Add(sceneLib);

        followpetLib = new StaticData_FollowPetLib();
        gameDataList.Add(followpetLib);

        storeProductLib = new StaticData_StoreProductLib();
        gameDataList.Add(storeProductLib);

        achievementLib = new StaticData_AchievementLib();
        gameDataList.Add(achievementLib);

        dailyMissionLib = new StaticData_DailyMissionLib();
        gameDataList.Add(dailyMissionLib);
    }
}
/// <summary>
/// Achievement table loaded from AchievementLib.bytes, with a second array holding only
/// E_OtherAchieveFinish entries.
/// </summary>
public class StaticData_AchievementLib : GameData
{
    public StaticData_AchievementItem[] achievementList;

    public StaticData_AchievementItem[] type_other_achievementList;

    public StaticData_AchievementLib()
    {
        // dataName is set in each constructor; the other libraries below follow the same pattern.
        dataName = "StaticData_AchievementLib";
    }

    public override void InitGameData()
    {
        base.InitGameData();
        List<StaticData_AchievementItem> tempList = new List<StaticData_AchievementItem>();



        List<StaticData_AchievementItem> tempList_other = new List<StaticData_AchievementItem>();


        // Throws if the file is missing, since File.ReadAllBytes has no fallback here.
        byte[] textBytes = File.ReadAllBytes(Config.PersistentPath + "/StaticDataTXT/AchievementLib.bytes");
        string text = DataUtils.GetString(textBytes);
        string[] sArr = text.Split(new char[] { '\n' });
        // Starts at index 2, so the first two lines of the file are never read as data.
        for (int i = 2; i < sArr.Length; i++)
        {
            string[] ssArr = sArr[i].Split(new char[] { '\t' });
            StaticData_AchievementItem tempItem = new StaticData_AchievementItem();
            tempItem.achievementId = Fun.GetInt(ssArr[0]);
            tempItem._achievementName = ssArr[1];
            tempItem._achievementDes = ssArr[2];
            // The type column holds the enum's numeric value, converted with Fun.GetInt.
            tempItem.achievementType = (EnumDefine.ENUM_AchievementType)Fun.GetInt(ssArr[3]);
            tempItem.achievementIcon = ssArr[4];
            tempItem.achievementRewardType = ssArr[5];
            tempItem.achievementRewardValue = ssArr[6];
            tempItem.param1 = ssArr[7];
            // param1 is kept both as raw text, which AddWishPoolCount reads as a number, and as a
            // split list.
            tempItem.param1List = DataUtils.SplitStringToStringList(ssArr[7]);
            tempItem.param2 = ssArr[8];


            tempList.Add(tempItem);

            if (tempItem.achievementType == EnumDefine.ENUM_AchievementType.E_OtherAchieveFinish)
            {
                tempList_other.Add(tempItem);
            }
        }

        achievementList = tempList.ToArray();
        // Subset of achievementList with the same item objects, so both arrays see any change to
        // an item.
        type_other_achievementList = tempList_other.ToArray();
    }

    /// <summary>
    /// Linear search by id. Returns null when nothing matches.
    /// </summary>
    public StaticData_AchievementItem GetAchievementById(int id)
    {
        for (int i = 0; i < achievementList.Length; i++)
        {
            if (achievementList[i].achievementId == id)
            {
                return achievementList[i];
            }
        }

        return null;
    }
}

public class StaticData_AchievementItem
{
    public int achievementId;
    public string _achievementName;
    public string _achievementDes;
    public EnumDefine.ENUM_AchievementType achievementType;
    public string achievementIcon;
    public string achievementRewardType;
    public string achievementRewardValue;
    public string param1;
    public string param2;




    public string[] param1List;

    /// <summary>
    /// Column 1 is a language key, resolved through languageLib on every read.
    /// </summary>
    public string achievementName
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_achievementName);
        }
    }
    public string achievementDes
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_achievementDes);
        }
    }
}
/// <summary>
/// Buff table loaded from BuffLib.bytes, with fourteen columns read per row.
/// </summary>
public class StaticData_BuffLib : GameData
{
    public StaticData_BuffItem[] buffList;

    public StaticData_BuffLib()
    {
        dataName = "StaticData_BuffLib";
    }

    public override void InitGameData()
    {
        base.InitGameData();

        List<StaticData_BuffItem> tempList = new List<StaticData_BuffItem>();

        byte[] textBytes = File.ReadAllBytes(Config.PersistentPath + "/StaticDataTXT/BuffLib.bytes");
        string text = DataUtils.GetString(textBytes);
        string[] sArr = text.Split(new char[] { '\n' });
        for (int i = 2; i < sArr.Length; i++)
        {
            string[] ssArr = sArr[i].Split(new char[] { '\t' });
            StaticData_BuffItem tempItem = new StaticData_BuffItem();
            tempItem.buffId = Fun.GetInt(ssArr[0]);
            tempItem._buffName = ssArr[1];
            tempItem._buffDes = ssArr[2];
            tempItem.isDebuff = Fun.GetBool(ssArr[3]);
            // Unlike the achievement type, this column holds the enum member's name and is parsed
            // with Enum.Parse, which throws on an unknown name.
            tempItem.buffType = (EnumDefine.ENUM_CombatFieldBuffType)System.Enum.Parse(typeof(EnumDefine.ENUM_CombatFieldBuffType), ssArr[4]);
            tempItem.buffMaxStack = Fun.GetInt(ssArr[5]);
            tempItem.buffDuration = Fun.GetInt(ssArr[6]);
            tempItem.buffTick = Fun.GetInt(ssArr[7]);

            // Column 8 holds a slot name followed by a resource path, split by
            // DataUtils.SplitStringToStringList. An empty column gives slot E_Root and an empty
            // path.
            if(ssArr[8].Length > 0)
            {
                string[] effectParts = DataUtils.SplitStringToStringList(ssArr[8]);
                tempItem.effectSlotType = (EnumDefine.ENUM_RoleEffectSlotType)System.Enum.Parse(typeof(EnumDefine.ENUM_RoleEffectSlotType), effectParts[0]);
                tempItem.effectResPath = effectParts[1];
            }
            else
            {
                tempItem.effectSlotType = EnumDefine.ENUM_RoleEffectSlotType.E_Root;
                tempItem.effectResPath = string.Empty;
            }
            tempItem.tickResPath = ssArr[9];
            tempItem.sfxResPath = ssArr[10];
            tempItem.tickSfxResPath = ssArr[11];
            tempItem.param1 = ssArr[12];
            tempItem.param2 = ssArr[13];

            tempList.Add(tempItem);
        }

        buffList = tempList.ToArray();
    }

    /// <summary>
    /// Linear search by buffId. Returns null when absent.
    /// </summary>
    public StaticData_BuffItem GetBuffById(int id)
    {
        for (int i = 0; i < buffList.Length; i++)
        {
            if (buffList[i].buffId == id)
            {
                return buffList[i];
            }
        }

        return null;
    }
}

public class StaticData_BuffItem
{
    public int buffId;
    public string _buffName;
    public string _buffDes;
    public bool isDebuff;
    public EnumDefine.ENUM_CombatFieldBuffType buffType;
    public int buffMaxStack;
    public int buffDuration;
    public int buffTick;
    public EnumDefine.ENUM_RoleEffectSlotType effectSlotType;
    public string effectResPath;
    public string tickResPath;
    public string sfxResPath;
    public string tickSfxResPath;
    public string param1;
    public string param2;
    public string buffName
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_buffName);
        }
    }
    public string buffDes
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_buffDes);
        }
    }
}

/// <summary>
/// Daily mission definitions loaded from DailyMissionLib.bytes. Column 8 is the count a mission
/// needs.
/// </summary>
public class StaticData_DailyMissionLib : GameData
{
    public StaticData_DailyMissionItem[] dailyMissionList;

    public StaticData_DailyMissionLib()
    {
        dataName = "StaticData_DailyMissionLib";
    }

    public override void InitGameData()
    {
        base.InitGameData();

        List<StaticData_DailyMissionItem> tempList = new List<StaticData_DailyMissionItem>();
        byte[] textBytes = File.ReadAllBytes(Config.PersistentPath + "/StaticDataTXT/DailyMissionLib.bytes");
        string text = DataUtils.GetString(textBytes);
        string[] sArr = text.Split(new char[] { '\n' });
        for (int i = 2; i < sArr.Length; i++)
        {
            string[] ssArr = sArr[i].Split(new char[] { '\t' });
            StaticData_DailyMissionItem tempItem = new StaticData_DailyMissionItem();
            tempItem.dailyMissionId = Fun.GetInt(ssArr[0]);
            tempItem._dailyMissionName = ssArr[1];
            tempItem._dailyMissionDes = ssArr[2];
            // Numeric enum value, as with achievements. AddWishPoolCount compares against
            // E_WishPool.
            tempItem.dailyMissionType = (EnumDefine.ENUM_DailyMissionType)Fun.GetInt(ssArr[3]);
            tempItem.dailyMissionIcon = ssArr[4];
            tempItem.dailyMissionRewardType = ssArr[5];
            tempItem.dailyMissionRewardValue = ssArr[6];
            tempItem.param1 = ssArr[7];
            tempItem.param1List = DataUtils.SplitStringToStringList(ssArr[7]);
            tempItem.targetCount = Fun.GetInt(ssArr[8]);

            tempList.Add(tempItem);
        }

        dailyMissionList = tempList.ToArray();
    }

    /// <summary>
    /// Skips null slots and returns null when no id matches.
    /// </summary>
    public StaticData_DailyMissionItem GetDailyMissionDataById(int id)
    {
        for (int i = 0; i < dailyMissionList.Length; i++)
        {
            if(dailyMissionList[i] != null)
            {
                if (dailyMissionList[i].dailyMissionId == id)
                {
                    return dailyMissionList[i];
                }
            }
        }

        return null;
    }
}

public class StaticData_DailyMissionItem
{
    public int dailyMissionId;
    public string _dailyMissionName;
    public string _dailyMissionDes;
    public EnumDefine.ENUM_DailyMissionType dailyMissionType;
    public string dailyMissionIcon;
    public string dailyMissionRewardType;
    public string dailyMissionRewardValue;
    public string param1;
    public int targetCount;

    public string[] param1List;

    public string dailyMissionName
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_dailyMissionName);
        }
    }
    public string dailyMissionDes
    {
        get
        {
            return StaticDataManager.languageLib.GetLanaguage(_dailyMissionDes);
        }
    }
}

/// <summary>
/// Weighted pool of enchant strings. Only rows with positive weight are kept, and totalWeight is
/// their sum.
/// </summary>
public class StaticData_EquipmentEnchantLib : GameData
{
    public int totalWeight = 0;
    public StaticData_EquipmentEnchantItem[] enchantList;

    public StaticData_EquipmentEnchantLib()
    {
        dataName = "StaticData_EquipmentEnchantLib";
    }

    public override void InitGameData()
    {
        base.InitGameData();

        List<StaticData_EquipmentEnchantItem> tempList = new List<StaticData_EquipmentEnchantItem>();
        // Reset before loading so that reloading does not add onto the previous total.
        totalWeight = 0;
        byte[] textBytes = File.ReadAllBytes(Config.PersistentPath + "/StaticDataTXT/EquipmentEnchantLib.bytes");
        string text = DataUtils.GetString(textBytes);
        string[] sArr = text.Split(new char[] { '\n' });
        for (int i = 2; i < sArr.Length; i++)
        {
            string[] ssArr = sArr[i].Split(new char[] { '\t' });
            int weight = Fun.GetInt(ssArr[2]);
            // Rows with zero or negative weight are left out entirely, so they cannot be rolled
            // and do not count toward totalWeight.
            if(weight > 0)
            {
                StaticData_EquipmentEnchantItem tempItem = new StaticData_EquipmentEnchantItem();
                tempItem.enchantId = Fun.GetInt(ssArr[0]);
                tempItem.enchantStr = ssArr[1];
                tempItem.enchantWeight = weight;

                totalWeight += weight;

                tempList.Add(tempItem);
            }
        }

        enchantList = tempList.ToArray();
    }

    /// <summary>
    /// Rolls an integer in [0,totalWeight), since the int overload of Random.Range excludes the
    /// maximum. It then subtracts weights in list order until the roll falls inside one. For
    /// example, with weights [5,3,2] and a roll of 6, the first entry leaves 1, which is under 3,
    /// so the second enchant is returned.
    /// </summary>
    public string GetRandomEnchant()
    {
        int rand = Random.Range(0, totalWeight);
        for(int i = 0;i < enchantList.Length;i++)
        {
            if(rand < enchantList[i].enchantWeight)
            {
                return enchantList[i].enchantStr;
            }
            else
            {
                rand -= enchantList[i].enchantWeight;
            }
        }

        // Reached only if the loop finds no match, for example when enchantList is empty.
        return string.Empty;
    }
}

public class StaticData_EquipmentEnchantItem
{
    public int enchantId;
    public string enchantStr;
    public int enchantWeight;
}
