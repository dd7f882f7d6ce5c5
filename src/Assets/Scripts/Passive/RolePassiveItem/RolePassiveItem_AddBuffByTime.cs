/*
 * Grants a fixed set of buffs to the owning role on a timer that only triggers restart. The first
 * Update with a positive dt drives addBuffCooldown from 0 to below zero and applies every buff in
 * buffList once. The negative cooldown then parks the timer. OnPassiveTriggered strips those buffs
 * on all clients and, if the timer is parked, rearms it with addBuffInterval, so the buffs return
 * after that long. OnPassiveRemove strips them without rearming.
 */
using UnityEngine;
using System.Collections.Generic;

public class RolePassiveItem_AddBuffByTime : RolePassiveItem
{
    /// <summary>
    /// Each entry's x is a buff id and its y is the stack count, as passed to AddBuff and to the
    /// remove RPC.
    /// </summary>
    public List<Vec2> buffList;
    float addBuffInterval;
    float addBuffCooldown;

    public RolePassiveItem_AddBuffByTime()
    {
       
    }

    public override void InitPassiveItem(CombatRole role, StaticData_RolePassiveItem data)
    {
        base.InitPassiveItem(role, data);

        int curLevel = RuntimeDataManager.passiveData.GetPassiveLevel(data.passiveId);

        string[] paramArr = DataUtils.SplitStringToStringListBrace(data.paramList[curLevel]);

        string[] buffStrs = DataUtils.SplitStringToStringList(paramArr[0]);

        buffList = new List<Vec2>();
        for (int i = 0; i < buffStrs.Length; i++)
        {
            buffList.Add(Fun.GetVec2(buffStrs[i]));
        }

        addBuffInterval = Fun.GetFloat(paramArr[1]);
        addBuffCooldown = 0.0f;
    }

    public override void Update(float dt)
    {
        base.Update(dt);

        if(dt > 0.0f && addBuffCooldown >= 0.0f)
        {
            addBuffCooldown -= dt;
            if(addBuffCooldown <= 0.0f)
            {
                for (int i = 0; i < buffList.Count; i++)
                {
                    CombatFieldUtils.AddBuff(this.roleOwner, this.roleOwner, buffList[i].x, buffList[i].y);
                }
            }
        }
    }

    public override void OnPassiveTriggered()
    {
        base.OnPassiveTriggered();

        //先去除buff
        for (int i = 0; i < buffList.Count; i++)
        {
            this.roleOwner.photonView.RPC("RemoveBuffByIdNetwork", PhotonTargets.All, buffList[i].x);
        }

        // Example: with interval 3, a trigger while parked sets the cooldown to 3, and the buffs
        // come back on the first update where it reaches 0. A trigger while the countdown is still
        // running only strips the buffs and leaves the countdown going.
        if(addBuffCooldown < 0.0f)
        {
            addBuffCooldown = addBuffInterval;
        }
    }

    public override void OnPassiveRemove()
    {
        base.OnPassiveRemove(); 
        
        //先去除buff
        for (int i = 0; i < buffList.Count; i++)
        {
            this.roleOwner.photonView.RPC("RemoveBuffByIdNetwork", PhotonTargets.All, buffList[i].x);
        }
    }

}
