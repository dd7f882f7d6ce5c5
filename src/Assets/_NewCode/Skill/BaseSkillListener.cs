/*
 * Takes Spine animation events for one combat role and runs the skill action named by each event:
 * it sets role status flags, switches role states, deals hits, spawns projectiles, roles and loot,
 * and plays effects, audio and camera shakes. SetOwner must run first, because it stores the owner
 * and fills four name-keyed tables, one per kind of event payload, which GetEventData reads when
 * an event fires. The hit methods share the owner's hitRoles and hasHitRoles lists. GetHitRoles
 * refreshes hitRoles at most once per frame, and targets already in hasHitRoles are dropped. The
 * rest are hit and then recorded, so later hits in the same action skip them until
 * OnCleanHasHitRoles clears the record. Projectile spawning takes offsets from static data or a
 * parameter table, mirrors them by facing, and raises Event_OnLaunchProjectile for each
 * projectile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// A MonoBehaviour so it can start the coroutines used for per-frame hit gating, delayed
/// projectiles and projectile groups.
/// </summary>
public class BaseSkillListener : MonoBehaviour
{
    /// <summary>
    /// Receives the spawned projectile and whether it came from an action. Skill_CreateProjectile
    /// defaults that flag to true, while SpawnProjectileGroup passes false.
    /// </summary>
    public delegate void Delegate_SkillListener_OnLaunchProjectile(BaseProjectile proj, bool isActionProj);

    /// <summary>
    /// Dispatch tables keyed by Spine event name. GetEventData picks the table by payload kind, so
    /// the same name can sit in two tables, as "EnterBlockState" does, and the payload decides
    /// which handler runs.
    /// </summary>
    protected Dictionary<string, Action> eventDicNoParam;
    /// <summary>
    /// SetOwner adds no entries here, so an event carrying a non-zero Int finds a handler only if
    /// one is added to this table.
    /// </summary>
    protected Dictionary<string, Action<int>> eventDicWithInt;
    protected Dictionary<string, Action<float>> eventDicWithFloat;
    protected Dictionary<string, Action<string>> eventDicWithString;

    /// <summary>
    /// Raised by SpawnProjectile after each projectile is created, whether it spawns at once or
    /// after a delay.
    /// </summary>
    public event Delegate_SkillListener_OnLaunchProjectile Event_OnLaunchProjectile;

    /// <summary>
    /// When true, a crit that lands on at least one new target triggers the normal camera shake. It
    /// is also passed on to projectiles and projectile emitters.
    /// </summary>
    public bool isCritEffect = false;

    [HideInInspector]
    public CombatRole_ModelManager ownerModel;
    [HideInInspector]
    public CombatRole roleOwner;

    /// <summary>
    /// Seconds between the last Charging_Start and Charging_End events. It is protected so derived
    /// listeners can read it.
    /// </summary>
    protected float chargingDuration;
    /// <summary>
    /// True from a GetHitRoles query until the end of that frame, so repeated queries in one frame
    /// reuse the same hit list.
    /// </summary>
    private bool isGetHitRoles = false;

    /// <summary>
    /// Effects attached by Skill_PlaySkillEffect, kept so Skill_CleanSkillEffect can return them to
    /// the pool.
    /// </summary>
    private List<GameObject> skillEffectList = new List<GameObject>();

    /// <summary>
    /// Creates new tables on every call, so calling it again drops all earlier registrations.
    /// Dictionary.Add throws if a name is added twice to the same table, so an override adding
    /// entries must use names not already registered here.
    /// </summary>
    public virtual void SetOwner(CombatRole_ModelManager o)
    {
        ownerModel = o;
        roleOwner = o.owner;

        eventDicNoParam = new Dictionary<string, Action>();
        eventDicWithInt = new Dictionary<string, Action<int>>();
        eventDicWithFloat = new Dictionary<string, Action<float>>();
        eventDicWithString = new Dictionary<string, Action<string>>();

        eventDicNoParam.Add("GetHitRoles", GetHitRoles);
        eventDicNoParam.Add("OnCleanHasHitRoles", OnCleanHasHitRoles);
        eventDicNoParam.Add("OnRemoveRole", OnRemoveRole);
        eventDicNoParam.Add("OnPick", OnPick);

        eventDicWithString.Add("SetAnimation", SetAnimation);

        eventDicNoParam.Add("CleanReleaseBTNAnimation", CleanReleaseBTNAnimation);
        eventDicWithString.Add("SetReleaseBTNAnimation", SetReleaseBTNAnimation);

        eventDicNoParam.Add("GeneralAttackStart", GeneralAttackStart);
        eventDicNoParam.Add("PowerAttackStart", PowerAttackStart);

        eventDicWithString.Add("SetCanJump", SetCanJump);
        eventDicWithString.Add("SetCanMove", SetCanMove);
        eventDicWithString.Add("SetCanBeHit", SetCanBeHit);
        eventDicWithString.Add("SetIsBlock", SetIsBlock);

        eventDicWithString.Add("SetActionMoveDir", SetActionMoveDir);
        eventDicWithString.Add("SetMoveFactor", SetMoveFactor);
        eventDicNoParam.Add("Charging_Start", Charging_Start);
        eventDicNoParam.Add("Charging_End", Charging_End);

        eventDicWithString.Add("SetCanTurnFace", SetCanTurnFace);
        eventDicWithString.Add("SetCanAttack", SetCanAttack);
        eventDicNoParam.Add("FaceToTarget", FaceToTarget);
        eventDicWithString.Add("SetCanBreak", SetCanBreak);
        eventDicWithString.Add("SetCanBeHitBreak", SetCanBeHitBreak);

        eventDicWithFloat.Add("SkillFly", SkillFly);

        eventDicNoParam.Add("DoActionParam", DoActionParam);

        // Registered in both the no-parameter and the string table. An event with a string payload
        // enters block state with the listed animations, and one without a payload uses the
        // animation manager's defaults.
        eventDicNoParam.Add("EnterBlockState", EnterBlockState);
        eventDicWithString.Add("EnterBlockState", EnterBlockStateWithString);

        eventDicWithString.Add("EnterMoveState", EnterMoveStateWithString);
        
        eventDicWithString.Add("Skill_EnterWaitBeHit", Skill_EnterWaitBeHit);

        eventDicWithString.Add("Skill_DoPlayAudio", Skill_DoPlayAudio);

        eventDicWithString.Add("Skill_PlaySkillEffect", Skill_PlaySkillEffect);
    }

    /// <summary>
    /// After this, GetEventData finds no handler for any event and only logs warnings, until
    /// SetOwner builds the tables again.
    /// </summary>
    public virtual void DiposeSkillListener()
    {
        eventDicNoParam.Clear();
        eventDicWithInt.Clear();
        eventDicWithFloat.Clear();
        eventDicWithString.Clear();
    }

    //Called by spine animation event
    public void GetEventData(Spine.Event e)
    {
        // On a player role that this client does not own, events are ignored, so only the owning
        // client runs the player's skill actions. Non-player roles are not filtered here.
        if (roleOwner is CombatRole_Player && !roleOwner.photonView.isMine)
            return;

        // Only one payload kind is tried per event, checked as Int, then Float, then String, then
        // none. For example, Int 0 with Float 0.5 goes to the float table, while a Float of
        // exactly 0 with no string counts as no payload. If the chosen table lacks the name, no
        // other table is tried.
        if (e.Int != 0)
        {
            if (eventDicWithInt.ContainsKey(e.Data.Name))
            {
                eventDicWithInt[e.Data.Name].Invoke(e.Int);
                return;
            }
        }
        else if (e.Float != 0)
        {
            if (eventDicWithFloat.ContainsKey(e.Data.Name))
            {
                eventDicWithFloat[e.Data.Name].Invoke(e.Float);
                return;
            }
        }
        else if (!string.IsNullOrEmpty(e.String))
        {
            if (eventDicWithString.ContainsKey(e.Data.Name))
            {
                eventDicWithString[e.Data.Name].Invoke(e.String);
                return;
            }
        }
        else
        {
            if (eventDicNoParam.ContainsKey(e.Data.Name))
            {
                eventDicNoParam[e.Data.Name].Invoke();
                return;
            }
        }

        // Reached when the table chosen by the payload kind has no entry for this event name.
        Debug.LogWarning("Role Listener : There is no action for : " + e.Data.Name);
    }

    /// <summary>
    /// Called both by the "GetHitRoles" event and at the start of every hit method. The flag makes
    /// CombatFieldUtils.GetHitRoles run once per frame, so several hit calls in one frame work on
    /// the same hitRoles list.
    /// </summary>
    public void GetHitRoles()
    {
        if (isGetHitRoles)
        {
            return;
        }
        CombatFieldUtils.GetHitRoles(ownerModel.owner);
        isGetHitRoles = true;
        StartCoroutine(ResetIsGetHitRoles());
    }

    private IEnumerator ResetIsGetHitRoles()
    {
        // The flag stays set until the end of the current frame. Any GetHitRoles call before then
        // returns without querying again.
        yield return new WaitForEndOfFrame();
        isGetHitRoles = false;
    }

    public void OnCleanHasHitRoles() 
    {
        // Emptying the record lets targets already struck in this action be hit again by the next
        // hit call.
        roleOwner.hasHitRoles.Clear();
    }


    public void OnRemoveRole()
    {
        roleOwner.OnRoleDieFinished();
    }

    public void SetAnimation(string value)
    {
        // The value must split into at least two parts: the animation name, then a loop flag. The
        // flag is compared case-sensitively with "true", unlike the SetCan handlers. A value with
        // one part throws on the index.
        string[] aniList = DataUtils.SplitStringToStringList(value);
        PlayAnimation(aniList[0], aniList[1].Equals("true"));
    }

    public void PlayAnimation(string value, bool isLoop = false)
    {
        // Always plays on track 0 of the role's animation manager.
        roleOwner.modelManager.aniManager.PlayAnimationByName(0, value, isLoop);
    }

    public void CleanReleaseBTNAnimation()
    {
        // Passes an empty string through the same path, so it too only acts while the current
        // state is a State_Action.
        SetReleaseBTNAnimation(string.Empty);
    }

    public void SetReleaseBTNAnimation(string value)
    {
        // Outside a State_Action the call does nothing.
        if (roleOwner.roleStateMachine.CurrentState is State_Action)
        {
            State_Action state = (State_Action)roleOwner.roleStateMachine.CurrentState;
            state.SetReleaseBTNAnimation(value);
        }
    }

    /// <summary>
    /// Turns off turning, breaking and jumping. Nothing here turns them back on, so later events in
    /// the animation must restore them.
    /// </summary>
    public void GeneralAttackStart()
    {
        SetCanTurnFace("false");
        SetCanBreak("false");
        SetCanJump("false");
    }

    /// <summary>
    /// Same locks as a general attack, plus canBeHitBreak set to false.
    /// </summary>
    public void PowerAttackStart()
    {
        GeneralAttackStart();
        SetCanBeHitBreak("false");
    }

    public void SetCanJump(string value)
    {
        // The comparison is case-insensitive, and any text other than "true", such as "1" or
        // "yes", sets false. The sibling SetCan handlers below follow the same rule.
        roleOwner.roleStatus.canJump.curStatus = value.ToLower().Equals("true");
    }

    public void SetCanMove(string value)
    {
        roleOwner.roleStatus.canMove.curStatus = value.ToLower().Equals("true");
    }

    public void SetCanBeHit(string value)
    {
        roleOwner.roleStatus.canBeHit.curStatus = value.ToLower().Equals("true");
    }

    public void SetIsBlock(string value)
    {
        // isBlockState is read by AdjustMoveDir and Skill_AddBuff, so it changes knockback
        // direction and whether debuffs land.
        roleOwner.isBlockState = value.ToLower().Equals("true");
    }

    public void SetActionMoveDir(string value)
    {
        if (roleOwner.roleStateMachine.CurrentState is State_Action)
        {
            State_Action state = (State_Action)roleOwner.roleStateMachine.CurrentState;
            // The string is parsed by Fun.GetVector2, and the result is handed to the action state
            // only while a State_Action is current.
            Vector2 dirV2 = Fun.GetVector2(value);
            state.SetMoveDir(dirV2);
        }
    }

    public void SetMoveFactor(string value)
    {
        if (roleOwner.roleStateMachine.CurrentState is State_Action)
        {
            State_Action state = (State_Action)roleOwner.roleStateMachine.CurrentState;
            Vector2 moveFactorV2 = Fun.GetVector2(value);
            state.SetMoveFactor(moveFactorV2);
        }
    }

    /// <summary>
    /// Holds Time.time from the last Charging_Start. If Charging_End comes without a start, the
    /// duration is measured from 0.
    /// </summary>
    private float chargingStartTime;
    public void Charging_Start()
    {
        chargingStartTime = Time.time;
    }

    public void Charging_End()
    {
        // Example: start at 3.2 s and end at 4.7 s gives a chargingDuration of 1.5 s.
        chargingDuration = Time.time - chargingStartTime;
    }

    public void SetCanTurnFace(string value)
    {
        roleOwner.roleStatus.canTurnFace.curStatus = value.ToLower().Equals("true");
    }

    public void FaceToTarget()
    {
        // Passes the owner's current move direction with false as the second argument.
        roleOwner.roleMovement.UpdateFacing(roleOwner.curMoveDir,false);
    }

    public void SetCanAttack(string value)
    {
        roleOwner.roleStatus.canAttack.curStatus = value.ToLower().Equals("true");
    }

    public void SetCanBreak(string value)
    {
        roleOwner.roleStatus.canBreak.curStatus = value.ToLower().Equals("true");
    }

    public void SetCanBeHitBreak(string value)
    {
        roleOwner.roleStatus.canBeHitBreak.curStatus = value.ToLower().Equals("true");
    }

    /// <summary>
    /// Not registered as an event. Callers use it directly to tween the owner.
    /// </summary>
    public void SkillTween(Vector2 moveDir, float time, TweenLiteDesc.EaseType ease)
    {
        roleOwner.roleMovement.TweenTo(moveDir, time, ease);
    }

    /// <summary>
    /// Registered in the float table, so the event's Float value becomes the start speed.
    /// </summary>
    public void SkillFly(float startSpeed)
    {
        roleOwner.roleMovement.Fly(startSpeed);
    }

    /// <summary>
    /// Player targets get damage computed and applied on this client. Every other target is sent to
    /// the master client by RPC, so its damage is resolved there.
    /// </summary>
    public void Skill_Hit_DamageOnly(float skillAdjust)
    {
        GetHitRoles();
        // Crit is read once per call, so every target in this hit shares the same crit result.
        bool isCrit = roleOwner.roleAttr.isCrit;
        // Iterates backwards, so RemoveAt does not shift the entries still to be visited.
        for (int i = roleOwner.hitRoles.Count - 1; i >= 0; i--)
        {
            // Targets hit earlier in this action are removed from hitRoles, so the crit check and
            // OnHitRoles below see only newly struck targets.
            if (roleOwner.hasHitRoles.Contains(roleOwner.hitRoles[i]))
            {
                roleOwner.hitRoles.RemoveAt(i);
                continue;
            }
            if (roleOwner.hitRoles[i] is CombatRole_Player)
            {//目标为角色直接计算伤害
                DMGResult dmgRes = DamageCalculator.CalculateDMG(roleOwner, roleOwner.hitRoles[i], skillAdjust, isCrit);
                // Knockback direction is a unit x vector set by the attacker's facing: (1,0) when
                // facing right and (-1,0) otherwise.
                roleOwner.hitRoles[i].TakeDamageOnly(roleOwner, dmgRes, roleOwner.roleMovement.facingRight ? new Vector2(1f, 0f) :new Vector2(-1f, 0f));
            }
            else
            {//目标为npc发送伤害RPC
                SkillDistributor.instance.photonView.RPC("Skill_Hit_DamageOnly", PhotonNetwork.masterClient,
                        roleOwner.GetComponent<PhotonView>().viewID,
                        roleOwner.hitRoles[i].GetComponent<PhotonView>().viewID,
                        skillAdjust, isCrit,
                        roleOwner.roleMovement.facingRight ? new Vector2(1f, 0f) : new Vector2(-1f, 0f));
            }
            // Recorded so later hit calls skip this target until OnCleanHasHitRoles runs.
            roleOwner.hasHitRoles.Add(roleOwner.hitRoles[i]);
        }
        //暴击
        if (roleOwner.hitRoles.Count > 0 && isCrit)
        {
            if (isCritEffect)
            {
                Skill_CameraEffect_ShakeNormal();
            }
        }        
        // Receives the filtered list, which holds only targets struck for the first time.
        roleOwner.OnHitRoles(roleOwner.hitRoles, skillAdjust);
    }

    /// <summary>
    /// Unlike Skill_Hit_DamageOnly, every target, player or not, is resolved by RPC on the master
    /// client, with the attacker's and target's view ids.
    /// </summary>
    public void Skill_Hit(float skillAdjust)
    {
        GetHitRoles();
        bool isCrit = roleOwner.roleAttr.isCrit;
        for (int i = roleOwner.hitRoles.Count - 1; i >= 0; i--)
        {
            if (roleOwner.hasHitRoles.Contains(roleOwner.hitRoles[i]))
            {
                roleOwner.hitRoles.RemoveAt(i);
                continue;
            }
            // Sends the attacker view id, target view id, skill factor, shared crit flag and
            // facing-based direction.
            SkillDistributor.instance.photonView.RPC("Skill_Hit", PhotonNetwork.masterClient, 
                roleOwner.GetComponent<PhotonView>().viewID, 
                roleOwner.hitRoles[i].GetComponent<PhotonView>().viewID,
                skillAdjust, isCrit,
                roleOwner.roleMovement.facingRight ? new Vector2(1f, 0f) : new Vector2(-1f, 0f));
            roleOwner.hasHitRoles.Add(roleOwner.hitRoles[i]);
        }
        //暴击
        if (roleOwner.hitRoles.Count > 0 && isCrit)
        {
            if (isCritEffect)
            {
                Skill_CameraEffect_ShakeNormal();
            }
        }
        roleOwner.OnHitRoles(roleOwner.hitRoles, skillAdjust);
    }
    /// <summary>
    /// moveDir is given as if facing right. It is mirrored for the owner's facing, then adjusted
    /// per target by moveType before each RPC.
    /// </summary>
    public void Skill_HitBack(float skillAdjust, Vector2 moveDir, float time, EnumDefine.ENUM_HitMovementType moveType, TweenLiteDesc.EaseType ease = TweenLiteDesc.EaseType.easeOutCirc)
    {
        GetHitRoles();
        bool isCrit = roleOwner.roleAttr.isCrit;
        // Vector2 is a struct, so this changes only the local copy. Example: (2,1) while facing
        // left becomes (-2,1).
        moveDir.Set(roleOwner.roleMovement.facingRight ? moveDir.x : -moveDir.x, moveDir.y);
        for (int i = roleOwner.hitRoles.Count - 1; i >= 0; i--)
        {
            if (roleOwner.hasHitRoles.Contains(roleOwner.hitRoles[i]))
            {
                roleOwner.hitRoles.RemoveAt(i);
                continue;
            }
            // Each target can get a different direction, for example when it stands on the other
            // side of the attack area.
            Vector2 finalMoveDir = AdjustMoveDir(roleOwner.hitRoles[i], moveDir, moveType);
            SkillDistributor.instance.photonView.RPC("Skill_HitBack", PhotonNetwork.masterClient,
                roleOwner.GetComponent<PhotonView>().viewID,
                roleOwner.hitRoles[i].GetComponent<PhotonView>().viewID,
                skillAdjust, isCrit,
                finalMoveDir, time, ease);
            roleOwner.hasHitRoles.Add(roleOwner.hitRoles[i]);
        }
        //暴击
        if (roleOwner.hitRoles.Count > 0 && isCrit)
        {
            if (isCritEffect)
            {
                Skill_CameraEffect_ShakeNormal();
            }
        }
        roleOwner.OnHitRoles(roleOwner.hitRoles, skillAdjust);
    }
    /// <summary>
    /// Like Skill_HitBack but launches targets with a start speed. The default E_BothPositive falls
    /// through AdjustMoveDir unchanged.
    /// </summary>
    public void Skill_HitFly(float skillAdjust, float startSpeed, Vector2 moveDir, EnumDefine.ENUM_HitMovementType moveType = EnumDefine.ENUM_HitMovementType.E_BothPositive, BodyPart bPart = null)
    {
        GetHitRoles();
        bool isCrit = roleOwner.roleAttr.isCrit;
        moveDir.Set(roleOwner.roleMovement.facingRight ? moveDir.x : -moveDir.x, moveDir.y);
        for (int i = roleOwner.hitRoles.Count - 1; i >= 0; i--)
        {
            if (roleOwner.hasHitRoles.Contains(roleOwner.hitRoles[i]))
            {
                roleOwner.hitRoles.RemoveAt(i);
                continue;
            }
            Vector2 finalMoveDir = AdjustMoveDir(roleOwner.hitRoles[i], moveDir, moveType);
            SkillDistributor.instance.photonView.RPC("Skill_HitFly", PhotonNetwork.masterClient,
                roleOwner.GetComponent<PhotonView>().viewID,
                roleOwner.hitRoles[i].GetComponent<PhotonView>().viewID,
                skillAdjust, isCrit,
                startSpeed, finalMoveDir);
            roleOwner.hasHitRoles.Add(roleOwner.hitRoles[i]);
        }
        //暴击
        if (roleOwner.hitRoles.Count > 0 && isCrit)
        {
            if (isCritEffect)
            {
                Skill_CameraEffect_ShakeNormal();
            }
        }
        roleOwner.OnHitRoles(roleOwner.hitRoles, skillAdjust);
    }

    /// <summary>
    /// E_BothNegative flips x. E_SideDepart pushes the target away from the attack area's x, and
    /// E_SideGather pulls it toward that x. Any other type returns the direction as given.
    /// </summary>
    private Vector2 AdjustMoveDir(CombatRole role, Vector2 moveDir, EnumDefine.ENUM_HitMovementType moveType)
    {
        Vector2 finalDir = moveDir;
        switch (moveType)
        {
            case EnumDefine.ENUM_HitMovementType.E_BothNegative:
                finalDir = new Vector2(-moveDir.x, moveDir.y);
                break;
            case EnumDefine.ENUM_HitMovementType.E_SideDepart:
                {
                    int side = 1;
                    // Example: attack area x 5, target x 3 gives side -1, so moveDir.x 2 becomes
                    // -2. When both x values are equal, side stays 1.
                    if (roleOwner.modelManager.atkSize.transform.position.x > role.x)
                    {
                        side = -1;
                    }
                    finalDir = new Vector2(Mathf.Abs(moveDir.x) * side, moveDir.y);
                    // A blocking or already-hit target is pushed opposite its own facing instead.
                    // A target facing right is pushed to -x whatever the attacker's side.
                    if (role.isBlockState || role.isBeHitCount())
                    {
                        finalDir = new Vector2((role.roleMovement.facingRight ? -1 : 1) * Mathf.Abs(moveDir.x), moveDir.y);
                    }
                }
                break;
            case EnumDefine.ENUM_HitMovementType.E_SideGather:
                {
                    int side = 1;
                    // Mirror of the depart rule: attack area x 5 and target x 3 keeps side 1,
                    // giving +2, toward the attack area.
                    if (roleOwner.modelManager.atkSize.transform.position.x < role.x)
                    {
                        side = -1;
                    }
                    finalDir = new Vector2(Mathf.Abs(moveDir.x) * side, moveDir.y);
                    if (role.isBlockState || role.isBeHitCount())
                    {
                        finalDir = new Vector2((role.roleMovement.facingRight ? -1 : 1) * Mathf.Abs(moveDir.x), moveDir.y);
                    }
                }
                break;
        }
        return finalDir;
    }

    /// <summary>
    /// 召唤点: 主人周围range格内的有效位置, 试五次, 都不行就用主人的位置
    /// </summary>
    public Vector2 Skill_GetSummonPos(int range)
    {
        // Integer Random.Range excludes its maximum, so range 3 gives offsets from -3 to 2 on each
        // axis. Counting this first draw, up to six positions are tried before falling back to the
        // owner's position.
        Vector2 pos = new Vector2(roleOwner.x, roleOwner.y) + new Vector2(UnityEngine.Random.Range(-range, range), UnityEngine.Random.Range(-range, range));
        for (int retry = 0; retry < 5 && !CombatFieldInfo.instance.curZone.IsActiveAtPos(pos); retry++)
        {
            pos = new Vector2(roleOwner.x, roleOwner.y) + new Vector2(UnityEngine.Random.Range(-range, range), UnityEngine.Random.Range(-range, range));
        }
        if (!CombatFieldInfo.instance.curZone.IsActiveAtPos(pos))
            pos = new Vector2(roleOwner.x, roleOwner.y);
        return pos;
    }

    /// <summary>
    /// The new role is placed under the owner's parent transform and registered with
    /// CombatFieldInfo, so the field treats it like any other role.
    /// </summary>
    public CombatRole Skill_SpawnRole(int roleId, int aiId, int attrId, int missionId, Vector3 pos, EnumDefine.ENUM_TeamType team, Vector2[] lootList = null)
    {
        CombatRole role = CombatFieldUtils.CreateCombatRole(roleId, aiId, attrId, missionId, pos, team, lootList);
        role.transform.parent = roleOwner.transform.parent;
        CombatFieldInfo.instance.AddRole(role);
        return role;
    }

    /// <summary>
    /// Reads param1 of the current State_Action and splits it into blocks, then splits each block
    /// into fields. The first field names the command and the rest are its arguments. Unknown
    /// command names are skipped, and nothing runs outside a State_Action.
    /// </summary>
    public void DoActionParam()
    {
        if (roleOwner.roleStateMachine.CurrentState is State_Action)
        {
            State_Action state = roleOwner.roleStateMachine.CurrentState as State_Action;
            string[] arrayParam = DataUtils.SplitStringToStringListBrace(state.param1);
            for (int i = 0; i < arrayParam.Length; i++)
            {
                string[] eachParam = DataUtils.SplitStringToStringList(arrayParam[i]);
                if (eachParam.Length > 0)
                {
                    switch (eachParam[0])
                    {
                        case "AdjustHP":
                            // Enum.Parse throws on a name that is not a DMGResult.ENUM_DMG_Type
                            // member. The damage is applied to the owner itself.
                            DMGResult.ENUM_DMG_Type dmgType = (DMGResult.ENUM_DMG_Type)Enum.Parse(typeof(DMGResult.ENUM_DMG_Type), eachParam[1]);
                            int dmgValue = Fun.GetInt(eachParam[2]);
                            roleOwner.TakeDamage(dmgValue, DMGResult.Enum_DMG_HitType.E_Hit, dmgType, Vector2.zero, true, true, true);
                            break;
                        case "AdjustMP":
                            int mpValue = Fun.GetInt(eachParam[1]);
                            // Sent to all clients, so every copy of the role applies the same
                            // change.
                            roleOwner.photonView.RPC("AddMPNetwork", PhotonTargets.All, mpValue);
                            break;
                        case "AdjustRage":
                            int rageValue = Fun.GetInt(eachParam[1]);
                            roleOwner.photonView.RPC("AddRageNetwork", PhotonTargets.All, rageValue);
                            break;
                        case "AdjustShield":
                            int direction = Fun.GetInt(eachParam[1]);
                            int percent = Fun.GetInt(eachParam[2]);
                            // Example: max HP 1000, direction 20, percent 50 and current shield
                            // 300 give a cap of 200 and a target of 500. The smaller of 200 and
                            // 200 is then added. With a shield of 450 only 50 is added, and a
                            // shield above the target gives a negative amount.
                            int maxValue = Mathf.CeilToInt(roleOwner.roleAttr.curMaxHP * direction / 100f);
                            int orignalValue = Mathf.CeilToInt(roleOwner.roleAttr.curMaxHP * percent / 100f);
                            maxValue = Mathf.Min(Mathf.CeilToInt(orignalValue - roleOwner.roleAttr.curShield), maxValue);
                            roleOwner.roleAttr.AdjustShield(maxValue);
                            break;
                        case "UseHPBottle":
                            if (roleOwner is CombatRole_Player)
                            {
                                ((CombatRole_Player)roleOwner).OnUseHPBottle();
                            }
                            break;
                        case "LaunchProjectile":
                            // The third field is passed as skillAdjust, the first argument of
                            // Skill_CreateProjectile. Fields from the fourth on are each split
                            // into a key and a value for the parameter table, and Hashtable.Add
                            // throws on a repeated key.
                            int projId = Fun.GetInt(eachParam[1]);
                            float fIntervel = Fun.GetFloat(eachParam[2]);
                            Hashtable projHashtable = null;
                            if (eachParam.Length > 3)
                            {
                                projHashtable = new Hashtable();
                                for (int hs = 3; hs < eachParam.Length; hs++)
                                {
                                    string[] eachHash = DataUtils.SplitStringToStringListSmallBrace(eachParam[hs]);
                                    projHashtable.Add(eachHash[0], eachHash[1]);
                                }
                            }
                            Skill_CreateProjectile(fIntervel, projId, true, projHashtable);
                            break;
                        // Fields are skill factor, interval, an in-order flag, then any number of
                        // projectile ids. The coroutine spawns one id per interval until the list
                        // is empty.
                        case "LaunchProjectileGroup":
                            {
                                float adjust = Fun.GetFloat(eachParam[1]);
                                float interval = Fun.GetFloat(eachParam[2]);
                                bool isInOrder = Fun.GetBool(eachParam[3]);
                                List<int> projIdGroup = new List<int>();
                                for (int hs = 4; hs < eachParam.Length; hs++)
                                {
                                    projIdGroup.Add(Fun.GetInt(eachParam[hs]));
                                }
                                StartCoroutine(SpawnProjectileGroup(adjust, interval, isInOrder, projIdGroup));
                            }
                            break;
                        // Fields are buff id, stack count, and whether the buff goes to the owner
                        // or to the current hit roles.
                        case "AddBuff":
                            int buffId = Fun.GetInt(eachParam[1]);
                            int buffStack = Fun.GetInt(eachParam[2]);
                            bool isSelf = Fun.GetBool(eachParam[3]);
                            Skill_AddBuff(isSelf, buffId, buffStack);
                            break;
                        case "AddLoot":
                            int lootId = Fun.GetInt(eachParam[1]);
                            // The second argument is "min:max". With integer Random.Range the
                            // maximum is excluded, so "2:5" gives 2 to 4 items at the owner's
                            // position.
                            string[] lootData = eachParam[2].Split(':');
                            int lootMin = Fun.GetInt(lootData[0]);
                            int lootMax = Fun.GetInt(lootData[1]);
                            CombatFieldInfo.instance.AddLoot(lootId, UnityEngine.Random.Range(lootMin, lootMax), roleOwner.position);
                            break;
                        // The third field goes to the skillAdjust parameter of
                        // Skill_CreateProjectileEmitter. The fourth field is an offset, and the
                        // fifth is a colon-separated animation list.
                        case "LaunchPorjEmitter":
                            string emitterResPath = eachParam[1];
                            float emitterInterval = Fun.GetFloat(eachParam[2]);
                            Vector3 offset = Fun.GetVector3(eachParam[3]);
                            string[] animList = eachParam[4].Split(':');
                            Skill_CreateProjectileEmitter(emitterInterval, emitterResPath, offset, animList);
                            break;
                        case "HealFollowOwner":
                            if (roleOwner.aiManager is RoleAIManager_Pet)
                            {
                                // Only pets heal. The amount is attack base times (1 + attack
                                // percent) times the factor, then truncated. Example: 100 × 1.2 ×
                                // 0.5 = 60, applied to the followed owner as E_Heal damage.
                                int healValue = (int)((roleOwner.roleAttr.atkBase.current * (1f + roleOwner.roleAttr.atkPer.current)) * Fun.GetFloat(eachParam[1]));
                                (roleOwner.aiManager as RoleAIManager_Pet).followOwner.TakeDamage(healValue, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Heal, Vector2.zero, true, true, true);
                            }
                            break;
                        case "SpawnRole":
                            {
                                // The count is "min:max" or a single number. A single number makes
                                // min equal to max, so exactly that many spawn. Each spawn picks a
                                // random "roleId:aiId:attrId:adjust" template from the remaining
                                // fields.
                                string[] rangeStr = eachParam[1].Split(':');
                                int min = Fun.GetInt(rangeStr[0]);
                                int max = Fun.GetInt(rangeStr.Length > 1 ? rangeStr[1] : rangeStr[0]);
                                List<string> roleParam = new List<string>();
                                for (int i1 = 2; i1 < eachParam.Length; i1++)
                                {
                                    roleParam.Add(eachParam[i1]);
                                }
                                int randomAmount = UnityEngine.Random.Range(min, max);
                                if (randomAmount > 0 && roleParam.Count > 0)
                                {
                                    for (int i1 = 0; i1 < randomAmount; i1++)
                                    {
                                        string roleStr = roleParam[UnityEngine.Random.Range(0, roleParam.Count)];
                                        string[] aRoleStr = roleStr.Split(':');
                                        int roleId = Fun.GetInt(aRoleStr[0]);
                                        int aiId = Fun.GetInt(aRoleStr[1]);
                                        int attrId = Fun.GetInt(aRoleStr[2]);
                                        float adjust = Fun.GetFloat(aRoleStr[3]);
                                        CombatRole role = CombatFieldUtils.SpawnFollowRoleForRole(roleId, aiId, attrId, roleOwner, adjust);
                                        if (role != null)
                                        {
                                            role.roleStateMachine.ExecuteAnyAnimActionState("Spawn", string.Empty);
                                            // Each spawned follower also gets a fixed buff id at
                                            // stack 1, with itself as the source.
                                            CombatFieldUtils.AddBuff(role, role, 2001002, 1);
                                        }
                                    }
                                }
                                break;
                            }
                        // Like SpawnRole, but the second field is a Vector2 of half-extents for a
                        // random position, and templates carry a mission id instead of an adjust.
                        // Roles join the owner's team.
                        case "SpawnNormalRole":
                            {
                                string[] rangeStr = eachParam[1].Split(':');
                                int min = Fun.GetInt(rangeStr[0]);
                                int max = Fun.GetInt(rangeStr.Length > 1 ? rangeStr[1] : rangeStr[0]);
                                Vector2 range = Fun.GetVector2(eachParam[2]);
                                List<string> roleParam = new List<string>();
                                for (int i1 = 3; i1 < eachParam.Length; i1++)
                                {
                                    roleParam.Add(eachParam[i1]);
                                }
                                int randomAmount = UnityEngine.Random.Range(min, max);
                                if (randomAmount > 0 && roleParam.Count > 0)
                                {
                                    for (int i1 = 0; i1 < randomAmount; i1++)
                                    {
                                        string roleStr = roleParam[UnityEngine.Random.Range(0, roleParam.Count)];
                                        string[] aRoleStr = roleStr.Split(':');
                                        int roleId = Fun.GetInt(aRoleStr[0]);
                                        int aiId = Fun.GetInt(aRoleStr[1]);
                                        int attrId = Fun.GetInt(aRoleStr[2]);
                                        int missionId = Fun.GetInt(aRoleStr[3]);
                                        Vector2 spawnPos = new Vector2(roleOwner.x, roleOwner.y) + new Vector2(UnityEngine.Random.Range(-range.x, range.x), UnityEngine.Random.Range(-range.y, range.y));
                                        // Uses the same retry rule as Skill_GetSummonPos: up to
                                        // six positions, then the owner's position. These checks
                                        // pass false to IsActiveAtPos.
                                        for (int retry = 0; retry < 5 && !CombatFieldInfo.instance.curZone.IsActiveAtPos(spawnPos, false); retry++)
                                        {
                                            spawnPos = new Vector2(roleOwner.x, roleOwner.y) + new Vector2(UnityEngine.Random.Range(-range.x, range.x), UnityEngine.Random.Range(-range.y, range.y));
                                        }
                                        if (!CombatFieldInfo.instance.curZone.IsActiveAtPos(spawnPos, false))
                                            spawnPos = new Vector2(roleOwner.x, roleOwner.y);

                                        CombatRole role = Skill_SpawnRole(roleId, aiId, attrId, missionId, spawnPos, roleOwner.teamType);
                                        if (role != null)
                                        {
                                            role.roleStateMachine.ExecuteAnyAnimActionState("Spawn", string.Empty);
                                        }
                                    }
                                }
                                break;
                            }
                        case "PlayAudio":
                            string resPath = eachParam[1];
                            Skill_DoPlayAudio(resPath);
                            break;
                        // Each field after the count is wrapped in brackets to form the condition,
                        // so "a" and "b" give "[a][b]". With no such fields nothing spawns. Each
                        // item is drawn separately, and draws returning null are skipped.
                        case "SpawnLoot":
                            Vec2 spawnAmount = Fun.GetVec2(eachParam[1]);
                            int finalAmount = UnityEngine.Random.Range(spawnAmount.x, spawnAmount.y);
                            string lootCondition = string.Empty;
                            for (int i2 = 2; i2 < eachParam.Length; i2++)
                            {
                                lootCondition += "[" + eachParam[i2] + "]";
                            }
                            if (!string.IsNullOrEmpty(lootCondition))
                            {
                                for (int i3 = 0; i3 < finalAmount; i3++)
                                {
                                    StaticData_LootItem item = StaticDataManager.lootItemLib.GetRandomItem(lootCondition);
                                    if (item != null)
                                    {
                                        CombatFieldInfo.instance.AddLoot(item, 1, roleOwner.positionV2);
                                    }
                                }
                            }
                            break;
                        case "PlayTickEffect":
                            string tickEffectResPath = eachParam[1];
                            if (!string.IsNullOrEmpty(tickEffectResPath))
                            {
                                // Sent to all clients only when a path is given.
                                roleOwner.photonView.RPC("AddModelBuffTickEffect", PhotonTargets.All, tickEffectResPath);
                            }
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The lookup result is used for both branches. With isSelf false, the buff goes to every entry
    /// now in hitRoles, with the owner as source, and the debuff checks are made per target.
    /// </summary>
    public void Skill_AddBuff(bool isSelf, int buffId, int buffStack = 1)
    {
        StaticData_BuffItem buffItem = StaticDataManager.buffLib.GetBuffById(buffId);
        if (isSelf)
        {
            if (roleOwner != null &&
                (!buffItem.isDebuff ||//是buff自动建立
                    (buffItem.isDebuff && //自身是debuff时，受击，格挡，闪避时不增加buff
                    !roleOwner.isBeHitCount() && !roleOwner.isBlockState && !roleOwner.roleAttr.isMiss)))
                CombatFieldUtils.AddBuff(roleOwner, roleOwner, buffId, buffStack);
        }
        else
        {
            for (int i = 0; i < roleOwner.hitRoles.Count; i++)
            {
                if (roleOwner.hitRoles[i] != null &&
                    (!buffItem.isDebuff ||
                        (buffItem.isDebuff && 
                        !roleOwner.hitRoles[i].isBeHitCount() && !roleOwner.hitRoles[i].isBlockState && !roleOwner.hitRoles[i].roleAttr.isMiss)))
                        CombatFieldUtils.AddBuff(roleOwner, roleOwner.hitRoles[i], buffId, buffStack);
            }
        }
    }
    /// <summary>
    /// Registered as an event, and plays whether or not anything was hit.
    /// </summary>
    public void Skill_DoPlayAudio(string resPath)
    {
        Skill_PlayAudio(resPath, false);
    }

    public void Skill_PlayAudio(string resPath, bool isHit = true)
    {
        // With the default isHit of true, the sound plays only while hitRoles holds at least one
        // target.
        if (!isHit || roleOwner.hitRoles.Count > 0)
        {
            roleOwner.photonView.RPC("PlayAudio", PhotonTargets.All, resPath);
        }
    }

    public void Skill_ShowBoneEffect(int idx, float duration)
    {
        // Passing true includes inactive children, so disabled effects can be found and switched
        // on. Every identifier with a matching idx is affected.
        SkillParticleIdenitfier[] particleIdentifiers = this.gameObject.GetComponentsInChildren<SkillParticleIdenitfier>(true);
        for (int i = 0; i < particleIdentifiers.Length; i++)
        {
            if (particleIdentifiers[i].idx == idx)
            {
                particleIdentifiers[i].gameObject.SetActive(true);
                particleIdentifiers[i].StartParticle(duration);
            }
        }
    }

    public void Skill_HideBoneEffect(int idx)
    {
        SkillParticleIdenitfier[] particleIdentifiers = this.gameObject.GetComponentsInChildren<SkillParticleIdenitfier>(true);
        for (int i = 0; i < particleIdentifiers.Length; i++)
        {
            if (particleIdentifiers[i].idx == idx)
            {
                particleIdentifiers[i].StopParticle();
            }
        }
    }

    public void Skill_PlayerSceneEffect(string resPath, Vector2 pos, float height = 0f, float size = 1f)
    {
        Transform effect = ObjectPool.instance.GetObjectByResPath(resPath);
        // z is set to the y coordinate, the same convention used for projectile positions in this
        // class.
        effect.transform.position = new Vector3(pos.x, pos.y + height, pos.y);
        effect.transform.localScale = Vector3.one * size;
    }

    public void Skill_PlayHitEffect(string resPath)
    {
        // Refreshes the hit list, then plays the impact on every current hit role, including ones
        // already in hasHitRoles.
        GetHitRoles();
        for (int i = 0; i < roleOwner.hitRoles.Count; i++)
        {
            roleOwner.hitRoles[i].photonView.RPC("AddModelHitImpactEffect", PhotonTargets.All, resPath);
        }
    }

    public void Skill_PlaySkillEffect(string param)
    {
        // Needs at least a resource path and an offset. A value with fewer parts does nothing.
        string[] params1 = DataUtils.SplitStringToStringList(param);
        if (params1.Length >= 2)
        {
            string resPath = params1[0];
            Vector3 offset = Fun.GetVector3(params1[1]);
            Transform effect = ObjectPool.instance.GetObjectByResPath(resPath);
            // The scale follows the model size. For a left-facing owner, both the offset x and the
            // scale x are negated, so the effect mirrors with the role.
            Vector3 localScale = Vector3.one * roleOwner.modelManager.size;
            if (!roleOwner.roleMovement.facingRight)
            {
                offset.x = -offset.x;
                localScale.x = -localScale.x;
            }
            effect.transform.position = roleOwner.modelManager.transform.position + offset;
            effect.transform.localScale = localScale;
            // Parented to the model so the effect follows it. It stays listed until
            // Skill_CleanSkillEffect recycles it.
            effect.SetParent(roleOwner.modelManager.transform);
            skillEffectList.Add(effect.gameObject);
        }
    }

    public void Skill_CleanSkillEffect()
    {
        for (int i = 0; i < skillEffectList.Count; i++)
        {
            // Each recorded effect goes back to the pool, and the list is emptied, so a second
            // call does nothing.
            ObjectPool.instance.RecycleObject(skillEffectList[i].transform);
        }
        skillEffectList.Clear();
    }

    /// <summary>
    /// The emitter gets the owner, skill factor and crit-effect flag. Its offset is mirrored for a
    /// left-facing owner and measured from the owner's position.
    /// </summary>
    public void Skill_CreateProjectileEmitter(float skillAdjust, string resPath, Vector3 offset, string[] animList)
    {
        Transform emitter = ObjectPool.instance.GetObjectByResPath(resPath);
        if (emitter != null)
        {
            BaseProjectileEmitter emitterCtrl = emitter.GetComponent<BaseProjectileEmitter>();
            emitterCtrl.SetOwner(roleOwner, skillAdjust, isCritEffect);
            if (!roleOwner.roleMovement.facingRight)
            {
                offset.x = -offset.x;
            }
            emitterCtrl.transform.position = roleOwner.position + offset;
            emitterCtrl.LaunchEmitter(animList);
        }
    }

    /// <summary>
    /// Waits one interval before each spawn, the first included. Example: ids [7,8,9] in order with
    /// interval 0.5 spawn 7 at 0.5 s, 8 at 1.0 s and 9 at 1.5 s.
    /// </summary>
    protected IEnumerator SpawnProjectileGroup(float adjust, float interval, bool isInOrder, List<int> idList)
    {
        yield return new WaitForSeconds(interval);
        if (idList.Count > 0)
        {
            int index = 0;
            if (!isInOrder)
            {
                index = UnityEngine.Random.Range(0, idList.Count);
            }
            int projId = idList[index];
            // The same list is passed to the next step with the chosen id removed, so no id is
            // spawned twice and the chain stops once the list is empty.
            idList.RemoveAt(index);
            Skill_CreateProjectile(adjust, projId, false, null, 0f);
            StartCoroutine(SpawnProjectileGroup(adjust, interval, isInOrder, idList));
        }

    }

    /// <summary>
    /// Start and target offsets, random spreads, height and duration come from static data, and
    /// param keys can override each of them. An unknown projectile id only logs a message.
    /// </summary>
    public void Skill_CreateProjectile(float skillAdjust, int projId, bool isActionProj = true, Hashtable param = null, float size = 1f, float delay = 0f, string projParam = "")
    {
        StaticData_ProjectileItem projData = StaticDataManager.projectileLib.GetProjectileById(projId);
        if (projData != null)
        {
            Vector2 startOffset = projData.startOffset;
            Vector2 startOffsetRand = projData.startOffsetRand;
            // Each axis is drawn uniformly within plus or minus the stored spread. Example: spread
            // (1,0) gives an x between -1 and 1 and a y of 0.
            startOffsetRand.x = UnityEngine.Random.Range(-startOffsetRand.x, startOffsetRand.x);
            startOffsetRand.y = UnityEngine.Random.Range(-startOffsetRand.y, startOffsetRand.y);
            Vector2 targetOffset = projData.targetOffset;
            Vector2 targetOffsetRand = projData.targetOffsetRand;
            targetOffsetRand.x = UnityEngine.Random.Range(-targetOffsetRand.x, targetOffsetRand.x);
            targetOffsetRand.y = UnityEngine.Random.Range(-targetOffsetRand.y, targetOffsetRand.y);
            float height = projData.height;
            float duration = projData.duration;
            if (param != null)
            {
                if (param.ContainsKey("StartOffset"))
                {
                    startOffset = Fun.GetVector2(param["StartOffset"]);
                }
                if (param.ContainsKey("StartOffsetRandom"))
                {
                    startOffsetRand = Fun.GetVector2(param["StartOffsetRandom"]);
                    // A spread given in param is checked against the zone. Up to five draws are
                    // tried from the mirrored start point, and if none lands on an active position
                    // the spread is zero.
                    Vector2 checkPos = roleOwner.positionV2 + new Vector2(roleOwner.roleMovement.facingRight ? startOffset.x : -startOffset.x, startOffset.y);
                    bool isSucc = false;
                    for (int i = 0; i < 5; i++)
                    {
                        float randX = UnityEngine.Random.Range(-startOffsetRand.x, startOffsetRand.x);
                        float randY = UnityEngine.Random.Range(-startOffsetRand.y, startOffsetRand.y);
                        if (CombatFieldInfo.instance.curZone.IsActiveAtPos(checkPos + new Vector2(randX, randY), true))
                        {
                            startOffsetRand.x = randX;
                            startOffsetRand.y = randY;
                            isSucc = true;
                            break;
                        }
                    }

                    if (!isSucc)
                    {
                        startOffsetRand.x = startOffsetRand.y = 0f;
                    }
                }
                if (param.ContainsKey("TargetOffset"))
                {
                    targetOffset = Fun.GetVector2(param["TargetOffset"]);
                }
                if (param.ContainsKey("TargetOffsetRandom"))
                {
                    targetOffsetRand = Fun.GetVector2(param["TargetOffsetRandom"]);
                    targetOffsetRand.x = UnityEngine.Random.Range(-targetOffsetRand.x, targetOffsetRand.x);
                    targetOffsetRand.y = UnityEngine.Random.Range(-targetOffsetRand.y, targetOffsetRand.y);
                }
                if (param.Contains("Height"))
                {
                    height = Fun.GetFloat(param["Height"]);
                }
                if (param.Contains("Duration"))
                {
                    duration = Fun.GetFloat(param["Duration"]);
                }
                // Checked after Duration, so Speed wins. Example: start offset (1,0), target
                // offset (5,3) and no spread give distance 5, and speed 10 gives 0.5 s.
                if (param.Contains("Speed"))
                {
                    float speed = Fun.GetFloat(param["Speed"]);
                    float distance = Vector2.Distance(startOffset + startOffsetRand, targetOffset + targetOffsetRand);
                    duration = distance / speed;
                }
                if (param.Contains("Delay"))
                {
                    delay = Fun.GetFloat(param["Delay"]);
                }
            }
            // Offsets are mirrored for a left-facing owner, but the random spread is not. The end
            // point is measured from the start point, not from the owner.
            Vector3 startPos = roleOwner.position + new Vector3(roleOwner.roleMovement.facingRight ? startOffset.x : -startOffset.x, startOffset.y, 0f);
            startPos.x += startOffsetRand.x;
            startPos.y += startOffsetRand.y;
            startPos.z = startPos.y;
            Vector3 endPos = startPos + new Vector3(roleOwner.roleMovement.facingRight ? targetOffset.x : -targetOffset.x, targetOffset.y, 0f);
            endPos.x += targetOffsetRand.x;
            endPos.y += targetOffsetRand.y;
            endPos.z = endPos.y;
            // Any positive delay, from the argument or from the Delay key, defers the spawn
            // through a coroutine with positions fixed now.
            if (delay > 0f)
            {
                StartCoroutine(SpawnProjectileDelay(skillAdjust, projData, isActionProj, startPos, endPos, height, duration, size, delay, projParam));
            }
            else
            {
                SpawnProjectile(skillAdjust, projData, isActionProj, startPos, endPos, height, duration, size, projParam);
            }
        }
        else
        {
            Debug.Log("There is no data for projectile : " + projId);
        }
    }
    /// <summary>
    /// Like Skill_CreateProjectile, except that a StartOffsetRandom from param is not checked
    /// against the zone, and there is no Delay key.
    /// </summary>
    public void Skill_CreateProjectileTrackingTarget(float skillAdjust, int projId, bool isActionProj = true, Hashtable param = null, float size = 1f, float delay = 0f, string projParam = "")
    {
        StaticData_ProjectileItem projData = StaticDataManager.projectileLib.GetProjectileById(projId);
        if (projData != null)
        {
            // Falls back first to the nearest target found by the AI, then to the owner itself, so
            // targetRole is never null after these checks.
            CombatRole targetRole = roleOwner.aiManager.targetRole;
            if (targetRole == null)
            {
                roleOwner.aiManager.FindNearestTarget();
                targetRole = roleOwner.aiManager.targetRole;
            }
            if (targetRole == null)
            {
                targetRole = roleOwner;
            }

            Vector2 startOffset = projData.startOffset;
            Vector2 startOffsetRand = projData.startOffsetRand;
            startOffsetRand.x = UnityEngine.Random.Range(-startOffsetRand.x, startOffsetRand.x);
            startOffsetRand.y = UnityEngine.Random.Range(-startOffsetRand.y, startOffsetRand.y);
            Vector2 targetOffset = projData.targetOffset;
            Vector2 targetOffsetRand = projData.targetOffsetRand;
            targetOffsetRand.x = UnityEngine.Random.Range(-targetOffsetRand.x, targetOffsetRand.x);
            targetOffsetRand.y = UnityEngine.Random.Range(-targetOffsetRand.y, targetOffsetRand.y);
            float height = projData.height;
            float duration = projData.duration;
            if (param != null)
            {
                if (param.ContainsKey("StartOffset"))
                {
                    startOffset = Fun.GetVector2(param["StartOffset"]);
                }
                if (param.ContainsKey("StartOffsetRandom"))
                {
                    startOffsetRand = Fun.GetVector2(param["StartOffsetRandom"]);
                    startOffsetRand.x = UnityEngine.Random.Range(-startOffsetRand.x, startOffsetRand.x);
                    startOffsetRand.y = UnityEngine.Random.Range(-startOffsetRand.y, startOffsetRand.y);
                }
                if (param.ContainsKey("TargetOffset"))
                {
                    targetOffset = Fun.GetVector2(param["TargetOffset"]);
                }
                if (param.ContainsKey("TargetOffsetRandom"))
                {
                    targetOffsetRand = Fun.GetVector2(param["TargetOffsetRandom"]);
                    targetOffsetRand.x = UnityEngine.Random.Range(-targetOffsetRand.x, targetOffsetRand.x);
                    targetOffsetRand.y = UnityEngine.Random.Range(-targetOffsetRand.y, targetOffsetRand.y);
                }
                if (param.Contains("Height"))
                {
                    height = Fun.GetFloat(param["Height"]);
                }
                if (param.Contains("Duration"))
                {
                    duration = Fun.GetFloat(param["Duration"]);
                }
                if (param.Contains("Speed"))
                {
                    float speed = Fun.GetFloat(param["Speed"]);
                    float distance = Vector2.Distance(startOffset + startOffsetRand, targetOffset + targetOffsetRand);
                    duration = distance / speed;
                }
            }
            Vector3 startPos = roleOwner.position + new Vector3(roleOwner.roleMovement.facingRight ? startOffset.x : -startOffset.x, startOffset.y, 0f);
            startPos.x += startOffsetRand.x;
            startPos.y += startOffsetRand.y;
            startPos.z = startPos.y;

            Vector3 endPos = startPos + new Vector3(roleOwner.roleMovement.facingRight ? targetOffset.x : -targetOffset.x, targetOffset.y, 0f);
            endPos.x += targetOffsetRand.x;
            endPos.y += targetOffsetRand.y;
            endPos.z = endPos.y;

            if (delay > 0f)
            {
                StartCoroutine(SpawnProjectileDelay(skillAdjust, projData, isActionProj, startPos, endPos, height, duration, size, delay, projParam));
            }
            else
            {
                SpawnProjectile(skillAdjust, projData, isActionProj, startPos, endPos, height, duration, size, projParam);
            }
        }
    }

    private IEnumerator SpawnProjectileDelay(float skillAdjust, StaticData_ProjectileItem projData, bool isActionProj,
        Vector3 startPos, Vector3 endPos, float height, float duration, float size, float delay, string param)
    {
        // Positions were fixed before waiting, so the projectile does not follow an owner that
        // moves during the delay. If the owner is destroyed meanwhile, nothing spawns.
        yield return new WaitForSeconds(delay);
        if (roleOwner != null)
        {
            SpawnProjectile(skillAdjust, projData, isActionProj, startPos, endPos, height, duration, size, param);
        }
    }

    private void SpawnProjectile(float skillAdjust, StaticData_ProjectileItem projData, bool isActionProj, 
        Vector3 startPos, Vector3 endPos, float height, float duration, float size, string param)
    {
        // Team, view id, attack and crit roll are read at spawn time. z is replaced with 0 in both
        // positions passed on.
        BaseProjectile proj = CombatFieldUtils.SpawnProjectile(projData, roleOwner.teamType, roleOwner.photonView.viewID, skillAdjust, roleOwner.atk, roleOwner.roleAttr.isCrit, isCritEffect,
            new Vector3(startPos.x, startPos.y, 0f), new Vector3(endPos.x, endPos.y, 0f), height, duration, size, param);
        if (Event_OnLaunchProjectile != null)
        {
            Event_OnLaunchProjectile.Invoke(proj, isActionProj);
        }
    }

    public TrapEmitter SpawnTrap(float skillAdjust, string resPath, EnumDefine.ENUM_TeamType team, Vector2 position)
    {
        // Trap damage is the skill factor times the owner's attack. Example: 1.5 × 200 gives 300.
        TrapEmitter trap = CombatFieldUtils.SpawnTrap(resPath, skillAdjust * roleOwner.atk, team, position);
        trap.ActiveTrap();
        CombatFieldInfo.instance.curZone.AddTrap(trap);
        return trap;
    }

    public void EnterBlockState()
    {
        // Uses the animation manager's block animations, including its block hit list.
        EnterBlockState(roleOwner.modelManager.aniManager.animBlockIdle, roleOwner.modelManager.aniManager.animBlockMove, roleOwner.modelManager.aniManager.animBlockFinish, roleOwner.modelManager.aniManager.animBlockHitList);
    }

    public void EnterBlockStateWithString(string param)
    {
        Debug.Log(param);
        string[] paramList = DataUtils.SplitStringToStringList(param);
        // Missing parts fall back to the block defaults. With three parts or fewer, the hit
        // animation list is null, not the manager's block hit list.
        string iAni = paramList.Length > 0 ? paramList[0] : roleOwner.modelManager.aniManager.animBlockIdle;
        string wAni = paramList.Length > 1 ? paramList[1] : roleOwner.modelManager.aniManager.animBlockMove;
        string eAni = paramList.Length > 2 ? paramList[2] : roleOwner.modelManager.aniManager.animBlockFinish;
        List<string> hitAniList = new List<string>();
        string[] hitAni = null;
        if (paramList.Length > 3)
        {
            for (int i = 3; i < paramList.Length; i++)
            {
                hitAniList.Add(paramList[i]);
            }
            hitAni = hitAniList.ToArray();
        }
        EnterBlockState(iAni, wAni, eAni, hitAni);
    }

    public void EnterBlockState(string iAni, string wAni, string eAni, string[] hitAni)
    {
        // Only a State_Action can enter block state this way. Its action name is stored, and the
        // block animations are set before ChangeState, so they are in place when the state is
        // entered.
        if (roleOwner.roleStateMachine.CurrentState is State_Action)
        {
            roleOwner.roleStateMachine.blockActionName = ((State_Action)roleOwner.roleStateMachine.CurrentState).actionName;
            roleOwner.roleStateMachine.blockState.blockIdleAnim = iAni;
            roleOwner.roleStateMachine.blockState.blockWalkAnim = wAni;
            roleOwner.roleStateMachine.blockState.blockEndAnim = eAni;
            roleOwner.roleStateMachine.blockState.blockHitAnimList = hitAni;
            roleOwner.roleStateMachine.ChangeState(roleOwner.roleStateMachine.blockState);
        }
    }

    public void EnterMoveStateWithString(string param)
    {
        string[] paramList = DataUtils.SplitStringToStringList(param);
        // The first part, the duration, is required. The animations fall back to the block
        // defaults, and hit animations start at the fifth part.
        float duration = Fun.GetFloat( paramList[0]);
        string iAni = paramList.Length > 1 ? paramList[1] : roleOwner.modelManager.aniManager.animBlockIdle;
        string wAni = paramList.Length > 2 ? paramList[2] : roleOwner.modelManager.aniManager.animBlockMove;
        string eAni = paramList.Length > 3 ? paramList[3] : roleOwner.modelManager.aniManager.animBlockFinish;
        List<string> hitAniList = new List<string>();
        string[] hitAni = null;
        if (paramList.Length > 4)
        {
            for (int i = 4; i < paramList.Length; i++)
            {
                hitAniList.Add(paramList[i]);
            }
            hitAni = hitAniList.ToArray();
        }
        EnterMoveState(duration, iAni, wAni, eAni, hitAni);
    }

    public void EnterMoveState(float duration, string iAni, string wAni, string eAni, string[] hitAni)
    {
        // The move-action fields are set before ChangeState, and only while the current state is a
        // State_Action.
        if (roleOwner.roleStateMachine.CurrentState is State_Action)
        {
            roleOwner.roleStateMachine.moveActionState.idleAnim = iAni;
            roleOwner.roleStateMachine.moveActionState.walkAnim = wAni;
            roleOwner.roleStateMachine.moveActionState.endAnim = eAni;
            roleOwner.roleStateMachine.moveActionState.hitAnimList = hitAni;
            roleOwner.roleStateMachine.moveActionState.duration = duration;
            roleOwner.roleStateMachine.ChangeState(roleOwner.roleStateMachine.moveActionState);
        }
    }

    public void Skill_EnterWaitBeHit(string value)
    {
        // Needs at least three parts. The fourth is optional and defaults to an empty string.
        string[] paramList = DataUtils.SplitStringToStringList(value);
        string ant1 = paramList[0];
        string ant2 = paramList[1];
        string ant3 = paramList[2];
        string ant4 = paramList.Length > 3 ? paramList[3] : string.Empty;
        roleOwner.roleStateMachine.EnterWaitBeHit(ant1, ant2, ant3, ant4);
    }

    public void Skill_CameraEffect_ShakeSmall(bool enableAtHit = true)
    {
        // Small preset: 0.025 on each axis for 0.07 s.
        Skill_CameraEffect_Shake(0.025f, 0.025f, 0.07f, enableAtHit);
    }

    public void Skill_CameraEffect_ShakeNormal(bool enableAtHit = true)
    {
        // Normal preset, also used for crit hits: 0.05 on each axis for 0.1 s.
        Skill_CameraEffect_Shake(0.05f, 0.05f, 0.1f, enableAtHit);
    }

    public void Skill_CameraEffect_ShakeHuge(bool enableAtHit = true)
    {
        // Huge preset: 0.075 on each axis for 0.13 s.
        Skill_CameraEffect_Shake(0.075f, 0.075f, 0.13f, enableAtHit);
    }

    public void Skill_CameraEffect_Shake(float x = 0.05f, float y = 0.05f, float duration = 0.1f, bool enableAtHit = true)
    {
        // This reduces to "enableAtHit is false or hitRoles is not empty". After a hit call,
        // hitRoles holds only newly struck targets, so a repeat hit shakes nothing.
        if (!enableAtHit || (enableAtHit && roleOwner.hitRoles.Count > 0))
        {
            CameraManager.instance.effectControl.StartCameraShake(x, y, duration);
        }
    }

    public void Skill_CameraEffect_SlowMotion(float scale, float duration, int priority = 1, bool enableAtHit = true)
    {
        // Same hit condition as the camera shake. The priority is passed unchanged to
        // TimeScaleUtils.
        if (!enableAtHit || (enableAtHit && roleOwner.hitRoles.Count > 0))
        {
            TimeScaleUtils.ScaleTime(scale, duration, priority);
        }
    }

    public void OnPick()
    {
        // Only player roles can pick up items. For other roles the event does nothing.
        if (roleOwner is CombatRole_Player)
        {
            ((CombatRole_Player)roleOwner).ActionEvent_PickInteractiveItem();
        }
    }
}
