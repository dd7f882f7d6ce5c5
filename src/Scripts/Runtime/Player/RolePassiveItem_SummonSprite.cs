/*
 * Passive that summons pets or followers for its owner, and only on the client that owns the role.
 * Pets appear once when the passive starts. Followers appear on being hit or after entering an
 * area, limited by a shared cooldown.
 */
using UnityEngine;
 
public class RolePassiveItem_SummonSprite : RolePassiveItem
{
    int petRoleId;
    int petAttrId;
    int petAIId;
    int petCount;
    float summonCooldown;
    float lastSummonTime;
    public RolePassiveItem_SummonSprite() : base()
    {

    }

    public override void InitPassiveItem(CombatRole role, StaticData_RolePassiveItem data)
    {
        base.InitPassiveItem(role, data);
        int level = RuntimeDataManager.passiveData.GetPassiveLevel(data.passiveId);
        // Unlike the other passives here, this reads a plain list rather than brace groups: role
        // id, attribute id, AI id, then an optional count (default 1) and cooldown in seconds
        // (default 0).
        string[] paramList = DataUtils.SplitStringToStringList(data.paramList[level]);
        petRoleId = Fun.GetInt(paramList[0]);
        petAttrId = Fun.GetInt(paramList[1]);
        petAIId = Fun.GetInt(paramList[2]);
        petCount = paramList.Length > 3 ? Fun.GetInt(paramList[3]) : 1;
        summonCooldown = paramList.Length > 4 ? Fun.GetFloat(paramList[4]) : 0;
    }

    public override void OnPassiveStart()
    {
        base.OnPassiveStart();
        // These two passive ids skip the start-time pet spawn but still summon on the trigger
        // paths below.
        if (passiveData.passiveId != 3991006 && passiveData.passiveId != 3991007)
        {
            if (roleOwner.photonView.isMine)
            {
                for (int i = 0; i < petCount; i++)
                {
                    CombatFieldUtils.SpawnPetForRole(petRoleId, petAIId, petAttrId, roleOwner);
                }
            }
        }
        
    }

    protected override void OnPassiveTriggered_BeHit(CombatRole role)
    {
        base.OnPassiveTriggered_BeHit(role);
        // lastSummonTime starts at 0, so the first summon needs Time.time past the cooldown. With
        // cooldown 10, a summon at 12 blocks the next until after 22. Both trigger paths share
        // this timer.
        if (roleOwner.photonView.isMine && Time.time > lastSummonTime + summonCooldown)
        {
            for (int i = 0; i < petCount; i++)
            {
                CombatRole r = CombatFieldUtils.SpawnFollowRoleForRole(petRoleId, petAIId, petAttrId, roleOwner);
                if (r != null)
                {
                    // Each follower plays its Spawn action, receives one stack of buff 2001002 and
                    // is registered with the combat field.
                    r.roleStateMachine.ExecuteAnyAnimActionState("Spawn", "");
                    CombatFieldUtils.AddBuff(r, r, 2001002, 1);
                    CombatFieldInfo.instance.AddRole(r);
                }
            }
            lastSummonTime = Time.time;
        }
    }

    protected override void OnPassiveTriggered_PlayerEnterAreaFinished()
    {
        base.OnPassiveTriggered_PlayerEnterAreaFinished();
        if (roleOwner.photonView.isMine && Time.time > lastSummonTime + summonCooldown)
        {
            for (int i = 0; i < petCount; i++)
            {
                // Same as the hit path except for the extra -1 argument to SpawnFollowRoleForRole.
                CombatRole r = CombatFieldUtils.SpawnFollowRoleForRole(petRoleId, petAIId, petAttrId, roleOwner, -1);
                if (r != null)
                {
                    r.roleStateMachine.ExecuteAnyAnimActionState("Spawn", "");
                    CombatFieldUtils.AddBuff(r, r, 2001002, 1);
                    CombatFieldInfo.instance.AddRole(r);
                }
            }
            lastSummonTime = Time.time;
        }
    }
}
