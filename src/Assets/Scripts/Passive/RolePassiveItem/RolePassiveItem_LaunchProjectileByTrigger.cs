/*
 * Launches a projectile from the owner on a trigger with a percent chance, unless the owner is
 * dead or in block state.
 */
using UnityEngine;

public class RolePassiveItem_LaunchProjectileByTrigger : RolePassiveItem
{
    public int chance;
    public float skillAdjust;
    public int projId;

    public RolePassiveItem_LaunchProjectileByTrigger()
    {
       
    }

    public override void InitPassiveItem(CombatRole role, StaticData_RolePassiveItem data)
    {
        base.InitPassiveItem(role, data);

        int curLevel = RuntimeDataManager.passiveData.GetPassiveLevel(data.passiveId);

        // Group 0 is the chance out of 100; group 1 holds the damage multiplier and the projectile
        // id.
        string[] paramArr = DataUtils.SplitStringToStringListBrace(data.paramList[curLevel]);
        chance = Fun.GetInt(paramArr[0]);

        string[] param1Arr = DataUtils.SplitStringToStringList(paramArr[1]);

        skillAdjust = Fun.GetFloat(param1Arr[0]);
        projId = Fun.GetInt(param1Arr[1]);
    }

    public override void OnPassiveTriggered()
    {
        base.OnPassiveTriggered();

        if(!roleOwner.isDie && !roleOwner.isBlockState)            //死亡则取消释放  
        {
            // Integer Random.Range excludes 100: chance 25 passes on rolls 0 to 24, and chance 100
            // always passes.
            if (Random.Range(0, 100) < chance)
            {
                roleOwner.modelManager.skillListener.Skill_CreateProjectile(skillAdjust, projId, false, null, 1.0f, 0.0f, string.Empty);
            }
        }
    }

    public override void OnPassiveRemove()
    {
        base.OnPassiveRemove();

        
    }
}
