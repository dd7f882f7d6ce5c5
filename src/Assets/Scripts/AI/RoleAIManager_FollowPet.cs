/*
 * Runs a pet that follows an owner role, fetches loot for it and fights nearby roles. Each Update
 * first handles a carried item (walk to the owner and apply it on arrival), then targeted loot
 * (walk to it and pick it up). After that come the shared idle pause, target expiry and chasing,
 * then following the owner when no target is held, and finally a weighted skill choice as in the
 * base class. SetFollowOwner must come after InitAiManager, since it uses roleOwner and replaces
 * the delay, combat and alarm ranges. Unlike the base Update, this one has no master-client check.
 */
using UnityEngine;
using EnumDefine;

[System.Serializable]
public class RoleAIManager_FollowPet : RoleAIManager
{
    private CombatRole _followOwner;
    public CombatRole followOwner { get { return _followOwner; } set { _followOwner = value; } }
    /// <summary>
    /// A random unit direction picked in SetFollowOwner, mirrored in x by the owner's facing.
    /// </summary>
    private Vector2 followOffset;
    private LootItem targetLoot;
    /// <summary>
    /// Non-null while the pet carries an item to its owner; carryLootGO is that item's model, if
    /// one was spawned.
    /// </summary>
    private StaticData_LootItem carryItemData;
    private GameObject carryLootGO;
    /// <summary>
    /// Time of the last offset re-roll; here offsets are re-rolled at most once per second, instead
    /// of by nextResetPosTime.
    /// </summary>
    private float lastCheckTime;

    /// <summary>
    /// Also subscribes to the pet's own death so that a carried model gets recycled.
    /// </summary>
    public void SetFollowOwner(CombatRole role)
    {
        followOwner = role;
        roleOwner.Event_OnDie += OnRoleDie;

        followOffset = new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)).normalized;
        // Zero delay and combat cooldown ranges let the pet act without pauses, and an alarm range
        // of 99 widens its search.
        ResetStupidDelayRange(0, 0);
        ResetCombatCDRange(0, 0);
        ResetAlarmRange(99);
    }

    /// <summary>
    /// Copies the owner's turning onto the pet.
    /// </summary>
    public void OnFollowOwnerTurnFace(Vector2 faceDir)
    {
        roleOwner.roleMovement.UpdateFacing(faceDir, false);
    }

    public override void Update(float dt)
    {
        // Stops when the owner is missing or dead.
        if (!isAIWorking || aiData == null || followOwner == null || followOwner.isDie)
            return;

        // Carrying comes first: the pet moves to the owner and, within 0.1, applies the item to
        // the owner and recycles the model.
        if (carryItemData != null)
        {
            targetPos = followOwner.transform.position;
            var dir = targetPos - roleOwner.transform.position;
            dir.z = 0;

            if (Vector2.Distance(targetPos, roleOwner.transform.position) < 0.1f)
            {
                roleOwner.OnUpdateMoveDir(Vector2.zero);
                CombatFieldUtils.ActiveLootItemForRole(followOwner, carryItemData);
                carryItemData = null;
                if (carryLootGO != null)
                {
                    ObjectPool.instance.RecycleObject(carryLootGO.transform);
                    carryLootGO = null;
                }
            }
            else
            {
                roleOwner.OnUpdateMoveDir(new Vector2(targetPos.x - roleOwner.x, targetPos.y - roleOwner.y).normalized);
                roleOwner.roleMovement.UpdateFacing(new Vector2(targetPos.x, targetPos.y) - roleOwner.positionV2, false);
            }

            return;
        }

        // Loot pickup comes next; within 0.5 the pet stops and CarryLoot takes the item.
        if (targetLoot != null)
        {
            targetPos = targetLoot.transform.position;
            var dir = targetPos - roleOwner.transform.position;
            dir.z = 0;

            if (Vector2.Distance(targetPos, roleOwner.transform.position) < 0.5f)
            {
                roleOwner.OnUpdateMoveDir(Vector2.zero);
                CarryLoot();
            }
            else
            {
                roleOwner.OnUpdateMoveDir(new Vector2(targetPos.x - roleOwner.x, targetPos.y - roleOwner.y).normalized);
                roleOwner.roleMovement.UpdateFacing(new Vector2(targetPos.x, targetPos.y) - roleOwner.positionV2, false);
            }
            return;
        }


        if (stupidDelay > 0)
        {
            stupidDelay -= dt;
            return;
        }

        // Clears the target when its hold time runs out; the override also clears targetLoot.
        if (Time.time > nextCleanTargetTime)
        {
            CleanTarget();
        }

        if (targetRole != null)
        {
            if (Time.time > lastCheckTime + 1)
            {
                ResetTargetOffset();
                lastCheckTime = Time.time;
            }
            if (canMove)
            {
                targetPos = new Vector3(targetRole.x + targetOffset.x, targetRole.y + targetOffset.y, 0);
                if (Vector2.Distance(targetPos, roleOwner.transform.position) < 0.1f)
                {
                    roleOwner.OnUpdateMoveDir(Vector2.zero);
                    canMove = false;
                }
                else
                {
                    roleOwner.OnUpdateMoveDir(new Vector2(targetPos.x - roleOwner.x, targetPos.y - roleOwner.y).normalized);
                }

                if (!CombatFieldInfo.instance.curZone.IsActiveAtPos(targetPos))
                {
                    ResetTargetOffset();
                }
            }
        }
        else
        {
            // Searches only when no target is held; the search may set targetLoot instead, which
            // takes over on the next frame.
            FindNearestTarget_FollowPet();
        }

        // With no target, the pet heads for a point 0.7 from the owner, in the direction from the
        // pet to the owner-side offset spot, and stops within 1 unit of it.
        if (targetRole == null)
        {
            Vector3 followPos = followOwner.transform.position;
            followPos.x += followOwner.roleMovement.facingRight ? followOffset.x : -followOffset.x;
            followPos.y += followOffset.y;
            var dir = followPos - roleOwner.transform.position;
            dir.z = 0;
            targetPos = followOwner.transform.position + dir.normalized * 0.7f;
            if (Vector2.Distance(targetPos, roleOwner.transform.position) < 1)
            {
                roleOwner.OnUpdateMoveDir(Vector2.zero);
            }
            else
            {
                roleOwner.OnUpdateMoveDir(new Vector2(targetPos.x - roleOwner.x, targetPos.y - roleOwner.y).normalized);
            }
        }


        // A NoBody target can be attacked whenever the role may attack; any other target needs a
        // different team and an elapsed combat cooldown.
        bool canCombat = false;
        if (targetRole != null)
        {
            if (targetRole.teamType == EnumDefine.ENUM_TeamType.E_NoBody)
                canCombat = true;
            else if (targetRole.teamType != roleOwner.teamType && Time.time > nextCombatTime)
                canCombat = true;
        }

        if (canCombat && roleOwner.roleStatus.canAttack.curStatus)
        {
            isCheckAction = !isCheckAction;
            if (isCheckAction)
            {
                var list = new System.Collections.Generic.List<RoleAIItem>();
                int weightSum = 0;
                // Same weighted choice and range rectangle as the base class, but per-skill
                // cooldowns are not checked here.
                for (int i = 0; i < aiItemList.Count; i++)
                {
                    Rect r = new Rect(aiItemList[i].skillData.aiActiveRange);
                    r.x *= roleOwner.modelManager.size;
                    r.y *= roleOwner.modelManager.size;
                    r.width *= roleOwner.modelManager.size;
                    r.height *= roleOwner.modelManager.size;
                    if (!roleOwner.roleMovement.facingRight)
                    {
                        Vector2 center = r.position;
                        center.x = roleOwner.x - r.x;
                        center.y = roleOwner.y + r.y;
                        r.center = center;
                    }
                    else
                    {
                        r.center = new Vector2(roleOwner.position.x, roleOwner.position.y) + r.position;
                    }
                    if (!r.Contains(targetRole.positionV2))
                        continue;
                    list.Add(aiItemList[i]);
                    weightSum += aiItemList[i].skillData.aiWeight;
                }

                var randomIdx = UnityEngine.Random.Range(0, weightSum);
                RoleAIItem actionItem = null;
                for (int i = 0; i < list.Count; i++)
                {
                    if (randomIdx < list[i].skillData.aiWeight)
                    {
                        actionItem = list[i];
                        break;
                    }
                    else
                    {
                        randomIdx -= list[i].skillData.aiWeight;
                    }
                }

                if (actionItem != null)
                {
                    DoAction(actionItem);
                }
            }
        }
    }

    /// <summary>
    /// Looks for loot of five item types within 99, and for a role within 999 from the opposing
    /// team or neutral, passing the dictionary values as given.
    /// </summary>
    private void FindNearestTarget_FollowPet()
    {
        if (CombatFieldInfo.instance.curZone != null)
        {
            var typeDic = new System.Collections.Generic.Dictionary<EnumDefine.ENUM_ItemType, int>();
            typeDic.Add(ENUM_ItemType.E_AttrPassive, 1);
            typeDic.Add(ENUM_ItemType.E_Resource, 1);
            typeDic.Add(ENUM_ItemType.E_Gold, 1);
            typeDic.Add(ENUM_ItemType.E_Soul, 1);
            typeDic.Add(ENUM_ItemType.E_Key, 1);
            targetLoot = CombatFieldInfo.instance.curZone.GetNearestLoot(roleOwner.position, 99f, typeDic);
        }

        var teamDic = new System.Collections.Generic.Dictionary<EnumDefine.ENUM_TeamType, int>();
        if (roleOwner.teamType == ENUM_TeamType.E_Ally)
        {
            teamDic.Add(ENUM_TeamType.E_Enemy, 1);
        }
        else
        {
            teamDic.Add(ENUM_TeamType.E_Ally, 1);
        }
        teamDic.Add(ENUM_TeamType.E_Neutral, 2);
        var role = CombatFieldInfo.instance.GetNearestRole(roleOwner.position, 999f, teamDic);
        if (role != null)
        {
            targetRole = role;
            hadFoundTarget = true;
            ResetTargetOffset();
            // When both are found, roleDist holds the pet-to-loot distance and lootDist the
            // pet-to-role distance. Loot more than 5 away is dropped, and loot is also dropped for
            // an enemy target. For a NoBody target the nearer one is kept: loot at 3 and role at 2
            // drops the loot, while role at 4 drops the role.
            if (targetLoot != null)
            {
                var roleDist = Vector2.Distance((Vector2)roleOwner.position, new Vector2(targetLoot.transform.position.x, targetLoot.transform.position.y));
                if (roleDist > 5)
                {
                    targetLoot = null;
                }
                else
                {
                    if (CombatFieldUtils.IsEnemy(roleOwner.teamType, targetRole.teamType))
                    {
                        targetLoot = null;
                    }
                    if (targetRole.teamType == ENUM_TeamType.E_NoBody)
                    {
                        var lootDist = Vector2.Distance((Vector2)roleOwner.position, new Vector2(role.transform.position.x, role.transform.position.y));
                        if (lootDist < roleDist)
                        {
                            targetLoot = null;
                        }
                        else
                        {
                            targetRole = null;
                        }
                    }
                }
            }
        }
        // The hold timer is rescheduled on every search, found or not.
        nextCleanTargetTime = Time.time + UnityEngine.Random.Range(cleanTargetCd.x, cleanTargetCd.y);
    }

    /// <summary>
    /// Needs targetLoot set. Resource and soul items go straight to the owner; other items become a
    /// pooled model on the pet's top point and are carried until Update delivers them. The loot is
    /// then disposed on all clients by RPC.
    /// </summary>
    public void CarryLoot()
    {
        if (targetLoot.itemData.useType == ENUM_ItemUseType.E_Resource || targetLoot.itemData.useType == ENUM_ItemUseType.E_Soul)
        {
            CombatFieldUtils.ActiveLootItemForRole(followOwner, targetLoot.itemData);
            carryItemData = null;
        }
        else
        {
            carryItemData = targetLoot.itemData;
            carryLootGO = ObjectPool.instance.GetObjectByResPath("LootItem/" + carryItemData.resPath, true).gameObject;
            var am = carryLootGO.GetComponent<ActiveObject_ModelManager>();
            am.aniController.initialSkinName = carryItemData.skinName;
            am.aniController.Initialize(true);
            carryLootGO.transform.parent = roleOwner.modelManager.topPoint;
            carryLootGO.transform.localPosition = Vector3.zero;
        }

        targetLoot.photonView.RPC("Dispose", PhotonTargets.All);
        targetLoot = null;
    }

    /// <summary>
    /// Unsubscribes first so the handler runs only once, then recycles any carried model.
    /// </summary>
    private void OnRoleDie(CombatRole role, Vector2 hitDir)
    {
        roleOwner.Event_OnDie -= OnRoleDie;
        DiposePetAI();
    }

    public void DiposePetAI()
    {
        if (carryLootGO != null)
        {
            ObjectPool.instance.RecycleObject(carryLootGO.transform);
            carryLootGO = null;
        }
    }

    /// <summary>
    /// Dropping the target also drops any targeted loot.
    /// </summary>
    public override void CleanTarget()
    {
        base.CleanTarget();
        targetLoot = null;
    }

    /// <summary>
    /// Uses the fixed petDistance with no jitter, flipped in x by the same moveBackPer rule as the
    /// base class.
    /// </summary>
    protected override void ResetTargetOffset_Combat()
    {
        targetOffset = new Vector2(aiData.petDistance.x, aiData.petDistance.y);

        if (targetRole.x < roleOwner.x)
        {
            if (UnityEngine.Random.Range(0, 100) < aiData.moveBackPer)
            {
                targetOffset.x = -targetOffset.x;
            }
        }
        else
        {
            if (UnityEngine.Random.Range(0, 100) < 100 - aiData.moveBackPer)
            {
                targetOffset.x = -targetOffset.x;
            }
        }
    }
}
