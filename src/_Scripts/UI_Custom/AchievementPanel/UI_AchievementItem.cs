/*
 * Renders one achievement row. It looks up the static definition for a runtime achievement record
 * and builds a reward description from the definition's reward type and value. Finished
 * achievements then show their claim state, and unfinished ones show a progress string computed
 * from live runtime data. The panel manager pools these rows: it fills them with
 * UpdateUI_AchievementItem and calls DisposeUI_AchievementItem before hiding them.
 * BTNCallback_GetReward reads the stored records, so claiming works only between an update and a
 * dispose, and it hands the static record to the panel's reward page.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_AchievementItem : MonoBehaviour
{
    public Text achievementNameText;
    public Text achievementDesText;
    public Text rewardText;
    /// <summary>
    /// Claim-state objects: after every update exactly one of unFinishGO, getRewardOKGO and
    /// getRewardBTN is active.
    /// </summary>
    public GameObject unFinishGO;
    public GameObject getRewardOKGO;
    public GameObject getRewardBTN;
    public Text finishProgressText;
    /// <summary>
    /// Set by UpdateUI_AchievementItem and cleared by DisposeUI_AchievementItem; the claim callback
    /// reads the achievement id from here.
    /// </summary>
    private RuntimeData_AchievementItem curRuntimeAchievementData;
    /// <summary>
    /// Static definition looked up by the runtime record's achievementId. It supplies texts, reward
    /// data, type and params, and is passed to the reward page on claim.
    /// </summary>
    private StaticData_AchievementItem curStaticAchievementData;


    /// <summary>
    /// The reward text depends only on static data. The progress text is read from several
    /// RuntimeDataManager stores at call time, so the row shows progress only as of the last call.
    /// </summary>
    public void UpdateUI_AchievementItem(RuntimeData_AchievementItem runtimeAchievementData)
    {
        this.curRuntimeAchievementData = runtimeAchievementData;
        // The lookup result is dereferenced right away, so the id must exist in the achievement
        // library.
        this.curStaticAchievementData = StaticDataManager.achievementLib.GetAchievementById(runtimeAchievementData.achievementId);

        this.achievementNameText.text = this.curStaticAchievementData.achievementName;
        this.achievementDesText.text = this.curStaticAchievementData.achievementDes;

        string rewardStr = string.Empty;
        // Reward types are matched as exact strings; an unmatched type leaves the reward text
        // empty.
        switch (this.curStaticAchievementData.achievementRewardType)
        {
            case "EquipType":
                {
                    // The reward value holds an integer that is cast to the equip type enum; only
                    // the shield type has a language key mapped here.
                    EnumDefine.ENUM_EquipType equipType = (EnumDefine.ENUM_EquipType)Fun.GetInt(this.curStaticAchievementData.achievementRewardValue);
                    string equipName = string.Empty;
                    switch(equipType)
                    {
                        case EnumDefine.ENUM_EquipType.E_Weapon_Shield:
                            equipName = "weaponTypeName_HugeShield";
                            break;
                    }

                    rewardStr = StaticDataManager.languageLib.GetLanaguage(equipName);
                }

                break;
            case "Attr":
                {
                    // The reward value is split into entries of the form AttrName:Value. The name
                    // must match an ENUM_CombatFieldAttrType member exactly, because Enum.Parse
                    // throws otherwise.
                    string[] rewardAttrList = DataUtils.SplitStringToStringList(this.curStaticAchievementData.achievementRewardValue);
                    for(int i = 0; i < rewardAttrList.Length; i++)
                    {
                        string[] attrInfoList = rewardAttrList[i].Split(new char[] { ':' });
                        EnumDefine.ENUM_CombatFieldAttrType attrType = (EnumDefine.ENUM_CombatFieldAttrType)System.Enum.Parse(typeof(EnumDefine.ENUM_CombatFieldAttrType), attrInfoList[0]);
                        float attrValue = Fun.GetFloat(attrInfoList[1]);
                        string addAttrStr = string.Empty;
                        switch(attrType)
                        {
                            case EnumDefine.ENUM_CombatFieldAttrType.E_MoveSpeed:
                                addAttrStr = "uiText_Attr_SPD";
                                break;
                            case EnumDefine.ENUM_CombatFieldAttrType.E_MaxHPValue:
                                addAttrStr = "uiText_Attr_HP";
                                break;
                            case EnumDefine.ENUM_CombatFieldAttrType.E_BaseATK:
                                addAttrStr = "uiText_Attr_ATK";
                                break;
                            case EnumDefine.ENUM_CombatFieldAttrType.E_BaseDEF:
                                addAttrStr = "uiText_Attr_DEF";
                                break;
                            case EnumDefine.ENUM_CombatFieldAttrType.E_Crit:
                                addAttrStr = "uiText_Attr_CRT";
                                break;
                            case EnumDefine.ENUM_CombatFieldAttrType.E_CritBonus:
                                addAttrStr = "uiText_Attr_CB";
                                break;
                            case EnumDefine.ENUM_CombatFieldAttrType.E_Cooldown:
                                addAttrStr = "uiText_Attr_CD";
                                break;
                            case EnumDefine.ENUM_CombatFieldAttrType.E_PercentATK:
                                break;
                        }

                        addAttrStr = StaticDataManager.languageLib.GetLanaguage(addAttrStr);
                        // The sign is written separately and the magnitude comes from Mathf.Abs,
                        // so an E_BaseATK entry of -3 renders as the ATK label, " - ", then 3.
                        addAttrStr += attrValue > 0 ? " + " : " - ";
                        addAttrStr += Mathf.Abs(attrValue);

                        rewardStr += addAttrStr;
                        // A newline goes between entries but not after the last, so each attribute
                        // sits on its own line.
                        rewardStr += i == rewardAttrList.Length - 1 ? string.Empty : "\n";
                    }
                }
                break;
            case "Soul":
                {
                    // The soul amount is inserted into a localized format string taken from the
                    // daily mission language key.
                    rewardStr = string.Format(StaticDataManager.languageLib.GetLanaguage("uiText_DailyMission_Reward_Soul"), Fun.GetInt(this.curStaticAchievementData.achievementRewardValue));
                }
                break;
            case "Item":
                {
                    string[] rewardItemList = DataUtils.SplitStringToStringList(this.curStaticAchievementData.achievementRewardValue);
                    for (int i = 0; i < rewardItemList.Length; i++)
                    {
                        // Each entry parses to a Vec2 of loot item id (x) and amount (y); for
                        // example (12, 3) shows the item's name, " X ", then 3.
                        Vec2 addLootInfo = Fun.GetVec2(rewardItemList[i]);
                        StaticData_LootItem lootItem = StaticDataManager.lootItemLib.GetLootItemById(addLootInfo.x);
                        // Entries whose id resolves to no loot item add no text.
                        if (lootItem != null)
                        {
                            rewardStr += lootItem.itemName + " X " + addLootInfo.y + (i == rewardItemList.Length - 1 ? string.Empty : "\n");
                        }
                    }
                }
                break;
        }
        this.rewardText.text = rewardStr;

        // Finished rows show either the claimed mark or the claim button, based on isGetReward;
        // the progress text is not touched in this branch.
        if (runtimeAchievementData.isFinished)
        {
            this.unFinishGO.SetActive(false);
            this.getRewardOKGO.SetActive(runtimeAchievementData.isGetReward);
            this.getRewardBTN.SetActive(!runtimeAchievementData.isGetReward);
        }
        else
        {
            this.unFinishGO.SetActive(true);
            this.getRewardOKGO.SetActive(false);
            this.getRewardBTN.SetActive(false);

            // Progress is derived per achievement type; types not listed here leave
            // finishProgressText unchanged.
            switch(this.curStaticAchievementData.achievementType)
            {
                case EnumDefine.ENUM_AchievementType.E_FinishLevel:
                case EnumDefine.ENUM_AchievementType.E_UnlockItem:
                case EnumDefine.ENUM_AchievementType.E_WeaponFinishGame:
                case EnumDefine.ENUM_AchievementType.E_UnlockHairStyle:
                case EnumDefine.ENUM_AchievementType.E_UnlockWeaponType:
                case EnumDefine.ENUM_AchievementType.E_UnlockTalentId:
                case EnumDefine.ENUM_AchievementType.E_EquipPassive:
                    // One-shot achievement types have no counter, so an unfinished one always
                    // reads "0 / 1".
                    this.finishProgressText.text = "0 / 1";
                    break;
                case EnumDefine.ENUM_AchievementType.E_UpgradePassiveItem:
                    {
                        int lv1Count = 0;
                        int lv2Count = 0;
                        int lv3Count = 0;
                        // Tallies how many passive items sit at exactly level 1, 2 and 3; other
                        // level values are not counted.
                        foreach (KeyValuePair<int, int> kvp in RuntimeDataManager.passiveData.passiveLevelDic)
                        {
                            if (kvp.Value == 1)
                            {
                                lv1Count++;
                            }
                            if (kvp.Value == 2)
                            {
                                lv2Count++;
                            }
                            if (kvp.Value == 3)
                            {
                                lv3Count++;
                            }
                        }

                        // param1 holds the required level followed by the target count.
                        string[] p1List = DataUtils.SplitStringToStringList(this.curStaticAchievementData.param1);
                        int techLevel = Fun.GetInt(p1List[0]);
                        int targetCount = Fun.GetInt(p1List[1]);

                        // Items at or above the required level count, by summing the tallies from
                        // that level up. Example: levels {1, 2, 3, 3} with required level 2 give
                        // lv3Count 2 + lv2Count 1, shown as "3 / target". The ints are added
                        // before any string joins in, because + groups left to right.
                        if(techLevel >= 3)
                        {
                            this.finishProgressText.text = lv3Count + " / " + targetCount;
                        }
                        else if(techLevel == 2)
                        {
                            this.finishProgressText.text = lv3Count + lv2Count + " / " + targetCount;
                        }
                        else if(techLevel == 1)
                        {
                            this.finishProgressText.text = lv3Count + lv2Count + lv1Count + " / " + targetCount;
                        }
                    }
                    break;
                case EnumDefine.ENUM_AchievementType.E_UpgradeWeapon:
                    {
                        int lv1Count = 0;
                        int lv2Count = 0;
                        int lv3Count = 0;
                        // Same level tally and threshold rule as the passive case, applied to the
                        // equipment level dictionary.
                        foreach (KeyValuePair<int, int> kvp in RuntimeDataManager.equipData.equipLevelDic)
                        {
                            if (kvp.Value == 1)
                            {
                                lv1Count++;
                            }
                            if (kvp.Value == 2)
                            {
                                lv2Count++;
                            }
                            if (kvp.Value == 3)
                            {
                                lv3Count++;
                            }
                        }

                        string[] p1List = DataUtils.SplitStringToStringList(this.curStaticAchievementData.param1);
                        int techLevel = Fun.GetInt(p1List[0]);
                        int targetCount = Fun.GetInt(p1List[1]);

                        if (techLevel >= 3)
                        {
                            this.finishProgressText.text = lv3Count + " / " + targetCount;
                        }
                        else if (techLevel == 2)
                        {
                            this.finishProgressText.text = lv3Count + lv2Count + " / " + targetCount;
                        }
                        else if (techLevel == 1)
                        {
                            this.finishProgressText.text = lv3Count + lv2Count + lv1Count + " / " + targetCount;
                        }
                    }
                    break;
                case EnumDefine.ENUM_AchievementType.E_UnlockPet:
                    {
                        int count = 0;
                        // Counts pets whose petLockDic value is false, measured against the target
                        // in param1.
                        foreach (KeyValuePair<int, bool> kvp in RuntimeDataManager.petData.petLockDic)
                        {
                            if (!kvp.Value)
                            {
                                count++;
                            }
                        }

                        int targetCount = Fun.GetInt(this.curStaticAchievementData.param1);
                        this.finishProgressText.text = count + " / " + targetCount;
                    }
                    break;
                case EnumDefine.ENUM_AchievementType.E_KillRole:
                    {
                        int count = 0;
                        // For each role id in param1List, adds the kill count of the first kdData
                        // entry with that role id. Role ids without an entry add nothing, and the
                        // target comes from param2 rather than param1.
                        for(int i = 0; i < this.curStaticAchievementData.param1List.Length; i++)
                        {
                            int roleId = Fun.GetInt(this.curStaticAchievementData.param1List[i]);
                            for(int j = 0; j < RuntimeDataManager.worldData.kdData.Count; j++)
                            {
                                if(RuntimeDataManager.worldData.kdData[j].roleId == roleId)
                                {
                                    count += RuntimeDataManager.worldData.kdData[j].killCount;
                                    break;
                                }
                            }
                        }

                        int targetCount = Fun.GetInt(this.curStaticAchievementData.param2);
                        this.finishProgressText.text = count + " / " + targetCount;
                    }
                    break;
                case EnumDefine.ENUM_AchievementType.E_OtherAchieveFinish:
                    {
                        // param1 lists other achievement ids. Progress is how many of them are
                        // finished out of the list length, so no separate target is read.
                        string[] p1List = DataUtils.SplitStringToStringList(this.curStaticAchievementData.param1);
                        int count = 0;
                        for(int i = 0; i < p1List.Length; i++)
                        {
                            bool isFinish = RuntimeDataManager.achievementData.GetAchievementFinished(Fun.GetInt(p1List[i]));
                            if(isFinish)
                            {
                                count++;
                            }
                        }

                        this.finishProgressText.text = count + " / " + p1List.Length;
                    }
                    break;
                case EnumDefine.ENUM_AchievementType.E_TalentCount:
                    {
                        int count = 0;
                        // Sums the values of all talent entries rather than counting entries, so a
                        // talent at value 3 contributes 3.
                        foreach (KeyValuePair<int, int> kvp in RuntimeDataManager.talentData.talentDic)
                        {
                            count += kvp.Value;
                        }

                        int targetCount = Fun.GetInt(this.curStaticAchievementData.param1);
                        this.finishProgressText.text = count + " / " + targetCount;
                    }
                    break;
                case EnumDefine.ENUM_AchievementType.E_WishPool:
                    {
                        int count = RuntimeDataManager.worldData.wishPoolCount;
                        int targetCount = Fun.GetInt(this.curStaticAchievementData.param1);
                        this.finishProgressText.text = count + " / " + targetCount;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Drops the record references so a pooled row holds no data while hidden; displayed texts stay
    /// until the next update overwrites them.
    /// </summary>
    public void DisposeUI_AchievementItem()
    {
        this.curRuntimeAchievementData = null;
        this.curStaticAchievementData = null;
    }

    /// <summary>
    /// Claims through the runtime achievement store, plays the click sound, then opens the panel's
    /// reward page with this row's static definition. That page is flagged as an achievement
    /// reward, so closing it rebuilds the achievement list and redraws this row.
    /// </summary>
    public void BTNCallback_GetReward()
    {
        RuntimeDataManager.achievementData.GetAchievementReward(this.curRuntimeAchievementData.achievementId);
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");

        UIManager.instance.achievementPanel.ShowUI_AchievementReward(this.curStaticAchievementData);
    }
}
