/*
 * Implements the player-controlled combatant on top of CombatRole, and handles Photon RPCs that
 * keep its state in step across clients. Key, gold, soul and HP-bottle counts are held only as
 * encoded byte arrays, written through MemHelper and read back through properties, and each change
 * raises an event for listeners. Talent and achievement bonuses are applied as attribute deltas
 * and passives, and are recorded in dictionaries so the same amounts can be subtracted before the
 * next set is applied. The talent set is sent to other clients as a string and rebuilt there. The
 * SetPosition override drives interaction detection, pick-up hints and leave-zone messages to the
 * master client, while input handling and HUD updates run only for
 * CombatFieldInfo.instance.mainPlayer.
 */
using Dest.Math;
using EnumDefine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CombatRole_Player : CombatRole
{
    /// <summary>
    /// 玩家铜钱改变事件回调
    /// </summary>
    /// <param name="role">角色</param>
    /// <param name="curGold">当前铜钱数量</param>
    public delegate void Delegate_CombatRolePlayer_OnAdjustGold(CombatRole_Player role, int curGold);
    /// <summary>
    /// 玩家铜钱改变事件回调
    /// </summary>
    /// <param name="role">角色</param>
    /// <param name="curGold">当前铜钱数量</param>
    public event Delegate_CombatRolePlayer_OnAdjustGold Event_CombatRolePlayer_OnAdjustGold;
    /// <summary>
    /// 玩家魂魄改变事件回调
    /// </summary>
    /// <param name="role">角色</param>
    /// <param name="curSoul">当前魂魄数量</param>
    public delegate void Delegate_CombatRolePlayer_OnAdjustSoul(CombatRole_Player role, int curSoul);
    /// <summary>
    /// 玩家魂魄改变事件回调
    /// </summary>
    /// <param name="role">角色</param>
    /// <param name="curSoul">当前魂魄数量</param>
    public event Delegate_CombatRolePlayer_OnAdjustSoul Event_CombatRolePlayer_OnAdjustSoul;
    /// <summary>
    /// 玩家HP瓶改变事件回调
    /// </summary>
    /// <param name="role">角色</param>
    /// <param name="curValue">当前值</param>
    /// <param name="maxValue">最大值</param>
    public delegate void Delegate_CombatRolePlayer_OnAdjustHPBottle(CombatRole_Player role, int curValue, int maxValue);
    /// <summary>
    /// 玩家HP瓶改变事件回调
    /// </summary>
    /// <param name="role">角色</param>
    /// <param name="curValue">当前值</param>
    /// <param name="maxValue">最大值</param>
    public event Delegate_CombatRolePlayer_OnAdjustHPBottle Event_CombatRolePlayer_OnAdjustHPBottle;
    /// <summary>
    /// 玩家钥匙改变事件回调
    /// </summary>
    /// <param name="role">角色</param>
    /// <param name="curKey">当前钥匙数量</param>
    public delegate void Delegate_CombatRolePlayer_OnAdjustKey(CombatRole_Player role, int curKey);
    /// <summary>
    /// 玩家钥匙改变事件回调
    /// </summary>
    /// <param name="role">角色</param>
    /// <param name="curKey">当前钥匙数量</param>
    public event Delegate_CombatRolePlayer_OnAdjustKey Event_CombatRolePlayer_OnAdjustKey;

    /// <summary>
    /// Replaced by a new, empty manager on every InitRole call; AddInventoryItemNetwork adds to
    /// whichever instance is current.
    /// </summary>
    public PlayerInventoryManager inventory;
    /// <summary>
    /// Read-only outside the class; writes go through SetCurActiveObject so the enter and exit
    /// callbacks of button-style objects stay paired.
    /// </summary>
    public ActiveObject_Base curActiveObject { get { return _curActiveObject; } }
    private ActiveObject_Base _curActiveObject;

    /// <summary>
    /// Passed as the last argument to ShowPickItemBTN when a pick-up hint is shown.
    /// </summary>
    public bool canSeeSecret = false;

    public int hairId;
    public Color hairColor;
    /// <summary>
    /// Each counter exists only in this encoded form. Writes must go through MemHelper.GetBytes or
    /// MemHelper.Add with the same AttributeItem._byteXor, or the int properties below read back
    /// wrong values.
    /// </summary>
    public byte[] key_bytes;
    public byte[] gold_bytes;
    public byte[] soul_bytes;
    public byte[] curhpBottle_bytes;
    public byte[] maxhpBottle_bytes;
    /// <summary>
    /// Each read decodes the bytes again through MemHelper.GetInt, so a value that may change
    /// mid-method should be read after the change, not cached before it.
    /// </summary>
    public int key { get { return MemHelper.GetInt(key_bytes, AttributeItem._byteXor); } }
    public int gold { get { return MemHelper.GetInt(gold_bytes, AttributeItem._byteXor); } }
    public int soul { get { return MemHelper.GetInt(soul_bytes, AttributeItem._byteXor); } }
    public int curHPBottle { get { return MemHelper.GetInt(curhpBottle_bytes, AttributeItem._byteXor); } }
    public int maxHPBottle { get { return MemHelper.GetInt(maxhpBottle_bytes, AttributeItem._byteXor); } }
    /// <summary>
    /// Talent-driven world parameters, all reset and rebuilt by AdjustByTalentDataByDic. Fields
    /// that default to 100 are percentages where 100 means unchanged, for example wpnadjust_sword =
    /// 120 makes the atk getter multiply by 1.2.
    /// </summary>
    public int startCoin = 0;
    public int startWPN = 0;
    public int startChest = 0;
    public int startHeart = 0;
    public int startItem = 0;
    public int extrashopChest = 0;
    public int extrashopItem = 0;
    public int shopDiscount = 100;
    public int showTreasureExitExtraChance = 0;
    public int wpnadjust_sword = 100;
    public int wpnadjust_twohand = 100;
    public int wpnadjust_bow = 100;
    public int foodrestoreadjust = 100;
    public int extrasoul = 0;
    public int extragold = 0;
    public int nocost = 0;
    public int hpWhenEnterNewArea = 0;
    public int mpWhenEnterNewArea = 0;
    public int startKey = 0;
    public int startBottle = 60;
    public int doubleChest = 0;
    public int killCoin = 0;
    public int killSoul = 0;
    public int frozenBuffCount = 0;
    public int followPetId = 0;
    public CombatRole followPet;
    /// <summary>
    /// 成就累积的属性
    /// </summary>
    public Dictionary<ENUM_CombatFieldAttrType, float> achievementAttrDic = new Dictionary<ENUM_CombatFieldAttrType, float>();
    /// <summary>
    /// Built as a run of "[mapId:stack]" pieces by AdjustByTalentData and replaced verbatim by
    /// AdjustByTalentStringNetwork on remote clients.
    /// </summary>
    public string curTalentStr = string.Empty;
    /// <summary>
    /// 天赋累积的属性
    /// </summary>
    private Dictionary<ENUM_CombatFieldAttrType, float> talentAttrDic = new Dictionary<ENUM_CombatFieldAttrType, float>();
    /// <summary>
    /// 天赋累积的被动
    /// </summary>
    private Dictionary<int, int> talentPassiveDic = new Dictionary<int, int>();

    /// <summary>
    /// The leave zone the player currently stands in. It is compared against each frame's hit so
    /// the master-client RPCs fire only on a change, and it is read by OnPlayerMoveOut and
    /// OnMoveInTreausreZone.
    /// </summary>
    private CombatField_ZoneItem_Leave curLeaveZone;

    /// <summary>
    /// Attack is (atkBase + weapon base ATK) * (1 + atkPer), then scaled by the weapon-family
    /// talent percentage. Example: atkBase 50, baseATK 30, atkPer 0.2 gives 96; with a sword and
    /// wpnadjust_sword 110 it becomes 105.6. Equip types with no case here are not scaled.
    /// </summary>
    public override float atk
    {
        get
        {
            float atk = (roleAttr.atkBase.current + equipManager.baseATK) * (1 + roleAttr.atkPer.current);
            switch (equipManager.weaponData.equipType)
            {
                case ENUM_EquipType.E_Weapon_Sword:
                case ENUM_EquipType.E_Weapon_Spear:
                case ENUM_EquipType.E_Weapon_Dagger:
                    atk *= wpnadjust_sword / 100f;
                    break;
                case ENUM_EquipType.E_Weapon_TwoHand:
                case ENUM_EquipType.E_Weapon_Hammer:
                case ENUM_EquipType.E_Weapon_Shield:
                    atk *= wpnadjust_twohand / 100f;
                    break;
                case ENUM_EquipType.E_Weapon_Bow:
                case ENUM_EquipType.E_Weapon_Staff:
                    atk *= wpnadjust_bow / 100f;
                    break;
            }
            return atk;
        }
    }

    /// <summary>
    /// Carries the PunRPC attribute so Photon can call this override by name; it only forwards to
    /// the base implementation.
    /// </summary>
    [PunRPC]
    public override void InitRoleNetwork(string roleName, int aId, int rId, int aiId, int attrId, int team, int mId, float curHP, int curHPCount, int curMP, int curRage)
    {
        base.InitRoleNetwork(roleName, aId, rId, aiId, attrId, team, mId, curHP, curHPCount, curMP, curRage);
    }

    /// <summary>
    /// After base setup, every counter is reset to 0 except the max bottle count, which starts at
    /// Config.BASE_MAXHPBOTTLE, and a fresh inventory replaces any previous one.
    /// </summary>
    public override void InitRole(int roleId, int aiId, int attrId, ENUM_TeamType team, int mId)
    {
        base.InitRole(roleId, aiId, attrId, team, mId);

        key_bytes = MemHelper.GetBytes(0, AttributeItem._byteXor);
        gold_bytes = MemHelper.GetBytes(0, AttributeItem._byteXor);
        soul_bytes = MemHelper.GetBytes(0, AttributeItem._byteXor);
        curhpBottle_bytes = MemHelper.GetBytes(0, AttributeItem._byteXor);
        maxhpBottle_bytes = MemHelper.GetBytes(Config.BASE_MAXHPBOTTLE, AttributeItem._byteXor);
        inventory = new PlayerInventoryManager();

        // Only the main player takes input. The handlers are assigned with "=" rather than "+=",
        // so they replace whatever PlayerInput held before.
        if (CombatFieldInfo.instance.mainPlayer == this)
        {
            PlayerInput.instance.Event_OnUpdateMoveInput = OnUpdateMoveDir;
            PlayerInput.instance.Event_OnClickBTN = OnGetActionOrder;
        }

        // Keeps the player object alive across scene loads, which is why counters and talent state
        // carry over between levels.
        DontDestroyOnLoad(gameObject);
    }

    public void SetPlayerData(float speed, string playerName)
    {
        baseSpeed = speed;
        roleName = playerName;
    }

    /// <summary>
    /// Changes only the id and keeps the current hairColor. Like SetPlayerHair, it stores values
    /// but does not touch the model; SetHairStyleById does that.
    /// </summary>
    public void SetPlayerHairById(int id)
    {
        SetPlayerHair(id, hairColor);
    }

    public void SetPlayerHair(int id, Color c)
    {
        hairId = id;
        hairColor = c;
    }

    /// <summary>
    /// 重置成就属性
    /// </summary>
    public void ResetAchievementAttr()
    {
        RuntimeDataManager.achievementData.Event_OnAttrReset -= ResetAchievementAttr;
        RuntimeDataManager.achievementData.Event_OnAttrReset += ResetAchievementAttr;
        foreach (KeyValuePair<ENUM_CombatFieldAttrType, float> kvp in achievementAttrDic)
        {
            // Must run before Clear, since the dictionary is the only record of what was added
            // earlier.
            AdjustAttrNetwork(kvp.Key, -kvp.Value, ENUM_AttrChangeSource.E_Talent);
        }
        achievementAttrDic.Clear();
        foreach(KeyValuePair<ENUM_CombatFieldAttrType, float> kvp in RuntimeDataManager.achievementData.curAttrDic)
        {
            ENUM_CombatFieldAttrType attrType = kvp.Key;
            float value = kvp.Value;
            AdjustAttrNetwork(attrType, value, ENUM_AttrChangeSource.E_Talent);
            if (achievementAttrDic.ContainsKey(attrType))
            {
                achievementAttrDic[attrType] += value;
            }
            else
            {
                achievementAttrDic.Add(attrType, value);
            }
        }
    }

    /// <summary>
    /// Applies the talents locally and then serialises only entries with a positive stack. Example:
    /// {3:2, 5:0, 7:1} becomes "[3:2][7:1]", in dictionary enumeration order.
    /// </summary>
    public void AdjustByTalentData(RuntimeData_Talent talentData)
    {
        AdjustByTalentDataByDic(talentData.talentDic);
        curTalentStr = string.Empty;
        foreach (KeyValuePair<int, int> kvp in talentData.talentDic)
        {
            if (kvp.Value > 0)
            {
                curTalentStr += "[" + kvp.Key + ":" + kvp.Value + "]";
            }
        }
        // Sent to Others only, because the local client has already applied the same talents above
        // and would otherwise apply them twice.
        photonView.RPC("AdjustByTalentStringNetwork", PhotonTargets.Others, curTalentStr);
    }

    [PunRPC]
    public void AdjustByTalentStringNetwork(string talentStr)
    {
        curTalentStr = talentStr;

        Dictionary<int, int> talentDic = new Dictionary<int, int>();
        string[] strArr = DataUtils.SplitStringToStringList(talentStr);
        for (int i = 0; i < strArr.Length; i++)
        {
            string[] strArr2 = strArr[i].Split(':');
            int key = Fun.GetInt(strArr2[0]);
            int value = Fun.GetInt(strArr2[1]);
            if (talentDic.ContainsKey(key))
            {
                talentDic[key] += value;
            }
            else
            {
                talentDic.Add(key, value);
            }
        }

        AdjustByTalentDataByDic(talentDic);
    }

    /// <summary>
    /// The order matters: undo previous talent attributes and passives, reset every world parameter
    /// to its default, clear the records, then apply the new set. Skipping the undo would stack
    /// bonuses each time talents are reapplied.
    /// </summary>
    private void AdjustByTalentDataByDic(Dictionary<int, int> talentDic)
    {
        foreach (KeyValuePair<ENUM_CombatFieldAttrType, float> kvp in talentAttrDic)
        {
            AdjustAttrNetwork(kvp.Key, -kvp.Value, ENUM_AttrChangeSource.E_Talent);
        }
        foreach (KeyValuePair<int, int> kvp in talentPassiveDic)
        {
            passiveManager.RemovePassive(kvp.Key, kvp.Value, false);
        }
        startCoin = 0;
        // startWPN, startChest and startKey reset to 1 here rather than to their field
        // initialisers of 0, and startBottle resets to Config.BASE_MAXHPBOTTLE.
        startWPN = 1;
        startChest = 1;
        startHeart = 0;
        startItem = 0;
        extrashopItem = 0;
        extrashopChest = 0;
        shopDiscount = 100;
        showTreasureExitExtraChance = 0;
        wpnadjust_sword = 100;
        wpnadjust_twohand = 100;
        wpnadjust_bow = 100;
        foodrestoreadjust = 100;
        extrasoul = 0;
        extragold = 0;
        nocost = 0;
        hpWhenEnterNewArea = 0;
        mpWhenEnterNewArea = 0;
        startKey = 1;
        startBottle = Config.BASE_MAXHPBOTTLE;
        doubleChest = 0;
        talentAttrDic.Clear();
        talentPassiveDic.Clear();
        foreach (KeyValuePair<int, int> kvp in talentDic)
        {
            // Entries with a zero or negative stack are skipped entirely.
            if (kvp.Value > 0)
            {
                // The map entry only supplies talentId. Only the talent item is null-checked, so a
                // map id missing from talentMapLib is not guarded here.
                StaticData_TalentMapItem tmItem = StaticDataManager.talentMapLib.GetTalentMapById(kvp.Key);
                StaticData_TalentItem tItem = StaticDataManager.talentLib.GetTalentById(tmItem.talentId);
                if (tItem != null)
                {
                    // The stack is bounded to the talent's own limit. Example: a stack of 5 with
                    // talentMaxStack 3 applies three times the per-stack value.
                    int curTalentMapValue = Mathf.Clamp(kvp.Value, 0, tItem.talentMaxStack);
                    switch (tItem.talentType)
                    {
                        case ENUM_TalentType.E_AttrChange:
                            // param1 lists "AttributeName:value" pieces. Enum.Parse throws on a
                            // name not in ENUM_CombatFieldAttrType. Example: a value of 2.5 at
                            // stack 3 adds 7.5 and records 7.5 in talentAttrDic.
                            string[] strArr = DataUtils.SplitStringToStringList(tItem.param1);
                            for (int i = 0; i < strArr.Length; i++)
                            {
                                string[] strArr2 = strArr[i].Split(':');
                                ENUM_CombatFieldAttrType attrType = (ENUM_CombatFieldAttrType)Enum.Parse(typeof(ENUM_CombatFieldAttrType), strArr2[0]);
                                float value = Fun.GetFloat(strArr2[1]) * curTalentMapValue;
                                AdjustAttrNetwork(attrType, value, ENUM_AttrChangeSource.E_Talent);
                                if (talentAttrDic.ContainsKey(attrType))
                                {
                                    talentAttrDic[attrType] += value;
                                }
                                else
                                {
                                    talentAttrDic.Add(attrType, value);
                                }
                            }
                            break;
                        case ENUM_TalentType.E_AddPassive:
                            // Each "passiveId:count" piece adds count × stack of that passive and
                            // records the total so it can be removed on the next application.
                            string[] strArr3 = DataUtils.SplitStringToStringList(tItem.param1);
                            for (int i = 0; i < strArr3.Length; i++)
                            {
                                string[] strArr4 = strArr3[i].Split(':');
                                int num = Fun.GetInt(strArr4[0]);
                                int value = Fun.GetInt(strArr4[1]) * curTalentMapValue;
                                passiveManager.AddPassiveById(num, value);
                                if (talentPassiveDic.ContainsKey(num))
                                {
                                    talentPassiveDic[num] += value;
                                }
                                else
                                {
                                    talentPassiveDic.Add(num, value);
                                }
                            }
                            break;
                        case ENUM_TalentType.E_WorldParam:
                            // Each "WorldParamName:value" piece adds value × stack to the matching
                            // field. Parameter types without a case below are parsed but ignored.
                            string[] strArr5 = DataUtils.SplitStringToStringList(tItem.param1);
                            for (int i = 0; i < strArr5.Length; i++)
                            {
                                string[] strArr6 = strArr5[i].Split(':');
                                ENUM_WorldParamType paramType = (ENUM_WorldParamType)Enum.Parse(typeof(ENUM_WorldParamType), strArr6[0]);
                                int value = Fun.GetInt(strArr6[1]);
                                switch (paramType)
                                {
                                    case ENUM_WorldParamType.E_StartCoin:
                                        startCoin += value * curTalentMapValue;
                                        break;
                                    case ENUM_WorldParamType.E_StartWPN:
                                        startWPN += value * curTalentMapValue;
                                        break;
                                    case ENUM_WorldParamType.E_StartChest:
                                        startChest += value * curTalentMapValue;
                                        break;
                                    case ENUM_WorldParamType.E_ExtraShopChest:
                                        extrashopChest += value * curTalentMapValue;
                                        break;
                                    case ENUM_WorldParamType.E_TreasureExitHint:
                                        showTreasureExitExtraChance += value * curTalentMapValue;
                                        break;
                                    case ENUM_WorldParamType.E_Discount:
                                        shopDiscount += value * curTalentMapValue;
                                        break;
                                    case ENUM_WorldParamType.E_ATKAdjust_Sword:
                                        wpnadjust_sword += value * curTalentMapValue;
                                        break;
                                    case ENUM_WorldParamType.E_ATKAdjust_Twohand:
                                        wpnadjust_twohand += value * curTalentMapValue;
                                        break;
                                    case ENUM_WorldParamType.E_ATKAdjust_Bow:
                                        wpnadjust_bow += value * curTalentMapValue;
                                        break;
                                    case ENUM_WorldParamType.E_FoodRestore:
                                        foodrestoreadjust += value * curTalentMapValue;
                                        break;
                                    case ENUM_WorldParamType.E_ExtraSoul:
                                        extrasoul += value * curTalentMapValue;
                                        break;
                                    case ENUM_WorldParamType.E_ExtraGold:
                                        extragold += value * curTalentMapValue;
                                        break;
                                    case ENUM_WorldParamType.E_NoCost:
                                        nocost += value * curTalentMapValue;
                                        break;
                                    case ENUM_WorldParamType.E_HPWhenEnterNewArea:
                                        hpWhenEnterNewArea += value * curTalentMapValue;
                                        break;
                                    case ENUM_WorldParamType.E_MPWhenEnterNewArea:
                                        mpWhenEnterNewArea += value * curTalentMapValue;
                                        break;
                                    // Keys are granted immediately instead of being stored in a
                                    // field. Only the owning client sends the RPC to All, so every
                                    // client applies the grant once.
                                    case ENUM_WorldParamType.E_HasKey:
                                        if (photonView.isMine)
                                        {
                                            photonView.RPC("AdjustKeyNetwork", PhotonTargets.All, value * curTalentMapValue);
                                        }
                                        break;
                                    case ENUM_WorldParamType.E_StartKey:
                                        startKey += value * curTalentMapValue;
                                        break;
                                    // Changes the maximum bottle count at once through
                                    // OnAdjustMaxHPBottle, which also re-clamps the current count
                                    // and raises the bottle event.
                                    case ENUM_WorldParamType.E_HPBottle:
                                        OnAdjustMaxHPBottle(value * curTalentMapValue);
                                        break;
                                    case ENUM_WorldParamType.E_OneMoreChest:
                                        doubleChest += value * curTalentMapValue;
                                        break;
                                    case ENUM_WorldParamType.E_ShopItem:
                                        extrashopItem += value * curTalentMapValue;
                                        break;
                                    case ENUM_WorldParamType.E_StartHeart:
                                        startHeart += value * curTalentMapValue;
                                        break;
                                    case ENUM_WorldParamType.E_StartItem:
                                        startItem += value * curTalentMapValue;
                                        break;
                                }
                            }
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 设置钥匙
    /// </summary>
    public void SetKey(int value)
    {
        // Zeroing first and then calling AdjustKey means the value is clamped at 0 and the key
        // event still fires.
        key_bytes = MemHelper.GetBytes(0, AttributeItem._byteXor);
        AdjustKey(value);
    }
    /// <summary>
    /// 设置铜钱
    /// </summary>
    public void SetGold(int value)
    {
        gold_bytes = MemHelper.GetBytes(0, AttributeItem._byteXor);
        AdjustGold(value);
    }
    /// <summary>
    /// 设置魂魄
    /// </summary>
    public void SetSoul(int value)
    {
        soul_bytes = MemHelper.GetBytes(0, AttributeItem._byteXor);
        // Passes false so that setting the soul total is not reported to combatFieldData as soul
        // gained.
        AdjustSoul(value, false);
    }

    public void SetHairStyleById(int id, Color c)
    {
        modelManager.SetHairStyle(id, c);
    }

    /// <summary>
    /// 设置当前交互物体
    /// 
    /// 原来为空则是进入
    /// 现在的为空则是离开
    /// 都有则离开上一个，进入新一个
    /// </summary>
    /// <param name="value"></param>
    private void SetCurActiveObject(ActiveObject_Base value)
    {
        if (curActiveObject == value)
        {
            return;
        }

        if (curActiveObject != null && curActiveObject.actionType == ActiveObject_Base.Enum_ActiveActionType.E_BtnClick)
        {
            curActiveObject.OnPlayerExitRange();
        }

        _curActiveObject = value;

        if (curActiveObject != null && curActiveObject.actionType == ActiveObject_Base.Enum_ActiveActionType.E_BtnClick)
        {
            curActiveObject.OnPlayerEnterRange();
        }
    }

    /// <summary>
    /// Interaction and leave-zone checks run only for the owning client, while alive and once the
    /// model exists; remote copies just take the base position update.
    /// </summary>
    protected override void SetPosition(Vector3 value)
    {
        base.SetPosition(value);

        if (modelManager == null)
        {
            return;
        }
        if (!photonView.isMine)
        {
            return;
        }
        if (isDie)
        {
            return;
        }

        modelManager.RecalculateBodyBox(true, true, false);

        //检查交互物体
        ActiveObject_Base activeObj = null;
        if (CombatFieldInfo.instance.curZone != null)
        {
            // Runs backward so RemoveAt on a destroyed entry does not shift unvisited items. When
            // several objects overlap, the lowest-index one ends up in activeObj because later
            // iterations overwrite earlier ones.
            for (int i = CombatFieldInfo.instance.curZone.activeObjectList.Count - 1; i >= 0; i--)
            {
                if (CombatFieldInfo.instance.curZone.activeObjectList[i] == null)
                {
                    CombatFieldInfo.instance.curZone.activeObjectList.RemoveAt(i);
                }
                else
                {
                    // The object's boxes are refreshed before testing so a moved object is
                    // compared at its current place.
                    CombatFieldInfo.instance.curZone.activeObjectList[i].modelManager.RecalculateBodyBox();
                    if (CombatFieldInfo.instance.curZone.activeObjectList[i].isActive)
                    {
                        //外框碰撞主角外框，内框碰撞主角内框--->交互激活
                        bool isFind = Intersection.TestBox2Box2(ref modelManager.bodySize.bodyBox, ref CombatFieldInfo.instance.curZone.activeObjectList[i].modelManager.bodySize.bodyBox);
                        if (isFind)
                        {
                            isFind = Intersection.TestBox2Box2(ref modelManager.bodyBox.bodyBox, ref CombatFieldInfo.instance.curZone.activeObjectList[i].modelManager.bodyBox.bodyBox);
                            if (isFind)
                            {
                                activeObj = CombatFieldInfo.instance.curZone.activeObjectList[i];
                                // Body-triggered objects activate on contact, and this runs again
                                // on every position update while the overlap lasts.
                                if (CombatFieldInfo.instance.curZone.activeObjectList[i].actionType == ActiveObject_Base.Enum_ActiveActionType.E_Body)
                                {
                                    activeObj.OnRoleActive(this);
                                }
                            }
                        }
                    }
                }
            }
        }
        SetCurActiveObject(activeObj);

        //刷新交互提示
        activeObj = null;
        // Hint UI is refreshed only on the main player's client. activeObj is cleared above but
        // not used again in this block.
        if (this == CombatFieldInfo.instance.mainPlayer)
        {
            if (curActiveObject != null)
            {
                if (curActiveObject is LootItem || curActiveObject is ActiveObject_SingleItem)
                {
                    // LootItem_Equipment is tested before the general LootItem branch so equipment
                    // drops get the equipment button with their enchant.
                    if (curActiveObject is LootItem_Equipment)
                    {
                        LootItem_Equipment tLootEquip = (LootItem_Equipment)curActiveObject;
                        UIManager.instance.combatfieldPanel.inputPanel.ShowPickEquipmentBTN(curActiveObject.modelManager.topPoint.position, tLootEquip.itemData, tLootEquip.enchant);
                    }
                    else if (curActiveObject is LootItem)
                    {
                        LootItem tLootItem = (LootItem)curActiveObject;
                        UIManager.instance.combatfieldPanel.inputPanel.ShowPickItemBTN(curActiveObject.modelManager.topPoint.position, tLootItem.itemData, canSeeSecret);
                    }
                    else if (curActiveObject is ActiveObject_SingleItem)
                    {
                        StaticData_LootItem itemData = ((ActiveObject_SingleItem)curActiveObject).itemData;
                        // Single items that are weapons or armour use the equipment button and
                        // pass the item's param where loot equipment passes its enchant.
                        if (itemData.itemType == ENUM_ItemType.E_EquipWPN || itemData.itemType == ENUM_ItemType.E_EquipArmor)
                        {
                            UIManager.instance.combatfieldPanel.inputPanel.ShowPickEquipmentBTN(curActiveObject.modelManager.topPoint.position, itemData, ((ActiveObject_SingleItem)curActiveObject).param);
                        }
                        else
                        {
                            UIManager.instance.combatfieldPanel.inputPanel.ShowPickItemBTN(curActiveObject.modelManager.topPoint.position, itemData, canSeeSecret);
                        }
                    }
                }
                else
                {
                    UIManager.instance.combatfieldPanel.inputPanel.ShowActiveHint(curActiveObject.modelManager.topPoint.position, curActiveObject, curActiveObject.isShowHint);
                }
            }
            else
            {
                UIManager.instance.combatfieldPanel.inputPanel.HidePickBTN();
            }
        }

        // 离开地图
        if (CombatFieldInfo.instance.curZone != null && CombatFieldInfo.instance.curZone.isActive && PlayerInput.canGetInput && !isDie)
        {
            bool isInStepoutZone = false;
            for (int i = 0; i < CombatFieldInfo.instance.curZone.zoneData.leaveZoneList.Count; i++)
            {
                if (CombatFieldInfo.instance.curZone.zoneData.leaveZoneList[i].IsInZone(position))
                {
                    isInStepoutZone = true;
                    // The master client is told only when the player enters a zone different from
                    // the one already recorded.
                    if (curLeaveZone != CombatFieldInfo.instance.curZone.zoneData.leaveZoneList[i])
                    {
                        curLeaveZone = CombatFieldInfo.instance.curZone.zoneData.leaveZoneList[i];
                        MultiPlay_Logic.instance.photonView.RPC("Master_OnPlayerMoveIntoLeaveZone", PhotonTargets.MasterClient, curLeaveZone.entranceIdx);
                    }
                }
            }

            // Standing in no leave zone while one is recorded sends a single leave message and
            // clears the record.
            if (!isInStepoutZone && curLeaveZone != null)
            {
                MultiPlay_Logic.instance.photonView.RPC("Master_OnPlayerLeaveLeaveZone", PhotonTargets.MasterClient, curLeaveZone.entranceIdx);
                curLeaveZone = null;
            }
        }
    }

    /// <summary>
    /// Re-enables hits that OnPlayerMoveOut or OnMoveInTreausreZone switched off during the
    /// transition.
    /// </summary>
    public void OnPlayerMoveInFinished()
    {
        roleStatus.canBeHit.RestoreStatus();
    }

    /// <summary>
    /// Stops leftover movement input, then applies the entry bonuses to all clients. Example:
    /// hpWhenEnterNewArea 20 with curMaxHP 500 heals 100 through TakeDamageNetwork as E_Heal, and
    /// the MP bonus is a flat amount.
    /// </summary>
    public void OnMainPlayerEnterNewZone()
    {
        curMoveDir = Vector2.zero;
        if (hpWhenEnterNewArea > 0)
        {
            DMGResult.ENUM_DMG_Type type = DMGResult.ENUM_DMG_Type.E_Melee;
            float value = 0f;
            type = DMGResult.ENUM_DMG_Type.E_Heal;
            value = roleAttr.curMaxHP * hpWhenEnterNewArea / 100f;
            photonView.RPC("TakeDamageNetwork", PhotonTargets.All, value, DMGResult.Enum_DMG_HitType.E_Hit, type, Vector2.zero, true);
        }
        if (mpWhenEnterNewArea > 0)
        {
            photonView.RPC("AddMPNetwork", PhotonTargets.All, mpWhenEnterNewArea);
        }

    }

    /// <summary>
    /// Input and hits are disabled before the zone is told which leave zone was used; curLeaveZone
    /// may be null if none was entered.
    /// </summary>
    public void OnPlayerMoveOut() {
        PlayerInput.DisableInput();
        roleStatus.canBeHit.curStatus = false;
        CombatFieldInfo.instance.curZone.OnPlayerMoveOut(curLeaveZone);

        // Sends the hall-exit report only when the loaded scene name contains "MainHome".
        if (Application.loadedLevelName.Contains("MainHome"))
        {
            TalkingDataUtils.SendData_ExitHall();
        }
    }

    /// <summary>
    /// Needs curLeaveZone to be set, because it supplies both the next zone and the entrance index.
    /// OnMoveInTreasureZoneFinsihed restores the UI and input once the zone switch completes.
    /// </summary>
    public void OnMoveInTreausreZone() {
        roleStatus.canBeHit.curStatus = false;
        GameStarter.instance.OnFoundTreasure();
        CombatFieldInfo.instance.SetCurZone(curLeaveZone.nextZone, curLeaveZone.entranceIdx, false, OnMoveInTreasureZoneFinsihed);
    }

    public void OnMoveInTreasureZoneFinsihed() {
        UIManager.instance.ShowUI_CombatField();
        PlayerInput.EnableInput();
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.F11))
        {
            TakeDamage(-roleAttr.maxHP.current, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.zero);
        }

        // Cooldown display runs only for the main player and only for ACTION2, ACTION3 and
        // MOVEACTION; other action states have no button mapped here.
        if (CombatFieldInfo.instance.mainPlayer.Equals(this))
        {
            for (int i = 0; i < roleStateMachine.actionStates.Count; i++)
            {
                float percent = roleStateMachine.actionStates[i].GetCurrentCooldownPercent();
                UI_Controller_Input_Key tKey = null;
                switch (roleStateMachine.actionStates[i].actionName)
                {
                    case "ACTION_ACTION2":
                        tKey = UIManager.instance.combatfieldPanel.inputPanel.action2BTNKey;
                        break;
                    case "ACTION_ACTION3":
                        tKey = UIManager.instance.combatfieldPanel.inputPanel.action3BTNKey;
                        break;
                    case "ACTION_MOVEACTION":
                        tKey = UIManager.instance.combatfieldPanel.inputPanel.moveActionBTNKey;
                        break;
                }
                if (tKey != null)
                {
                    tKey.OnUpdateCooldown(percent);
                }
            }
        }
    }

    /// <summary>
    /// Jump and evade act only on key-down, and jump also needs canJump. Attack-type actions
    /// forward both key-down and key-up to ExecuteActionState while canAttack holds. Pick needs
    /// key-down and canAttack.
    /// </summary>
    public override void OnGetActionOrder(string aName, bool isKeyDown)
    {
        if (aName == "ACTION_JUMP")
        {
            if (roleStatus.canJump.curStatus)
            {
                if (isKeyDown)
                {
                    roleStateMachine.ChangeState(roleStateMachine.jumpState);
                }
            }
        }
        else if (aName == "ACTION_EVADE")
        {
            if (isKeyDown)
            {
                roleStateMachine.ChangeState(roleStateMachine.evadeState);
            }
        }
        else if (aName == "ACTION_ACTION1" ||
            aName == "ACTION_ACTION2" ||
            aName == "ACTION_ACTION3" ||
            aName == "ACTION_MOVEACTION" ||
            aName == "ACTION_SKILL" ||
            aName == "ACTION_USEHPBOTTLE")
        {
            if (roleStatus.canAttack.curStatus)
            {
                roleStateMachine.ExecuteActionState(aName, isKeyDown);
            }
        }
        else if (aName == "ACTION_PICK" && isKeyDown)
        {
            if (roleStatus.canAttack.curStatus)
            {
                // Clearing canAttack blocks further attacks and picks until something sets it
                // back; this method does not restore it.
                roleStatus.canAttack.curStatus = false;
                roleStateMachine.ExecuteAnyAnimActionState(modelManager.aniManager.animPickItem);
            }
        }    
    }

    /// <summary>
    /// Activates the current object if it is still active, then re-runs SetPosition at the same
    /// spot so detection and hints update at once instead of on the next move.
    /// </summary>
    public void ActionEvent_PickInteractiveItem()
    {
        if (curActiveObject != null && curActiveObject.isActive)
        {
            curActiveObject.OnRoleActive(this);
            UIManager.instance.combatfieldPanel.inputPanel.HidePickBTN();
            SetPosition(position);
        }
    }

    /// <summary>
    /// The three RPC wrappers let remote callers apply the same change each client makes through
    /// the local Adjust methods.
    /// </summary>
    [PunRPC]
    public void AdjustGoldNetwork(int value)
    {
        AdjustGold(value);
    }

    [PunRPC]
    public void AdjustSoulNetwork(int value)
    {
        AdjustSoul(value);
    }

    [PunRPC]
    public void AdjustKeyNetwork(int value)
    {
        AdjustKey(value);
    }

    /// <summary>
    /// Adds the gold and spawns the pick-up effect and "+ value" text. itemId is used only to find
    /// the visual item data.
    /// </summary>
    [PunRPC]
    public void AddGoldNetwork(int itemId, int value)
    {
        AdjustGold(value);

        StaticData_LootItem tItem = StaticDataManager.lootItemLib.GetLootItemById(itemId);
        UIManager.instance.combatfieldPanel.SpawnResouceGatherAtPos(tItem, modelManager.topPoint.position, this);
        UIManager.instance.combatfieldPanel.SpawnGoldTxtAtPos("+ " + value, modelManager.topPoint.position);
    }

    /// <summary>
    /// Only spawns the gather effect; it changes no counter.
    /// </summary>
    [PunRPC]
    public void AddExtraSoulNetwork(int itemId)
    {
        StaticData_LootItem tItem = StaticDataManager.lootItemLib.GetLootItemById(itemId);
        UIManager.instance.combatfieldPanel.SpawnResouceGatherAtPos(tItem, modelManager.topPoint.position, this);
    }

    [PunRPC]
    public void AddSoulNetwork(int itemId, int value)
    {
        AdjustSoul(value);
        StaticData_LootItem tItem = StaticDataManager.lootItemLib.GetLootItemById(itemId);
        UIManager.instance.combatfieldPanel.SpawnResouceGatherAtPos(tItem, modelManager.topPoint.position, this);
        UIManager.instance.combatfieldPanel.SpawnSoulTxtAtPos("+ " + value, modelManager.topPoint.position);
    }

    /// <summary>
    /// Adds the delta and then clamps at 0 before raising the event. Example: 2 keys with value -5
    /// gives -3, which is reset to 0, and listeners receive 0.
    /// </summary>
    public void AdjustKey(int value)
    {
        MemHelper.Add(ref key_bytes, value, AttributeItem._byteXor);
        if (key < 0)
        {
            key_bytes = MemHelper.GetBytes(0, AttributeItem._byteXor);
        }
        if (Event_CombatRolePlayer_OnAdjustKey != null)
        {
            Event_CombatRolePlayer_OnAdjustKey(this, key);
        }
    }

    public void AdjustGold(int value)
    {
        MemHelper.Add(ref gold_bytes, value, AttributeItem._byteXor);
        if (gold < 0)
        {
            gold_bytes = MemHelper.GetBytes(0, AttributeItem._byteXor);
        }
        if (Event_CombatRolePlayer_OnAdjustGold != null)
        {
            Event_CombatRolePlayer_OnAdjustGold(this, gold);
        }
    }

    /// <summary>
    /// Gains are reported to combatFieldData only for the main player, only when updateSoul is true
    /// and only for positive deltas, so spending or SetSoul never count.
    /// </summary>
    public void AdjustSoul(int value, bool updateSoul = true)
    {
        MemHelper.Add(ref soul_bytes, value, AttributeItem._byteXor);
        if (soul < 0)
        {
            soul_bytes = MemHelper.GetBytes(0, AttributeItem._byteXor);
        }
        if (Event_CombatRolePlayer_OnAdjustSoul != null)
        {
            Event_CombatRolePlayer_OnAdjustSoul(this, soul);
        }
        if (this == CombatFieldInfo.instance.mainPlayer && updateSoul && value > 0)
        {
            RuntimeDataManager.combatFieldData.OnMainplayerGetSoul(value);
        }
    }

    /// <summary>
    /// Passives are scanned from the end and the first unused revive is consumed, so at most one
    /// revive fires per death. Without one, the failed panel appears for the main player. The
    /// achievement handler is unsubscribed either way.
    /// </summary>
    public override void OnRoleDieFinished()
    {
        bool isRevive = false;
        for (int i = passiveManager.passiveList.Count - 1; i >= 0; i--)
        {
            if (passiveManager.passiveList[i] is RolePassiveItem_Revive)
            {
                if (!((RolePassiveItem_Revive)passiveManager.passiveList[i]).isUsedRevive)
                {
                    isRevive = true;
                    ((RolePassiveItem_Revive)passiveManager.passiveList[i]).SetIsUsed();
                    RuntimeDataManager.combatFieldData.isRevived = true;
                    int percent = ((RolePassiveItem_Revive)passiveManager.passiveList[i]).reviveHPPer;
                    StartCoroutine(OnReviveDelay(percent));
                    break;
                }
            }
        }

        if (!isRevive)
        {
            if (this == CombatFieldInfo.instance.mainPlayer)
            {
                UIManager.instance.combatfieldPanel.ShowFailedPanel();
            }
        }

        RuntimeDataManager.achievementData.Event_OnAttrReset -= ResetAchievementAttr;
    }

    /// <summary>
    /// After 0.5 s the revive animation plays, HP is raised by curMaxHP + 1, a debuff scaled by
    /// hpPer is added and hits are disabled. One second later buff 2001001 is applied to the
    /// player.
    /// </summary>
    private IEnumerator OnReviveDelay(int hpPer)
    {
        yield return new WaitForSeconds(0.5f);
        UIManager.instance.combatfieldPanel.bloodFrameGO.SetActive(false);
        ExecuteAnyAnimActionStateNetwork("Revive");
        roleAttr.AdjustHP(roleAttr.curMaxHP + 1);
        OnSetReviveDebuff(hpPer);
        roleStatus.canBeHit.curStatus = false;
        yield return new WaitForSeconds(1f);
        CombatFieldUtils.AddBuff(this, this, 2001001);
    }

    /// <summary>
    /// The debuff value is the share of max HP not restored. Example: maxHP 300 with hpPer 40 gives
    /// ceil(300 × 60 / 100) = 180.
    /// </summary>
    public void OnSetReviveDebuff(int hpPer)
    {
        CombatFieldUtils.AddBuff( this, this, 2001003, Mathf.CeilToInt(roleAttr.maxHP.current * (100 - hpPer) / 100f));
    }

    /// <summary>
    /// Changes the maximum by a delta, then passes the current count through OnSetHPBottle so it is
    /// re-clamped to the new maximum and the event fires.
    /// </summary>
    public void OnAdjustMaxHPBottle(int value)
    {
        MemHelper.Add(ref maxhpBottle_bytes, value, AttributeItem._byteXor);
        //adjust current value
        OnSetHPBottle(curHPBottle);
    }

    /// <summary>
    /// Sets an absolute maximum by adding the difference. Example: going from 100 to 80 adds -20,
    /// and a current count of 90 is then cut to 80.
    /// </summary>
    public void OnSetMaxHPBottle(int value)
    {
        int curValue = MemHelper.GetInt(maxhpBottle_bytes, AttributeItem._byteXor);
        int adjustValue = value;
        MemHelper.Add(ref maxhpBottle_bytes, adjustValue - curValue, AttributeItem._byteXor);
        //adjust current value
        OnSetHPBottle(curHPBottle);
    }

    /// <summary>
    /// Clamps the requested count to [0, maxHPBottle] and writes it as a delta from the stored
    /// value. Example: 70 with a maximum of 60 stores 60.
    /// </summary>
    public void OnSetHPBottle(int value)
    {
        int curValue = MemHelper.GetInt(curhpBottle_bytes, AttributeItem._byteXor);
        int adjustValue = Mathf.Clamp(value, 0, maxHPBottle);
        MemHelper.Add(ref curhpBottle_bytes, adjustValue - curValue, AttributeItem._byteXor);
        if (Event_CombatRolePlayer_OnAdjustHPBottle != null)
        {
            Event_CombatRolePlayer_OnAdjustHPBottle(this, curHPBottle, maxHPBottle);
        }
    }

    [PunRPC]
    public void OnGetHPBottleNetwork(int value)
    {
        OnGetHPBottle(value);
    }

    /// <summary>
    /// Relative version of OnSetHPBottle. Example: 50 + 20 with a maximum of 60 stores 60; a
    /// negative value stops at 0.
    /// </summary>
    public void OnGetHPBottle(int value)
    {
        int curValue = MemHelper.GetInt(curhpBottle_bytes, AttributeItem._byteXor);
        int adjustValue = Mathf.Clamp(curValue + value, 0, maxHPBottle);
        MemHelper.Add(ref curhpBottle_bytes, adjustValue - curValue, AttributeItem._byteXor);
        if (Event_CombatRolePlayer_OnAdjustHPBottle != null)
        {
            Event_CombatRolePlayer_OnAdjustHPBottle(this, curHPBottle, maxHPBottle);
        }
    }

    /// <summary>
    /// Heals the smallest of three amounts: 10% of max HP rounded up, the bottle count, and the
    /// missing HP. Example: max 480 gives 48, bottle 30 gives 30, missing 12 gives 12, so 12 HP is
    /// healed and 18 remains. At full HP nothing is used.
    /// </summary>
    public void OnUseHPBottle()
    {
        int returnHP = Mathf.CeilToInt(roleAttr.curMaxHP * 0.1f);
        int bottleHP = Mathf.Min(returnHP, curHPBottle);
        //回满血量时，减少耗费的血瓶数量
        bottleHP = Mathf.Min(Mathf.CeilToInt(roleAttr.curMaxHP) - Mathf.CeilToInt(roleAttr.curHP), bottleHP);
        TakeDamage(bottleHP, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Heal, Vector2.zero);
        OnGetHPBottle(-bottleHP);
        MultiPlay_Logic.instance.photonView.RPC("OnNetwork_PlayAudio", PhotonTargets.All, "SFX/SFX_UseItem_potion_01");
    }

    /// <summary>
    /// Drops every subscriber to the bottle event, not only the caller's own.
    /// </summary>
    public void CleanHPBottleEvent()
    {
        Event_CombatRolePlayer_OnAdjustHPBottle = null;
    }

    [PunRPC]
    public void AddInventoryItemNetwork(int itemId)
    {
        inventory.AddItem(itemId);
    }

    /// <summary>
    /// After the base adds the skill, the main player's matching button is rebound. ACTION3 passes
    /// false as the extra argument, unlike the other buttons.
    /// </summary>
    protected override void AddNewSkill(StaticData_SkillItem skillData, float lastSkillTime)
    {
        base.AddNewSkill(skillData, lastSkillTime);
        if (CombatFieldInfo.instance.mainPlayer.Equals(this))
        {
            switch (skillData.actionName)
            {
                case "ACTION_ACTION1":
                    UIManager.instance.combatfieldPanel.inputPanel.mainBTNKey.UpdateInputKeyForAction(this, skillData);
                    break;
                case "ACTION_ACTION2":
                    UIManager.instance.combatfieldPanel.inputPanel.action2BTNKey.UpdateInputKeyForAction(this, skillData);
                    break;
                case "ACTION_ACTION3":
                    UIManager.instance.combatfieldPanel.inputPanel.action3BTNKey.UpdateInputKeyForAction(this, skillData, false);
                    break;
                case "ACTION_MOVEACTION":
                    UIManager.instance.combatfieldPanel.inputPanel.moveActionBTNKey.UpdateInputKeyForAction(this, skillData);
                    break;
            }
        }
    }

    /// <summary>
    /// After the base applies the damage or heal, the main player's blood-frame overlay is shown
    /// below 30% HP. Example: 25 of 100 HP shows it, and 30 of 100 hides it.
    /// </summary>
    public override void TakeDamage(float value, DMGResult.Enum_DMG_HitType hitType, DMGResult.ENUM_DMG_Type dmgType, Vector2 hitDir, bool isTriggerBehit = true, bool showDamageTxt = true, bool showHealEffect = true)
    {
        base.TakeDamage(value, hitType, dmgType, hitDir, isTriggerBehit, showDamageTxt, showHealEffect);
        if (this == CombatFieldInfo.instance.mainPlayer)
        {
            float percent = roleAttr.curHP / roleAttr.curMaxHP;
            UIManager.instance.combatfieldPanel.bloodFrameGO.SetActive(percent < 0.3f);
        }
    }

    /// <summary>
    /// A camera hit effect plays for the main player when at least one role was hit. Daggers gain
    /// one rage per role hit, except during the MOVEACTION action state.
    /// </summary>
    public override void OnHitRoles(List<CombatRole> hRoles, float skillAdjust)
    {
        base.OnHitRoles(hRoles, skillAdjust);
        if (this == CombatFieldInfo.instance.mainPlayer&&hRoles.Count>0)
        {
            CameraManager.instance.effectControl.HitRoleScale();
        }

        if (equipManager != null)
        {
            if (equipManager.weaponData.equipType == ENUM_EquipType.E_Weapon_Dagger)
            {
                if (roleStateMachine.CurrentState is State_Action &&
                    ((State_Action)roleStateMachine.CurrentState).actionName != "ACTION_MOVEACTION")
                {
                    AddRageNetwork(hRoles.Count);
                }
            }
        }
    }

    /// <summary>
    /// Kills are recorded in combatFieldData only for the main player, keyed by the victim's
    /// roleId.
    /// </summary>
    public override void OnKillRole(CombatRole role)
    {
        base.OnKillRole(role);
        if (this == CombatFieldInfo.instance.mainPlayer)
        {
            RuntimeDataManager.combatFieldData.OnPlayerKillRole(role.roleId);
        }
    }
}
