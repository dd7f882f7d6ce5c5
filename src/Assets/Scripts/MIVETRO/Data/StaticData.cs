/*
 * Loads tab-separated static tables from files under Config.PersistentPath into arrays of plain
 * records, and rolls random loot from the loot table. Each library's InitGameData reads one .bytes
 * file, skips its first two lines, splits every other line on tabs and builds one record per line;
 * the lookup methods then search those arrays, or a dictionary for loot items. Loot rolls start in
 * GetRandomItems, which calls the string overload of GetRandomItem to choose an item type by
 * weight, which in turn calls the private overload to choose an item of that type. Those rolls
 * read and change shared state in RuntimeDataManager.combatFieldData: the attribute-passive
 * counter, the passive list and the spawned-equipment list. InitGameData must run before any
 * lookup or roll, because the arrays and the dictionary stay null until it does.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// 全局物品库
/// </summary>
public class StaticData_LootItemLib : GameData {
	/// <summary>
	/// Every parsed loot item, in file order, filled by InitGameData.
	/// </summary>
	public StaticData_LootItem[] itemList;
	/// <summary>
	/// Id index used by GetLootItemById; it is filled with Add, so a repeated id in the file throws
	/// during loading.
	/// </summary>
	public Dictionary<int,StaticData_LootItem> lootItemDic;

	/// <summary>
	/// Each per-type array holds only the items whose itemType matches its switch case; items of
	/// any other type are reachable only through itemList and lootItemDic.
	/// </summary>
	public StaticData_LootItem[] itemList_gold;
	public StaticData_LootItem[] itemList_soul;
	public StaticData_LootItem[] itemList_food_pick;
	public StaticData_LootItem[] itemList_food_unpick;
	public StaticData_LootItem[] itemList_bottlefood;
	public StaticData_LootItem[] itemList_buff;
	public StaticData_LootItem[] itemList_action;
	public StaticData_LootItem[] itemList_attrPassive;
	public StaticData_LootItem[] itemList_passive;
	public StaticData_LootItem[] itemList_weapon;
	public StaticData_LootItem[] itemList_armor;
	public StaticData_LootItem[] itemList_skill;
	public StaticData_LootItem[] itemList_resource;
	public StaticData_LootItem[] itemList_key;
	
	public StaticData_LootItemLib()
	{
		dataName = "StaticData_LootItemLib";
	}
	
	/// <summary>
	/// Runs base.InitGameData first, then parses every line into a StaticData_LootItem and adds it
	/// to the dictionary and to its type bucket. The arrays are assigned only at the end.
	/// </summary>
	public override void InitGameData () {
		base.InitGameData ();

		List<StaticData_LootItem> tmpList = new List<StaticData_LootItem>();

		List<StaticData_LootItem> golds = new List<StaticData_LootItem>();
		List<StaticData_LootItem> souls = new List<StaticData_LootItem>();
		List<StaticData_LootItem> food_picks = new List<StaticData_LootItem>();
		List<StaticData_LootItem> food_unpicks = new List<StaticData_LootItem>();
		List<StaticData_LootItem> bottlefoods = new List<StaticData_LootItem>();
		List<StaticData_LootItem> buffs = new List<StaticData_LootItem>();
		List<StaticData_LootItem> actions = new List<StaticData_LootItem>();
		List<StaticData_LootItem> attrpassives = new List<StaticData_LootItem>();
		List<StaticData_LootItem> passives = new List<StaticData_LootItem>();
		List<StaticData_LootItem> weapons = new List<StaticData_LootItem>();
		List<StaticData_LootItem> armors = new List<StaticData_LootItem>();
		List<StaticData_LootItem> skills = new List<StaticData_LootItem>();
		List<StaticData_LootItem> resources = new List<StaticData_LootItem>();
		List<StaticData_LootItem> keys = new List<StaticData_LootItem>();

		lootItemDic = new Dictionary<int, StaticData_LootItem>();

		// ReadAllBytes throws if the file is missing, so this table must exist before loading.
		byte[] fileData = File.ReadAllBytes (Config.PersistentPath+"/StaticDataTXT/LootItemLib.bytes");
		string text = DataUtils.GetString (fileData);
		string[] temp_lines = text.Split('\n');
		// Starts at index 2 to skip two header lines; every later line, the last one included,
		// must have at least 22 tab-separated columns or indexing throws.
		for (int i = 2; i < temp_lines.Length; i++) {
			string[] line = temp_lines[i].Split('\t');
			StaticData_LootItem item = new StaticData_LootItem();
			item.itemId = Fun.GetInt(line[0]);
			item._itemName = line[1];
			item._itemDes = line[2];
			item._itemLootHint = line[3];
			item.isSecrect = Fun.GetBool(line[4]);
			item.activeItemStr = line[5];
			item.itemRare = Fun.GetInt(line[6]);
			item.itemSlotType = (EnumDefine.ENUM_ItemSlotType)Fun.GetInt(line[7]);
			item.isNeedPick = Fun.GetBool(line[8]);
			item.disappearTime = Fun.GetFloat(line[9]);
			item.itemType = (EnumDefine.ENUM_ItemType)Fun.GetInt(line[10]);
			item.useType = (EnumDefine.ENUM_ItemUseType)Fun.GetInt(line[11]);
			item.resPath = line[12];
			item.skinName = line[13];
			// Column 14 must split into at least two parts: the icon name, then the icon rare
			// level.
			string[] tmp_iconStr = DataUtils.SplitStringToStringList(line[14]);
			item.iconName = tmp_iconStr[0];
			item.iconRareLv = Fun.GetInt(tmp_iconStr[1]);
			item.useAnim = line[15];
			item.pickSound = line[16];
			// Column 17 holds two weights, normal first and hard second; the private GetRandomItem
			// picks one of them by difficulty.
			string[] tmp_rand = DataUtils.SplitStringToStringList(line[17]);
			item.randWeight_Normal = Fun.GetInt(tmp_rand[0]);
			item.randWeight_Hard = Fun.GetInt(tmp_rand[1]);
			item.goldPrice = Fun.GetInt(line[18]);
			// The soul price is not read from the file but derived as twice the gold price, so a
			// goldPrice of 15 gives a soulPrice of 30.
			item.soulPrice = Mathf.CeilToInt(item.goldPrice * 2.0f);
			// Column 19 holds two ranges, normal then hard, each written as min-max and split on
			// '-', so "3-7" sets x to 3 and y to 7.
			string[] tmp_dropLv = DataUtils.SplitStringToStringList(line[19]);
			string[] tmp_dropLv_n = tmp_dropLv[0].Split('-');
			item.dropLevel_Normal.x = Fun.GetInt(tmp_dropLv_n[0]);
			item.dropLevel_Normal.y = Fun.GetInt(tmp_dropLv_n[1]);
			tmp_dropLv_n = tmp_dropLv[1].Split('-');
			item.dropLevel_Hard.x = Fun.GetInt(tmp_dropLv_n[0]);
			item.dropLevel_Hard.y = Fun.GetInt(tmp_dropLv_n[1]);
			item.param1 = line[20];
			item.param2 = line[21];

			tmpList.Add(item);
			// Add rather than an indexer assignment, so a duplicate itemId stops loading with an
			// exception.
			lootItemDic.Add(item.itemId,item);

			// Types with no case here, for example ones added to the enum later, get no bucket and
			// can never be rolled through the fixed arrays.
			switch(item.itemType)
			{
			case EnumDefine.ENUM_ItemType.E_Gold:
				golds.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_Soul:
				souls.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_FoodPick:
				food_picks.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_FoodUnpick:
				food_unpicks.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_BottleFood:
				bottlefoods.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_Buff:
				buffs.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_Action:
				actions.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_AttrPassive:
				attrpassives.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_Passive:
				passives.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_EquipWPN:
				weapons.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_EquipArmor:
				armors.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_EquipSkill:
				skills.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_Resource:
				resources.Add(item);
				break;
			case EnumDefine.ENUM_ItemType.E_Key:
				keys.Add(item);
				break;
			}
		}
		
		itemList = tmpList.ToArray();
		itemList_gold = golds.ToArray();
		itemList_soul = souls.ToArray();
		itemList_food_pick = food_picks.ToArray();
		itemList_food_unpick = food_unpicks.ToArray();
		itemList_bottlefood = bottlefoods.ToArray();
		itemList_buff = buffs.ToArray();
		itemList_action = actions.ToArray();
		itemList_attrPassive = attrpassives.ToArray();
		itemList_passive = passives.ToArray();
		itemList_weapon = weapons.ToArray();
		itemList_armor = armors.ToArray();
		itemList_skill = skills.ToArray();
		itemList_resource = resources.ToArray();
		itemList_key = keys.ToArray();
	}
	
	/// <summary>
	/// Returns null rather than throwing when the id is unknown, so callers must check the result.
	/// </summary>
	public StaticData_LootItem GetLootItemById(int id)
	{
		if(lootItemDic.ContainsKey(id))
			return lootItemDic[id];
		return null;
	}

	/// <summary>
	/// 根据掉落品权重以及静态掉落信息来随机物品
	/// </summary>
	/// <returns>The random items.</returns>
	/// <param name="staticStr">Static string.</param>
	/// <param name="weightStr">Weight string.</param>
	/// <param name="totalValue">Total value.</param>
	/// <param name="adjustLevel">Adjust level.</param>
	public List<Vector2> GetRandomItems(string staticStr, string weightStr , int totalValue , int adjustLevel = 0)
	{
		// Maps item id to drop count, so repeated rolls of the same item merge into one entry.
		// Both roll phases below add to it.
		Dictionary<int , int> item_Dic = new Dictionary<int, int>();
		
		// Random between types
		
		// Random into concrete Item
		if(!string.IsNullOrEmpty(staticStr))
		{
			// Each static entry is "TypeName:count:percent". "E_Gold:3:50" gives three independent
			// 50% rolls for a gold item. Enum.Parse throws if the name is not a member of
			// ENUM_ItemType.
			string[] temp_items = DataUtils.SplitStringToStringList(staticStr);
			for(int i = 0; i < temp_items.Length; i ++)
			{
				string[] temp_itemMulti = temp_items[i].Split(':');
				EnumDefine.ENUM_ItemType t_type = (EnumDefine.ENUM_ItemType)System.Enum.Parse(typeof(EnumDefine.ENUM_ItemType),temp_itemMulti[0]);
				int t_count = Fun.GetInt(temp_itemMulti[1]);
				int t_per = Fun.GetInt(temp_itemMulti[2]);
				for(int j = 0; j < t_count; j ++)
				{
					// The integer Random.Range excludes its upper bound and returns 0 to 99, so a
					// percent of 100 always succeeds and 0 never does.
					if(UnityEngine.Random.Range(0,100) < t_per)
					{
						StaticData_LootItem temp_lootItem = GetRandomItem(t_type , adjustLevel);
						if(temp_lootItem != null)
						{
							if(item_Dic.ContainsKey(temp_lootItem.itemId))
							{
								item_Dic[temp_lootItem.itemId] += 1;
							}
							else
							{
								item_Dic.Add(temp_lootItem.itemId , 1);
							}
							
							// 判断是否需要随出属性被动，并且是否需要重置
							RuntimeDataManager.combatFieldData.curAttrPassiveCount --;
							if(RuntimeDataManager.combatFieldData.curAttrPassiveCount <= 0)
							{
								StaticData_LootItem temp_attrPassiveItem = GetRandomItem(EnumDefine.ENUM_ItemType.E_AttrPassive, adjustLevel);
								if(temp_attrPassiveItem != null)
								{
									if(item_Dic.ContainsKey(temp_attrPassiveItem.itemId))
									{
										item_Dic[temp_attrPassiveItem.itemId] += 1;
									}
									else
									{
										item_Dic.Add(temp_attrPassiveItem.itemId , 1);
									}
								}
								
								RuntimeDataManager.combatFieldData.ResetRuntimeAttrPassiveCount();
							}
						}
					}
				}
			}
		}
		
		// random between items
		int tmp_lootValueRuntime = totalValue;
		// Kept as a local so that narrowing the weights after a passive drop affects only the rest
		// of this call.
		string tmp_weightRuntime = weightStr;
		// Spends the value budget: each pick subtracts its goldPrice. With totalValue 100 and
		// picks priced 40, 40 and 30, the budget goes 60, 20, then -10, giving three items. A
		// totalValue of zero or less skips this phase.
		while(tmp_lootValueRuntime > 0)
		{
			StaticData_LootItem temp_lootItem = GetRandomItem(tmp_weightRuntime , adjustLevel);
			if(temp_lootItem != null)
			{
				if(item_Dic.ContainsKey(temp_lootItem.itemId))
				{
					item_Dic[temp_lootItem.itemId] += 1;
				}
				else
				{
					item_Dic.Add(temp_lootItem.itemId , 1);
				}
				
				tmp_lootValueRuntime -= temp_lootItem.goldPrice;
				// A pick with a price of zero or less would never use up the budget, so it ends
				// the loop after being counted.
				if(temp_lootItem.goldPrice <= 0)
				{
					tmp_lootValueRuntime = 0;
				}

				// 如果是被动,权重配置中只保留被动项
				if(temp_lootItem.itemType == EnumDefine.ENUM_ItemType.E_Passive)
				{
					// After a passive drop, the weight string is rebuilt from only the entries
					// containing "E_Passive", each wrapped in brackets, so every later pick in
					// this call is passive-only.
					string[] tmp_oldWeight = DataUtils.SplitStringToStringList(tmp_weightRuntime);
					tmp_weightRuntime = string.Empty;
					for(int i = 0; i < tmp_oldWeight.Length; i ++)
					{
						if(tmp_oldWeight[i].Contains("E_Passive"))
						{
							tmp_weightRuntime +="["+ tmp_oldWeight[i] + "]";
						}
					}
				}
				
				// 判断是否需要随出属性被动，并且是否需要重置
				RuntimeDataManager.combatFieldData.curAttrPassiveCount --;
				if(RuntimeDataManager.combatFieldData.curAttrPassiveCount <= 0)
				{
					StaticData_LootItem temp_attrPassiveItem = GetRandomItem(EnumDefine.ENUM_ItemType.E_AttrPassive, adjustLevel);
					if(temp_attrPassiveItem != null)
					{
						if(item_Dic.ContainsKey(temp_attrPassiveItem.itemId))
						{
							item_Dic[temp_attrPassiveItem.itemId] += 1;
						}
						else
						{
							item_Dic.Add(temp_attrPassiveItem.itemId , 1);
						}
					}
					
					RuntimeDataManager.combatFieldData.ResetRuntimeAttrPassiveCount();
				}
			}
			else
			{
				// A null pick, for example when no item passes the filters, stops the loop even if
				// budget remains.
				break;
			}
		}
		
		// Each result is a Vector2 with x as the item id and y as the count.
		List<Vector2> returnList = new List<Vector2>();
		foreach(KeyValuePair<int , int> pair in item_Dic)
		{
			returnList.Add(new Vector2(pair.Key , pair.Value));
		}
		return returnList;
	}
	/// <summary>
	/// 随机一个物品类型
	/// </summary>
	/// <returns>The random item.</returns>
	/// <param name="weightStr">Weight string.</param>
	public StaticData_LootItem GetRandomItem(string weightStr , int adjustLootLevel = 0)
	{
		// Entries are "TypeName:weight". A type listed twice throws on the dictionary Add.
		string[] temp_weight = DataUtils.SplitStringToStringList(weightStr);
		int tmp_totalweight = 0;
		Dictionary<EnumDefine.ENUM_ItemType , int> temp_random = new Dictionary<EnumDefine.ENUM_ItemType, int>();
		for(int i = 0; i < temp_weight.Length; i ++)
		{
			string[] weight_pair = temp_weight[i].Split(':');
			EnumDefine.ENUM_ItemType t_type = (EnumDefine.ENUM_ItemType)System.Enum.Parse(typeof(EnumDefine.ENUM_ItemType),weight_pair[0]);
			int t_value = Fun.GetInt(weight_pair[1]);
			temp_random.Add(t_type , t_value);
			
			tmp_totalweight += t_value;
		}
		
		// Cumulative walk. With weights E_Gold:30 and E_Soul:70, a roll of 0 to 29 picks gold. A
		// roll of 45 fails gold, drops to 15 and then falls under soul's 70.
		int randomValue = UnityEngine.Random.Range(0 , tmp_totalweight);
		foreach(KeyValuePair<EnumDefine.ENUM_ItemType,int> pair in temp_random)
		{
			if(randomValue < pair.Value)
			{
				// The chosen type can still yield null if none of its items pass the difficulty
				// and level filters.
				return GetRandomItem(pair.Key , adjustLootLevel);
			}
			else
			{
				randomValue -= pair.Value;
			}
		}
		
		// Reached when the weights add up to zero, because then no entry's weight exceeds the
		// roll.
		return null;
	}
	/// <returns>The random item.</returns>
	/// <param name="category">Category.</param>
	/// <param name="adjustLootLevel">Adjust loot level.</param>
	private StaticData_LootItem GetRandomItem(EnumDefine.ENUM_ItemType category , int adjustLootLevel)
	{
		// Only ten types have a fixed source array. Passives, weapons, armor and skills get null
		// here and go to the runtime-list branch below.
		StaticData_LootItem[] targetArray = null;
		switch(category)
		{
		case EnumDefine.ENUM_ItemType.E_Key:
			targetArray = itemList_key;
			break;
		case EnumDefine.ENUM_ItemType.E_Gold:
			targetArray = itemList_gold;
			break;
		case EnumDefine.ENUM_ItemType.E_Soul:
			targetArray = itemList_soul;
			break;
		case EnumDefine.ENUM_ItemType.E_FoodPick:
			targetArray = itemList_food_pick;
			break;
		case EnumDefine.ENUM_ItemType.E_FoodUnpick:
			targetArray = itemList_food_unpick;
			break;
		case EnumDefine.ENUM_ItemType.E_BottleFood:
			targetArray = itemList_bottlefood;
			break;
		case EnumDefine.ENUM_ItemType.E_Buff:
			targetArray = itemList_buff;
			break;
		case EnumDefine.ENUM_ItemType.E_Action:
			targetArray = itemList_action;
			break;
		case EnumDefine.ENUM_ItemType.E_AttrPassive:
			targetArray = itemList_attrPassive;
			break;
		case EnumDefine.ENUM_ItemType.E_Resource:
			targetArray = itemList_resource;
			break;
		}
		
		if(targetArray != null)
		{
			List<StaticData_LootItem> filterItems = new List<StaticData_LootItem>();
			int filterTotal = 0;
			// Only E_Hard switches to the hard weight and range; every other difficulty uses the
			// normal values.
			EnumDefine.ENUM_Difficuty curDifficuty = RuntimeDataManager.worldData.curDifficuty;
			for(int i = 0; i < targetArray.Length; i ++)
			{
				int randValue = targetArray[i].randWeight_Normal;
				Vec2 dropLv = targetArray[i].dropLevel_Normal;
				
				if(curDifficuty == EnumDefine.ENUM_Difficuty.E_Hard)
				{
					randValue = targetArray[i].randWeight_Hard;
					dropLv = targetArray[i].dropLevel_Hard;
				}
				// Keeps items with a positive weight whose inclusive drop range covers the scene
				// index plus the adjustment. With curScenePrefixIdx 2 and adjustLootLevel 1, the
				// level is 3, so a range of 3-5 passes and 4-6 does not.
				if(randValue > 0 && RuntimeDataManager.combatFieldData.curScenePrefixIdx + adjustLootLevel >= dropLv.x && RuntimeDataManager.combatFieldData.curScenePrefixIdx + adjustLootLevel <= dropLv.y)
				{
					filterItems.Add(targetArray[i]);
					filterTotal += randValue;
				}
			}
			
			// If nothing passed the filter, filterTotal is 0, the loop below has nothing to walk,
			// and the method returns null.
			int randomValue = UnityEngine.Random.Range(0 , filterTotal);
			for(int i = 0; i < filterItems.Count; i ++)
			{
				// Reads the weight again with the same difficulty rule, so the walk sums to
				// exactly filterTotal.
				int randValue = filterItems[i].randWeight_Normal;
				if(curDifficuty == EnumDefine.ENUM_Difficuty.E_Hard)
				{
					randValue = filterItems[i].randWeight_Hard;
				}
				if(randomValue < randValue)
				{
					return filterItems[i];
				}
				else
				{
					randomValue -= randValue;
				}
			}
		}
		// special
		else
		{
			// These four types draw from runtime lists on combatFieldData instead of the static
			// arrays, and this method may change those lists.
			List<StaticData_LootItem> temp_specialList = null;
			switch(category)
			{
			case EnumDefine.ENUM_ItemType.E_Passive:
				temp_specialList = RuntimeDataManager.combatFieldData.okPassiveList;
				break;
			case EnumDefine.ENUM_ItemType.E_EquipWPN:
				temp_specialList = RuntimeDataManager.combatFieldData.okWeaponList;
				break;
			case EnumDefine.ENUM_ItemType.E_EquipArmor:
				temp_specialList = RuntimeDataManager.combatFieldData.okArmorList;
				break;
			case EnumDefine.ENUM_ItemType.E_EquipSkill:
				temp_specialList = RuntimeDataManager.combatFieldData.okSkillList;
				break;
			}
			
			// When the list is null or empty, the method falls back to an attribute passive rolled
			// with an adjustment of 0, not the caller's adjustLootLevel. A non-empty list whose
			// items are all filtered out returns null instead.
			if(temp_specialList != null && temp_specialList.Count > 0)
			{
				List<StaticData_LootItem> filterItems = new List<StaticData_LootItem>();
				int filterTotal = 0;
				EnumDefine.ENUM_Difficuty curDifficuty = RuntimeDataManager.worldData.curDifficuty;
				for(int i = 0; i < temp_specialList.Count; i ++)
				{
					int randValue = temp_specialList[i].randWeight_Normal;
					Vec2 dropLv = temp_specialList[i].dropLevel_Normal;
					
					if(curDifficuty == EnumDefine.ENUM_Difficuty.E_Hard)
					{
						randValue = temp_specialList[i].randWeight_Hard;
						dropLv = temp_specialList[i].dropLevel_Hard;
					}
					if(randValue > 0 && RuntimeDataManager.combatFieldData.curScenePrefixIdx + adjustLootLevel >= dropLv.x && RuntimeDataManager.combatFieldData.curScenePrefixIdx + adjustLootLevel <= dropLv.y)
					{
						// Weapons and armor already in spawnedEquipList are skipped, so an
						// equipment item is not offered again while it stays in that list.
						if(category == EnumDefine.ENUM_ItemType.E_EquipWPN || category == EnumDefine.ENUM_ItemType.E_EquipArmor)
						{
							if(!RuntimeDataManager.combatFieldData.spawnedEquipList.Contains(temp_specialList[i]))
							{
								filterItems.Add(temp_specialList[i]);
								filterTotal += randValue;
							}
						}
						else
						{
							filterItems.Add(temp_specialList[i]);
							filterTotal += randValue;
						}
					}
				}
				
				int randomValue = UnityEngine.Random.Range(0 , filterTotal);
				for(int i = 0; i < filterItems.Count; i ++)
				{
					int randValue = filterItems[i].randWeight_Normal;
					if(curDifficuty == EnumDefine.ENUM_Difficuty.E_Hard)
					{
						randValue = filterItems[i].randWeight_Hard;
					}
					
					if(randomValue < randValue)
					{
						// A chosen passive is removed from okPassiveList by reference so it cannot
						// be rolled again. Skills are neither removed nor recorded and stay
						// eligible.
						if(category == EnumDefine.ENUM_ItemType.E_Passive)
						{
							for(int j = 0; j < temp_specialList.Count; j ++)
							{
								if(temp_specialList[j] == filterItems[i])
								{
									if(category == EnumDefine.ENUM_ItemType.E_Passive)
									{
										temp_specialList.RemoveAt(j);
									}
									break;
								}
							}
						}
						
						if(category == EnumDefine.ENUM_ItemType.E_EquipWPN || category == EnumDefine.ENUM_ItemType.E_EquipArmor)
						{
							// Records dropped weapons and armor so that the filter above excludes
							// them from later rolls.
							RuntimeDataManager.combatFieldData.spawnedEquipList.Add(filterItems[i]);
						}
						
						return filterItems[i];
					}
					else
					{
						randomValue -= randValue;
					}
				}
			}
			// random attr passive
			else
			{
				return GetRandomItem(EnumDefine.ENUM_ItemType.E_AttrPassive,0);
			}
		}
		
		return null;
	}
}

/// <summary>
/// One row of the loot table. The name, description and hint fields store language keys that the
/// properties below resolve on each access.
/// </summary>
[System.Serializable]
public class StaticData_LootItem
{
	public int itemId;
	public string _itemName;
	public string itemName{
		get{
			return StaticDataManager.languageLib.GetLanaguage(_itemName);
		}
	}
	public string _itemDes;
	/// <summary>
	/// For passives the text comes from passiveLib instead, using the id before the first ':' in
	/// param1, so a param1 of "12:3" shows passive 12's description.
	/// </summary>
	public string itemDes{
		get{
			if(itemType == EnumDefine.ENUM_ItemType.E_Passive)
			{
				string[] param1_split = param1.Split(':');
				int p_id = Fun.GetInt(param1_split[0]);
				return StaticDataManager.passiveLib.GetPassiveById(p_id).passiveDes;
			}
			else
			{
				return StaticDataManager.languageLib.GetLanaguage(_itemDes);
			}
		}
	}
	public string _itemLootHint;
	public string itemLootHint{
		get{
			return StaticDataManager.languageLib.GetLanaguage(_itemLootHint);
		}
	}
	
	public bool isSecrect;
	public string activeItemStr;
	public int itemRare;
	public EnumDefine.ENUM_ItemSlotType itemSlotType;
	public bool isNeedPick;
	public float disappearTime;
	public EnumDefine.ENUM_ItemType itemType;
	public EnumDefine.ENUM_ItemUseType useType;
	public string resPath;
	public string skinName;
	public string iconName;
	public int iconRareLv;
	public string useAnim;
	public string pickSound;
	public int randWeight_Normal;
	public int randWeight_Hard;
	public int goldPrice;
	/// <summary>
	/// Set by InitGameData from goldPrice and not read from the file.
	/// </summary>
	public int soulPrice;
	/// <summary>
	/// Inclusive level ranges compared with curScenePrefixIdx plus the roll's adjustment; x is the
	/// minimum and y the maximum.
	/// </summary>
	public Vec2 dropLevel_Normal;
	public Vec2 dropLevel_Hard;
	public string param1;
	public string param2;
	public StaticData_LootItem()
	{}
}

/// <summary>
/// 掉落权重配置物品库
/// </summary>
public class StaticData_LootWeightLib : GameData {
	/// <summary>
	/// Rows of the loot weight table, searched linearly by GetLootWeightItemById.
	/// </summary>
	public StaticData_LootWeightItem[] lootWeightList;
	
	public StaticData_LootWeightLib()
	{
		dataName = "StaticData_LootWeightLib";
	}
	
	public override void InitGameData () {
		base.InitGameData ();
		
		List<StaticData_LootWeightItem> tmpList = new List<StaticData_LootWeightItem>();
		
		byte[] fileData = File.ReadAllBytes (Config.PersistentPath+"/StaticDataTXT/LootWeightLib.bytes");
		string text = DataUtils.GetString (fileData);
		string[] temp_lines = text.Split('\n');
		// Skips two header lines. Each later line needs at least five tab-separated columns.
		for (int i = 2; i < temp_lines.Length; i++) {
			string[] line = temp_lines[i].Split('\t');
			StaticData_LootWeightItem item = new StaticData_LootWeightItem();
			item.weightId = Fun.GetInt(line[0]);
			item.staticStr = line[1];
			item.randStr = line[2];
			// An empty column 3 leaves lootValue null, and GetLootValue then returns 0.
			if(!string.IsNullOrEmpty(line[3]))
			{
				string[] temp_values = DataUtils.SplitStringToStringList(line[3]);
				item.lootValue = new Vec2[temp_values.Length];
				for(int j = 0; j < temp_values.Length; j ++)
				{
					// Each entry becomes a Vec2 that GetLootValue reads with x as the weight and y
					// as the value.
					item.lootValue[j] = Fun.GetVec2(temp_values[j]);
				}
			}
			item.adjustLootLevel = Fun.GetInt(line[4]);
			
			tmpList.Add(item);
		}
		
		lootWeightList = tmpList.ToArray();
	}

	/// <summary>
	/// Returns the first row with a matching id, or null when there is none.
	/// </summary>
	public StaticData_LootWeightItem GetLootWeightItemById(int id)
	{
		for(int i = 0; i < lootWeightList.Length; i ++)
		{
			if(lootWeightList[i].weightId == id)
			{
				return lootWeightList[i];
			}
		}
		
		return null;
	}
}

public class StaticData_LootWeightItem
{
	public int weightId;
	public string staticStr;
	public string randStr;
	/// <summary>
	/// Pairs of weight (x) and value (y) for GetLootValue; null when the column was empty.
	/// </summary>
	public Vec2[] lootValue;
	public int adjustLootLevel;
	public StaticData_LootWeightItem()
	{}

	/// <summary>
	/// 根据权重找到对应的值
	/// </summary>
	/// <returns>The loot value.</returns>
	public int GetLootValue()
	{
		// Picks one y by weight. Entries with x of zero or less are left out of the total. With
		// (1,50) and (3,100) the total is 4: a roll of 0 returns 50 and rolls 1 to 3 return 100.
		if(lootValue == null)
		{
			return 0;
		}

		int temp_totalValue = 0;
		for(int i = 0; i < lootValue.Length; i ++)
		{
			if(lootValue[i].x > 0)
			{
				temp_totalValue += lootValue[i].x;
			}
		}
		
		// Returns 0 when no entry has a positive weight, before Random.Range is called.
		if(temp_totalValue == 0)
		{
			return 0;
		}

		int randValue = UnityEngine.Random.Range(0, temp_totalValue);
		
		for(int i = 0; i < lootValue.Length; i ++)
		{
			if(randValue < lootValue[i].x)
			{
				return lootValue[i].y;
			}
			else
			{
				randValue -= lootValue[i].x;
			}
		}
		
		return 0;
	}
}

/// <summary>
/// Loads projectile definitions; a row needs at least 15 tab-separated columns.
/// </summary>
public class StaticData_ProjectileLib: GameData {
	public StaticData_ProjectileItem[] projectileList;
	
	public StaticData_ProjectileLib()
	{
		dataName = "StaticData_ProjectileLib";
	}
	
	public override void InitGameData () {
		base.InitGameData ();
		
		List<StaticData_ProjectileItem> tmpList = new List<StaticData_ProjectileItem>();
		
		byte[] fileData = File.ReadAllBytes (Config.PersistentPath+"/StaticDataTXT/ProjectileLib.bytes");
		string text = DataUtils.GetString (fileData);
		string[] temp_lines = text.Split('\n');
		for (int i = 2; i < temp_lines.Length; i++) {
			string[] line = temp_lines[i].Split('\t');
			StaticData_ProjectileItem item = new StaticData_ProjectileItem();
			item.projectileId = Fun.GetInt(line[0]);
			item.projectileName = line[1];
			item.resPath = line[2];
			item.projectileType = (EnumDefine.ENUM_ProjectileType)Fun.GetInt(line[3]);
			// Columns 4 and 5 each hold two vectors: a base offset and its random range.
			string[] temp_startOffset = DataUtils.SplitStringToStringList(line[4]);
			item.startOffset = Fun.GetVector2(temp_startOffset[0]);
			item.startOffsetRand = Fun.GetVector2(temp_startOffset[1]);
			string[] temp_targetOffset = DataUtils.SplitStringToStringList(line[5]);
			item.targetOffset = Fun.GetVector2(temp_targetOffset[0]);
			item.targetOffsetRand = Fun.GetVector2(temp_targetOffset[1]);
			item.height = Fun.GetFloat(line[6]);
			item.duration = Fun.GetFloat(line[7]);
			// Column 8 is a list of animation names. Its second entry is "name:flag", which is
			// split so that the entry keeps only the name and the flag goes to isFlyLoop; the list
			// needs at least two entries.
			item.animName = DataUtils.SplitStringToStringList(line[8]);
			string[] temp_isFlyLoop = item.animName[1].Split(':');
			item.animName[1] = temp_isFlyLoop[0];
			item.isFlyLoop = Fun.GetBool(temp_isFlyLoop[1]);
			// Column 9 is an enum name, not a number, and Enum.Parse throws on an unknown name.
			item.dmgType = (DMGResult.ENUM_DMG_Type)System.Enum.Parse(typeof(DMGResult.ENUM_DMG_Type),line[9]);
			item.isHitEnd = Fun.GetBool(line[10]);
			item.isMultiHit = Fun.GetBool(line[11]);
			item.isRemoveAtEnd = Fun.GetBool(line[12]);
			item.param1 = line[13];
			item.param2 = line[14];
			
			tmpList.Add(item);
		}
		
		projectileList = tmpList.ToArray();
	}
	
	/// <summary>
	/// Linear search by id that returns null when nothing matches.
	/// </summary>
	public StaticData_ProjectileItem GetProjectileById(int id)
	{
		for(int i = 0; i < projectileList.Length; i ++)
		{
			if(projectileList[i].projectileId == id)
			{
				return projectileList[i];
			}
		}
		
		return null;
	}
}
[System.Serializable]
public class StaticData_ProjectileItem
{
	public int projectileId;
	public string projectileName;
	public string resPath;
	public EnumDefine.ENUM_ProjectileType projectileType;
	public Vector2 startOffset;
	public Vector2 startOffsetRand;
	public Vector2 targetOffset;
	public Vector2 targetOffsetRand;
	public float height;
	public float duration;
	public string[] animName;
	public bool isFlyLoop;
	public DMGResult.ENUM_DMG_Type dmgType;
	public bool isHitEnd;
	public bool isMultiHit;
	public bool isRemoveAtEnd;
	public string param1;
	public string param2;
	public StaticData_ProjectileItem()
	{}
}
/// <summary>
/// Loads AI action rows that link an action id to a skill id and an active range parsed by
/// Fun.GetRect.
/// </summary>
public class StaticData_RoleAIActionItemLib : GameData {
	public StaticData_RoleAIActionItem[] aiActionItemList;
	
	public StaticData_RoleAIActionItemLib()
	{
		dataName = "StaticData_RoleAIActionItemLib";
	}
	
	public override void InitGameData () {
		base.InitGameData ();
		
		List<StaticData_RoleAIActionItem> tmpList = new List<StaticData_RoleAIActionItem>();
		
		byte[] fileData = File.ReadAllBytes (Config.PersistentPath+"/StaticDataTXT/RoleAIActionItemLib.bytes");
		string text = DataUtils.GetString (fileData);
		string[] temp_lines = text.Split('\n');
		for (int i = 2; i < temp_lines.Length; i++) {
			string[] line = temp_lines[i].Split('\t');
			StaticData_RoleAIActionItem item = new StaticData_RoleAIActionItem();
			item.actionId = Fun.GetInt(line[0]);
			item.actionName = line[1];
			item.skillId = Fun.GetInt(line[2]);
			item.activeRange = Fun.GetRect(line[3]);
			
			tmpList.Add(item);
		}
		
		aiActionItemList = tmpList.ToArray();
	}
	
	/// <summary>
	/// Linear search; the first match wins, and null means the id is not present.
	/// </summary>
	public StaticData_RoleAIActionItem GetActionItemById(int id)
	{
		for(int i = 0; i < aiActionItemList.Length; i ++)
		{
			if(aiActionItemList[i].actionId == id)
			{
				return aiActionItemList[i];
			}
		}
		
		return null;
	}
}
[System.Serializable]
public class StaticData_RoleAIActionItem
{
	public int actionId;
	public string actionName;
	public int skillId;
	public Rect activeRange;
	public StaticData_RoleAIActionItem()
	{}
}
/// <summary>
/// Loads AI profiles. Skills are resolved while loading, so StaticDataManager.skillLib must be
/// initialized before this table.
/// </summary>
public class StaticData_RoleAILib : GameData {
	public StaticData_RoleAIItem[] aiList;
	
	public StaticData_RoleAILib()
	{
		dataName = "StaticData_RoleAILib";
	}
	
	public override void InitGameData () {
		base.InitGameData ();
		
		List<StaticData_RoleAIItem> tmpList = new List<StaticData_RoleAIItem>();
		
		byte[] fileData = File.ReadAllBytes (Config.PersistentPath+"/StaticDataTXT/RoleAILib.bytes");
		string text = DataUtils.GetString (fileData);
		string[] temp_lines = text.Split('\n');
		for (int i = 2; i < temp_lines.Length; i++) {
			string[] line = temp_lines[i].Split('\t');
			StaticData_RoleAIItem item = new StaticData_RoleAIItem();
			item.aiId = Fun.GetInt(line[0]);
			item.aiName = line[1];
			item.aiAvailableRange = Fun.GetFloat(line[2]);
			item.aiAlarmRange = Fun.GetFloat(line[3]);
			item.isPlayAlarmAni = Fun.GetBool(line[4]);
			item.distanceNormal = Fun.GetRect(line[5]);
			item.distanceCombat = Fun.GetRect(line[6]);
			item.moveBackPer = Fun.GetInt(line[7]);
			item.stupidCd = Fun.GetVector2(line[8]);
			item.moveCd = Fun.GetVector2(line[9]);
			item.combatCd = Fun.GetVector2(line[10]);
			item.cleanTargetCd = Fun.GetVector2(line[11]);
			// Column 12 lists skill ids. Ids that skillLib cannot find are silently dropped
			// instead of stored as null.
			if(!string.IsNullOrEmpty(line[12]))
			{
				string[] skillRecord = DataUtils.SplitStringToStringList(line[12]);
				List<StaticData_SkillItem> skillItems = new List<StaticData_SkillItem>();
				for(int k = 0; k < skillRecord.Length; k ++)
				{
					int tmp_skillId = Fun.GetInt(skillRecord[k]);
					StaticData_SkillItem tmp_skillItem = StaticDataManager.skillLib.GetSkillById(tmp_skillId);
					if(tmp_skillItem != null)
					{
						skillItems.Add(tmp_skillItem);
					}
				}
				item.skillItems = skillItems.ToArray();
			}
			else
			{
				// An empty column gives an empty array, so skillItems is never null after loading.
				item.skillItems = new StaticData_SkillItem[0];
			}
			// Column 13 is optional, and shorter rows get Vector2.zero.
			item.petDistance = line.Length > 13 ? Fun.GetVector2(line[13]) : Vector2.zero;
			tmpList.Add(item);
		}
		
		aiList = tmpList.ToArray();
	}
	
	/// <summary>
	/// Linear search by aiId that returns null when nothing matches.
	/// </summary>
	public StaticData_RoleAIItem GetRoleAIItemById(int id)
	{
		for(int i = 0; i < aiList.Length; i ++)
		{
			if(aiList[i].aiId == id)
			{
				return aiList[i];
			}
		}
		
		return null;
	}
}
[System.Serializable]
public class StaticData_RoleAIItem
{
	public int aiId;
	public string aiName;
	public float aiAvailableRange;
	public float aiAlarmRange;
	public bool isPlayAlarmAni;
	public Rect distanceNormal;
	public Rect distanceCombat;
	public int moveBackPer;
	public Vector2 stupidCd;
	public Vector2 moveCd;
	public Vector2 combatCd;
	public Vector2 cleanTargetCd;
	// Skill
	public StaticData_SkillItem[] skillItems;
	public Vector2 petDistance;
	public StaticData_RoleAIItem()
	{}
}
/// <summary>
/// Loads role attribute rows; column 1 is skipped, and the numbers start at column 2.
/// </summary>
public class StaticData_RoleAttrLib : GameData {
	public StaticData_RoleAttrItem[] attrList;
	
	public StaticData_RoleAttrLib()
	{
		dataName = "StaticData_RoleAttrLib";
	}
	
	public override void InitGameData () {
		base.InitGameData ();
		
		List<StaticData_RoleAttrItem> tmpList = new List<StaticData_RoleAttrItem>();
		
		byte[] fileData = File.ReadAllBytes (Config.PersistentPath+"/StaticDataTXT/RoleAttrLib.bytes");
		string text = DataUtils.GetString (fileData);
		string[] temp_lines = text.Split('\n');
		for (int i = 2; i < temp_lines.Length; i++) {
			string[] line = temp_lines[i].Split('\t');
			StaticData_RoleAttrItem item = new StaticData_RoleAttrItem();
			item.attrId = Fun.GetInt(line[0]);
			item.maxHP = Fun.GetInt(line[2]);
			item.hpCount = Fun.GetInt(line[3]);
			item.hpRegen = Fun.GetInt(line[4]);
			item.atk = Fun.GetInt(line[5]);
			item.crit = Fun.GetFloat(line[6]);
			item.critBonus = Fun.GetFloat(line[7]);
			item.def = Fun.GetFloat(line[8]);
			
			tmpList.Add(item);
		}
		
		attrList = tmpList.ToArray();
	}
	
	/// <summary>
	/// Linear search by attrId that returns null when nothing matches.
	/// </summary>
	public StaticData_RoleAttrItem GetAttrItemById(int id)
	{
		for(int i = 0; i < attrList.Length; i ++)
		{
			if(attrList[i].attrId == id)
			{
				return attrList[i];
			}
		}
		
		return null;
	}
}
/// <summary>
/// Base combat stats for one attrId, copied straight from the table with no derived fields.
/// </summary>
public class StaticData_RoleAttrItem
{
	public int attrId;
	public int maxHP;
	public int hpCount;
	public int hpRegen;
	public int atk;
	public float crit;
	public float critBonus;
	public float def;
	public StaticData_RoleAttrItem()
	{}
}
