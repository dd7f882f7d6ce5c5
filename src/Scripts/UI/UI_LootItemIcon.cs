/*
 * Shows one loot item slot. Each UpdateLootItem variant sets the icon and name, plus a count text
 * that is the stored count, have/need, or a count the caller gives. Each also remembers the item
 * id and can evaluate the red dot that marks a craftable item. The craft button opens the craft
 * view only when the last update enabled crafting.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UI_LootItemIcon : MonoBehaviour
{
	public Image icon;
	public Text nameText;
	public Text storageCountText;
	public Image redDot;

    public int curItemId;

    // 是否展示制作
    private bool canShowCraft = false;

	/// <summary>
	/// 更新物品
	/// </summary>
	/// <param name="itemId">Item id.</param>
	public virtual void UpdateLootItem(int itemId, bool showCount, bool showCraft = false)
	{
		// curItemId is the item the craft button later opens.
		curItemId = itemId;
		StaticData_LootItem lootData = StaticDataManager.lootItemLib.GetLootItemById(itemId);
		
		// The icon is sized to 80 units on its longer side.
		UIUtils.SetImageLootIcon(icon, lootData, 80f, 1f);

		nameText.text = lootData.itemName;
		storageCountText.gameObject.SetActive(showCount);
		storageCountText.color = Color.white;
		// The count comes from the runtime resource store, not from the caller.
		storageCountText.text = string.Empty + RuntimeDataManager.resouceItemData.GetResourceCount(itemId);
        redDot.gameObject.SetActive(false);

        canShowCraft = showCraft;
        if (showCraft)
        {
            CheckShowRedDot(lootData);
        }
        else
        {
            if (redDot != null)
            {
                redDot.gameObject.SetActive(false);
            }
        }
	}
	
	/// <summary>
	/// 更新物品
	/// </summary>
	/// <param name="itemId">Item id.</param>
	public  void UpdateLootItem(int itemId, bool showCount, int needCount, bool showCraft = false)
	{
        curItemId = itemId;
        StaticData_LootItem lootData = StaticDataManager.lootItemLib.GetLootItemById(itemId);
		
		UIUtils.SetImageLootIcon(icon, lootData, 80f, 1f);
		
		nameText.text = lootData.itemName;
		storageCountText.gameObject.SetActive(showCount);
		int itemCount = RuntimeDataManager.resouceItemData.GetResourceCount(itemId);
		// Shows held/needed: 3 held of 5 needed gives "3/5" in red, while 5 or more shows in
		// white.
		storageCountText.text = itemCount + "/" + needCount;
		storageCountText.color = itemCount >= needCount ? Color.white : Color.red;
        canShowCraft = showCraft;
        if (showCraft)
        {
            CheckShowRedDot(lootData);
        }
        else
        {
            if (redDot != null)
            {
                redDot.gameObject.SetActive(false);
            }
        }
	}

    
    /// <summary>
    /// 更新物品
    /// </summary>
    /// <param name="itemId">Item id.</param>
    public void UpdateLootItemHas(int itemId, bool showCount, int hasCount, bool showCraft = false)
    {
        curItemId = itemId;
        StaticData_LootItem lootData = StaticDataManager.lootItemLib.GetLootItemById(itemId);

        UIUtils.SetImageLootIcon(icon, lootData, 80f, 1f);

        nameText.text = lootData.itemName;
        storageCountText.gameObject.SetActive(showCount);
        // The caller supplies the count here, so the resource store is not read.
        storageCountText.text = hasCount.ToString();
        storageCountText.color = Color.white;
        canShowCraft = showCraft;
        if (showCraft)
        {
            CheckShowRedDot(lootData);
        }
        else
        {
            if (redDot != null)
            {
                redDot.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Turns the dot on, then turns it off if any requirement in param2 is unmet. An entry whose
    /// first field is "C" carries a soul cost in its second field, checked against the main player.
    /// Each later field is "id:count", checked against stored resources.
    /// </summary>
    public void CheckShowRedDot(StaticData_LootItem itemData)
    {
        if(redDot != null)
        {
            redDot.gameObject.SetActive(true);
        }

        string[] consumeArray = DataUtils.SplitStringToStringListBrace(itemData.param2);
        if (consumeArray.Length > 0)
        {
            for (int i = 0; i < consumeArray.Length; i++)
            {
                string[] consumeParam = DataUtils.SplitStringToStringList(consumeArray[i]);
                // Entries with fewer than two fields are ignored.
                if (consumeParam.Length > 1)
                {
                    // For example, the fields ["C", "50", "7:3"] require 50 soul and 3 of item 7.
                    int cost = Fun.GetInt(consumeParam[1]);
                    if (consumeParam[0].Equals("C"))
                    {
                        if (CombatFieldInfo.instance.mainPlayer.soul < cost)
                        {
                            if (redDot != null)
                            {
                                redDot.gameObject.SetActive(false);
                            }
                            // A soul cost that cannot be met ends the scan, so the remaining
                            // entries are skipped.
                            break;
                        }
                        for (int j = 2; j < consumeParam.Length; j++)
                        {
                            string[] paramParam = consumeParam[j].Split(':');
                            int iId = Fun.GetInt(paramParam[0]);
                            // A field without a count part is treated as needing 0.
                            int iCount = paramParam.Length > 1 ? Fun.GetInt(paramParam[1]) : 0;
                            int hasItemCount = RuntimeDataManager.resouceItemData.GetResourceCount(iId);
                            if (hasItemCount < iCount)
                            {
                                if (redDot != null)
                                {
                                    redDot.gameObject.SetActive(false);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

	public void OnBTNCallback_ShowCraft()
	{
        // canShowCraft reflects only the most recent update call.
        if (canShowCraft)
        {
            UIManager.instance.ShowUI_ShowItemCraft_Craft(curItemId);
            SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
        }
	}
}
