/*
 * Runs one networked combat character. InitRole builds its status flags, model, state machine, AI,
 * movement, buffs, passives, attributes, damage events, equipment and pre-rolled loot from static
 * data rows; the PunRPC Init methods call it on each client and then overwrite current HP, MP and
 * rage so every client matches. Update advances the subsystems only where the PhotonView is owned,
 * and other clients follow through SerializeState. Each hit entry point, local or RPC, runs
 * counter, aggro, lifesteal and kill checks around TakeDamage, where negative values hurt and
 * positive values heal. Death goes OnRoleDie, then OnRoleDieFinished on the master, then
 * DieFinishedNetwork, which removes the role from the field and recycles its model.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CombatRole : Photon.MonoBehaviour
{
	//public delegates
	public delegate void Delegate_CombatRole_OnActionAnimStart(string animName);
	public delegate void Delegate_CombatRole_OnHitRoles(List<CombatRole> hitRoles, float skillAdjust);
	public delegate void Delegate_CombatRole_OnBeHit(CombatRole role);
	public delegate void Delegate_CombatRole_OnTakeDamage(float value, DMGResult.Enum_DMG_HitType hitType, DMGResult.ENUM_DMG_Type dmgType);
	public delegate void Delegate_CombatRole_OnKillRole(CombatRole role);
	public delegate void Delegate_CombatRole_OnDie(CombatRole role, Vector2 hitDir);

	//getter property
	public float moveSpeed { get { return baseSpeed * roleAttr.moveSpeed.current * 0.01f; } }
	/// <summary>
	/// Returns null when there is no AI manager or its AI is switched off, even if a target is
	/// still stored.
	/// </summary>
	public CombatRole aiTargetRole { get { if(aiManager != null && aiManager.isAIWorking) return aiManager.targetRole; return null;} }
	public Vector2 positionV2 { get { return new Vector2(x, y); } }
	public Vector3 position { get { return this.transform.position; } set { SetPosition(value); } }
	protected virtual void SetPosition(Vector3 value){
		this.transform.position = value;
	}
	/// <summary>
	/// The x and y setters go through position, so a subclass override of SetPosition also applies
	/// to them.
	/// </summary>
	public float x { get { return this.transform.position.x; } set { position = new Vector3(value, y, position.z); } }
	public float y { get { return this.transform.position.y; } 
		set { position = new Vector3(x, value, position.z); 
			// The model is told the new y so it can react to height changes.
			modelManager.OnYChanged(value); }}
	/// <summary>
	/// Needs equipManager, which InitRole creates. For example, atkBase 40, weapon baseATK 10 and
	/// atkPer 0.2 give (40 + 10) * 1.2 = 60.
	/// </summary>
	public virtual float atk{ get{ float atkVal = (roleAttr.atkBase.current + equipManager.baseATK) * (1.0f + roleAttr.atkPer.current); return atkVal; } }
	/// <summary>
	/// Death is read only from current HP, so healing above zero makes the role count as alive
	/// again.
	/// </summary>
	public bool isDie { get { return roleAttr.curHP <= 0; } }

	//delegates
	public Delegate_CombatRole_OnActionAnimStart Event_OnActionAnimStart;
	public Delegate_CombatRole_OnHitRoles Event_OnHitRoles;
	public Delegate_CombatRole_OnBeHit Event_OnBeHit;
	public Delegate_CombatRole_OnTakeDamage Event_OnTakeDamage;
	public Delegate_CombatRole_OnKillRole Event_OnKillRole;
	public Delegate_CombatRole_OnDie Event_OnDie;

	/// <summary>
	/// Stays false until InitRole has finished, and Update does nothing while it is false.
	/// </summary>
	public bool isActive=false;

	/// <summary>
	/// Only InitRoleNetwork sets this; pets keep 0.
	/// </summary>
	public int actorId=0;

	public int roleId=0;
	public int aiId=0;
	public int attrId=0;
	public int missionId=0;
	public string roleName=string.Empty;
	/// <summary>
	/// Overwritten by roleData.speed in InitRole.
	/// </summary>
	public float baseSpeed=2;
	public float speedFactor=1;

	/// <summary>
	/// Enemy roles get their AI switched on in InitRole.
	/// </summary>
	public EnumDefine.ENUM_TeamType teamType = EnumDefine.ENUM_TeamType.E_None;

	public Attribution roleAttr;
	public StateMachine roleStateMachine;
	public RoleStatus roleStatus;
	public RoleMovement roleMovement;
	public CombatRole_ModelManager modelManager;
	public RoleAIManager aiManager;
	public BuffManager buffManager;
	public RolePassiveManager passiveManager;
	
	public List<CombatRole> hitRoles=new List<CombatRole>();
	public List<CombatRole> hasHitRoles=new List<CombatRole>();

	public RoleEquipmentManager equipManager;
	
	/// <summary>
	/// Built in InitRole from the role's damageEventStr and notified of each damage taken while
	/// alive.
	/// </summary>
	public List<CombatRole_DamageEvent> damageEventList;

	public Vector2 curMoveDir;
	
	/// <summary>
	/// Each entry is (item id, count), rolled when the role is created and spawned by the master
	/// client when the death finishes.
	/// </summary>
	public List<Vector2> lootList = new List<Vector2>();
	
	//other properties
	public bool isDieAnim=false;
	public bool isDieDisappear=true;

	public string dieBrokenObj=string.Empty;
	
	public List<CombatRole> petList = new List<CombatRole>();

	public bool isBoss=false;
	/// <summary>
	/// While set, hits that strike the front of the role are reduced or blocked in TakeDamage.
	/// </summary>
	public bool isBlockState=false;

	/// <summary>
	/// Copied from role data; only when it is set does a killing hit credit the attacker through
	/// OnKillRole.
	/// </summary>
	bool isTriggerBeKill=false;
	public bool isEnterAlarmState=false;

	/// <summary>
	/// Last animation name applied from the network stream, so an unchanged name does not restart
	/// the animation.
	/// </summary>
	string lastAnim=string.Empty;

	/// <summary>
	/// True only while blocking and when the hit travels against the facing, that is, into the
	/// front. A role facing left hit with hitDir.x = 1 blocks it; the same hit on a right-facing
	/// role does not.
	/// </summary>
	bool isBlockHit(Vector2 hitDir){
		if(isBlockState){
			if( (hitDir.x > 0 && !roleMovement.facingRight)
			   || (hitDir.x < 0 && roleMovement.facingRight ) )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Per-frame cache of the counter check, keyed by Time.frameCount.
	/// </summary>
	bool lastBeHitCount=false;
	int lastBeHitCountFrame=-1;

	/// <summary>
	/// Only reads the cache; it returns false unless the directional overload already ran in this
	/// same frame.
	/// </summary>
	public bool isBeHitCount(){
		bool ret=false;
		if(Time.frameCount == lastBeHitCountFrame){
			ret = lastBeHitCount;
		}
		return ret;
	}

	/// <summary>
	/// The first call in a frame checks the waiting-for-hit state and caches the result. Later
	/// calls in that frame reuse it, even after OnTriggerHit has run.
	/// </summary>
	public bool isBeHitCount(Vector2 hitDir){
		bool ret=false;
		if(Time.frameCount == lastBeHitCountFrame){
			ret = lastBeHitCount;
		}
		else{
			lastBeHitCount = roleStateMachine.IsInState(roleStateMachine.waitBeHitSate) && roleStateMachine.waitBeHitSate.canCount;
			lastBeHitCountFrame = Time.frameCount;
			ret = lastBeHitCount;
		}

		// A hit moving the same way the role faces comes from behind and is not countered.
		if(ret){
			if( (roleMovement.facingRight && hitDir.x > 0) || (!roleMovement.facingRight && hitDir.x < 0) ){
				ret = false;
			}
		}

		return ret;
	}
	
	void Awake(){

	}

	/// <summary>
	/// Runs InitRole on every client, then replaces the freshly initialised HP, HP count, MP and
	/// rage with the sender's current values, and registers the role with the combat field.
	/// </summary>
	[PunRPC]
	public virtual void InitRoleNetwork(string roleName, int aId, int rId, int aiId, int attrId, int team, int mId, 
	                                    float curHP, int curHPCount, int curMP, int curRage){
		actorId = aId;
		InitRole(rId, aiId, attrId, (EnumDefine.ENUM_TeamType)team, mId);
		
		roleAttr.SetCurHP(curHP);
		roleAttr.SetCurHPCount(curHPCount);
		roleAttr.SetCurMP(curMP);
		roleAttr.SetCurRage(curRage);
		
		teamType = (EnumDefine.ENUM_TeamType)team;
		AddRoleIntoZoneList();
	}
	
	/// <summary>
	/// Same as InitRoleNetwork for pets, except that rage is forced to 0 and actorId is not set.
	/// </summary>
	[PunRPC]
	public virtual void InitPetNetwork(int rId, int aiId, int attrId, int team, int mId, 
	                            float curHP, int curHPCount, int curMP){
		InitRole(rId, aiId, attrId, (EnumDefine.ENUM_TeamType)team, mId);
		roleAttr.SetCurHP(curHP);
		roleAttr.SetCurHPCount(curHPCount);
		roleAttr.SetCurMP(curMP);
		roleAttr.SetCurRage(0);

		teamType = (EnumDefine.ENUM_TeamType)team;
		AddRoleIntoZoneList();
	}
	
	/// <summary>
	/// Chosen in InitRole; it is needed later to release the pool count that was taken for this
	/// model.
	/// </summary>
	string usingModelPath;
	bool needRemoveTempStatic = false;

	/// <summary>
	/// Must run after InitRole, which picks usingModelPath and resets the flag; the flag makes
	/// OnRoleDieFinished or DisposeRole release the temporary count again.
	/// </summary>
	[PunRPC] public virtual void InitFollowRoleNetwork(){
		if(!string.IsNullOrEmpty(usingModelPath)){
			ObjectPool.instance.AddTempStaticRemain(usingModelPath, 1);
			needRemoveTempStatic = true;
		}
	}

	[PunRPC]
	public void AddRoleIntoZoneList(){
		CombatFieldInfo.instance.AddRole(this);
	}
	
	/// <summary>
	/// Looks up the role, AI and attribute rows by id and uses them without null checks, so all
	/// three ids must exist in static data.
	/// </summary>
	public virtual void InitRole(int rId, int aiId, int attrId, EnumDefine.ENUM_TeamType team, int mId){
		roleId = rId;
		this.aiId = aiId;
		this.attrId = attrId;
		
		StaticData_RoleItem roleData = StaticDataManager.roleLib.GetRoleItemById(roleId);
		StaticData_RoleAIItem roleaiData = StaticDataManager.roleAILib.GetRoleAIItemById(aiId);
		StaticData_RoleAttrItem roleAttrData = StaticDataManager.roleAttrLib.GetAttrItemById(attrId);

		isBoss = roleData.isBoss;
		isTriggerBeKill = roleData.isTriggerBeKill;
		isEnterAlarmState = roleaiData.isPlayAlarmAni;
		
		roleStatus = new RoleStatus();
		roleStatus.InitRoleStatus(roleData.canMove, roleData.canTurnFace, roleData.canAttack, true, roleData.canBeHit, roleData.canBeHitBreak, roleData.canBeHitBack, roleData.canBeHitFly, roleData.canTakeDamage,
		                          roleData.canBeFire, roleData.canBePoison, roleData.canBeFrozen, roleData.canBeShock);
		
		needRemoveTempStatic = false;
		// The int Random.Range excludes the upper bound, so each listed model path is equally
		// likely.
		usingModelPath = roleData.modelResPath[Random.Range(0, roleData.modelResPath.Length)];
		// The pool count is raised before the model is fetched from the pool.
		ObjectPool.instance.AddRemain(usingModelPath, 1);
		Transform model = ObjectPool.instance.GetObjectByResPath(usingModelPath, true);
		modelManager = model.GetComponent<CombatRole_ModelManager>();
		// The model is parented and moved onto the role before its size, effect size, height and
		// blocker flag are applied.
		modelManager.transform.SetParent(this.transform);
		modelManager.transform.position = this.transform.position;
		modelManager.SetOwner(this);
		modelManager.OnChangSize(roleData.modelSize);
		modelManager.effectSize = roleData.effectSize;
		modelManager.OnYChanged(y);
		modelManager.isBlocker = roleData.isBlocker;

		
		roleStateMachine = new StateMachine(this);
		aiManager = new RoleAIManager();
		aiManager.InitAiManager(this, roleaiData);
		
		roleMovement = new RoleMovement();
		roleMovement.InitRoleMovement(this);
		
		buffManager = new BuffManager();
		buffManager.InitBuffManager(this);
		
		passiveManager = new RolePassiveManager();
		passiveManager.InitPassiveManager(this);
		
		roleAttr = new Attribution();
		// Attack-speed changes are forwarded to the animation time scale through
		// OnRoleATKSpeedChanged.
		roleAttr.Event_OnATKSpeedChanged += OnRoleATKSpeedChanged;

		// Non-player roles scale with the field level. At curLevel 3 and a config step of 0.1 the
		// ratio is 1 + 3 * 0.1 = 1.3; players always stay at 1.0.
		float adjustHPRatio = 1.0f + (this is CombatRole_Player ? 0 : RuntimeDataManager.combatFieldData.curLevel * Config.ROLE_ATTR_ADJUST_HP);
		float adjustAtkRatio = 1.0f + (this is CombatRole_Player ? 0 : RuntimeDataManager.combatFieldData.curLevel * Config.ROLE_ATTR_ADJUST_ATK);
		float adjustDefRatio = 1.0f + (this is CombatRole_Player ? 0 : RuntimeDataManager.combatFieldData.curLevel * Config.ROLE_ATTR_ADJUST_DEF);
		// Speeds are percentages, so 100 means unchanged, matching the 0.01 factor in moveSpeed
		// and in the ATK-speed handler.
		float adjustMSpeedRatio = 100f;
		float adjustASpeedRatio = 100f;

		// On one platform id, for non-players in scene prefix 1 at difficulty 0, levels 2 to 4 are
		// eased. For example, at level 3 the HP ratio is halved and the ATK ratio is multiplied by
		// 0.75; bosses also get ATK times 0.4.
		if(HotUpdate.instance.platformIdx == Config.PLATFORM_MIGU && !(this is CombatRole_Player))
		{
			if(RuntimeDataManager.combatFieldData.curScenePrefixIdx == 1 && (int)RuntimeDataManager.worldData.curDifficuty == 0){
				if(RuntimeDataManager.combatFieldData.curLevel == 2){
					adjustHPRatio *= 0.5f;
					adjustAtkRatio *= 0.5f;
				}
				
				if(RuntimeDataManager.combatFieldData.curLevel == 3){
					adjustHPRatio *= 0.5f;
					adjustAtkRatio *= 0.75f;
				}
				
				if(RuntimeDataManager.combatFieldData.curLevel == 4){
					adjustHPRatio *= 0.75f;
				}
				
				if(isBoss){
					adjustAtkRatio *= 0.4f;
				}
			}
		}

		// Global config multipliers apply to non-players after the level scaling. The one speed
		// multiplier scales both move speed and attack speed.
		if(!(this is CombatRole_Player)){
			adjustHPRatio *= Config.ATTRADJUST_HP;
			adjustAtkRatio *= Config.ATTRADJUST_ATK;
			adjustMSpeedRatio *= Config.ATTRADJUST_SPD;
			adjustASpeedRatio *= Config.ATTRADJUST_SPD;
		}
		
		roleAttr.InitAttribution(adjustMSpeedRatio, adjustASpeedRatio, roleAttrData.maxHP * adjustHPRatio, roleAttrData.hpCount, roleAttrData.hpRegen, 
		                         roleAttrData.atk * adjustAtkRatio, roleAttrData.def * adjustDefRatio, roleAttrData.crit, roleAttrData.critBonus, 1.0f);
		
		// Entries take the form "Type:percent". Enum.Parse throws on an unknown type name, and an
		// entry without a colon fails when the percent is read.
		damageEventList = new List<CombatRole_DamageEvent>();
		if(!string.IsNullOrEmpty(roleData.damageEventStr)){
			string[] damageEvents = DataUtils.SplitStringToStringList(roleData.damageEventStr);
			for(int i=0; i<damageEvents.Length; ++i){
				CombatRole_DamageEvent damageEvent = new CombatRole_DamageEvent();
				string[] eventval = damageEvents[i].Split(':');
				damageEvent.eventType = (CombatRole_DamageEvent.ENUM_DamgeEventType)System.Enum.Parse(typeof(CombatRole_DamageEvent.ENUM_DamgeEventType), eventval[0]);
				damageEvent.triggerHPPercent = Fun.GetFloat(eventval[1]);
				damageEvent.SetOwner(this);
				damageEventList.Add(damageEvent);
			}
		}

		// Created after roleAttr so that it can be initialised against a role that already has
		// attributes.
		equipManager = new RoleEquipmentManager();
		equipManager.InitEquipManager(this);
		roleName = roleData.roleName;
		missionId = mId;
		
		baseSpeed = roleData.speed;
		
		teamType = team;
		
		// Only enemies start with their AI working; other teams leave it off here.
		if(teamType == EnumDefine.ENUM_TeamType.E_Enemy){
			aiManager.isAIWorking = true;
		}

		isDieAnim = roleData.isDieAnim;
		isDieDisappear = roleData.isDieDisappear;

		// Item loot is rolled at spawn time, so what drops is fixed before the role dies.
		StaticData_LootWeightItem lootData = StaticDataManager.lootWeightLib.GetLootWeightItemById(roleData.lootId);
		if(lootData != null){
			int lootCount = lootData.GetLootValue();
			if(lootCount > 0){
				List<Vector2> lootedList = StaticDataManager.lootItemLib.GetRandomItems(lootData.staticStr, lootData.randStr,	lootCount, lootData.adjustLootLevel);
				for(int i=0; i<lootedList.Count; ++i){
					lootList.Add(lootedList[i]);
				}
			}
		}

		// Spends a gold budget on weighted random resource items until it runs out. With budget 10
		// and weights (A:3, B:1), each pick takes A three times in four and subtracts that item's
		// goldPrice, repeating until the budget is 0 or less.
		if(roleData.resourceValue > 0){
			int resourceDropValue = roleData.resourceValue;
			int resourceMaxWeight = 0;
			List<Vec2> resourceWeightList = new List<Vec2>();
			for(int i=0; i<roleData.resourceLootList.Length; i++){
				// Entries with zero weight are left out, so they can never be picked and do not
				// add to the total.
				if(roleData.resourceLootList[i].y > 0){
					resourceMaxWeight += roleData.resourceLootList[i].y;
					resourceWeightList.Add(roleData.resourceLootList[i]);
				}
			}

			Dictionary<int, int> lootAmountDic = new Dictionary<int, int>();

			while(resourceDropValue > 0 && resourceWeightList.Count > 0){
				// randIdx is in [0, total). Walking the list and subtracting each weight picks an
				// entry: with weights 3 and 1, randIdx 2 gives the first entry, and randIdx 3
				// becomes 0 and gives the second.
				int randIdx = Random.Range(0, resourceMaxWeight);
				for(int i=0; i<resourceWeightList.Count; ++i){
					int weightVal = resourceWeightList[i].y;
					if(randIdx < weightVal){
						int itemId = resourceWeightList[i].x;
						if(lootAmountDic.ContainsKey(itemId)){
							lootAmountDic[itemId] = lootAmountDic[itemId] + 1;
						}else{
							lootAmountDic.Add(itemId, 1);
						}
						StaticData_LootItem resourceItem = StaticDataManager.lootItemLib.GetLootItemById(itemId);
						resourceDropValue -= resourceItem.goldPrice;
						// A price of zero or less would never shrink the budget, so the budget is
						// cleared to end the loop.
						if(resourceItem.goldPrice <= 0){
							resourceDropValue = 0;
						}
						break;
					}else{
						randIdx -= weightVal;
					}
				}
			}

			// Repeated picks are merged into one (id, count) entry per item.
			foreach(KeyValuePair<int, int> lootItem in lootAmountDic)
			{
				lootList.Add(new Vector2(lootItem.Key, lootItem.Value));
			}
		}
		
		// The die debris spec is read in OnRoleDie as "path, min, max".
		dieBrokenObj = roleData.moveBrokenObj;

		// Set last so that Update never runs on a half-built role.
		isActive = true;
	}
	
	/// <summary>
	/// An unknown skill id is ignored.
	/// </summary>
	public void AddNewSkill(int skillId, float lastSkillTime){
		StaticData_SkillItem skillData = StaticDataManager.skillLib.GetSkillById(skillId);
		if(skillData != null){
			AddNewSkill(skillData, lastSkillTime);
		}
	}
	
	/// <summary>
	/// Registers the skill both with the AI, so it can choose it, and with the state machine as an
	/// action; lastSkillTime is passed through to the action.
	/// </summary>
	protected virtual void AddNewSkill(StaticData_SkillItem skillData, float lastSkillTime){
		aiManager.AddNewSkillAIItem(skillData);
		roleStateMachine.AddAction(skillData.actionName, skillData.skillAnimList, lastSkillTime,
		                           skillData.isIgnoreCanBreak, skillData.skillMP, skillData.skillRage, 
		                           skillData.skillCooldown, true, skillData.isCleanSkillEffect, skillData.param1);
	}

	/// <summary>
	/// Only the owning client simulates state, movement, buffs, passives and AI; other clients
	/// receive position, facing and animation through SerializeState.
	/// </summary>
	protected virtual void Update(){
		if(!isActive){
			return;
		}

		if(photonView!=null && photonView.isMine)
		{
			roleStateMachine.Execute();
			roleMovement.Update(TimeManager.deltaTime);
			buffManager.Update(TimeManager.deltaTime);
			passiveManager.Update(TimeManager.deltaTime);
			
			if(aiManager != null){
				aiManager.Update(TimeManager.deltaTime);
			}
		}
	}

	public void OnUpdateMoveDir(Vector2 moveDir){
		curMoveDir = moveDir;
	}

	/// <summary>
	/// Jump and evade react only to key down; any other action name goes to the state machine with
	/// both press and release, and only while attacking is allowed.
	/// </summary>
	public virtual void OnGetActionOrder(string aName, bool isKeyDown){
		if(aName == "ACTION_JUMP"){
			if(isKeyDown){
				roleStateMachine.ChangeState(roleStateMachine.jumpState);
			}
		}else if(aName == "ACTION_EVADE"){
			if(isKeyDown){
				roleStateMachine.ChangeState(roleStateMachine.evadeState);
			}
		}else{
			if(roleStatus.canAttack.curStatus){
				roleStateMachine.ExecuteActionState(aName, isKeyDown);
			}
		}
	}

	public virtual void OnActionAnimationStart(string actionName){
		if(Event_OnActionAnimStart != null){
			Event_OnActionAnimStart(actionName);
		}
	}

	/// <summary>
	/// The hit event is skipped when the list is empty.
	/// </summary>
	public virtual void OnHitRoles(List<CombatRole> hRoles, float skillAdjust){
		if(Event_OnHitRoles != null && hRoles.Count > 0){
			Event_OnHitRoles(hRoles, skillAdjust);
		}
	}
	
	/// <summary>
	/// When the main player is the one killed, the killer's roleId is recorded in the field data.
	/// </summary>
	public virtual void OnKillRole(CombatRole role){
		if(Event_OnKillRole != null){
			Event_OnKillRole(role);
		}
		if(role == CombatFieldInfo.instance.mainPlayer){
			RuntimeDataManager.combatFieldData.OnPlayerBeKilledByRole(roleId);
		}
	}

	/// <summary>
	/// A negative value is damage and a positive value is healing. isTriggerBehit gates
	/// Event_OnTakeDamage, and the show flags gate the floating text and the heal effect.
	/// </summary>
	public virtual void TakeDamage(float value, DMGResult.Enum_DMG_HitType hitType, DMGResult.ENUM_DMG_Type dmgType, Vector2 hitDir, bool isTriggerBehit=true, bool showDamageTxt = true, bool showHealEffect=true){
		// An invulnerable role has damage zeroed, while healing still passes.
		if(!roleStatus.canTakeDamage.curStatus && value < 0){
			value = 0;
		}

		// A blocked front hit takes 20%, so -50 becomes -10. With a shield weapon the hit type
		// becomes Block instead, so HP is not changed at all and only the block text shows.
		if(isBlockHit(hitDir)){
			if(equipManager.weaponData.equipType == EnumDefine.ENUM_EquipType.E_Weapon_Shield){
				hitType = DMGResult.Enum_DMG_HitType.E_Block;
			}

			value *= 0.2f;
		}
		
		// HP before this call, used below to detect the alive-to-dead transition.
		bool isDiePrecondition = isDie;
		if(hitType == DMGResult.Enum_DMG_HitType.E_Block){
			if(showDamageTxt){
				UIManager.instance.combatfieldPanel.SpawnDamageTxtAtPos(StaticDataManager.languageLib.GetLanaguage("DamageTxt_Block"), 
				                                                         true, dmgType, modelManager.topPoint.position);
			}
		}else if(hitType == DMGResult.Enum_DMG_HitType.E_Miss){
			if(showDamageTxt){
				UIManager.instance.combatfieldPanel.SpawnDamageTxtAtPos(StaticDataManager.languageLib.GetLanaguage("DamageTxt_Miss"), 
				                                                         true, dmgType, modelManager.topPoint.position);
			}
		}else{
			// Miss and Block skip this step. The text shows the rounded absolute value, so -12.6
			// displays as "13".
			roleAttr.AdjustHP(value, true);

			string valueStr = Mathf.Abs(Mathf.RoundToInt(value)).ToString();
			
			if(showDamageTxt){
				UIManager.instance.combatfieldPanel.SpawnDamageTxtAtPos(valueStr, (hitType == DMGResult.Enum_DMG_HitType.E_Crit), dmgType, modelManager.topPoint.position);
			}
		}
		
		// The heal effect is broadcast to every client.
		if(dmgType == DMGResult.ENUM_DMG_Type.E_Heal && showHealEffect){
			photonView.RPC("AddModelBuffTickEffect", PhotonTargets.All, new object[]{"Effects/Buff/Effect_Heal01"});
		}

		// Listeners hear about damage only while the role is still alive after it.
		if(!isDie && isTriggerBehit){
			if(Event_OnTakeDamage != null){
				Event_OnTakeDamage(value, hitType, dmgType);
			}
		}
		
		// On the alive-to-dead transition one HP count is used up. If the role is still dead,
		// OnRoleDie is broadcast. Otherwise the role goes on with its next count: loot is rolled
		// and dropped now, bosses add extra loot, the role is knocked flying, and a buff is added
		// when exactly one count remains.
		if(!isDiePrecondition && isDie){
			roleAttr.AdjustHPCount(-1);
			if(isDie){
			photonView.RPC("OnRoleDie", PhotonTargets.All, new object[]{hitDir});
			}else{
				StaticData_RoleItem roleData = StaticDataManager.roleLib.GetRoleItemById(roleId);
				StaticData_LootWeightItem lootData = StaticDataManager.lootWeightLib.GetLootWeightItemById(roleData.lootId);
				if(lootData != null){
					int lootCount = lootData.GetLootValue();
					if(lootCount > 0){
						List<Vector2> lootedList = StaticDataManager.lootItemLib.GetRandomItems(lootData.staticStr, lootData.randStr,	lootCount, lootData.adjustLootLevel);
						for(int i=0; i<lootedList.Count; ++i){
							int itemId = Fun.GetInt(lootedList[i].x);
							int itemCount = Fun.GetInt(lootedList[i].y);
							CombatFieldInfo.instance.AddLoot(itemId, itemCount, position);
						}
					}
				}
				
				if(isBoss){
					CombatFieldInfo.instance.AddLoot(1012001, UnityEngine.Random.Range(8, 12), position);
				}
				
				// The knock-flying direction is scaled to length 5, and a zero vector stays zero.
				hitDir = hitDir.normalized * 5f;
				roleStateMachine.EnterHitFly(10.0f, hitDir, null);

				if(roleAttr.curHPCount == 1){
					CombatFieldUtils.AddBuff(this, this, 2091001, 1);
				}
			}
		}
		
		// Damage events react only to real damage on a role that is still alive.
		if(!isDie && value < 0){
			for(int i=0; i<damageEventList.Count; ++i){
				damageEventList[i].OnTakeDamage(value, hitDir);
			}
		}
		
		// Damage and zero-value results flash the model, green for poison and dark red otherwise.
		// The shake happens only when the hit has a horizontal part, and its side follows the sign
		// of hitDir.x.
		if(value <= 0 && modelManager != null){
			Color highLightColor = new Color(0.4f, 0, 0, 1);
			switch(dmgType){
			case DMGResult.ENUM_DMG_Type.E_Poison:
				highLightColor = new Color(0, 0.3f, 0, 1);
				break;
			}
			modelManager.OnDoHightLight(highLightColor);

			if(hitDir.x != 0){
				modelManager.OnDoShake(hitDir.x > 0 ? true : false);
			}
		}
	}

	/// <summary>
	/// RPC wrapper that always triggers the be-hit event and shows the text.
	/// </summary>
	[PunRPC]
	public virtual void TakeDamageNetwork(float dmg, DMGResult.Enum_DMG_HitType hitType, DMGResult.ENUM_DMG_Type dmgType, Vector2 hitDir, 
	                               bool showHealEffect){
		TakeDamage(dmg, hitType, dmgType, hitDir, true, true, showHealEffect);
	}

	/// <summary>
	/// dmg arrives positive and is negated for TakeDamage. The steps run in order: counter check,
	/// be-hit event, aggro, lifesteal for the attacker, damage, then kill credit.
	/// </summary>
	[PunRPC]
	public virtual void TakeDamageOnlyNetwork(int srcRoleId, float dmg, DMGResult.Enum_DMG_HitType hitType, DMGResult.ENUM_DMG_Type dmgType, Vector2 hitDir){

		// A countered hit is swallowed whole: no damage, no events.
		if(isBeHitCount(hitDir)){
			roleStateMachine.waitBeHitSate.OnTriggerHit();
			return;
		}

		// The source is resolved from its view id. When it cannot be found, aggro, lifesteal and
		// kill credit are all skipped.
		PhotonView srcPView = PhotonView.Find(srcRoleId);
		CombatRole srcRole = srcPView == null ? null : srcPView.GetComponent<CombatRole>();
		
		if(Event_OnBeHit != null){
			Event_OnBeHit(srcRole);
		}
		
		// An idle AI targets the attacker, or the attacker's owner when the attacker is a pet.
		if(aiManager.isAIWorking && aiManager.targetRole == null && srcRole != null){
			if(srcRole.aiManager is RoleAIManager_Pet){
				aiManager.SetTarget(((RoleAIManager_Pet)srcRole.aiManager).followOwner);
			}else{
				aiManager.SetTarget(srcRole);
			}
		}
		
		// Lifesteal heals the attacker by blood percent of the damage, rounded up: dmg 37 with
		// blood 10 heals ceil(3.7) = 4.
		if(dmg > 0 && srcRole != null && srcRole.roleAttr.blood.current > 0){
			float healHP = dmg * srcRole.roleAttr.blood.current / 100.0f;
			healHP = Mathf.Ceil(healHP);
			srcRole.TakeDamage(healHP, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Heal, Vector2.zero, true, true, true);
		}
		
		// Captured before damage, so only the hit that actually kills grants kill credit.
		bool ignoreIsDie = isDie;
		
		TakeDamage(-dmg, hitType, dmgType, hitDir, true, true, true);

		if(!ignoreIsDie && isDie && isTriggerBeKill && srcRole != null){
			srcRole.OnKillRole(role: this);
		}
	}
	
	/// <summary>
	/// Unlike the network version, srcRole is used without a null check, and dmgResult is recycled
	/// at the end, so callers must not use it afterwards.
	/// </summary>
	public virtual void TakeDamageOnly(CombatRole srcRole, DMGResult dmgResult, Vector2 hitDir){
		if(isBeHitCount(hitDir)){
			roleStateMachine.waitBeHitSate.OnTriggerHit();
			return;
		}

		if(Event_OnBeHit != null){
			Event_OnBeHit(srcRole);
		}
		
		if(aiManager.isAIWorking && aiManager.targetRole == null){
			if(srcRole.aiManager is RoleAIManager_Pet){
				aiManager.SetTarget(((RoleAIManager_Pet)srcRole.aiManager).followOwner);
			}else{
				aiManager.SetTarget(srcRole);
			}					
		}
		
		bool ignoreIsDie = isDie;
		
		TakeDamage(-dmgResult.damageValue, dmgResult.hitType, dmgResult.damageType, hitDir, true, true, true);

		if(!ignoreIsDie && isDie && isTriggerBeKill){
			srcRole.OnKillRole(role: this);
		}	
		
		DamageCalculator.RecycleDamageResult(dmgResult);
	}

	/// <summary>
	/// Damage is applied through TakeDamageOnlyNetwork, but only the owning client enters the hit
	/// state, and only for a non-miss, unblocked hit that found the shield already empty.
	/// </summary>
	[PunRPC]
	public virtual void TakeDamageHitNetwork(int srcRoleId, float dmg, DMGResult.Enum_DMG_HitType hitType, DMGResult.ENUM_DMG_Type dmgType, Vector2 hitDir){
		if(isBeHitCount(hitDir)){
			roleStateMachine.waitBeHitSate.OnTriggerHit();
			return;
		}

		// Read before the damage call, so it reflects the shield as it stood when the hit arrived.
		bool isBreakShield = dmg > 0 && roleAttr.curShield <= 0 ? true : false;

		TakeDamageOnlyNetwork(srcRoleId, dmg, hitType, dmgType, hitDir);

		if(roleStatus.canBeHitBreak.curStatus && !isDie && photonView.isMine
		   && hitType != DMGResult.Enum_DMG_HitType.E_Miss && !isBlockHit(hitDir) && isBreakShield){
			roleStateMachine.EnterHitState(hitDir);
		}
	}

	/// <summary>
	/// Local counterpart. The hit state needs damageValue to be negative with a magnitude above
	/// curShield: -30 against a shield of 20 qualifies, -15 does not.
	/// </summary>
	public virtual void TakeDamageHit(CombatRole scrRole, DMGResult dmgResult, Vector2 hitDir)
	{
		if(isBeHitCount(hitDir)){
			roleStateMachine.waitBeHitSate.OnTriggerHit();
			return;
		}

		bool isBreakShield = dmgResult.damageValue < 0 && -dmgResult.damageValue > roleAttr.curShield ? true : false;

		TakeDamageOnly(scrRole, dmgResult, hitDir);
		
		if(roleStatus.canBeHitBreak.curStatus && !isDie
		&& dmgResult.hitType != DMGResult.Enum_DMG_HitType.E_Miss && !isBlockHit(hitDir) && isBreakShield){
			roleStateMachine.EnterHitState(hitDir);
		}
	}

	/// <summary>
	/// Like the hit RPC, but the role must also allow being hit back, and the result is a timed
	/// knock-back along moveDir.
	/// </summary>
	[PunRPC]
	public virtual void TakeDamageHitBackNetwork(int srcRoleId, float dmg, DMGResult.Enum_DMG_HitType hitType, DMGResult.ENUM_DMG_Type dmgType, 
	                                     Vector2 moveDir, float time, TweenLiteDesc.EaseType ease){
		if(isBeHitCount(moveDir)){
			roleStateMachine.waitBeHitSate.OnTriggerHit();
			return;
		}

		bool isBreakShield = dmg > 0 && roleAttr.curShield <= 0 ? true : false;

		TakeDamageOnlyNetwork(srcRoleId, dmg, hitType, dmgType, moveDir);
		
		if(roleStatus.canBeHitBreak.curStatus && roleStatus.canBeHitBack.curStatus && !isDie && photonView.isMine
		   && hitType != DMGResult.Enum_DMG_HitType.E_Miss && !isBlockHit(moveDir) && isBreakShield){
			roleStateMachine.EnterHitBackState(moveDir, time, ease);
		}
	}

	/// <summary>
	/// Local knock-back; it uses the same shield rule as the local TakeDamageHit.
	/// </summary>
	public virtual void TakeDamageHitBack(CombatRole scrRole, DMGResult dmgResult, Vector2 moveDir, float time, TweenLiteDesc.EaseType ease)
	{
		if(isBeHitCount(moveDir)){
			roleStateMachine.waitBeHitSate.OnTriggerHit();
			return;
		}

		bool isBreakShield = dmgResult.damageValue < 0 && -dmgResult.damageValue > roleAttr.curShield ? true : false;

		TakeDamageOnly(scrRole, dmgResult, moveDir);
		
		if(roleStatus.canBeHitBreak.curStatus && roleStatus.canBeHitBack.curStatus && !isDie
		   && dmgResult.hitType != DMGResult.Enum_DMG_HitType.E_Miss && !isBlockHit(moveDir) && isBreakShield){
			roleStateMachine.EnterHitBackState(moveDir, time, ease);
		}
	}

	/// <summary>
	/// Knock-flying variant: the role must also allow being hit flying, and it launches with
	/// startSpeed along mDir.
	/// </summary>
	[PunRPC]
	public virtual void TakeDamageHitFlyNetwork(int srcRoleId, float dmg, DMGResult.Enum_DMG_HitType hitType, DMGResult.ENUM_DMG_Type dmgType, 
	                                     float startSpeed, Vector2 mDir){
		if(isBeHitCount(mDir)){
			roleStateMachine.waitBeHitSate.OnTriggerHit();
			return;
		}

		bool isBreakShield = dmg > 0 && roleAttr.curShield <= 0 ? true : false;

		TakeDamageOnlyNetwork(srcRoleId, dmg, hitType, dmgType, mDir);

		if(roleStatus.canBeHitBreak.curStatus && roleStatus.canBeHitFly.curStatus && !isDie && photonView.isMine
		   && hitType != DMGResult.Enum_DMG_HitType.E_Miss && !isBlockHit(mDir) && isBreakShield){
			roleStateMachine.EnterHitFly(startSpeed, mDir, null);
		}
	}

	/// <summary>
	/// The optional body part is passed to EnterHitFly.
	/// </summary>
	public virtual void TakeDamageHitFly(CombatRole scrRole, DMGResult dmgResult, float startSpeed, Vector2 mDir, BodyPart bPart=null)
	{

		if(isBeHitCount(mDir)){
			roleStateMachine.waitBeHitSate.OnTriggerHit();
			return;
		}

		bool isBreakShield = dmgResult.damageValue < 0 && -dmgResult.damageValue > roleAttr.curShield ? true : false;

		TakeDamageOnly(scrRole, dmgResult, mDir);

		if(roleStatus.canBeHitBreak.curStatus && roleStatus.canBeHitFly.curStatus && !isDie
		   && dmgResult.hitType != DMGResult.Enum_DMG_HitType.E_Miss && !isBlockHit(mDir) && isBreakShield){
			roleStateMachine.EnterHitFly(startSpeed, mDir, bPart);
		}
	}
	
	/// <summary>
	/// The source view belongs to a projectile, and its owning role receives the aggro, lifesteal
	/// and kill credit; a missing projectile or owner skips those steps.
	/// </summary>
	[PunRPC]
	public virtual void ProjectileTakeDamageOnlyNetwork(int srcViewId, float dmg, DMGResult.Enum_DMG_HitType hitType, DMGResult.ENUM_DMG_Type dmgType, Vector2 hitDir){
		if(isBeHitCount(hitDir)){
			roleStateMachine.waitBeHitSate.OnTriggerHit();
			return;
		}

		PhotonView srcPView = PhotonView.Find(srcViewId);
		BaseProjectile proj = srcPView == null ? null : srcPView.GetComponent<BaseProjectile>();
		if(Event_OnBeHit != null){
			Event_OnBeHit(proj == null ? null : proj.roleOwner);
		}

		if(aiManager.isAIWorking && aiManager.targetRole == null && proj != null && proj.roleOwner != null ){
			if(proj.roleOwner.aiManager is RoleAIManager_Pet){
				aiManager.SetTarget(((RoleAIManager_Pet)proj.roleOwner.aiManager).followOwner);
			}else{
				aiManager.SetTarget(proj.roleOwner);
			}
		}
		
		if(dmg > 0 && proj != null && proj.roleOwner != null && proj.roleOwner != null  && proj.roleOwner.roleAttr.blood.current > 0){
			float healHP = dmg * proj.roleOwner.roleAttr.blood.current / 100.0f;
			healHP = Mathf.Ceil(healHP);
			proj.roleOwner.TakeDamage(healHP, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Heal, Vector2.zero, true, true, true);
		}
		
		bool ignoreIsDie = isDie;
		
		TakeDamage(-dmg, hitType, dmgType, hitDir, true, true, true);
		
		if(!ignoreIsDie && isDie && isTriggerBeKill && proj != null && proj.roleOwner != null){
			proj.roleOwner.OnKillRole(role: this);
		}
	}

	/// <summary>
	/// scrProj and its roleOwner are used without a null check for the be-hit event and aggro, and
	/// dmgResult is recycled at the end.
	/// </summary>
	public virtual void TakeDamageOnly(BaseProjectile scrProj, DMGResult dmgResult, Vector2 hitDir){
		if(isBeHitCount(hitDir)){
			roleStateMachine.waitBeHitSate.OnTriggerHit();
			return;
		}

		if(Event_OnBeHit != null){
			Event_OnBeHit(scrProj.roleOwner);
		}
		
		if(aiManager.isAIWorking && aiManager.targetRole == null){
			if(scrProj.roleOwner.aiManager is RoleAIManager_Pet){
				aiManager.SetTarget(((RoleAIManager_Pet)scrProj.roleOwner.aiManager).followOwner);
			}else{
				aiManager.SetTarget(scrProj.roleOwner);
			}			
		}

		
		bool ignoreIsDie = isDie;
		
		TakeDamage(-dmgResult.damageValue, dmgResult.hitType, dmgResult.damageType, hitDir, true, true, true);

		if(!ignoreIsDie && isDie && isTriggerBeKill && scrProj.roleOwner != null){
			scrProj.roleOwner.OnKillRole(role: this);
		}	
		
		DamageCalculator.RecycleDamageResult(dmgResult);
	}

	/// <summary>
	/// Projectile hit RPC; only the owning client enters the hit state.
	/// </summary>
	[PunRPC]
	public virtual void ProjectileTakeDamageHitNetwork(int srcViewId, float dmg, DMGResult.Enum_DMG_HitType hitType, DMGResult.ENUM_DMG_Type dmgType, Vector2 hitDir){
		
		if(isBeHitCount(hitDir)){
			roleStateMachine.waitBeHitSate.OnTriggerHit();
			return;
		}

		bool isBreakShield = dmg > 0 && roleAttr.curShield <= 0 ? true : false;

		ProjectileTakeDamageOnlyNetwork(srcViewId, dmg, hitType, dmgType, hitDir);
		
		if(roleStatus.canBeHitBreak.curStatus && !isDie && photonView.isMine
		   && hitType != DMGResult.Enum_DMG_HitType.E_Miss && !isBlockHit(hitDir) && isBreakShield){
			roleStateMachine.EnterHitState(hitDir);
		}
	}
	
	/// <summary>
	/// Local projectile hit, with the same shield rule as the other local variants.
	/// </summary>
	public virtual void TakeDamageHit(BaseProjectile scrProj, DMGResult dmgResult, Vector2 hitDir)
	{
		if(isBeHitCount(hitDir)){
			roleStateMachine.waitBeHitSate.OnTriggerHit();
			return;
		}

		bool isBreakShield = dmgResult.damageValue < 0 && -dmgResult.damageValue > roleAttr.curShield ? true : false;

		TakeDamageOnly(scrProj, dmgResult, hitDir);
		
		if(roleStatus.canBeHitBreak.curStatus  && !isDie
		   && dmgResult.hitType != DMGResult.Enum_DMG_HitType.E_Miss && !isBlockHit(hitDir) && isBreakShield){
			roleStateMachine.EnterHitState(hitDir);
		}
	}

	/// <summary>
	/// Projectile knock-back RPC, which also needs canBeHitBack on the owning client.
	/// </summary>
	[PunRPC]
	public virtual void ProjectileTakeDamageHitBackNetwork(int srcViewId, float dmg, DMGResult.Enum_DMG_HitType hitType, DMGResult.ENUM_DMG_Type dmgType, 
	                                     Vector2 moveDir, float time, TweenLiteDesc.EaseType ease){
		
		if(isBeHitCount(moveDir)){
			roleStateMachine.waitBeHitSate.OnTriggerHit();
			return;
		}

		bool isBreakShield = dmg > 0 && roleAttr.curShield <= 0 ? true : false;

		ProjectileTakeDamageOnlyNetwork(srcViewId, dmg, hitType, dmgType, moveDir);
		
		if(roleStatus.canBeHitBreak.curStatus && roleStatus.canBeHitBack.curStatus && !isDie && photonView.isMine
		   && hitType != DMGResult.Enum_DMG_HitType.E_Miss && !isBlockHit(moveDir) && isBreakShield){
			roleStateMachine.EnterHitBackState(moveDir, time, ease);
		}
	}
	
	/// <summary>
	/// Local projectile knock-back.
	/// </summary>
	public virtual void TakeDamageHitBack(BaseProjectile scrProj, DMGResult dmgResult, Vector2 moveDir, float time, TweenLiteDesc.EaseType ease)
	{
		if(isBeHitCount(moveDir)){
			roleStateMachine.waitBeHitSate.OnTriggerHit();
			return;
		}
		
		bool isBreakShield = dmgResult.damageValue < 0 && -dmgResult.damageValue > roleAttr.curShield ? true : false;

		TakeDamageOnly(scrProj, dmgResult, moveDir);
		
		if(roleStatus.canBeHitBreak.curStatus && roleStatus.canBeHitBack.curStatus && !isDie
		   && dmgResult.hitType != DMGResult.Enum_DMG_HitType.E_Miss && !isBlockHit(moveDir) && isBreakShield){
			roleStateMachine.EnterHitBackState(moveDir, time, ease);
		}
	}

	/// <summary>
	/// Projectile knock-flying RPC, which also needs canBeHitFly on the owning client.
	/// </summary>
	[PunRPC]
	public virtual void ProjectileTakeDamageHitFlyNetwork(int srcViewId, float dmg, DMGResult.Enum_DMG_HitType hitType, DMGResult.ENUM_DMG_Type dmgType, 
	                                     float startSpeed, Vector2 mDir){
		
		if(isBeHitCount(mDir)){
			roleStateMachine.waitBeHitSate.OnTriggerHit();
			return;
		}

		bool isBreakShield = dmg > 0 && roleAttr.curShield <= 0 ? true : false;

		ProjectileTakeDamageOnlyNetwork(srcViewId, dmg, hitType, dmgType, mDir);

		if(roleStatus.canBeHitBreak.curStatus && roleStatus.canBeHitFly.curStatus && !isDie && photonView.isMine
		   && hitType != DMGResult.Enum_DMG_HitType.E_Miss && !isBlockHit(mDir) && isBreakShield){
			roleStateMachine.EnterHitFly(startSpeed, mDir, null);
		}
	}
	
	/// <summary>
	/// Local projectile knock-flying; ignorePart is passed to EnterHitFly.
	/// </summary>
	public virtual void TakeDamageHitFly(BaseProjectile scrProj, DMGResult dmgResult, float startSpeed, Vector2 mDir, BodyPart ignorePart)
	{		
		if(isBeHitCount(mDir)){
			roleStateMachine.waitBeHitSate.OnTriggerHit();
			return;
		}

		bool isBreakShield = dmgResult.damageValue < 0 && -dmgResult.damageValue > roleAttr.curShield ? true : false;

		TakeDamageOnly(scrProj, dmgResult, mDir);

		if(roleStatus.canBeHitBreak.curStatus && roleStatus.canBeHitFly.curStatus && !isDie
		   && dmgResult.hitType != DMGResult.Enum_DMG_HitType.E_Miss && !isBlockHit(mDir) && isBreakShield){
			roleStateMachine.EnterHitFly(startSpeed, mDir, ignorePart);
		}
	}

	/// <summary>
	/// Runs on every client: buffs are cleared and debris spawned locally, while only the master
	/// chooses the death state, plays the finish effects and raises Event_OnDie.
	/// </summary>
	[PunRPC]
	public virtual void OnRoleDie(Vector2 hitDir){
		
		buffManager.RemoveAllBuff();
		if(!string.IsNullOrEmpty(dieBrokenObj)){
			// Split into [path, min, max]. The int Random.Range excludes max, so "2" and "5" spawn
			// 2 to 4 pieces.
			string[] resPath = DataUtils.SplitStringToStringList(dieBrokenObj);
			int resCount = Fun.GetInt(resPath[1]);
			int resCountMax = Fun.GetInt(resPath[2]);
			int spawnCount = Random.Range(resCount, resCountMax);
			for(int i=0; i<spawnCount; ++i){
				Transform brokenPref = ObjectPool.instance.GetObjectByResPath(resPath[0], true);
				if(brokenPref != null){
					brokenPref.transform.position = position;
					// Vertical speed is a random height up to the model's top point plus the
					// model's offset. Horizontal speed is clamped: hitDir.x 0.5 clamps to 1 and is
					// then multiplied by a random 1 to 3.
					float speedY = Random.Range(0, modelManager.topPoint.localPosition.y) + modelManager.transform.localPosition.y;
					float speedX = Mathf.Clamp(hitDir.x, 1.0f, 3f) * (hitDir.x > 0 ? 1 : -1) * Random.Range(1.0f, 3.0f);
					brokenPref.GetComponent<MovingBrokenObj>().StartMove(new Vector2(speedX, hitDir.y + Random.Range(-0.5f, 0.5f)), speedY, Random.Range(1.0f, 2.0f));
					// Only the first piece gets the special sprite.
					if(i == 0){
						brokenPref.GetComponent<MovingBrokenObj>().UpdateSpecialSprite();
					}
				}
			}
			// With debris, the master finishes the death at the end of the frame.
			if(PhotonNetwork.isMasterClient){
				StartCoroutine(OnRoleDieDelay());
			}
		}
		
		if(PhotonNetwork.isMasterClient){
			// Without debris, and unless the role is already flying or dying, it either plays its
			// death state or is forced into a knock-flight; canBeHitBreak is set first so that the
			// flight is allowed.
			if(!roleStateMachine.IsInState(roleStateMachine.hitFlyState) && !roleStateMachine.IsInState(roleStateMachine.dieState)
			   && string.IsNullOrEmpty(dieBrokenObj)){
				if(isDieAnim){
					roleStateMachine.ChangeState(roleStateMachine.dieState);
				}else{
					roleStatus.canBeHitBreak.curStatus = true;
					roleStateMachine.EnterHitFly(5.0f, hitDir.normalized * 10.0f, null);
				}
			}
			
			// A boss or main-player death broadcasts a time-scale effect and shows the camera
			// finish effect.
			if(isBoss || this == CombatFieldInfo.instance.mainPlayer){
				MultiPlay_Logic.instance.photonView.RPC("OnNetwork_PlayScaleTime", PhotonTargets.All, 0.1f, 1.7f);
				CameraManager.instance.effectControl.ShowBossFinish();
			}
				
			if(Event_OnDie != null){
				Event_OnDie(this, hitDir);
			}
		}
		// The death sound plays wherever the model has one set.
		if(modelManager.soundManager != null && !string.IsNullOrEmpty(modelManager.soundManager.roleDieSFX)){
			MultiPlay_Logic.instance.OnNetwork_PlayAudio(modelManager.soundManager.roleDieSFX);
		}
	}

	IEnumerator OnRoleDieDelay(){
		yield return new WaitForEndOfFrame();
		OnRoleDieFinished();
	}
	
	/// <summary>
	/// The master rolls an unlock reward and spawns the pre-rolled loot. Every caller then
	/// broadcasts DieFinishedNetwork and releases the temporary pool count.
	/// </summary>
	public virtual void OnRoleDieFinished(){

		if(PhotonNetwork.isMasterClient){
			StaticData_RoleItem roleData = StaticDataManager.roleLib.GetRoleItemById(roleId);
			if(roleData.unlockItemList.Length > 0){
				// locked holds the locked equipment first and then the locked passives, and
				// equipmentCount marks the boundary. With 2 locked equips and 1 locked passive,
				// rand 0 or 1 unlocks equipment and rand 2 unlocks the passive.
				List<int> locked = new List<int>();
				List<int> allItem = new List<int>();
				for(int i=0; i<roleData.unlockItemList.Length; ++i){
					if(RuntimeDataManager.equipData.GetEquipLocked(roleData.unlockItemList[i])){
						locked.Add(roleData.unlockItemList[i]);
					}else{
						allItem.Add(roleData.unlockItemList[i]);
					}
				}
				
				int equipmentCount = locked.Count;
				int equipPieceCount = allItem.Count;
				
				for(int i=0; i<roleData.unlockPassiveList.Length; ++i){
					if(RuntimeDataManager.passiveData.GetPassiveLocked(roleData.unlockPassiveList[i])){
						locked.Add(roleData.unlockPassiveList[i]);
					}
				}
				
				if(locked.Count > 0){
					// An unlocked item is shown in the UI and also dropped: equipment with a
					// random enchant, passives as their resource item.
					int rand = Random.Range(0, locked.Count);
					int unlockId = locked[rand];
					if(rand < equipmentCount){
						RuntimeDataManager.combatFieldData.UnlockEquip(unlockId);
						StaticData_EquipItem equipItem = StaticDataManager.equipmentLib.GetEquipmentById(unlockId);
						if(equipItem != null){
							UIManager.instance.combatfieldPanel.ShowUnlockEquipment(equipItem);
							StaticData_LootItem lootItem = StaticDataManager.lootItemLib.GetLootItemById(equipItem.itemId);
							string enchant = StaticDataManager.equipmentEnchantLib.GetRandomEnchant();
							CombatFieldInfo.instance.AddLootEquipment(lootItem, position, enchant, 0);							
						}else{
							Debug.LogError("Cant load equip data : "+unlockId);
						}
					} else {
						RuntimeDataManager.combatFieldData.UnlockPassive(unlockId);
						StaticData_RolePassiveItem passiveItem = StaticDataManager.passiveLib.GetPassiveById(unlockId);
						if(passiveItem != null){
							UIManager.instance.combatfieldPanel.ShowUnlockPassive(passiveItem);
							CombatFieldInfo.instance.AddLoot(passiveItem.passiveResId, 1, positionV2);
						}else{
							Debug.LogError("Cant load passive data : "+unlockId);
						}
					}
				}else{
					// With nothing locked, a random entry from allItem drops as a single piece.
					int rand = Random.Range(0, allItem.Count);
					int unlockId = allItem[rand];
					if(rand < equipPieceCount){
						StaticData_EquipItem equipmentData = StaticDataManager.equipmentLib.GetEquipmentById(unlockId);
						CombatFieldInfo.instance.AddLoot(equipmentData.itemPieceId, 1, position);
					} else {
						StaticData_RolePassiveItem passiveData = StaticDataManager.passiveLib.GetPassiveById(unlockId);
						CombatFieldInfo.instance.AddLoot(passiveData.passiveItemPieceId, 1, position);
					}
				}
			}
			// The loot rolled in InitRole spawns at the role's position.
			if(lootList != null){
				CombatFieldUtils.SpawnLootsAtPos(lootList, positionV2);
			}
		}
		
		photonView.RPC("DieFinishedNetwork", PhotonTargets.All, new object[]{});
		
		if(needRemoveTempStatic){
			ObjectPool.instance.RemoveTempStaticRemain(usingModelPath, 1);
		}
	}

	/// <summary>
	/// The same network teardown and pool release as a finished death, but without unlock rewards
	/// or loot.
	/// </summary>
	public void DisposeRole(){
		photonView.RPC("DieFinishedNetwork", PhotonTargets.All, new object[]{});
		if(needRemoveTempStatic){
			ObjectPool.instance.RemoveTempStaticRemain(usingModelPath, 1);
		}
	}
	
	[PunRPC]
	public void DieFinishedNetwork(){
		// When a follow pet of the main player dies, the pet button comes back and the pet's owner
		// link is cleared.
		if(aiManager is RoleAIManager_FollowPet){
			if(((RoleAIManager_FollowPet)aiManager).followOwner == CombatFieldInfo.instance.mainPlayer){
				UIManager.instance.combatfieldPanel.inputPanel.ShowPetBTN();
				((RoleAIManager_FollowPet)aiManager).followOwner = null;
			}
		}

		// The role is removed from the field and its state machine disposed before the model is
		// recycled.
		CombatFieldInfo.instance.RemoveRole(this);
		roleStateMachine.Dispose(); 
		
		// Roles that disappear on death return their model to the pool. Only the master destroys
		// the networked object, and never a player's.
		if(isDieDisappear){
			if(modelManager){
				modelManager.OnRecycleModel();
				ObjectPool.instance.RecycleObject(modelManager.transform);
				modelManager = null;
			}
			
			if(PhotonNetwork.isMasterClient && !(this is CombatRole_Player)){
				PhotonNetwork.Destroy(this.gameObject);
			}
		}
	}
	
	[PunRPC]
	public void ShowresourceGatherNetwork(int itemId){
		StaticData_LootItem lootItem = StaticDataManager.lootItemLib.GetLootItemById(itemId);
		// Shows a gather popup above the model for the given loot item.
		UIManager.instance.combatfieldPanel.SpawnResouceGatherAtPos(lootItem, modelManager.topPoint.position, this);
	}
	
	[PunRPC]
	public void SpawnLootTxtAtPosNetwork(int itemId){
		// Shows loot text above the model and a loot hint that names this role.
		StaticData_LootItem lootItem = StaticDataManager.lootItemLib.GetLootItemById(itemId);
		UIManager.instance.combatfieldPanel.SpawnLootTxtAtPos(lootItem, modelManager.topPoint.position);
		UIManager.instance.combatfieldPanel.ShowLootHint(this, lootItem);
	}
	
	[PunRPC]
	public void ExecuteAnyAnimActionStateNetwork(string anim, string param = ""){
		roleStateMachine.ExecuteAnyAnimActionState(anim, param);
	}
	
	[PunRPC]
	public void AdjustAttrNetwork(EnumDefine.ENUM_CombatFieldAttrType attrType, object value, EnumDefine.ENUM_AttrChangeSource attrSource){
		roleAttr.AdjustRoleAttr(attrType, value, attrSource);
	}
	[PunRPC]
	public void SetHPNetwork(float curHP, float maxHP, int hpCount){
	}
	[PunRPC]
	public void AddMPNetwork(int value){
		// Adds MP, and only positive amounts trigger the effect broadcast.
		roleAttr.AdjustMP(value);
		if(value > 0){
			photonView.RPC("AddModelBuffTickEffect", PhotonTargets.All, new object[]{"Effects/Buff/Effect_DEF01"});
		}
	}
	[PunRPC]
	public void AddRageNetwork(int value){
		roleAttr.AdjustRage(value);
	}

	[PunRPC]
	public void AddBuffNetwork(int buffId, int buffStack)
	{
		// Buffs sent to a dead role are ignored.
		if(!isDie){
			buffManager.AddBuff(buffId, buffStack, string.Empty);
		}
	}

	[PunRPC]
	public void AddBuffNetworkWithParam(int buffId, int buffStack, string param){
		if(!isDie){
			buffManager.AddBuff(buffId, buffStack, param);
		}
	}

	[PunRPC] public void RemoveBuffByIdNetwork(int buffId){
		buffManager.RemoveBuffById(buffId);
	}
	
	[PunRPC]
	public void AddModelEffectNetwork(EnumDefine.ENUM_RoleEffectSlotType slotType, string resPath)
	{
		modelManager.AddEffect(slotType, resPath);
	}

	[PunRPC]
	public void RemoveModelEffect(string resPath){
		modelManager.RemoveEffect(resPath, false);
	}

	[PunRPC]
	public void RevemoModelAllEffects(){
		// Guarded because the model may already be recycled after DieFinishedNetwork.
		if(modelManager != null){
			modelManager.RemoveAllEffect();
		}
	}

	[PunRPC]
	public void AddModelHitImpactEffect(string resPath)
	{
		modelManager.AddHitImpactEffect(resPath);
	}
	
	[PunRPC]
	public void AddModelBuffTickEffect(string resPath)
	{
		modelManager.AddBuffTickEffect(resPath);
	}
	
	[PunRPC]
	public void PlayAudio(string resPath){
		SoundCue.PlayPrefabAndDestroy(resPath);
	}
	
	[PunRPC]
	public void OnEquipWpnNetwork(int wpnId, string enchant,float lastSkillTime){
		equipManager.EquipItem(wpnId, enchant, lastSkillTime);
	}

	[PunRPC] public void OnEquipArmorNetwork(int armorId, string enchant, float lastSkillTime){
		equipManager.EquipItem(armorId, enchant, lastSkillTime);
	}
	
	[PunRPC]
	public void OnAddPassiveNetwork(int passiveId, int passiveStack, bool isTemp){
		passiveManager.AddPassiveById(passiveId, passiveStack, isTemp);
	}
	
	[PunRPC]
	public void OnRemovePassiveNetwork(int passiveId, bool isTemp){
		passiveManager.RemovePassiveById(passiveId, isTemp);
	}
	
	[PunRPC]
	public void OnRemovePassiveStackNetwork(int passiveId, int passiveStack, bool isTemp){
		passiveManager.RemovePassive(passiveId, passiveStack, isTemp);
	}

	[PunRPC]
	public void OnRemoveAllPassiveNetwork(){
		passiveManager.RemoveAllPassive();
	}
	
	/// <summary>
	/// Converts the ATK speed percentage to an animation time scale, so 100 gives 1.0. While the
	/// role is in a hit, stand-up, hit-back or hit-fly state, the scale is left as it is.
	/// </summary>
	void OnRoleATKSpeedChanged(float value){
		if(roleStateMachine.IsInState(roleStateMachine.hitState) ||  roleStateMachine.IsInState(roleStateMachine.standUpState) 
		   ||  roleStateMachine.IsInState(roleStateMachine.hitBackState) ||  roleStateMachine.IsInState(roleStateMachine.hitFlyState)) {
			return ;
		}
		
		modelManager.aniController.timeScale = value * 0.01f;
	}

	/// <summary>
	/// Photon observe callback; subclasses can extend the stream by overriding SerializeState.
	/// </summary>
	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		SerializeState(stream, info);
	}

	public virtual void SerializeState(PhotonStream stream, PhotonMessageInfo info){
		// Writes position, facing and the name of the animation on track 0; the reader must
		// consume them in this same order.
		if(stream.isWriting)
		{
			stream.SendNext(position);
			stream.SendNext(roleMovement.facingRight);
			stream.SendNext(modelManager.aniController.state.Tracks.Items[0].Animation.Name);
		}else
		{
			Vector3 corectPlayerPos = (Vector3)stream.ReceiveNext();
			// Assigning goes through the position setter, so a subclass override of SetPosition
			// applies.
			position = corectPlayerPos;
			if(roleMovement != null){
				bool facingRight = (bool)stream.ReceiveNext();
				// The facing flag becomes a unit vector, (1, 0) or (-1, 0).
				roleMovement.UpdateFacing(facingRight ? new Vector2(1.0f, 0.0f) : new Vector2(-1.0f, 0.0f), true);
			}
			if(modelManager != null){
				string curAnim = (string)stream.ReceiveNext();
				
				// An animation is reapplied only when its name changes. Idle and the run
				// animations loop; anything else plays once.
				if(lastAnim != curAnim){
					bool isLoop = false;
					if(curAnim == modelManager.aniManager.animIdle 
					   || curAnim == modelManager.aniManager.animRun 
					   || curAnim == modelManager.aniManager.animRunFast)
					{
						isLoop = true;
					}
					modelManager.aniController.state.SetAnimation(0, curAnim, isLoop);
					lastAnim = curAnim;
				}
			}
		}
	}
}
