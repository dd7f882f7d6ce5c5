/*
 * Keeps a bar image sized to its role's HP. InitFloatingHPBar subscribes to the HP-changed and
 * death events, and Dispose_FloatingHPBar unsubscribes and clears the owner. On death, the bar
 * asks the combat field panel to remove it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_FloatingHPBar : MonoBehaviour {
    public Image hpbar;
    public CombatRole ownerRole;

    public void InitFloatingHPBar(CombatRole role)
    {
        ownerRole = role;
        role.roleAttr.Event_OnHPChanged += UpdateHPBar;

        role.Event_OnDie += OnRoleDie;
    }

    public void Dispose_FloatingHPBar()
    {
        if(ownerRole != null)
        {
            ownerRole.roleAttr.Event_OnHPChanged -= UpdateHPBar;

            ownerRole.Event_OnDie -= OnRoleDie;
            ownerRole = null;
        }
    }

    public void UpdateHPBar(float curHP, float maxHP)
    {
        // The width is the HP fraction of 100 units and the height is fixed at 10, so 30 of 120 HP
        // gives a width of 25.
        hpbar.rectTransform.sizeDelta = new Vector2(curHP / maxHP * 100f, 10);
    }

    private void OnRoleDie(CombatRole role, Vector2 hitDir)
    {
        UIManager.instance.combatfieldPanel.RemoveFloatingHPBar(this);
    }
}
