/*
 * Runs the animation-event callbacks of one combat role. SetOwner maps event names to handlers
 * that play hit reactions, sounds, effects and camera shake, summon allied roles, and start a jump
 * toward the target. Summons are kept in a list: each one leaves the list when it dies, and when
 * the owner dies the rest are each passed a damage call. A target mark from the object pool
 * follows the target in Update from ShowTargetPos until the jump starts. The mark is recycled when
 * HideTargetPos runs, either directly or when the current action exits.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillListener_Gorilla : BaseSkillListener {
	
	/// <summary>
	/// Pooled marker object; null whenever no mark is shown.
	/// </summary>
	private GameObject targetPosMark;
	/// <summary>
	/// While true, Update moves the mark after the target; ShowTargetPos sets it and
	/// OnStartMoveJump clears it.
	/// </summary>
	private bool isMoveTarPosMask = false;
	public string attackSFXPath = string.Empty;
	
	/// <summary>
	/// Registers each handler under its event name, then subscribes to the owner's death;
	/// DiposeSkillListener removes that subscription.
	/// </summary>
	public override void SetOwner(CombatRole_ModelManager o){
		base.SetOwner(o);
		eventDicNoParam.Add("OnPlayAttackSFX", OnPlayAttackSFX);
		eventDicNoParam.Add("OnPlayStepSFX", OnPlayStepSFX);
		eventDicNoParam.Add("OnHit_Skill1_1", OnHit_Skill1_1);
		eventDicNoParam.Add("OnHit_Skill2_1", OnHit_Skill2_1);
		eventDicNoParam.Add("OnHit_Skill3_1", OnHit_Skill3_1);
		eventDicNoParam.Add("OnHit_Skill3_2", OnHit_Skill3_2);
		eventDicNoParam.Add("OnHit_Skill4_1", OnHit_Skill4_1);
		eventDicNoParam.Add("OnHit_Skill7_1", OnHit_Skill7_1);
		eventDicNoParam.Add("OnHit_Skill8_1", OnHit_Skill8_1);
		eventDicNoParam.Add("OnStartMoveJump", OnStartMoveJump);
		eventDicNoParam.Add("ShowTargetPos", ShowTargetPos);
		eventDicNoParam.Add("HideTargetPos", HideTargetPos);
		roleOwner.Event_OnDie += OnOwnerDie;
	}

	public void OnPlayAttackSFX(){
		Skill_DoPlayAudio(attackSFXPath);
	}

	public void OnPlayStepSFX(){
		Skill_DoPlayAudio("SFX/SFX_Step_Player_Dirt_Loud");
		Skill_PlayerSceneEffect("Effects/Dust/Effect_Dust_01", roleOwner.positionV2, 0, 1);
	}
	
	public override void DiposeSkillListener(){
		base.DiposeSkillListener();
		roleOwner.Event_OnDie -= OnOwnerDie;
	}
	
	public void OnHit_Skill1_1(){
		Skill_HitFly(1.3f, 3, new Vector2(10, 0), EnumDefine.ENUM_HitMovementType.E_BothPositive);
		Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
		Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium", false);
		Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
		Skill_CameraEffect_ShakeNormal();
	}

	public void OnHit_Skill2_1(){
		Skill_HitFly(1f, 3, new Vector2(10, 0), EnumDefine.ENUM_HitMovementType.E_BothPositive);
		Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
		Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium", false);
		Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
	}

	public void OnHit_Skill3_1(){
		Skill_HitFly(1f, 3, new Vector2(10, 0), EnumDefine.ENUM_HitMovementType.E_BothPositive);
		Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
		Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium", false);
		Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
	}

	public void OnHit_Skill3_2(){
		Skill_HitFly(1.3f, 3, new Vector2(10, 0), EnumDefine.ENUM_HitMovementType.E_SideDepart);
		Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
		Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium", false);
		Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
		Skill_CameraEffect_ShakeNormal();
	}

	public void OnHit_Skill4_1(){
		Skill_HitFly(1f, 3, new Vector2(10, 0), EnumDefine.ENUM_HitMovementType.E_BothPositive);
		Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
		Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium", false);
		Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
	}

	public void OnHit_Skill7_1(){
		Skill_HitFly(1f, 3, new Vector2(10, 0), EnumDefine.ENUM_HitMovementType.E_BothPositive);
		Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
		Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium", false);
		Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
	}
	
	/// <summary>
	/// GameObjects of this role's summons; destroyed ones can linger as null until
	/// OnSummonedRoleDie prunes them.
	/// </summary>
	List<GameObject> summonRoleList = new List<GameObject>();
	public void OnHit_Skill8_1(){
		// At most two summons per hit and six tracked in total, e.g. 5 tracked gives 1 and 6
		// tracked gives 0.
		int count = 6 - summonRoleList.Count;
		if(count > 2) count = 2;
		for(int i = 0; i < count; i++){
			Vector2 spawnPoisition = Skill_GetSummonPos(2);
			int monsterID = 502002;
			int aiSetID = 20202002;
			int skillID = 1005;
			// The second check overrides the first: rolls 0–1 pick 502003 with skill 1007, rolls
			// 2–7 pick 502005, and rolls 8–9 keep 502002.
			int random = Random.Range(0, 10);
			if(random < 8){
				monsterID = 502005;
				aiSetID = 20202005;
				skillID = 1005;
			}
			if(random < 2){
				monsterID = 502003;
				aiSetID = 20202003;
				skillID = 1007;
			}
			// The spawn depth z is given the y value, the same way the target mark is placed.
			CombatRole summonedRole = Skill_SpawnRole(monsterID, aiSetID, skillID, 102,
			                                          new Vector3(spawnPoisition.x, spawnPoisition.y, spawnPoisition.y), roleOwner.teamType);
			summonedRole.Event_OnDie += OnSummonedRoleDie;
			summonRoleList.Add(summonedRole.gameObject);
			// The summon takes the owner's current target and an infinite recheck range.
			summonedRole.aiManager.targetRole = roleOwner.aiManager.targetRole;
			summonedRole.aiManager.ResetRecheckRange(float.PositiveInfinity);
		}
		if(count > 0)Skill_PlayAudio("SFX/SFX_Enemy_Slime_Jump", false);
		// Projectiles fill the rest of four: 2 summons give 2 projectiles and 0 summons give 4.
		for(int i = 0; i < 4 - count; i++){
			Skill_CreateProjectile(1, 10001, true, null,Random.Range(0, 1f));
		}
	}

	/// <summary>
	/// Walks backward so RemoveAt keeps the remaining indices valid, drops null entries passed on
	/// the way, and stops at the dying role after unsubscribing from it.
	/// </summary>
	private void OnSummonedRoleDie(CombatRole role, Vector2 hitDir){
		for(int i = summonRoleList.Count - 1; i >= 0; i--){
			if(summonRoleList[i] == null)summonRoleList.RemoveAt(i);
			else if(summonRoleList[i] == role.gameObject) {
				role.Event_OnDie -= OnSummonedRoleDie;
				summonRoleList.RemoveAt(i);
				break;
			}
		}
	}
	
	public void OnStartMoveJump(){
		if(roleOwner.aiManager.targetRole != null){
			Vector2 targetPos = new Vector2(roleOwner.aiManager.targetRole.x, roleOwner.aiManager.targetRole.y);
			Vector2 startPos = new Vector2(roleOwner.x, roleOwner.y);
			Vector2 dir = (targetPos - startPos).normalized;
			// The jump is clamped to 20 units, e.g. a target 30 units away gives a landing point
			// 20 units along the direction to it.
			Vector2 toPos = startPos + dir * Mathf.Min(Vector2.Distance(targetPos, startPos), 20);
			//jump
			toPos.x += dir.x > 0 ? -0.525f : 0.525f;
			// The base duration shrinks as attack speed rises above 100.
			roleOwner.roleMovement.TweenTo(toPos - startPos, 0.76666665f * (1f - Mathf.Max(0, roleOwner.roleAttr.atkSpeed.current - 100) / 100) , TweenLiteDesc.EaseType.linear);
			// Stops Update from moving the mark, so it stays where it was when the jump began.
			isMoveTarPosMask = false;
		}
	}
	
	public void ShowTargetPos(){
		// Detaches the pooled mark from its parent so it is positioned in world space.
		targetPosMark = ObjectPool.instance.GetObjectByResPath("Utils/ProjectileTargetPosMark").gameObject;
		targetPosMark.transform.parent = null;
		// Reads targetRole directly, so the owner must have a target when this runs.
		Vector2 targetPos = new Vector2(roleOwner.aiManager.targetRole.x, roleOwner.aiManager.targetRole.y);
		Vector2 startPos = new Vector2(roleOwner.x, roleOwner.y);
		Vector2 dir = (targetPos - startPos).normalized;
		Vector2 toPos = startPos + dir * Mathf.Min(Vector2.Distance(targetPos, startPos), 20);
		targetPosMark.transform.position = new Vector3(toPos.x, toPos.y, toPos.y);
		targetPosMark.transform.localScale = Vector3.one * 4;

		isMoveTarPosMask = true;
		// Hooks action exit so the mark is hidden even if no HideTargetPos event fires.
		if(roleOwner.roleStateMachine.CurrentState is State_Action){
			((State_Action)roleOwner.roleStateMachine.CurrentState).Event_OnExitAction += HideTargetPos;
		}
	}
	
	/// <summary>
	/// Casts the current state to State_Action, so it expects to run while an action state is
	/// current. Clearing the field makes a second call recycle nothing.
	/// </summary>
	public void HideTargetPos(){
		((State_Action)roleOwner.roleStateMachine.CurrentState).Event_OnExitAction -= HideTargetPos;
		if(targetPosMark != null){
			ObjectPool.instance.RecycleObject(targetPosMark.transform);
			targetPosMark = null;
		}
	}
	
	void Update () {
		// Each frame, moves the mark to the same clamped point that OnStartMoveJump jumps to,
		// minus the x offset.
		if(targetPosMark != null && roleOwner.aiManager.targetRole != null && isMoveTarPosMask){
			Vector2 targetPos = new Vector2(roleOwner.aiManager.targetRole.x, roleOwner.aiManager.targetRole.y);
			Vector2 startPos = new Vector2(roleOwner.x, roleOwner.y);
			Vector2 dir = (targetPos - startPos).normalized;
			Vector2 toPos = startPos + dir * Mathf.Min(Vector2.Distance(targetPos, startPos), 20);
			targetPosMark.transform.position = new Vector3(toPos.x, toPos.y, toPos.y);
		}
	}

	/// <summary>
	/// Unsubscribes itself first, then passes each live summon a damage value built from its max HP
	/// plus one; the list itself is left unchanged.
	/// </summary>
	private void OnOwnerDie(CombatRole role, Vector2 hitDir){
		roleOwner.Event_OnDie -= OnOwnerDie;
		for(int i = summonRoleList.Count - 1; i >= 0; i--){
			if(summonRoleList[i] != null){
				summonRoleList[i].GetComponent<CombatRole>().TakeDamage(-(summonRoleList[i].GetComponent<CombatRole>().roleAttr.curMaxHP+1), DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.zero, false, true, true);
			}
		}
	}

}
