/*
 * Holds the passives on one combat role in two lists, permanent and temporary, and ticks both on
 * every update. It creates, stacks and removes passives by id, building new ones from static data
 * by type and then initializing, starting and stacking them in that order. Removals made on the
 * owning client are sent to the other clients over Photon; additions are not sent from here.
 * Adding a passive to the main player also checks equip-passive achievements.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RolePassiveManager
{
    /// <summary>
    /// InitPassiveManager must set this before other calls, since they read its photonView, name
    /// and equipment.
    /// </summary>
    public CombatRole roleOwner;

    public List<RolePassiveItem> passiveList = new List<RolePassiveItem>();

    /// <summary>
    /// Chosen by the isTemp flag of the add and remove methods; the achievement check reads only
    /// passiveList.
    /// </summary>
    public List<RolePassiveItem> tempPassiveList = new List<RolePassiveItem>();

    public void InitPassiveManager(CombatRole o)
    {
        roleOwner = o;
        // Replaces both lists without calling OnPassiveRemove on anything they held.
        passiveList = new List<RolePassiveItem>();
        tempPassiveList = new List<RolePassiveItem>();
    }

    public void Update(float dt)
    {
        for (int i = 0; i < passiveList.Count; i++)
        {
            passiveList[i].Update(dt);
        }

        for (int i = 0; i < tempPassiveList.Count; i++)
        {
            tempPassiveList[i].Update(dt);
        }
    }

    public void AddPassiveById(int id, int stack, bool isTemp = false)
    {
        Debug.Log("Add passive ["+id+"*"+stack+"] for ["+roleOwner.roleName+"]["+roleOwner.photonView.viewID + "]");
        // isTemp only chooses which list is searched and added to, so the same id can sit in both
        // lists as separate items.
        List<RolePassiveItem> passives = passiveList;
        if (isTemp)
        {
            passives = tempPassiveList;
        }


        //if passive already exists
        for (int i = 0; i < passives.Count; i++)
        {
            if(passives[i] != null && passives[i].passiveData != null)
            {
                if (passives[i].passiveData.passiveId == id)
                {
                    // An id already in the chosen list only gains stacks, and the return skips the
                    // achievement check.
                    passives[i].AddStack(stack);
                    return;
                }
            }
        }
        // An unknown id (data null) or a passive type without a case adds nothing, but the
        // achievement check below still runs.
        StaticData_RolePassiveItem data = StaticDataManager.passiveLib.GetPassiveById(id);
        if (data != null)
        {
            RolePassiveItem addItem = null;
            switch (data.passiveType)
            {
                case EnumDefine.ENUM_RolePassiveType.E_AttrChange:
                    addItem = new RolePassiveItem_AttrChange();
                    break;
                case EnumDefine.ENUM_RolePassiveType.E_SetStatus:
                    addItem = new RolePassiveItem_SetBaseStatus();
                    break;
                case EnumDefine.ENUM_RolePassiveType.E_AddBuffByTime:
                    addItem = new RolePassiveItem_AddBuffByTime();
                    break;
                case EnumDefine.ENUM_RolePassiveType.E_AddBuffByTrigger:
                    addItem = new RolePassiveItem_AddBuffByTrigger();
                    break;
                case EnumDefine.ENUM_RolePassiveType.E_LaunchProjectileByTime:
                    addItem = new RolePassiveItem_LaunchProjectileByTime();
                    break;
                case EnumDefine.ENUM_RolePassiveType.E_LaunchProjectileByTrigger:
                    addItem = new RolePassiveItem_LaunchProjectileByTrigger();
                    break;
                case EnumDefine.ENUM_RolePassiveType.E_HitRoles:
                    addItem = new RolePassiveItem_HitRoles();
                    break;
                case EnumDefine.ENUM_RolePassiveType.E_HPChangeByTrigger:
                    addItem = new RolePassiveItem_ChangeHPByTrigger();
                    break;
                case EnumDefine.ENUM_RolePassiveType.E_SummonSprite:
                    addItem = new RolePassiveItem_SummonSprite();
                    break;
                case EnumDefine.ENUM_RolePassiveType.E_SetWorldParams:
                    addItem = new RolePassiveItem_SetWorldParam();
                    break;
                case EnumDefine.ENUM_RolePassiveType.E_Revive:
                    addItem = new RolePassiveItem_Revive();
                    break;
                case EnumDefine.ENUM_RolePassiveType.E_Assassination:
                    addItem = new RolePassiveItem_Assassianation();
                    break;
                case EnumDefine.ENUM_RolePassiveType.E_SpawnLoot:
                    addItem = new RolePassiveItem_SpawnLoot();
                    break;
                case EnumDefine.ENUM_RolePassiveType.E_HPBuff:
                    addItem = new RolePassiveItem_HPBuff();
                    break;
            }
            if (addItem != null)
            {
                // Order matters: InitPassiveItem builds the state that OnPassiveStart and AddStack
                // use. For example, RolePassiveItem_SetWorldParam needs its map before AddStack
                // applies it.
                addItem.InitPassiveItem(roleOwner, data);
                addItem.OnPassiveStart();
                addItem.AddStack(stack);
                passives.Add(addItem);
            }
        }

        //try unlock achievement
        if (roleOwner == CombatFieldInfo.instance.mainPlayer)
        {
            for (int i = 0; i < StaticDataManager.achievementLib.achievementList.Length; i++)
            {
                if (StaticDataManager.achievementLib.achievementList[i].achievementType == EnumDefine.ENUM_AchievementType.E_EquipPassive)
                {
                    if (!RuntimeDataManager.achievementData.GetAchievementFinished(StaticDataManager.achievementLib.achievementList[i].achievementId))
                    {
                        bool finish = true;
                        //test 1
                        for (int j = 0; j < StaticDataManager.achievementLib.achievementList[i].param1List.Length; j++)
                        {
                            int pasvId = Fun.GetInt(StaticDataManager.achievementLib.achievementList[i].param1List[j]);
                            bool hasPassive = false;
                            for (int k = 0; k < passiveList.Count; k++)
                            {
                                if (passiveList[k].passiveData.passiveId == pasvId)
                                {
                                    hasPassive = true;
                                    break;
                                }
                            }
                            if (!hasPassive)
                            {
                                finish = false;
                                break;
                            }
                        }
                        //test 2
                        if (finish)
                        {
                            if (!string.IsNullOrEmpty(StaticDataManager.achievementLib.achievementList[i].param2))
                            {
                                string[] equips = DataUtils.SplitStringToStringList(StaticDataManager.achievementLib.achievementList[i].param2);
                                for (int j = 0; j < equips.Length; j++)
                                {
                                    int equipId = Fun.GetInt(equips[j]);
                                    // finish is reset for each equipment id, so one id that
                                    // matches neither the weapon nor the armor fails the
                                    // achievement.
                                    finish = false;
                                    if (roleOwner.equipManager.weaponData != null && roleOwner.equipManager.weaponData.equipId == equipId)
                                    {
                                        finish = true;
                                    }
                                    if (roleOwner.equipManager.armorData != null && roleOwner.equipManager.armorData.equipId == equipId)
                                    {
                                        finish = true;
                                    }
                                    if (!finish)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        if (finish)
                        {
                            RuntimeDataManager.achievementData.UnlockAchievement(StaticDataManager.achievementLib.achievementList[i].achievementId, true);
                        }
                    }
                }
            }
        }
    }

    public void RemovePassiveById(int id, bool isTemp = false)
    {
        if (roleOwner.photonView.isMine)
        {
            // Only the owning client sends the removal to the others. It is sent before the local
            // search, whether or not the id is present here.
            roleOwner.photonView.RPC("OnRemovePassiveNetwork", PhotonTargets.Others, id, isTemp);
        }
        List<RolePassiveItem> passives = passiveList;
        if (isTemp)
        {
            passives = tempPassiveList;
        }
        // Scans from the end so RemoveAt keeps earlier indexes valid. Null entries met on the way
        // are dropped, and only the last item with the id is removed and given OnPassiveRemove.
        for (int i = passives.Count - 1; i >= 0; i--)
        {
            if (passives[i] == null)
            {
                passives.RemoveAt(i);
                continue;
            }
            if (passives[i].passiveData.passiveId == id)
            {
                Debug.Log("Remove passive [" + passives[i].passiveData.passiveId + "] for [" + roleOwner.roleName + "][" + roleOwner.photonView.viewID + "]");
                passives[i].OnPassiveRemove();
                passives.RemoveAt(i);
                return;
            }
        }
    }

    public void RemovePassive(int id, int stack, bool isTemp = false)
    {
        if (roleOwner.photonView.isMine)
        {
            roleOwner.photonView.RPC("OnRemovePassiveStackNetwork", PhotonTargets.Others, id, stack, isTemp);
        }
        List<RolePassiveItem> passives = passiveList;
        if (isTemp)
        {
            passives = tempPassiveList;
        }
        for (int i = passives.Count - 1; i >= 0; i--)
        {
            if (passives[i] == null)
            {
                passives.RemoveAt(i);
                continue;
            }
            if (passives[i].passiveData.passiveId == id)
            {
                // RemoveStack reports whether the item should go. There is no return, so every
                // item with this id loses the stacks, and this method never calls OnPassiveRemove.
                bool finish = passives[i].RemoveStack(stack);
                if (finish)
                {
                    Debug.Log("Remove passive [" + passives[i].passiveData.passiveId + "] for [" + roleOwner.roleName + "][" + roleOwner.photonView.viewID + "]");
                    passives.RemoveAt(i);
                }
            }
        }
    }

    public void RemoveAllPassive()
    {
        if (roleOwner.photonView.isMine)
        {
            roleOwner.photonView.RPC("OnRemoveAllPassiveNetwork", PhotonTargets.Others);
        }
        // Every item gets OnPassiveRemove before both lists are cleared, so stack-based effects
        // such as world parameter changes are reversed.
        for (int i = passiveList.Count - 1; i >= 0; i--)
        {
            passiveList[i].OnPassiveRemove();
        }
        for (int i = tempPassiveList.Count - 1; i >= 0; i--)
        {
            tempPassiveList[i].OnPassiveRemove();
        }
        passiveList.Clear();
        tempPassiveList.Clear();
    }
}
