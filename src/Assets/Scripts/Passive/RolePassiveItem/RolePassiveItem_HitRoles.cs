/*
 * Empowers the owner's hits for a limited number of activations, then goes on cooldown. Update
 * counts curLife down; at zero it marks the passive ready, refills curActiveCount from activeCount
 * and attaches the active effect. While ready, each hit event deals extra damage of dmgType to
 * every hit role and applies the buff. Each action projectile launched gets the same extras
 * through SetExtra. Either path spends a charge. Spending the last charge removes the effect and,
 * when interval is above zero, restarts the countdown; with interval 0 the passive stays ready.
 */
using UnityEngine;
using System.Collections.Generic;
using EnumDefine;

public class RolePassiveItem_HitRoles : RolePassiveItem
{
    public DMGResult.ENUM_DMG_Type dmgType;
    public float passiveSkillAdjust;
    public int buffId;
    public int buffStack;
    public EnumDefine.ENUM_RoleEffectSlotType activeEffectSlotType;
    public string activeResPath;
    public string arrowEffectResPath;
    public float interval;
    public int activeCount;

    /// <summary>
    /// Cooldown countdown. It starts at 0, so the first Update with a positive dt readies the
    /// passive.
    /// </summary>
    float curLife;
    /// <summary>
    /// Charges left in the current ready period, refilled from activeCount.
    /// </summary>
    int curActiveCount;
    bool isCooldownOk;
    /// <summary>
    /// Number of active effects attached and not yet removed, so RemoveModelEffect is sent only
    /// when one is on.
    /// </summary>
    int effectCount;

    bool isProjTrigger = false; 
    /// <summary>
    /// Frame of the last action projectile handled, which lets further projectiles from that frame
    /// share one charge.
    /// </summary>
    int activeFrameCount;
    bool isActivedThisFrame;

    public RolePassiveItem_HitRoles()
    {
       
    }

    public override void InitPassiveItem(CombatRole role, StaticData_RolePassiveItem data)
    {
        base.InitPassiveItem(role, data);

        int curLevel = RuntimeDataManager.passiveData.GetPassiveLevel(data.passiveId);

        // Group 0 holds interval and activeCount. Group 1 holds the damage type name, the damage
        // multiplier and 'buffId:buffStack'. The effect field holds the slot type, the active
        // effect path and the projectile effect path.
        string[] paramArr = DataUtils.SplitStringToStringListBrace(data.paramList[curLevel]);

        string[] param0Arr = DataUtils.SplitStringToStringList(paramArr[0]);
        interval = Fun.GetFloat(param0Arr[0]);

        isCooldownOk = false;
        curLife = 0.0f;

        activeCount = Fun.GetInt(param0Arr[1]);

        string[] param1Arr = DataUtils.SplitStringToStringList(paramArr[1]);
        dmgType = (DMGResult.ENUM_DMG_Type)System.Enum.Parse(typeof(DMGResult.ENUM_DMG_Type), param1Arr[0]);
        passiveSkillAdjust = Fun.GetFloat(param1Arr[1]);

        string[] param2Arr = param1Arr[2].Split(':');

        buffId = Fun.GetInt(param2Arr[0]);
        buffStack = Fun.GetInt(param2Arr[1]);

        string[] effectStrs = DataUtils.SplitStringToStringList(data.effect);

        activeEffectSlotType = (EnumDefine.ENUM_RoleEffectSlotType)System.Enum.Parse(typeof(EnumDefine.ENUM_RoleEffectSlotType), effectStrs[0]);
        activeResPath = effectStrs[1];

        arrowEffectResPath = effectStrs[2];

        isProjTrigger = false;
    }

    public override void Update(float dt)
    {
        base.Update(dt);

        if (dt > 0.0f && !isCooldownOk && curLife >= 0.0f)
        {
            curLife -= dt;

            if(curLife <= 0.0f)
            {
                isCooldownOk = true;
                isActivedThisFrame = false;

                curActiveCount = activeCount;

                roleOwner.photonView.RPC("AddModelEffectNetwork", PhotonTargets.All, activeEffectSlotType, activeResPath);
                effectCount++;
            }
        }
    }

    public override void OnPassiveRemove()
    {
        base.OnPassiveRemove();

        if(effectCount > 0)
        {
            roleOwner.photonView.RPC("RemoveModelEffect", PhotonTargets.All, activeResPath);
            effectCount--;
        }

    }

    protected override void OnPassiveTriggered_HitRoles(List<CombatRole> hitRoles, float skillAdjust)
    {
        base.OnPassiveTriggered_HitRoles(hitRoles, skillAdjust);

        //技能命中时触发
        if (isCooldownOk && hitRoles.Count > 0)
        {
            // One crit roll covers the whole batch, so either all targets of a hit event crit or
            // none do. crit.current is read as a percent out of 100.
            bool isCrit = Random.Range(0, 100) < roleOwner.roleAttr.crit.current;

            for (int i = 0; i < hitRoles.Count; i++)
            {
                // The passive's multiplier stacks on the skill's: skillAdjust 1.5 and
                // passiveSkillAdjust 0.5 give 0.75.
                DMGResult result = DamageCalculator.CalculateDMG(roleOwner, hitRoles[i], skillAdjust * passiveSkillAdjust, isCrit);

                result.damageType = dmgType;

                // The knockback direction follows the owner's facing: (1,0) when facing right,
                // (-1,0) when facing left.
                hitRoles[i].photonView.RPC("TakeDamageOnlyNetwork",
                                   PhotonTargets.All,
                                   roleOwner.photonView.viewID,
                                   result.damageValue,
                                   result.hitType, result.damageType,
                                   roleOwner.roleMovement.facingRight ? new Vector2(1.0f, 0.0f) : new Vector2(-1.0f, 0.0f));

                // The buff is skipped for targets whose isDie is already set when checked.
                if (hitRoles[i] != null)
                {
                    if (!hitRoles[i].isDie)
                    {
                        CombatFieldUtils.AddBuff(this.roleOwner, hitRoles[i],this.buffId, this.buffStack);
                    }
                }
            }

            // A charge is spent per hit event, not per role: activeCount 3 with interval 5 allows
            // three hitting attacks, then five seconds of cooldown.
            if(curActiveCount > 0)
            {
                curActiveCount--;

                if(curActiveCount <= 0)
                {
                    if (interval > 0.0f)//等于0则一直有效
                    {
                        curLife = interval;
                        isCooldownOk = false;
                    }

                    if (effectCount > 0)
                    {
                        roleOwner.photonView.RPC("RemoveModelEffect", PhotonTargets.All, activeResPath);
                        effectCount--;
                    }
                }
            }
        }
    }

    //处理弹幕触发特例
    protected override void RoleOwner_modelManager_skillListener_Event_OnLaunchProjectile(BaseProjectile proj, bool isActionProj)
    {
        // Passing when the frame matches lets extra projectiles, launched in the same frame as the
        // one that spent the last charge, still receive the extras.
        if (isCooldownOk || Time.frameCount == activeFrameCount)
        {
            if (isActionProj)
            {
                // The per-frame flag survives only within the frame it was set in. A new frame
                // clears it, so the next projectile spends a charge.
                isActivedThisFrame = isActivedThisFrame && activeFrameCount == Time.frameCount;
                activeFrameCount = Time.frameCount;

                isProjTrigger = true;
                // Only the client that owns the projectile sends SetExtra, so the extras reach
                // each client once.
                if(proj.photonView.isMine)
                {
                    proj.photonView.RPC("SetExtra", PhotonTargets.All, this.dmgType, this.passiveSkillAdjust, this.buffId, this.buffStack, this.arrowEffectResPath);
                }

                if (!isActivedThisFrame)
                {
                    isActivedThisFrame = true;

                    // This checks activeCount, not curActiveCount, so each frame with a projectile
                    // spends one charge: a three-arrow volley in one frame costs one charge.
                    if (activeCount > 0)
                    {
                        curActiveCount--;

                        if (curActiveCount <= 0)
                        {
                            if (interval > 0.0f)//等于0则一直有效
                            {
                                curLife = interval;
                                isCooldownOk = false;
                            }

                            if (effectCount > 0)
                            {
                                roleOwner.photonView.RPC("RemoveModelEffect", PhotonTargets.All, activeResPath);
                                effectCount--;
                            }
                        }
                    }
                }
            }
        }
    }
}
