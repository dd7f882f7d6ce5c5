/*
 * Applies one configured buff, with a percent chance, to roles gathered from hit, be-hit and kill
 * events. Each hook adds its targets to targetRoleList before calling the base hook, and skips
 * duplicates. With isTargetSelf set, the owner alone is added. OnPassiveTriggered rolls once per
 * gathered role, buffs the winners and then clears the list, so targets never carry over to a
 * later trigger.
 */
using UnityEngine;
using System.Collections.Generic;

public class RolePassiveItem_AddBuffByTrigger : RolePassiveItem
{
    public bool isTargetSelf;
    public int buffId = 1001;
    public int buffStack = 1;
    public int buffChance = 100;

    List<CombatRole> targetRoleList = new List<CombatRole>();


    public RolePassiveItem_AddBuffByTrigger()
    {
       
    }

    public override void InitPassiveItem(CombatRole role, StaticData_RolePassiveItem data)
    {
        base.InitPassiveItem(role, data);

        int curLevel = RuntimeDataManager.passiveData.GetPassiveLevel(data.passiveId);

        // The level's parameter groups are, in order: a vector holding the buff id and stack
        // count, the chance out of 100, and the self-target flag.
        string[] paramArr = DataUtils.SplitStringToStringListBrace(data.paramList[curLevel]);

        Vector2 buffVector = Fun.GetVector2(paramArr[0]);
        buffId = Fun.GetInt(buffVector.x);
        buffStack = Fun.GetInt(buffVector.y);

        buffChance = Fun.GetInt(paramArr[1]);

        isTargetSelf = Fun.GetBool(paramArr[2]);

        targetRoleList = new List<CombatRole>();
    }
    public override void OnPassiveTriggered()
    {
        base.OnPassiveTriggered();

        for(int i = 0; i < targetRoleList.Count; ++i)
        {
            if (targetRoleList[i] != null)
            {
                // Random.Range with ints excludes 100, so chance 100 always succeeds, 0 never
                // does, and 30 passes on rolls 0 to 29.
                if (Random.Range(0, 100) < buffChance)
                {
                    CombatFieldUtils.AddBuff(this.roleOwner, targetRoleList[i], this.buffId, this.buffStack);
                }
            }
        }

        targetRoleList.Clear();
    }

    protected override void OnPassiveTriggered_BeHit(CombatRole role)
    {
        if (isTargetSelf)
        {
            if(!targetRoleList.Contains(this.roleOwner))
            {
                targetRoleList.Add(this.roleOwner);
            }
        }
        else
        {
            // A null attacker adds nothing when the buff targets others.
            if(role != null)
            {
                if(!targetRoleList.Contains(role))
                {
                    targetRoleList.Add(role);
                }
            }
        }
        // Targets are queued before the base hook runs, so anything the base hook does already
        // sees them.
        base.OnPassiveTriggered_BeHit(role);
    }

    protected override void OnPassiveTriggered_HitRoles(List<CombatRole> hitRoles, float skillAdjust)
    {
        if(isTargetSelf)
        {
            if (!targetRoleList.Contains(this.roleOwner))
            {
                targetRoleList.Add(this.roleOwner);
            }
        }
        else
        {
            // Every hit role is a candidate. With isTargetSelf, only the owner is added, however
            // many roles were hit.
            for(int i = 0; i < hitRoles.Count; i++)
            {
                if(!targetRoleList.Contains(hitRoles[i]))
                {
                    targetRoleList.Add(hitRoles[i]);
                }
            }
        }
        base.OnPassiveTriggered_HitRoles(hitRoles, skillAdjust);
    }

    protected override void OnPassiveTriggered_KillRole(CombatRole role)
    {
        if (isTargetSelf)
        {
            if (!targetRoleList.Contains(this.roleOwner))
            {
                targetRoleList.Add(this.roleOwner);
            }
        }
        else
        {
            if (!targetRoleList.Contains(role))
            {
                targetRoleList.Add(role);
            }
        }

        base.OnPassiveTriggered_KillRole(role);
    }
}
