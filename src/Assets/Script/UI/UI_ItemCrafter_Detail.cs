/*
 * Shows the detail panel for one resource item and performs crafting and dismantling for it, both
 * driven by the item's param2 text. ShowUI_ItemCrafter_Detail stores the item, caches its owned
 * count and fills the dismantle material icons. The Craft and Discraft button callbacks reread
 * param2 from that stored item, check costs and apply all resource changes in one AddResource
 * call. A successful dismantle starts a coroutine that fills a progress bar, lists the gained
 * materials, refreshes the counts in the crafter list and calls ShowUI_ItemCrafter_Detail again so
 * the panel shows the new totals. ShowUI_ItemCrafter_Detail must run before any button callback,
 * since each reads showItemData.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class UI_ItemCrafter_Detail : MonoBehaviour
{
    public Image itemIcon;
    public Text itemNameText;
    public Text itemCountText;

    public GameObject craftGroupGO;
    public GameObject discraftGroupGO;

    public Text craftSoulCostText;
    public Text discraftSoulCostText;

    public Transform craftMatRoot;
    public Transform discraftMatRoot;

    List<UI_LootItemIcon> craftMatList = new List<UI_LootItemIcon>();
    /// <summary>
    /// Pooled icons for the dismantle materials shown in the panel; they go back to ObjectPool
    /// before each rebuild so repeated calls don't stack icons.
    /// </summary>
    List<UI_LootItemIcon> discraftMatList = new List<UI_LootItemIcon>();
    /// <summary>
    /// Pooled icons for the dismantle result view, recycled and rebuilt at the end of each
    /// dismantle animation.
    /// </summary>
    List<UI_LootItemIcon> discraftResultMatList = new List<UI_LootItemIcon>();

    /// <summary>
    /// Item currently shown; set by ShowUI_ItemCrafter_Detail, read by the button callbacks and the
    /// coroutine, and cleared by Dispose_ItemCrafter_Detail.
    /// </summary>
    StaticData_LootItem showItemData;

    /// <summary>
    /// Owned count cached when the panel is shown; OnBTNCallback_Discraft checks this value instead
    /// of querying again, and it is refreshed when the dismantle coroutine reshows the panel.
    /// </summary>
    int curItem_has;

    public GameObject discraftDetailGO;
    public GameObject discraftAnimGO;
    public GameObject discraftResultGO;
    public Image discraftProcessBar;
    public Transform discraftResultMatRoot;

    /// <summary>
    /// Called from the manager's OnDisable; afterwards the callbacks need a new
    /// ShowUI_ItemCrafter_Detail call before showItemData can be read again.
    /// </summary>
    public void Dispose_ItemCrafter_Detail()
    {
        showItemData = null;
    }

    public void ShowUI_ItemCrafter_Detail(StaticData_LootItem loot)
    {
        showItemData = loot;

        // param2 splits into brace groups; in each group element 0 is a tag, "C" for crafting or
        // "D" for dismantling. Crafting reads element 1 as a soul cost and entries from index 2 as
        // id:count, while dismantling reads every entry from index 1 as id:count.
        string[] matList = DataUtils.SplitStringToStringListBrace(loot.param2);

        // Both sections start hidden, so an item without a "D" group shows no dismantle section.
        craftGroupGO.gameObject.SetActive(false);
        discraftGroupGO.gameObject.SetActive(false);

        UIUtils.SetImageLootIcon(itemIcon, loot);
        itemNameText.text = loot.itemName;
        curItem_has = RuntimeDataManager.resouceItemData.GetResourceCount(loot.itemId);
        itemCountText.text = "X" + curItem_has;

        if (matList.Length > 0)
        {
            for (int i = 0; i < matList.Length; i++)
            {
                string[] allList = DataUtils.SplitStringToStringList(matList[i]);
                if (allList.Length > 1)
                {
                    int needSoulCount = Fun.GetInt(allList[1]);
                    if (allList[0].Equals("C"))
                    {//crafting
                    }
                    else if (allList[0].Equals("D"))
                    {//discrafting
                        discraftGroupGO.gameObject.SetActive(true);
                        // The previous icons return to the pool before the new set is built;
                        // without this, switching items would leave the old materials under
                        // discraftMatRoot.
                        for (int j = 0; j < discraftMatList.Count; j++)
                        {
                            ObjectPool.instance.RecycleObject(discraftMatList[j].transform);
                        }
                        discraftMatList.Clear();
                        for (int j = 1; j < allList.Length; j++)
                        {
                            string[] strAfter = allList[j].Split(new char[] { ':' });
                            int itemId = Fun.GetInt(strAfter[0]);
                            // An entry without a ":count" part gives a count of 0.
                            int count = strAfter.Length > 1 ? Fun.GetInt(strAfter[1]) : 0;
                            StaticData_LootItem item = StaticDataManager.lootItemLib.GetLootItemById(itemId);
                            UI_LootItemIcon icon = UIUtils.GetLootItem();
                            icon.UpdateLootItemHas(itemId, true, count, false);
                            discraftMatList.Add(icon);
                            // SetParent keeps world scale by default, so the local scale is reset
                            // to one after moving the icon under the root.
                            icon.transform.SetParent(discraftMatRoot);
                            icon.transform.localScale = Vector3.one;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks soul and every material of the first "C" group before changing anything, so a refused
    /// craft leaves resources and soul untouched. Example: elements C, 50, 101:2, 102:1 with 60
    /// soul and enough materials give deleteList (101,-2), (102,-1), then (item,+1), and soul drops
    /// to 10.
    /// </summary>
    public void OnBTNCallback_Craft()
    {
        bool canCraft = true;
        // Signed deltas as (item id, amount), applied together by AddResource: costs negative, the
        // crafted item positive.
        List<Vec2> deleteList = new List<Vec2>();
        int needSoulCost = 0;
        string[] matList = DataUtils.SplitStringToStringListBrace(showItemData.param2);
        if (matList.Length > 0)
        {
            for (int i = 0; i < matList.Length; i++)
            {
                string[] allList = DataUtils.SplitStringToStringList(matList[i]);
                if (allList.Length > 1 && allList[0].Equals("C"))
                {
                    needSoulCost = Fun.GetInt(allList[1]);

                    if (CombatFieldInfo.instance.mainPlayer.soul < needSoulCost)
                    {
                        canCraft = false;
                        break;
                    }
                    // Entries start at index 2 because index 1 holds the soul cost.
                    for (int j = 2; j < allList.Length; j++)
                    {
                        string[] costParts = allList[j].Split(new char[]{ ':' });
                        int itemId = Fun.GetInt(costParts[0]);
                        int costCount = costParts.Length > 1 ? Fun.GetInt(costParts[1]) : 0;
                        int ownedCount = RuntimeDataManager.resouceItemData.GetResourceCount(itemId);
                        // One short material refuses the whole craft; entries already collected
                        // are dropped with deleteList.
                        if (ownedCount < costCount)
                        {
                            canCraft = false;
                            break;
                        }
                        deleteList.Add(new Vec2(itemId, -costCount));
                    }
                    // Only the first "C" group is used; later groups are ignored.
                    break;
                }
            }
        }

        if (canCraft)
        {
            deleteList.Add(new Vec2(showItemData.itemId, 1));

            RuntimeDataManager.resouceItemData.AddResource(deleteList);
            int curSoul = CombatFieldInfo.instance.mainPlayer.soul;
            // Clamped at 0 so the stored soul cannot go negative.
            curSoul = Mathf.Max(0, curSoul - needSoulCost);
            CombatFieldInfo.instance.mainPlayer.SetSoul(curSoul);
            // The new soul value is written both to the player and to the saved world data.
            RuntimeDataManager.worldData.SetCurSoul(curSoul, true);
            SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_CraftEquip_success");
            // Reports the spent soul under a key built from the crafted item's id.
            TalkingDataUtils.SendData_CostSoul("itemCraft_" + showItemData.itemId, needSoulCost, 1);
        }
        else
        {//can not craft
            SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Error");
        }
    }

    /// <summary>
    /// Dismantles one copy of the shown item: gains every id:count entry of the "D" groups and
    /// loses one of the item in a single AddResource call, then plays the result animation.
    /// Requires the cached curItem_has to be above zero.
    /// </summary>
    public void OnBTNCallback_Discraft()
    {
        if (curItem_has > 0)
        {
            bool canDiscraft = true;
            List<Vec2> addList = new List<Vec2>();
            string[] matList = DataUtils.SplitStringToStringListBrace(showItemData.param2);
            if (matList.Length > 0)
            {
                // Unlike crafting, this loop does not stop at the first matching group, so
                // materials from every "D" group are added.
                for (int i = 0; i < matList.Length; i++)
                {
                    string[] allList = DataUtils.SplitStringToStringList(matList[i]);
                    if (allList.Length > 1 && allList[0].Equals("D"))
                    {
                        for (int j = 1; j < allList.Length; j++)
                        {
                            string[] strAfter = allList[j].Split(new char[] { ':' });
                            int itemId = Fun.GetInt(strAfter[0]);
                            int count = strAfter.Length > 1 ? Fun.GetInt(strAfter[1]) : 0;

                            addList.Add(new Vec2(itemId, count));
                        }
                    }
                }
            }

            if (canDiscraft)
            {
                // The -1 removes the dismantled copy in the same AddResource call as the gains.
                addList.Add(new Vec2(showItemData.itemId, -1));
                RuntimeDataManager.resouceItemData.AddResource(addList);

                //play discraft anim                
                StartDiscraft();
                SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
            }
            else
            {//can not craft
                SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Error");
            }
        }
        else
        {//can not craft
            SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Error");
        }
    }

    /// <summary>
    /// Opens the dismantle overlay in its animation state with the result view hidden; the
    /// coroutine swaps the two when the bar is full.
    /// </summary>
    public void StartDiscraft()
    {
        discraftDetailGO.gameObject.SetActive(true);
        discraftAnimGO.gameObject.SetActive(true);
        discraftResultGO.gameObject.SetActive(false);
        StartCoroutine(ShowDiscraftAnim());
    }

    /// <summary>
    /// Adds TimeManager.deltaTime to the bar each frame, so it fills after one second of that
    /// clock, then clamps to exactly 1 because the last step can overshoot (0.98 + 0.033 = 1.013).
    /// </summary>
    IEnumerator ShowDiscraftAnim()
    {
        float curProgress = 0;
        discraftProcessBar.fillAmount = curProgress;

        while (curProgress < 1)
        {
            curProgress += TimeManager.deltaTime;
            discraftProcessBar.fillAmount = curProgress;
            yield return null;
        }
        curProgress = 1;
        discraftProcessBar.fillAmount = curProgress;

        //show result
        discraftAnimGO.gameObject.SetActive(false);
        discraftResultGO.gameObject.SetActive(true);

        // Icons from an earlier dismantle go back to the pool before the new result is listed.
        for (int j = 0; j < discraftResultMatList.Count; j++)
        {
            ObjectPool.instance.RecycleObject(discraftResultMatList[j].transform);
        }
        discraftResultMatList.Clear();

        // Rebuilds from the same "D" groups OnBTNCallback_Discraft used, so the result view
        // matches what was added.
        string[] discraftList = DataUtils.SplitStringToStringListBrace(showItemData.param2);
        if (discraftList.Length > 0)
        {
            for (int i = 0; i < discraftList.Length; i++)
            {
                string[] allList = DataUtils.SplitStringToStringList(discraftList[i]);
                if (allList.Length > 1 && allList[0].Equals("D"))
                {
                    for (int j = 1; j < allList.Length; j++)
                    {
                        string[] strAfter = allList[j].Split(new char[] { ':' });
                        int itemId = Fun.GetInt(strAfter[0]);
                        int count = strAfter.Length > 1 ? Fun.GetInt(strAfter[1]) : 0;

                        StaticData_LootItem item = StaticDataManager.lootItemLib.GetLootItemById(itemId);
                        // Refreshes the list icon of each gained material; only an icon already
                        // shown in the list is updated.
                        UIManager.instance.itemCrafterPanel.UpdateCountForItemId(itemId);

                        UI_LootItemIcon icon = UIUtils.GetLootItem();
                        icon.UpdateLootItemHas(itemId, true, count, false);
                        discraftResultMatList.Add(icon);
                        icon.transform.SetParent(discraftResultMatRoot);
                        icon.transform.localScale = Vector3.one;
                    }
                }
            }
        }

        // Updates the dismantled item's list count, then reshows the panel, which recaches
        // curItem_has so a further dismantle checks the new count.
        UIManager.instance.itemCrafterPanel.UpdateCountForItemId(showItemData.itemId);
        ShowUI_ItemCrafter_Detail(showItemData);
    }

    /// <summary>
    /// Hides the whole dismantle overlay, result view included.
    /// </summary>
    public void OnBTNCallback_OnCloseDiscraftResult()
    {
        discraftDetailGO.gameObject.SetActive(false);
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
    }
}
