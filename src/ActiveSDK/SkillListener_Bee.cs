/*
 * Registers the bee's attack sound and two hit events. Both hits launch the target, add buff
 * 2911201 with count 1, and play the same effect and bow sounds.
 */
using UnityEngine;

public class SkillListener_Bee : BaseSkillListener {

	#region 设置回调
	public override void SetOwner(CombatRole_ModelManager o)
	{
		base.SetOwner(o);
		eventDicNoParam.Add("OnPlayAttackSFX",OnPlayAttackSFX);
		eventDicNoParam.Add("OnHit_Attack1",OnHit_Attack1);
		eventDicNoParam.Add("OnHit_Attack2",OnHit_Attack2);
	}
	#endregion

	#region 音效
	public void OnPlayAttackSFX(){
		Skill_DoPlayAudio("SFX/SFX_Enemy_Bee_Attack01");
	}
	#endregion

	#region 攻击回调
	private void OnHit_Attack1(){
		Skill_HitFly (1f,3f,new Vector2(10f,0f),EnumDefine.ENUM_HitMovementType.E_BothPositive);
		Skill_AddBuff (false, 2911201, 1);
		Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
		Skill_PlayAudio ("SFX/SFX_WPN_Bow_Shoot",false);
		Skill_PlayAudio ("SFX/SFX_WPN_Bow_Hit_01");
	}

	/// <summary>
	/// Differs from OnHit_Attack1 only in the hit vector, which has x 6 instead of 10.
	/// </summary>
	private void OnHit_Attack2(){
		Skill_HitFly (1f,3f,new Vector2(6f,0f),EnumDefine.ENUM_HitMovementType.E_BothPositive);
		Skill_AddBuff (false, 2911201, 1);
		Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
		Skill_PlayAudio ("SFX/SFX_WPN_Bow_Shoot",false);
		Skill_PlayAudio ("SFX/SFX_WPN_Bow_Hit_01");
	}
	#endregion
}
