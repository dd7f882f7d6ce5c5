/*
 * Passive that, when triggered, may call the owner's DoDamageDown with an amount scaled from the
 * owner's attack. The owner's HP fraction must be on the configured side of a threshold, and a
 * random roll must pass.
 */
using UnityEngine;

public class RolePassiveItem_Assassianation : RolePassiveItem {
    float chance;
    float hpValue;
    string hpType;
    string assType;
    float assValue;

    public RolePassiveItem_Assassianation() : base()
    {

    }

    public override void InitPassiveItem(CombatRole role, StaticData_RolePassiveItem data)
    {
        base.InitPassiveItem(role, data);
        int level = RuntimeDataManager.passiveData.GetPassiveLevel(data.passiveId);
        // Reads five brace groups for the owner's level of this passive: chance, HP threshold,
        // comparison text, effect type and multiplier.
        string[] paramList = DataUtils.SplitStringToStringListBrace(data.paramList[level]);
        chance = Fun.GetFloat(paramList[0]);
        hpValue = Fun.GetFloat(paramList[1]);
        hpType = paramList[2];
        assType = paramList[3];
        assValue = Fun.GetFloat(paramList[4]);
    }

    public override void OnPassiveTriggered()
    {
        base.OnPassiveTriggered();
        float rate = roleOwner.hp / roleOwner.maxHP;
        // A comparison text containing ≤ needs the HP fraction at or below the threshold, and
        // anything else needs it at or above. For example, threshold 0.3 with HP 40 of 100 passes
        // only the second form.
        if (hpType.Contains("≤"))
        {
            if(rate > hpValue)
            {
                return;
            }
        }
        else
        {
            if(rate < hpValue)
            {
                return;
            }
        }
        // The roll runs from 0 to 0.9999 in steps of 0.0001, so chance 0.25 passes about a quarter
        // of the time and chance 1 always passes.
        if(Random.Range(0,10000) * 0.0001f > chance)
        {
            return;
        }
        // Only E_SystemKill has an effect; attack 200 with multiplier 1.5 gives an amount of 300.
        if(assType == "E_SystemKill")
        {
            float attack = roleOwner.attack;
            attack *= assValue;
            roleOwner.DoDamageDown(roleOwner, attack, 1, EnumDefine.ENUM_DamageType.E_Physical, true);
        }
    }
    }
