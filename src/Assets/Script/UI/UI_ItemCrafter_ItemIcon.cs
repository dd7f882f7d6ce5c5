/*
 * Click handler for an entry in the crafter list: when its item id resolves to loot data the
 * manager opens that item's detail panel, and a click sound plays either way.
 */
using UnityEngine;

public class UI_ItemCrafter_ItemIcon : UI_LootItemIcon
{

    public void OnBTNCallback_OnClick()
    {
        StaticData_LootItem loot = StaticDataManager.lootItemLib.GetLootItemById(curItemId);
        if (loot != null)
        {
            UIManager.instance.itemCrafterPanel.OnUpdate_ItemCrafter_Detail(this);
        }
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
    }
}
