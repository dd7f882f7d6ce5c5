/*
 * Keeps a buff's stack count in proportion to the owner's missing HP, recalculated after each
 * damage taken while alive. Missing percent is 100 minus current over max HP times 100. Below
 * buffHPPercent the buff is removed; otherwise the target stack is that percent divided by
 * buffHPPercent in whole numbers. Only the difference from the buff's current stack is sent, and
 * it can be negative. The buff is also removed along with the passive.
 */
using UnityEngine;
using EnumDefine;

public class RolePassiveItem_HPBuff : RolePassiveItem
{
    public int buffHPPercent = 10;
    public int buffId = 1001;

    public RolePassiveItem_HPBuff()
    {
       
    }

    public override void InitPassiveItem(CombatRole role, StaticData_RolePassiveItem data)
    {
        base.InitPassiveItem(role, data);

        int curLevel = RuntimeDataManager.passiveData.GetPassiveLevel(data.passiveId);

        string[] paramArr = DataUtils.SplitStringToStringList(data.paramList[curLevel]);

        buffHPPercent = Fun.GetInt(paramArr[0]);
        buffId = Fun.GetInt(paramArr[1]);
    }

    protected override void OnPassiveTriggered_TakeDamage(float value, DMGResult.Enum_DMG_HitType hitType, DMGResult.ENUM_DMG_Type dmgType)
    {
        base.OnPassiveTriggered_TakeDamage(value, hitType, dmgType);

        if (!roleOwner.isDie)
        {
            Debug.Log(roleOwner.roleAttr.curHP / roleOwner.roleAttr.curMaxHP * 100.0f + " :: " + buffHPPercent);

            if ((100.0f - roleOwner.roleAttr.curHP / roleOwner.roleAttr.curMaxHP * 100.0f) < buffHPPercent)
            {
                roleOwner.buffManager.RemoveBuffById(buffId);
            }
            else
            {
                // The cast truncates the float first, then integer division applies, so
                // buffHPPercent must be above zero. Example: 63 of 100 HP gives 37 missing, which
                // with buffHPPercent 10 means 3 stacks. An existing stack of 1 leaves a delta of
                // 2.
                int curBuffStack = (int)(100.0f - roleOwner.roleAttr.curHP / roleOwner.roleAttr.curMaxHP * 100.0f) / buffHPPercent;
                for (int i = 0; i < roleOwner.buffManager.buffList.Count; i++)
                {
                    if (buffId == roleOwner.buffManager.buffList[i].buffData.buffId)
                    {
                        curBuffStack -= roleOwner.buffManager.buffList[i].currentStack;
                        break;
                    }
                }

                if (curBuffStack != 0)
                {
                    roleOwner.photonView.RPC("AddBuffNetwork", PhotonTargets.All, buffId, curBuffStack);
                }
            }
        }
    }

    public override void OnPassiveRemove()
    {
        base.OnPassiveRemove();

        roleOwner.buffManager.RemoveBuffById(buffId);
    }
}
