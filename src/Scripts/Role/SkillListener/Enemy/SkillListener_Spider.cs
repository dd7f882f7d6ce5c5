/*
 * Animation events drive the spider: attack and step sounds, a poisoning bite, a slow projectile,
 * and a poison explosion follow-up that only starts when the first bite's hit check found targets.
 */
using UnityEngine;
using System.Collections;

public class SkillListener_Spider : BaseSkillListener
{

    public override void SetOwner(CombatRole_ModelManager o)
    {
        base.SetOwner(o);

        eventDicNoParam.Add("OnPlayAttackSFX", OnPlayAttackSFX);
        eventDicNoParam.Add("OnPlayStepSFX", OnPlayStepSFX);
        eventDicNoParam.Add("OnHit_Attack1", OnHit_Attack1);
        eventDicNoParam.Add("OnCheckHitRoles", OnCheckHitRoles);
        eventDicNoParam.Add("OnHit_Attack1_2", OnHit_Attack1_2);
        eventDicNoParam.Add("OnHit_Attack4", OnHit_Attack4);
    }

    public void OnPlayAttackSFX()
    {
        Skill_DoPlayAudio("SFX/SFX_Enemy_Spider_Attack01");
    }

    public void OnPlayStepSFX()
    {
        Skill_DoPlayAudio("SFX/SFX_Step_Player_Dirt");
    }

    public void OnHit_Attack1()
    {
        Skill_HitFly(1, 3, new Vector2(6, 0), EnumDefine.ENUM_HitMovementType.E_BothPositive);
        // Both bites add buff 2911201 at level 1 on top of the knock-up.
        Skill_AddBuff(false, 2911201,1);
        Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
		Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
		Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword",true);
    }

    public void OnHit_Attack4()
    {
        Hashtable param = new Hashtable();
        // Speed is passed here as the int 1, not as a string.
        param.Add("Speed", 1);
        Skill_CreateProjectile(1, 90101015, true, param);
    }

    public void OnCheckHitRoles()
    {
        // When GetHitRoles leaves roleOwner.hitRoles non-empty, the animation switches to
        // attack1_2. With no hits, the current animation keeps playing.
        GetHitRoles();

        if (roleOwner.hitRoles.Count > 0)
        {
            SetAnimation("[attack1_2][false]");
        }
    }

    public void OnHit_Attack1_2()
    {
        // The explosion is centered on the spider itself, and the knock-up uses E_SideDepart with
        // a stronger push of 10.
        Skill_PlayerSceneEffect("Effects/Explosion/Explosion_2_Posion_Big", roleOwner.transform.position, 0.49f, 1f);
        Skill_HitFly(1, 3, new Vector2(10, 0), EnumDefine.ENUM_HitMovementType.E_SideDepart);
        Skill_AddBuff(false, 2911201, 1);
        Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_Poison_01");
        Skill_PlayAudio("SFX/SFX_PoisonExplosion_01");
    }
}
