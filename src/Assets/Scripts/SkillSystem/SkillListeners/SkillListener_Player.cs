/*
 * Turns animation events on the player character into combat actions from BaseSkillListener:
 * pushing or launching hit targets, spawning projectiles, adding buffs, playing hit and scene
 * effects and sounds, and triggering camera shake and slow motion. SetOwner must run before any of
 * this, because it sets roleOwner and registers each handler under a string key in
 * eventDicNoParam, or in eventDicWithInt for the one handler that takes an int. Most handlers
 * apply a fixed set of arguments for one weapon and attack stage. The staff handlers choose
 * projectile, distance and buff from the element named in the equipped weapon's param1. The
 * charged hammer shares a start time, a duration and a finished flag across three events, which
 * must arrive as start, then an optional finish, then the hit.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Listener for player-controlled roles. Every handler acts on the roleOwner set through SetOwner
/// and on helper calls inherited from BaseSkillListener.
/// </summary>
public class SkillListener_Player : BaseSkillListener
{
    /// <summary>
    /// Time.time recorded by the hammer charge-start event. Both later hammer events measure the
    /// charge from this value.
    /// </summary>
    private float hammer_chargingstarttime;
    /// <summary>
    /// Seconds of hammer charge. The charge-finished event freezes it; if that event never comes,
    /// the hit handler computes it at hit time.
    /// </summary>
    private float hammer_chargingduration;
    /// <summary>
    /// Set true by the charge-finished event and reset to false by the next charge start. The hit
    /// handler uses it to decide whether hammer_chargingduration is already fixed or still has to
    /// be measured.
    /// </summary>
    private bool chargingFinished;

    /// <summary>
    /// Binds the listener to a role and fills the event tables. Handlers read roleOwner, and they
    /// can only be reached through the tables filled here, so this must run before any event
    /// arrives.
    /// </summary>
    public override void SetOwner(CombatRole_ModelManager o)
    {
        // The base call comes first, so roleOwner is already assigned when it is compared on the
        // next step.
        base.SetOwner(o);

        // Only the combat field's main player gets isCritEffect set to true here. For any other
        // role this method leaves the field as it was.
        if(this.roleOwner.Equals(CombatFieldInfo.instance.mainPlayer))
        {
            isCritEffect = true;
        }

        // Each handler is stored under a string key, which is what lookups use; the key need not
        // match the method name. The fire-armour handler is the only one placed in
        // eventDicWithInt, because it needs the int the event carries.
        eventDicNoParam.Add("OnPlayStepSFX", OnPlayStepSFX);
        //Animation Events Callbacks
        //平A第1段击中敌人
        eventDicNoParam.Add("Hit_Attack1_1", Hit_Attack1_1);
        //平A第2段击中敌人
        eventDicNoParam.Add("Hit_Attack1_2", Hit_Attack1_2);
        //平A第3段击中敌人
        eventDicNoParam.Add("Hit_Attack1_3", Hit_Attack1_3);
        //平A第4段击中敌人
        eventDicNoParam.Add("Hit_Attack1_4", Hit_Attack1_4);
        //平A第5段击中敌人(第一下)
        eventDicNoParam.Add("Hit_Attack1_5_1", Hit_Attack1_5_1);
        //平A第5段击中敌人(第二下)
        eventDicNoParam.Add("Hit_Attack1_5_2", Hit_Attack1_5_2);
        //平A脚下的弓箭消失时执行回调（发射）
        eventDicNoParam.Add("Hit_Attack2_1", Hit_Attack2_1);
        //舞剑斩击中敌人
        eventDicNoParam.Add("OnHit_Attack1_1", OnHit_Attack1_1);
        //双击击中敌人
        eventDicNoParam.Add("OnHit_Attack2_1", OnHit_Attack2_1);
        //终结技击中敌人
        eventDicNoParam.Add("OnHit_Attack3_1", OnHit_Attack3_1);
        //冲刺击中敌人
        eventDicNoParam.Add("OnHit_RunAttack1_1", OnHit_RunAttack1_1);
        //剑技之崩击中敌人
        eventDicNoParam.Add("OnHit_Skill1_1", OnHit_Skill1_1);
        //剑技之松击中敌人
        eventDicNoParam.Add("OnHit_Skill3_1", OnHit_Skill3_1);
        //剑技之清击中敌人
        eventDicNoParam.Add("OnHit_Skill4_1", OnHit_Skill4_1);
        //剑技之静击中敌人
        eventDicNoParam.Add("OnHit_Skill5_1", OnHit_Skill5_1);
        //双手剑平A攻击第1段击中敌人
        eventDicNoParam.Add("OnHit_TwoHand_Attack1_1", OnHit_TwoHand_Attack1_1);
        //双手剑平A攻击第2段击中敌人
        eventDicNoParam.Add("OnHit_TwoHand_Attack1_2", OnHit_TwoHand_Attack1_2);
        //双手剑平A攻击第3段击中敌人
        eventDicNoParam.Add("OnHit_TwoHand_Attack1_3", OnHit_TwoHand_Attack1_3);
        //双手剑双击击中敌人
        eventDicNoParam.Add("OnHit_TwoHand_Attack2_1", OnHit_TwoHand_Attack2_1);
        //双手剑跳劈击中敌人
        eventDicNoParam.Add("OnHit_TwoHand_JumpAttack", OnHit_TwoHand_JumpAttack);
        //双手剑剑技之崩击中敌人
        eventDicNoParam.Add("OnHit_TwoHand_Skill1", OnHit_TwoHand_Skill1);
        //双手剑剑技之松击中敌人
        eventDicNoParam.Add("OnHit_TwoHand_Skill02_Hit1", OnHit_TwoHand_Skill02_Hit1);
        //双手剑剑技之清击中敌人（第一段）
        eventDicNoParam.Add("OnHit_TwoHand_Skill03_Hit1", OnHit_TwoHand_Skill03_Hit1);
        //双手剑剑技之清击中敌人（第二段）
        eventDicNoParam.Add("OnHit_TwoHand_Skill03_Hit2", OnHit_TwoHand_Skill03_Hit2);
        //双手剑剑技之静击中敌人
        eventDicNoParam.Add("OnHit_TwoHand_Skill05_Hit1", OnHit_TwoHand_Skill05_Hit1);
        //剑技之乱击中敌人
        eventDicNoParam.Add("OnHit_TwoHand_Skill06_Hit1", OnHit_TwoHand_Skill06_Hit1);
        //剑技之一字斩击中敌人（第一段）
        eventDicNoParam.Add("OnHit_TwoHand_Skill10_Hit1", OnHit_TwoHand_Skill10_Hit1);
        //剑技之一字斩击中敌人（第二段）
        eventDicNoParam.Add("OnHit_TwoHand_Skill10_Hit2", OnHit_TwoHand_Skill10_Hit2);
        //剑技之审判的目标点显示
        eventDicNoParam.Add("OnHit_TwoHand_Skill14_ShowTargetPos", OnHit_TwoHand_Skill14_ShowTargetPos);
        //剑技之审判命中
        eventDicNoParam.Add("OnHit_TwoHand_Skill14", OnHit_TwoHand_Skill14);
        //拉弓音效
        eventDicNoParam.Add("OnDoPlaySound_DrawBow", OnDoPlaySound_DrawBow);
        //弓平A第一段命中敌人
        eventDicNoParam.Add("OnHit_Bow_Attack1_1", OnHit_Bow_Attack1_1);
        //弓平A第二段命中敌人
        eventDicNoParam.Add("OnHit_Bow_Attack1_2", OnHit_Bow_Attack1_2);
        //弓平A第三段命中敌人
        eventDicNoParam.Add("OnHit_Bow_Attack1_3", OnHit_Bow_Attack1_3);
        //弓技之志命中敌人
        eventDicNoParam.Add("OnHit_Bow_Skill03_Hit", OnHit_Bow_Skill03_Hit);
        //弓技之寂命中敌人
        eventDicNoParam.Add("OnHit_Bow_Skill05_Hit", OnHit_Bow_Skill05_Hit);
        //弓双击命中敌人
        eventDicNoParam.Add("OnHit_Bow_Attack2_1", OnHit_Bow_Attack2_1);
        //弓终结技命中敌人（第一下）
        eventDicNoParam.Add("OnHit_Bow_Attack1_4_1", OnHit_Bow_Attack1_4_1);
        //弓终结技命中敌人（第二下）
        eventDicNoParam.Add("OnHit_Bow_Attack1_4_2", OnHit_Bow_Attack1_4_2);
        //弓终结技命中敌人（第三下）
        eventDicNoParam.Add("OnHit_Bow_Attack1_4_3", OnHit_Bow_Attack1_4_3);
        //魔法杖整个平A全部曲线结束时执行
        eventDicNoParam.Add("OnHit_Staff_Attack1_1", OnHit_Staff_Attack1_1);
        //魔法杖整个平A第二段命中
        eventDicNoParam.Add("OnHit_Staff_Attack1_2", OnHit_Staff_Attack1_2);
        //闪现传送执行
        eventDicNoParam.Add("OnHit_Staff_Flash", OnHit_Staff_Flash);
        //炎舞的第一段锤击执行
        eventDicNoParam.Add("OnHit_Staff_Skill2_Hit1", OnHit_Staff_Skill2_Hit1);
        //炎舞的第二段锤击执行
        eventDicNoParam.Add("OnHit_Staff_Skill2_Hit2", OnHit_Staff_Skill2_Hit2);
        //火铠命中
        eventDicWithInt.Add("OnHit_Staff_Skill3_Hit", OnHit_Staff_Skill3_Hit);
        //火莲执行，产生火焰
        eventDicNoParam.Add("OnHit_Staff_Skill5_Hit", OnHit_Staff_Skill5_Hit);
        //枪术第一段击中敌人
        eventDicNoParam.Add("OnHit_Spear_Attack1_1", OnHit_Spear_Attack1_1);
        //枪术第二段击中敌人
        eventDicNoParam.Add("OnHit_Spear_Attack1_2", OnHit_Spear_Attack1_2);
        //枪技之贯(第一下)第一段击中
        eventDicNoParam.Add("OnHit_Spear_Skill1_1", OnHit_Spear_Skill1_1);
        //枪技之贯(第一下)第二段击中
        eventDicNoParam.Add("OnHit_Spear_Skill1_2", OnHit_Spear_Skill1_2);
        //枪技之贯(最后一下)击中
        eventDicNoParam.Add("OnHit_Spear_Skill2_1", OnHit_Spear_Skill2_1);
        //枪技之刺击中
        eventDicNoParam.Add("OnHit_Spear_Skill3_1", OnHit_Spear_Skill3_1);
        //枪技之引执行，产生弓箭
        eventDicNoParam.Add("OnHit_Spear_Skill4_1", OnHit_Spear_Skill4_1);
        //枪技之突第一下击中
        eventDicNoParam.Add("OnHit_Spear_Skill5_1", OnHit_Spear_Skill5_1);
        //枪技之突第二下击中
        eventDicNoParam.Add("OnHit_Spear_Skill5_2", OnHit_Spear_Skill5_2);
        //枪技之幻影击中
        eventDicNoParam.Add("OnHit_Spear_Skill8_1", OnHit_Spear_Skill8_1);
        //匕术平A第1段实施伤害
        eventDicNoParam.Add("OnHit_Dagger_Attack1_1", OnHit_Dagger_Attack1_1);
        //匕术平A第2段实施伤害
        eventDicNoParam.Add("OnHit_Dagger_Attack2_1", OnHit_Dagger_Attack2_1);
        //匕术平A第3段实施伤害
        eventDicNoParam.Add("OnHit_Dagger_Attack3_1", OnHit_Dagger_Attack3_1);
        //匕术平A第4段实施伤害
        eventDicNoParam.Add("OnHit_Dagger_Attack4_1", OnHit_Dagger_Attack4_1);
        //剑技之崩实施伤害
        eventDicNoParam.Add("OnHit_Dagger_Skill1_1", OnHit_Dagger_Skill1_1);
        //剑技之松实施伤害
        eventDicNoParam.Add("OnHit_Dagger_Skill1_2", OnHit_Dagger_Skill1_2);
        //剑技之心击中
        eventDicNoParam.Add("OnHit_Dagger_Skill2_1", OnHit_Dagger_Skill2_1);
        //剑技之影执行，击飞
        eventDicNoParam.Add("OnHit_Dagger_Skill4_1", OnHit_Dagger_Skill4_1);
        //巨盾第一段
        eventDicNoParam.Add("OnHit_HugeShield_Attack01", OnHit_HugeShield_Attack01);
        //巨盾第二段
        eventDicNoParam.Add("OnHit_HugeShield_Attack02", OnHit_HugeShield_Attack02);
        //巨盾反击动作
        eventDicNoParam.Add("OnHit_HugeShield_CounterAction", OnHit_HugeShield_CounterAction);
        //巨盾剑技触发
        eventDicNoParam.Add("OnHit_HugeShield_Skill5_01", OnHit_HugeShield_Skill5_01);
        //蓄力锤蓄力开始
        eventDicNoParam.Add("OnHit_TwoHand_Hammer_StartCharging", OnHit_TwoHand_Hammer_StartCharging);
        //蓄力锤蓄力完
        eventDicNoParam.Add("OnHit_TwoHand_Hammer_ChargingFinished", OnHit_TwoHand_Hammer_ChargingFinished);
        //蓄力锤击中敌人
        eventDicNoParam.Add("OnHit_TwoHand_Hammer_Hit", OnHit_TwoHand_Hammer_Hit);
    }

    //播放踩踏地面音效，播放踩踏地面特效
    public void OnPlayStepSFX()
    {
        // Plays the dirt step sound, then spawns a dust effect at the owner's 2D position as it
        // stands when the event fires.
        this.Skill_DoPlayAudio("SFX/SFX_Step_Player_Dirt");
        this.Skill_PlayerSceneEffect("Effects/Dust/Effect_Dust_01", this.roleOwner.positionV2);
    }
    //平A第1段击中敌人
    public void Hit_Attack1_1()
    {
        // The first normal-attack stage is the only handler that uses the plain Skill_Hit call. It
        // passes 1 and gives no movement arguments.
        this.Skill_Hit(1);
    }
    //平A第2段击中敌人
    public void Hit_Attack1_2()
    {
        // Stages 2 and 3 pass identical arguments except the first, which is 0.3 here and 0.25 in
        // stage 3.
        this.Skill_HitBack(0.3f, new Vector2(0.3f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
    }
    //平A第3段击中敌人
    public void Hit_Attack1_3()
    {
        this.Skill_HitBack(0.25f, new Vector2(0.3f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
    }
    //平A第4段击中敌人
    public void Hit_Attack1_4()
    {
        // Stage 4 uses Skill_HitFly instead of Skill_HitBack, with arguments 1.2, 8 and a
        // horizontal vector of (1, 0).
        this.Skill_HitFly(1.2f, 8.0f, new Vector2(1, 0));
    }
    //平A第5段击中敌人(第一下)
    public void Hit_Attack1_5_1()
    {
        // The fifth stage is split across two events: this push, then the launch in
        // Hit_Attack1_5_2.
        this.Skill_HitBack(0.3f, new Vector2(0.2f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
    }
    //平A第5段击中敌人(第二下)
    public void Hit_Attack1_5_2()
    {
        // Passes E_SideDepart. OnHit_TwoHand_Skill14 and OnHit_Staff_Skill5_Hit pass it too, while
        // the other Skill_HitFly calls here give no movement type.
        this.Skill_HitFly(2.5f, 10.0f, new Vector2(3, 0), EnumDefine.ENUM_HitMovementType.E_SideDepart);
    }
    //平A脚下的弓箭消失时执行回调（发射）
    public void Hit_Attack2_1()
    {
        // Spawns projectile 90101001 with distance 1 and the third argument true. Unlike the melee
        // handlers, it makes no hit, effect or sound call.
        this.Skill_CreateProjectile(1.0f, 90101001, true);
    }

    //舞剑斩击中敌人
    public void OnHit_Attack1_1()
    {
        // Sword hits follow one order: hit movement first, then the impact effect, then a swing
        // sound, and last the hit sound with its second argument set to true.
        this.Skill_HitBack(1.0f, new Vector2(0.3f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Short");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //双击击中敌人
    public void OnHit_Attack2_1()
    {
        // Same arguments as OnHit_Attack1_1. Because the two are separate handlers under separate
        // keys, changing one leaves the other as it is.
        this.Skill_HitBack(1.0f, new Vector2(0.3f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Short");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //终结技击中敌人
    public void OnHit_Attack3_1()
    {
        // The finisher adds camera shake and a slow-motion call with (0.2, 0.1) after the launch.
        // Most of the heavier hits further down repeat this pair.
        this.Skill_HitFly(1.3f, 3f, new Vector2(10, 0));
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
        this.Skill_CameraEffect_ShakeNormal();
        this.Skill_CameraEffect_SlowMotion(0.2f, 0.1f);
    }
    //冲刺击中敌人
    public void OnHit_RunAttack1_1()
    {
        // The dash hit uses the finisher's launch with a first argument of 1.5 instead of 1.3. It
        // has no camera effects, and it plays the short swing sound.
        this.Skill_HitFly(1.5f, 3f, new Vector2(10, 0));
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Short");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //剑技之崩击中敌人
    public void OnHit_Skill1_1()
    {
        // Differs from the nearby sword hits in using HitImpact_02 and in passing true to the
        // shake helper.
        this.Skill_HitBack(0.7f, new Vector2(1f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_02");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Short");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
        this.Skill_CameraEffect_ShakeNormal(true);
    }
    //剑技之松击中敌人
    public void OnHit_Skill3_1()
    {
        // Caps the inherited chargingDuration at 1 second. The capped value is written back into
        // the shared field, so anything that reads it later also sees at most 1.
        if(chargingDuration > 1f)
        {
            chargingDuration = 1f;
        }
        float hitDistance = 1.5f + chargingDuration;
        hitDistance = 2f;
        this.Skill_HitFly(hitDistance, 3f, new Vector2(10, 0));
        this.Skill_CameraEffect_ShakeNormal();
        this.Skill_CameraEffect_SlowMotion(0.2f, 0.1f);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //剑技之清击中敌人
    public void OnHit_Skill4_1()
    {
        // Same push, effect and sounds as the hit part of OnHit_Skill5_1, but this handler spawns
        // no projectiles.
        this.Skill_HitBack(0.6f, new Vector2(1f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Short");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //剑技之静击中敌人
    public void OnHit_Skill5_1()
    {
        this.Skill_HitBack(0.6f, new Vector2(1f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Short");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
        // After the hit, four projectiles with the same id are spawned. The first uses the
        // helper's defaults and omits the third argument; the other three pass true and an offset
        // table.
        this.Skill_CreateProjectile(1.0f, 90198101);

        // Offsets are strings written as x:y. This projectile starts at -1:0 and targets -5:0,
        // which sends it along negative x.
        Hashtable hashtable = new Hashtable();
        hashtable.Add("StartOffset", "-1:0");
        hashtable.Add("TargetOffset", "-5:0");
        this.Skill_CreateProjectile(1.0f, 90198101, true, hashtable);
        // A fresh Hashtable is built for each projectile. Calling Add again for the same keys on
        // the old table would throw an ArgumentException.
        hashtable = new Hashtable();
        // Points along negative y, starting at 0:-1 and targeting 0:-5.
        hashtable.Add("StartOffset", "0:-1");
        hashtable.Add("TargetOffset", "0:-5");
        this.Skill_CreateProjectile(1.0f, 90198101, true, hashtable);

        hashtable = new Hashtable();
        // Points along positive y and mirrors the previous one.
        hashtable.Add("StartOffset", "0:1");
        hashtable.Add("TargetOffset", "0:5");
        this.Skill_CreateProjectile(1.0f, 90198101, true, hashtable);
    }

    //双手剑平A攻击第1段击中敌人
    public void OnHit_TwoHand_Attack1_1()
    {
        // Two-handed stages 1 and 2 pass the same arguments as the one-handed OnHit_Attack1_1. The
        // only difference is that they play the medium swing sound instead of the short one.
        this.Skill_HitBack(1.0f, new Vector2(0.3f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //双手剑平A攻击第2段击中敌人
    public void OnHit_TwoHand_Attack1_2()
    {
        this.Skill_HitBack(1.0f, new Vector2(0.3f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //双手剑平A攻击第3段击中敌人
    public void OnHit_TwoHand_Attack1_3()
    {
        // The third two-handed stage ends the chain with a launch, camera shake and slow motion.
        this.Skill_HitFly(1.5f, 3f, new Vector2(10, 0));
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_CameraEffect_ShakeNormal();
        this.Skill_CameraEffect_SlowMotion(0.2f, 0.1f);
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //双手剑双击击中敌人
    public void OnHit_TwoHand_Attack2_1()
    {
        // Applies the same 1-second cap to the shared chargingDuration as OnHit_Skill3_1, and it
        // also persists in the field.
        if (chargingDuration > 1f)
        {
            chargingDuration = 1f;
        }
        float hitDistance = 1f + chargingDuration;
        hitDistance = 2f;
        this.Skill_HitFly(hitDistance, 3f, new Vector2(10, 0));
        this.Skill_CameraEffect_ShakeNormal();
        this.Skill_CameraEffect_SlowMotion(0.2f, 0.1f);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //双手剑跳劈击中敌人
    public void OnHit_TwoHand_JumpAttack()
    {
        // The jump slash passes 1.2 as the first argument, which is the largest first argument
        // among the two-handed Skill_HitBack calls.
        this.Skill_HitBack(1.2f, new Vector2(0.3f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //拉弓音效
    public void OnDoPlaySound_DrawBow()
    {
        // Only plays the bow-draw sound. It makes no hit and spawns no effect or projectile.
        this.Skill_PlayAudio("SFX/SFX_WPN_Bow_Draw_01");
    }
    //双手剑剑技之崩击中敌人
    public void OnHit_TwoHand_Skill1()
    {
        // Uses the same first argument, 0.7, as the one-handed OnHit_Skill1_1, but with a vector x
        // of 0.6 instead of 1 and HitImpact_01 instead of _02.
        this.Skill_HitBack(0.7f, new Vector2(0.6f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //双手剑剑技之松击中敌人
    public void OnHit_TwoHand_Skill02_Hit1()
    {
        // A launch with arguments 2 and 3 and a vector of (8, 0), with no camera effects.
        this.Skill_HitFly(2f, 3f, new Vector2(8, 0));
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //双手剑剑技之清击中敌人（第一段）
    public void OnHit_TwoHand_Skill03_Hit1()
    {
        // The same 1-second cap on the inherited chargingDuration, and the capped value stays in
        // the field after this handler returns.
        if (chargingDuration > 1f)
        {
            chargingDuration = 1f;
        }
        float hitDistance = chargingDuration / 1f * 0.25f;
        hitDistance = 0.2f;
        // Passes E_SideGather instead of the E_BothPositive used by most pushes. The second stage,
        // OnHit_TwoHand_Skill03_Hit2, follows it with a launch.
        this.Skill_HitBack(hitDistance, new Vector2(0.3f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_SideGather);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //双手剑剑技之清击中敌人（第二段）
    public void OnHit_TwoHand_Skill03_Hit2()
    {
        // The second stage launches with a second argument of 5 and a vector of (10, 0), followed
        // by camera shake and slow motion.
        this.Skill_HitFly(1.5f, 5f, new Vector2(10, 0));
        this.Skill_CameraEffect_ShakeNormal();
        this.Skill_CameraEffect_SlowMotion(0.2f, 0.1f);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //双手剑剑技之静击中敌人
    public void OnHit_TwoHand_Skill05_Hit1()
    {
        // Uses exactly the same arguments and calls, in the same order, as
        // OnHit_TwoHand_Skill03_Hit2.
        this.Skill_HitFly(1.5f, 5f, new Vector2(10, 0));
        this.Skill_CameraEffect_ShakeNormal();
        this.Skill_CameraEffect_SlowMotion(0.2f, 0.1f);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //剑技之乱击中敌人
    public void OnHit_TwoHand_Skill06_Hit1()
    {
        // Spawns a projectile with distance 2. It makes no hit, sound or camera call.
        this.Skill_CreateProjectile(2f, 90198100);
    }
    public void OnHit_TwoHand_Skill09_Hit1()
    {
        this.Skill_CreateProjectile(2f, 90198101);
    }
    //剑技之一字斩击中敌人（第一段）
    public void OnHit_TwoHand_Skill10_Hit1()
    {
        // OnCleanHasHitRoles runs before the hit call, so whatever it clears is already empty when
        // this stage's hit is applied. OnHit_TwoHand_Skill10_Hit2 repeats the call for its own
        // stage.
        this.OnCleanHasHitRoles();
        this.Skill_HitBack(0.2f, new Vector2(0.6f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);

    }
    //剑技之一字斩击中敌人（第二段）
    public void OnHit_TwoHand_Skill10_Hit2()
    {
        // Clears again before the second stage, so this launch is applied after the same reset as
        // the first stage.
        this.OnCleanHasHitRoles();
        this.Skill_HitFly(1.5f, 5f, new Vector2(10f, 0));
        this.Skill_CameraEffect_ShakeNormal();
        this.Skill_CameraEffect_SlowMotion(0.2f, 0.1f);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //剑技之审判的目标点显示
    public void OnHit_TwoHand_Skill14_ShowTargetPos()
    {
        // Plays a marker effect ahead of the hit in OnHit_TwoHand_Skill14. The bracketed string is
        // handed to Skill_PlaySkillEffect exactly as written.
        this.Skill_PlaySkillEffect("[Utils/ProjectileTargetPosMark_FadeIn][0:0:0.01]");
    }
    //剑技之审判命中
    public void OnHit_TwoHand_Skill14()
    {
        // A launch with E_SideDepart, camera shake and slow motion, followed by a wind blast
        // effect placed in front of the owner.
        this.Skill_HitFly(3f, 5f, new Vector2(10f, 0), EnumDefine.ENUM_HitMovementType.E_SideDepart);
        this.Skill_CameraEffect_ShakeNormal();
        this.Skill_CameraEffect_SlowMotion(0.2f, 0.1f);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
        // Places the point one unit ahead in the facing direction: +1 on x when facing right, -1
        // otherwise. For example, an owner at (4, 2) facing left gives (3, 2).
        Vector2 effectPos = this.roleOwner.positionV2 + Vector2.right * (this.roleOwner.roleMovement.facingRight ? 1f : -1f);
        this.Skill_PlayerSceneEffect("Effects/SphereBlast/SphereBlast_Wind_2", effectPos);
    }
    //弓平A第一段命中敌人
    public void OnHit_Bow_Attack1_1()
    {
        // Bow stages spawn arrows and play the shoot sound. None of them calls a hit or movement
        // helper directly.
        this.Skill_CreateProjectile(1f, 90103001);
        this.Skill_PlayAudio("SFX/SFX_WPN_Bow_Shoot");
    }
    //弓平A第二段命中敌人
    public void OnHit_Bow_Attack1_2()
    {
        // The second bow stage spawns two arrows with different ids, both with distance 0.75.
        this.Skill_CreateProjectile(0.75f, 90103002);
        this.Skill_CreateProjectile(0.75f, 90103003);
        this.Skill_PlayAudio("SFX/SFX_WPN_Bow_Shoot");
    }
    //弓平A第三段命中敌人
    public void OnHit_Bow_Attack1_3()
    {
        // The third stage spawns three arrows with distance 0.9. The first id is the same one used
        // by the first stage.
        this.Skill_CreateProjectile(0.9f, 90103001);
        this.Skill_CreateProjectile(0.9f, 90103004);
        this.Skill_CreateProjectile(0.9f, 90103005);
        this.Skill_PlayAudio("SFX/SFX_WPN_Bow_Shoot");
    }
    //弓技之志命中敌人
    public void OnHit_Bow_Skill03_Hit()
    {
        // Spawns one arrow with id 90103014. OnHit_Spear_Skill4_1 also uses this id, but with
        // distance 2.
        this.Skill_CreateProjectile(1f, 90103014);
        this.Skill_PlayAudio("SFX/SFX_WPN_Bow_Shoot");
    }
    //弓技之寂命中敌人
    public void OnHit_Bow_Skill05_Hit()
    {
        // Spawns the same three ids as the third bow stage, with a shorter distance of 0.75.
        this.Skill_CreateProjectile(0.75f, 90103001);
        this.Skill_CreateProjectile(0.75f, 90103004);
        this.Skill_CreateProjectile(0.75f, 90103005);
        this.Skill_PlayAudio("SFX/SFX_WPN_Bow_Shoot");
    }
    //弓终结技命中敌人（第一下）
    public void OnHit_Bow_Attack1_4_1()
    {
        // The three finisher events share the same launch, shake, effect and sounds. They differ
        // only in how far ahead the dust appears: 1.57, 2.66 and then 4 units.
        this.Skill_HitFly(1.5f, 5f, new Vector2(10, 0));
        this.Skill_CameraEffect_ShakeNormal(true);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
        // The dust x offset flips with facing. For example, an owner at x = 10 facing left gets
        // the dust at x = 8.43.
        this.Skill_PlayerSceneEffect("Effects/Dust/Effect_Dust_01_Arrow_Disappear", this.roleOwner.positionV2 + (this.roleOwner.roleMovement.facingRight ? new Vector2(1.57f, 0) : new Vector2(-1.57f, 0)));
        this.Skill_PlayAudio("SFX/SFX_Step_Player_Dirt");
    }
    //弓终结技命中敌人（第二下）
    public void OnHit_Bow_Attack1_4_2()
    {
        this.Skill_HitFly(1.5f, 5f, new Vector2(10, 0));
        this.Skill_CameraEffect_ShakeNormal(true);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
        // Dust appears 2.66 units ahead in the facing direction, and the rest matches the first
        // finisher event.
        this.Skill_PlayerSceneEffect("Effects/Dust/Effect_Dust_01_Arrow_Disappear", this.roleOwner.positionV2 + (this.roleOwner.roleMovement.facingRight ? new Vector2(2.66f, 0) : new Vector2(-2.66f, 0)));
        this.Skill_PlayAudio("SFX/SFX_Step_Player_Dirt");
    }
    //弓终结技命中敌人（第三下）
    public void OnHit_Bow_Attack1_4_3()
    {
        this.Skill_HitFly(1.5f, 5f, new Vector2(10, 0));
        this.Skill_CameraEffect_ShakeNormal(true);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
        // Dust appears 4 units ahead in the facing direction, the farthest of the three finisher
        // events.
        this.Skill_PlayerSceneEffect("Effects/Dust/Effect_Dust_01_Arrow_Disappear", this.roleOwner.positionV2 + (this.roleOwner.roleMovement.facingRight ? new Vector2(4f, 0) : new Vector2(-4f, 0)));
        this.Skill_PlayAudio("SFX/SFX_Step_Player_Dirt");
    }
    //弓双击命中敌人
    public void OnHit_Bow_Attack2_1()
    {
        // Same id and distance as the first bow stage, played under the double-attack key.
        this.Skill_CreateProjectile(1f, 90103001);
        this.Skill_PlayAudio("SFX/SFX_WPN_Bow_Shoot");
    }

    //魔法杖整个平A全部曲线结束时执行
    public void OnHit_Staff_Attack1_1()
    {
        // Height 0.6 goes into the table before the element is checked, so every element variant
        // sends the same height.
        Hashtable hashtable = new Hashtable();
        hashtable.Add("Height", 0.6f);

        // These defaults stay in place for any element the switch does not list.
        int projectileID = 90101017;
        float hitDist = 2f;
        // Enum.Parse looks up param1 by enum member name. A name that is not a member of
        // ENUM_DMG_Type throws an ArgumentException and a null throws an ArgumentNullException, so
        // in either case no projectile or sound follows.
        switch((DMGResult.ENUM_DMG_Type)System.Enum.Parse(typeof(DMGResult.ENUM_DMG_Type), roleOwner.equipManager.weaponData.param1))
        {
            case DMGResult.ENUM_DMG_Type.E_Fire:
                projectileID = 90101013;
                hitDist = 1.6f;
                break;
            case DMGResult.ENUM_DMG_Type.E_Poison:
                projectileID = 90101014;
                hitDist = 1.6f;
                break;
            case DMGResult.ENUM_DMG_Type.E_Ice:
                projectileID = 90101015;
                hitDist = 1.2f;
                break;
        }

        // For example, a param1 of "E_Ice" makes this call use distance 1.2 with projectile
        // 90101015, while an unlisted element gets distance 2 with 90101017.
        this.Skill_CreateProjectile(hitDist, projectileID, true, hashtable);
        this.Skill_PlayAudio("SFX/SFX_Enemy_Slime_Shoot");
    }

    //魔法杖整个平A第二段命中
    public void OnHit_Staff_Attack1_2()
    {
        // Same two ids and distance as OnHit_Bow_Attack1_2, but with the slime shoot sound instead
        // of the bow sound.
        this.Skill_CreateProjectile(0.75f, 90103002);
        this.Skill_CreateProjectile(0.75f, 90103003);
        this.Skill_PlayAudio("SFX/SFX_Enemy_Slime_Shoot");
    }

    //闪现传送执行
    public void OnHit_Staff_Flash()
    {
        // Plays the disappear effect at the old position before the move, so it shows where the
        // owner left.
        this.Skill_PlayerSceneEffect("Effects/Other/Effect_Goblin_Shaman_Disappear", this.roleOwner.positionV2, 1f);

        // Picks a random point around the current position, passing the arguments 5 and 3
        // unchanged.
        Vector2 targetPos = CombatFieldUtils.GetARandomPosAtPos(this.roleOwner.positionV2, 5, 3);
        // The new z is set to the new y as well as y itself.
        Vector3 position = new Vector3(targetPos.x, targetPos.y, targetPos.y);
        this.roleOwner.position = position;
        // The model manager is told about the new y right after the position is assigned.
        this.roleOwner.modelManager.OnYChanged(position.y);

        // positionV2 is read after the move, so the appear effect plays at the destination.
        this.Skill_PlayerSceneEffect("Effects/Other/Effect_Goblin_Shaman_Appear", this.roleOwner.positionV2, 0.0f);
        this.Skill_PlayAudio("SFX/SFX_Enemy_Slime_Shoot");
    }

    //炎舞的第一段锤击执行
    public void OnHit_Staff_Skill2_Hit1()
    {
        // These defaults stay in place for elements outside the switch. Fire and poison share a
        // distance of 0.9, while ice uses 0.7.
        int projectileId = 90101021;
        float hitDist = 1.2f;
        // Follows the same Enum.Parse rule as OnHit_Staff_Attack1_1: an unknown or null param1
        // throws before any projectile is spawned.
        switch ((DMGResult.ENUM_DMG_Type)System.Enum.Parse(typeof (DMGResult.ENUM_DMG_Type), roleOwner.equipManager.weaponData.param1))
        {
            case DMGResult.ENUM_DMG_Type.E_Fire:
                projectileId = 90101018;
                hitDist = 0.9f;
                break;
            case DMGResult.ENUM_DMG_Type.E_Poison:
                projectileId = 90101019;
                hitDist = 0.9f;
                break;
            case DMGResult.ENUM_DMG_Type.E_Ice:
                projectileId = 90101020;
                hitDist = 0.7f;
                break;
        }
        Hashtable hashtable = new Hashtable();
        hashtable.Add("Height", 0.6f);
        // The first of three projectiles goes straight, with no offsets. The other two start 1
        // unit ahead and 0.5 up or down and target (9.5, ±3), so together the three fan out.
        this.Skill_CreateProjectile(hitDist, projectileId, true, hashtable);

        hashtable = new Hashtable();
        hashtable.Add("Height", 0.6f);
        hashtable.Add("StartOffset", "1:0.5");
        hashtable.Add("TargetOffset", "9.5:3");
        this.Skill_CreateProjectile(hitDist, projectileId, true, hashtable);


        hashtable = new Hashtable();
        hashtable.Add("Height", 0.6f);
        hashtable.Add("StartOffset", "1:-0.5");
        hashtable.Add("TargetOffset", "9.5:-3");
        this.Skill_CreateProjectile(hitDist, projectileId, true, hashtable);
        this.Skill_PlayAudio("SFX/SFX_Enemy_Slime_Shoot");
    }

    //炎舞的第二段锤击执行
    public void OnHit_Staff_Skill2_Hit2()
    {
        // The second event calls the first handler directly, so both events produce the same
        // three-projectile fan and the same sound.
        this.OnHit_Staff_Skill2_Hit1();
    }

    //火铠命中
    public void OnHit_Staff_Skill3_Hit(int idx)
    {
        // Registered in eventDicWithInt, so idx is the int value that the event supplies.
        int projectileId = 90101021;
        float hitDist = 1.2f;
        switch ((DMGResult.ENUM_DMG_Type)System.Enum.Parse(typeof(DMGResult.ENUM_DMG_Type), roleOwner.equipManager.weaponData.param1))
        {
            case DMGResult.ENUM_DMG_Type.E_Fire:
                projectileId = 90101018;
                hitDist = 0.9f;
                break;
            case DMGResult.ENUM_DMG_Type.E_Poison:
                projectileId = 90101019;
                hitDist = 0.9f;
                break;
            case DMGResult.ENUM_DMG_Type.E_Ice:
                projectileId = 90101020;
                hitDist = 0.7f;
                break;
        }
        Hashtable hashtable = new Hashtable();
        hashtable.Add("Height", 0.6f);
        // idx values 1 to 8 choose one of eight directions 45 degrees apart: +x at 1, then +y at
        // 3, -x at 5 and -y at 7, with diagonals between them. Each start offset is 1 unit out in
        // that direction. Any other idx adds no offsets, so only Height is sent.
        switch(idx)
        {
            case 1:
                {
                    hashtable.Add("StartOffset", "1:0");
                    hashtable.Add("TargetOffset", "10:0");
                    break;
                }
            case 2:
                {
                    hashtable.Add("StartOffset", "1:1");
                    hashtable.Add("TargetOffset", "7.5:7.5");
                    break;
                }
            case 3:
                {
                    hashtable.Add("StartOffset", "0:1");
                    hashtable.Add("TargetOffset", "0:10");
                    break;
                }
            case 4:
                {
                    hashtable.Add("StartOffset", "-1:1");
                    hashtable.Add("TargetOffset", "-7.5:7.5");
                    break;
                }
            case 5:
                {
                    hashtable.Add("StartOffset", "-1:0");
                    hashtable.Add("TargetOffset", "-10:0");
                    break;
                }
            case 6:
                {
                    hashtable.Add("StartOffset", "-1:-1");
                    hashtable.Add("TargetOffset", "-7.5:-7.5");
                    break;
                }
            case 7:
                {
                    hashtable.Add("StartOffset", "0:-1");
                    hashtable.Add("TargetOffset", "0:-10");
                    break;
                }
            case 8:
                {
                    hashtable.Add("StartOffset", "1:-1");
                    hashtable.Add("TargetOffset", "7.5:-7.5");
                    break;
                }
        }
        this.Skill_CreateProjectile(hitDist, projectileId, true, hashtable);
        this.Skill_PlayAudio("SFX/SFX_Enemy_Slime_Shoot");
    }



    //火莲执行，产生火焰
    public void OnHit_Staff_Skill5_Hit()
    {
        // The fire blast is placed at the owner's x and y taken from position rather than
        // positionV2. It is followed by a launch, an impact effect and a shake.
        this.Skill_PlayerSceneEffect("Effects/SphereBlast/SphereBlast_Fire", new Vector2(this.roleOwner.position.x, this.roleOwner.position.y), 0f, 0.5f);
        this.Skill_HitFly(1.2f, 3f, new Vector2(10, 0), EnumDefine.ENUM_HitMovementType.E_SideDepart);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
        this.Skill_CameraEffect_Shake();
        // For elements not listed in the switch, buffID stays 0, and that value is passed to
        // Skill_AddBuff unchanged.
        int buffID = 0;
        // The element is parsed once here and reused by both switches below.
        DMGResult.ENUM_DMG_Type dmgType = (DMGResult.ENUM_DMG_Type)System.Enum.Parse(typeof(DMGResult.ENUM_DMG_Type), roleOwner.equipManager.weaponData.param1);
        switch (dmgType)
        {
            case DMGResult.ENUM_DMG_Type.E_Fire:
                buffID = 2011001;
                break;
            case DMGResult.ENUM_DMG_Type.E_Poison:
                buffID = 2911201;
                break;
            case DMGResult.ENUM_DMG_Type.E_Ice:
                buffID = 2011002;
                break;
        }
        // The buff is added with a first argument of false. The poison case uses the same id that
        // OnHit_HugeShield_Skill5_01 adds.
        Skill_AddBuff(false, buffID);

        // Builds the same three-projectile fan as OnHit_Staff_Skill2_Hit1, but with this element's
        // projectile ids and a default distance of 1.2.
        int projectileId = 90101017;
        float hitDist = 1.2f;
        switch (dmgType)
        {
            case DMGResult.ENUM_DMG_Type.E_Fire:
                projectileId = 90101013;
                hitDist = 0.9f;
                break;
            case DMGResult.ENUM_DMG_Type.E_Poison:
                projectileId = 90101014;
                hitDist = 0.9f;
                break;
            case DMGResult.ENUM_DMG_Type.E_Ice:
                projectileId = 90101015;
                hitDist = 0.7f;
                break;
        }
        Hashtable hashtable = new Hashtable();
        hashtable.Add("Height", 0.6f);
        this.Skill_CreateProjectile(hitDist, projectileId, true, hashtable);

        hashtable = new Hashtable();
        hashtable.Add("Height", 0.6f);
        hashtable.Add("StartOffset", "1:0.5");
        hashtable.Add("TargetOffset", "9.5:3");
        this.Skill_CreateProjectile(hitDist, projectileId, true, hashtable);


        hashtable = new Hashtable();
        hashtable.Add("Height", 0.6f);
        hashtable.Add("StartOffset", "1:-0.5");
        hashtable.Add("TargetOffset", "9.5:-3");
        this.Skill_CreateProjectile(hitDist, projectileId, true, hashtable);
        this.Skill_PlayAudio("SFX/SFX_Enemy_Slime_Shoot");
    }
    //枪术第一段击中敌人
    public void OnHit_Spear_Attack1_1()
    {
        // Most spear stages clear the hit-role record before hitting. OnHit_Spear_Skill2_1 and
        // OnHit_Spear_Skill5_2 do not clear it.
        this.OnCleanHasHitRoles();
        this.Skill_HitBack(1.0f, new Vector2(0.3f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Short");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //枪术第二段击中敌人
    public void OnHit_Spear_Attack1_2()
    {
        this.OnCleanHasHitRoles();
        // The second spear stage launches, then adds camera shake and slow motion.
        this.Skill_HitFly(1.3f, 3f, new Vector2(10, 0));
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
        this.Skill_CameraEffect_ShakeNormal();
        this.Skill_CameraEffect_SlowMotion(0.2f, 0.1f);
    }
    //枪技之贯(第一下)第一段击中
    public void OnHit_Spear_Skill1_1()
    {
        // The first part of the skill pushes with 0.3 after clearing. OnHit_Spear_Skill1_2 then
        // launches.
        this.OnCleanHasHitRoles();
        this.Skill_HitBack(0.3f, new Vector2(0.3f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Short");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //枪技之贯(第一下)第二段击中
    public void OnHit_Spear_Skill1_2()
    {
        this.OnCleanHasHitRoles();
        this.Skill_HitFly(1.3f, 3f, new Vector2(10, 0));
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
        this.Skill_CameraEffect_ShakeNormal();
        this.Skill_CameraEffect_SlowMotion(0.2f, 0.1f);
    }
    //枪技之贯(最后一下)击中
    public void OnHit_Spear_Skill2_1()
    {
        // This launch runs without clearing first, unlike the stage handlers before it.
        this.Skill_HitFly(2f, 3f, new Vector2(10, 0));
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
        this.Skill_CameraEffect_ShakeNormal();
        this.Skill_CameraEffect_SlowMotion(0.2f, 0.1f);
    }
    //枪技之刺击中
    public void OnHit_Spear_Skill3_1()
    {
        // A light push with first argument 0.3, but it still adds shake and slow motion.
        this.OnCleanHasHitRoles();
        this.Skill_HitBack(0.3f, new Vector2(0.3f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
        this.Skill_CameraEffect_ShakeNormal();
        this.Skill_CameraEffect_SlowMotion(0.2f, 0.1f);
    }
    //枪技之引执行，产生弓箭
    public void OnHit_Spear_Skill4_1()
    {
        // Uses the bow-skill arrow id 90103014 with distance 2 and plays the bow sound.
        this.Skill_CreateProjectile(2f, 90103014);
        this.Skill_PlayAudio("SFX/SFX_WPN_Bow_Shoot");
    }
    //枪技之突第一下击中
    public void OnHit_Spear_Skill5_1()
    {
        this.OnCleanHasHitRoles();
        // Pushes with E_SideGather, and OnHit_Spear_Skill5_2 then launches.
        this.Skill_HitBack(0.2f, new Vector2(0.3f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_SideGather);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //枪技之突第二下击中
    public void OnHit_Spear_Skill5_2()
    {
        // The launch runs without clearing, with a first argument of 2 and a vector of (10, 0).
        this.Skill_HitFly(2f, 3f, new Vector2(10, 0));
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
        this.Skill_CameraEffect_ShakeNormal();
        this.Skill_CameraEffect_SlowMotion(0.2f, 0.1f);
    }
    //枪技之幻影击中
    public void OnHit_Spear_Skill8_1(){
        this.OnCleanHasHitRoles();
        // A short launch: first argument 0.3, second argument 2 and a vector of (6, 0).
        this.Skill_HitFly(0.3f, 2f, new Vector2(6, 0));
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Short");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);

    }
    //蓄力锤蓄力开始
    public void OnHit_TwoHand_Hammer_StartCharging()
    {
        // Charging_Start comes from the base class. The start time is taken right after it, and
        // the finished flag is reset so that the previous charge's frozen duration is not used
        // again.
        Charging_Start();
        hammer_chargingstarttime = Time.time;
        chargingFinished = false;
    }

    //蓄力锤蓄力完
    public void OnHit_TwoHand_Hammer_ChargingFinished()
    {
        chargingFinished = true;
        // Freezes the duration at this moment, so holding longer afterwards does not raise it.
        hammer_chargingduration = Time.time - hammer_chargingstarttime;
        // Adds the charge-finished effect to the hand slot. The hit handler removes it by the same
        // path.
        roleOwner.modelManager.AddEffect(EnumDefine.ENUM_RoleEffectSlotType.E_Hand, "Effects/PlayerWeapon/Player_Hammer_ChargeFinish");
    }
    //蓄力锤击中敌人
    public void OnHit_TwoHand_Hammer_Hit()
    {
        // Removes the hand effect on every hit, whether or not the finish event arrived.
        roleOwner.modelManager.RemoveEffect("Effects/PlayerWeapon/Player_Hammer_ChargeFinish", true);

        // Without a finish event, the charge is measured all the way up to the hit.
        if (!chargingFinished)
        {
            hammer_chargingduration = Time.time - hammer_chargingstarttime;
        }

        // rate = 1 + (duration / (46/60))^3. A duration of 0 s gives 1, 0.383 s gives 1.125, 0.767
        // s gives 2, and 1.533 s gives 9.
        float rate = 1 + Mathf.Pow(hammer_chargingduration / (46f / 60f), 3);

        float projOffset = 1.24f;

        Hashtable hashtable = new Hashtable();
        // StartOffset is built by joining the strings, which gives "1.24:0".
        hashtable.Add("StartOffset", projOffset + ":" + 0);
        // The first argument is rate + (rate-1)^3, followed by rate/2, 0 and (rate-1) as a string.
        // For example, rate 2 gives 3, 1, 0 and "1", and rate 9 gives 521, 4.5, 0 and "8".
        Skill_CreateProjectile(rate + Mathf.Pow(rate - 1, 3), 90102001, true, hashtable, rate / 2, 0,  "" + (rate - 1));
    }

    public void OnHit_Dagger_Attack1_1()
    {
        // The four dagger stages each clear first. The first three push with 0.6, 0.4 and 0.3, and
        // the fourth launches.
        this.OnCleanHasHitRoles();
        this.Skill_HitBack(0.6f, new Vector2(0.3f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Short");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    public void OnHit_Dagger_Attack2_1()
    {
        // The second dagger stage differs from the first only in its first argument, 0.4.
        this.OnCleanHasHitRoles();
        this.Skill_HitBack(0.4f, new Vector2(0.3f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Short");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    public void OnHit_Dagger_Attack3_1()
    {
        // The third dagger stage uses a first argument of 0.3 and is otherwise the same as the
        // first two.
        this.OnCleanHasHitRoles();
        this.Skill_HitBack(0.3f, new Vector2(0.3f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Short");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    public void OnHit_Dagger_Attack4_1()
    {
        // The fourth dagger stage launches with 1.5 and (10, 0), but adds no camera effects.
        this.OnCleanHasHitRoles();
        this.Skill_HitFly(1.5f, 3f, new Vector2(10, 0));
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Short");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //剑技之崩实施伤害
    public void OnHit_Dagger_Skill1_1()
    {
        // Clears, then pushes with a vector x of 0.8, the widest vector among the dagger pushes.
        this.OnCleanHasHitRoles();
        this.Skill_HitBack(0.3f, new Vector2(0.8f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Short");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //剑技之松实施伤害
    public void OnHit_Dagger_Skill1_2()
    {
        this.OnCleanHasHitRoles();
        // The strongest dagger push, with a first argument of 1.5.
        this.Skill_HitBack(1.5f, new Vector2(0.3f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Short");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //剑技之心击中
    public void OnHit_Dagger_Skill2_1()
    {
        // Spawns an arrow and plays the bow shoot sound, the same as the first bow stage.
        this.Skill_CreateProjectile(1f, 90103001);
        this.Skill_PlayAudio("SFX/SFX_WPN_Bow_Shoot");
    }
    //剑技之影执行，击飞
    public void OnHit_Dagger_Skill4_1()
    {
        this.OnCleanHasHitRoles();
        this.Skill_HitFly(2.5f, 3f, new Vector2(10, 0));
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Short");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
        // DoActionParam from the base class runs last, after the launch, the effect and both
        // sounds.
        this.DoActionParam();
    }
    //巨盾第一段
    public void OnHit_HugeShield_Attack01()
    {
        this.OnCleanHasHitRoles();
        // The first shield stage clears, then pushes with 1.1.
        this.Skill_HitBack(1.1f, new Vector2(0.3f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Short");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //巨盾第二段
    public void OnHit_HugeShield_Attack02()
    {
        this.OnCleanHasHitRoles();
        // The second shield stage clears, then launches with 0.7 and (10, 0).
        this.Skill_HitFly(0.7f, 3f, new Vector2(10, 0));
        this.Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_01");
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Short");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
    //巨盾反击动作
    public void OnHit_HugeShield_CounterAction()
    {
        // The counter spawns three projectiles with the same id: one at 0.75 ahead using the
        // helper's default trailing arguments, and two at 1.75 ahead and ±0.5 on y, which also
        // pass 1 and 0.5.
        Hashtable hashtable = new Hashtable();
        hashtable.Add("StartOffset", "0.75:0");
        this.Skill_CreateProjectile(1f, 90199102, true, hashtable);

        hashtable = new Hashtable();
        hashtable.Add("StartOffset", "1.75:0.5");
        this.Skill_CreateProjectile(1f, 90199102, true, hashtable, 1, 0.5f);
        hashtable = new Hashtable();
        hashtable.Add("StartOffset", "1.75:-0.5");
        this.Skill_CreateProjectile(1f, 90199102, true, hashtable, 1, 0.5f);
    }
    //巨盾剑技触发
    public void OnHit_HugeShield_Skill5_01()
    {
        // Writes a fixed string to the Unity console every time this handler runs.
        Debug.Log("skill05");
        this.OnCleanHasHitRoles();
        // Makes a very small push and then adds buff 2911201 with first argument false before
        // playing the sounds.
        this.Skill_HitBack(0.1f, new Vector2(0.1f, 0), 0.2f, EnumDefine.ENUM_HitMovementType.E_BothPositive);
        this.Skill_AddBuff(false, 2911201);
        this.Skill_PlayAudio("SFX/SFX_WPN_Swing_Short");
        this.Skill_PlayAudio("SFX/SFX_WPN_Hit_Sword", true);
    }
}
