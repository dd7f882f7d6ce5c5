// The game's shared enums. Where a table stores a number (cast to the enum) the member order below is the
// order the shipped tables use; where a table or config stores the member's name, it is parsed with Enum.Parse.
namespace EnumDefine
{
	public enum ENUM_Lanaguage
	{
		E_ZHCN,
		E_EN,
		E_JPN
	}

	// (int)curDifficuty indexes StaticData_SceneItem.difList, and 0 is the normal run
	public enum ENUM_Difficuty
	{
		E_Normal,
		E_Hard,
		E_Onelife
	}

	// sent over the network as an int (CombatRole.InitRole)
	public enum ENUM_TeamType
	{
		E_None,
		E_Ally,
		E_Enemy,
		E_Neutral,
		E_NoBody,
		E_CombatCamp02_2 = 102	// the vampires' summons pass it as the mission number, where the other summons pass 102
	}

	// EquipmentLib column 8; the weapon meshes number sword 01, twohand 02, bow 03
	public enum ENUM_EquipType
	{
		E_Armor,
		E_Weapon_Sword,
		E_Weapon_TwoHand,
		E_Weapon_Bow,
		E_Weapon_Spear,
		E_Weapon_Staff,
		E_Weapon_Hammer,
		E_Weapon_Dagger,
		E_Weapon_Shield
	}

	// LootItemLib column 10; loot strings name them ("[E_Gold:3]")
	public enum ENUM_ItemType
	{
		E_Gold,
		E_Soul,
		E_FoodPick,
		E_FoodUnpick,
		E_BottleFood,
		E_Buff,
		E_Action,
		E_AttrPassive,
		E_Passive,
		E_EquipWPN,
		E_EquipArmor,
		E_EquipSkill,
		E_Resource,
		E_Key
	}

	// LootItemLib column 11
	public enum ENUM_ItemUseType
	{
		E_Key,
		E_Gold,
		E_Soul,
		E_RoleResChange,
		E_Action,
		E_Passive,
		E_EquipWPN,
		E_EquipArmor,
		E_AddResource,
		E_Resource
	}

	// LootItemLib column 7
	public enum ENUM_ItemSlotType
	{
	}

	// ProjectileLib column 3
	public enum ENUM_ProjectileType
	{
		E_Linear,
		E_Curve,
		E_Follow
	}

	// AchievementLib column 3
	public enum ENUM_AchievementType
	{
		E_FinishLevel,
		E_UnlockItem,
		E_WeaponFinishGame,
		E_UnlockHairStyle,
		E_UnlockWeaponType,
		E_UnlockTalentId,
		E_EquipPassive,
		E_UpgradePassiveItem,
		E_UpgradeWeapon,
		E_UnlockPet,
		E_KillRole,
		E_OtherAchieveFinish,
		E_TalentCount,
		E_FinishDailyMission,
		E_WishPool
	}

	// DailyMissionLib column 3
	public enum ENUM_DailyMissionType
	{
		E_KillRole,
		E_UpgradeEquip,
		E_UpgradePassiveItem,
		E_UpgradeTalent,
		E_WishPool
	}

	// parsed by name from the passive, talent, buff and enchant strings
	public enum ENUM_CombatFieldAttrType
	{
		E_MaxHPValue,
		E_BaseATK,
		E_PercentATK,
		E_BaseDEF,
		E_Crit,
		E_CritBonus,
		E_MoveSpeed,
		E_Cooldown,
		E_ATKSpeed,
		E_Blood,
		E_DebuffResist
	}

	public enum ENUM_AttrChangeSource
	{
		E_Equip,
		E_Passive,
		E_Talent,
		E_Buff
	}

	// BuffLib column 4, by name
	public enum ENUM_CombatFieldBuffType
	{
		E_AttrChange,
		E_HPChange,
		E_TempPassive
	}

	// by name, in BuffLib column 8 and the passives' effect strings
	public enum ENUM_RoleEffectSlotType
	{
		E_Root,
		E_Foot,
		E_Waist,
		E_Hand,
		E_Weapon,
		E_BodyBlink
	}

	// RolePassiveLib column 9
	public enum ENUM_RolePassiveType
	{
		E_AttrChange,
		E_SetStatus,
		E_AddBuffByTime,
		E_AddBuffByTrigger,
		E_LaunchProjectileByTime,
		E_LaunchProjectileByTrigger,
		E_HitRoles,
		E_HPChangeByTrigger,
		E_SummonSprite,
		E_SetWorldParams,
		E_Revive,
		E_Assassination,
		E_SpawnLoot,
		E_HPBuff
	}

	// RolePassiveLib column 11, by name; an empty entry is E_None
	public enum ENUM_RolePassiveTriggerType
	{
		E_None,
		E_OnHitRole,
		E_OnBeHit,
		E_OnTakeDamage,
		E_OnKillRole,
		E_OnDie,
		E_OnJump,
		E_OnLaunchProjectile,
		E_OnGetCoin,
		E_OnGetSoul,
		E_EnterNewArea,
		E_ActionAnimStart
	}

	// the SetStatus passive's parameter numbers: E_CanSeeSecret is the player's flag, the rest name RoleStatus's flags
	public enum ENUM_RoleStatusType
	{
		E_CanSeeSecret,
		E_CanMove,
		E_CanTurnFace,
		E_CanAttack,
		E_CanJump,
		E_CanBeHit,
		E_CanBeHitBreak,
		E_CanBeHitBack,
		E_CanBeHitFly,
		E_CanTakeDamage,
		E_CanBeFire,
		E_CanBePoison,
		E_CanBeFrozen,
		E_CanBeShock,
		E_CanBreak
	}

	// TalentLib column 4
	public enum ENUM_TalentType
	{
		E_AttrChange,
		E_AddPassive,
		E_WorldParam
	}

	// by name, in the talents' and passives' parameters
	public enum ENUM_WorldParamType
	{
		E_StartCoin,
		E_StartWPN,
		E_StartChest,
		E_StartKey,
		E_StartItem,
		E_StartHeart,
		E_HPBottle,
		E_FoodRestore,
		E_ExtraGold,
		E_ExtraSoul,
		E_Discount,
		E_NoCost,
		E_ShopItem,
		E_ExtraShopChest,
		E_OneMoreChest,
		E_HasKey,
		E_TreasureExitHint,
		E_HPWhenEnterNewArea,
		E_MPWhenEnterNewArea,
		E_EnemyFrozenBuff,
		E_ATKAdjust_Sword,
		E_ATKAdjust_Twohand,
		E_ATKAdjust_Bow
	}

	// SceneLib column 2
	public enum ENUM_SceneFuncType
	{
		E_Common,
		E_Treasure,
		E_Boss,
		E_Shop
	}

	// SceneLib column 3
	public enum ENUM_SceneThemeType
	{
		E_Forest,
		E_Cave,
		E_Graveyard,
		E_Final
	}

	public enum ENUM_HitMovementType
	{
		E_BothPositive,
		E_BothNegative,
		E_SideDepart,
		E_SideGather
	}

	public enum ENUM_SkinType
	{
		E_Hair,
		E_Armor
	}

	public enum ENUM_Dir
	{
		E_Left,
		E_Right,
		E_Top,
		E_Down
	}
}
