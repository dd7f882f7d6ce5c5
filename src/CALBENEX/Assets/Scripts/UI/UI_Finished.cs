/*
 * Shows the end-of-run result panel and commits the run's outcome to persistent data.
 * Update_FinishedPanel is the entry point: losses and Normal-difficulty wins go straight to
 * DoShowFinishPanel, while other wins first hide the panel, play storyboard page 2 and come back
 * through OnStoryPageFinished. DoShowFinishPanel fills the loot grid, soul count and passive list
 * from the main player. It then writes unlocks, resources, soul and kill data to
 * RuntimeDataManager and saves, and only after that resets the combat field data and deletes its
 * save file. Restart calls Dispose_FinishedPanel to return the pooled loot icons before restarting
 * the game.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections.Generic;

public class UI_Finished : MonoBehaviour {
    public Text finishText;
    public Text soulText;
    public Text inventoryCountText;
    public Transform lootItemRoot;
    public Text passiveCountText;
    public Transform detail_PassiveRoot;
    public UI_PlayerInfo_Detail_PassiveItem detail_PassiveItemPrefab;

    public UI_StoryBoard startStoryBoard;
    public Image blackBG;

    public GameObject inventoryDetailPanelGO;
    public GameObject passivePanelGO;

    /// <summary>
    /// Holds the loot icons taken from UIUtils.GetLootItem in DoShowFinishPanel, so
    /// Dispose_FinishedPanel can hand them back to ObjectPool.
    /// </summary>
    private List<UI_LootItemIcon> lootItemList = new List<UI_LootItemIcon>();
    /// <summary>
    /// Holds the passive rows instantiated from the prefab. They are kept between calls;
    /// DoShowFinishPanel reuses them by index and destroys any surplus.
    /// </summary>
    private List<UI_PlayerInfo_Detail_PassiveItem> detail_PassiveItemList = new List<UI_PlayerInfo_Detail_PassiveItem>();

    public void Update_FinishedPanel(bool isWin)
    {
        if(isWin)
        {
            if(RuntimeDataManager.worldData.curDifficuty == EnumDefine.ENUM_Difficuty.E_Normal)
            {
                DoShowFinishPanel(isWin);
            }
            else
            {
                // The panel is hidden while the storyboard plays. OnStoryPageFinished re-activates
                // it and fills it in as a win.
                this.gameObject.SetActive(false);
                startStoryBoard.gameObject.SetActive(true);
                startStoryBoard.ShowPage2(OnStoryPageFinished);
            }
        }
        else
        {
            DoShowFinishPanel(isWin);
        }

        BGMManager.instance.StartBGM("Audio/BGM/" + (isWin ? "BGM_Win_01" : "BGM_Lose_01") );
    }

    private void OnStoryPageFinished()
    {
        this.gameObject.SetActive(true);
        DoShowFinishPanel(true);
    }

    private void DoShowFinishPanel(bool isWin )
    {
        // Wins get a fully opaque black backdrop and losses a half-transparent one.
        blackBG.color = new Color(0,0,0, isWin ? 1f : 0.5f );

        finishText.text = isWin ? StaticDataManager.languageLib.GetLanaguage("uiText_Finish_victory") : StaticDataManager.languageLib.GetLanaguage("uiText_Finish_failed");

        // Only drops the references; the icons are returned to the pool by Dispose_FinishedPanel.
        lootItemList.Clear();

        int totalItemCount = 0;
        int itemKindCount = 0;
        CombatRole_Player mainPlayer = CombatFieldInfo.instance.mainPlayer;
        foreach (var pair in CombatFieldInfo.instance.mainPlayer.inventory.inventoryDic)
        {
            UI_LootItemIcon item = UIUtils.GetLootItem ();
            item.transform.SetParent(lootItemRoot);
            item.transform.localScale = Vector3.one;
            item.UpdateLootItemHas (pair.Key, true, pair.Value);
            lootItemList.Add(item);

            itemKindCount++;
            totalItemCount += pair.Value;
        }
        inventoryCountText.text = "" + totalItemCount;
        // The height gives kinds/7 + 1 rows of 150 units, with a floor of 535. For example, 10
        // kinds give 2 rows, which is 300, so 535 is used; 30 kinds give 5 rows, which is 750.
        lootItemRoot.GetComponent<RectTransform> ().sizeDelta = new Vector2 (966, Mathf.Max(150 * ( itemKindCount / 7 + 1), 535));

        soulText.text = "" + RuntimeDataManager.combatFieldData.mainPlayerGetSoul;

        TalkingDataUtils.SendData_AddSoul_Combat(RuntimeDataManager.combatFieldData.curLevel, RuntimeDataManager.combatFieldData.mainPlayerGetSoul);

        int show_passive_count = 0;
        for(int i = 0 ; i < mainPlayer.passiveManager.passiveList.Count ; i++)
        {
            StaticData_RolePassiveItem passiveData = mainPlayer.passiveManager.passiveList[i].passiveData;
            // Passives whose ids are in this fixed set are neither listed nor counted in
            // show_passive_count.
            if (passiveData.passiveId == 3012002 || passiveData.passiveId == 3012000 || passiveData.passiveId == 3012001 || passiveData.passiveId == 3012003 || passiveData.passiveId == 3990001 || 
                passiveData.passiveId == 3012102 ||  passiveData.passiveId == 3012100 ||  passiveData.passiveId == 3012101 ||  passiveData.passiveId == 3012103 || passiveData.passiveId == 3990001 ||
                passiveData.passiveId == 3012202 ||  passiveData.passiveId == 3012000 ||   passiveData.passiveId == 3012201 || passiveData.passiveId == 3012203 ||  passiveData.passiveId == 3990002 )
                continue;

            UI_PlayerInfo_Detail_PassiveItem detail_PassiveItem = null;

            // Rows left from an earlier call are reused in order. A new row is instantiated only
            // once the shown count reaches the end of the existing list.
            if(show_passive_count >= detail_PassiveItemList.Count)
            {
                detail_PassiveItem = Instantiate(detail_PassiveItemPrefab);
                detail_PassiveItem.transform.SetParent(detail_PassiveRoot);
                detail_PassiveItem.transform.localScale = Vector3.one;

                detail_PassiveItemList.Add(detail_PassiveItem);
            }
            else
            {
                detail_PassiveItem = detail_PassiveItemList[show_passive_count];
            }

            string passiveName = mainPlayer.passiveManager.passiveList[i].passiveData.passiveName;
            string passiveDes = mainPlayer.passiveManager.passiveList[i].passiveData.passiveDes;

            if (mainPlayer.passiveManager.passiveList[i] is RolePassiveItem_Revive)
            {
                RolePassiveItem_Revive revive = (RolePassiveItem_Revive)mainPlayer.passiveManager.passiveList[i];

                // A revive passive that has already been used gets the localized "isUsed" text
                // appended in brackets to its description.
                if(revive.isUsedRevive)
                {
                    passiveDes += "(" + StaticDataManager.languageLib.GetLanaguage("isUsed") + ")";
                }
            }

            detail_PassiveItem.UpdatePassiveItem(passiveName, passiveDes);

            show_passive_count++;
        }

        // The height gives 200 units per pair of passives, rounded up, with a floor of 584, and it
        // counts the whole passive list, including skipped ids. For example, 7 passives give 3 + 1
        // = 4 rows, which is 800.
        detail_PassiveRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(0, Mathf.Max(584, 200 * (mainPlayer.passiveManager.passiveList.Count / 2 + (mainPlayer.passiveManager.passiveList.Count % 2 == 1 ? 1 : 0))));

        //删除之前多余的
        for(int i = detail_PassiveItemList.Count - 1 ; i >= show_passive_count; i--)
        {
            // Walking down from the end keeps RemoveAt from shifting the rows that are still to be
            // visited.
            Destroy(detail_PassiveItemList[i].gameObject);

            detail_PassiveItemList.RemoveAt(i);
        }

        passiveCountText.text = show_passive_count.ToString();


        //结算背包战利品
        List<Vec2> newResList = new List<Vec2>();
        foreach (var pair in CombatFieldInfo.instance.mainPlayer.inventory.inventoryDic)
        {
            // Each inventory entry becomes a Vec2 of its key and count, and the list is passed to
            // AddResource below.
            newResList.Add(new Vec2(pair.Key, pair.Value));
        }


        //记录新解锁的装备
        for(int i = 0 ; i < RuntimeDataManager.combatFieldData.unlockedEquipList.Count ; i++)
        {
            RuntimeDataManager.equipData.UnlockEquip(RuntimeDataManager.combatFieldData.unlockedEquipList[i]);
        }
        // The unlocks recorded during combat are applied and saved before the combat field data is
        // reset further down.
        RuntimeDataManager.equipData.SaveData();   

        for (int i = 0; i < RuntimeDataManager.combatFieldData.unlockedPassiveList.Count; i++)
        {
            RuntimeDataManager.passiveData.UnlockPassive(RuntimeDataManager.combatFieldData.unlockedPassiveList[i]);
        }
        RuntimeDataManager.passiveData.SaveData();

        RuntimeDataManager.resouceItemData.AddResource(newResList);
        // Stores the player's current soul total, while the panel's soul text shows
        // mainPlayerGetSoul instead.
        RuntimeDataManager.worldData.SetCurSoul(CombatFieldInfo.instance.mainPlayer.soul);
        if(isWin)
        {
            RuntimeDataManager.worldData.SetIsFinished();
        }

        RuntimeDataManager.worldData.UpdateKDData(RuntimeDataManager.combatFieldData.kdData);

        RuntimeDataManager.worldData.SaveRuntimeData();
        RuntimeDataManager.UpdateUserData(false, true, false, true, false, false,false,false);


        //删除战斗数据
        RuntimeDataManager.combatFieldData.ResetRuntimeData_CombatField();
        // This comes after every read of combatFieldData above, so those values are used before
        // the reset; the combat save file is then removed from the persistent path.
        if (File.Exists(Config.RuntimeData_PersistentPath + "combatFieldSaveData.bytes"))
        {
            File.Delete(Config.RuntimeData_PersistentPath + "combatFieldSaveData.bytes");
        }

        //默认隐藏
        inventoryDetailPanelGO.gameObject.SetActive(false);
        passivePanelGO.gameObject.SetActive(false);
        
        // Plays a one-shot start cue and then starts the looping track; Update_FinishedPanel also
        // starts the same track after this method returns.
        SoundCue.PlayPrefabAndDestroy("BGM/" + (isWin ? "BGM_Win_Start" : "BGM_Lose_Start"));
        BGMManager.instance.StartBGM("Audio/BGM/" + (isWin ? "BGM_Win_01" : "BGM_Lose_01") );
    }

    public void Dispose_FinishedPanel()
    {
        for (int i = 0 ; i < lootItemList.Count ; i++)
        {
            // Returns each icon's transform to ObjectPool instead of destroying it.
            ObjectPool.instance.RecycleObject(lootItemList [i].transform);
        }
        lootItemList.Clear();
    }

    public void OnBTNCallback_Restart()
    {
        Dispose_FinishedPanel();

        // Re-enables the combat input panel, then hides this panel and restarts the game through
        // GameStarter.
        UIManager.instance.combatfieldPanel.inputPanel.gameObject.SetActive (true);
        this.gameObject.SetActive (false);

        GameStarter.instance.RestartGame(true, false);

        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
    }


    public void OnBTNCallback_OpenInventory()
    {
        inventoryDetailPanelGO.gameObject.SetActive(true);

        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
    }

    public void OnBTNCallback_CloseInventory()
    {
        inventoryDetailPanelGO.gameObject.SetActive(false);

        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
    }


    public void OnBTNCallback_OpenPassiveList()
    {
        passivePanelGO.gameObject.SetActive(true);

        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
    }

    public void OnBTNCallback_ClosePassiveList()
    {
        passivePanelGO.gameObject.SetActive(false);

        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
    }
}
