/*
 * Gives a combat role a passive effect driven by static data. InitPassiveItem stores the owner and
 * data. OnPassiveStart then subscribes one handler for each trigger type listed in the data to the
 * matching role, player or game event. Every handler funnels into OnPassiveTriggered, which
 * subclasses override to apply the effect. OnPassiveRemove walks the same list to unsubscribe, so
 * it must see the same owner and data that OnPassiveStart used.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RolePassiveItem 
{
	/// <summary>
	/// Set only by InitPassiveItem; OnPassiveStart and OnPassiveRemove dereference it without a
	/// null check, so Init must run first.
	/// </summary>
	public CombatRole roleOwner;
	public StaticData_RolePassiveItem passiveData;

    /// <summary>
    /// Kept within passiveData.passiveMaxStack by AddStack; the base class never lowers it.
    /// </summary>
    public int currentStack;    // 当前叠加层数

    public virtual void InitPassiveItem(CombatRole role, StaticData_RolePassiveItem data) {
        roleOwner = role;
        passiveData = data;
    }

    // _______________________被动生效________________________
    public virtual void OnPassiveStart() {
        // On clients that do not own the role's view, no handlers are attached, so the passive
        // never triggers there.
        if(!roleOwner.photonView.isMine)
            return;
        // A trigger type listed twice subscribes its handler twice, so it fires twice per event;
        // the removal loop reads the same array and detaches both.
        for (int i = 0; i < passiveData.triggerType.Length; i++) {
            switch(passiveData.triggerType[i]) {
                case EnumDefine.ENUM_RolePassiveTriggerType.E_EnterNewArea:
                    GameStarter.instance.Event_OnPlayerEnterAreaFinished += OnPassiveTriggered_PlayerEnterAreaFinished;
                    break;
                // Jump is accepted as a trigger type but hooks no event, so it never fires the
                // passive.
                case EnumDefine.ENUM_RolePassiveTriggerType.E_OnJump:
                    break;
                case EnumDefine.ENUM_RolePassiveTriggerType.E_ActionAnimStart:
                    roleOwner.Event_OnActionAnimStart += OnPassiveTriggered_ActionAnimStart;
                    break;
                case EnumDefine.ENUM_RolePassiveTriggerType.E_OnTakeDamage:
                    roleOwner.Event_OnTakeDamage += OnPassiveTriggered_TakeDamage;
                    break;
                case EnumDefine.ENUM_RolePassiveTriggerType.E_OnHitRole:
                    roleOwner.Event_OnHitRoles += OnPassiveTriggered_HitRoles;
                    break;
                case EnumDefine.ENUM_RolePassiveTriggerType.E_OnLaunchProjectile:
                    roleOwner.modelManager.skillListener.Event_OnLaunchProjectile += RoleOwner_modelManager_skillListener_Event_OnLaunchProjectile;
                    break;
                case EnumDefine.ENUM_RolePassiveTriggerType.E_OnBeHit:
                    roleOwner.Event_OnBeHit += OnPassiveTriggered_BeHit;
                    break;
                case EnumDefine.ENUM_RolePassiveTriggerType.E_OnKillRole:
                    roleOwner.Event_OnKillRole += OnPassiveTriggered_KillRole;
                    break;
                case EnumDefine.ENUM_RolePassiveTriggerType.E_OnDie:
                    roleOwner.Event_OnDie += OnPassiveTriggered_Die;
                    break;
                case EnumDefine.ENUM_RolePassiveTriggerType.E_OnGetCoin:
                    // Gold and soul events exist only on player roles; for any other role these
                    // trigger types are silently ignored.
                    if(roleOwner is CombatRole_Player) {
                        ((CombatRole_Player)roleOwner).Event_CombatRolePlayer_OnAdjustGold += OnPassiveTriggered_GetCoin;
                    }
                    break;
                case EnumDefine.ENUM_RolePassiveTriggerType.E_OnGetSoul:
                    if(roleOwner is CombatRole_Player) {
                        ((CombatRole_Player)roleOwner).Event_CombatRolePlayer_OnAdjustSoul += OnPassiveTriggered_GetSoul;
                    }
                    break;
            }
        }
    }

	/// <summary>
	/// Empty here; subclasses put the effect here, and every trigger handler below ends up calling
	/// it.
	/// </summary>
	public virtual void OnPassiveTriggered() {

	}

    public virtual void OnPassiveRemove() {
        // Mirrors the ownership check in OnPassiveStart so only clients that subscribed will
        // unsubscribe. Removing a delegate that was never added is a no-op for C# events.
        if(!roleOwner.photonView.isMine)
            return;
        for (int i = 0; i < passiveData.triggerType.Length; i++) {
            switch(passiveData.triggerType[i]) {
                case EnumDefine.ENUM_RolePassiveTriggerType.E_EnterNewArea:
                    GameStarter.instance.Event_OnPlayerEnterAreaFinished -= OnPassiveTriggered_PlayerEnterAreaFinished;
                    break;
                case EnumDefine.ENUM_RolePassiveTriggerType.E_OnJump:
                    break;
                case EnumDefine.ENUM_RolePassiveTriggerType.E_ActionAnimStart:
                    roleOwner.Event_OnActionAnimStart -= OnPassiveTriggered_ActionAnimStart;
                    break;
                case EnumDefine.ENUM_RolePassiveTriggerType.E_OnTakeDamage:
                    roleOwner.Event_OnTakeDamage -= OnPassiveTriggered_TakeDamage;
                    break;
                case EnumDefine.ENUM_RolePassiveTriggerType.E_OnHitRole:
                    roleOwner.Event_OnHitRoles -= OnPassiveTriggered_HitRoles;
                    break;
                case EnumDefine.ENUM_RolePassiveTriggerType.E_OnLaunchProjectile:
                    roleOwner.modelManager.skillListener.Event_OnLaunchProjectile -= RoleOwner_modelManager_skillListener_Event_OnLaunchProjectile;
                    break;
                case EnumDefine.ENUM_RolePassiveTriggerType.E_OnBeHit:
                    roleOwner.Event_OnBeHit -= OnPassiveTriggered_BeHit;
                    break;
                case EnumDefine.ENUM_RolePassiveTriggerType.E_OnKillRole:
                    roleOwner.Event_OnKillRole -= OnPassiveTriggered_KillRole;
                    break;
                case EnumDefine.ENUM_RolePassiveTriggerType.E_OnDie:
                    roleOwner.Event_OnDie -= OnPassiveTriggered_Die;
                    break;
                case EnumDefine.ENUM_RolePassiveTriggerType.E_OnGetCoin:
                    if(roleOwner is CombatRole_Player) {
                        ((CombatRole_Player)roleOwner).Event_CombatRolePlayer_OnAdjustGold -= OnPassiveTriggered_GetCoin;
                    }
                    break;
                case EnumDefine.ENUM_RolePassiveTriggerType.E_OnGetSoul:
                    if(roleOwner is CombatRole_Player) {
                        ((CombatRole_Player)roleOwner).Event_CombatRolePlayer_OnAdjustSoul -= OnPassiveTriggered_GetSoul;
                    }
                    break;
            }
        }
    }

    public virtual void AddStack(int s) {
        int max = passiveData.passiveMaxStack;
        // Caps the increase at the room left. Example: max 5, current 3, s 4 gives 3+4=7>5, so
        // realAdd is 2 and the stack becomes 5. A negative s is applied as is, with no floor at
        // zero.
        int realAdd = currentStack + s <= max ? s : max - currentStack;
        currentStack = Mathf.Min(currentStack + realAdd, max);
    }

    // 判断能否减到 s 层，
    // 如果能减成功，则执行减叠加层数操作并返回 true
    // 如果不能，则不执行减层操作，返回 false，用于一些需要检查是否满叠的特殊情况
    public virtual bool RemoveStack(int s) {
        // The base version always refuses and leaves the stack unchanged.
        return false;
    }

    /// <summary>
    /// Per-frame hook taking elapsed time; empty in the base class.
    /// </summary>
    public virtual void Update (float dt) {

	}

    // ==================== Triggers ==============================
    protected virtual void OnPassiveTriggered_PlayerEnterAreaFinished() {
        OnPassiveTriggered();
    }

    protected virtual void OnPassiveTriggered_ActionAnimStart(string actionName) {
        // triggerParam is split into action names again on every animation start. The loop stops
        // after the first exact, case-sensitive match, so the passive fires at most once per
        // event.
        string[] conditions = DataUtils.SplitStringToStringList(passiveData.triggerParam);
        for(int i = 0; i < conditions.Length; i++) {
            if(conditions[i].Equals(actionName)) {
                OnPassiveTriggered();
                break;
            }
        }
    }

    protected virtual void OnPassiveTriggered_TakeDamage(float value, DMGResult.Enum_DMG_HitType hitType, DMGResult.ENUM_DMG_Type dmgType) {
        // Heals arrive through the same damage event and are excluded, so only actual damage
        // triggers the passive.
        if(dmgType != DMGResult.ENUM_DMG_Type.E_Heal) {
            OnPassiveTriggered();
        }
    }

    protected virtual void OnPassiveTriggered_HitRoles(List<CombatRole> hitRoles, float skillAdjust) {
        // Fires once per hit event however many roles were hit; the list and skillAdjust are
        // ignored here.
        OnPassiveTriggered();
    }

    protected virtual void RoleOwner_modelManager_skillListener_Event_OnLaunchProjectile(BaseProjectile proj, bool isActionProj) {
        // The projectile and its flag are ignored, so every launched projectile counts.
        OnPassiveTriggered();
    }

    protected virtual void OnPassiveTriggered_BeHit(CombatRole role) {
        OnPassiveTriggered();
    }

    protected virtual void OnPassiveTriggered_KillRole(CombatRole role) {
        OnPassiveTriggered();
    }

    protected virtual void OnPassiveTriggered_Die(CombatRole role, Vector2 hitDir) {
        // A subscription from OnPassiveStart stays attached after death until OnPassiveRemove
        // runs.
        OnPassiveTriggered();
    }

    protected virtual void OnPassiveTriggered_GetCoin(CombatRole_Player role, int value) {
        // Fires on every gold adjustment reported by the event, whatever the value passed with it.
        OnPassiveTriggered();
    }

    protected virtual void OnPassiveTriggered_GetSoul(CombatRole_Player role, int value) {
        OnPassiveTriggered();
    }
}
