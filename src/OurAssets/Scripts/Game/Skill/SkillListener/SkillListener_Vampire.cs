using UnityEngine;
using System.Collections.Generic;

public class SkillListener_Vampire : BaseSkillListener
{
    /// <summary>
    /// The summon picked in the latest spawn whose death brings the owner back. It is not cleared
    /// when that summon dies.
    /// </summary>
    CombatRole self;
    /// <summary>
    /// Live summons. The spawn cap of ten and the owner-death cleanup both read this list.
    /// </summary>
    List<CombatRole> summonRoleList = new List<CombatRole>();
    public override void SetOwner(CombatRole_ModelManager o)
    {
        base.SetOwner(o);
		eventDicNoParam.Add("OnPlayAttackSFX", OnPlayAttackSFX);
		eventDicNoParam.Add("OnPlayStepSFX", OnPlayStepSFX);
		eventDicNoParam.Add("OnHit_VampireLoad_Skill1_1", OnHit_VampireLoad_Skill1_1);
        eventDicNoParam.Add("OnHit_VampireLoad_Skill2_1_StartDash", OnHit_VampireLoad_Skill2_1_StartDash);
        eventDicNoParam.Add("OnHit_VampireLoad_Skill2_2_Hit", OnHit_VampireLoad_Skill2_2_Hit);
        eventDicNoParam.Add("OnHit_VampireLoad_Skill3_1_StartDash", OnHit_VampireLoad_Skill3_1_StartDash);
        eventDicNoParam.Add("OnHit_VampireLoad_Skill4_1_SpawnBats", OnHit_VampireLoad_Skill4_1_SpawnBats);
        eventDicNoParam.Add("OnHit_VampireLoad_Skill5_1", OnHit_VampireLoad_Skill5_1);
        // OnOwnerDie removes this subscription itself.
        roleOwner.Event_OnDie += OnOwnerDie;
    }
    public string attackSFXPath = string.Empty;
    public void OnPlayAttackSFX()
    {
        Skill_DoPlayAudio(attackSFXPath);
    }
    public void OnPlayStepSFX()
    {
        Skill_DoPlayAudio("SFX/SFX_Step_Player_Dirt_Loud");
    }
    /// <summary>
    /// Virtual so that a subclass can add its own step after the base hit.
    /// </summary>
    public virtual void OnHit_VampireLoad_Skill1_1()
    {
		Skill_HitFly(1.3f, 3f, new Vector2(10, 0), EnumDefine.ENUM_HitMovementType.E_BothPositive);
		Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
		Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium", false);
		Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword");
        Skill_CameraEffect_ShakeNormal();
        Skill_CreateProjectile(1.3f, 90502001);
    }

    public void OnHit_VampireLoad_Skill2_1_StartDash() {
        // Random.Range with int bounds excludes the maximum, so each axis offset is -1 or 0. The
        // result is scaled to length 6; for example, (-3, 4) becomes (-3.6, 4.8) and is sent as
        // "3.6:4.8", with the sign of x dropped.
        Vector2 dir = roleOwner.aiManager.targetRole.positionV2 + new Vector2(UnityEngine.Random.Range(-1, 1), UnityEngine.Random.Range(-1, 1)) - roleOwner.positionV2;
        dir = dir.normalized * 6;
        SetActionMoveDir(Mathf.Abs(dir.x) + ":" + dir.y);
        SetMoveFactor("1:1");
    }
    public void OnHit_VampireLoad_Skill2_2_Hit() {
        Skill_HitFly(1f, 3f, new Vector2(10, 0), EnumDefine.ENUM_HitMovementType.E_BothPositive);
        Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
        Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium", false);
        Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword");
        Skill_CameraEffect_ShakeNormal();
    }
    
    public void OnHit_VampireLoad_Skill3_1_StartDash() {
        // Aims two units beyond the target on the far side, and the vector is not normalized. For
        // example, with the owner at x 10 and the target at x 4, curDir is -1, the end point is x
        // 2 and "8:dy" is sent.
        int curDir = roleOwner.aiManager.targetRole.x < roleOwner.x ? -1 : 1;
        Vector2 dir = roleOwner.aiManager.targetRole.positionV2 + new Vector2(curDir * 2, 0) - roleOwner.positionV2;
        SetActionMoveDir(Mathf.Abs(dir.x) + ":" + dir.y);
        SetMoveFactor("1:1");
    }
    
    public void OnHit_VampireLoad_Skill4_1_SpawnBats() {
        // Spawns up to five at a time while keeping at most ten tracked. For example, 7 tracked
        // gives 3, and 3 tracked gives 7, clamped to 5.
        int leftCount = 10 - summonRoleList.Count;
        if (leftCount > 5)
            leftCount = 5;
        int selfIdx = UnityEngine.Random.Range(0, leftCount);
        for (int i = 0; i < leftCount; ++i) {
            Vector2 targetPos = Skill_GetSummonPos(5);
            int roleDataID = 502001;
            int actorID = 20202001;
            int weaponID = 1007;
            CombatRole role = Skill_SpawnRole(roleDataID, actorID, weaponID, (int)EnumDefine.ENUM_TeamType.E_CombatCamp02_2, new Vector3(targetPos.x, targetPos.y, targetPos.y), roleOwner.teamType);
            role.Event_OnDie += OnSummonedRoleDie;
            summonRoleList.Add(role);
            role.roleStateMachine.ExecuteAnyAnimActionState("Spawn");
            role.aiManager.SetTarget(roleOwner.aiManager.targetRole);
            role.aiManager.ResetRecheckRange(float.PositiveInfinity);
            if (selfIdx == i)
                self = role;
        }
        roleOwner.aiManager.isAIWorking = false;
        roleOwner.position = Vector3.one * 1000f;
    }
    private void OnSummonedRoleDie(CombatRole role, Vector2 hitDir) {
        // Walks backward so that RemoveAt does not skip entries, and drops entries that compare
        // equal to null along the way.
        for (int i = summonRoleList.Count - 1; i >= 0; --i)
            if (summonRoleList[i] == null)
                summonRoleList.RemoveAt(i);
            else if (summonRoleList[i] == role) {
                role.Event_OnDie -= OnSummonedRoleDie;
                summonRoleList.RemoveAt(i);
                if (self == role) {
                    roleOwner.position = role.position;
                    roleOwner.modelManager.OnYChanged(roleOwner.y);
                    roleOwner.roleMovement.UpdateFacing((role.roleMovement.facingRight ? new Vector2(1, 0) : new Vector2(-1, 0)));
                    roleOwner.roleStateMachine.EnterHitFly(5, hitDir.normalized * 10);
                    roleOwner.aiManager.isAIWorking = true;
                    for (int j = 0; j < roleOwner.aiManager.aiItemList.Count; ++j)
                        if (roleOwner.aiManager.aiItemList[j].skillData.actionName == "ACTION_ACTION4")
                            roleOwner.aiManager.aiItemList[j].lastActiveTime = Time.time + 1;
                }
                // Stops after the first match, so each death handles one entry.
                return;
            }
    }
    /// <summary>
    /// Unsubscribes first, then calls TakeDamage on each live summon with an amount of minus one
    /// more than that summon's max HP.
    /// </summary>
    private void OnOwnerDie(CombatRole role, Vector2 hitDir) {
        roleOwner.Event_OnDie -= OnOwnerDie;
        for (int i = summonRoleList.Count - 1; i >= 0; --i)
            if (summonRoleList[i] != null)
                summonRoleList[i].GetComponent<CombatRole>().TakeDamage(-(summonRoleList[i].GetComponent<CombatRole>().roleAttr.curMaxHP + 1f), DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.zero, false, true, true);
    }

    /// <summary>
    /// Virtual so that a subclass can add its own step after the base hit.
    /// </summary>
    public virtual void OnHit_VampireLoad_Skill5_1()
    {
		Skill_HitFly(1, 3f, new Vector2(10, 0), EnumDefine.ENUM_HitMovementType.E_BothPositive);
		Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
		Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium", false);
		Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword");
        Skill_CameraEffect_ShakeNormal();
    }
}
