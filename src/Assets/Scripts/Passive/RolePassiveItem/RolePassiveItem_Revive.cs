/*
 * Holds the current level's revive HP percentage and a flag marking the revive as spent. No revive
 * logic runs in this class. SetIsUsed marks the revive spent, and InitPassiveItem clears the flag
 * again.
 */
using UnityEngine;

public class RolePassiveItem_Revive : RolePassiveItem
{
    public bool isUsedRevive;
    public int reviveHPPer;

    public RolePassiveItem_Revive()
    {
       
    }

    public override void InitPassiveItem(CombatRole role, StaticData_RolePassiveItem data)
    {
        base.InitPassiveItem(role, data);

        isUsedRevive = false;

        int curLevel = RuntimeDataManager.passiveData.GetPassiveLevel(data.passiveId);

        reviveHPPer = Fun.GetInt(data.paramList[curLevel]);
    }

    public void SetIsUsed()
    {
        isUsedRevive = true;
    }
}
