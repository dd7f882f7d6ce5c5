/*
 * Static helpers that create networked combat objects through Photon and settle combat
 * interactions between them. The role spawners look up static role, AI and attribute records and
 * return null if any is missing. Otherwise they instantiate a prefab, initialise it locally and
 * replicate the same setup to other clients by RPC, then attach AI managers or buffs. Loot,
 * projectiles and traps follow the same instantiate-then-RPC pattern, while ActiveLootItemForRole
 * applies a picked-up item's effect to a role. Hit detection, random placement and some spawns
 * read shared state from CombatFieldInfo.instance, chiefly the current zone, its role list and the
 * main player.
 */
using UnityEngine;
using System.Collections.Generic;
using Dest.Math;

/// <summary>
/// Every member is static and keeps no state of its own; all shared state lives in the global
/// managers it reads.
/// </summary>
public class CombatFieldUtils {

    /// <summary>
    /// Create a role who can be killed by effect
    /// </summary>    
    public static CombatRole CreateCombatRole(int roleId, int aiId, int attrId, int missionId, Vector3 pos, EnumDefine.ENUM_TeamType team, Vector2[] lootList) {
        // All three lookups must succeed before anything is instantiated, so a bad id logs an
        // error and returns null without leaving a half-built object on the network.
        StaticData_RoleItem roleData = StaticDataManager.roleLib.GetRoleItemById(roleId);
        if (roleData == null) {
            Debug.LogError("[Create Combat Role] Error : No Role Data for [" + roleId + "]");
            return null;
        }
        StaticData_RoleAIItem aiData = StaticDataManager.roleAILib.GetRoleAIItemById(aiId);
        if (aiData == null) {
            Debug.LogError("[Create Combat Role] Error : No AI Data for [" + aiId + "]");
            return null;
        }
        StaticData_RoleAttrItem attrData = StaticDataManager.roleAttrLib.GetAttrItemById(attrId);
        if (attrData == null) {
            Debug.LogError("[Create Combat Role] Error : No Attr Data for [" + attrId + "]");
            return null;
        }

        // Created as a scene object rather than a player-owned one; PUN lets only the master
        // client do this, so this method is meant to run there.
        GameObject roleInst = PhotonNetwork.InstantiateSceneObject("Enemy", pos, Quaternion.identity, 0, null);

        CombatRole combatRole = roleInst.GetComponent<CombatRole>();
        // A fresh list is assigned even when lootList is null or empty, so the role always ends up
        // with a non-null, possibly empty loot list.
        combatRole.lootList = new List<Vector2>();
        if (lootList != null && lootList.Length > 0)
        {
            for (int i = 0; i < lootList.Length; i++)
            {
                int itemId = Fun.GetInt(lootList[i].x);
                Debug.Log(itemId);
                // On hard and one-life difficulty this item id is raised by heartPotionLevel, e.g.
                // level 2 turns 1069901 into 1069903; on other difficulties it stays as given. The
                // new id is written back into the caller's array element before that element is
                // copied into the role's list.
                if (itemId == 1069901)
                {
                    if(RuntimeDataManager.worldData.curDifficuty == EnumDefine.ENUM_Difficuty.E_Hard ||
                        RuntimeDataManager.worldData.curDifficuty == EnumDefine.ENUM_Difficuty.E_Onelife)
                    {
                        itemId += RuntimeDataManager.attrPassiveData.heartPotionLevel;
                        lootList[i].x = itemId;
                    }
                    
                }
                Debug.Log(itemId);
                combatRole.lootList.Add(lootList[i]);
            }
        }

        // The local instance is initialised directly first, because the RPC that follows reads the
        // HP, HP count, MP and rage that InitRole computed and sends them to the other clients, so
        // their copies start from the same values.
        combatRole.InitRole(roleId, aiId, attrId, team, missionId);
        
        combatRole.actorId = PhotonNetwork.player.ID;
        combatRole.photonView.RPC("InitRoleNetwork", PhotonTargets.Others,
            combatRole.roleName, PhotonNetwork.player.ID, roleId, aiId, attrId, team, missionId, combatRole.roleAttr.curHP, combatRole.roleAttr.curHPCount, combatRole.roleAttr.curMP, combatRole.roleAttr.curRage);


        //Kill count extra level
		RuntimeData_WorldData_KDData kdData = RuntimeDataManager.worldData.GetKDDataByRoleId(roleData.roleId);
        // With no kill-count record the extra level is 0 and no buff is added; otherwise the
        // record's roleLevel becomes the stack count of buff 2091101, which the role applies to
        // itself.
        int extraLv = kdData != null ?kdData.roleLevel :0;
        if(extraLv > 0) {
            AddBuff(combatRole, combatRole, 2091101, extraLv);
        }
        // Enemy-team roles also get buff 2061007 with the main player as source and that player's
        // frozenBuffCount as stack count, so a main player must exist at this point.
        if (combatRole.teamType == EnumDefine.ENUM_TeamType.E_Enemy)
        {
            AddBuff(CombatFieldInfo.instance.mainPlayer, combatRole, 2061007, CombatFieldInfo.instance.mainPlayer.frozenBuffCount);
        }

        return combatRole;
    }

    /// <summary>
    /// Spawns a pet next to its owner and registers it in owner.petList. Unlike CreateCombatRole,
    /// the object is owned by the calling player, and there is no direct InitRole call: setup runs
    /// through the InitPetNetwork RPC, which is sent to all clients, this one included.
    /// </summary>
    public static CombatRole SpawnPetForRole(int roleId, int aiId, int attrId, CombatRole owner) {        
        StaticData_RoleItem roleData = StaticDataManager.roleLib.GetRoleItemById(roleId);
        if (roleData == null)
        {
            Debug.LogWarning( "[Create Combat Role] Error : No Role Data for [" + aiId + "]");
            return null;
        }
        StaticData_RoleAIItem aiData = StaticDataManager.roleAILib.GetRoleAIItemById(aiId);
        if (aiData == null)
        {
            Debug.LogWarning( "[Create Combat Role] Error : No AI Data for [" + aiId + "]");
            return null;
        }
        StaticData_RoleAttrItem attrData = StaticDataManager.roleAttrLib.GetAttrItemById(attrId);
        if (attrData == null)
        {
            Debug.LogWarning( "[Create Combat Role] Error : No Attr Data for [" + attrId + "]");
            return null;
        }

        // Without a zone the pet appears exactly on the owner. With a zone it lands 1 to 2 units
        // away on a spot the zone accepts for loot items (the default flag), or on the owner if
        // all ten tries fail. Passing through the Vector2 parameter sets z to 0 in that case.
        Vector3 spawnPos = owner.position;
        if (CombatFieldInfo.instance.curZone != null) {
            spawnPos = GetARandomPosAtPos(owner.position, 2.0f, 1.0f);
        }

        GameObject roleInst = PhotonNetwork.Instantiate("Enemy", spawnPos, Quaternion.identity, 0);
        // Sharing the owner's parent keeps the pet under the same node of the scene hierarchy.
        roleInst.transform.parent = owner.transform.parent;

        CombatRole combatRole = roleInst.GetComponent<CombatRole>();
        combatRole.photonView.RPC("InitPetNetwork", PhotonTargets.All, 
            roleId, aiId, attrId, (int)owner.teamType, owner.missionId,
            combatRole.roleAttr.curHP, combatRole.roleAttr.curHPCount, combatRole.roleAttr.curMP);

        // The pet AI manager is created here on the spawning client, after the network init. It is
        // bound to the owner through SetFollowOwner before isAIWorking switches it on.
        combatRole.aiManager = new RoleAIManager_Pet();
        StaticData_RoleAIItem ai = StaticDataManager.roleAILib.GetRoleAIItemById(aiId);
        combatRole.aiManager.InitAiManager(combatRole, ai);
        RoleAIManager_Pet mgr = (RoleAIManager_Pet)combatRole.aiManager;
        mgr.SetFollowOwner(owner);
        mgr.isAIWorking = true;

        owner.petList.Add(combatRole);
        return combatRole;
    }

	/// <summary>
	/// Works like SpawnPetForRole but uses the full role init path: InitRole locally,
	/// InitRoleNetwork to the other clients, then InitFollowRoleNetwork to all. The life argument
	/// goes unchanged to the follow-role AI's SetLife, with -1 as its default.
	/// </summary>
	public static CombatRole SpawnFollowRoleForRole(int roleId, int aiId, int attrId, CombatRole owner, float life = -1f) {
		StaticData_RoleItem roleData = StaticDataManager.roleLib.GetRoleItemById(roleId);
		if (roleData == null) {
			Debug.LogWarning( "[Create Combat Role] Error : No Role Data for [" + aiId + "]");
			return null;
		}
		StaticData_RoleAIItem aiData = StaticDataManager.roleAILib.GetRoleAIItemById(aiId);
		if (aiData == null) {
			Debug.LogWarning( "[Create Combat Role] Error : No AI Data for [" + aiId + "]");
			return null;
		}
		StaticData_RoleAttrItem attrData = StaticDataManager.roleAttrLib.GetAttrItemById(attrId);
		if (attrData == null) {
			Debug.LogWarning( "[Create Combat Role] Error : No Attr Data for [" + attrId + "]");
			return null;
		}
		
		Vector3 spawnPos = owner.position;
		if (CombatFieldInfo.instance.curZone != null) {
			// The search centre is shifted 2 units along +x from the owner before the random ring
			// is applied. For example, an owner at (5,3) gives a centre of (7,3) and a result 1 to
			// 2 units from there.
			spawnPos = GetARandomPosAtPos(owner.position + new Vector3(2.0f, 0, 0), 2.0f, 1.0f);
		}
		
		GameObject roleInst = PhotonNetwork.Instantiate("Enemy", spawnPos, Quaternion.identity, 0);
		roleInst.transform.parent = owner.transform.parent;
		
		CombatRole combatRole = roleInst.GetComponent<CombatRole>();
		// The mission id is fixed at 0 here and in the RPC below, whereas the pet paths copy
		// owner.missionId.
		combatRole.InitRole(roleId, aiId, attrId, owner.teamType, 0);
		
		combatRole.actorId = PhotonNetwork.player.ID;
		combatRole.photonView.RPC("InitRoleNetwork", PhotonTargets.Others, 
		                          combatRole.roleName, PhotonNetwork.player.ID, roleId, aiId, attrId, owner.teamType, 0, combatRole.roleAttr.curHP, combatRole.roleAttr.curHPCount, combatRole.roleAttr.curMP, combatRole.roleAttr.curRage);
		
		combatRole.photonView.RPC("InitFollowRoleNetwork", PhotonTargets.All);
		
		combatRole.aiManager = new RoleAIManager_FollowRole();
		StaticData_RoleAIItem ai = StaticDataManager.roleAILib.GetRoleAIItemById(aiId);
		combatRole.aiManager.InitAiManager(combatRole, ai);
		RoleAIManager_FollowRole mgr = (RoleAIManager_FollowRole)combatRole.aiManager;
		mgr.SetFollowOwner(owner);
		mgr.SetLife(life);
		
		// The AI is started only after owner and life have been set on the manager.
		mgr.StartFollowPetAI();
		
		// Any loot entries on the role are cleared before it joins the owner's pet list.
		combatRole.lootList.Clear();
		owner.petList.Add(combatRole);
		return combatRole;
	}

	/// <summary>
	/// Replaces the player's single follow pet. An existing pet is disposed and the player's
	/// references reset before the new data is looked up, so an unknown followPetId leaves the
	/// player with no pet and returns null.
	/// </summary>
	public static CombatRole SpawnFollowPetForRole(int followPetId, CombatRole_Player owner, bool isAiWorkingNow = true) {
        if (owner.followPet != null)
        {
            // dispose the prev follow pet
            owner.followPet.DisposeRole();
            owner.followPet = null;
            owner.followPetId = 0;
        }
		StaticData_FollowPetItem followPetData = StaticDataManager.followpetLib.GetFollowPetDataById(followPetId);
        if (followPetData == null)
        {
            // Unlike the lookups below, a missing follow-pet record returns without logging.
            return null;
        }

        StaticData_RoleItem roleData = StaticDataManager.roleLib.GetRoleItemById(followPetData.roleId);
        if (roleData == null)
        {
            Debug.LogWarning("[Create Combat Role] Error : No Role Data for [" + followPetData.roleId + "]");
            return null;
        }
        StaticData_RoleAIItem aiData = StaticDataManager.roleAILib.GetRoleAIItemById(followPetData.aiId);
        if (aiData == null)
        {
            Debug.LogWarning("[Create Combat Role] Error : No AI Data for [" + followPetData.aiId + "]");
            return null;
        }
        StaticData_RoleAttrItem attrData = StaticDataManager.roleAttrLib.GetAttrItemById(followPetData.attrId);
        if (attrData == null)
        {
            Debug.LogWarning("[Create Combat Role] Error : No Attr Data for [" + followPetData.attrId + "]");
            return null;
        }

        Vector3 spawnPos = owner.position;
        if (CombatFieldInfo.instance.curZone != null) {
            spawnPos = GetARandomPosAtPos(owner.position, 2.0f, 1.0f);
        }

        GameObject roleInst = PhotonNetwork.Instantiate("Enemy", spawnPos, Quaternion.identity, 0);
        roleInst.transform.parent = owner.transform.parent;

        CombatRole combatRole = roleInst.GetComponent<CombatRole>();
        // Initialised locally with InitRole and sent to the other clients only through
        // InitPetNetwork. After that, InitFollowRoleNetwork and AddRoleIntoZoneList run on every
        // client, this one included.
        combatRole.InitRole(followPetData.roleId, followPetData.aiId, followPetData.attrId, owner.teamType, owner.missionId);
        combatRole.photonView.RPC("InitPetNetwork", PhotonTargets.Others,
            followPetData.roleId, followPetData.aiId, followPetData.attrId, (int)owner.teamType, owner.missionId,
            combatRole.roleAttr.curHP, combatRole.roleAttr.curHPCount, combatRole.roleAttr.curMP);
        combatRole.photonView.RPC("InitFollowRoleNetwork", PhotonTargets.All);
        combatRole.photonView.RPC("AddRoleIntoZoneList", PhotonTargets.All);

        combatRole.aiManager = new RoleAIManager_FollowPet();
        // follow pet moving fast
        combatRole.baseSpeed = combatRole.baseSpeed * 1.5f;
        StaticData_RoleAIItem ai = StaticDataManager.roleAILib.GetRoleAIItemById(followPetData.aiId);
        combatRole.aiManager.InitAiManager(combatRole, ai);
        RoleAIManager_FollowPet mgr = (RoleAIManager_FollowPet)combatRole.aiManager;
        mgr.SetFollowOwner(owner);
        // Callers can pass false to spawn the pet with its AI paused.
        mgr.isAIWorking = isAiWorkingNow;

        // The id is stored both on the player component and in the runtime combat-field data.
        owner.GetComponent<CombatRole_Player>().followPetId = followPetId;
		RuntimeDataManager.combatFieldData.followPetId     = followPetId;
        owner.followPet = combatRole;

		// The pet applies buff 2001002 to itself with one stack.
		AddBuff(combatRole, combatRole, 2001002, 1);
        // Only the local main player's input panel hides its pet button.
        if (owner == CombatFieldInfo.instance.mainPlayer)
            UIManager.instance.combatfieldPanel.inputPanel.HidePetBTN();

        // The pet plays its "Spawn" action with an empty parameter once it is fully set up.
        combatRole.roleStateMachine.ExecuteAnyAnimActionState("Spawn", string.Empty);

        return combatRole;
    }

    /// <summary>
    /// Equipment items use their own prefab and receive param1 and param2 (parsed as a float)
    /// through SetEnchantAndSkillTime before the common init. Other item types use the general
    /// prefab and ignore both params.
    /// </summary>
    public static LootItem SpawnLoot(StaticData_LootItem itemData, Vector2 pos, string param1 = null, string param2 = null) {
        GameObject lootItemGo = null;
        if(itemData.itemType == EnumDefine.ENUM_ItemType.E_EquipWPN || itemData.itemType == EnumDefine.ENUM_ItemType.E_EquipArmor) {
            lootItemGo = PhotonNetwork.InstantiateSceneObject("NetworkPrefabs/LootItems/LootItem_Equip", pos, Quaternion.identity, 0, null);
            LootItem_Equipment eqLootItem = lootItemGo.GetComponent<LootItem_Equipment>();
            eqLootItem.photonView.RPC("SetEnchantAndSkillTime", PhotonTargets.All, param1, Fun.GetFloat(param2));
        } else {
            lootItemGo = PhotonNetwork.InstantiateSceneObject("NetworkPrefabs/LootItems/LootItem_General", pos, Quaternion.identity, 0, null);
        }
        LootItem lootItem = lootItemGo.GetComponent<LootItem>();
        lootItem.photonView.RPC("InitLootItemNetwork", PhotonTargets.All, itemData.itemId);
        
        // pos is a Vector2, so the launch starts at z 0. The target is a point 1 to 2 units away
        // that the zone accepts for loot, or pos itself when there is no zone or all ten tries
        // fail; the flight lasts 0.3 seconds.
        Vector3 targetPos = GetARandomPosAtPos(pos, 2.0f, 1.0f);
        float launchDuration = 0.3f;
        
        lootItem.photonView.RPC("LaunchLootItem", PhotonTargets.All, new Vector3(pos.x, pos.y, 0), targetPos, launchDuration);
        
        return lootItem;
    }

    /// <summary>
    /// The prefab is chosen by projectileType and created at the origin. Four RPCs then run on all
    /// clients in a fixed order (identity, animation names, owner stats, launch), so the projectile
    /// has its data and owner before it is launched. animName needs at least three entries.
    /// </summary>
    public static BaseProjectile SpawnProjectile(StaticData_ProjectileItem projData, EnumDefine.ENUM_TeamType tType, int roleId, float skillAdjust, float atk, bool isCrit, bool isCritEffect, Vector3 startPos, Vector3 endPos, float height, float duration, float size = 1f, string param = "") {
        BaseProjectile proj = null;

        switch (projData.projectileType) {
            case EnumDefine.ENUM_ProjectileType.E_Linear:
                GameObject projGo1 = PhotonNetwork.Instantiate("NetworkPrefabs/Projectiles/Projectile_Linear", Vector3.zero, Quaternion.identity, 0);
                proj = projGo1.GetComponent<BaseProjectile_Linear>();
                break;

            case EnumDefine.ENUM_ProjectileType.E_Curve:
                GameObject projGo2 = PhotonNetwork.Instantiate("NetworkPrefabs/Projectiles/Projectile_Curve", Vector3.zero, Quaternion.identity, 0);
                proj = projGo2.GetComponent<BaseProjectile_Curve>();
                break;

            case EnumDefine.ENUM_ProjectileType.E_Follow:
                GameObject projGo3 = PhotonNetwork.Instantiate("NetworkPrefabs/Projectiles/Projectile_Follow", Vector3.zero, Quaternion.identity, 0);
                proj = projGo3.GetComponent<BaseProjectile_Follow>();
                break;
        }

        proj.photonView.RPC("InitPorjectileNetwork", PhotonTargets.All, projData.projectileId);

        proj.photonView.RPC("SetProjectileAnimData", PhotonTargets.All, projData.animName[0], projData.animName[1], projData.animName[2]);

        proj.photonView.RPC("SetOwnerNetwork", PhotonTargets.All, tType, roleId, skillAdjust, atk, isCrit, isCritEffect);

        proj.photonView.RPC("LaunchProjectile", PhotonTargets.All, startPos, endPos, height, duration, size, param);

        return proj;
    }

    /// <summary>
    /// The spawn position copies y into z, as the loot spawner below also does. Damage and team are
    /// then sent to every client.
    /// </summary>
    public static TrapEmitter SpawnTrap(string resPath, float damage, EnumDefine.ENUM_TeamType teamType, Vector2 position) {
        GameObject trapItemGo = PhotonNetwork.Instantiate(resPath, new Vector3(position.x, position.y, position.y), Quaternion.identity, 0);
        TrapEmitter trapEmitter = trapItemGo.GetComponent<TrapEmitter>();

        trapEmitter.photonView.RPC("InitTrapData", PhotonTargets.All, damage, teamType);

        return trapEmitter;
    }

    /// <summary>
    /// Rebuilds atkRole.hitRoles from scratch. A role in the current zone counts only if it is
    /// non-null, on a different team (plain inequality, not IsEnemy) and able to be hit. It must
    /// then pass two box tests: the atkSize/bodySize boxes must intersect, and only then are the
    /// atkBox/bodyBox boxes tested. The attack box is recalculated once, and each candidate's body
    /// box just before its test.
    /// </summary>
    public static void GetHitRoles(CombatRole atkRole) {
        atkRole.hitRoles.Clear();

        atkRole.modelManager.RecalculateAttackBox();
        for (int i = 0; i < CombatFieldInfo.instance.curZone.allRoleList.Count; i++) {
            if (CombatFieldInfo.instance.curZone.allRoleList[i] == null || atkRole.teamType == CombatFieldInfo.instance.curZone.allRoleList[i].teamType) {
                continue;
            }

            CombatFieldInfo.instance.curZone.allRoleList[i].modelManager.RecalculateBodyBox(true, true, false);

            if (CombatFieldInfo.instance.curZone.allRoleList[i] == null)
                continue;

            if (!CombatFieldInfo.instance.curZone.allRoleList[i].roleStatus.canBeHit.curStatus)
                continue;

            bool result = Intersection.TestBox2Box2(ref atkRole.modelManager.atkSize.bodyBox, ref CombatFieldInfo.instance.curZone.allRoleList[i].modelManager.bodySize.bodyBox);

            if (result) {
                result = Intersection.TestBox2Box2(ref atkRole.modelManager.atkBox.bodyBox, ref CombatFieldInfo.instance.curZone.allRoleList[i].modelManager.bodyBox.bodyBox);
                if (result) {
                    atkRole.hitRoles.Add(CombatFieldInfo.instance.curZone.allRoleList[i]);
                }
            }
        }
    }
    /// <summary>
    /// Same procedure for a projectile, using its team and attack boxes and filling
    /// atkProj.hitRoles.
    /// </summary>
    public static void GetHitRoles(BaseProjectile atkProj) {
        atkProj.hitRoles.Clear();

        atkProj.modelManager.RecalculateAttackBox();
        for (int i = 0; i < CombatFieldInfo.instance.curZone.allRoleList.Count; i++) {
            if (CombatFieldInfo.instance.curZone.allRoleList[i] == null || atkProj.teamType == CombatFieldInfo.instance.curZone.allRoleList[i].teamType) {
                continue;
            }

            CombatFieldInfo.instance.curZone.allRoleList[i].modelManager.RecalculateBodyBox(true, true, false);

            if (CombatFieldInfo.instance.curZone.allRoleList[i] == null)
                continue;
            if (!CombatFieldInfo.instance.curZone.allRoleList[i].roleStatus.canBeHit.curStatus)
                continue;

            bool result = Intersection.TestBox2Box2(ref atkProj.modelManager.atkSize.bodyBox, ref CombatFieldInfo.instance.curZone.allRoleList[i].modelManager.bodySize.bodyBox);

            if (result) {
                result = Intersection.TestBox2Box2(ref atkProj.modelManager.atkBox.bodyBox, ref CombatFieldInfo.instance.curZone.allRoleList[i].modelManager.bodyBox.bodyBox);
                if (result) {
                    atkProj.hitRoles.Add(CombatFieldInfo.instance.curZone.allRoleList[i]);
                }
            }
        }
    }
    /// <summary>
    /// Tries up to ten random points in a ring around pos and returns the first one the zone
    /// accepts. isForLootItem chooses between the loot-item check and IsActiveAtPos(…, false). With
    /// no zone, or if all ten tries fail, pos comes back unchanged.
    /// </summary>
    public static Vector2 GetARandomPosAtPos(Vector2 pos, float ousideRange = 2f, float insideRange = 1f, bool isForLootItem = true) {
        if (CombatFieldInfo.instance.curZone == null) {
            return pos;
        }

        for (int i = 0; i < 10; i++) {
            float rndX = Random.Range(-1f, 1f);
            float rndY = Random.Range(-1f, 1f);

            // The direction is a normalised random vector from the square [-1,1]², and the
            // distance is drawn between insideRange and ousideRange. For example, a draw of (0.5,
            // 0.5) gives the direction (0.71, 0.71), and a distance of 1.5 gives pos + (1.06,
            // 1.06). A zero draw normalises to zero and tests pos itself.
            Vector2 newPos = pos + (new Vector2(rndX, rndY)).normalized * Random.Range(insideRange, ousideRange);

            if(isForLootItem) {
                if (CombatFieldInfo.instance.curZone.IsActiveAtPosForLootItem(newPos))
                    return newPos;
            } else {
                if (CombatFieldInfo.instance.curZone.IsActiveAtPos(newPos, false))
                    return newPos;
            }
        }

        return pos;
    }

    /// <summary>
    /// Applies a picked-up item according to its useType. Then, for every type, it handles the
    /// optional bubble text, loot hint and pick sound. Most effects go out as RPCs to all clients,
    /// so each copy of the role changes the same way.
    /// </summary>
    public static void ActiveLootItemForRole(CombatRole role, StaticData_LootItem itemData, string param1 = null, string param2 = null) {
        switch (itemData.useType) {
            case EnumDefine.ENUM_ItemUseType.E_Key:
                // Keys, gold and soul count only for player roles; other roles take them without
                // effect.
                if (role as CombatRole_Player != null) {
                    role.photonView.RPC("AdjustKeyNetwork", PhotonTargets.All, 1);
                }
                break;

            case EnumDefine.ENUM_ItemUseType.E_Gold:
                if (role as CombatRole_Player != null) {
                    int gold = Fun.GetInt(itemData.param1);
                    
                    // Random.Range with ints excludes 100, so extragold works as a percent chance
                    // of one extra gold: 25 gives 25 chances in 100, 0 never adds, and 100 or more
                    // always adds.
                    if(Random.Range(0, 100) < role.GetComponent<CombatRole_Player>().extragold)
                    {
                        gold++;
                    }

                    role.photonView.RPC("AddGoldNetwork", PhotonTargets.All, itemData.itemId, gold);
                }
                break;
            case EnumDefine.ENUM_ItemUseType.E_Soul:
                if (role as CombatRole_Player != null) {
                    int soul = Fun.GetInt(itemData.param1);
					
					// Same roll using extrasoul; a success also sends AddExtraSoulNetwork before
					// the soul total.
					if(Random.Range(0, 100) < role.GetComponent<CombatRole_Player>().extrasoul)
					{
						soul++;
						role.photonView.RPC("AddExtraSoulNetwork", PhotonTargets.All, itemData.itemId);
					}
                    role.photonView.RPC("AddSoulNetwork", PhotonTargets.All, itemData.itemId, soul);
                }
                break;

            case EnumDefine.ENUM_ItemUseType.E_RoleResChange:
                string[] paramsStrArray = DataUtils.SplitStringToStringListBrace(itemData.param1);
                for (int i = 0; i < paramsStrArray.Length; i++) {
                    // Each entry's first token picks the effect and the rest are its arguments;
                    // unknown names are skipped.
                    string[] paramArray = DataUtils.SplitStringToStringList(paramsStrArray[i]);

                    switch (paramArray[0]) {
                        case "AdjustHP":
                            // Enum.Parse throws if the second token is not an ENUM_DMG_Type name.
                            DMGResult.ENUM_DMG_Type dmgType = (DMGResult.ENUM_DMG_Type)System.Enum.Parse(typeof(DMGResult.ENUM_DMG_Type), paramArray[1]);
                            int dmgValue = Fun.GetInt(paramArray[2]);
                            if (role as CombatRole_Player != null) {
                                // Integer maths scales the value by foodrestoreadjust percent,
                                // e.g. 50 with an adjust of 120 gives 6000 / 100 = 60; any
                                // fraction is dropped.
                                dmgValue = dmgValue * role.GetComponent<CombatRole_Player>().foodrestoreadjust / 100;
                            }

                            role.photonView.RPC("TakeDamageNetwork", PhotonTargets.All, (float)dmgValue, DMGResult.Enum_DMG_HitType.E_Hit, dmgType, Vector2.zero, true);
                            break;

                        case "AdjustHPBottle":
                            if (role as CombatRole_Player != null) {
                                int hpValue = Fun.GetInt(paramArray[1]);
                                role.photonView.RPC("OnGetHPBottleNetwork", PhotonTargets.All, hpValue);
                            }
                            break;

                        case "AdjustMP":
                            int mpValue = Fun.GetInt(paramArray[1]);
                            role.photonView.RPC("AddMPNetwork", PhotonTargets.All, mpValue);
                            break;
                    }                    
                }
			break;

            case EnumDefine.ENUM_ItemUseType.E_Action:
                role.photonView.RPC("ExecuteAnyAnimActionStateNetwork", PhotonTargets.All, itemData.useAnim, itemData.param1);
                break;

            case EnumDefine.ENUM_ItemUseType.E_Passive:
                // param1 needs at least two ':'-separated parts, passive id then duration, or the
                // second index throws.
                string[] passiveStrArray = itemData.param1.Split(':');
                int passiveId = Fun.GetInt(passiveStrArray[0]);
                int passiveLast = Fun.GetInt(passiveStrArray[1]);

                // heart potion
                if (passiveId == 3063001 || passiveId == 3063002 || passiveId == 3063003) {
                    // Scanning from the end, the first of the three ids found is removed, and its
                    // matching item drops as loot at the role's position. The break means at most
                    // one is swapped out before the new passive is added.
                    for (int i = role.passiveManager.passiveList.Count - 1; i >= 0; i--)
                    {
                        int pId = role.passiveManager.passiveList[i].passiveData.passiveId;
                        if (pId == 3063001 || pId == 3063002 || pId == 3063003)
                        {
                            role.passiveManager.RemovePassiveById(pId, false);
                            switch (pId)
                            {
                                case 3063001:
                                    CombatFieldInfo.instance.AddLoot(1063001, 1, role.position);
                                    break;
                                case 3063002:
                                    CombatFieldInfo.instance.AddLoot(1063002, 1, role.position);
                                    break;
                                case 3063003:
                                    CombatFieldInfo.instance.AddLoot(1063003, 1, role.position);
                                    break;
                            }
                            break;
                        }
                    }
                }
                // The new passive is added in every case, whether or not one was swapped out
                // above.
                role.photonView.RPC("OnAddPassiveNetwork", PhotonTargets.All, passiveId, passiveLast, false);
                break;

            case EnumDefine.ENUM_ItemUseType.E_EquipWPN:
                if(role.equipManager.weaponData != null) {
                    // A held weapon is sent to the master client to drop as loot, with its enchant
                    // and remaining skill time, before the new one is equipped.
                    MultiPlay_Logic.instance.photonView.RPC("OnSpawnLootEquipment", PhotonTargets.MasterClient, role.equipManager.weaponData.itemId, role.position, role.equipManager.wpnEnchant, role.equipManager.wpnSkillLastTime);
                }
                role.photonView.RPC("OnEquipWpnNetwork", PhotonTargets.All, Fun.GetInt(itemData.param1), param1, Fun.GetFloat(param2));                
                break;

            case EnumDefine.ENUM_ItemUseType.E_EquipArmor:
                if(role.equipManager.armorData != null) {
                    // The old armor drops with its enchant and a skill time of 0.
                    MultiPlay_Logic.instance.photonView.RPC("OnSpawnLootEquipment", PhotonTargets.MasterClient, role.equipManager.armorData.itemId, role.position, role.equipManager.armorEnchant, 0f);
                }                
                role.photonView.RPC("OnEquipWpnNetwork", PhotonTargets.All, Fun.GetInt(itemData.param1), param1, Fun.GetFloat(param2));
                break;
                
            case EnumDefine.ENUM_ItemUseType.E_AddResource:
                if (role as CombatRole_Player != null) {
                    // In a MainHome scene only the main player's pickup goes straight into
                    // resource data; in other scenes the item is added to the inventory on all
                    // clients.
                    if (Application.loadedLevelName.Contains("MainHome"))
                    {
						if(role == CombatFieldInfo.instance.mainPlayer)  
                        	RuntimeDataManager.resouceItemData.AddResource(itemData.itemId , 1);
                    } else {
                        role.photonView.RPC("AddInventoryItemNetwork", PhotonTargets.All, itemData.itemId);
                    }
                }
                break;
        }

        // Runs for every use type. An entry with at least two tokens uses the first as a percent
        // chance and shows the second as bubble text, e.g. a chance of 30 shows it on rolls 0 to
        // 29.
        if (!string.IsNullOrEmpty(itemData.activeItemStr)) {
            string[] bubbleArgsStrList = DataUtils.SplitStringToStringList(itemData.activeItemStr);
            if (bubbleArgsStrList.Length > 1) {
                if (Random.Range(0, 100) < Fun.GetInt(bubbleArgsStrList[0])) {
                    MultiPlay_Logic.instance.photonView.RPC("ShowBubbleTextForRole", PhotonTargets.All, role.photonView.viewID, bubbleArgsStrList[1]);
                }
            }
        }
        
        // Any non-empty hint makes every client spawn the item's loot text.
        if (!string.IsNullOrEmpty(itemData.itemLootHint)) {                        
            role.photonView.RPC("SpawnLootTxtAtPosNetwork", PhotonTargets.All, itemData.itemId);
        }

        // The pick sound plays on every client through the shared logic object.
        if (!string.IsNullOrEmpty(itemData.pickSound)) {
            MultiPlay_Logic.instance.photonView.RPC("OnNetwork_PlayAudio", PhotonTargets.All, itemData.pickSound);
        }
    }
    
    /// <summary>
    /// This function should only call by server
    /// </summary>    
    public static void SpawnLootsAtPos(List<Vector2> loots, Vector2 pos) {
        // A new GameObject at pos, with z set to y, carries a SpawnLootHelper that does the actual
        // spawning; this method itself returns right away.
        GameObject go = new GameObject("LootSpawner");
        go.transform.position = new Vector3(pos.x, pos.y, pos.y);
        SpawnLootHelper helper = go.AddComponent<SpawnLootHelper>();
        helper.StartSpawnLoot(loots);
    }
    
    /// <summary>
    /// Buff ids 2011001 and 2911201 carry the source role's atk as a string parameter. For a boss
    /// target, 2011002 is replaced by 2011003. All other ids are sent with just id and stack. A
    /// null target only logs, and sourceRole is read only for the two parameterised ids.
    /// </summary>
    public static void AddBuff(CombatRole sourceRole, CombatRole targetRole, int buffId, int buffStack = 1) {
        if (targetRole == null) {
            Debug.LogWarning("[Add Buff] Can't add buff for a null role!");
            return;
        }
        if(buffId == 2011001 || buffId == 2911201) {
            targetRole.photonView.RPC("AddBuffNetworkWithParam", PhotonTargets.All, buffId, buffStack, sourceRole.atk.ToString());
        } else {
            if(buffId == 2011002 && targetRole.isBoss) {
                buffId = 2011003;
            }
            targetRole.photonView.RPC("AddBuffNetwork", PhotonTargets.All, buffId, buffStack);
        }        
    }

    /// <summary>
    /// Mirrors the role version but takes the parameter from the projectile's baseATK, and
    /// buffStack has no default.
    /// </summary>
    public static void AddBuff(BaseProjectile sourceProj, CombatRole targetRole, int buffId, int buffStack) {
        if (targetRole == null) {
            Debug.LogWarning("[Add Buff] Can't add buff for a null role!");
            return;
        }
        if(buffId == 2011001 || buffId == 2911201) {
            targetRole.photonView.RPC("AddBuffNetworkWithParam", PhotonTargets.All, buffId, buffStack, sourceProj.baseATK.ToString());
        } else {
            if(buffId == 2011002 && targetRole.isBoss) {
                buffId = 2011003;
            }
            targetRole.photonView.RPC("AddBuffNetwork", PhotonTargets.All, buffId, buffStack);
        }
    }
    
    /// <summary>
    /// The attacker check comes first, so a neutral or none attacker treats every defender as an
    /// enemy, even another neutral one. A team attacker never treats neutral or none defenders as
    /// enemies. Otherwise teams are enemies exactly when they differ, e.g. (Neutral, Enemy) is true
    /// and (Enemy, Neutral) is false.
    /// </summary>
    public static bool IsEnemy (EnumDefine.ENUM_TeamType atk, EnumDefine.ENUM_TeamType def) {
        if(atk == EnumDefine.ENUM_TeamType.E_Neutral || atk == EnumDefine.ENUM_TeamType.E_None) {
            // atk belong to neutral or none
            return true;
        }
        if(def == EnumDefine.ENUM_TeamType.E_Neutral || def == EnumDefine.ENUM_TeamType.E_None) {
            // def belong to neutral or none
            return false;
        }

        if(atk != def) {
            return true;
        } else {
            return false;
        }
    }
}
