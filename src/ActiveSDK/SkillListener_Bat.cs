/*
 * Registers the bat's attack sound and its single melee hit, a hit-back with vector (1,0), time
 * 0.2 and easeOutCirc. OnHit_Attack is private but still runs, because SetOwner stores it as a
 * delegate.
 */
using UnityEngine;

public class SkillListener_Bat : BaseSkillListener {

	#region 设置回调
	public override void SetOwner(CombatRole_ModelManager o)
	{
		base.SetOwner(o);
		eventDicNoParam.Add("OnPlayAttackSFX",OnPlayAttackSFX);
		eventDicNoParam.Add("OnHit_Attack",OnHit_Attack);
	}
	#endregion

	#region 音效
	public void OnPlayAttackSFX(){
		Skill_DoPlayAudio("SFX/SFX_Enemy_Bat_Attack01");
	}
	#endregion

	#region 攻击
	private void OnHit_Attack(){
		Skill_HitBack (1f,new Vector2(1f,0f),0.2f,EnumDefine.ENUM_HitMovementType.E_BothPositive,TweenLiteDesc.EaseType.easeOutCirc);
		Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
		Skill_PlayAudio ("SFX/SFX_WPN_Swing_Short",false);
		Skill_PlayAudio ("SFX/SFX_WPN_Hit_Sword");
	}
	#endregion
}
