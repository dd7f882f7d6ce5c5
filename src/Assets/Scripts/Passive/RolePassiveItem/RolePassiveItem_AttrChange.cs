/*
 * Turns stacks of the passive into attribute changes on the owner, applying and reversing them per
 * stack. paramAttrStr is a list of 'Name:Value' entries. E_MaxHPBottle entries apply only to
 * player roles, through OnAdjustMaxHPBottle. Every other name must be an ENUM_CombatFieldAttrType
 * and goes to AdjustRoleAttr as value times the stack delta. AddStack applies the clamped delta,
 * RemoveStack reverses it and calls OnPassiveRemove once stacks reach zero, and OnPassiveRemove
 * reverses whatever stacks remain. OnPassiveStart applies nothing, so attributes change only
 * through stacking.
 */
using UnityEngine;
using System;
using EnumDefine;

public class RolePassiveItem_AttrChange : RolePassiveItem
{
    /// <summary>
    /// Raw attribute list for the current level, split again on every stack change.
    /// </summary>
    string paramAttrStr;
    string effectPath;

    public RolePassiveItem_AttrChange()
    {
        
    }

    public override void InitPassiveItem(CombatRole role, StaticData_RolePassiveItem data)
    {
        base.InitPassiveItem(role, data);

        int curLevel = RuntimeDataManager.passiveData.GetPassiveLevel(data.passiveId);

        paramAttrStr = data.paramList[curLevel];

        effectPath = data.effect;
    }

    //被动效果初次生效
    public override void OnPassiveStart()
    {
        base.OnPassiveStart();
    }

    //添加一层
    public override void AddStack(int s)
    {
        int maxStack = passiveData.passiveMaxStack;

        // Clamps the delta so the total never exceeds passiveMaxStack: max 5, current 4 and s 3
        // give 1. A negative s passes through unchanged.
        int curStack = (currentStack + s > maxStack) ? (maxStack - currentStack) : s;

        currentStack = Mathf.Min((currentStack + curStack), maxStack);

        // A zero delta, such as adding to a full stack, changes nothing and plays no effect.
        if (curStack != 0)
        {
            string[] attrStrs = DataUtils.SplitStringToStringList(paramAttrStr);
            for (int i = 0; i < attrStrs.Length; i++)
            {
                string[] attrKeyValue = attrStrs[i].Split(':');

                if (attrKeyValue[0] == "E_MaxHPBottle")
                {
                    if (roleOwner is CombatRole_Player)
                    {
                        CombatRole_Player rolePlayer = (CombatRole_Player)roleOwner;

                        rolePlayer.OnAdjustMaxHPBottle(Fun.GetInt(attrKeyValue[1]) * curStack);
                    }
                }
                else
                {
                    // Enum.Parse throws if the name is not exactly a member of
                    // ENUM_CombatFieldAttrType, so every non-bottle key must match one.
                    ENUM_CombatFieldAttrType attrType = (ENUM_CombatFieldAttrType)Enum.Parse(typeof(ENUM_CombatFieldAttrType), attrKeyValue[0]);

                    roleOwner.roleAttr.AdjustRoleAttr(attrType, Fun.GetFloat(attrKeyValue[1]) * curStack, ENUM_AttrChangeSource.E_Passive);
                }
            }

            
            // Only a negative delta pushes the owner into its hit state.
            if (curStack < 0)
            {
                roleOwner.roleStateMachine.EnterHitState(UnityEngine.Vector2.zero);
            }

            if (!string.IsNullOrEmpty(effectPath))
            {
                roleOwner.photonView.RPC("AddModelBuffTickEffect", PhotonTargets.All, effectPath);
            }
        }
    }

    //移除一层
    public override bool RemoveStack(int s)
    {
        base.RemoveStack(s);

        int curStack = currentStack;

        // Removal never exceeds the current stacks: current 3 and s 5 remove 3.
        int c = Mathf.Min(s, curStack);
        currentStack = currentStack - c;


        if (c > 0)
        {
            string[] attrStrs = DataUtils.SplitStringToStringList(paramAttrStr);
            for (int i = 0; i < attrStrs.Length; i++)
            {
                string[] attrKeyValue = attrStrs[i].Split(':');

                if (attrKeyValue[0] == "E_MaxHPBottle")
                {
                    if (roleOwner is CombatRole_Player)
                    {
                        CombatRole_Player rolePlayer = (CombatRole_Player)roleOwner;

                        rolePlayer.OnAdjustMaxHPBottle(-Fun.GetInt(attrKeyValue[1]) * c);
                    }
                }
                else
                {
                    ENUM_CombatFieldAttrType attrType = (ENUM_CombatFieldAttrType)Enum.Parse(typeof(ENUM_CombatFieldAttrType), attrKeyValue[0]);

                    roleOwner.roleAttr.AdjustRoleAttr(attrType, -Fun.GetFloat(attrKeyValue[1]) * c, ENUM_AttrChangeSource.E_Passive);
                }
            }
        }

        // When stacks run out, OnPassiveRemove runs with currentStack already at 0, so its
        // reversal multiplies by 0 and nothing is undone twice. Returning true tells the caller
        // the passive is finished.
        if (currentStack <= 0)
        {
            //消除被动
            OnPassiveRemove();

            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Called directly with stacks left, this undoes all of them at once: a value of 10 at 2 stacks
    /// reverses by -20. currentStack itself is left as it was.
    /// </summary>
    public override void OnPassiveRemove()
    {
        base.OnPassiveRemove();

        string[] attrStrs = DataUtils.SplitStringToStringList(paramAttrStr);
        for (int i = 0; i < attrStrs.Length; i++)
        {
            string[] attrKeyValue = attrStrs[i].Split(':');
            if (attrKeyValue[0] == "E_MaxHPBottle")
            {
                if (roleOwner is CombatRole_Player)
                {
                    CombatRole_Player rolePlayer = (CombatRole_Player)roleOwner;

                    rolePlayer.OnAdjustMaxHPBottle(-Fun.GetInt(attrKeyValue[1]) * currentStack);
                }
            }
            else
            {
                ENUM_CombatFieldAttrType attrType = (ENUM_CombatFieldAttrType)Enum.Parse(typeof(ENUM_CombatFieldAttrType), attrKeyValue[0]);

                roleOwner.roleAttr.AdjustRoleAttr(attrType, -Fun.GetFloat(attrKeyValue[1]) * currentStack, ENUM_AttrChangeSource.E_Passive);
            }
        }
    }
}
