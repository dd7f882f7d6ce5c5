/*
 * Renders one daily mission slot. A filled slot shows name, description and reward, plus either a
 * claim button when finished or progress and a delete button when not. An empty slot blanks every
 * text and hides every button. The manager fills it with UpdateUI_DailyMissionItem or
 * UpdateUI_DailyMissionNull. Both button callbacks act on the stored runtime record, then call
 * back into the panel to show the reward page or rebuild the tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_DailyMissionItem : MonoBehaviour
{
    public Text dailyMissionNameText;
    public Text dailyMissionDesText;
    public Text rewardText;
    public Text finishProgressText;
    public GameObject unFinishGO;
    public GameObject getRewardBTN;
    public GameObject delBTN;

    /// <summary>
    /// Null for empty or disposed slots. Both callbacks read dailyMissionId from it, which is why
    /// an empty slot hides both buttons.
    /// </summary>
    private RuntimeData_DailyMissionItem curRuntimeDailyMissionData;

    public void UpdateUI_DailyMissionItem(RuntimeData_DailyMissionItem runtimeDailyMissionData)
    {
        this.curRuntimeDailyMissionData = runtimeDailyMissionData;
        StaticData_DailyMissionItem dailyMissionData = this.curRuntimeDailyMissionData.GetDailyMissionData();

        this.dailyMissionNameText.text = dailyMissionData.dailyMissionName;
        this.dailyMissionDesText.text = dailyMissionData.dailyMissionDes;

        string rewardStr = string.Empty;
        // Only "Soul" and "Item" reward types produce text; any other type leaves the reward text
        // empty.
        switch (dailyMissionData.dailyMissionRewardType)
        {
            case "Soul":
                {
                    rewardStr = string.Format(StaticDataManager.languageLib.GetLanaguage("uiText_DailyMission_Reward_Soul"), Fun.GetInt(dailyMissionData.dailyMissionRewardValue));
                }
                break;
            case "Item":
                {
                    string[] rewardItemList = DataUtils.SplitStringToStringList(dailyMissionData.dailyMissionRewardValue);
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
        this.rewardText.text = rewardStr;

        if (this.curRuntimeDailyMissionData.isFinished)
        {
            this.unFinishGO.SetActive(false);
            this.getRewardBTN.SetActive(true);
            this.delBTN.SetActive(false);
        }
        else
        {
            this.unFinishGO.SetActive(true);
            this.getRewardBTN.SetActive(false);
            this.delBTN.SetActive(true);
            // Progress reads the current count against the static target, e.g. "2 / 5".
            this.finishProgressText.text = this.curRuntimeDailyMissionData.curCount + " / " + dailyMissionData.targetCount;
        }
    }

    public void UpdateUI_DailyMissionNull()
    {
        this.curRuntimeDailyMissionData = null;

        this.dailyMissionNameText.text = string.Empty;
        this.dailyMissionDesText.text = string.Empty;
        this.rewardText.text = string.Empty;
        this.finishProgressText.text = string.Empty;

        this.unFinishGO.SetActive(false);
        this.getRewardBTN.SetActive(false);
        this.delBTN.SetActive(false);
    }

    public void DisposeUI_DailyMissionItem()
    {
        this.curRuntimeDailyMissionData = null;
    }

    /// <summary>
    /// Claims first, then opens the reward page with the mission's static data looked up again from
    /// the stored record.
    /// </summary>
    public void BTNCallback_GetReward()
    {
        RuntimeDataManager.dailyMissionData.GetDailyMissionReward(this.curRuntimeDailyMissionData.dailyMissionId);
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");

        UIManager.instance.achievementPanel.ShowUI_DailyMissionReward(this.curRuntimeDailyMissionData.GetDailyMissionData());
    }

    /// <summary>
    /// Deletes the mission from runtime data and rebuilds the daily mission tab so every slot is
    /// redrawn from the updated list.
    /// </summary>
    public void BTNCallback_Del()
    {
        RuntimeDataManager.dailyMissionData.DeleteDaiyMission(this.curRuntimeDailyMissionData.dailyMissionId);
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");

        UIManager.instance.achievementPanel.ShowUI_DailyMission();
    }
}
