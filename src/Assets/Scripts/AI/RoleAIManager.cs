/*
 * Drives a combat AI for one CombatRole. Each Update, run only on the Photon master client, either
 * searches for a target in range or moves toward a randomized offset around the current target.
 * Once the combat cooldown has passed, it draws one usable skill by weight and orders the role to
 * perform it. Timing lives in shared fields (stupidDelay, nextCombatTime, nextResetPosTime,
 * nextCleanTargetTime) that the role feeds back through OnActionActived, OnActionFinished and
 * OnMoveToTargetFinished. InitAiManager must run before Update, and the subclasses reuse the
 * offset, delay and target helpers.
 */
using UnityEngine;

[System.Serializable]
public class RoleAIManager
{
    /// <summary>
    /// Scales cooldowns and delays down as curScenePrefixIdx rises. Idx 1 gives 50/50 = 1, idx 3
    /// gives 30/50 = 0.6, and idx 6 gives 0, which is clamped up to 0.05. Idx 0 gives 1.2, which is
    /// clamped down to 1.
    /// </summary>
    public static float aiCooldownAdjustPercent => Mathf.Clamp((50 - (RuntimeDataManager.combatFieldData.curScenePrefixIdx - 1) * 10) / 50f, 0.05f, 1f);
	public CombatRole roleOwner;
	public bool isAIWorking;
    public Vector2 spawnPos;
    protected Vector2 targetOffset;
    public float nextCombatTime;
    protected bool canMove;
    protected float nextResetPosTime;
	public CombatRole targetRole;
    public Vector3 targetPos;
    
    [SerializeField] protected StaticData_RoleAIItem _aiData;
    public StaticData_RoleAIItem aiData => _aiData;
    [SerializeField] public System.Collections.Generic.List<RoleAIItem> aiItemList;
    /// <summary>
    /// Seconds left of an idle pause; while it is above zero, Update only counts it down and does
    /// nothing else.
    /// </summary>
    protected float stupidDelay = 0f;
    protected float alarmRange;
    protected float recheckRange;
    /// <summary>
    /// Set after the first successful search; from then on FindNearestTarget uses recheckRange
    /// instead of alarmRange.
    /// </summary>
    protected bool hadFoundTarget;
    private Vector2 combatCDRange;
    private Vector2 stupidDelayRange;
    protected Vector2 cleanTargetCd;
    protected Vector2 moveCd;
    /// <summary>
    /// Flipped on each frame that may attack, so skill selection runs on every other such frame.
    /// </summary>
    protected bool isCheckAction;
    protected float nextCleanTargetTime;

    public void InitAiManager(CombatRole role, StaticData_RoleAIItem roleAiData)
    {
        roleOwner = role;
        isAIWorking = false;
        canMove = true;

        _aiData = roleAiData;
        alarmRange = roleAiData.aiAlarmRange;
        recheckRange = roleAiData.aiAlarmRange;
        // The stupid, combat and move cooldown ranges are scaled by Config factors, while the
        // clean-target range is used unscaled.
        stupidDelayRange = roleAiData.stupidCd * Config.AIADJUST_SUTPIDCD;
        combatCDRange = roleAiData.combatCd * Config.AIADJUST_COMBATCD;
        moveCd = roleAiData.moveCd * Config.AIADJUST_MOVECD;
        cleanTargetCd = roleAiData.cleanTargetCd;
        hadFoundTarget = false;
        // A boss gets an infinite recheck range, so after its first find its searches cover any
        // distance.
        if(role.isBoss)
        {
            ResetRecheckRange(float.PositiveInfinity);
        }

        // The list starts empty here; entries are added through AddNewSkillAIItem.
        aiItemList = new System.Collections.Generic.List<RoleAIItem>();
        for (int i = 0; i < aiData.skillItems.Length; i++)
        {
            roleOwner.AddNewSkill(aiData.skillItems[i].skillId, Time.time);
        }
    }

    /// <summary>
    /// A new entry's lastActiveTime is 0, so its cooldown counts from game start: with
    /// skillCooldown 3, it cannot be chosen before Time.time reaches 3.
    /// </summary>
    public void AddNewSkillAIItem(StaticData_SkillItem skillItem)
    {
        RoleAIItem aiItem = new RoleAIItem();
        aiItem.skillData = skillItem;
        aiItem.lastActiveTime = 0;
        aiItemList.Add(aiItem);
    }
    public void RemoveSkillAIItem(int id)
    {
        // Walks backwards so RemoveAt does not shift entries not yet visited, removing every entry
        // with this id, duplicates included.
        for (int i = aiItemList.Count-1; i >= 0 ; i--)
        {
            if(aiItemList[i].skillData.skillId == id)
            {
                aiItemList.RemoveAt(i);
            }
        }
    }

    public virtual void Update(float dt)
    {
        // Only the master client makes AI decisions.
        if(!PhotonNetwork.isMasterClient)
            return;

        if (!isAIWorking || aiData == null || roleOwner.isDie)
            return;

        if (stupidDelay > 0)
        {
            stupidDelay -= dt;
            return;
        }

        // When the hold timer expires, the target is dropped and isFindTarget is cleared. A target
        // found again later in this same frame then does not trigger the alarm state.
        bool isFindTarget = true;
        if (targetRole != null && Time.time > nextCleanTargetTime)
        {
            CleanTarget();
            isFindTarget = false;
        }

        if (targetRole != null)
        {
            if (Time.time > nextResetPosTime)
            {
                ResetTargetOffset();
            }

            // canMove is cleared once the role is within 0.1 of its spot, and only
            // ResetTargetOffset sets it again.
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

                // If the chosen spot is not active in the current zone, a new offset is drawn at
                // once.
                if (!CombatFieldInfo.instance.curZone.IsActiveAtPos(targetPos))
                {
                    ResetTargetOffset();
                }
            }
        }
        else
        {
            roleOwner.OnUpdateMoveDir(Vector2.zero);
            FindNearestTarget();
            // After a fresh find, a role that enters the alarm state turns to face the target and
            // switches state, ending this frame without attacking.
            if (isFindTarget && roleOwner.isEnterAlarmState && targetRole != null)
            {
                roleOwner.roleMovement.UpdateFacing(targetRole.positionV2 - roleOwner.positionV2, false);
                roleOwner.roleStateMachine.ChangeState(roleOwner.roleStateMachine.alarmState);
                return;
            }
        }


        // Attacking needs a target, an elapsed combat cooldown and the canAttack status.
        if (targetRole != null && Time.time > nextCombatTime && roleOwner.roleStatus.canAttack.curStatus )
        {
            isCheckAction = !isCheckAction;
            if (isCheckAction)
            {
                var list = new System.Collections.Generic.List<RoleAIItem>();
                int weightSum = 0;
                for (int i = 0; i < aiItemList.Count; i++)
                {
                    // Skips skills still on their own cooldown.
                    if (Time.time < aiItemList[i].lastActiveTime + aiItemList[i].skillData.skillCooldown)
                        continue;
                    // aiActiveRange is scaled by model size, and its x,y becomes the center's
                    // offset from the role, mirrored in x when facing left. Range (1,0,2,1) at
                    // size 2 becomes (2,0,4,2). With the role at (10,5), it spans x 10..14 and y
                    // 4..6 when facing right, and x 6..10 when facing left.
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

                    Debug.DrawLine(new Vector2(r.xMin, r.yMin), new Vector2(r.xMax, r.yMax));
                    if (!r.Contains(targetRole.position))
                        continue;
                    list.Add(aiItemList[i]);
                    weightSum += aiItemList[i].skillData.aiWeight;
                }

                // Weighted draw: weights 3 and 5 give weightSum 8 and randomIdx 0..7. Values 0-2
                // pick the first skill; values 3-7 are reduced by 3 and pick the second. If no
                // skill qualifies, the list is empty and no action is taken.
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
    /// Virtual so subclasses can clear extra state together with the target.
    /// </summary>
    public virtual void CleanTarget()
    {
        targetRole = null;
    }

    /// <summary>
    /// 寻找最合适的目标
    /// </summary>
    public void FindNearestTarget()
    {
        // Searches with alarmRange until a target has ever been found, and with recheckRange after
        // that. On success it re-rolls the approach offset and schedules the next drop at a random
        // time within cleanTargetCd.
        targetRole = CombatFieldInfo.instance.GetNearestRole(roleOwner.teamType, roleOwner.position, hadFoundTarget ? recheckRange : alarmRange, true);
        if (targetRole != null)
        {
            hadFoundTarget = true;
            ResetTargetOffset();
            nextCleanTargetTime = Time.time + UnityEngine.Random.Range(cleanTargetCd.x, cleanTargetCd.y);
        }
    }

    /// <summary>
    /// Works like FindNearestTarget but with a given role and leaves hadFoundTarget unchanged; a
    /// null role just clears the target.
    /// </summary>
    public void SetTarget(CombatRole role)
    {
        targetRole = role;
        if (targetRole != null)
        {
            ResetTargetOffset();
            nextCleanTargetTime = Time.time + UnityEngine.Random.Range(cleanTargetCd.x, cleanTargetCd.y);
        }
    }

    public void ResetRecheckRange(float value = float.PositiveInfinity)
    {
        recheckRange = value;
    }

    public void DoAction(RoleAIItem aiItem)
    {
        roleOwner.OnGetActionOrder(aiItem.skillData.actionName, true);
    }

    /// <summary>
    /// Marks every item with this action name as just used, clears the offset, and pushes the next
    /// reposition and next attack 9999 seconds ahead. No reposition or new action then happens
    /// until OnActionFinished reschedules them.
    /// </summary>
    public void OnActionActived(string actionName)
    {
        for (int i = 0; i < aiItemList.Count; i++)
        {
            if (aiItemList[i].skillData.actionName == actionName)
            {
                aiItemList[i].lastActiveTime = Time.time;

                targetOffset = Vector2.zero;
                nextResetPosTime = Time.time + 9999;
                nextCombatTime = Time.time + 9999;
            }
        }
    }

    public void OnActionFinished(string actionName)
    {
        // The next attack falls a random combat cooldown ahead, scaled by aiCooldownAdjustPercent;
        // the Spawn action instead allows an attack at once. A new idle pause and offset follow,
        // and movement stops.
        nextCombatTime = Time.time + UnityEngine.Random.Range(combatCDRange.x, combatCDRange.y) * aiCooldownAdjustPercent;
        if(actionName == "Spawn")
        {
            nextCombatTime = Time.time;
        }

        ResetStupidDelay();
        ResetTargetOffset();
        roleOwner.OnUpdateMoveDir(Vector2.zero);
    }

    /// <summary>
    /// Changing the range reschedules the next attack from it immediately.
    /// </summary>
    public void ResetCombatCDRange(float min, float max)
    {
        combatCDRange = new Vector2(min, max);
        nextCombatTime = Time.time + UnityEngine.Random.Range(combatCDRange.x, combatCDRange.y) * aiCooldownAdjustPercent;
    }

    /// <summary>
    /// Lets the next Update attack without waiting for any pause or cooldown.
    /// </summary>
    public void SetExecuteNextCombatTime()
    {
        nextCombatTime = Time.time;
        stupidDelay = 0;
    }

    public void OnMoveToTargetFinished()
    {
        ResetStupidDelay();
        ResetTargetOffset();
        roleOwner.OnUpdateMoveDir(Vector2.zero);
    }

    /// <summary>
    /// Also starts a new pause drawn from the new range; a range of (0, 0) gives none.
    /// </summary>
    public void ResetStupidDelayRange(float min, float max)
    {
        stupidDelayRange = new Vector2(min, max);
        ResetStupidDelay();
    }

    public void ResetAlarmRange(float value)
    {
        alarmRange = value;
    }

    protected void ResetStupidDelay()
    {
        stupidDelay = UnityEngine.Random.Range(stupidDelayRange.x, stupidDelayRange.y) * aiCooldownAdjustPercent;
    }

    /// <summary>
    /// Does nothing without a target. With the combat cooldown elapsed it uses the combat distance,
    /// otherwise the normal one. Either way, the next reposition is a scaled random moveCd away and
    /// movement resumes.
    /// </summary>
    protected void ResetTargetOffset()
    {
        if (targetRole != null)
        {
            if (Time.time > nextCombatTime)
            {
                ResetTargetOffset_Combat();
                nextResetPosTime = Time.time + UnityEngine.Random.Range(moveCd.x, moveCd.y) * aiCooldownAdjustPercent;
                canMove = true;
            }
            else
            {
                ResetTargetOffset_Normal();
                nextResetPosTime = Time.time + UnityEngine.Random.Range(moveCd.x, moveCd.y) * aiCooldownAdjustPercent;
                canMove = true;
            }
        }
    }

    /// <summary>
    /// The offset is distanceNormal's x,y plus uniform jitter within ±width and ±height.
    /// Random.Range(0, 100) returns 0..99, so with moveBackPer 30 the x offset flips 30% of the
    /// time when the target is left of the role, and 70% of the time otherwise.
    /// </summary>
    private void ResetTargetOffset_Normal()
    {
        float xRandom = UnityEngine.Random.Range(-aiData.distanceNormal.width, aiData.distanceNormal.width);
        float yRandom = UnityEngine.Random.Range(-aiData.distanceNormal.height, aiData.distanceNormal.height);
        targetOffset = new Vector2(aiData.distanceNormal.x + xRandom, aiData.distanceNormal.y + yRandom);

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

    /// <summary>
    /// Same as the normal offset but uses distanceCombat; virtual so subclasses can choose another
    /// offset.
    /// </summary>
    protected virtual void ResetTargetOffset_Combat()
    {
        float xRandom = UnityEngine.Random.Range(-aiData.distanceCombat.width, aiData.distanceCombat.width);
        float yRandom = UnityEngine.Random.Range(-aiData.distanceCombat.height, aiData.distanceCombat.height);
        targetOffset = new Vector2(aiData.distanceCombat.x + xRandom, aiData.distanceCombat.y + yRandom);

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
/// <summary>
/// One skill the AI can choose, with the time it was last started, which the skill cooldown check
/// uses.
/// </summary>
[System.Serializable]
public class RoleAIItem
{
    public StaticData_SkillItem skillData;                
    public float lastActiveTime;
}
