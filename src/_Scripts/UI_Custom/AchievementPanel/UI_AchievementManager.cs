/*
 * Drives a panel that switches between an achievement tab and a daily mission tab inside one
 * window. Each tab rebuild hides and disposes the pooled rows of both tabs and restyles the two
 * tab buttons. It then takes rows from its pool in display order and fills them from
 * RuntimeDataManager. A shared reward page shows what a claimed achievement or daily mission gave,
 * and isRewardForAchievement records which tab to rebuild when it closes. The daily mission tab
 * runs a one-second coroutine countdown to the next mission; closing the panel stops it, hides
 * everything and returns control to the combat field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_AchievementManager : MonoBehaviour
{
    public Text titleText;

    public GameObject achivementRootGO;
    public Text achievementPointText;
    public Text finishLevelCount_Normal;
    public Text finishLevelCount_Hard;
    public Button achivementBTN;
    public UI_AchievementItem achievementItemPrefab;
    public Transform achievementRoot;
    /// <summary>
    /// Pool of achievement rows created on demand; a row counts as free when its GameObject is
    /// inactive.
    /// </summary>
    [HideInInspector]
    public List<UI_AchievementItem> achievementItemList = new List<UI_AchievementItem>();


    public GameObject dailyMissionRootGO;
    public Button dailyMissionBTN;
    public UI_DailyMissionItem dailyMissionItemPrefab;
    public Transform dailyMissionItemRoot;
    public Text nextMissionText;
    public GameObject getMissionBTNGO;
    /// <summary>
    /// Pool of daily mission rows, reused under the same inactive-means-free rule.
    /// </summary>
    [HideInInspector]
    public List<UI_DailyMissionItem> dailyMissionItemList = new List<UI_DailyMissionItem>();

    public GameObject achievementRewardPage;
    public Text achievementRewardText;
    /// <summary>
    /// Set by whichever reward page was opened last; BTNCallback_CloseAchievementReward reads it to
    /// pick the tab to rebuild.
    /// </summary>
    private bool isRewardForAchievement;

    /// <summary>
    /// Hint prefabs are instantiated fresh under hintRoot on each call rather than pooled.
    /// </summary>
    public UI_AchievementHint achievementHintPrefab;
    public Transform hintRoot;
    public UI_AchievementHint dailyMissionHintPrefab;

    /// <summary>
    /// true rebuilds the achievement tab, false the daily mission tab.
    /// </summary>
    public void UpdateUI_Achievement(bool isShowAchievement)
    {
        if(isShowAchievement)
        {
            ShowUI_Achievement();
        }
        else
        {
            ShowUI_DailyMission();
        }
    }

    /// <summary>
    /// Hides both tabs and every pooled row, clearing their record references; the rows stay in the
    /// pools for reuse.
    /// </summary>
    public void DisposeUI_Achievement()
    {
        this.achivementRootGO.SetActive(false);
        for (int i = 0; i < this.achievementItemList.Count; i++)
        {
            this.achievementItemList[i].DisposeUI_AchievementItem();
            this.achievementItemList[i].gameObject.SetActive(false);
        }

        this.dailyMissionRootGO.SetActive(false);
        for (int i = 0; i < this.dailyMissionItemList.Count; i++)
        {
            this.dailyMissionItemList[i].DisposeUI_DailyMissionItem();
            this.dailyMissionItemList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rows are cleared first so GetAchievementItem hands them out again. If they stayed active,
    /// every rebuild would instantiate new rows alongside the old ones.
    /// </summary>
    public void ShowUI_Achievement()
    {
        this.achivementRootGO.SetActive(true);
        for (int i = 0; i < this.achievementItemList.Count; i++)
        {
            this.achievementItemList[i].DisposeUI_AchievementItem();
            this.achievementItemList[i].gameObject.SetActive(false);
        }

        // The selected tab button is white, not interactable and shifted left (x -694 against
        // -664). The other one is grey, clickable and moved to first sibling so it draws beneath.
        this.achivementBTN.GetComponent<Image>().color = Color.white;
        this.achivementBTN.GetComponent<RectTransform>().anchoredPosition = new Vector2(-694, 228);
        this.achivementBTN.interactable = false;
        this.titleText.text = StaticDataManager.languageLib.GetLanaguage("uiText_TitleName_Achievement");

        this.dailyMissionRootGO.SetActive(false);
        for (int i = 0; i < this.dailyMissionItemList.Count; i++)
        {
            this.dailyMissionItemList[i].DisposeUI_DailyMissionItem();
            this.dailyMissionItemList[i].gameObject.SetActive(false);
        }
        this.dailyMissionBTN.GetComponent<Image>().color = Color.grey;
        this.dailyMissionBTN.GetComponent<RectTransform>().anchoredPosition = new Vector2(-664, -228);
        this.dailyMissionBTN.transform.SetAsFirstSibling();
        this.dailyMissionBTN.interactable = true;

        // Splits records into finished-but-unclaimed and everything else, keeping the original
        // order inside each, so claimable rows come first. finishAchievementCount counts every
        // finished record, claimed or not.
        List<RuntimeData_AchievementItem> unfinishRewardList = new List<RuntimeData_AchievementItem>();
        List<RuntimeData_AchievementItem> otherList = new List<RuntimeData_AchievementItem>();
        int finishAchievementCount = 0;
        for(int i = 0; i < RuntimeDataManager.achievementData.achievementItemList.Count; i++)
        {
            if(RuntimeDataManager.achievementData.achievementItemList[i].isFinished)
            {
                finishAchievementCount++;
                if (!RuntimeDataManager.achievementData.achievementItemList[i].isGetReward)
                {
                    unfinishRewardList.Add(RuntimeDataManager.achievementData.achievementItemList[i]);
                }
                else
                {
                    otherList.Add(RuntimeDataManager.achievementData.achievementItemList[i]);
                }
            }
            else
            {
                otherList.Add(RuntimeDataManager.achievementData.achievementItemList[i]);
            }
        }

        // Shown as finished over total; 5 finished out of 20 reads "5 / 20".
        this.achievementPointText.text = finishAchievementCount + " / " + RuntimeDataManager.achievementData.achievementItemList.Count;
        this.finishLevelCount_Normal.text = string.Format(StaticDataManager.languageLib.GetLanaguage("uiText_Achievement_finishCount_Normal"), RuntimeDataManager.worldData.finishCount_Normal);
        this.finishLevelCount_Hard.text = string.Format(StaticDataManager.languageLib.GetLanaguage("uiText_Achievement_finishCount_Hard"), RuntimeDataManager.worldData.finishCount_Hard);


        // Sizes the scroll content's parent for two items per row. The row count is the item count
        // halved and rounded up, and the height is 250 per row beyond the first two. Example: 7
        // items give 4 rows and a height of (4 - 2) * 250 = 500.
        Vector2 scrollSize = this.achievementRoot.transform.parent.GetComponent<RectTransform>().sizeDelta;
        int row = !(RuntimeDataManager.achievementData.achievementItemList.Count % 2 > 0)
            ? (RuntimeDataManager.achievementData.achievementItemList.Count / 2) : (RuntimeDataManager.achievementData.achievementItemList.Count / 2) + 1;
        scrollSize.y = (row - 2) * 250;
        this.achievementRoot.transform.parent.GetComponent<RectTransform>().sizeDelta = scrollSize;

        // Each row moves to last sibling as it is filled, so layout order follows fill order:
        // unclaimed first, then the rest.
        for(int i = 0; i < unfinishRewardList.Count; i++)
        {
            UI_AchievementItem item = GetAchievementItem();
            item.transform.SetAsLastSibling();
            item.UpdateUI_AchievementItem(unfinishRewardList[i]);
        }

        for(int i = 0; i < otherList.Count; i++)
        {
            UI_AchievementItem item = GetAchievementItem();
            item.transform.SetAsLastSibling();
            item.UpdateUI_AchievementItem(otherList[i]);
        }

        // The reward page is closed on every rebuild, including the rebuild triggered by closing
        // it.
        this.achievementRewardText.text = string.Empty;
        this.achievementRewardPage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the first inactive pooled row after activating it. If none is free, it instantiates
    /// a new row under achievementRoot, resets its scale to one and adds it to the pool.
    /// </summary>
    public UI_AchievementItem GetAchievementItem()
    {
        for (int i = 0; i < this.achievementItemList.Count; i++)
        {
            if (!this.achievementItemList[i].gameObject.activeSelf)
            {
                this.achievementItemList[i].gameObject.SetActive(true);
                return this.achievementItemList[i];
            }
        }

        UI_AchievementItem item = Instantiate(this.achievementItemPrefab, this.achievementRoot);
        item.gameObject.SetActive(true);
        item.transform.localScale = Vector3.one;
        this.achievementItemList.Add(item);
        return item;
    }

    /// <summary>
    /// RecalculateDailyMission(false) runs before anything else so the mission list read below is
    /// current.
    /// </summary>
    public void ShowUI_DailyMission()
    {
        TimeManager.instance.RecalculateDailyMission(false);
        this.achivementRootGO.SetActive(false);
        for (int i = 0; i < this.achievementItemList.Count; i++)
        {
            this.achievementItemList[i].DisposeUI_AchievementItem();
            this.achievementItemList[i].gameObject.SetActive(false);
        }

        this.achivementBTN.GetComponent<Image>().color = Color.grey;
        this.achivementBTN.GetComponent<RectTransform>().anchoredPosition = new Vector2(-664, 228);
        this.achivementBTN.interactable = true;
        this.achivementBTN.transform.SetAsFirstSibling();

        this.dailyMissionRootGO.SetActive(true);
        for (int i = 0; i < this.dailyMissionItemList.Count; i++)
        {
            this.dailyMissionItemList[i].DisposeUI_DailyMissionItem();
            this.dailyMissionItemList[i].gameObject.SetActive(false);
        }
        this.dailyMissionBTN.GetComponent<Image>().color = Color.white;
        this.dailyMissionBTN.GetComponent<RectTransform>().anchoredPosition = new Vector2(-694, -228);
        this.dailyMissionBTN.interactable = false;
        this.titleText.text = StaticDataManager.languageLib.GetLanaguage("uiText_DailyMission_Title");

        // Each slot of dailyMissionList gets a row. Null slots become blank rows and set hasNull,
        // which decides whether the get-mission button may appear.
        bool hasNull = false;
        for(int i = 0; i < RuntimeDataManager.dailyMissionData.dailyMissionList.Length; i++)
        {
            UI_DailyMissionItem item = GetDailyMissionItem();
            item.transform.SetAsLastSibling();
            if (RuntimeDataManager.dailyMissionData.dailyMissionList[i] == null)
            {
                hasNull = true;
                item.UpdateUI_DailyMissionNull();
            }
            else
            {
                item.UpdateUI_DailyMissionItem(RuntimeDataManager.dailyMissionData.dailyMissionList[i]);
            }
        }

        // When TimeManager reports a disconnect, no countdown runs: the disconnect text shows and
        // the get-mission button is hidden.
        if(!TimeManager.isDisconnet)
        {
            double nextMissionTime = TimeManager.GetDailyMissionTimeDif();
            // A positive difference means the next mission is not ready, so the countdown starts
            // one second above it with the button hidden. Otherwise the ready text shows, and the
            // button appears only if at least one slot is empty.
            if (nextMissionTime > 0)
            {

                StartCoroutine(UpdateEverySec(nextMissionTime + 1));
                this.getMissionBTNGO.gameObject.SetActive(false);
            }
            else
            {
                this.nextMissionText.text = StaticDataManager.languageLib.GetLanaguage("uiText_DailyMission_Ready");
                if (hasNull)
                {
                    this.getMissionBTNGO.gameObject.SetActive(true);
                }
                else
                {
                    this.getMissionBTNGO.gameObject.SetActive(false);
                }

            }
        }
        else
        {
            this.nextMissionText.text = StaticDataManager.languageLib.GetLanaguage("uiText_DailyMission_Disconnect");
            this.getMissionBTNGO.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the remaining time, waits one real-time second (unaffected by Time.timeScale), then
    /// restarts itself with one second less. If the value is 1 or below after the wait, it rebuilds
    /// the tab instead, which recomputes missions and timer. Example: starting at 3 it shows 3, 2,
    /// 1, then calls ShowUI_DailyMission.
    /// </summary>
    IEnumerator UpdateEverySec(double curCountdownTimer)
    {
        string nextMissionText = string.Format(StaticDataManager.languageLib.GetLanaguage("uiText_DailyMission_NextMission"), TimeManager.FormatTimeBySec(curCountdownTimer));
        this.nextMissionText.text = nextMissionText;
        yield return new WaitForSecondsRealtime(1);
        if (curCountdownTimer > 1)
        {
            curCountdownTimer--;
            StartCoroutine(UpdateEverySec(curCountdownTimer));
        }
        else
        {
            ShowUI_DailyMission();
        }
    }

    /// <summary>
    /// Same pooling rule as GetAchievementItem, applied to the daily mission pool and root.
    /// </summary>
    public UI_DailyMissionItem GetDailyMissionItem()
    {
        for (int i = 0; i < this.dailyMissionItemList.Count; i++)
        {
            if (!this.dailyMissionItemList[i].gameObject.activeSelf)
            {
                this.dailyMissionItemList[i].gameObject.SetActive(true);
                return this.dailyMissionItemList[i];
            }
        }

        UI_DailyMissionItem item = Instantiate(this.dailyMissionItemPrefab, this.dailyMissionItemRoot);
        item.gameObject.SetActive(true);
        item.transform.localScale = Vector3.one;
        this.dailyMissionItemList.Add(item);
        return item;
    }

    /// <summary>
    /// Opens the shared reward page for a daily mission and flags it so closing returns to the
    /// daily mission tab. Soul rewards read as the soul label, a space and the amount. Item rewards
    /// list each loot name and amount on its own line, skipping ids with no loot item.
    /// </summary>
    public void ShowUI_DailyMissionReward(StaticData_DailyMissionItem staticDailyMissionData)
    {
        this.isRewardForAchievement = false;
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_TalentUpgrade_success");
        this.achievementRewardPage.gameObject.SetActive(true);
        string rewardStr = string.Empty;
        switch (staticDailyMissionData.dailyMissionRewardType)
        {
            case "Soul":
                rewardStr = StaticDataManager.languageLib.GetLanaguage("uiText_Soul") + " " + Fun.GetInt(staticDailyMissionData.dailyMissionRewardValue);
                break;
            case "Item":
                string[] rewardItemList = DataUtils.SplitStringToStringList(staticDailyMissionData.dailyMissionRewardValue);
                for (int i = 0; i < rewardItemList.Length; i++)
                {
                    Vec2 addLootInfo = Fun.GetVec2(rewardItemList[i]);
                    StaticData_LootItem lootItem = StaticDataManager.lootItemLib.GetLootItemById(addLootInfo.x);
                    if (lootItem != null)
                    {
                        rewardStr += lootItem.itemName + " X " + addLootInfo.y + (i == rewardItemList.Length - 1 ? string.Empty : "\n");
                    }
                }
                break;
        }

        this.achievementRewardText.text = rewardStr;
    }

    /// <summary>
    /// Builds the same reward text as UI_AchievementItem, except that souls use the plain soul
    /// label plus amount instead of the format string. It flags the page so closing it rebuilds the
    /// achievement tab.
    /// </summary>
    public void ShowUI_AchievementReward(StaticData_AchievementItem staticAchievementData)
    {
        this.isRewardForAchievement = true;
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_TalentUpgrade_success");
        this.achievementRewardPage.gameObject.SetActive(true);
        string rewardStr = string.Empty;
        switch (staticAchievementData.achievementRewardType)
        {
            case "EquipType":
                {
                    EnumDefine.ENUM_EquipType equipType = (EnumDefine.ENUM_EquipType)Fun.GetInt(staticAchievementData.achievementRewardValue);
                    string equipName = string.Empty;
                    switch (equipType)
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
                    string[] rewardAttrList = DataUtils.SplitStringToStringList(staticAchievementData.achievementRewardValue);
                    for (int i = 0; i < rewardAttrList.Length; i++)
                    {
                        string[] attrInfoList = rewardAttrList[i].Split(new char[] { ':' });
                        // Enum.Parse throws if the name before the colon is not an
                        // ENUM_CombatFieldAttrType member.
                        EnumDefine.ENUM_CombatFieldAttrType attrType = (EnumDefine.ENUM_CombatFieldAttrType)System.Enum.Parse(typeof(EnumDefine.ENUM_CombatFieldAttrType), attrInfoList[0]);
                        float attrValue = Fun.GetFloat(attrInfoList[1]);
                        string addAttrStr = string.Empty;
                        switch (attrType)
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
                        addAttrStr += attrValue > 0 ? " + " : " - ";
                        addAttrStr += Mathf.Abs(attrValue);

                        rewardStr += addAttrStr;
                        rewardStr += i == rewardAttrList.Length - 1 ? string.Empty : "\n";
                    }
                }
                break;
            case "Soul":
                {
                    rewardStr = StaticDataManager.languageLib.GetLanaguage("uiText_Soul") + " " + Fun.GetInt(staticAchievementData.achievementRewardValue);
                }
                break;
            case "Item":
                {
                    string[] rewardItemList = DataUtils.SplitStringToStringList(staticAchievementData.achievementRewardValue);
                    for (int i = 0; i < rewardItemList.Length; i++)
                    {
                        Vec2 addLootInfo = Fun.GetVec2(rewardItemList[i]);
                        StaticData_LootItem lootItem = StaticDataManager.lootItemLib.GetLootItemById(addLootInfo.x);
                        if (lootItem != null)
                        {
                            rewardStr += lootItem.itemName + " X " + addLootInfo.y + (i == rewardItemList.Length - 1 ? string.Empty : "\n");
                        }
                    }
                }
                break;
        }

        this.achievementRewardText.text = rewardStr;
    }

    /// <summary>
    /// Passes true to RecalculateDailyMission, then rebuilds the tab, which runs
    /// RecalculateDailyMission(false) again.
    /// </summary>
    public void BTNCallback_GetMission()
    {
        TimeManager.instance.RecalculateDailyMission(true);
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
        ShowUI_DailyMission();
    }

    /// <summary>
    /// Clears and hides the reward page, then rebuilds the tab it was opened from so the claimed
    /// row shows its new state.
    /// </summary>
    public void BTNCallback_CloseAchievementReward()
    {
        this.achievementRewardText.text = string.Empty;
        this.achievementRewardPage.gameObject.SetActive(false);
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
        if (this.isRewardForAchievement)
        {
            ShowUI_Achievement();
        }
        else
        {
            ShowUI_DailyMission();
        }
    }

    /// <summary>
    /// StopAllCoroutines comes first so the countdown cannot rebuild the daily mission tab after
    /// closing. After restoring the combat field and input, it asks the first
    /// ActiveObject_Achievement in the current zone to recheck its red dot; only that first match
    /// is updated.
    /// </summary>
    public void BTNCallback_Close()
    {
        StopAllCoroutines();
        DisposeUI_Achievement();
        UIManager.instance.ShowUI_CombatField();
        PlayerInput.EnableInput();
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");

        for(int i = 0; i < CombatFieldInfo.instance.curZone.activeObjectList.Count; i++)
        {
            if (CombatFieldInfo.instance.curZone.activeObjectList[i] is ActiveObject_Achievement)
            {
                CombatFieldInfo.instance.curZone.activeObjectList[i].GetComponent<ActiveObject_Achievement>().RecheckRedDot();
                break;
            }
        }
    }

    /// <summary>
    /// Each call creates a new hint instance under hintRoot; this class keeps no reference to it.
    /// </summary>
    public void ShowUI_AchievementHint(RuntimeData_AchievementItem runtimeAchievementData)
    {
        UI_AchievementHint hint = GameObject.Instantiate(this.achievementHintPrefab, this.hintRoot);
        hint.gameObject.SetActive(true);
        hint.UpdateUI_AchievementHint(runtimeAchievementData);
    }

    /// <summary>
    /// Same as the achievement hint, but with the daily mission prefab and filler method.
    /// </summary>
    public void ShowUI_DailyMissionHint(RuntimeData_DailyMissionItem runtimeDailyMissionData)
    {
        UI_AchievementHint hint = GameObject.Instantiate(this.dailyMissionHintPrefab, this.hintRoot);
        hint.gameObject.SetActive(true);
        hint.UpdateUI_DailyMissionHint(runtimeDailyMissionData);
    }
}
