/*
 * Each test opens a hub through TestLevel.OpenHub, whose first argument places the test's NPC in
 * the zone and whose optional second argument runs before entry, where TestPlaySave writes the
 * marker file so the player starts with 500 souls. The player is walked into reach and picks the
 * NPC. The test then checks souls on both the player and RuntimeDataManager.worldData, which panel
 * is open, PlayerInput.canGetInput and the bubble texts. Static UI and world state are shared
 * across hubs, so Dispose deletes the marker after every test and hubs opened without it start at
 * 0 souls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The hub's NPC jobs, in the hub a test builds (TestLevel.OpenHub): the hub scene's NPC objects are the test's, the
// rest is the game's own, reached by the player's walk and pick button. A save that a test-play build left behind (its
// excelDataVER.txt) pays 500 souls on entering the hub, which the NPCs that cost souls are given.
public class HubTests : IDisposable
{
	/// <summary>
	/// Both TestPlaySave and Dispose use this path under Application.persistentDataPath, so a
	/// reward written by one test cannot reach the next.
	/// </summary>
	static string TestPlayMarker { get { return Path.Combine(Application.persistentDataPath, "excelDataVER.txt"); } }

	public void Dispose()
	{
		// xUnit calls Dispose after each test, and File.Delete does not throw when the file is
		// absent, so tests that never wrote the marker also end cleanly.
		File.Delete(TestPlayMarker);
	}

	static void TestPlaySave()
	{
		// Only the file's presence matters to the tests; it must exist before the hub is entered,
		// because the reward is paid on entry.
		File.WriteAllText(TestPlayMarker, "1_0_0");
	}

	static List<string> Bubbles()
	{
		// Tests search this list with Contains or a predicate, so bubble order and unrelated
		// bubbles do not affect them.
		return UIManager.instance.combatfieldPanel.bubbleConversationManager.activeBubbleList.Select(b => b.contentStr.text).ToList();
	}

	// The player walks up to what is in reach; the input panel names it; the pick button touches it.
	static void TouchAndPick(Level level, ActiveObject_Base npc)
	{
		// Every NPC is placed at x = 1, and three steps right bring it into reach; checking
		// curActiveObject before picking makes sure the pick lands on that NPC.
		level.Move(Vector2.right, 3);
		Assert.Same(npc, level.player.curActiveObject);
		// The panel shows the localized name from languageLib, which checks that the UI follows
		// the touched object.
		Assert.Equal(StaticDataManager.languageLib.GetLanaguage(npc.activeObjName), UIManager.instance.combatfieldPanel.inputPanel.activeObjName.text);
		level.Pick();
	}

	[Fact]
	public void EnteringTheHub_PaysATestPlaysReward_AndShowsIt()
	{
		using (Level level = TestLevel.OpenHub(null, TestPlaySave))
		{
			Assert.Equal(500, level.player.soul);
			Assert.Equal(500, RuntimeDataManager.worldData.curMainPlayerSoul);
			Assert.True(UIManager.instance.testPlayRewardPanel.gameObject.activeSelf);
			Assert.Equal("Soul + 500", UIManager.instance.testPlayRewardPanel.totalText.text);
			// The pending reward list is emptied once the reward is paid.
			Assert.Empty(RuntimeDataManager.worldData.testplayRewardList);
		}
	}

	[Fact]
	public void TheDailyGift_GivesItsSoulsOnceADay_AndThenAnswersWithItsWait()
	{
		// the time server, as the content server names it (the storage host's folder on this machine)
		string server = Path.Combine(Path.GetTempPath(), "HubTests_" + Environment.ProcessId);
		Directory.CreateDirectory(server);
		File.WriteAllText(Path.Combine(server, "ReleasetimeServer.txt"), "https://storage.example/time.txt");
		File.WriteAllText(Path.Combine(server, "time.txt"), DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString());
		StandInSettings.Set("WWW.Map", "https://storage.example/=" + server);
		try
		{
			ActiveObject_DailyGift gift = null;
			using (Level level = TestLevel.OpenHub(zone => gift = Level.Npc<ActiveObject_DailyGift>(zone, new Vector3(1f, 0f, 0f))))
			{
				Assert.True(gift.modelGO.activeSelf);
				level.Move(Vector2.right, 3);
				Assert.Same(gift, level.player.curActiveObject);
				level.PressPick();
				Assert.Contains(UnityEngine.Object.FindObjectsOfType<UI_ResourceGather>(), g => g.gameObject.activeInHierarchy);
				// The soul count is checked only after these frames have run.
				level.Frames(31);
				Assert.Equal(Config.DAILYREWARD_COUNT, level.player.soul);
				Assert.Equal(Config.DAILYREWARD_COUNT, RuntimeDataManager.worldData.curMainPlayerSoul);
				Assert.Contains(Bubbles(), b => b.StartsWith("You got " + Config.DAILYREWARD_COUNT + " souls. Next in "));

				level.Move(Vector2.left, 3);
				// A second pick on the same day leaves the souls unchanged and answers with the
				// wait.
				level.Pick();
				Assert.Equal(Config.DAILYREWARD_COUNT, level.player.soul);
				Assert.Contains("No gift yet", Bubbles());
			}
		}
		finally
		{
			// Resetting in finally keeps a failed assert from leaving later tests pointed at a
			// deleted folder.
			StandInSettings.Set("WWW.Map", null);
			Directory.Delete(server, true);
		}
	}

	[Fact]
	public void TheWishingPool_TakesItsSoulsAndDropsTheWishAtThePool_AndRefusesTooFewSouls()
	{
		ActiveObject_WishingPool pool = null;
		using (Level level = TestLevel.OpenHub(zone => pool = Level.Npc<ActiveObject_WishingPool>(zone, new Vector3(1f, 0f, 0f))))
		{
			TouchAndPick(level, pool);
			// With 0 souls the pool panel never opens.
			Assert.False(UIManager.instance.wishingPoolPanel.gameObject.activeSelf);
			Assert.Contains("Not enough souls", Bubbles());
		}
		using (Level level = TestLevel.OpenHub(zone => pool = Level.Npc<ActiveObject_WishingPool>(zone, new Vector3(1f, 0f, 0f)), TestPlaySave))
		{
			UIManager.instance.testPlayRewardPanel.BTNCallback_Close();
			TouchAndPick(level, pool);
			Assert.True(UIManager.instance.wishingPoolPanel.gameObject.activeSelf);
			// Player input stays off while the pool panel and its show run, and the check after
			// the frames shows it is restored.
			Assert.False(PlayerInput.canGetInput);

			UIManager.instance.wishingPoolPanel.OnBTNCallback_Confirm();
			Assert.Equal(500 - Config.WISHINGPOOL_COST, level.player.soul);
			Assert.Equal(500 - Config.WISHINGPOOL_COST, RuntimeDataManager.worldData.curMainPlayerSoul);
			Time.timeScale = 2f;	// 15 frames a game second, as on a slow phone: the show outlasts its 5 s
			try { level.Frames(200); }	// the wish's show, then its loot
			finally { Time.timeScale = 1f; }
			Assert.True(PlayerInput.canGetInput);
			List<LootItem> wish = level.zone.activeObjectList.OfType<LootItem>().ToList();
			Assert.NotEmpty(wish);
			// Every loot item must land within 3 units of the pool.
			Assert.All(wish, l => Assert.True(Vector2.Distance(l.positionV2, pool.positionV2) < 3f));
		}
	}

	[Fact]
	public void Donating_IsRefusedByThePayService_AndThePanelClosesBackToTheHubThroughTheNPC()
	{
		ActiveObject_Donate donate = null;
		using (Level level = TestLevel.OpenHub(zone => donate = Level.Npc<ActiveObject_Donate>(zone, new Vector3(1f, 0f, 0f))))
		{
			TouchAndPick(level, donate);
			Assert.True(UIManager.instance.donatePanel.gameObject.activeSelf);

			UIManager.instance.donatePanel.OnBTNCallback_Donate();
			level.Frames(5);
			// The refused payment leaves the starting 0 souls untouched.
			Assert.Equal(0, level.player.soul);
			Assert.Contains("Not enough souls", Bubbles());	// the NPC's answer to a failed payment
			Assert.True(PlayerInput.canGetInput);
		}
	}

	[Fact]
	public void AnAdChest_WithNoAdToWatch_OpensForSouls_AndStaysShutForTooFew()
	{
		ActiveObject_Chest chest = null;
		// The chest goes into the zone's preActiveObjList, so the hub spawns it as an
		// ActiveObject_Chest with an empty loot list.
		Action<CombatField_Zones> adChest = zone =>
		{
			SceneEdit_ActiveObject_Chest place = new GameObject("AdChest").AddComponent<SceneEdit_ActiveObject_Chest>();
			place.transform.SetParent(zone.transform);
			place.transform.position = new Vector3(1f, 0f, 0f);
			place.resPath = "NetworkPrefabs/ActiveObjects/ActiveObject_Chest";
			place.isAdChest = true;
			place.lootList = new List<Vector2>();
			zone.preActiveObjList.Add(place);
		};
		using (Level level = TestLevel.OpenHub(adChest))
		{
			chest = Assert.Single(level.zone.activeObjectList.OfType<ActiveObject_Chest>());
			TouchAndPick(level, chest);
			UI_AdActiveObject_Confirm confirm = UIManager.instance.adConfirmPanel;
			Assert.True(confirm.gameObject.activeSelf);
			Assert.False(confirm.adEnableGO.activeSelf);	// no ad is ever ready
			confirm.ONBTNCallback_PaySoul();
			// With too few souls the chest stays active, so it is still shut.
			Assert.True(chest.isActive);
			Assert.Contains("Not enough souls", Bubbles());
		}
		using (Level level = TestLevel.OpenHub(adChest, TestPlaySave))
		{
			UIManager.instance.testPlayRewardPanel.BTNCallback_Close();
			chest = Assert.Single(level.zone.activeObjectList.OfType<ActiveObject_Chest>());
			TouchAndPick(level, chest);
			UIManager.instance.adConfirmPanel.ONBTNCallback_PaySoul();
			Assert.False(chest.isActive);
			// The chest's price comes out of the 500 reward, leaving 490.
			Assert.Equal(490, level.player.soul);
			level.Frames(30);
			Assert.NotEmpty(level.zone.activeObjectList.OfType<LootItem>());
		}
	}
}
