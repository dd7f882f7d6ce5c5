/*
 * Each test reads its expected numbers from the loaded table rows rather than from fixed values,
 * so the checks still hold if the rows change. MakeRole gives a role only the status, attributes,
 * equipment manager and damage-event list that DamageCalculator and TakeDamage use here. Strike
 * runs one whole hit: it works the result out, deals it and recycles it. Tests of buffs, passives
 * and zones instead build their roles through a CombatScene, whose Dispose puts back the Photon
 * mode, passive data and CombatFieldInfo it changed and destroys every object it made.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using Xunit;

// Damage through the game's own classes: roles given their RoleLib and RoleAttrLib rows the way CombatRole.InitRole
// gives them (RoleStatus.InitRoleStatus, Attribution.InitAttribution), a strike worked out by DamageCalculator and
// dealt by CombatRole.TakeDamage.
// Buffs, passives and a zone's trigger-event groups likewise: a buff put on and taken off through CombatFieldUtils.AddBuff
// and the role's RPCs, a passive item triggered by the strike it listens for, and the shipped zone group 1001 fired.
public class CombatTests
{
	/// <summary>
	/// One id keys both the RoleLib row and the RoleAttrLib row that MakeRole reads, so the role
	/// and its attributes always match.
	/// </summary>
	const int PLAYER = 1001;
	const int GOBLIN_CHIEF = TestLevel.GOBLIN_CHIEF;
	/// <summary>
	/// A ProjectileLib row; the resistance test expects its hits to be fire damage.
	/// </summary>
	const int FIRE_BALL = 4002;

	/// <summary>
	/// Must run before anything reads StaticDataManager; CombatScene's constructor calls it too.
	/// </summary>
	static void LoadStaticData()
	{
		TestWorld.LoadTables();
	}

	static CombatRole MakeRole(int id)
	{
		StaticData_RoleItem roleData = StaticDataManager.roleLib.GetRoleItemById(id);
		StaticData_RoleAttrItem attrData = StaticDataManager.roleAttrLib.GetAttrItemById(id);
		CombatRole role = new GameObject("Role_" + id).AddComponent<CombatRole>();
		role.roleStatus = new RoleStatus();
		// The fourth flag is passed as true instead of a table column; the status test expects
		// canJump to come back true after RestoreAllStatus, and no flag is handed over for
		// canBreak.
		role.roleStatus.InitRoleStatus(roleData.canMove, roleData.canTurnFace, roleData.canAttack, true, roleData.canBeHit, roleData.canBeHitBreak,
			roleData.canBeHitBack, roleData.canBeHitFly, roleData.canTakeDamage, roleData.canBeFire, roleData.canBePoison, roleData.canBeFrozen, roleData.canBeShock);
		role.roleAttr = new Attribution();
		// Speeds of 100 are normal speed and a hit rate of 1.0 makes every strike land, so isMiss
		// stays false. InitAttribution also fills HP to the maximum and MP to MAX_MP, and sets
		// rage and shield to 0.
		role.roleAttr.InitAttribution(100f, 100f, attrData.maxHP, attrData.hpCount, attrData.hpRegen, attrData.atk, attrData.def, attrData.crit, attrData.critBonus, 1.0f);
		role.equipManager = new RoleEquipmentManager();
		role.damageEventList = new List<CombatRole_DamageEvent>();
		return role;
	}

	/// <summary>
	/// Uses a multiplier of 1.0 and passes the crit explicitly, so the result never rests on
	/// Attribution.isCrit's random roll.
	/// </summary>
	static float Strike(CombatRole atk, CombatRole def, bool isCrit)
	{
		DMGResult result = DamageCalculator.CalculateDMG(atk, def, 1.0f, isCrit);
		// Read before the recycle, because a recycled result is marked as no longer in use.
		float value = result.damageValue;
		// Damage is dealt as a negative change, the sign Attribution.AdjustHP reads as a hurt.
		def.TakeDamage(-result.damageValue, result.hitType, result.damageType, Vector2.right, true, false, false);
		DamageCalculator.RecycleDamageResult(result);
		return value;
	}

	[Fact]
	public void AHit_LowersHP_ByAttackLessDefence()
	{
		LoadStaticData();
		StaticData_RoleAttrItem playerAttr = StaticDataManager.roleAttrLib.GetAttrItemById(PLAYER);
		StaticData_RoleAttrItem chiefAttr = StaticDataManager.roleAttrLib.GetAttrItemById(GOBLIN_CHIEF);
		CombatRole player = MakeRole(PLAYER);
		CombatRole chief = MakeRole(GOBLIN_CHIEF);
		float lastHP = -1;
		// InitAttribution ran before this subscription, so lastHP stays -1 unless the hit itself
		// reaches SetCurHP.
		chief.roleAttr.Event_OnHPChanged += (cur, max) => lastHP = cur;

		DMGResult result = DamageCalculator.CalculateDMG(player, chief, 1.0f, false);
		Assert.Equal(DMGResult.Enum_DMG_HitType.E_Hit, result.hitType);
		Assert.Equal(DMGResult.ENUM_DMG_Type.E_Melee, result.damageType);
		chief.TakeDamage(-result.damageValue, result.hitType, result.damageType, Vector2.right, true, false, false);
		DamageCalculator.RecycleDamageResult(result);

		// With an atk of 10 against a def of 3 and 100 max HP, the chief ends on 100 - 7 = 93.
		float expected = chiefAttr.maxHP - (playerAttr.atk - chiefAttr.def);
		Assert.Equal(expected, chief.roleAttr.curHP);
		Assert.Equal(expected, lastHP);
		Assert.Equal(chiefAttr.maxHP, chief.roleAttr.curMaxHP);
		Assert.False(chief.roleAttr.isMiss);
		// Checks that RecycleDamageResult marks the result as free again.
		Assert.False(result.isInUse);
	}

	[Fact]
	public void ACritical_MultipliesTheHit_ByTheAttackersCritBonus()
	{
		LoadStaticData();
		StaticData_RoleAttrItem playerAttr = StaticDataManager.roleAttrLib.GetAttrItemById(PLAYER);
		StaticData_RoleAttrItem chiefAttr = StaticDataManager.roleAttrLib.GetAttrItemById(GOBLIN_CHIEF);
		CombatRole player = MakeRole(PLAYER);
		CombatRole chief = MakeRole(GOBLIN_CHIEF);

		DMGResult result = DamageCalculator.CalculateDMG(player, chief, 1.0f, true);
		Assert.Equal(DMGResult.Enum_DMG_HitType.E_Crit, result.hitType);
		DamageCalculator.RecycleDamageResult(result);
		// A fresh result is dealt here, since the one checked above was recycled without being
		// applied.
		float dealt = Strike(player, chief, true);

		// With atk 10, def 3 and a crit bonus of 1.5: 7 * 1.5 = 10.5, rounded up to 11.
		float expected = Mathf.Ceil((playerAttr.atk - chiefAttr.def) * playerAttr.critBonus);
		Assert.Equal(expected, dealt);
		Assert.Equal(chiefAttr.maxHP - expected, chief.roleAttr.curHP);
	}

	[Fact]
	public void AnAttributeBonus_ChangesTheHit()
	{
		LoadStaticData();
		StaticData_RoleAttrItem playerAttr = StaticDataManager.roleAttrLib.GetAttrItemById(PLAYER);
		StaticData_RoleAttrItem chiefAttr = StaticDataManager.roleAttrLib.GetAttrItemById(GOBLIN_CHIEF);
		CombatRole player = MakeRole(PLAYER);
		CombatRole chief = MakeRole(GOBLIN_CHIEF);

		// Adjustments add to the role's current values and stay on it, so each later strike
		// carries the earlier changes.
		player.AdjustAttrNetwork(EnumDefine.ENUM_CombatFieldAttrType.E_BaseATK, 2f, EnumDefine.ENUM_AttrChangeSource.E_Passive);
		Assert.Equal(playerAttr.atk + 2 - chiefAttr.def, Strike(player, chief, false));

		chief.AdjustAttrNetwork(EnumDefine.ENUM_CombatFieldAttrType.E_BaseDEF, 2f, EnumDefine.ENUM_AttrChangeSource.E_Passive);
		Assert.Equal(playerAttr.atk + 2 - chiefAttr.def - 2, Strike(player, chief, false));

		player.AdjustAttrNetwork(EnumDefine.ENUM_CombatFieldAttrType.E_PercentATK, 0.5f, EnumDefine.ENUM_AttrChangeSource.E_Buff);
		// atkPer is a fraction added to the attack before defence is taken off: with atk 10 and
		// def 3 this gives 12 * 1.5 - 5 = 13.
		Assert.Equal((playerAttr.atk + 2) * 1.5f - chiefAttr.def - 2, Strike(player, chief, false));
	}

	[Fact]
	public void AResistedElement_HalvesAProjectilesHit_UntilTheStatusIsRestored()
	{
		LoadStaticData();
		StaticData_RoleAttrItem playerAttr = StaticDataManager.roleAttrLib.GetAttrItemById(PLAYER);
		StaticData_RoleAttrItem chiefAttr = StaticDataManager.roleAttrLib.GetAttrItemById(GOBLIN_CHIEF);
		CombatRole player = MakeRole(PLAYER);
		CombatRole chief = MakeRole(GOBLIN_CHIEF);
		// A bare projectile carrying its owner, attack and crit bonus, which DamageCalculator
		// reads in place of a role's.
		BaseProjectile fireBall = new GameObject("FireBall").AddComponent<BaseProjectile>();
		fireBall.projData = StaticDataManager.projectileLib.GetProjectileById(FIRE_BALL);
		fireBall.roleOwner = player;
		fireBall.baseATK = player.atk;
		fireBall.critBonus = player.roleAttr.critBonus.current;

		DMGResult result = DamageCalculator.CalculateDMG(fireBall, chief, 1.0f, false);
		// The damage type comes from the projectile's row, not the melee type a role's own strike
		// gets.
		Assert.Equal(DMGResult.ENUM_DMG_Type.E_Fire, result.damageType);
		Assert.Equal(playerAttr.atk - chiefAttr.def, result.damageValue);
		DamageCalculator.RecycleDamageResult(result);

		// With its base fire status set to false the chief resists fire: 7 * 0.5 = 3.5, rounded up
		// to 4.
		chief.roleStatus.SetStatusBaseValue(EnumDefine.ENUM_RoleStatusType.E_CanBeFire, false);
		result = DamageCalculator.CalculateDMG(fireBall, chief, 1.0f, false);
		Assert.Equal(Mathf.Ceil((playerAttr.atk - chiefAttr.def) * 0.5f), result.damageValue);
		DamageCalculator.RecycleDamageResult(result);

		// The crit and the resistance multiply together: 7 * 1.5 * 0.5 = 5.25, rounded up to 6.
		result = DamageCalculator.CalculateDMG(fireBall, chief, 1.0f, true);
		Assert.Equal(Mathf.Ceil((playerAttr.atk - chiefAttr.def) * playerAttr.critBonus * 0.5f), result.damageValue);
		DamageCalculator.RecycleDamageResult(result);

		// Once restored, the hit is back to the plain difference of attack and defence.
		chief.roleStatus.RestoreBaseStatusValue(EnumDefine.ENUM_RoleStatusType.E_CanBeFire);
		result = DamageCalculator.CalculateDMG(fireBall, chief, 1.0f, false);
		Assert.Equal(playerAttr.atk - chiefAttr.def, result.damageValue);
		DamageCalculator.RecycleDamageResult(result);
	}

	[Fact]
	public void TheShield_TakesTheHitFirst()
	{
		LoadStaticData();
		StaticData_RoleAttrItem playerAttr = StaticDataManager.roleAttrLib.GetAttrItemById(PLAYER);
		StaticData_RoleAttrItem chiefAttr = StaticDataManager.roleAttrLib.GetAttrItemById(GOBLIN_CHIEF);
		CombatRole player = MakeRole(PLAYER);
		CombatRole chief = MakeRole(GOBLIN_CHIEF);
		chief.roleAttr.AdjustShield(3);

		// The assertions need this strike to deal at least 3, or the shield would not be used up.
		float dealt = Strike(player, chief, false);

		Assert.Equal(0, chief.roleAttr.curShield);
		// A strike of 7 empties the shield of 3, and only the remaining 4 reaches HP.
		Assert.Equal(chiefAttr.maxHP - (dealt - 3), chief.roleAttr.curHP);
	}

	[Fact]
	public void AStatusAdjustedWithPriority_HoldsAgainstPlainChanges_UntilRestored()
	{
		LoadStaticData();
		CombatRole chief = MakeRole(GOBLIN_CHIEF);

		// A priority of 999 pins the flag, so the plain assignment on the next line leaves it
		// false.
		chief.roleStatus.canAttack.AdjustStatus(false, 999);
		chief.roleStatus.canAttack.curStatus = true;
		Assert.False(chief.roleStatus.canAttack.curStatus);

		chief.roleStatus.canAttack.RestoreStatus();
		Assert.True(chief.roleStatus.canAttack.curStatus);
		chief.roleStatus.canJump.curStatus = false;
		// Returns every flag to the base value MakeRole gave it; canBreak had no base of true to
		// go back to.
		chief.roleStatus.RestoreAllStatus();
		Assert.True(chief.roleStatus.canJump.curStatus);
		Assert.False(chief.roleStatus.canBreak.curStatus);
	}

	const int REVIVE_DEBUFF = Config.BUFF_REVIVEDEBUFF;	// max HP lowered while it lasts
	const int UNHITABLE = Config.BUFF_UNHITABLE;	// a temporary passive for its duration
	const int ATK_POTION = Config.PASSIVEID_ATK_LV1;	// the passive that buff lends
	const int WEAKENING_BLADE = 3064001;	// on hitting roles, gives them the revive debuff

	// A role as MakeRole gives it, with the buff and passive managers that InitRole gives it and the PhotonView that
	// the game's roles carry for their RPCs.
	static CombatRole MakeNetworkRole(int id)
	{
		CombatRole role = MakeRole(id);
		role.gameObject.AddComponent<PhotonView>();
		role.roleName = StaticDataManager.roleLib.GetRoleItemById(id).roleName;
		role.buffManager = new BuffManager();
		role.buffManager.InitBuffManager(role);
		role.passiveManager = new RolePassiveManager();
		role.passiveManager.InitPassiveManager(role);
		return role;
	}

	// What the roles' buffs and passives need of the shared world, made for one test and put back after it: Photon's
	// offline room (the RPCs run in it and a role's passives listen only where isMine), a CombatFieldInfo for the
	// passive manager to compare the owner with its main player, and passive levels to read (all at level 0).
	internal sealed class CombatScene : IDisposable
	{
		/// <summary>
		/// Field initializers run before the constructor body, so these record the Photon state
		/// from before this scene changed it.
		/// </summary>
		readonly bool wasOffline = PhotonNetwork.offlineMode;
		readonly bool wasInRoom = PhotonNetwork.connectionStateDetailed == ClientState.Joined;
		/// <summary>
		/// Kept so that Dispose can put back whatever was there before, including null.
		/// </summary>
		readonly RuntimeData_Passive otherPassiveData = RuntimeDataManager.passiveData;
		readonly CombatFieldInfo fieldInfo;
		readonly List<GameObject> made = new List<GameObject>();

		public CombatScene()
		{
			LoadStaticData();
			PhotonNetwork.offlineMode = true;
			// Joins only when not already in a room; Dispose resets the mode only in that case.
			if (!wasInRoom) PhotonNetwork.JoinRandomRoom();
			if (RuntimeDataManager.passiveData == null) RuntimeDataManager.passiveData = new RuntimeData_Passive();
			// An existing CombatFieldInfo is used as it is; only one made here is cleared in
			// Dispose, and only while it is still the instance.
			if (CombatFieldInfo.instance == null)
			{
				fieldInfo = new GameObject("CombatFieldInfo").AddComponent<CombatFieldInfo>();
				made.Add(fieldInfo.gameObject);
			}
		}

		public CombatRole Role(int id)
		{
			CombatRole role = MakeNetworkRole(id);
			made.Add(role.gameObject);
			return role;
		}

		public T Made<T>(T obj) where T : Component
		{
			made.Add(obj.gameObject);
			return obj;
		}

		public void Dispose()
		{
			// DestroyImmediate, because a Destroy takes effect only at the end of a frame, and
			// these tests never run one.
			foreach (GameObject go in made) UnityEngine.Object.DestroyImmediate(go);
			if (fieldInfo != null && CombatFieldInfo.instance == fieldInfo) CombatFieldInfo.instance = null;
			RuntimeDataManager.passiveData = otherPassiveData;
			// Only a scene that joined the room itself resets the mode: it is turned off, then on
			// again if it was on before the scene.
			if (!wasInRoom)
			{
				PhotonNetwork.offlineMode = false;
				if (wasOffline) PhotonNetwork.offlineMode = true;
			}
		}
	}

	[Fact]
	public void TheReviveDebuff_LowersMaxHP_WhileOn_AndGivesItBackWhenRemoved()
	{
		using (CombatScene scene = new CombatScene())
		{
			StaticData_RoleAttrItem chiefAttr = StaticDataManager.roleAttrLib.GetAttrItemById(GOBLIN_CHIEF);
			CombatRole chief = scene.Role(GOBLIN_CHIEF);

			// a stack for each point of max HP it takes
			CombatFieldUtils.AddBuff(chief, chief, REVIVE_DEBUFF, 20);

			Assert.Single(chief.buffManager.buffList);
			Assert.Equal(REVIVE_DEBUFF, chief.buffManager.buffList[0].buffData.buffId);
			Assert.Equal(chiefAttr.maxHP - 20, chief.roleAttr.curMaxHP);
			// A lowered maximum clamps the current HP: a chief on 100/100 goes to 80/80.
			Assert.Equal(chiefAttr.maxHP - 20, chief.roleAttr.curHP);

			// a second adding stacks on the first
			CombatFieldUtils.AddBuff(chief, chief, REVIVE_DEBUFF, 20);
			Assert.Single(chief.buffManager.buffList);
			// The second stack keeps the single buff entry and takes another 20, leaving 60 max
			// HP.
			Assert.Equal(chiefAttr.maxHP - 40, chief.roleAttr.curMaxHP);

			chief.photonView.RPC("RemoveBuffByIdNetwork", PhotonTargets.All, REVIVE_DEBUFF);

			Assert.Empty(chief.buffManager.buffList);
			Assert.Equal(chiefAttr.maxHP, chief.roleAttr.curMaxHP);
			// A raised maximum comes with as much HP for a living role, so 60/60 goes back to
			// 100/100.
			Assert.Equal(chiefAttr.maxHP, chief.roleAttr.curHP);

			// a role given full debuff resistance shrugs it off
			chief.AdjustAttrNetwork(EnumDefine.ENUM_CombatFieldAttrType.E_DebuffResist, 100f, EnumDefine.ENUM_AttrChangeSource.E_Equip);
			CombatFieldUtils.AddBuff(chief, chief, REVIVE_DEBUFF, 20);
			Assert.Empty(chief.buffManager.buffList);
		}
	}

	[Fact]
	public void TheUnhitableBuff_LendsItsPassive_UntilItsTimeRunsOut()
	{
		using (CombatScene scene = new CombatScene())
		{
			StaticData_RoleAttrItem playerAttr = StaticDataManager.roleAttrLib.GetAttrItemById(PLAYER);
			StaticData_RoleAttrItem chiefAttr = StaticDataManager.roleAttrLib.GetAttrItemById(GOBLIN_CHIEF);
			StaticData_BuffItem buffData = StaticDataManager.buffLib.GetBuffById(UNHITABLE);
			CombatRole player = scene.Role(PLAYER);
			CombatRole chief = scene.Role(GOBLIN_CHIEF);

			CombatFieldUtils.AddBuff(player, player, UNHITABLE, 1);

			Assert.Single(player.passiveManager.tempPassiveList);
			Assert.Equal(ATK_POTION, player.passiveManager.tempPassiveList[0].passiveData.passiveId);
			// The lent passive's +2 attack shows up in the hit.
			Assert.Equal(playerAttr.atk + 2 - chiefAttr.def, Strike(player, chief, false));

			// the role's frames move its buffs on by the game's time, as CombatRole.Update does
			float half = buffData.buffDuration * 0.5f;
			player.buffManager.Update(half);
			Assert.Single(player.buffManager.buffList);
			// The extra 0.01 pushes the summed time past the duration, so the test does not rest
			// on whether a buff ends at exactly its duration.
			player.buffManager.Update(half + 0.01f);

			Assert.Empty(player.buffManager.buffList);
			Assert.Empty(player.passiveManager.tempPassiveList);
			// Once the buff ends, its temporary passive's attack bonus goes with it.
			Assert.Equal(playerAttr.atk - chiefAttr.def, Strike(player, chief, false));
		}
	}

	[Fact]
	public void AWeakeningBlade_WeakensTheRolesItsBearerHits_UntilItIsTakenOff()
	{
		using (CombatScene scene = new CombatScene())
		{
			StaticData_RoleAttrItem chiefAttr = StaticDataManager.roleAttrLib.GetAttrItemById(GOBLIN_CHIEF);
			CombatRole player = scene.Role(PLAYER);
			CombatRole chief = scene.Role(GOBLIN_CHIEF);
			CombatRole other = scene.Role(GOBLIN_CHIEF);

			player.photonView.RPC("OnAddPassiveNetwork", PhotonTargets.All, WEAKENING_BLADE, 1, false);
			Assert.IsType<RolePassiveItem_AddBuffByTrigger>(Assert.Single(player.passiveManager.passiveList));
			Assert.Empty(chief.buffManager.buffList);

			// what the skill listeners call when a strike lands
			player.OnHitRoles(new List<CombatRole> { chief }, 1.0f);

			Assert.Equal(REVIVE_DEBUFF, Assert.Single(chief.buffManager.buffList).buffData.buffId);
			// One stack of the revive debuff takes one point of max HP.
			Assert.Equal(chiefAttr.maxHP - 1, chief.roleAttr.curMaxHP);
			// The debuff goes on the role that was hit, never on the bearer.
			Assert.Empty(player.buffManager.buffList);

			player.photonView.RPC("OnRemovePassiveNetwork", PhotonTargets.All, WEAKENING_BLADE, false);
			Assert.Empty(player.passiveManager.passiveList);
			// A second, fresh chief, so the debuff already on the first one cannot mask the
			// result.
			player.OnHitRoles(new List<CombatRole> { other }, 1.0f);

			Assert.Empty(other.buffManager.buffList);
			Assert.Equal(chiefAttr.maxHP, other.roleAttr.curMaxHP);
		}
	}

	[Fact]
	public void TheShippedZoneGroup_FiresWhenThePlayerHasEntered_RaisingTheBlockerAndOpeningTheNextGroup()
	{
		using (CombatScene scene = new CombatScene())
		{
			// the zone as its scene holds it, not yet awake (its Awake hands it to a GameStarter), with blocker 1
			GameObject zoneObject = new GameObject("Zone");
			// Components added to an inactive GameObject do not get Awake until it is activated,
			// so no GameStarter is involved.
			zoneObject.SetActive(false);
			CombatField_Zones zone = scene.Made(zoneObject.AddComponent<CombatField_Zones>());
			// Names the shipped trigger-event group that InitZone loads.
			zone.triggerEventId = "1001";
			zone.zoneData = new CombatField_ZoneData();
			// Empty lists, so that InitZone has something to walk.
			zone.zoneData.unactiveAreaList = new List<CombatField_ZoneAreaItem>();
			zone.zoneData.leaveZoneList = new List<CombatField_ZoneItem_Leave>();
			SceneObject_Blocker blocker = scene.Made(new GameObject("Blocker").AddComponent<SceneObject_Blocker>());
			blocker.uniqueId = 1;
			blocker.aniController = blocker.gameObject.AddComponent<Spine.Unity.SkeletonAnimation>();
			// The blocker the group's event is expected to raise; it starts inactive.
			zone.existBlockerList = new List<SceneObject_Blocker> { blocker };

			zone.InitZone();

			List<ZoneTriggerEventGroup> groups = zone.teManager.groupList;
			// The shipped group has two entries, and only the first is active at the start.
			Assert.Equal(2, groups.Count);
			Assert.True(groups[0].isActived);
			Assert.False(groups[1].isActived);
			Assert.IsType<CombatField_Zone_Trigger_PlayerEnterFinished>(Assert.Single(groups[0].triggerList));
			Assert.Null(zone.Event_OnAllEnemyDie);
			Assert.False(blocker.isActive);

			// what the zone raises when the player's walk into it ends (CombatField_Zones.OnPlayerEnter)
			zone.Event_OnPlayerEnterFinished();

			Assert.True(blocker.isActive);
			Assert.Equal("Start", blocker.aniController.state.Tracks.Items[0].Animation.Name);
			Assert.False(groups[0].isActived);
			// Once fired, the first group is inactive and its listener is gone, while the second
			// group now listens for every enemy dying.
			Assert.Null(zone.Event_OnPlayerEnterFinished);
			Assert.True(groups[1].isActived);
			Assert.NotNull(zone.Event_OnAllEnemyDie);
		}
	}
}
