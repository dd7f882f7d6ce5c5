/*
 * Boots the game and drives every move between play areas, as a MonoBehaviour kept across scenes.
 * Startup runs as a chain. PreloadGameAsset parses tab-separated config into Config,
 * PreloadAsset_Data loads static and runtime data and spawns the player kit, and
 * PreloadAsset_ObjectPool warms the pool and shows the title. StartGame resumes a saved run and
 * RestartGame begins a fresh one; both rebuild the level sequence before loading a scene.
 * EnterNewZone loads that scene, collects the zones reported through OnCombatFieldZoneLoaded and
 * wires their exits. It then hands off through a master-client RPC to OnAllPlayerLoadedLevel and
 * OnPlayerEnterZoneFinished.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Holds per-run level state alongside the zones of the scene being entered: levelList,
/// curlevelIdx, the treasure flags and the loading positions. StartGame, RestartGame and the
/// zone-loading coroutines all read and write these fields, so the per-level lists must stay
/// index-aligned with levelList.
/// </summary>
public class GameStarter : MonoBehaviour
{
    /// <summary>
    /// Set by the first GameStarter whose Start runs. StartGame and RestartGame reach
    /// ResetLevelList and the level fields through it.
    /// </summary>
    public static GameStarter instance;

	/// <summary>
	/// When true, the title screen starts a game on its own after preloading, and EnterNewZone
	/// turns every exit into a next-level exit. RestartGame also keeps the current levelName
	/// instead of forcing the main home scene.
	/// </summary>
	public static bool isStartInTestMode;

	#region Unity Events
    /// <summary>
    /// The first instance registers itself, survives scene loads and opens the hot-update UI. Any
    /// later GameStarter leaves instance unchanged and starts preloading on itself instead.
    /// </summary>
    void Start()
    {
        if (instance == null)
        {
            instance = this;
            // Without this, the singleton and any coroutine it owns would be destroyed by the
            // single-scene LoadSceneAsync in EnterNewZone.
            DontDestroyOnLoad(gameObject);
			UIManager.instance.ShowUI_Hotupdate(isStartInTestMode);
        }
        else
        {
			// This runs on the new object, not on instance, so the preload coroutines started
			// below belong to this object.
			PreloadGameAsset();
        }
    }

	// Update is called once per frame
	void Update()
	{
		// Ticked from this persistent object so it keeps advancing across scene loads.
		TimeScaleUtils.Update();
	}
	#endregion

	/// <summary>
	/// Loads configuration once, then starts the asset preload chain. The local Config.bytes is
	/// applied first and a non-empty networkConfig second. ResetConfig overwrites fields key by
	/// key, so a key present in both sources ends with the network value.
	/// </summary>
	public void PreloadGameAsset()
	{
		if (TweenLiteUtils.instance == null)
		{
			Debug.Log("TweenLit Utils Init Finished!");
		}
		
		// The file is read only while Config.isInited is false; ReadAllBytes throws if it is
		// missing under PersistentPath.
		if (!Config.isInited)
		{
			byte[] data = File.ReadAllBytes(Config.PersistentPath + "/StaticDataTXT/Config.bytes");
			string content = DataUtils.GetString(data);
			ResetConfig(content);
			
			if (!string.IsNullOrEmpty(networkConfig))
			{
				ResetConfig(networkConfig);
			}
			else
			{
				// If this path runs again while Config.isInited is still false, ResetConfig
				// receives this marker. It matches no key, so the only effect is that the
				// wishing-pool weight sum is recomputed.
				networkConfig = "set";	// 默认已加载Config.bytes
			}
		}
		StartCoroutine(PreloadAsset_Data());
	}

	/// <summary>
	/// Parses newline-separated records of the form KEY, tab, VALUE into static Config fields and
	/// ignores unknown keys. Fields absent from content keep their previous values, which is what
	/// lets the second call act as an overlay. After the loop it always recomputes
	/// WISHINGPOOL_TOTALWEIGHT from whatever WISHINGPOOL_LOOTSTRING now holds.
	/// </summary>
	public void ResetConfig(string content)
	{
		// Lines are split only on '\n', so any '\r' from CRLF text stays at the end of the value
		// handed on.
		string[] lines = content.Split('\n');
		string[] args = null;
		for (int i = 0; i < lines.Length; i++)
		{
			// A line without a tab yields a one-element args. That is harmless for unmatched keys
			// such as blank lines, but a recognised key with no value throws
			// IndexOutOfRangeException at args[1] and stops the parse.
			args = lines[i].Split('\t');
			switch (args[0])
			{
			case "CANDONATE":
				Config.CANDONATE = Fun.GetBool(args[1]);
				break;
			case "STARTCOIN":
				Config.STARTCOIN = Fun.GetInt(args[1]);
				break;
			case "BASE_MOVESPEED":
				// The key BASE_MOVESPEED fills Config.PLAYER_MOVESPEED, which StartGame and
				// RestartGame pass to SetPlayerData.
				Config.PLAYER_MOVESPEED = Fun.GetFloat(args[1]);
				break;
			case "BASE_MAXHPBOTTLE":
				Config.BASE_MAXHPBOTTLE = Fun.GetInt(args[1]);
				break;
			case "SHOWTREASUREEXITCHANCE":
				Config.SHOWTREASUREEXITCHANCE = Fun.GetInt(args[1]);
				break;
			case "CHEST_LOOTID_NORMAL_01":
				Config.CHEST_LOOTID_NORMAL_01 = Fun.GetInt(args[1]);
				break;
			case "CHEST_LOOTID_NORMAL_02":
				Config.CHEST_LOOTID_NORMAL_02 = Fun.GetInt(args[1]);
				break;
			case "CHEST_LOOTID_NORMAL_03":
				Config.CHEST_LOOTID_NORMAL_03 = Fun.GetInt(args[1]);
				break;
			case "CHEST_LOOTID_BOSS":
				Config.CHEST_LOOTID_BOSS = Fun.GetInt(args[1]);
				break;
			case "EQUIPMENT_UPGRADELEVEL_CAP":
				Config.EQUIPMENT_UPGRADELEVEL_CAP = Fun.GetInt(args[1]);
				break;
			case "ROLE_ATTR_ADJUST_HP":
				Config.ROLE_ATTR_ADJUST_HP = Fun.GetFloat(args[1]);
				break;
			case "ROLE_ATTR_ADJUST_ATK":
				Config.ROLE_ATTR_ADJUST_ATK = Fun.GetFloat(args[1]);
				break;
			case "ROLE_ATTR_ADJUST_DEF":
				Config.ROLE_ATTR_ADJUST_DEF = Fun.GetFloat(args[1]);
				break;
			case "LOOT_ATTRPASSIVECOUNTRANGE":
				Config.LOOT_ATTRPASSIVECOUNTRANGE = Fun.GetVec2(args[1]);
				break;
			case "EQUIPMENT_INITUNLOCK":
				// Each list-valued key replaces its whole array, sized to the element count of the
				// split. Entries are therefore never appended to a list set by an earlier line or
				// pass.
				string[] initUnLockArr = DataUtils.SplitStringToStringList(args[1]);
				Config.EQUIPMENT_INITUNLOCK = new int[initUnLockArr.Length];
				for (int curIdx = 0; curIdx < initUnLockArr.Length; curIdx++)
				{
					Config.EQUIPMENT_INITUNLOCK[curIdx] = Fun.GetInt(initUnLockArr[curIdx]);
				}
				break;
			case "EQUIPMENTTYPE_INITUNLOCK":
				string[] initUnlockTypeArr = DataUtils.SplitStringToStringList(args[1]);
				Config.EQUIPMENTTYPE_INITUNLOCK = new EnumDefine.ENUM_EquipType[initUnlockTypeArr.Length];
				for (int curIdx = 0; curIdx < initUnlockTypeArr.Length; curIdx++)
				{
					// Enum.Parse is case-sensitive here and throws ArgumentException for a name
					// that is not a member of ENUM_EquipType, which aborts the rest of the parse.
					Config.EQUIPMENTTYPE_INITUNLOCK[curIdx] = (EnumDefine.ENUM_EquipType)Enum.Parse(typeof(EnumDefine.ENUM_EquipType), initUnlockTypeArr[curIdx]);
				}
				break;
			case "PASSIVE_INITUNLOCK":
				string[] passiveArr = DataUtils.SplitStringToStringList(args[1]);
				Config.PASSIVE_INITUNLOCK = new int[passiveArr.Length];
				for (int curIdx = 0; curIdx < passiveArr.Length; curIdx++)
				{
					Config.PASSIVE_INITUNLOCK[curIdx] = Fun.GetInt(passiveArr[curIdx]);
				}
				break;
			case "EQUIPMENT_UNLOCKPRICE":
				// The value is split first into brace groups and then each group into a list. Item
				// 0 of each group is an equipment type name; item 1 is a price string kept
				// unparsed.
				string[] unlockPriceArr = DataUtils.SplitStringToStringListBrace(args[1]);
				Config.EQUIPMENT_UNLOCKPRICE = new Dictionary<EnumDefine.ENUM_EquipType, string>();
				for (int curIdx = 0; curIdx < unlockPriceArr.Length; curIdx++)
				{
					string[] unitArr = DataUtils.SplitStringToStringList(unlockPriceArr[curIdx]);
					EnumDefine.ENUM_EquipType eqpType = (EnumDefine.ENUM_EquipType)Enum.Parse(typeof(EnumDefine.ENUM_EquipType), unitArr[0]);
					// Add throws if one value names the same type twice. The dictionary is
					// recreated each time the key appears, so repeats across lines or across the
					// two ResetConfig passes replace it cleanly.
					Config.EQUIPMENT_UNLOCKPRICE.Add(eqpType, unitArr[1]);	// unit[0] : Type, unit[1] : PriceString
				}
				break;
			case "INITWEAPONLIST":
				string[] initWeaponArr = DataUtils.SplitStringToStringList(args[1]);
				Config.INITWEAPONLIST = new int[initWeaponArr.Length];
				for (int curIdx = 0; curIdx < initWeaponArr.Length; curIdx++)
				{
					Config.INITWEAPONLIST[curIdx] = Fun.GetInt(initWeaponArr[curIdx]);
				}
				break;
			case "INITARMORLIST":
				string[] initArmorArr = DataUtils.SplitStringToStringList(args[1]);
				Config.INITARMORLIST = new int[initArmorArr.Length];
				for (int curIdx = 0; curIdx < initArmorArr.Length; curIdx++)
				{
					Config.INITARMORLIST[curIdx] = Fun.GetInt(initArmorArr[curIdx]);
				}
				break;
			case "DAILYREWARD_TIMEOFFSET":
				Config.DAILYREWARD_TIMEOFFSET = Fun.GetInt(args[1]);
				break;
			case "DAILYMISSION_TIMEOFFSET":
				Config.DAILYMISSION_TIMEOFFSET = Fun.GetInt(args[1]);
				break;
			case "DAILYREWARD_COUNT":
				Config.DAILYREWARD_COUNT = Fun.GetInt(args[1]);
				break;
			case "WISHINGPOOL_COST":
				Config.WISHINGPOOL_COST = Fun.GetInt(args[1]);
				break;
			case "WISHINGPOOL_LOOTSTRING":
				// Stored raw; its weights are summed after the loop.
				Config.WISHINGPOOL_LOOTSTRING = args[1];
				break;
			case "ATTRPASSIVE_PRICE":
				// Only the first two items are used: item 0 becomes POTIONUPGRADE_LEVEL1 and item
				// 1 becomes POTIONUPGRADE_LEVEL2. Fewer than two items throws, and extra items are
				// ignored.
				string[] priceArr = DataUtils.SplitStringToStringList(args[1]);
				Config.POTIONUPGRADE_LEVEL1 = Fun.GetInt(priceArr[0]);
				Config.POTIONUPGRADE_LEVEL2 = Fun.GetInt(priceArr[1]);
				break;
			}
		}
		
		// Each brace group adds the integer in its first field to the total, so groups weighted
		// 30, 50 and 20 give 100.
		string[] wishEntries = DataUtils.SplitStringToStringListBrace(Config.WISHINGPOOL_LOOTSTRING);
		int totalWeight = 0;
		for (int curIdx = 0; curIdx < wishEntries.Length; curIdx++)
		{
			string[] entryParts = DataUtils.SplitStringToStringList(wishEntries[curIdx]);	// [0] = weight
			totalWeight += Fun.GetInt(entryParts[0]);
		}
		Config.WISHINGPOOL_TOTALWEIGHT = totalWeight;
	}
	
	/// <summary>
	/// Coroutine that shows the loading panel, initialises language, data, skin and static tables,
	/// then runs each gameDataList entry on its own frame so the progress bar redraws between them.
	/// Language comes first because the progress text below is looked up in languageLib. Runtime
	/// data is initialised only after every static table.
	/// </summary>
	private IEnumerator PreloadAsset_Data()
	{
		UIManager.instance.ShowUI_Loading();
		
		StaticDataManager.InitLanguage();
		DataManager.InitDataManager();
		SetSkin.InitSkinData();
		StaticDataManager.InitStaticData();
		for (int idx = 0; idx < StaticDataManager.gameDataList.Count; idx++)
		{
			// Progress is idx divided by the count before entry idx loads. With 4 entries the bar
			// shows 0, 0.25, 0.5 and 0.75 and the label counts 1 to 4, so this loop never shows 1.
			UIManager.instance.loadingPanel.UpdateProcess((float)idx/StaticDataManager.gameDataList.Count, 
			                                              string.Format(StaticDataManager.languageLib.GetLanaguage("uiText_loading_data"), idx + 1, StaticDataManager.gameDataList.Count), false);
			float stime = Time.realtimeSinceStartup;
			StaticDataManager.gameDataList[idx].InitGameData();
			float etime = Time.realtimeSinceStartup;
			yield return null;
		}
		RuntimeDataManager.InitRuntimeData();
		// Set only once runtime data exists.
		DataManager.isInit = true;

		// The player kit, input component and combat UI are created only when no CombatFieldInfo
		// exists yet, so running the preload again does not spawn a second kit.
		if (CombatFieldInfo.instance == null)
		{
			GameObject playerKit = (GameObject)Resources.Load("PlayerKit");
			playerKit = Instantiate(playerKit);
			// Kept across scene loads so the kit outlives every zone scene EnterNewZone loads.
			DontDestroyOnLoad(playerKit);
			playerKit.AddComponent<PlayerInput>();
			UIManager.instance.InitUI();
			UIManager.instance.combatfieldPanel.ResetUI();
			RuntimeDataManager.combatFieldData.ResetRuntimeData_CombatField();
		}
		// Chained rather than awaited: this coroutine ends and the pool warm-up continues as a
		// separate coroutine on the same object.
		StartCoroutine(PreloadAsset_ObjectPool());
	}

	/// <summary>
	/// Copies the keys of staticRemainDic into a list, then creates the instance count each key
	/// maps to, one key per frame. Because the loop walks the copy, changes CreateResMultiple makes
	/// to the dictionary cannot break enumeration.
	/// </summary>
	private IEnumerator PreloadAsset_ObjectPool()
	{
		ObjectPool pool = ObjectPool.instance;
		List<string> resPathList = new List<string>();
		foreach(KeyValuePair<string, int> kp in pool.staticRemainDic)
		{
			resPathList.Add(kp.Key);
		}

		for(int idx = 0; idx < resPathList.Count; idx++)
		{
			UIManager.instance.loadingPanel.UpdateProcess((float)idx/resPathList.Count, 
			                                              string.Format(StaticDataManager.languageLib.GetLanaguage("uiText_loading_res"), idx + 1, resPathList.Count), false);
			pool.CreateResMultiple(resPathList[idx], pool.staticRemainDic[resPathList[idx]], true);
			yield return null;
		}
		
		// Reached only after the last pooled resource is created. In test mode the start button
		// callback runs at once, so play begins without input on the title screen.
		UIManager.instance.ShowUI_Title();
		TalkingDataUtils.SendData_StatisticsInit();

		if (isStartInTestMode)
		{
			UIManager.instance.titlePanel.BTNCallback_OnStartGame();
		}
	}

	/// <summary>
	/// Resumes a saved run from playerData. It creates and announces the main player if none
	/// exists, then tears down pets, inventory, buffs, passives and status. Next it copies the
	/// saved run fields into combatFieldData and this object's level lists and re-equips through
	/// RPCs. Finally it loads the scene at the saved curlevelIdx. Saved HP, MP, shield and rage are
	/// set only after equipment, talents, achievements and passives have been applied.
	/// </summary>
	public void StartGame(Runtime_PlayerCombatFieldData playerData)
	{
		UIManager.instance.combatfieldPanel.ResetUI();
		if (CombatFieldInfo.instance.mainPlayer == null)
		{
			// Spawned through Photon so other clients receive the object; it starts at (-100,
			// -100) under CombatFieldInfo.
			GameObject mainPlayerGo =  PhotonNetwork.Instantiate("Player", new Vector3(-100f, -100f, 0f), Quaternion.identity, 0);
			CombatFieldInfo.instance.mainPlayer = mainPlayerGo.GetComponent<CombatRole_Player>();
			CombatFieldInfo.instance.mainPlayer.transform.parent = CombatFieldInfo.instance.transform;
			CombatFieldInfo.instance.mainPlayer.InitRole(1001, 1000000, 1001, EnumDefine.ENUM_TeamType.E_Ally, 1);
			CombatFieldInfo.instance.mainPlayer.SetPlayerData(Config.PLAYER_MOVESPEED, "Player");

			CombatRole_Player mainPlayer = CombatFieldInfo.instance.mainPlayer;
			mainPlayer.actorId = PhotonNetwork.player.ID;
			// Sent to Others only: the local copy already ran InitRole, and this gives remote
			// clients the same identifiers and current HP, HP count, MP and rage.
			mainPlayer.photonView.RPC("InitRoleNetwork",
			                          PhotonTargets.Others,
			                          mainPlayer.roleName,
			                          PhotonNetwork.player.ID,
			                          mainPlayer.roleId,
			                          mainPlayer.aiId,
			                          mainPlayer.attrId,
			                          1,
			                          mainPlayer.missionId,
			                          mainPlayer.roleAttr.curHP,
			                          mainPlayer.roleAttr.curHPCount,
			                          mainPlayer.roleAttr.curMP,
			                          mainPlayer.roleAttr.curRage);
		}

		int hairStyle = playerData.hairId;
		Color hairColor = new Color(playerData.hairColor.x, playerData.hairColor.y, playerData.hairColor.z);
		CombatFieldInfo.instance.mainPlayer.SetPlayerHair(hairStyle, hairColor);

		UIManager.instance.combatfieldPanel.AddPlayerInfo(CombatFieldInfo.instance.mainPlayer);
		// Unsubscribing before subscribing keeps exactly one handler attached when StartGame or
		// RestartGame runs repeatedly on the same player. The direct call then pushes the current
		// bottle values into the UI.
		CombatFieldInfo.instance.mainPlayer.Event_CombatRolePlayer_OnAdjustHPBottle -= UIManager.instance.combatfieldPanel.inputPanel.Event_OnPlayerHPBottleValueChanged;
		CombatFieldInfo.instance.mainPlayer.Event_CombatRolePlayer_OnAdjustHPBottle += UIManager.instance.combatfieldPanel.inputPanel.Event_OnPlayerHPBottleValueChanged;
		UIManager.instance.combatfieldPanel.inputPanel.Event_OnPlayerHPBottleValueChanged(CombatFieldInfo.instance.mainPlayer, CombatFieldInfo.instance.mainPlayer.curHPBottle, CombatFieldInfo.instance.mainPlayer.maxHPBottle);

		// Each pet's AI is disposed by its concrete manager type before the role itself. The list
		// is cleared only after the loop, so indices stay valid while iterating.
		for (int idx = 0; idx < CombatFieldInfo.instance.mainPlayer.petList.Count; idx++)
		{
			if (CombatFieldInfo.instance.mainPlayer.petList[idx] != null)
			{
				if (CombatFieldInfo.instance.mainPlayer.petList[idx].aiManager is RoleAIManager_Pet)
				{
					(CombatFieldInfo.instance.mainPlayer.petList[idx].aiManager as RoleAIManager_Pet).DiposePetAI();
				}
				if (CombatFieldInfo.instance.mainPlayer.petList[idx].aiManager is RoleAIManager_FollowRole)
				{
					(CombatFieldInfo.instance.mainPlayer.petList[idx].aiManager as RoleAIManager_FollowRole).DiposePetAI();
				}
				CombatFieldInfo.instance.mainPlayer.petList[idx].DisposeRole();
			}
		}
		CombatFieldInfo.instance.mainPlayer.petList.Clear();
		
		// The follow pet lives outside petList, so it is torn down separately and the field nulled
		// before SpawnFollowPetForRole may create a new one below.
		if (CombatFieldInfo.instance.mainPlayer.followPet != null)
		{
			(CombatFieldInfo.instance.mainPlayer.followPet.aiManager as RoleAIManager_FollowPet).DiposePetAI();
			CombatFieldInfo.instance.mainPlayer.followPet.DisposeRole();
			CombatFieldInfo.instance.mainPlayer.followPet = null;
		}
		
		CombatFieldInfo.instance.mainPlayer.inventory.ResetInventory();
		CombatFieldInfo.instance.mainPlayer.buffManager.RemoveAllBuff();
		CombatFieldInfo.instance.mainPlayer.passiveManager.RemoveAllPassive();
		CombatFieldInfo.instance.mainPlayer.roleStatus.RestoreAllStatus();
		RuntimeDataManager.combatFieldData.ResetRuntimeData_CombatField();
		
		// ResetLevelList builds from the just-reset combat data and bumps curScenePrefixIdx. The
		// next lines replace that index with the saved one, and levelList and the treasure lists
		// are replaced by playerData's further down.
		instance.ResetLevelList();

		RuntimeDataManager.combatFieldData.themeList = playerData.themeList;
		RuntimeDataManager.combatFieldData.curScenePrefixIdx = playerData.curScenePrefixIdx;
		RuntimeDataManager.combatFieldData.curLevel = playerData.curLevel;
		RuntimeDataManager.combatFieldData.curAttrPassiveCount = playerData.curAttrPassiveCount;
		RuntimeDataManager.combatFieldData.mainPlayerGetSoul = playerData.mainPlayerGetSoul;
		RuntimeDataManager.combatFieldData.isRevived = playerData.isRevived;
		RuntimeDataManager.combatFieldData.followPetId = playerData.followPetId;
		// Saved lists hold ids, and each id is resolved back to a loot item from lootItemLib in
		// saved order.
		RuntimeDataManager.combatFieldData.okWeaponList.Clear();
		for (int idx = 0; idx < playerData.okWeaponList.Count; idx++)
		{
			RuntimeDataManager.combatFieldData.okWeaponList.Add(StaticDataManager.lootItemLib.GetLootItemById(playerData.okWeaponList[idx]));
		}
		RuntimeDataManager.combatFieldData.okArmorList.Clear();
		for (int idx = 0; idx < playerData.okArmorList.Count; idx++)
		{
			RuntimeDataManager.combatFieldData.okArmorList.Add(StaticDataManager.lootItemLib.GetLootItemById(playerData.okArmorList[idx]));
		}
		RuntimeDataManager.combatFieldData.okSkillList.Clear();
		for (int idx = 0; idx < playerData.okSkillList.Count; idx++)
		{
			RuntimeDataManager.combatFieldData.okSkillList.Add(StaticDataManager.lootItemLib.GetLootItemById(playerData.okSkillList[idx]));
		}
		RuntimeDataManager.combatFieldData.okPassiveList.Clear();
		for (int idx = 0; idx < playerData.okPassiveList.Count; idx++)
		{
			RuntimeDataManager.combatFieldData.okPassiveList.Add(StaticDataManager.lootItemLib.GetLootItemById(playerData.okPassiveList[idx]));
		}
		// secretDic is static on RuntimeData_CombatField, and Add throws if the saved list repeats
		// a key.
		RuntimeData_CombatField.secretDic.Clear();
		for(int idx = 0; idx < playerData.secretList.Count; idx ++)
		{
			RuntimeData_CombatField.secretDic.Add(playerData.secretList[idx].x, Fun.GetBool(playerData.secretList[idx].y));
		}

		RuntimeDataManager.combatFieldData.unlockedEquipList.Clear();
		for(int idx = 0; idx < playerData.unlockedEquipList.Count; idx ++)
		{
			RuntimeDataManager.combatFieldData.unlockedEquipList.Add(playerData.unlockedEquipList[idx]);
		}

		// Only passives still flagged as item passives for the current difficulty are restored:
		// E_Normal needs isItemPassive_Normal and E_Hard needs isItemPassive_Hard. Ids missing
		// from passiveLib, or any other difficulty, add nothing.
		RuntimeDataManager.combatFieldData.unlockedPassiveList.Clear();
		EnumDefine.ENUM_Difficuty curDif = RuntimeDataManager.worldData.curDifficuty;
		for(int idx = 0; idx < playerData.unlockedPassiveList.Count; idx ++)
		{
			StaticData_RolePassiveItem passiveData = StaticDataManager.passiveLib.GetPassiveById(playerData.unlockedPassiveList[idx]);
			if(passiveData != null && ((curDif == EnumDefine.ENUM_Difficuty.E_Normal && passiveData.isItemPassive_Normal) || (curDif == EnumDefine.ENUM_Difficuty.E_Hard && passiveData.isItemPassive_Hard)))
			{
				RuntimeDataManager.combatFieldData.unlockedPassiveList.Add(playerData.unlockedPassiveList[idx]);
			}
		}

		// KD DATA
		RuntimeDataManager.combatFieldData.kdData = new List<RuntimeData_WorldData_KDData>();
		// Kill and death counts are copied into new objects rather than sharing the saved entries.
		for(int idx = 0; idx < playerData.kdData.Count; idx++)
		{
			RuntimeData_WorldData_KDData roleData = new RuntimeData_WorldData_KDData();
			roleData.roleId = playerData.kdData[idx].roleId;
			roleData.killCount = playerData.kdData[idx].killCount;
			roleData.bekilledCount = playerData.kdData[idx].bekilledCount;
			RuntimeDataManager.combatFieldData.kdData.Add(roleData);
		}
		
		// Bottles are zeroed and the maximum is taken from Config first; the saved bottle value is
		// restored only near the end.
		CombatFieldInfo.instance.mainPlayer.OnSetHPBottle(0);
		CombatFieldInfo.instance.mainPlayer.OnSetMaxHPBottle(Config.BASE_MAXHPBOTTLE);
		// PhotonTargets.All includes this client, so the equip handlers run locally as well as
		// remotely.
		CombatFieldInfo.instance.mainPlayer.photonView.RPC("OnEquipWpnNetwork", PhotonTargets.All, playerData.curWeaponId, playerData.curWeaponEnchant, -999f);
		CombatFieldInfo.instance.mainPlayer.photonView.RPC("OnEquipArmorNetwork", PhotonTargets.All, playerData.curArmorId, playerData.curArmorEnchant, 0f);
		
		CombatFieldInfo.instance.mainPlayer.AdjustByTalentData(RuntimeDataManager.talentData);
		CombatFieldInfo.instance.mainPlayer.ResetAchievementAttr();
		
		for (int idx = 0; idx < playerData.passiveIdList.Count; idx++)
		{
			CombatFieldInfo.instance.mainPlayer.passiveManager.AddPassiveById(playerData.passiveIdList[idx].x, playerData.passiveIdList[idx].y, false);
		}
		for (int idx = 0; idx < playerData.curLootedResourceList.Count; idx++)
		{
			CombatFieldInfo.instance.mainPlayer.inventory.AddItem(playerData.curLootedResourceList[idx].x, playerData.curLootedResourceList[idx].y);
		}
		
		CombatFieldInfo.instance.mainPlayer.roleAttr.SetCurHP(playerData.curHP);
		CombatFieldInfo.instance.mainPlayer.roleAttr.SetCurMP(playerData.curMP);
		CombatFieldInfo.instance.mainPlayer.roleAttr.SetCurShield(playerData.curShield);
		CombatFieldInfo.instance.mainPlayer.roleAttr.SetCurRage(playerData.curRage);
		
		CombatFieldInfo.instance.mainPlayer.SetKey(playerData.curKey);
		CombatFieldInfo.instance.mainPlayer.SetGold(playerData.curGold);
		// If the run had collected soul, the world total is raised by mainPlayerGetSoul; otherwise
		// it is raised by adjustSoul. For example, curMainPlayerSoul 200 with a positive curSoul
		// and mainPlayerGetSoul 15 gives 215.
		if (playerData.curSoul > 0)
		{
			CombatFieldInfo.instance.mainPlayer.SetSoul(RuntimeDataManager.worldData.curMainPlayerSoul + playerData.mainPlayerGetSoul);
		}
		else
		{
			CombatFieldInfo.instance.mainPlayer.SetSoul(RuntimeDataManager.worldData.curMainPlayerSoul + playerData.adjustSoul);
		}
		
		CombatFieldInfo.instance.mainPlayer.OnSetHPBottle(playerData.curHPBottleValue);

		// The lists are assigned by reference, so this object and playerData share them; the
		// RemoveAt on levelTreasureList below also changes playerData's list.
		curlevelIdx = playerData.levelIdx;
		levelList = playerData.levelList;
		levelTreasureList = playerData.levelTreasureList;

		hasTreasureList = playerData.hasTreasureList;
		foundTreasureList = playerData.foundTreasureList;
		levelLoadingPosList = playerData.levelLoadingPosList;

		// Fix Bug
		CombatFieldInfo.instance.mainPlayer.roleStateMachine.ChangeState(CombatFieldInfo.instance.mainPlayer.roleStateMachine.idleState);

		// On a revived run, the first Revive passive found is marked used and its reviveHPPer
		// becomes the debuff. With no such passive the debuff stays 0.
		if (playerData.isRevived)
		{
			int debuff = 0;
			for (int idx = 0; idx < CombatFieldInfo.instance.mainPlayer.passiveManager.passiveList.Count; idx++)
			{
				if (CombatFieldInfo.instance.mainPlayer.passiveManager.passiveList[idx] is RolePassiveItem_Revive)
				{
					(CombatFieldInfo.instance.mainPlayer.passiveManager.passiveList[idx] as RolePassiveItem_Revive).SetIsUsed();
					debuff = (CombatFieldInfo.instance.mainPlayer.passiveManager.passiveList[idx] as RolePassiveItem_Revive).reviveHPPer;
					break;
				}
			}
			CombatFieldInfo.instance.mainPlayer.OnSetReviveDebuff(debuff);
		}
		if (playerData.followPetId > 0)
		{
			CombatFieldUtils.SpawnFollowPetForRole(playerData.followPetId, CombatFieldInfo.instance.mainPlayer, false);
		}

		// The saved curlevelIdx picks the scene, and the index is then advanced. After this,
		// curlevelIdx - 1 indexes the level being entered, which OnFoundTreasure and EnterNewZone
		// rely on.
		StaticData_SceneItem curSceneData = StaticDataManager.sceneLib.GetSceneDataById(instance.levelList[instance.curlevelIdx]);
		instance.curlevelIdx ++;
		string sceneTreasureName = string.Empty;
		// A treasure scene is considered only for scenes with more than one exit. Integer
		// Random.Range excludes its upper bound, so 3 treasure scenes give 0, 1 or 2. With none,
		// Range(0, 0) returns 0, the bound check skips the lookup and the name stays empty.
		if (curSceneData.exitCount > 1)
		{
			int triggerIdx = UnityEngine.Random.Range(0, instance.levelTreasureList.Count);	// generate new
			if (triggerIdx < instance.levelTreasureList.Count)
			{
				sceneTreasureName = StaticDataManager.sceneLib.GetSceneDataById(instance.levelTreasureList[triggerIdx]).scenePath;
				// Removed so this treasure scene cannot be picked again from this level list.
				instance.levelTreasureList.RemoveAt(triggerIdx);
			}
		}
		
		// A resumed run never enters tutorial mode.
		RuntimeDataManager.combatFieldData.isshowtutorial = false;
		LoadNewZone(curSceneData.scenePath, sceneTreasureName);
		
		TimeManager.ResetIsNewGift();
	}

	/// <summary>
	/// Starts a new run from defaults, sharing player creation and teardown with StartGame. It
	/// rolls hair, starting weapon, armour and enchants at random and deletes the save file when
	/// isDeleteFile is set. It also fills HP, MP and HP count to their maxima. With isShowTutorial
	/// it fixes hair, weapon and the first level and hands loading to MultiPlay_Logic; otherwise it
	/// loads levelName.
	/// </summary>
	public void RestartGame(bool isDeleteFile = true, bool isShowTutorial = false)
	{
		// UI Init
		UIManager.instance.combatfieldPanel.ResetUI();
		
		// Camera Init
		CameraManager.instance.target = null;
		// The camera loses its target and moves to a fixed spot, so nothing follows the old player
		// during the reload.
		CameraManager.instance.transform.position = new Vector3(8.1f, 5.5f, -10f);

		if (CombatFieldInfo.instance.mainPlayer == null)
		{
			GameObject mainPlayerGo =  PhotonNetwork.Instantiate("Player", new Vector3(-100f, -100f, 0f), Quaternion.identity, 0);
			CombatFieldInfo.instance.mainPlayer = mainPlayerGo.GetComponent<CombatRole_Player>();
			CombatFieldInfo.instance.mainPlayer.transform.parent = CombatFieldInfo.instance.transform;
			CombatFieldInfo.instance.mainPlayer.InitRole(1001, 1000000, 1001, EnumDefine.ENUM_TeamType.E_Ally, 1);
			CombatFieldInfo.instance.mainPlayer.SetPlayerData(Config.PLAYER_MOVESPEED, "Player");
			
			CombatRole_Player mainPlayer = CombatFieldInfo.instance.mainPlayer;
			mainPlayer.actorId = PhotonNetwork.player.ID;
			mainPlayer.roleName = "RoleName : " + PhotonNetwork.player.UserId; // Just for test
			mainPlayer.photonView.RPC("InitRoleNetwork",
			                          PhotonTargets.Others,
			                          mainPlayer.roleName,
			                          PhotonNetwork.player.ID,
			                          mainPlayer.roleId,
			                          mainPlayer.aiId,
			                          mainPlayer.attrId,
			                          1,
			                          mainPlayer.missionId,
			                          mainPlayer.roleAttr.curHP,
			                          mainPlayer.roleAttr.curHPCount,
			                          mainPlayer.roleAttr.curMP,
			                          mainPlayer.roleAttr.curRage);
		}
		
		// set hair
		int hairStyle = 101001 + UnityEngine.Random.Range(0, 4);
		// Hair style is one of 101001 to 101004, since integer Random.Range excludes its maximum.
		// Each colour channel is 0 to 255 divided by 255, which gives 0 to 1.
		Color hairColor = new Color((float)UnityEngine.Random.Range(0, 256) / 255, (float)UnityEngine.Random.Range(0, 256) / 255, (float)UnityEngine.Random.Range(0, 256) / 255);
		// Later checks override earlier ones. Tutorial mode fixes the hair, an unlocked hair set
		// picks a random entry of hairStyleList, and a static hair choice replaces both style and
		// colour last.
		if (isShowTutorial)
		{
			hairStyle = 101001;
			hairColor = Color.red;
		}

		if (RuntimeDataManager.worldData.isHairUnlocked)
		{
			hairStyle = UnityEngine.Random.Range(0, StaticDataManager.hairStyleLib.hairStyleList.Length);
			hairStyle = StaticDataManager.hairStyleLib.hairStyleList[hairStyle].hairStyleId;
		}
		if (RuntimeDataManager.worldData.isStaticHair)
		{
			hairStyle = RuntimeDataManager.worldData.currentHair;
			hairColor.r = RuntimeDataManager.worldData.hairColor_r;
			hairColor.g = RuntimeDataManager.worldData.hairColor_g;
			hairColor.b = RuntimeDataManager.worldData.hairColor_b;
		}
		CombatFieldInfo.instance.mainPlayer.SetPlayerHair(hairStyle, hairColor);
		
		CombatFieldInfo.instance.mainPlayer.transform.position = new Vector3(-100f, -100f, 0f); // Just for show
		UIManager.instance.combatfieldPanel.AddPlayerInfo(CombatFieldInfo.instance.mainPlayer);
		CombatFieldInfo.instance.mainPlayer.Event_CombatRolePlayer_OnAdjustHPBottle -= UIManager.instance.combatfieldPanel.inputPanel.Event_OnPlayerHPBottleValueChanged;
		CombatFieldInfo.instance.mainPlayer.Event_CombatRolePlayer_OnAdjustHPBottle += UIManager.instance.combatfieldPanel.inputPanel.Event_OnPlayerHPBottleValueChanged;
		UIManager.instance.combatfieldPanel.inputPanel.Event_OnPlayerHPBottleValueChanged(CombatFieldInfo.instance.mainPlayer, CombatFieldInfo.instance.mainPlayer.curHPBottle, CombatFieldInfo.instance.mainPlayer.maxHPBottle);
		
		if (isDeleteFile)
		{
			// The file name is appended without a separator, so RuntimeData_PersistentPath is
			// expected to end with one. Passing isDeleteFile false keeps the save so StartGame can
			// resume it.
			if (File.Exists(Config.RuntimeData_PersistentPath + "combatFieldSaveData.bytes"))
			{
				File.Delete(Config.RuntimeData_PersistentPath + "combatFieldSaveData.bytes");
			}
		}

		for (int idx = 0; idx < CombatFieldInfo.instance.mainPlayer.petList.Count; idx++)
		{
			if (CombatFieldInfo.instance.mainPlayer.petList[idx] != null)
			{
				if (CombatFieldInfo.instance.mainPlayer.petList[idx].aiManager is RoleAIManager_Pet)
				{
					(CombatFieldInfo.instance.mainPlayer.petList[idx].aiManager as RoleAIManager_Pet).DiposePetAI();
				}
				if (CombatFieldInfo.instance.mainPlayer.petList[idx].aiManager is RoleAIManager_FollowRole)
				{
					(CombatFieldInfo.instance.mainPlayer.petList[idx].aiManager as RoleAIManager_FollowRole).DiposePetAI();
				}
				CombatFieldInfo.instance.mainPlayer.petList[idx].DisposeRole();
			}
		}

		if (CombatFieldInfo.instance.mainPlayer.followPet != null)
		{
			(CombatFieldInfo.instance.mainPlayer.followPet.aiManager as RoleAIManager_FollowPet).DiposePetAI();
			CombatFieldInfo.instance.mainPlayer.followPet.DisposeRole();
			CombatFieldInfo.instance.mainPlayer.followPet = null;
		}

		// Here petList is cleared after the follow pet is disposed; both this and StartGame finish
		// with an empty list and a null followPet.
		CombatFieldInfo.instance.mainPlayer.petList.Clear();
		CombatFieldInfo.instance.mainPlayer.inventory.ResetInventory();
		CombatFieldInfo.instance.mainPlayer.buffManager.RemoveAllBuff();
		CombatFieldInfo.instance.mainPlayer.passiveManager.RemoveAllPassive();
		CombatFieldInfo.instance.mainPlayer.roleStatus.RestoreAllStatus();
		RuntimeDataManager.combatFieldData.ResetRuntimeData_CombatField();

		instance.ResetLevelList();
		
		// HP, MP and HP count are filled to their current maxima and shield and rage zeroed, where
		// StartGame sets saved values instead.
		CombatFieldInfo.instance.mainPlayer.roleAttr.AdjustHP(CombatFieldInfo.instance.mainPlayer.roleAttr.curMaxHP, true);
		CombatFieldInfo.instance.mainPlayer.roleAttr.AdjustMP(CombatFieldInfo.instance.mainPlayer.roleAttr.maxMP);
		CombatFieldInfo.instance.mainPlayer.roleAttr.SetCurShield(0f);
		CombatFieldInfo.instance.mainPlayer.roleAttr.SetCurRage(0);
		CombatFieldInfo.instance.mainPlayer.roleAttr.AdjustHPCount(CombatFieldInfo.instance.mainPlayer.roleAttr.maxHPCount);

		// The follow pet comes from the player's pet data, not from a save.
		CombatFieldInfo.instance.mainPlayer.followPetId = RuntimeDataManager.petData.curFollowPetId;

		CombatFieldInfo.instance.mainPlayer.SetKey(isShowTutorial ? 1 : 0);
		// Starting gold is the config amount plus the player's own startCoin; STARTCOIN 100 with
		// startCoin 20 gives 120.
		CombatFieldInfo.instance.mainPlayer.SetGold(Config.STARTCOIN + CombatFieldInfo.instance.mainPlayer.startCoin);
		CombatFieldInfo.instance.mainPlayer.SetSoul(RuntimeDataManager.worldData.curMainPlayerSoul);
		
		CombatFieldInfo.instance.mainPlayer.OnSetHPBottle(0);
		CombatFieldInfo.instance.mainPlayer.OnSetMaxHPBottle(Config.BASE_MAXHPBOTTLE);

		// INITWEAPONLIST must hold at least one id: an empty array makes Range(0, 0) return 0, and
		// indexing it throws. INITARMORLIST below has the same rule.
		int weaponIdx = Config.INITWEAPONLIST[UnityEngine.Random.Range(0, Config.INITWEAPONLIST.Length)];
		if (isShowTutorial)
		{
			weaponIdx = 50101001;
		}
		
		// Weapon and armour each draw their own random enchant.
		string enchant = StaticDataManager.equipmentEnchantLib.GetRandomEnchant();
		CombatFieldInfo.instance.mainPlayer.photonView.RPC("OnEquipWpnNetwork", PhotonTargets.All, weaponIdx, enchant, -999f);
		
		int armorIdx = Config.INITARMORLIST[UnityEngine.Random.Range(0, Config.INITARMORLIST.Length)];
		enchant = StaticDataManager.equipmentEnchantLib.GetRandomEnchant();
		CombatFieldInfo.instance.mainPlayer.photonView.RPC("OnEquipArmorNetwork", PhotonTargets.All, armorIdx, enchant, 0f);
		
		CombatFieldInfo.instance.mainPlayer.AdjustByTalentData(RuntimeDataManager.talentData);
		CombatFieldInfo.instance.mainPlayer.ResetAchievementAttr();

		// fix bug
		CombatFieldInfo.instance.mainPlayer.roleStateMachine.ChangeState(CombatFieldInfo.instance.mainPlayer.roleStateMachine.idleState);
		if (CombatFieldInfo.instance.mainPlayer.followPetId > 0)
		{
			CombatFieldUtils.SpawnFollowPetForRole(CombatFieldInfo.instance.mainPlayer.followPetId, CombatFieldInfo.instance.mainPlayer, false);
		}
		
		// Advanced once, after ResetRuntimeData_CombatField, for the run that is starting.
		RuntimeDataManager.combatFieldData.curLevel ++;
		RuntimeDataManager.combatFieldData.isshowtutorial = isShowTutorial;
		
		// Tutorial mode forces scene 100002 to the front. If it already appears, that slot
		// receives the old first entry, so the two swap: [7, 100002, 9] becomes [100002, 7, 9]. If
		// it does not appear, the old first entry is overwritten.
		if (isShowTutorial)
		{
			if (levelList.Contains(100002))
			{
				int temp = levelList[0];
				for (int idx = 0; idx < levelList.Count; idx++)
				{
					if (levelList[idx] == 100002)
					{
						levelList[idx] = temp;
						break;
					}
				}
			}
			levelList[0] = 100002;
			// Tutorial loading goes through MultiPlay_Logic rather than LoadNewZone.
			MultiPlay_Logic.instance.OnLoadNewLevel();
		}
		else
		{
			if (!isStartInTestMode)
			{
				// Outside test mode a restart always returns to the main home; test mode reuses
				// the last requested levelName.
				levelName = "Scenes/MainHome";
			}
			instance.LoadNewZone(levelName, null);
		}
		TimeManager.ResetIsNewGift();
	}

	/// <summary>
	/// Builds a new random level sequence for the current theme with matching per-level lists.
	/// hasTreasureList, foundTreasureList and levelLoadingPosList get one entry per level, so all
	/// of them index by curlevelIdx - 1 like levelList. themeList must have an entry at
	/// curScenePrefixIdx, which is then advanced, so the next call uses the next theme.
	/// </summary>
	public void ResetLevelList()
	{
		hasTreasureList.Clear();
		foundTreasureList.Clear();
		levelList.Clear();
		levelTreasureList.Clear();
		levelLoadingPosList.Clear();
		
		EnumDefine.ENUM_SceneThemeType curTheme  = RuntimeDataManager.combatFieldData.themeList[RuntimeDataManager.combatFieldData.curScenePrefixIdx];
		// The last argument is false only for prefix index 0 and true for every later one.
		StaticDataManager.sceneLib.GetRandomSceneList(ref levelList, ref levelTreasureList, curTheme, RuntimeDataManager.combatFieldData.curScenePrefixIdx > 0);
		curlevelIdx = 0;

		// Loading positions alternate between two regions, starting from a random side. One region
		// has x in -159..-37 and y in -36..85, and the other swaps those ranges. Three levels
		// starting left fall left, right, left.
		bool isLeft = Fun.GetBool(UnityEngine.Random.Range(0, 2));
		for (int idx = 0; idx < levelList.Count; idx++)
		{
			hasTreasureList.Add(false);
			foundTreasureList.Add(false);

			float posX = UnityEngine.Random.Range(-159, -36);
			float posY = UnityEngine.Random.Range(-36, 86);
			if (!isLeft)
			{
				posX = UnityEngine.Random.Range(-36, 86);
				posY = UnityEngine.Random.Range(-159, -36);
			}
			levelLoadingPosList.Add(new Vector2(posX, posY));
			isLeft = !isLeft;
		}
		

		RuntimeDataManager.combatFieldData.curScenePrefixIdx ++;
	}

	/// <summary>
	/// levelName is stored before the coroutine starts, so a test-mode RestartGame reuses the last
	/// requested scene.
	/// </summary>
	public void LoadNewZone(string sceneName, string treasureName)
	{
		levelName = sceneName;
		StartCoroutine(EnterNewZone(levelName, treasureName));
	}
	
	/// <summary>
	/// Marks the level being played; curlevelIdx was advanced past it when loading began, hence the
	/// -1. With curlevelIdx at 0 this throws.
	/// </summary>
	public void OnFoundTreasure()
	{
		foundTreasureList[curlevelIdx - 1] = true;
	}

	/// <summary>
	/// Filled by OnCombatFieldZoneLoaded while a scene loads: index 0 is the main zone and index 1
	/// the additively loaded treasure zone.
	/// </summary>
	private List<CombatField_Zones> zoneList = new List<CombatField_Zones>();

	public List<bool> hasTreasureList = new List<bool>();
	public List<bool> foundTreasureList = new List<bool>();
	public List<int> levelList = new List<int>();
	public List<int> levelTreasureList = new List<int>();
	public List<Vector2> levelLoadingPosList = new List<Vector2>();
	public int curlevelIdx = 0;

	private CombatField_Zones mainZone;

	public string currentLevelName;
	public string currentTreasureName;
	/// <summary>
	/// Pauses time, disposes every live projectile and loads levelName as a single scene while
	/// driving the first half of the progress bar. It subscribes OnLoadLevelFinished to the loading
	/// panel so the master client hears when loading finishes; OnAllPlayerLoadedLevel removes that
	/// handler. Once loaded, it assigns exit types on the main zone by exit count, and with two
	/// exits it may start LoadTreasureLevel.
	/// </summary>
	public IEnumerator EnterNewZone(string levelName, string treasureName)
	{
		Debug.Log("[Enter New Zone] Level : " + levelName + " :: " + treasureName);
		currentLevelName = levelName;
		currentTreasureName = treasureName;
		UIManager.instance.ShowUI_Loading();
		
		TimeManager.SetTimeScale(0f);
		BaseProjectile[] allProjectiles = FindObjectsOfType<BaseProjectile>();
		for (int idx = 0; idx < allProjectiles.Length; idx++)
		{
			allProjectiles[idx].Dispose();
		}
		
		if (levelName == "Scenes/MainHome")
		{
			UIManager.instance.loadingPanel.ShowMainHomeIcon();
		}
		
		UIManager.instance.loadingPanel.Event_OnLoadingFinished += OnLoadLevelFinished;
		AsyncOperation loadProcess = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(levelName);
		// Cleared right after the load starts and before the first yield, so only zones reporting
		// in during this load are collected.
		zoneList.Clear();
		while (!loadProcess.isDone)
		{
			// Unity reports async progress up to 0.9 until the scene activates. Dividing by 0.9
			// and halving maps loading onto 0..0.5, so progress 0.45 shows 0.25; the treasure load
			// fills the other half.
			UIManager.instance.loadingPanel.UpdateProcess(loadProcess.progress/0.9f*0.5f, StaticDataManager.languageLib.GetLanaguage("uiText_Loading_loadingMainScene"), true);
			yield return null;
		}
		
		if (zoneList.Count > 0)
		{
			CombatFieldInfo.instance.isShowTreasure = UnityEngine.Random.Range(0, 100) < Config.SHOWTREASUREEXITCHANCE + CombatFieldInfo.instance.mainPlayer.showTreasureExitExtraChance;
			CombatFieldInfo.instance.isShowTreasure = true;
			// The first zone registered is taken as the main zone.
			mainZone = zoneList[0];
			// In test mode every exit leads to the next level and the bar completes at once.
			if (isStartInTestMode)
			{
				for (int idx = 0; idx < mainZone.zoneData.leaveZoneList.Count; idx++)
				{
					mainZone.zoneData.leaveZoneList[idx].leaveType = CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextLevel;
					if (mainZone.zoneData.leaveZoneList[idx].treasureExitHint != null)
					{
						mainZone.zoneData.leaveZoneList[idx].treasureExitHint.GetComponent<CombatField_LeaveHintItem>().ShowDirectionIcon(mainZone.zoneData.leaveZoneList[idx].leaveDir);
					}
				}
				UIManager.instance.loadingPanel.UpdateProcess(1f, StaticDataManager.languageLib.GetLanaguage("uiText_Loading_loadingMainScene"), true);
			}
			else if (mainZone.zoneData.leaveZoneList.Count == 0)
			{
				// A zone with no exits just completes the progress bar.
				UIManager.instance.loadingPanel.UpdateProcess(1f, StaticDataManager.languageLib.GetLanaguage("uiText_Loading_loadingMainScene"), true);
			}
			else if (mainZone.zoneData.leaveZoneList.Count == 1)
			{
				// A single exit always leads to the next level.
				mainZone.zoneData.leaveZoneList[0].leaveType = CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextLevel;
				if (mainZone.zoneData.leaveZoneList[0].treasureExitHint != null)
				{
					mainZone.zoneData.leaveZoneList[0].treasureExitHint.GetComponent<CombatField_LeaveHintItem>().ShowDirectionIcon(mainZone.zoneData.leaveZoneList[0].leaveDir);
				}
				UIManager.instance.loadingPanel.UpdateProcess(1f, StaticDataManager.languageLib.GetLanaguage("uiText_Loading_loadingMainScene"), true);
			}
			else if (mainZone.zoneData.leaveZoneList.Count == 2)
			{
				// With two exits, one chosen at random leads to the next level and the other to
				// the treasure zone, and the level is recorded as having treasure at curlevelIdx -
				// 1. Without a treasure scene name, the second exit is switched back to next
				// level.
				int dice = UnityEngine.Random.Range(0, 2);
				mainZone.zoneData.leaveZoneList[dice].leaveType = CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextLevel;
				dice = 1 - dice;
				mainZone.zoneData.leaveZoneList[dice].leaveType = CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextZone;
				hasTreasureList[curlevelIdx - 1] = true;
				if (!string.IsNullOrEmpty(treasureName))
				{
					// Runs as a separate coroutine, so this one ends and the treasure zone is
					// linked once its additive load finishes.
					StartCoroutine(LoadTreasureLevel(mainZone.zoneData.leaveZoneList[dice], treasureName));
				}
				else
				{
					mainZone.zoneData.leaveZoneList[dice].leaveType = CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextLevel;
					if (mainZone.zoneData.leaveZoneList[dice].treasureExitHint != null)
					{
						mainZone.zoneData.leaveZoneList[dice].treasureExitHint.GetComponent<CombatField_LeaveHintItem>().ShowDirectionIcon(mainZone.zoneData.leaveZoneList[dice].leaveDir);
					}
				}
			}
		}
		else
		{
			Debug.Log("Cant enter zone, because zonelist is empty");
		}
	}

	/// <summary>
	/// Loads the treasure scene additively, then links it both ways with the main zone. The main
	/// zone's treasure exit leads to zoneList[1], and that zone's first exit leads back to the main
	/// zone at the entrance the treasure exit came from. The treasure scene must register as the
	/// second zone and have at least one exit.
	/// </summary>
	private IEnumerator LoadTreasureLevel(CombatField_ZoneItem_Leave leaveZone, string treasureName)
	{
		AsyncOperation loadProcess = Application.LoadLevelAdditiveAsync(treasureName);
		while (!loadProcess.isDone)
		{
			// Additive progress fills the second half of the bar, 0.5 to 1.0.
			UIManager.instance.loadingPanel.UpdateProcess(0.5f + loadProcess.progress/0.9f*0.5f, StaticDataManager.languageLib.GetLanaguage("uiText_Loading_loadingTreasureScene"), true);
			yield return null;
		}
		leaveZone.nextZone = zoneList[1];
		leaveZone.entranceIdx = zoneList[1].zoneData.leaveZoneList[0].selfEntranceIdx;
		// When isShowTreasure is set, the next-zone exit shows a treasure icon; every other exit
		// with a hint shows a direction icon.
		for (int idx = 0; idx < mainZone.zoneData.leaveZoneList.Count; idx++)
		{
			if (mainZone.zoneData.leaveZoneList[idx].leaveType == CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextZone && CombatFieldInfo.instance.isShowTreasure)
			{
				if (mainZone.zoneData.leaveZoneList[idx].treasureExitHint != null)
				{
					mainZone.zoneData.leaveZoneList[idx].treasureExitHint.GetComponent<CombatField_LeaveHintItem>().ShowTreasureIcon();
				}
			}
			else if (mainZone.zoneData.leaveZoneList[idx].treasureExitHint != null)
			{
				mainZone.zoneData.leaveZoneList[idx].treasureExitHint.GetComponent<CombatField_LeaveHintItem>().ShowDirectionIcon(mainZone.zoneData.leaveZoneList[idx].leaveDir);
			}
		}
		zoneList[1].zoneData.leaveZoneList[0].leaveType = CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextZone;
		zoneList[1].zoneData.leaveZoneList[0].nextZone = mainZone;
		zoneList[1].zoneData.leaveZoneList[0].entranceIdx = leaveZone.selfEntranceIdx;
	}

	/// <summary>
	/// Reports the loaded scene name to the master client once the loading panel finishes.
	/// </summary>
	private void OnLoadLevelFinished()
	{
		MultiPlay_Logic.instance.photonView.RPC("Master_OnLoadedMap", PhotonTargets.MasterClient, Application.loadedLevelName);
	}

	// Called by MultClent only after
	// 1、recieved next level name
	// 2、loaded new zone
	public void OnAllPlayerLoadedLevel()
	{
		// Removes the handler added in EnterNewZone so the next load does not attach a second one.
		UIManager.instance.loadingPanel.Event_OnLoadingFinished -= OnLoadLevelFinished;

		RuntimeDataManager.combatFieldData.ResetSpawnedEquipmentList();

		CombatFieldInfo.instance.isActive = false;
		CombatFieldInfo.instance.isVictory = false;
		// Enters the main zone at entrance 0, with OnPlayerEnterZoneFinished as the completion
		// callback; time resumes only after this call.
		CombatFieldInfo.instance.SetCurZone(mainZone, 0, true, OnPlayerEnterZoneFinished);
		TimeManager.SetTimeScale(1f);
	}

	public delegate void Delegate_GameStarter_OnPlayerEnterAreaFinished();
	public event Delegate_GameStarter_OnPlayerEnterAreaFinished Event_OnPlayerEnterAreaFinished;
	
	/// <summary>
	/// Raises Event_OnPlayerEnterAreaFinished and notifies the player, then picks the UI by loaded
	/// scene name. A tutorial run gets the tutorial, shops and the main home get one-time tutorial
	/// frames, and otherwise the combat UI opens with input enabled. Each one-time tutorial is
	/// recorded in PlayerPrefs as "true", and any non-empty value counts as seen.
	/// </summary>
	public void OnPlayerEnterZoneFinished()
	{
		if (Event_OnPlayerEnterAreaFinished != null)
		{
			Event_OnPlayerEnterAreaFinished();
		}
		
		CombatFieldInfo.instance.mainPlayer.OnMainPlayerEnterNewZone();
		if (RuntimeDataManager.combatFieldData.isshowtutorial)
		{
			StartCoroutine(WaitForShowTutorial());
		}
		else if (Application.loadedLevelName.ToLower().Contains("shop"))
		{
			// TutorialText UI
			if (string.IsNullOrEmpty(PlayerPrefs.GetString("Tutorial_03_Shop")))
			{
				UIManager.instance.ShowUI_TutorialTextFrame(2);
				PlayerPrefs.SetString("Tutorial_03_Shop", "true");
			}
			else
			{
				UIManager.instance.ShowUI_CombatField();
				PlayerInput.EnableInput();
			}
		}
		else if (Application.loadedLevelName.ToLower().Contains("mainhome"))
		{
			// MainHome
			if (HotUpdate.instance.platformIdx == Config.PLATFORM_MIGU)
			{
				// Reporting and payment repair run only on this one platform index.
				TalkingDataUtils.SendData_EnterHall();
				AndroidPlatformPaydemo.TryRepairPay();
			}

			// Main-hall tutorials show one per visit, in the order 0, 1, then 4 on hard
			// difficulty. The combat UI, input and promotion pack appear only when none is
			// pending.
			if (string.IsNullOrEmpty(PlayerPrefs.GetString("Tutorial_01_MainHall")))
			{
				UIManager.instance.ShowUI_TutorialTextFrame(0);
				PlayerPrefs.SetString("Tutorial_01_MainHall", "true");
			}
			else if (string.IsNullOrEmpty(PlayerPrefs.GetString("Tutorial_02_MainHall")))
			{
				UIManager.instance.ShowUI_TutorialTextFrame(1);
				PlayerPrefs.SetString("Tutorial_02_MainHall", "true");
			}
			else if (string.IsNullOrEmpty(PlayerPrefs.GetString("Tutorial_04_MainHall_HardMode")) && RuntimeDataManager.worldData.curDifficuty == EnumDefine.ENUM_Difficuty.E_Hard)
			{
				UIManager.instance.ShowUI_TutorialTextFrame(4);
				PlayerPrefs.SetString("Tutorial_04_MainHall_HardMode", "true");
			}
			else
			{
				UIManager.instance.ShowUI_CombatField();
				PlayerInput.EnableInput();
				if (UIManager.instance.promotionPackPanel.isShowPromotionPack)
				{
					UIManager.instance.ShowUI_PromotionPack(-1);
				}
			}
			// 判定在主城，获取内购经济
			if(RuntimeDataManager.worldData.testplayRewardList.Count > 0)
			{
				// The second field of each testplay reward entry is a soul amount, and all of them
				// are summed. Entries of 50 and 30 add 80 soul to both the player and the saved
				// world total; an entry with fewer than two fields throws.
				int addSoul = 0;
				for (int idx = 0; idx < RuntimeDataManager.worldData.testplayRewardList.Count; idx++)
				{
					string[] tmpArray = DataUtils.SplitStringToStringList(RuntimeDataManager.worldData.testplayRewardList[idx]);
					addSoul += Fun.GetInt(tmpArray[1]);
				}
				
				if (addSoul > 0)
				{
					int preSoul = CombatFieldInfo.instance.mainPlayer.soul;
					preSoul += addSoul;
					
					CombatFieldInfo.instance.mainPlayer.SetSoul(preSoul);
					RuntimeDataManager.worldData.SetCurSoul(preSoul, true);
					RuntimeDataManager.UpdateUserData(false, true, false, false, false, false, false, false);
					
					UIManager.instance.ShowUI_TestPlayReward();
				}
			}
			// 正式服
			else if (RuntimeDataManager.worldData.purchasedIdList.Count > 0)
			{
				// Only the first pending purchase is handled per main-home visit. It is removed
				// and world data saved before user data is updated.
				IAPUtils.instance.TransactionPurchased(RuntimeDataManager.worldData.purchasedIdList[0]);
				RuntimeDataManager.worldData.purchasedIdList.RemoveAt(0);
				RuntimeDataManager.worldData.SaveRuntimeData();
				RuntimeDataManager.UpdateUserData(false, true, false, false, false, false, false, false);
			}
		}
		else
		{
			UIManager.instance.ShowUI_CombatField();
			PlayerInput.EnableInput();
		}

		// The zone's scene script, if present, starts after the UI choice.
		if (CombatFieldInfo.instance.curZone.sceneScript != null)
		{
			CombatFieldInfo.instance.curZone.sceneScript.OnStartSceneScript();
		}
	}

	/// <summary>
	/// Waits half a second of scaled time, then freezes time for the tutorial;
	/// OnShowTutorialFinished sets the scale back to 1 and enables input.
	/// </summary>
	private IEnumerator WaitForShowTutorial()
	{
		yield return new WaitForSeconds(0.5f);
		Time.timeScale = 0f;
		UIManager.instance.ShowUI_Tutorial(OnShowTutorialFinished);
	}

	public void OnShowTutorialFinished()
	{
		Time.timeScale = 1f;
		UIManager.instance.ShowUI_CombatField();
		PlayerInput.EnableInput();
	}

	/// <summary>
	/// Called by each zone as its scene loads; call order decides which zone is main (index 0) and
	/// which is the treasure zone (index 1).
	/// </summary>
	public void OnCombatFieldZoneLoaded(CombatField_Zones zone)
	{
		zoneList.Add(zone);
	}

	/// <summary>
	/// Static, so the last requested scene survives across instances; it starts as the main home.
	/// </summary>
	public static string levelName = "Scenes/MainHome";
	
	/// <summary>
	/// Optional config text that PreloadGameAsset applies after Config.bytes; a file-only load
	/// replaces it with a marker.
	/// </summary>
	public static string networkConfig = string.Empty;
	
	/// <summary>
	/// Determines whether the string is directory or file.UnZipResourcesFile. 
	/// </summary>
	/// <returns><c>true</c> if str is directory path</returns>
	/// <param name="path">Path.</param>
	private static bool IsDirectory(string path)
	{
		// Zip directory entries end in '/'. The path must be non-empty or this index is out of
		// range.
		if (path[path.Length-1] == '/')
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Unzips the file.
	/// </summary>
	/// <param name="zip">Zip.</param>
	/// <param name="zipInStream">Zip in stream.</param>
	/// <param name="dirPath">Dir path.</param>
	private static void UnzipFile(ZipEntry zip, ZipInputStream zipInStream, string dirPath)
	{		
		// Entries with an empty name are skipped.
		if (!string.IsNullOrEmpty(zip.Name))
		{
			string filePath = dirPath;
			
			filePath += "/" + zip.Name;
			// Backslashes become '/' so that the directory test and LastIndexOf('/') below work
			// for entries stored with Windows separators.
			filePath = filePath.Replace("\\", "/");

			// Both paths are resolved with GetFullPath, and the entry is written only if its full
			// path starts with the root plus a trailing separator. Names with '..' that resolve
			// outside dirPath are therefore logged and skipped.
			string rootFullPath = Path.GetFullPath(dirPath.Replace("\\", "/") + "/");
			string entryFullPath = Path.GetFullPath(filePath);
			if (!entryFullPath.StartsWith(rootFullPath, StringComparison.Ordinal))
			{
				Debug.Log("skip : " + filePath);
				return;
			}
			
			if (IsDirectory(filePath))
			{
				if (!Directory.Exists(filePath))
				{
					Directory.CreateDirectory(filePath);
				}
			}
			else
			{
				FileStream fileStream = null;

				// An existing file is deleted and recreated, so extraction overwrites rather than
				// appends.
				if (File.Exists(filePath))
				{
					File.Delete(filePath);
					Debug.Log("delete : " + filePath);
				}

				// Parent folders are created as needed, because a zip stream can list a file
				// before its directory entry or without one.
				string fileDirPath = filePath.Remove(filePath.LastIndexOf('/'));
				if (!Directory.Exists(fileDirPath))
				{
					Directory.CreateDirectory(fileDirPath);
				}
				fileStream = File.Create(filePath);

				Debug.Log("create : " + filePath);
				int bufferSize = 2048;
				byte[] buffer = new byte[bufferSize];
				
				// Copies the current entry in 2048-byte chunks. Read returns 0 at the end of this
				// entry, not of the archive, which ends the loop.
				while (true)
				{
					bufferSize = zipInStream.Read(buffer, 0, buffer.Length);
					if (bufferSize > 0)
					{
						fileStream.Write(buffer, 0, bufferSize);
					}
					else
					{
						break;
					}
				}
				fileStream.Close();
			}
		}
	}
}
