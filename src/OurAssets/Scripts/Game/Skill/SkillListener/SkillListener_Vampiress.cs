/*
 * Registers two animation events for its owner. One is a hit-fly attack with a hit effect and
 * sounds. The other is a summon that adds one role near the owner per call while fewer than six
 * are tracked. When the owner dies, each tracked summon receives a TakeDamage call.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillListener_Vampiress: BaseSkillListener
{
    public override void SetOwner(CombatRole_ModelManager o)
    {
        base.SetOwner(o);
        // OnOwnerDie removes this subscription itself.
        roleOwner.Event_OnDie += OnOwnerDie;
		eventDicNoParam.Add("OnHit_Attack_01", OnHit_Attack_01);
        eventDicNoParam.Add("OnHit_SummonBat", OnHit_SummonBat);
    }
	// Attack_01
    public void OnHit_Attack_01()
    {
		Skill_HitFly(1.5f, 3f, new Vector2(10, 0), EnumDefine.ENUM_HitMovementType.E_BothPositive);
		Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
        
		Skill_PlayAudio("SFX/SFX_WPN_Swing_Short");
		Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword");
    }

    public void OnHit_SummonBat() {
        // For example, 4 tracked gives 2, clamped to 1, and 6 tracked gives 0, so nothing spawns.
        int leftCount = 6 - summonRoleList.Count;
        if (leftCount > 1)
            leftCount = 1;
        for (int i = 0; i < leftCount; ++i) {
            Vector2 targetPos = Skill_GetSummonPos(2);
            int roleDataID = 502001;
            int actorID = 20202001;
            int weaponID = 1007;
            CombatRole role = Skill_SpawnRole(roleDataID, actorID, weaponID, (int)EnumDefine.ENUM_TeamType.E_CombatCamp02_2, new Vector3(targetPos.x, targetPos.y, targetPos.y), roleOwner.teamType);
            role.Event_OnDie += OnSummonedRoleDie;
            summonRoleList.Add(role);
            role.roleStateMachine.ExecuteAnyAnimActionState("Spawn");
            role.aiManager.SetTarget(roleOwner.aiManager.targetRole);
            role.aiManager.ResetRecheckRange(float.PositiveInfinity);
        }
    }

    List<CombatRole> summonRoleList = new List<CombatRole>();
    /// <summary>
    /// Removes only entries that compare equal to null. The role passed in stays in the list, still
    /// counting toward the cap of six, until it does.
    /// </summary>
    private void OnSummonedRoleDie(CombatRole role, Vector2 hitDir) {
        for (int i = summonRoleList.Count - 1; i >= 0; --i) 
            if (summonRoleList[i] == null)
                summonRoleList.RemoveAt(i);
    }

    /// <summary>
    /// Unsubscribes, then calls TakeDamage on each live summon with minus one more than its max HP.
    /// </summary>
    private void OnOwnerDie(CombatRole role, Vector2 hitDir) {
        roleOwner.Event_OnDie -= OnOwnerDie;
        for (int i = summonRoleList.Count - 1; i >= 0; --i)
            if (summonRoleList[i] != null)
                summonRoleList[i].GetComponent<CombatRole>().TakeDamage(-(summonRoleList[i].GetComponent<CombatRole>().roleAttr.curMaxHP + 1f), DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.zero, false, true, true);
    }
}
