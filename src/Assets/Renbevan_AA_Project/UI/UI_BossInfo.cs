/*
 * Shows a boss's name, HP bar and remaining HP-bar count, and keeps them current through the
 * role's attribute and death events. InitBossInfo binds the panel to one role and pushes its
 * current values, Dispose detaches every handler, and the role's death both detaches and hides the
 * panel.
 */
using UnityEngine;

public class UI_BossInfo : MonoBehaviour
{
    public UnityEngine.UI.Image protraitIcon;
    public UnityEngine.UI.Text nameStr;
    public UnityEngine.UI.Text hpText;
    public UnityEngine.UI.Image[] hpCountImage;
    public UnityEngine.UI.Image hpbar;
    public GameObject hpbarCountRoot;
    public UnityEngine.UI.Text hpbarCountText;

    private CombatRole ownerRole;

    public void InitBossInfo(CombatRole role)
    {
        // Re-initialising with a new boss first unhooks the old one, so its HP events cannot keep
        // writing into this panel.
        if (ownerRole != null)
        {
            Dispose();
        }
        ownerRole = role;

        ownerRole.roleAttr.Event_OnHPChanged += UpdateHPBar;
        ownerRole.roleAttr.Event_OnHPCountChanged += UpdateHPCount;
        ownerRole.Event_OnDie += OnRoleDie;

        nameStr.text = ownerRole.roleName;
        // The events only fire on later changes, so the starting values are drawn once here.
        UpdateHPBar(ownerRole.roleAttr.curHP, ownerRole.roleAttr.curMaxHP);
        UpdateHPCount(ownerRole.roleAttr.curHPCount, ownerRole.roleAttr.maxHPCount);
    }

    public void Dispose()
    {
        if (ownerRole != null)
        {
            ownerRole.roleAttr.Event_OnHPChanged -= UpdateHPBar;
            ownerRole.roleAttr.Event_OnHPCountChanged -= UpdateHPCount;
            ownerRole.Event_OnDie -= OnRoleDie;
            ownerRole = null;
        }
    }

    public void UpdateHPBar(float curHP, float maxHP)
    {
        // Fill is the HP ratio: 250 of 1000 gives 0.25, and the text reads "250/1000" after
        // truncating both values to int.
        hpbar.fillAmount = curHP / maxHP;
        hpText.text = string.Empty + (int)curHP + "/" + (int)maxHP;
    }

    public void UpdateHPCount(int curCount, int maxCount)
    {
        // The count row shows only when more than one bar remains: 3 shows "X3", while 1 hides the
        // row.
        hpbarCountRoot.gameObject.SetActive(curCount > 1);
        hpbarCountText.text = "X" + curCount;
    }

    private void OnRoleDie(CombatRole role, Vector2 hitDir)
    {
        role.Event_OnDie -= OnRoleDie;
        Dispose();
        gameObject.SetActive(false);
    }
}
