/*
 * Handles the dragon master's animation events. SetOwner maps event names to handler methods, and
 * each handler spawns traps or projectiles, applies hits or plays sounds through BaseSkillListener
 * helpers. Skill1 keeps state between calls: trapList holds its fire traps so the oldest can be
 * cleared once there are more than 15, and type switches the ring of projectiles between a
 * diagonal and an axis-aligned pattern on each use. Several handlers shrink a projectile timing
 * value as attack speed rises above 100.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine;

public class SkillListener_DragonMaster : BaseSkillListener {

	/// <summary>
	/// Pattern selector for Skill1. Each call sets it to 2 or 3 at the top and adds one at the end
	/// (0→2→3, 3→3→4, 4→2→3), so successive calls alternate between 2 and 3.
	/// </summary>
	private int type = 0;

	#region 设置回调
	/// <summary>
	/// The base SetOwner runs first. Each key is an animation event name, and its value is the
	/// handler run when that event fires.
	/// </summary>
	public override void SetOwner(CombatRole_ModelManager o)
	{
		base.SetOwner(o);
		eventDicNoParam.Add("OnPlayAttackSFX",OnPlayAttackSFX);
		eventDicNoParam.Add("OnPlayStepSFX",OnPlayStepSFX);
		eventDicNoParam.Add("OnHit_DragonMaster_Skill1",OnHit_DragonMaster_Skill1);
		eventDicNoParam.Add("OnHit_DragonMaster_Skill2",OnHit_DragonMaster_Skill2);
		eventDicNoParam.Add("OnHit_DragonMaster_Skill3",OnHit_DragonMaster_Skill3);
		eventDicNoParam.Add("OnHit_DragonMaster_Skill3_DashStart",OnHit_DragonMaster_Skill3_DashStart);
		eventDicNoParam.Add("OnHit_DragonMaster_Skill4",OnHit_DragonMaster_Skill4);
	}
    #endregion

    #region 音效
    public string attackSFXPath = string.Empty;
	public void OnPlayAttackSFX(){
        Skill_DoPlayAudio(attackSFXPath);
	}

	public void OnPlayStepSFX(){
		Skill_DoPlayAudio("SFX/SFX_Step_Player_Dirt_Loud");
	}
	#endregion

	#region 技能回调
	/// <summary>
	/// Fire traps spawned by Skill1, in the order they were appended, so the oldest come first.
	/// </summary>
	private List<TrapEmitter> trapList = new List<TrapEmitter>();
	public void OnHit_DragonMaster_Skill1()
    {
        // Walks backwards so that RemoveAt does not shift entries that have not been checked yet.
        // This drops entries that compare equal to null, so Count only counts traps that are still
        // present.
        for (int i = trapList.Count - 1; i >= 0; i--)
        {
            if (trapList[i] == null)
                trapList.RemoveAt(i);
        }

        TrapEmitter emitter = null;
        // The three traps form a chain: the first lands at a random point near the owner, and each
        // later one lands near the previous trap, with the same 5 and 1 arguments.
        Vector2 trapPos = CombatFieldUtils.GetARandomPosAtPos(roleOwner.positionV2, 5f, 1f, true);
        
        emitter = SpawnTrap(1f, "AcitveObject/Trap_FireBrust", EnumDefine.ENUM_TeamType.E_Enemy, trapPos); trapList.Add(emitter);
        trapPos = CombatFieldUtils.GetARandomPosAtPos(trapPos, 5f, 1f, true);

        emitter = SpawnTrap(1f, "AcitveObject/Trap_FireBrust", EnumDefine.ENUM_TeamType.E_Enemy, trapPos); trapList.Add(emitter);
        trapPos = CombatFieldUtils.GetARandomPosAtPos(trapPos, 5f, 1f, true);

        emitter = SpawnTrap(1f, "AcitveObject/Trap_FireBrust", EnumDefine.ENUM_TeamType.E_Enemy, trapPos); trapList.Add(emitter);

        // Caps the list at 15. With 17 entries, the first 2 (the oldest) are launched and
        // disposed. They are not removed here; only the null pruning at the top takes entries out.
        int needDestroy = trapList.Count - 15;
        if (needDestroy > 0)
        {
            for (int i = 0; i < needDestroy; i++)
            {
                trapList[i].LaunchProjectile();
                trapList[i].Dispose_Trap();
            }
        }

        Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium", false);
        Skill_CreateProjectile(1f, 90198201, true);

        // With type 2 the shots go diagonally and with type 3 along the axes. Because i steps by
        // type, the rings sit at distances 2, 4, 6 or 3, 6, 9, with up to four shots per ring.
        type = 2 + (type % 2);
        int circle = 1;
        for (int i = type; i <= type*3; i += type) {
			Vector2 offsetVec;
			Vector2 targetPos;
            Hashtable ht;
            //+x
            offsetVec = (type == 2) ? new Vector2(i, i) : new Vector2(i, 0);
            // The world target flips x when the owner faces left, while StartOffset keeps the
            // unflipped offset. A shot is skipped when its target is not active in the current
            // zone. For type 2 the four offsets per ring are (i,i), (-i,i), (-i,-i) and (i,-i).
            targetPos = new Vector2(roleOwner.x + ((roleOwner.roleMovement.facingRight) ? offsetVec.x : -offsetVec.x), roleOwner.y + offsetVec.y);
            if (CombatFieldInfo.instance.curZone.IsActiveAtPos(targetPos))
            {
                ht = new Hashtable();
                ht.Add("StartOffset", offsetVec.x+":" + offsetVec.y);
                // The last argument is i/2 times an attack-speed factor. At atkSpeed 120 and i=4
                // it is 2 × (1 − 20/100) = 1.6. At 100 or below the factor stays 1.
                Skill_CreateProjectile(1f, 90198201, true, ht, 1, i / 2f * (1f - Mathf.Max(0f, roleOwner.roleAttr.atkSpeed.current - 100f) / 100f));
            }

            //-x
            offsetVec = (type == 2) ? new Vector2(-i, i) : new Vector2(-i, 0);
            targetPos = new Vector2(roleOwner.x + ((roleOwner.roleMovement.facingRight) ? offsetVec.x : -offsetVec.x), roleOwner.y + offsetVec.y);
            if (CombatFieldInfo.instance.curZone.IsActiveAtPos(targetPos))
            {
                ht = new Hashtable();
                ht.Add("StartOffset", offsetVec.x+":" + offsetVec.y);
                Skill_CreateProjectile(1f, 90198201, true, ht, 1, i / 2f * (1f - Mathf.Max(0f, roleOwner.roleAttr.atkSpeed.current - 100f) / 100f));
            }

            //+y
            offsetVec = (type == 2) ? new Vector2(-i, -i) : new Vector2(0, i);
            targetPos = new Vector2(roleOwner.x + ((roleOwner.roleMovement.facingRight) ? offsetVec.x : -offsetVec.x), roleOwner.y + offsetVec.y);
            if (CombatFieldInfo.instance.curZone.IsActiveAtPos(targetPos))
            {
                ht = new Hashtable();
                ht.Add("StartOffset", offsetVec.x+":" + offsetVec.y);
				Skill_CreateProjectile(1f, 90198201, true, ht, 1, i / 2f * (1f - Mathf.Max(0f, roleOwner.roleAttr.atkSpeed.current - 100f) / 100f));
            }

            //-y
            offsetVec = (type == 2) ? new Vector2(i, -i) : new Vector2(0, -i);
            targetPos = new Vector2(roleOwner.x + ((roleOwner.roleMovement.facingRight) ? offsetVec.x : -offsetVec.x), roleOwner.y + offsetVec.y);
            if (CombatFieldInfo.instance.curZone.IsActiveAtPos(targetPos))
            {
                ht = new Hashtable();
                ht.Add("StartOffset", offsetVec.x+":" + offsetVec.y);
                Skill_CreateProjectile(1f, 90198201, true, ht, 1, i / 2f * (1f - Mathf.Max(0f, roleOwner.roleAttr.atkSpeed.current - 100f) / 100f));
            }
            circle++;
        }
        type++;
    }

	/// <summary>
	/// Fires 90198201 once, then six 90101011 shots in a 1-2-3 wedge at x 2, 5 and 8. Their values
	/// 1, 1.5 and 2 are scaled by the attack-speed factor, so at atkSpeed 150 they become 0.5, 0.75
	/// and 1.
	/// </summary>
	public void OnHit_DragonMaster_Skill2(){
		Skill_CreateProjectile (1f, 90198201, true);

        Hashtable ht = new Hashtable();
        ht.Add("StartOffset", "2:0");
        Skill_CreateProjectile(1f, 90101011, true, ht, 1, 1f * (1f - Mathf.Max(0f, roleOwner.roleAttr.atkSpeed.current - 100f) / 100f));

        ht = new Hashtable();
        ht.Add("StartOffset", "5:1");
        Skill_CreateProjectile(1f, 90101011, true, ht, 1, 1.5f * (1f - Mathf.Max(0f, roleOwner.roleAttr.atkSpeed.current - 100f) / 100f));

        ht = new Hashtable();
        ht.Add("StartOffset", "5:-1");
        Skill_CreateProjectile(1f, 90101011, true, ht, 1, 1.5f * (1f - Mathf.Max(0f, roleOwner.roleAttr.atkSpeed.current - 100f) / 100f));

        ht = new Hashtable();
        ht.Add("StartOffset", "8:2");
        Skill_CreateProjectile(1f, 90101011, true, ht, 1, 2f * (1f - Mathf.Max(0f, roleOwner.roleAttr.atkSpeed.current - 100f) / 100f));

        ht = new Hashtable();
        ht.Add("StartOffset", "8:0");
        Skill_CreateProjectile(1f, 90101011, true, ht, 1, 2f * (1f - Mathf.Max(0f, roleOwner.roleAttr.atkSpeed.current - 100f) / 100f));

        ht = new Hashtable();
        ht.Add("StartOffset", "8:-2");
        Skill_CreateProjectile(1f, 90101011, true, ht, 1, 2f * (1f - Mathf.Max(0f, roleOwner.roleAttr.atkSpeed.current - 100f) / 100f));

        Skill_PlayAudio("SFX/SFX_Enemy_Slime_Shoot", false);
    }
    /// <summary>
    /// Aims the dash vertically at the AI target. The x of the direction is 0 and the y is the
    /// target's height relative to the owner, so a target at y 3 with the owner at y 1 gives "0:2".
    /// </summary>
    public void OnHit_DragonMaster_Skill3_DashStart()
    {
        if (roleOwner == null || roleOwner.aiTargetRole == null)
            return;
        float yOffset = roleOwner.aiTargetRole.positionV2.y - roleOwner.y;
        SetActionMoveDir("0:" + yOffset);
        SetMoveFactor("0:1");
    }

	/// <summary>
	/// Same hit as Skill4 except that the first HitFly argument is 1.3 instead of 1.
	/// </summary>
	public void OnHit_DragonMaster_Skill3(){
		Skill_HitFly (1.3f,3f,new Vector2(10f,0f),EnumDefine.ENUM_HitMovementType.E_BothPositive);
		Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
		Skill_PlayAudio ("SFX/SFX_WPN_Swing_Medium",false);
		Skill_PlayAudio ("SFX/SFX_WPN_Hit_Sword");
		Skill_CameraEffect_ShakeNormal (true);
	}

	public void OnHit_DragonMaster_Skill4(){
		Skill_HitFly (1f,3f,new Vector2(10f,0f),EnumDefine.ENUM_HitMovementType.E_BothPositive);
		Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
		Skill_PlayAudio ("SFX/SFX_WPN_Swing_Medium",false);
		Skill_PlayAudio ("SFX/SFX_WPN_Hit_Sword");
		Skill_CameraEffect_ShakeNormal (true);
    }
    #endregion
}
