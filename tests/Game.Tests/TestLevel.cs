using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// A combat level as a test builds it. The level scenes are Unity assets, so the test plays their part: TestLevel.Open
// builds the first scene's objects that combat reaches (UIManager with its panels hidden, UIUtils, SkillDistributor,
// HotUpdate, GameStarter, the kit with PlayerInput, the room's MultiPlay_Logic), makes the main player as
// GameStarter.RestartGame makes him, loads a level and puts in it the zone that its scene would hold (a walkable
// rectangle, an entrance at the origin, the given enemies to its right, the given trigger-event groups), and enters the
// zone as GameStarter.OnAllPlayerLoadedLevel does: CombatFieldInfo.SetCurZone spawns the enemies and the player walks in.
// Open returns when the walk has ended (the groups' E_PlayerEnterFinished has fired). Dispose takes the level away and
// gives the scene's singletons back to what they were.
static class TestLevel
{
	public const int GOBLIN = 2001;
	public const int GOBLIN_CHIEF = 2002;
	public const int GOBLIN_AI = 1000001;

	// groups: a file of levelData/ZoneTriggerEventGroup ("1001"), a test's own groups as XML text, or null for none;
	// enemies: RoleLib ids of the zone's enemies (each with its own RoleAttrLib row and the goblin's AI).
	public static Level Open(string groups = null, params int[] enemies)
	{
		return new Level(groups, enemies);
	}
}

sealed class Level : IDisposable
{
	public readonly CombatRole_Player player;
	public readonly CombatField_Zones zone;

	readonly HashSet<GameObject> before;
	readonly Scene otherScene = SceneManager.GetActiveScene();
	readonly UIManager otherUI = UIManager.instance;
	readonly UIUtils otherUtils = UIUtils.instance;
	readonly SkillDistributor otherDistributor = SkillDistributor.instance;
	readonly HotUpdate otherHotUpdate = HotUpdate.instance;
	readonly GameStarter otherStarter = GameStarter.instance;
	readonly CombatFieldInfo otherFieldInfo = CombatFieldInfo.instance;
	readonly CameraManager otherCamera = CameraManager.instance;
	readonly PlayerInput otherInput = PlayerInput.instance;
	readonly MultiPlay_Logic otherLogic = MultiPlay_Logic.instance;

	public Level(string groups, int[] enemies)
	{
		TestWorld.LoadTables();
		Config.USERLANGUAGE = EnumDefine.ENUM_Lanaguage.E_EN;
		if (Directory.Exists(Config.RuntimeData_PersistentPath)) Directory.Delete(Config.RuntimeData_PersistentPath, true);
		RuntimeDataManager.isRemoveSaveData = false;
		RuntimeDataManager.InitRuntimeData();	// a first start: no saves
		Time.timeScale = 1f;
		PhotonNetwork.offlineMode = true;
		if (PhotonNetwork.connectionStateDetailed != ClientState.Joined) PhotonNetwork.JoinRandomRoom();
		before = new HashSet<GameObject>(UnityEngine.Object.FindObjectsOfType<GameObject>());

		// the first scene, as Program.BuildFirstScene builds it
		Program.BuildUI();
		new GameObject("UIUtils").AddComponent<UIUtils>();
		new GameObject("SkillDistributor", typeof(PhotonView)).AddComponent<SkillDistributor>();
		new GameObject("HotUpdate").AddComponent<HotUpdate>();
		GameStarter starter = new GameObject("GameStarter").AddComponent<GameStarter>();
		starter.enabled = false;	// its boot is done: the tables are loaded
		GameStarter.instance = starter;

		// what GameStarter.PreloadAsset_Data does once the tables are loaded: the kit, the UI, the run's data
		GameObject kit = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("PlayerKit"));
		kit.AddComponent<PlayerInput>();
		UIManager.instance.InitUI();
		UIManager.instance.combatfieldPanel.ResetUI();
		RuntimeDataManager.combatFieldData.ResetRuntimeData_CombatField();

		// the offline room's logic object (UI_Title.OnJoinedRoom)
		PhotonNetwork.InstantiateSceneObject("MultiPlay_Logic", Vector3.zero, Quaternion.identity, 0, null);

		player = MakePlayer();

		// the level: its scene is loaded (empty here) and holds the zone
		SceneManager.LoadScene("Scenes/Forest_Common_01", LoadSceneMode.Additive);
		SceneManager.SetActiveScene(SceneManager.GetSceneByName("Scenes/Forest_Common_01"));
		zone = MakeZone(groups, enemies);

		// the level loaded (GameStarter.OnAllPlayerLoadedLevel): the player walks in at the entrance
		RuntimeDataManager.combatFieldData.ResetSpawnedEquipmentList();
		CombatFieldInfo.instance.isActive = false;
		CombatFieldInfo.instance.isVictory = false;
		CombatFieldInfo.instance.SetCurZone(zone, 0, true, GameStarter.instance.OnPlayerEnterZoneFinished);
		TimeManager.SetTimeScale(1f);
		for (int frame = 0; frame < 300 && !CombatFieldInfo.instance.canShowExitHint; frame++)
		{
			StandInPlayer.RunFrames(1);
		}
	}

	// The main player as GameStarter.RestartGame makes him: the Player prefab and its role, a fresh run's data and level
	// list, full HP, the HP bottle's size, the first starting weapon and armour, the talents and achievements.
	static CombatRole_Player MakePlayer()
	{
		GameObject mainPlayerGo = PhotonNetwork.Instantiate("Player", new Vector3(-100f, -100f, 0f), Quaternion.identity, 0);
		CombatFieldInfo.instance.mainPlayer = mainPlayerGo.GetComponent<CombatRole_Player>();
		CombatFieldInfo.instance.mainPlayer.transform.parent = CombatFieldInfo.instance.transform;
		CombatRole_Player mainPlayer = CombatFieldInfo.instance.mainPlayer;
		mainPlayer.InitRole(1001, 1000000, 1001, EnumDefine.ENUM_TeamType.E_Ally, 1);
		mainPlayer.SetPlayerData(Config.PLAYER_MOVESPEED, "Player");
		mainPlayer.actorId = PhotonNetwork.player.ID;
		UIManager.instance.combatfieldPanel.AddPlayerInfo(mainPlayer);
		RuntimeDataManager.combatFieldData.ResetRuntimeData_CombatField();
		GameStarter.instance.ResetLevelList();
		mainPlayer.roleAttr.AdjustHP(mainPlayer.roleAttr.curMaxHP, true);
		mainPlayer.OnSetHPBottle(0);
		mainPlayer.OnSetMaxHPBottle(Config.BASE_MAXHPBOTTLE);
		mainPlayer.photonView.RPC("OnEquipWpnNetwork", PhotonTargets.All, Config.INITWEAPONLIST[0], StaticDataManager.equipmentEnchantLib.GetRandomEnchant(), -999f);
		mainPlayer.photonView.RPC("OnEquipArmorNetwork", PhotonTargets.All, Config.INITARMORLIST[0], StaticDataManager.equipmentEnchantLib.GetRandomEnchant(), 0f);
		mainPlayer.AdjustByTalentData(RuntimeDataManager.talentData);
		mainPlayer.ResetAchievementAttr();
		mainPlayer.roleStateMachine.ChangeState(mainPlayer.roleStateMachine.idleState);
		RuntimeDataManager.combatFieldData.curLevel++;
		return mainPlayer;
	}

	// The zone as a level's scene holds it, still to be initialised (its Awake hands it to GameStarter).
	static CombatField_Zones MakeZone(string groups, int[] enemies)
	{
		GameObject zoneObject = new GameObject("Zone");
		zoneObject.SetActive(false);
		CombatField_Zones zone = zoneObject.AddComponent<CombatField_Zones>();
		if (groups != null && groups.StartsWith("<"))
		{
			File.WriteAllText(Config.PersistentPath + "/ZoneTriggerEventGroup/TestLevel.bytes", groups);	// beside the level data
			groups = "TestLevel";
		}
		zone.triggerEventId = groups;
		zone.zoneData = new CombatField_ZoneData();
		zone.zoneData.activeAreaList = new List<CombatField_ZoneAreaItem>();
		zone.zoneData.unactiveAreaList = new List<CombatField_ZoneAreaItem>();
		zone.zoneData.leaveactiveAreaList = new List<CombatField_ZoneAreaItem>();
		zone.zoneData.activeZoneList = new List<CombatField_ZoneItem> { new CombatField_ZoneItem { activeZone = new Rect(-10f, -5f, 20f, 10f) } };
		zone.zoneData.unactiveZoneList = new List<CombatField_ZoneItem>();
		zone.zoneData.leaveZoneList = new List<CombatField_ZoneItem_Leave>();
		Transform entrance = new GameObject("Entrance").transform;
		entrance.SetParent(zoneObject.transform);
		zone.entranceGroup = new[] { new CombatField_Zones.CombatField_Zone_EntranceGroup { startDir = EnumDefine.ENUM_Dir.E_Right, startPos = entrance, startFinishPos = entrance } };
		zone.preActiveObjList = new List<SceneEdit_ActiveObject>();
		zone.startActiveList = new List<CombatField_Zone_StartActiveObj>();
		zone.inSceneActiveObjList = new List<ActiveObject_Base>();
		zone.spawnerList = new List<SceneEdit_Spawner>();
		zone.preTrapList = new List<SceneEdit_Trap>();
		zone.existBlockerList = new List<SceneObject_Blocker>();
		zone.trapList = new List<TrapEmitter>();
		zone.activeTrapList = new List<TrapEmitter>();
		zone.enemyList = new List<SceneEdit_Role>();
		for (int i = 0; i < enemies.Length; i++)
		{
			SceneEdit_Role role = new GameObject("Role_" + enemies[i]).AddComponent<SceneEdit_Role>();
			role.transform.SetParent(zoneObject.transform);
			role.transform.position = new Vector3(2f + i, 0f, 0f);
			role.roleId = enemies[i];
			role.roleAiId = TestLevel.GOBLIN_AI;
			role.roleAttrId = enemies[i];
			role.teamType = EnumDefine.ENUM_TeamType.E_Enemy;
			role.isAiWorking = true;
			role.roleLootList = new Vector2[0];
			zone.enemyList.Add(role);
		}
		zoneObject.SetActive(true);
		return zone;
	}

	public List<CombatRole> Enemies
	{
		get { return zone.allRoleList.Where(r => r != null && r.teamType == EnumDefine.ENUM_TeamType.E_Enemy).ToList(); }
	}

	public void Frames(int count)
	{
		StandInPlayer.RunFrames(count);
	}

	public void Dispose()
	{
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null && !before.Contains(g)))
		{
			UnityEngine.Object.DestroyImmediate(go);
		}
		SceneManager.SetActiveScene(otherScene);
		UIManager.instance = otherUI;
		UIUtils.instance = otherUtils;
		SkillDistributor.instance = otherDistributor;
		HotUpdate.instance = otherHotUpdate;
		GameStarter.instance = otherStarter;
		CombatFieldInfo.instance = otherFieldInfo;
		CameraManager.instance = otherCamera;
		PlayerInput.instance = otherInput;
		MultiPlay_Logic.instance = otherLogic;
		Time.timeScale = 1f;
		TimeManager.SetTimeScale(1f);
	}
}
