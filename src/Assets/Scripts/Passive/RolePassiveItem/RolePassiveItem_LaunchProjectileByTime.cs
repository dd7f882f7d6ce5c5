/*
 * Launches a configured projectile from the owner on a fixed timer. curLife starts at 0, so the
 * first Update with a positive dt fires at once. OnPassiveTriggered then resets curLife to
 * interval, giving one launch every interval seconds. A dead owner skips the launch, but the timer
 * still restarts. Any overshoot below zero is dropped on reset, so each period lasts at least
 * interval.
 */
using UnityEngine;

public class RolePassiveItem_LaunchProjectileByTime : RolePassiveItem
{
    public float skillAdjust;
    public int projId;
    public float interval;

    float curLife;

    public RolePassiveItem_LaunchProjectileByTime()
    {
       
    }

    public override void InitPassiveItem(CombatRole role, StaticData_RolePassiveItem data)
    {
        base.InitPassiveItem(role, data);

        int curLevel = RuntimeDataManager.passiveData.GetPassiveLevel(data.passiveId);

        string[] paramArr = DataUtils.SplitStringToStringListBrace(data.paramList[curLevel]);
        // Group 0 is the interval; group 1 holds the damage multiplier and the projectile id.
        interval = Fun.GetFloat(paramArr[0]);
        curLife = 0.0f;

        string[] param1Arr = DataUtils.SplitStringToStringList(paramArr[1]);

        skillAdjust = Fun.GetFloat(param1Arr[0]);
        projId = Fun.GetInt(param1Arr[1]);
    }

    public override void Update(float dt)
    {
        base.Update(dt);

        if(dt > 0.0f && curLife >= 0.0f)
        {
            curLife -= dt;

            if(curLife <= 0.0f)
            {
                OnPassiveTriggered();
            }
        }
    }

    public override void OnPassiveTriggered()
    {
        base.OnPassiveTriggered();

        if (!roleOwner.isDie)    //死亡则取消释放
        {
            roleOwner.modelManager.skillListener.Skill_CreateProjectile(skillAdjust, projId, false, null, 1.0f, 0.0f, string.Empty);
        }
        curLife = interval;
    }

    public override void OnPassiveRemove()
    {
        base.OnPassiveRemove();

        
    }
}
