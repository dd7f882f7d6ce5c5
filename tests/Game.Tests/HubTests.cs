using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The hub's jobs of issue 11 (passive upgrade, item crafting, purchases), each through its panel's own button, over the
// shipped tables and a first start's saves, in a fresh scene of UIManager with its panels and their parts for each test.
public class HubTests : IDisposable
{
	readonly string otherPersistent = StandInSettings.Get("Application.persistentDataPath");
	readonly string otherReachability = StandInSettings.Get("Application.internetReachability");
	readonly List<GameObject> scene = new List<GameObject>();
	readonly CombatRole_Player mainPlayer;

	public HubTests()
	{
		TestWorld.LoadTables();
		Config.USERLANGUAGE = EnumDefine.ENUM_Lanaguage.E_EN;	// as UI_Language sets it

		// a first start: no saves yet
		if (Directory.Exists(Config.RuntimeData_PersistentPath)) Directory.Delete(Config.RuntimeData_PersistentPath, true);
		RuntimeDataManager.isRemoveSaveData = false;
		RuntimeDataManager.InitRuntimeData();

		// A fresh first scene: UIManager with its panels and their parts, UIUtils, HotUpdate (with the WeChat pay it
		// starts), and the hub's CombatFieldInfo with the main player.
		foreach (MonoBehaviour old in new MonoBehaviour[] { UIManager.instance, UIUtils.instance, CombatFieldInfo.instance })
		{
			if (old != null) UnityEngine.Object.DestroyImmediate(old.gameObject);
		}
		Program.WireSceneParts();
		scene.Add(new GameObject("UIUtils").AddComponent<UIUtils>().gameObject);
		scene.Add(new GameObject("UIManager").AddComponent<UIManager>().gameObject);
		scene.Add(new GameObject("HotUpdate").AddComponent<HotUpdate>().gameObject);
		scene.Add(new GameObject("CombatFieldInfo").AddComponent<CombatFieldInfo>().gameObject);
		mainPlayer = new GameObject("MainPlayer").AddComponent<CombatRole_Player>();
		scene.Add(mainPlayer.gameObject);
		CombatFieldInfo.instance.mainPlayer = mainPlayer;
		Time.timeScale = 1f;
		StandInPlayer.RunFrames(1);
	}

	public void Dispose()
	{
		foreach (GameObject go in scene)
		{
			UnityEngine.Object.DestroyImmediate(go);
		}
		StandInSettings.Set("Application.persistentDataPath", otherPersistent);
		StandInSettings.Set("Application.internetReachability", otherReachability);
	}

	[Fact]
	public void PassiveUpgrade_TheFireBladeGainsItsStar_ForItsSoulsAndSteel()
	{
		UI_PassiveUpgradePanel panel = UIManager.instance.passiveUpgradePanel;
		mainPlayer.SetSoul(150);
		RuntimeDataManager.resouceItemData.AddResource(1081002, 1);

		UIManager.instance.ShowUI_PassiveUpgrade();
		UI_PassiveUpgrade_Item fireBlade = panel.passiveItemList.Single(i => i.curData != null && i.curData.passiveId == 3063001);
		Assert.True(fireBlade.canUpgradeIcon.gameObject.activeSelf);
		Assert.Equal("Hits may set foes on fire (30%)", fireBlade.passiveDesText.text);
		Assert.Equal("????????????", panel.passiveItemList.Single(i => i.curData != null && i.curData.passiveId == 3063002).passiveNameText.text);

		fireBlade.OnBTNCalback_ConfirmUpgrade();
		Assert.True(panel.passiveUpgradeConfirmPanel.activeSelf);
		Assert.Equal("150/100", panel.upgradePriceText.text);
		UI_LootItemIcon steel = panel.itemIconRoot.GetComponentInChildren<UI_LootItemIcon>();
		Assert.Equal("Steel", steel.nameText.text);
		Assert.Equal("1/1", steel.storageCountText.text);

		panel.BTNCallback_OnUpgrade();

		Assert.Equal(1, RuntimeDataManager.passiveData.GetPassiveLevel(3063001));
		Assert.Equal(50, mainPlayer.soul);
		Assert.Equal(0, RuntimeDataManager.resouceItemData.GetResourceCount(1081002));
		Assert.False(panel.passiveUpgradeConfirmPanel.activeSelf);
		Assert.Equal("Hits may set foes on fire (40%)", fireBlade.passiveDesText.text);
		Assert.True(fireBlade.passiveStarList[0].gameObject.activeSelf);
		Assert.False(fireBlade.canUpgradeIcon.gameObject.activeSelf);	// one star is all it has
	}

	[Fact]
	public void ItemCraft_SteelIsMadeOfIronOre_AndIronOreOfNothing()
	{
		UI_ItemCrafter_CraftDetail panel = UIManager.instance.itemCraft_Craft_Panel;
		mainPlayer.SetSoul(30);
		RuntimeDataManager.resouceItemData.AddResource(1081001, 3);

		// as a material's icon opens it
		UIManager.instance.ShowUI_ShowItemCraft_Craft(1081002);
		Assert.Equal("Steel", panel.itemNameText.text);
		Assert.True(panel.craftGroupGO.activeSelf);
		Assert.False(panel.cantCraftHintGO.activeSelf);
		Assert.Equal("20", panel.craftSoulCostText.text);
		Assert.Equal("3/2", panel.craftMatRoot.GetComponentInChildren<UI_LootItemIcon>().storageCountText.text);

		panel.OnBTNCallback_Craft();

		Assert.Equal(1, RuntimeDataManager.resouceItemData.GetResourceCount(1081002));
		Assert.Equal(1, RuntimeDataManager.resouceItemData.GetResourceCount(1081001));
		Assert.Equal(10, mainPlayer.soul);
		StandInPlayer.RunFrames(Mathf.CeilToInt(1f / Time.deltaTime) + 1);
		Assert.True(panel.craftResultGO.activeSelf);
		Assert.Equal("1", panel.discraftResultMatRoot.GetComponentInChildren<UI_LootItemIcon>().storageCountText.text);

		// one ore left: a second one is not made
		panel.OnBTNCallback_Craft();
		Assert.Equal(1, RuntimeDataManager.resouceItemData.GetResourceCount(1081002));
		Assert.Equal(1, RuntimeDataManager.resouceItemData.GetResourceCount(1081001));

		UIManager.instance.ShowUI_ShowItemCraft_Craft(1081001);
		Assert.False(panel.craftGroupGO.activeSelf);
		Assert.True(panel.cantCraftHintGO.activeSelf);
	}

	[Fact]
	public void Purchases_OfTheHairTheStaffAndAPromotionPack_AreAnsweredUnpaid()
	{
		StandInSettings.Set("Application.internetReachability", "ReachableViaLocalAreaNetwork");
		UI_PurchasePanel purchase = UIManager.instance.purchasePanel;

		UIManager.instance.hairSaloonPanel.OnBTNCallback_BuyHair();
		StandInPlayer.RunFrames(2);
		Assert.Equal("Could not buy Unlock hair styles: User Cancelled", purchase.purchaseText.text);

		// the equipment panel's staff toggle shows the staff's price, product 102101 of the config
		UI_EquipmentItem_BuyWeaponType staff = UIManager.instance.equipUpgradepanel.buyWeaponType;
		staff.Update_BuyWeaponType_Confirm(EnumDefine.ENUM_EquipType.E_Weapon_Staff);
		Assert.Equal("¥6", staff.rmbPriceText.text);
		Assert.Equal("Staff", staff.confirmTypeText.text);
		staff.OnBTNCallback_BuyWeaponType();
		StandInPlayer.RunFrames(2);
		Assert.Equal("Could not buy Unlock staff: User Cancelled", purchase.purchaseText.text);

		// the scene's promotion list: the two pets' packs, then the staff's and the dagger's
		UI_PromotionPack pack = UIManager.instance.promotionPackPanel;
		UIManager.instance.ShowUI_PromotionPack(3);
		pack.OnBTNCallback_Buy();
		StandInPlayer.RunFrames(2);
		Assert.Equal("Could not buy Dagger pack: User Cancelled", purchase.purchaseText.text);
		Assert.False(pack.gameObject.activeSelf);

		Assert.True(RuntimeDataManager.equipData.GetEquipTypeLocked(EnumDefine.ENUM_EquipType.E_Weapon_Staff));
		Assert.False(RuntimeDataManager.worldData.isHairUnlocked);
	}
}
