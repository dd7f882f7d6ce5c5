/*
 * Animation events, looked up by name in eventDicNoParam, drive the elite skeleton king's attacks:
 * sword hits, an eight-shot burst, a tracking shot, summoning helpers and a charge that drags the
 * owner toward its target. Summoned roles are kept in summonRoleList. Each summon subscribes
 * OnSummonedRoleDie so the list shrinks when it dies, and OnOwnerDie kills every summon still
 * alive. The charge needs its events in order: FollowPlayer creates the mark and turns on movement
 * in Update, StopMove freezes it, and Attack08_1 or the action's exit recycles the mark.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillListener_SkeletonKing_Elite : BaseSkillListener {

    /// <summary>
    /// Pooled marker that travels with the owner during the charge. It is non-null only between
    /// OnHit_Attack08_FollowPlayer and HideTargetPos, and Update uses that to know a charge is
    /// running.
    /// </summary>
    private GameObject targetPosMark;
    /// <summary>
    /// Set by FollowPlayer and cleared by StopMove. Update moves the owner only while this is true,
    /// so the mark can stay visible after the owner stops.
    /// </summary>
    private bool isMoveTarPosMask;

	/// <summary>
	/// GameObjects of live summons, capped at 12 by OnSummonSkeleton. A destroyed summon compares
	/// equal to null, so every loop over this list checks for null.
	/// </summary>
	private List<GameObject> summonRoleList = new List<GameObject>();

	public override void SetOwner(CombatRole_ModelManager o){
		base.SetOwner(o);

        eventDicNoParam.Add("OnPlayAttackSFX", OnPlayAttackSFX);
        eventDicNoParam.Add("OnPlayStepSFX", OnPlayStepSFX);
        eventDicNoParam.Add("OnHit_Attack01_1",OnHit_Attack01_1);
		eventDicNoParam.Add("OnHit_Attack01_2",OnHit_Attack01_2);
        eventDicNoParam.Add("OnHit_Attack01_3", OnHit_Attack01_3);
        eventDicNoParam.Add("OnHit_Attack02_1", OnHit_Attack02_1);
        eventDicNoParam.Add("OnHit_Attack07_1", OnHit_Attack07_1);
        eventDicNoParam.Add("OnSummonSkeleton", OnSummonSkeleton);
        eventDicNoParam.Add("OnHit_Attack08_FollowPlayer", OnHit_Attack08_FollowPlayer);
        eventDicNoParam.Add("OnHit_Attack08_1", OnHit_Attack08_1);
        eventDicNoParam.Add("OnHit_Attack08_StopMove", OnHit_Attack08_StopMove);

        // Removed again either in DiposeSkillListener or by OnOwnerDie itself, so the summons are
        // killed at most once per death.
        roleOwner.Event_OnDie += OnOwnerDie;
	}

    public void OnPlayAttackSFX()
    {
        Skill_DoPlayAudio("SFX/SFX_Enemy_Skeleton_Attack01");
    }

    public void OnPlayStepSFX()
    {
        Skill_DoPlayAudio("SFX/SFX_Step_Player_Dirt_Loud");

        // Dust at the owner's feet on each footstep, alongside the step sound.
        Skill_PlayerSceneEffect("Effects/Dust/Effect_Dust_01", roleOwner.positionV2, 0, 1f);
    }

	public override void DiposeSkillListener ()
	{
		base.DiposeSkillListener ();

		// Only non-null entries are unsubscribed, because calling GetComponent on a destroyed
		// object would fail.
		for(int i = summonRoleList.Count - 1 ; i >= 0; i--){
			if(summonRoleList[i] != null){
				summonRoleList[i].GetComponent<CombatRole>().Event_OnDie -= OnSummonedRoleDie;
			}	
		}

		// Unsubscribing before clearing means no summon still holds a handler that points back
		// into this listener.
		summonRoleList.Clear();

        roleOwner.Event_OnDie -= OnOwnerDie;
    }

	public void OnHit_Attack01_1(){

        // The three Attack01 hits and Attack02_1 all use the same knock-up, hit effect and sounds.
        Skill_HitFly(1, 3, new Vector2(10, 0), EnumDefine.ENUM_HitMovementType.E_BothPositive);
        Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
		Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
		Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword",true);
    }

	public void OnHit_Attack01_2(){
		
        Skill_HitFly(1, 3, new Vector2(10, 0), EnumDefine.ENUM_HitMovementType.E_BothPositive);
        Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
		Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
		Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword",true);
    }

    public void OnHit_Attack01_3()
    {
        Skill_HitFly(1, 3, new Vector2(10, 0), EnumDefine.ENUM_HitMovementType.E_BothPositive);
        Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
		Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
		Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword",true);
    }

    public void OnHit_Attack02_1()
    {
        Skill_HitFly(1, 3, new Vector2(10, 0), EnumDefine.ENUM_HitMovementType.E_BothPositive);
        Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
		Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
		Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword",true);
        Skill_CameraEffect_Shake(0.1f, 0.1f, 0.2f, false);

        // This first shot uses the default offsets. The seven offset shots below cover every
        // compass direction except 1:0, and each TargetOffset is its StartOffset times 5 (for
        // example "1:-1" goes to "5:-5").
        Skill_CreateProjectile(1, 90198101);
        Hashtable param = new Hashtable();
        param.Add("StartOffset", "-1:0");
        param.Add("TargetOffset", "-5:0");
        Skill_CreateProjectile(1, 90198101, true,param);
        param = new Hashtable();
        param.Add("StartOffset", "0:-1");
        param.Add("TargetOffset", "0:-5");
        Skill_CreateProjectile(1, 90198101, true, param);
        param = new Hashtable();
        param.Add("StartOffset", "0:1");
        param.Add("TargetOffset", "0:5");
        Skill_CreateProjectile(1, 90198101, true, param);

        param = new Hashtable();
        param.Add("StartOffset", "1:1");
        param.Add("TargetOffset", "5:5");
        Skill_CreateProjectile(1, 90198101, true, param);
        param = new Hashtable();
        param.Add("StartOffset", "-1:-1");
        param.Add("TargetOffset", "-5:-5");
        Skill_CreateProjectile(1, 90198101, true, param);
        param = new Hashtable();
        param.Add("StartOffset", "1:-1");
        param.Add("TargetOffset", "5:-5");
        Skill_CreateProjectile(1, 90198101, true, param);
        param = new Hashtable();
        param.Add("StartOffset", "-1:1");
        param.Add("TargetOffset", "-5:5");
        Skill_CreateProjectile(1, 90198101, true, param);
    }

    public void OnHit_Attack07_1()
    {
        Skill_CreateProjectileTrackingTarget(1, 90101007);
    }

    public void OnSummonSkeleton()
    {
        // Fills the free room under 12 live summons, but adds at most 4 per cast. For example,
        // with 10 alive, count = 2; with 12 alive, count = 0 and nothing spawns.
        int count = 12 - summonRoleList.Count;
        if (count > 4)
        {
            count = 4;
        }
        for (int i = 0; i < count; i++)
        {
            Vector2 pos = Skill_GetSummonPos(2);

            int roleId = 501001;
            int projId = 20201001;
            int aiId = 1004;
            // roll is 0 to 9. A roll of 0–1 (20%) picks role 501002, 2–3 (20%) picks 501011, and
            // 4–9 (60%) keeps the 501001 default with its matching projectile id.
            int roll = Random.Range(0, 10);
            if (roll < 2)
            {
                roleId = 501002;
                projId = 20201002;
            }
            else if(roll < 4)
            {
                roleId = 501011;
                projId = 20201003;
            }

            // z is set to y here, as it is for every world position in this file.
            CombatRole role = Skill_SpawnRole(roleId, projId, aiId, 102, new Vector3(pos.x,pos.y, pos.y),roleOwner.teamType);

            // Subscribed before the summon is added to the list, so its death always removes it
            // from summonRoleList.
            role.Event_OnDie += OnSummonedRoleDie;
            summonRoleList.Add(role.gameObject);
			role.roleStateMachine.ExecuteAnyAnimActionState("Spawn");

			// The summon takes over the owner's current target instead of choosing its own.
			role.aiManager.targetRole = roleOwner.aiManager.targetRole;
			role.aiManager.ResetRecheckRange(float.PositiveInfinity);
            
        }

        // Each of the 4 slots that wasn't filled fires a projectile with a random 0–1 delay. With
        // 10 alive, 2 spawn and 2 projectiles fire; with 12 alive, all 4 are projectiles.
        for (int i = 0; i < 4 - count; i++)
        {
            Skill_CreateProjectile(1, 90101008, true, null, Random.Range(0, 1f));
        }
    }

	/// <summary>
	/// The loop runs backwards so RemoveAt never skips an entry. It removes destroyed entries met
	/// before the match, and stops at the first match.
	/// </summary>
	private void OnSummonedRoleDie(CombatRole role,Vector2 hitDir){
		for(int i = summonRoleList.Count - 1 ; i >= 0; i--){
			if(summonRoleList[i] == null){
				summonRoleList.RemoveAt(i);
			}else if(summonRoleList[i] == role.gameObject){
				role.Event_OnDie -= OnSummonedRoleDie;
				summonRoleList.RemoveAt(i);
				break;
			}
		}
	}

    /// <summary>
    /// The handler unsubscribes first, so a repeated death event can't kill the summons twice.
    /// </summary>
    private void OnOwnerDie(CombatRole role, Vector2 hitDir)
    {
        roleOwner.Event_OnDie -= OnOwnerDie;

        for (int i = summonRoleList.Count - 1; i >= 0; i--)
        {
            if (summonRoleList[i] != null)
            {
                // The amount passed has a magnitude one above the summon's max HP. For example,
                // max HP 300 gives -301.
                summonRoleList[i].GetComponent<CombatRole>().TakeDamage(-(summonRoleList[i].GetComponent<CombatRole>().roleAttr.curMaxHP+1), DMGResult.Enum_DMG_HitType.E_Hit,
                    DMGResult.ENUM_DMG_Type.E_Melee, Vector2.zero, false, true, true);
            }
        }

    }

    public void OnHit_Attack08_FollowPlayer()
    {
        // The mark is detached from any parent so it moves in world space. It starts at the
        // owner's position with z = y and is scaled to 4.
        targetPosMark = ObjectPool.instance.GetObjectByResPath("Utils/ProjectileTargetPosMark", true).gameObject;
        targetPosMark.transform.parent = null;
        targetPosMark.transform.position = new Vector3(roleOwner.x, roleOwner.y, roleOwner.y);
        targetPosMark.transform.localScale = Vector3.one * 4;

        isMoveTarPosMask = true;

        // Only an action state gets HideTargetPos on exit. Otherwise the mark stays until
        // OnHit_Attack08_1 recycles it.
        if (roleOwner.roleStateMachine.CurrentState is State_Action)
        {
            ((State_Action)roleOwner.roleStateMachine.CurrentState).Event_OnExitAction += HideTargetPos;
        }
    }

    public void OnHit_Attack08_StopMove()
    {
        isMoveTarPosMask = false;
    }

    /// <summary>
    /// Removes itself from the current action's exit event so it doesn't fire for a later action. A
    /// second call finds the mark already null and only unsubscribes.
    /// </summary>
    public void HideTargetPos()
    {
        ((State_Action)roleOwner.roleStateMachine.CurrentState).Event_OnExitAction -= HideTargetPos;

        if (targetPosMark != null)
        {
            ObjectPool.instance.RecycleObject(targetPosMark.transform);
            targetPosMark = null;
        }
    }

    void Update()
    {
        // Runs only during a charge that has a target and hasn't been stopped by
        // OnHit_Attack08_StopMove.
        if (targetPosMark != null && roleOwner.aiManager.targetRole != null && isMoveTarPosMask == true)
        {
            Vector2 serverTarP = new Vector2(roleOwner.aiManager.targetRole.x, roleOwner.aiManager.targetRole.y);
            Vector2 curP = new Vector2(roleOwner.x, roleOwner.y);
            Vector2 dir = (serverTarP - curP).normalized;
            // Movement stops within 0.2 units of the target. The speed is 5 units per second, so
            // with deltaTime 0.02 each step is 0.1 units.
            if (Vector2.Distance(serverTarP, curP) > 0.2f)
            {
                Vector2 nextPos = curP + dir * TimeManager.deltaTime * 5;
                // The owner and the mark move to the same point, keeping the mark under the owner.
                roleOwner.position = new Vector3(nextPos.x, nextPos.y, nextPos.y);
                targetPosMark.transform.position = new Vector3(nextPos.x, nextPos.y, nextPos.y);
            }
        }
    }

    public void OnHit_Attack08_1()
    {
        // The mark is removed as the slam lands, before the hit, effects and shake.
        HideTargetPos();

        Skill_HitFly(1, 3, new Vector2(10, 0), EnumDefine.ENUM_HitMovementType.E_SideDepart);
        Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
		Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
		Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword",true);
        Debug.Log(1);
        Skill_PlayerSceneEffect("Effects/Dust/Effect_Dust_01_5x", roleOwner.positionV2, 0, 5);

        Skill_CameraEffect_ShakeHuge();

        // Every role in the current zone on the opposing team gets buff 2011004 at level 1. An
        // enemy-team owner targets E_Ally roles; any other owner targets E_Enemy roles.
        for (int i = 0; i < CombatFieldInfo.instance.curZone.allRoleList.Count; i++)
        {
            if (roleOwner.teamType == EnumDefine.ENUM_TeamType.E_Enemy)
            {
                if (CombatFieldInfo.instance.curZone.allRoleList[i].teamType == EnumDefine.ENUM_TeamType.E_Ally)
                {
                    CombatFieldInfo.instance.curZone.allRoleList[i].AddBuffNetwork(2011004, 1);
                }
            }
            else
            {
                if (CombatFieldInfo.instance.curZone.allRoleList[i].teamType == EnumDefine.ENUM_TeamType.E_Enemy)
                {
                    CombatFieldInfo.instance.curZone.allRoleList[i].AddBuffNetwork(2011004, 1);
                }
            }

        }

    }
}
