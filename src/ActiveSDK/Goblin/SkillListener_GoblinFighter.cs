/*
 * Handles animation events for goblin enemies, covering both fighter attacks and shaman skills in
 * one listener. SetOwner registers each handler under its event name. The handlers apply melee
 * hits, throw axes or bombs as projectiles, heal allies, or teleport the owner. The only state
 * kept between events is offsetStr, which the shaman's position event refreshes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillListener_GoblinFighter : BaseSkillListener {

	#region 设置回调
	public override void SetOwner(CombatRole_ModelManager o)
	{
		base.SetOwner(o);
		eventDicNoParam.Add("OnPlayAttackSFX",OnPlayAttackSFX);
		eventDicNoParam.Add("OnPlayStepSFX",OnPlayStepSFX);

        eventDicNoParam.Add("OnHit_Skill1", OnHit_Skill1);
		eventDicNoParam.Add("OnHit_Skill2",OnHit_Skill2);
		eventDicNoParam.Add("OnHit_Skill3_ThrowAxe",OnHit_Skill3_ThrowAxe);
		eventDicNoParam.Add("OnHit_Skill4_ThrowAxe01",OnHit_Skill4_ThrowAxe01);
		eventDicNoParam.Add("OnHit_Skill4_ThrowAxe02",OnHit_Skill4_ThrowAxe02);
		eventDicNoParam.Add("OnHit_Skill4_ThrowAxe03",OnHit_Skill4_ThrowAxe03);
		eventDicNoParam.Add("OnHit_ThrowBomb",OnHit_ThrowBomb);
		eventDicNoParam.Add("OnCheckAttack01HitRoles",OnCheckAttack01HitRoles);
		eventDicNoParam.Add("OnHit_Attack01",OnHit_Attack01);

		eventDicNoParam.Add ("OnHit_GoblinShaman_Skill1_GetPosition", OnHit_GoblinShaman_Skill1_GetPosition);
		eventDicNoParam.Add ("OnHit_GoblinShaman_Skill1_1", OnHit_GoblinShaman_Skill1_1);
		eventDicNoParam.Add ("OnHit_GoblinShaman_Skill2_1", OnHit_GoblinShaman_Skill2_1);
		eventDicNoParam.Add ("OnHit_GoblinShaman_Skill3_1", OnHit_GoblinShaman_Skill3_1);
	}
	#endregion

	#region 音效
	public void OnPlayAttackSFX(){
		Skill_DoPlayAudio("SFX/SFX_Enemy_Skeleton_Attack01");
	}

	public void OnPlayStepSFX(){
		Skill_DoPlayAudio("SFX/SFX_Step_Player_Dirt");
	}
	#endregion

	#region 攻击回调
	public void OnHit_Skill1(){
		Skill_HitFly (1f,3f,new Vector2(6f,0f),EnumDefine.ENUM_HitMovementType.E_BothPositive);
		Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
	}

	public void OnHit_Skill2(){
		Skill_HitFly (1.5f,3f,new Vector2(6f,0f),EnumDefine.ENUM_HitMovementType.E_BothPositive);
		Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
		Skill_PlayAudio ("SFX/SFX_WPN_Swing_Short",false);
		Skill_PlayAudio ("SFX/SFX_WPN_Hit_Sword");
	}

	public void OnHit_Skill3_ThrowAxe(){
		Skill_CreateProjectile (1f,90503001,true);
	}

	public void OnHit_Skill4_ThrowAxe01(){
		Skill_CreateProjectile (1f,90503002,true);
	}

	public void OnHit_Skill4_ThrowAxe02(){
		Skill_CreateProjectile (1f,90503003,true);
	}

	public void OnHit_Skill4_ThrowAxe03(){
		Skill_CreateProjectile (1f,90503004,true);
	}

	public void OnHit_ThrowBomb(){
		Skill_CreateProjectile (1f,90503005,true);
        Skill_PlayAudio("SFX/SFX_WPN_Swing_Short", false);
	}

	/// <summary>
	/// Branches the attack on contact. GetHitRoles is called first, and only if roleOwner.hitRoles
	/// then holds at least one role does attack1_1_action start, non-looping. The step sound plays
	/// either way.
	/// </summary>
	public void OnCheckAttack01HitRoles(){
		GetHitRoles ();
		if (roleOwner.hitRoles.Count > 0) {
			SetAnimation ("[attack1_1_action][false]");
		}
		OnPlayStepSFX ();
	}

	public void OnHit_Attack01(){
		Skill_HitFly (1f,3f,new Vector2(6f,0f),EnumDefine.ENUM_HitMovementType.E_BothPositive);
		Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
		Skill_PlayAudio ("SFX/SFX_WPN_Swing_Short",false);
		Skill_PlayAudio ("SFX/SFX_WPN_Hit_Sword");
	}

	/// <summary>
	/// Holds the target's position relative to the owner as "x:y", with x flipped when the owner
	/// faces left so it reads in the owner's facing frame. It is "0:0" when there is no target. For
	/// example, a target 4 units to the left of an owner facing left gives "4:0".
	/// </summary>
	string offsetStr = "0:0";
	public void OnHit_GoblinShaman_Skill1_GetPosition(){
		if (roleOwner.aiManager.targetRole != null) {
			Vector2 vec = roleOwner.aiManager.targetRole.positionV2 - roleOwner.positionV2;
			if (!roleOwner.roleMovement.facingRight) {
				vec.x = -vec.x;
			}
			offsetStr = string.Empty + vec.x + ":" + vec.y;
		} else {
			offsetStr = "0:0";
		}
	}

	/// <summary>
	/// Spawns projectile 90503006 from the owner with StartOffset 0:0 and StartOffsetRandom 3:3.
	/// </summary>
	public void OnHit_GoblinShaman_Skill1_1(){
		Hashtable ht = new Hashtable();
		ht.Add("StartOffset", "0:0");
		ht.Add("StartOffsetRandom", "3:3");
		int id = 90503006 + (UnityEngine.Random.Range(0,2) == 0 ? 1 : 0);
		id = 90503006;
		Skill_CreateProjectile(1, id, true, ht);
		Skill_PlayAudio ("SFX/SFX_WPN_Swing_Short",false);
	}

	/// <summary>
	/// Heals each role in the zone's list whose team matches the owner's, by the owner's current
	/// base attack. The owner is healed too if it is in that list.
	/// </summary>
	public void OnHit_GoblinShaman_Skill2_1(){
		List<CombatRole> zoneRoles = CombatFieldInfo.instance.curZone.allRoleList;
		for (int i = 0; i < zoneRoles.Count; i++) {
			if (zoneRoles [i].teamType == roleOwner.teamType) {
				zoneRoles [i].TakeDamage (roleOwner.roleAttr.atkBase.current, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Heal, Vector2.zero, true, true, true);
			}
		}
	}

	/// <summary>
	/// Plays the vanish effect, turns off being hit, moves to a random point near the current spot,
	/// then plays the appear effect at the new spot. z is set equal to y, and the model manager is
	/// given the new y. Being hit is not switched back on in this method.
	/// </summary>
	public void OnHit_GoblinShaman_Skill3_1(){
		Skill_PlayerSceneEffect ("Effects/Other/Effect_Goblin_Shaman_Disappear",roleOwner.positionV2, 1,1);
		SetCanBeHit ("false");
		Vector2 pos = CombatFieldUtils.GetARandomPosAtPos (roleOwner.positionV2, 5, 3);
		Vector3 teleportPos = new Vector3 (pos.x, pos.y, pos.y);
		roleOwner.position = teleportPos;
		roleOwner.modelManager.OnYChanged (teleportPos.y);
		Skill_PlayerSceneEffect ("Effects/Other/Effect_Goblin_Shaman_Appear",roleOwner.positionV2, 0,1);
	}
	#endregion
}
