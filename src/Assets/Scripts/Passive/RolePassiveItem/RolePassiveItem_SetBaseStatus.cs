/*
 * Overrides the owner's base status flags while the passive is active. InitPassiveItem parses the
 * level's list of 'statusId:bool' pairs into changeDic, keeping the first entry for a repeated id.
 * OnPassiveStart writes each value as a base status, except E_CanSeeSecret, which sets
 * canSeeSecret on player roles only. OnPassiveRemove restores each base status and sets
 * canSeeSecret to false rather than to its earlier value.
 */
using UnityEngine;
using EnumDefine;
using System.Collections.Generic;

public class RolePassiveItem_SetBaseStatus : RolePassiveItem
{
    Dictionary<ENUM_RoleStatusType, bool> changeDic;
    public RolePassiveItem_SetBaseStatus()
    {
       
    }

    public override void InitPassiveItem(CombatRole role, StaticData_RolePassiveItem data)
    {
        base.InitPassiveItem(role, data);

        changeDic = new Dictionary<ENUM_RoleStatusType, bool>();

        int curLevel = RuntimeDataManager.passiveData.GetPassiveLevel(data.passiveId);

        string[] param1Arr = DataUtils.SplitStringToStringList(data.paramList[curLevel]);

        for(int i = 0; i < param1Arr.Length; i++)
        {
            string[] s = param1Arr[i].Split(':');

            // Status ids are numeric: '3:True' maps to status value 3.
            ENUM_RoleStatusType key = (ENUM_RoleStatusType)Fun.GetInt(s[0]);
            if(!changeDic.ContainsKey(key))
            {
                // Only 'true', in any letter case, gives true; any other text gives false.
                bool v = s[1].ToLower().Equals("true");
                changeDic.Add(key, v);
            }
        }
    }

    //被动效果初次生效
    public override void OnPassiveStart()
    {
        base.OnPassiveStart();

        foreach (KeyValuePair<ENUM_RoleStatusType, bool> kv in changeDic)
        {
            if(kv.Key != ENUM_RoleStatusType.E_CanSeeSecret)
            {
                roleOwner.roleStatus.SetStatusBaseValue(kv.Key, kv.Value);
            }
            else
            {
                if(roleOwner is CombatRole_Player)
                {
                    (roleOwner as CombatRole_Player).canSeeSecret = kv.Value;
                }
            }
            
        }
    }

    public override void OnPassiveRemove()
    {
        base.OnPassiveRemove();

        foreach (KeyValuePair<ENUM_RoleStatusType, bool> kv in changeDic)
        {
            if (kv.Key != ENUM_RoleStatusType.E_CanSeeSecret)
            {
                roleOwner.roleStatus.RestoreBaseStatusValue(kv.Key);
            }
            else
            {
                if (roleOwner is CombatRole_Player)
                {
                    (roleOwner as CombatRole_Player).canSeeSecret = false;
                }
            }
        }
    }
}
