/*
 * Passive that adds configured per-stack amounts to counters on a player role, such as start
 * coins, shop discount, weapon-type attack adjustments and keys. InitPassiveItem parses the
 * level's entries into a map from parameter type to amount. Each AddStack applies the amount times
 * the stack change, and removal subtracts the amount times the current stack. As long as every
 * change goes through these two paths, the counters end where they started. Key changes go through
 * a network call instead of a local field.
 */
using System.Collections.Generic;
using UnityEngine;

public class RolePassiveItem_SetWorldParam : RolePassiveItem
{
    /// <summary>
    /// Per-stack amount for each world parameter. It is rebuilt in InitPassiveItem, which must run
    /// before AddStack or OnPassiveRemove reads it.
    /// </summary>
    Dictionary<EnumDefine.ENUM_WorldParamType, int> changeDic;
    public RolePassiveItem_SetWorldParam() : base()
    {

    }

    public override void InitPassiveItem(CombatRole role, StaticData_RolePassiveItem data)
    {
        base.InitPassiveItem(role, data);
        changeDic = new Dictionary<EnumDefine.ENUM_WorldParamType, int>();
        CombatRole_Player player = (CombatRole_Player)role;
        int level = RuntimeDataManager.passiveData.GetPassiveLevel(data.passiveId);
        // The stored level for this passive id picks which paramList entry is read, and the first
        // brace group of that entry holds the list of changes.
        string[] paramList1 = DataUtils.SplitStringToStringListBrace(data.paramList[level]);

        string[] valueList = DataUtils.SplitStringToStringList(paramList1[0]);
        for (int i = 0; i < valueList.Length; i++)
        {
            // Each entry has the form Type:value, for example E_StartCoin:5. Enum.Parse throws on
            // a name that is not an ENUM_WorldParamType member, and an entry without a colon makes
            // tempStrings[1] throw.
            string[] tempStrings = valueList[i].Split(':');
            EnumDefine.ENUM_WorldParamType paramType = (EnumDefine.ENUM_WorldParamType)System.Enum.Parse(typeof(EnumDefine.ENUM_WorldParamType), tempStrings[0]);
            int paramValue = Fun.GetInt(tempStrings[1]);
            // Repeated types are summed, so E_StartCoin:5 and E_StartCoin:3 give 8 per stack.
            if (changeDic.ContainsKey(paramType))
            {
                changeDic[paramType] = changeDic[paramType] + paramValue;
            }
            else
            {
                changeDic.Add(paramType, paramValue);
            }
        }
    }

    public override void AddStack(int s)
    {
        int prevStack = currentStack;
        base.AddStack(s);
        // The delta is measured as currentStack after minus before instead of taken from the
        // argument, so the amounts match the stack change base.AddStack actually made. For
        // example, going from 1 stack to 3 gives s = 2, and E_StartCoin 5 then adds 10.
        s = currentStack - prevStack;
        // Owners that are not players get no changes from stacking.
        if (roleOwner is CombatRole_Player)
        {
            CombatRole_Player player = (CombatRole_Player)roleOwner;
            foreach (KeyValuePair<EnumDefine.ENUM_WorldParamType, int> pair in changeDic)
            {
                switch (pair.Key)
                {
                    case EnumDefine.ENUM_WorldParamType.E_StartCoin:
                        player.startCoin += (pair.Value * s);
                        // Right after the start coin changes, every ActiveObject_SingleItem in the
                        // scene is told to reset its price, skipping null entries.
                        // FindObjectsOfType searches the whole scene, so this case costs more than
                        // the others.
                        ActiveObject_SingleItem[] items = GameObject.FindObjectsOfType<ActiveObject_SingleItem>();
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] != null)
                            {
                                items[i].ResetPrice();
                            }
                        }
                        break;
                    case EnumDefine.ENUM_WorldParamType.E_StartWPN:
                        player.startWPN += (pair.Value * s);
                        break;
                    case EnumDefine.ENUM_WorldParamType.E_StartChest:
                        player.startChest += (pair.Value * s);
                        break;
                    case EnumDefine.ENUM_WorldParamType.E_ExtraShopChest:
                        player.extrashopChest += (pair.Value * s);
                        break;
                    case EnumDefine.ENUM_WorldParamType.E_TreasureExitHint:
                        player.showTreasureExitExtraChance += (pair.Value * s);
                        break;
                    case EnumDefine.ENUM_WorldParamType.E_Discount:
                        player.shopDiscount += (pair.Value * s);
                        break;
                    case EnumDefine.ENUM_WorldParamType.E_ATKAdjust_Sword:
                        player.wpnadjust_sword += (pair.Value * s);
                        break;
                    case EnumDefine.ENUM_WorldParamType.E_ATKAdjust_Twohand:
                        player.wpnadjust_twohand += (pair.Value * s);
                        break;
                    case EnumDefine.ENUM_WorldParamType.E_ATKAdjust_Bow:
                        player.wpnadjust_bow += (pair.Value * s);
                        break;
                    case EnumDefine.ENUM_WorldParamType.E_FoodRestore:
                        player.foodrestoreadjust +=pair.Value * s;
                        break;
                    case EnumDefine.ENUM_WorldParamType.E_ExtraSoul:
                        player.extrasoul +=pair.Value * s;
                        break;
                    case EnumDefine.ENUM_WorldParamType.E_ExtraGold:
                        player.extragold +=pair.Value * s;
                        break;
                    case EnumDefine.ENUM_WorldParamType.E_NoCost:
                        player.nocost +=pair.Value * s;
                        break;
                    case EnumDefine.ENUM_WorldParamType.E_HPWhenEnterNewArea:
                        player.hpWhenEnterNewArea +=pair.Value * s;
                        break;
                    case EnumDefine.ENUM_WorldParamType.E_MPWhenEnterNewArea:
                        player.mpWhenEnterNewArea +=pair.Value * s;
                        break;
                    case EnumDefine.ENUM_WorldParamType.E_HasKey:
                        if (player.photonView.isMine)
                        {
                            // Only the client that owns the player sends the key change.
                            // PhotonTargets.All runs AdjustKeyNetwork on every client including
                            // this one, so each copy changes once.
                            player.photonView.RPC("AdjustKeyNetwork", PhotonTargets.All, pair.Value*s);
                        }
                        break;
                    case EnumDefine.ENUM_WorldParamType.E_StartKey:
                        player.startKey +=pair.Value * s;
                        break;
                    case EnumDefine.ENUM_WorldParamType.E_HPBottle:
                        // Max HP bottles change through the player's method instead of a field.
                        player.OnAdjustMaxHPBottle(pair.Value * s);
                        break;
                    case EnumDefine.ENUM_WorldParamType.E_OneMoreChest:
                        player.doubleChest += (pair.Value * s);
                        break;
                    case EnumDefine.ENUM_WorldParamType.E_ShopItem:
                        player.extrashopItem += (pair.Value * s);
                        break;
                    case EnumDefine.ENUM_WorldParamType.E_EnemyFrozenBuff:
                        player.frozenBuffCount += (pair.Value * s);
                        break;
                }
                // Logs every map entry, including types with no case above, which change nothing.
                Debug.Log(pair.Key + " :: " + (pair.Value * s));
            }
            
        }
    }

    public override void OnPassiveRemove()
    {
        base.OnPassiveRemove();

        CombatRole_Player player = (CombatRole_Player)roleOwner;
        foreach (KeyValuePair<EnumDefine.ENUM_WorldParamType, int> pair in changeDic)
        {
            // Subtracts the whole accumulated effect: amount 5 with 3 stacks gives -15, undoing
            // the three 5s added as stacks arrived. currentStack is read after
            // base.OnPassiveRemove, so that call has to leave it unchanged for the totals to
            // match.
            int addValue = -pair.Value * currentStack;
            switch (pair.Key)
            {
                case EnumDefine.ENUM_WorldParamType.E_StartCoin:
                    player.startCoin += (addValue);
                    break;
                case EnumDefine.ENUM_WorldParamType.E_StartWPN:
                    player.startWPN += (addValue);
                    break;
                case EnumDefine.ENUM_WorldParamType.E_StartChest:
                    player.startChest += (addValue);
                    break;
                case EnumDefine.ENUM_WorldParamType.E_ExtraShopChest:
                    player.extrashopChest += (addValue);
                    break;
                case EnumDefine.ENUM_WorldParamType.E_TreasureExitHint:
                    player.showTreasureExitExtraChance += (addValue);
                    break;
                case EnumDefine.ENUM_WorldParamType.E_Discount:
                    player.shopDiscount += (addValue);
                    break;
                case EnumDefine.ENUM_WorldParamType.E_ATKAdjust_Sword:
                    player.wpnadjust_sword += (addValue);
                    break;
                case EnumDefine.ENUM_WorldParamType.E_ATKAdjust_Twohand:
                    player.wpnadjust_twohand += (addValue);
                    break;
                case EnumDefine.ENUM_WorldParamType.E_ATKAdjust_Bow:
                    player.wpnadjust_bow += (addValue);
                    break;
                case EnumDefine.ENUM_WorldParamType.E_FoodRestore:
                    player.foodrestoreadjust += addValue;
                    break;
                case EnumDefine.ENUM_WorldParamType.E_ExtraSoul:
                    player.extrasoul += addValue;
                    break;
                case EnumDefine.ENUM_WorldParamType.E_ExtraGold:
                    player.extragold += addValue;
                    break;
                case EnumDefine.ENUM_WorldParamType.E_NoCost:
                    player.nocost += addValue;
                    break;
                case EnumDefine.ENUM_WorldParamType.E_HPWhenEnterNewArea:
                    player.hpWhenEnterNewArea += addValue;
                    break;
                case EnumDefine.ENUM_WorldParamType.E_MPWhenEnterNewArea:
                    player.mpWhenEnterNewArea += addValue;
                    break;
                case EnumDefine.ENUM_WorldParamType.E_HasKey:
                    if (player.photonView.isMine)
                    {
                        // The negative total goes through the same owner-only RPC as in AddStack.
                        player.photonView.RPC("AdjustKeyNetwork", PhotonTargets.All, addValue);
                    }
                    break;
                case EnumDefine.ENUM_WorldParamType.E_StartKey:
                    player.startKey += addValue;
                    break;
                case EnumDefine.ENUM_WorldParamType.E_HPBottle:
                    player.OnAdjustMaxHPBottle(addValue);
                    break;
                case EnumDefine.ENUM_WorldParamType.E_OneMoreChest:
                    player.doubleChest += (addValue);
                    break;
                case EnumDefine.ENUM_WorldParamType.E_ShopItem:
                    player.extrashopItem += (addValue);
                    break;
                case EnumDefine.ENUM_WorldParamType.E_EnemyFrozenBuff:
                    player.frozenBuffCount += (addValue);
                    break;
            }
        }
    }
}
