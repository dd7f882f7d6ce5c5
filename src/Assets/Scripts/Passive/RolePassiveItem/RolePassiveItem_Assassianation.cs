/*
 * Gives each hit non-boss role a chance to be killed outright. For each hit role, a float roll
 * from 0 to 100 is compared against chance scaled by skillAdjust, so chance 5 with skillAdjust 2
 * succeeds about 10% of the time. A successful roll sets the target's HP count to 1 and deals
 * melee damage greater than its maximum HP. It also shows a K.O. label and plays a kill impact
 * effect on all clients.
 */
using UnityEngine;
using System.Collections.Generic;

public class RolePassiveItem_Assassianation : RolePassiveItem
{
    int chance;

    public RolePassiveItem_Assassianation()
    {
       
    }

    public override void InitPassiveItem(CombatRole role, StaticData_RolePassiveItem data)
    {
        base.InitPassiveItem(role, data);

        int curLevel = RuntimeDataManager.passiveData.GetPassiveLevel(data.passiveId);

        chance = Fun.GetInt(data.paramList[curLevel]);
    }

    protected override void OnPassiveTriggered_HitRoles(List<CombatRole> hitRoles, float skillAdjust)
    {
        base.OnPassiveTriggered_HitRoles(hitRoles, skillAdjust);

        for(int i = 0; i < hitRoles.Count; i++ )
        {
            if (!hitRoles[i].isBoss)
            {
                if (Random.Range(0.0f, 100.0f) < chance * skillAdjust)
                {
                    CombatRole hitRole = hitRoles[i];

                    // Negative TakeDamage values are damage, so curMaxHP + 1 always exceeds what
                    // is left.
                    hitRole.roleAttr.SetCurHPCount(1);

                    //让其受到一击必杀的伤害
                    hitRole.TakeDamage(-(hitRole.roleAttr.curMaxHP + 1), DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, UnityEngine.Vector2.zero, false, false, true);

                    UIManager.instance.combatfieldPanel.SpawnDamageTxtAtPos(StaticDataManager.languageLib.GetLanaguage("K.O."), true, DMGResult.ENUM_DMG_Type.E_Melee, hitRole.modelManager.topPoint.position);

                    //播放击杀特效
                    hitRole.photonView.RPC("AddModelHitImpactEffect", PhotonTargets.All, "Effects/HitImpact/Effect_HitImpact_Kill");
                }
                
            }
        }
    }
}
