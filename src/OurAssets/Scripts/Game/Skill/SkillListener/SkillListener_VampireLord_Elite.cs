/*
 * Extends the base listener so that both virtual hit events also spawn at most one extra summon
 * per call, kept in a separate list capped at five. These summons have their own private death and
 * owner-death handlers, which hide rather than override the base ones. As a result, when the owner
 * dies, the base handler acts on the base list and this class's handler acts on this list.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillListener_VampireLord_Elite : SkillListener_Vampire {
    /// <summary>
    /// Summons made by SpawnBat, kept apart from the base class's summonRoleList.
    /// </summary>
    List<CombatRole> batList = new List<CombatRole>();

    public override void OnHit_VampireLoad_Skill1_1() {
        base.OnHit_VampireLoad_Skill1_1();
        SpawnBat();
    }
    public override void OnHit_VampireLoad_Skill5_1() {
        base.OnHit_VampireLoad_Skill5_1();
        SpawnBat();
    }
    void SpawnBat() {
        // For example, 3 tracked gives 2, clamped to 1, and 5 tracked gives 0, so nothing spawns.
        int leftCount = 5 - batList.Count;
        if (leftCount > 1)
            leftCount = 1;
        for (int i = 0; i < leftCount; ++i) {
            Vector2 targetPos = Skill_GetSummonPos(5);
            int roleDataID = 502001;
            int actorID = 20202001;
            int weaponID = 1007;
            CombatRole role = Skill_SpawnRole(roleDataID, actorID, weaponID, (int)EnumDefine.ENUM_TeamType.E_CombatCamp02_2, new Vector3(targetPos.x, targetPos.y, targetPos.y), roleOwner.teamType);
            role.Event_OnDie += OnSummonedRoleDie;
            batList.Add(role);
            // Removing before adding keeps a single subscription of this class's handler across
            // repeated spawns. The base class's own OnOwnerDie, subscribed in SetOwner, is
            // separate and stays.
            roleOwner.Event_OnDie -= OnOwnerDie;
            roleOwner.Event_OnDie += OnOwnerDie;
            role.roleStateMachine.ExecuteAnyAnimActionState("Spawn");
            role.aiManager.SetTarget(roleOwner.aiManager.targetRole);
            role.aiManager.ResetRecheckRange(float.PositiveInfinity);
        }
    }
    private void OnSummonedRoleDie(CombatRole role, Vector2 hitDir) {
        // Unlike the base handler, this keeps scanning after a match, also pruning every null
        // entry.
        for (int i = batList.Count - 1; i >= 0; --i)
            if (batList[i] == null)
                batList.RemoveAt(i);
            else if (batList[i] == role) {
                role.Event_OnDie -= OnSummonedRoleDie;
                batList.RemoveAt(i);
            }
    }
    /// <summary>
    /// Unsubscribes, then calls TakeDamage on each live entry with minus one more than its max HP.
    /// </summary>
    private void OnOwnerDie(CombatRole role, Vector2 hitDir) {
        roleOwner.Event_OnDie -= OnOwnerDie;
        for (int i = batList.Count - 1; i >= 0; --i)
            if (batList[i] != null) {
                CombatRole _role = batList[i].GetComponent<CombatRole>();
                _role.TakeDamage(-(_role.roleAttr.curMaxHP + 1f), DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.zero, false, true, true);
            }
    }
}
