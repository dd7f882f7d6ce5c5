/*
 * Lists every resource item the player owns as clickable icons and routes a click to the detail
 * panel. Init_ItemCrafter walks the resource table in order, takes icons from a reuse pool and
 * sizes the scroll content to fit. OnDisable hides all icons so the next Init_ItemCrafter starts
 * from an empty list. The detail panel calls UpdateCountForItemId after counts change.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_ItemCrafter_Manager : MonoBehaviour
{
    public Transform itemRoot;
    public UI_ItemCrafter_ItemIcon itemPrefab;
    /// <summary>
    /// Pool of instantiated icons; inactive entries are free for reuse and destroyed entries are
    /// pruned when found null.
    /// </summary>
    public List<UI_ItemCrafter_ItemIcon> itemList;

    public Transform selectedGO;

    public UI_ItemCrafter_Detail craftDetailPanel;    
    public GameObject nullItemGO;

    public void Init_ItemCrafter()
    {
        craftDetailPanel.gameObject.SetActive(false);

        int itemCount = 0;
        for (int i = 0; i < StaticDataManager.lootItemLib.itemList_resource.Length; i++)
        {
            int itemId = StaticDataManager.lootItemLib.itemList_resource[i].itemId;
            int has = RuntimeDataManager.resouceItemData.GetResourceCount(itemId);
            // Only items with a positive count are listed.
            if (has > 0)
            {
                UI_ItemCrafter_ItemIcon icon = GetItemIcon();
                icon.UpdateLootItemHas(itemId, true, has, false);
                itemCount++;
                // Placing each icon last keeps the visible order equal to the resource table
                // order, wherever in the pool a reused icon came from.
                icon.transform.SetAsLastSibling();
            }
        }

        // Height is rows of five icons at 140 each plus 50, never below 850. Example: 12 items
        // give 12/5+1 = 3 rows, 470, so 850 is used; 40 items give 9 rows, 1310.
        itemRoot.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(768, Mathf.Max(850, 140 * (itemCount / 5 + 1) + 50));

        selectedGO.gameObject.SetActive(false);
		// The placeholder shows only when nothing is owned.
		nullItemGO.gameObject.SetActive(itemCount == 0);
    }

    public void OnDisable()
    {
        // Runs backwards so RemoveAt does not skip the entry after a removed one.
        for(int i = itemList.Count - 1; i >= 0; i --)
        {
            if(itemList[i] == null)
            {
                itemList.RemoveAt(i);
                continue;
            }
            itemList[i].gameObject.SetActive(false);
        }

        craftDetailPanel.Dispose_ItemCrafter_Detail();
    }

    public void OnUpdate_ItemCrafter_Detail(UI_ItemCrafter_ItemIcon icon)
    {
        // Moves the selection marker onto the clicked icon.
        selectedGO.transform.position = icon.transform.position;

        StaticData_LootItem loot = StaticDataManager.lootItemLib.GetLootItemById(icon.curItemId);
        craftDetailPanel.gameObject.SetActive(true);
        craftDetailPanel.ShowUI_ItemCrafter_Detail(loot);
    }

    /// <summary>
    /// Re-enables player input and returns to the combat field screen.
    /// </summary>
    public void OnBTNCallback_Close()
    {
        PlayerInput.EnableInput();
        UIManager.instance.ShowUI_CombatField();
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
    }

    /// <summary>
    /// Scans from the end, pruning null entries in place and reusing the first inactive icon found;
    /// if none is free it instantiates one under itemRoot.
    /// </summary>
    UI_ItemCrafter_ItemIcon GetItemIcon()
    {
        for(int i = itemList.Count - 1; i >= 0; i--)
        {
            if(itemList[i] == null)
            {
                itemList.RemoveAt(i);
                continue;
            }
            if (!itemList[i].gameObject.activeInHierarchy)
            {
                itemList[i].gameObject.SetActive(true);
                return itemList[i];
            }
        }
        UI_ItemCrafter_ItemIcon item = Instantiate(itemPrefab);
        itemList.Add(item);
        item.transform.SetParent(itemRoot);
        item.transform.localScale = Vector3.one;
        return item;
    }

    /// <summary>
    /// Updates only the first active icon holding the id, rereading its count; if no shown icon
    /// matches, nothing happens.
    /// </summary>
    public void UpdateCountForItemId(int itemId)
    {
        for(int i = 0; i < itemList.Count; i ++)
        {
            if(itemList[i].gameObject.activeInHierarchy && itemList[i].curItemId == itemId)
            {
                int has = RuntimeDataManager.resouceItemData.GetResourceCount(itemId);
                itemList[i].UpdateLootItemHas(itemId, true, has, false);
                return;
            }
        }
    }
}
