using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Combat in a level that a test builds (TestLevel): the prefabs that the combat code loads by path (a role, its model,
// a projectile, dropped loot, a chest, a shop's shelf, the effects it looks into), and the rows that the code names:
// enough equipment for a shop, the boss's portrait, the buffs of a spawned enemy and a summon, the HP bottle's drink
// and the shipped zone group's end of the run. Spine has no events here: where an animation's event would drive the
// code, the test calls the listener's handler for it; with no bones the hit boxes stay at the origin, so a hit lands.
public class CombatLevelTests
{
	const string SHOP_SHELF = "<Event Type=\"E_SpawnSingleItem\" isNeedBuy=\"1\" isGoldPrice=\"1\" adjustLootLevel=\"0\" randomStr=\"[E_EquipWPN:10][E_EquipArmor:10]\" spawnPos=\"{0}:2\" />";

	static T Single<T>(Level level) where T : ActiveObject_Base
	{
		return Assert.Single(level.zone.activeObjectList.OfType<T>());
	}

	[Fact]
	public void AZoneEnemy_IsMadeWithItsModel_SpotsThePlayer_AndTheArrowHeShootsHitsIt()
	{
		using (Level level = TestLevel.Open("1001", TestLevel.GOBLIN))
		{
			CombatRole goblin = Assert.Single(level.Enemies);
			Assert.Equal("Enemy(Clone)", goblin.name);
			Assert.IsType<SkillListener_GoblinFighter>(goblin.modelManager.skillListener);

			// its AI sees the player within its alarm range: the alert mark plays over it, then it runs at him
			level.Frames(1);
			Assert.IsType<State_Alarm>(goblin.roleStateMachine.CurrentState);
			Animator mark = Object.FindObjectsOfType<Animator>().Single(a => a.name == "Effect_AttentionMark(Clone)");
			Assert.True(mark.GetCurrentAnimatorStateInfo(0).IsName("AttentionStart"));
			bool ran = false;
			for (int frame = 0; frame < 45; frame++)
			{
				level.Frames(1);
				ran |= goblin.roleStateMachine.CurrentState is State_Run;
			}
			Assert.True(ran);
			Assert.Same(level.player, goblin.aiTargetRole);

			// the player's listener shoots ProjectileLib 4001; its flight's hit event lands (the boxes at the origin) and hurts the goblin
			float hp = goblin.roleAttr.curHP;
			level.player.modelManager.skillListener.Skill_CreateProjectile(1f, 4001);
			BaseProjectile arrow = Object.FindObjectsOfType<BaseProjectile_Linear>().Single();
			level.Frames(31);	// its start animation played, it flies
			Assert.True(arrow.isAlive);
			Assert.IsType<ProjectileSkillListener_Arrow_Hitfly>(arrow.modelManager.skillListener).OnHit();
			Assert.True(goblin.roleAttr.curHP < hp);
			Assert.False(arrow.isAlive);	// the arrow ends on its hit

			// an arrow whose shooter is unknown still deals the extra damage a passive put on it
			hp = goblin.roleAttr.curHP;
			BaseProjectile stray = CombatFieldUtils.SpawnProjectile(StaticDataManager.projectileLib.GetProjectileById(4001), level.player.teamType, 0, 1f, 1f, false, false, Vector3.zero, Vector3.right, 0f, 1f);
			stray.photonView.RPC("SetExtra", PhotonTargets.All, DMGResult.ENUM_DMG_Type.E_Fire, 10f, Config.BUFF_REVIVEDEBUFF, 1, "Effects/Buff/Effect_Heal01");
			level.Frames(31);
			((ProjectileSkillListener_Arrow_Hitfly)stray.modelManager.skillListener).OnHit();
			Assert.True(goblin.roleAttr.curHP < hp - 1);

			// ProjectileLib 4002 flies on a curve
			level.player.modelManager.skillListener.Skill_CreateProjectile(1f, 4002);
			BaseProjectile fireBall = Object.FindObjectsOfType<BaseProjectile_Curve>().Single();
			Assert.IsType<ProjectileSkillListener_Bomb>(fireBall.modelManager.skillListener);
			float startX = fireBall.transform.position.x;
			level.Frames(5);
			Assert.True(fireBall.transform.position.x > startX);
		}
	}

	[Fact]
	public void KillingAnEnemy_DropsItsLoot_ThePlayerWalksOverTheGoldAndSouls_AndPicksUpTheOreAndASword()
	{
		Vector2[] drops = { new Vector2(Config.LOOTID_GOLD, 3), new Vector2(Config.LOOTID_SOUL, 2) };	// besides the goblin's own
		using (Level level = TestLevel.Open(drops, null, TestLevel.GOBLIN))
		{
			CombatRole goblin = Assert.Single(level.Enemies);
			goblin.TakeDamage(-999, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.right);
			level.Frames(60);	// hit flying, it lands and dies
			Assert.Empty(level.Enemies);
			List<LootItem> loot = level.zone.activeObjectList.OfType<LootItem>().ToList();
			Assert.All(loot, l => Assert.NotNull(l.modelManager));
			for (int frame = 0; frame < 300 && !loot.All(l => l.isActive); frame++) level.Frames(1);	// it lands

			// the player walks over the gold and the souls: they are taken, and the gather's dots fly to the counters
			int gold = level.player.gold, souls = level.player.soul;
			level.Move(Vector2.right, 5);
			Assert.True(level.player.gold > gold);
			Assert.True(level.player.soul > souls);
			int dots = Object.FindObjectsOfType<UI_ResourceGather_MovingDot>().Count(d => d.gameObject.activeInHierarchy);
			Assert.True(dots > 0);
			level.Frames(60);
			Assert.True(Object.FindObjectsOfType<UI_ResourceGather_MovingDot>().Count(d => d.gameObject.activeInHierarchy) < dots);

			// the rest needs the pick button: the input panel names what is in reach, and a press takes it, the ore
			// into the inventory
			List<LootItem> ore = loot.Where(l => l.itemData.itemId == 1081001).ToList();
			Assert.NotEmpty(ore);
			for (int press = 0; press < 10 && loot.Any(l => l != null && l.isActive); press++)
			{
				level.Move(Vector2.left, 3);
				Assert.Equal(((LootItem)level.player.curActiveObject).itemData.itemName, UIManager.instance.combatfieldPanel.inputPanel.lootObjName.text);
				level.Pick();
			}
			Assert.DoesNotContain(loot, l => l != null && l.isActive);
			Assert.Equal(ore.Count, level.player.inventory.inventoryDic[1081001]);

			// a sword on the ground (as a swapped weapon lies): the player walks to it and takes it up
			MultiPlay_Logic.instance.photonView.RPC("OnSpawnLootEquipment", PhotonTargets.MasterClient, 50101002, level.player.position, "", 0f);
			LootItem_Equipment sword = Single<LootItem_Equipment>(level);
			for (int frame = 0; frame < 300 && !sword.isActive; frame++) level.Frames(1);
			level.Move(Vector2.left, 3);
			level.Pick();
			Assert.Equal(50101002, level.player.equipManager.weaponData.equipId);
		}
	}

	[Fact]
	public void NextToAChest_TheInputPanelShowsItsName_AndThePickButtonOpensIt()
	{
		string chestGroup = "<Root><Group UniqueId=\"1\" IsActiveWhileInit=\"1\" IsRepeat=\"0\"><Triggers><Trigger Type=\"E_PlayerEnterFinished\" /></Triggers>"
			+ "<Events><Event Type=\"E_SpawnTreasureChest\" isBossChest=\"0\" spawnPos=\"1:0\" /></Events></Group></Root>";
		using (Level level = TestLevel.Open(chestGroup))
		{
			ActiveObject_Chest chest = Single<ActiveObject_Chest>(level);
			level.Move(Vector2.right, 3);
			Assert.Equal("Chest", UIManager.instance.combatfieldPanel.inputPanel.activeObjName.text);

			level.Pick();
			Assert.False(chest.isActive);
			Assert.Equal("Open", chest.modelManager.aniController.state.Tracks.Items[0].Animation.Name);
			level.Frames(30);
			Assert.NotEmpty(level.zone.activeObjectList.OfType<LootItem>());
		}
	}

	[Fact]
	public void AShopsShelves_EachGetADifferentPieceOfEquipment_WithItsPrice()
	{
		// a shop with more shelves than unlocked equipment never finishes stocking (ActiveObject_SingleItem.InitObject)
		TestWorld.LoadTables();
		Assert.True(Config.EQUIPMENT_INITUNLOCK.Length >= 6);
		string shop = "<Root><Group UniqueId=\"1\" IsActiveWhileInit=\"1\" IsRepeat=\"0\"><Triggers><Trigger Type=\"E_PlayerEnterFinished\" /></Triggers><Events>"
			+ string.Concat(Enumerable.Range(0, 6).Select(i => string.Format(SHOP_SHELF, i - 3))) + "</Events></Group></Root>";
		using (Level level = TestLevel.Open(shop))
		{
			List<ActiveObject_SingleItem> shelves = level.zone.activeObjectList.OfType<ActiveObject_SingleItem>().ToList();
			Assert.Equal(6, shelves.Count);
			Assert.Equal(6, shelves.Select(s => s.itemData.itemId).Distinct().Count());
			Assert.Equal(4, shelves.Count(s => s.itemData.itemType == EnumDefine.ENUM_ItemType.E_EquipWPN));
			Assert.All(shelves, s => Assert.Equal(s.itemData.goldPrice.ToString(), s.priceText.text));
		}
	}

	[Fact]
	public void AShopsShelf_SellsItsItemByThePickButton_ForGoldOrSouls_AndRefusesTooLittle()
	{
		string shop = "<Root><Group UniqueId=\"1\" IsActiveWhileInit=\"1\" IsRepeat=\"0\"><Triggers><Trigger Type=\"E_PlayerEnterFinished\" /></Triggers><Events>"
			+ string.Format(SHOP_SHELF, 1) + string.Format(SHOP_SHELF.Replace("isGoldPrice=\"1\"", "isGoldPrice=\"0\""), 2) + "</Events></Group></Root>";
		using (Level level = TestLevel.Open(shop))
		{
			UI_Controller_Input input = UIManager.instance.combatfieldPanel.inputPanel;
			List<ActiveObject_SingleItem> shelves = level.zone.activeObjectList.OfType<ActiveObject_SingleItem>().ToList();
			ActiveObject_SingleItem goldShelf = shelves[0], soulShelf = shelves[1];
			int goldPrice = goldShelf.itemData.goldPrice * level.player.shopDiscount / 100;
			int soulPrice = soulShelf.itemData.soulPrice * level.player.shopDiscount / 100;
			Assert.Equal(0, level.player.gold);
			Assert.Equal(0, level.player.soul);

			// next to the shelf the input panel shows its goods; with no gold the pick button takes nothing
			level.Move(Vector2.right, 3);
			Assert.Equal(goldShelf.itemData.itemName, input.equipDetailPanel.equipNameText.text);
			level.Pick();
			Assert.True(goldShelf.isActive);
			Assert.Equal(goldPrice.ToString(), goldShelf.priceText.text);

			// with its price in gold (as picked up in the level) the press buys it
			level.player.photonView.RPC("AdjustGoldNetwork", PhotonTargets.All, goldPrice + 5);
			level.Move(Vector2.left, 3);
			level.Pick();
			Assert.False(goldShelf.isActive);
			Assert.Equal("SOLD", goldShelf.priceText.text);
			Assert.Equal(5, level.player.gold);
			Assert.Contains(goldShelf.itemData.itemId, Worn(level.player));

			// the next shelf asks for souls
			level.player.photonView.RPC("AdjustSoulNetwork", PhotonTargets.All, soulPrice);
			level.Move(Vector2.right, 3);
			Assert.Equal(soulShelf.itemData.itemName, input.equipDetailPanel.equipNameText.text);
			level.Pick();
			Assert.False(soulShelf.isActive);
			Assert.Equal(0, level.player.soul);
			Assert.Equal(5, level.player.gold);
			Assert.Contains(soulShelf.itemData.itemId, Worn(level.player));
		}
	}

	static int[] Worn(CombatRole player)
	{
		return new[] { player.equipManager.weaponData.itemId, player.equipManager.armorData.itemId };
	}

	[Fact]
	public void TheBossShow_ShowsTheChiefsPortraitAndName_AndGivesInputBackAtItsEnd()
	{
		string boss = "<Root><Group UniqueId=\"1\" IsActiveWhileInit=\"1\" IsRepeat=\"0\"><Triggers><Trigger Type=\"E_PlayerEnterFinished\" /></Triggers>"
			+ "<Events><Event Type=\"E_ShowBoss\" bossId=\"2002\" /></Events></Group></Root>";
		using (Level level = TestLevel.Open(boss, TestLevel.GOBLIN_CHIEF))
		{
			Assert.IsType<SkillListener_Goblin_Axe_Elite>(Assert.Single(level.Enemies).modelManager.skillListener);
			UI_ShowBoss panel = UIManager.instance.showBossPanel;
			Assert.True(panel.gameObject.activeSelf);
			Assert.Equal("Goblin chief", panel.bossName.text);
			Assert.Equal(Vector3.one, panel.bossPortrait.transform.localScale);
			Assert.False(PlayerInput.canGetInput);

			panel.OnAniEnd();	// the show's animation event

			Assert.True(PlayerInput.canGetInput);
			Assert.Equal(1f, Time.timeScale);
		}
	}

	[Fact]
	public void TheRowsTheCodeNames_SlowASpawnedEnemy_GuardASummon_AndTheHPBottleIsDrunk()
	{
		using (Level level = TestLevel.Open())
		{
			// an enemy spawned while the player has the frozen-enemy passive starts slowed for a while
			level.player.frozenBuffCount = 1;
			CombatRole goblin = CombatFieldUtils.CreateCombatRole(TestLevel.GOBLIN, TestLevel.GOBLIN_AI, TestLevel.GOBLIN, 0, Vector3.zero, EnumDefine.ENUM_TeamType.E_Enemy, null);
			Assert.Equal(2061007, Assert.Single(goblin.buffManager.buffList).buffData.buffId);
			Assert.Equal(80f, goblin.roleAttr.moveSpeed.current);
			goblin.buffManager.Update(3.01f);
			Assert.Equal(100f, goblin.roleAttr.moveSpeed.current);

			// the follow pet comes with its summon buff
			CombatRole pet = CombatFieldUtils.SpawnFollowPetForRole(1, level.player);
			Assert.Equal(2001002, Assert.Single(pet.buffManager.buffList).buffData.buffId);
			Assert.Equal(100f, pet.roleAttr.def.current);
			Assert.IsType<SkillListener_Slime>(pet.modelManager.skillListener);

			// the run starts with an empty HP bottle of the config's size; its key starts the drink, its animation's event
			// drinks it
			Assert.Equal("0/" + Config.BASE_MAXHPBOTTLE, UIManager.instance.combatfieldPanel.inputPanel.hpbottleText.text);
			level.player.TakeDamage(-50, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.right);
			level.player.OnSetHPBottle(60);
			float hp = level.player.roleAttr.curHP;
			int drink = Mathf.CeilToInt(level.player.roleAttr.curMaxHP * 0.1f);
			UIManager.instance.combatfieldPanel.inputPanel.BTNCallback_OnKeyDown(Config.ACTION_USEHPBOTTLE);
			UIManager.instance.combatfieldPanel.inputPanel.BTNCallback_OnKeyUp(Config.ACTION_USEHPBOTTLE);
			Assert.Equal(Config.ACTION_USEHPBOTTLE, Assert.IsType<State_Action>(level.player.roleStateMachine.CurrentState).actionName);
			level.player.modelManager.skillListener.DoActionParam();

			Assert.Equal(hp + drink, level.player.roleAttr.curHP);
			Assert.Equal(60 - drink, level.player.curHPBottle);
		}
	}
}
