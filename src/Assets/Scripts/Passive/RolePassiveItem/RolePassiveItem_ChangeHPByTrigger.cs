/*
 * Adjusts the owner's HP, MP or rage on a trigger, gated by a percent chance and a cooldown in
 * seconds. The third parameter group names the action and its amount. HP amounts are 'value:mode',
 * and the mode Percent scales the value by the owner's current max HP. The change goes out as an
 * RPC to all clients. lastTriggeredTime is stamped whenever the roll and cooldown both pass.
 */
using UnityEngine;

public class RolePassiveItem_ChangeHPByTrigger : RolePassiveItem
{
    public int chance;
    public float cooldown;

    public string resultStr;

    public string hpStr;
    public int mpValue;
    public int rageValue;
    public bool showHealEffect;
    float lastTriggeredTime;

    public RolePassiveItem_ChangeHPByTrigger()
    {
       
    }

    public override void InitPassiveItem(CombatRole role, StaticData_RolePassiveItem data)
    {
        base.InitPassiveItem(role, data);

        int curLevel = RuntimeDataManager.passiveData.GetPassiveLevel(data.passiveId);

        string[] paramArr = DataUtils.SplitStringToStringListBrace(data.paramList[curLevel]);

        chance = Fun.GetInt(paramArr[0]);
        cooldown = Fun.GetFloat(paramArr[1]);

        string[] param1Arr = DataUtils.SplitStringToStringList(paramArr[2]);
      
        resultStr = param1Arr[0];

        // hpStr must have a second ':' part, because OnPassiveTriggered reads index 1 of its
        // split.
        hpStr = param1Arr[1];
        mpValue = Fun.GetInt(param1Arr[1]);
        rageValue = Fun.GetInt(param1Arr[1]);

        // Starting at 0 means the first trigger also needs Time.time to exceed cooldown.
        lastTriggeredTime = 0.0f;

        UnityEngine.Debug.Log(data.paramList[curLevel]);


        // A missing fourth group defaults to showing the heal effect.
        showHealEffect = (paramArr.Length > 3) ? Fun.GetBool(paramArr[3]) : true;

        Debug.LogError(showHealEffect);
    }

    public override void OnPassiveTriggered()
    {
        base.OnPassiveTriggered();

        if(Random.Range(0, 100) < chance && lastTriggeredTime + cooldown < Time.time)
        {
            if(resultStr == "AdjustHP")
            {
                string[] hpValueStr = hpStr.Split(':');
                float hpV = Fun.GetFloat(hpValueStr[0]);
                if(hpValueStr[1].Equals("Percent"))
                {
                    // Example: '0.2:Percent' with max HP 500 gives 100.
                    hpV = hpV * roleOwner.roleAttr.curMaxHP;
                }

                DMGResult.ENUM_DMG_Type dmgType = DMGResult.ENUM_DMG_Type.E_Melee;

                // Positive amounts are sent as heals, and zero or negative amounts as melee
                // damage.
                if(hpV > 0.0f)
                {
                    dmgType = DMGResult.ENUM_DMG_Type.E_Heal;
                }

                roleOwner.photonView.RPC("TakeDamageNetwork",
                               PhotonTargets.All,
                               hpV,
                               DMGResult.Enum_DMG_HitType.E_Hit,
                               dmgType,
                               UnityEngine.Vector2.zero, showHealEffect);
            }
            else if(resultStr == "AdjustMP")
            {
                roleOwner.photonView.RPC("AddMPNetwork",
                               PhotonTargets.All, mpValue);
            }
            else if(resultStr == "AdjustRage")
            {
                roleOwner.photonView.RPC("AddRageNetwork",
                               PhotonTargets.All, rageValue);
            }
           
            lastTriggeredTime = Time.time;
        }
    }
}
