/*
 * Shows a floating loot notice with the item's icon and hint text, then plays a pop animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LootTxt : MonoBehaviour {
    public Image icon;
    public Text lootHintText;

    public Animator aniController;


    public void UpdateLootData(StaticData_LootItem lootData)
    {
        UIUtils.SetImageLootIcon (icon, lootData, 72, 2);
        lootHintText.text = lootData.itemLootHint;

        // A normalized time of 0 restarts the animation from its first frame, even if it is
        // already playing.
        aniController.Play("UI_DamageTxt_Pop_Normal", 0, 0);
    }

    public void OnAniCallback_RecycleSelf()
    {
        // Hands this notice back to the combat field panel for recycling.
        UIManager.instance.combatfieldPanel.OnRecycleLootTxt(this);
    }
}
