/*
 * Fills one equipment card in the upgrade panel from static equipment data and the player's
 * runtime state. Update_EquipUpgradeItem first returns pooled enchant rows through
 * Dispose_EquipUpgradeItem and hides every drop-place marker. It then builds either a locked view,
 * with the name masked and the lock description shown, or an unlocked view. The unlocked view
 * shows icons, stars, stat values with the change from srcLevel to tarLevel, enchant rows and the
 * skill. curData keeps the equipment last shown, and the upgrade button callback and
 * CheckCanUpgrade read it, so an update method must run before either of them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_EquipUpgrade_Item : MonoBehaviour {

	//装备栏item
	public Image equipBGIcon;
	public Image equipIcon;
	public Text equipNameText;
	public Text equipDesText;

	//新增装备来源文字描述
	public Text comefromDesText;

	//新增装备在敌人久经沙场爆出位置
	public Image[] lootDropPlaceList;

	//已解锁装备的星星等级显示
	public List<Image> levelStarList = new List<Image>();


	public Image lockIcon;
	public GameObject attrGo;
	public Text speedText;
	public Text hpText;
	public Text atkText;
	public Text defText;
	public Text critText;
	public Text cdText;
	public Text speedAddText;
	public Text hpAddText;
	public Text atkAddText;
	public Text defAddText;
	public Text critAddText;
	public Text cdAddText;

	public GameObject skillGo;
	public Image  skillIcon;
	public Text skillNameText;
	public Text skillDesText;



	//去某地概况外观超链接
	public GameObject dropPlaceGo;
	public GameObject starsGO;

	public Transform enchantRoot;
	/// <summary>
	/// Enchant rows taken from ObjectPool for the current card. Dispose_EquipUpgradeItem returns
	/// each of them to the pool, so every row created in SetItemUnlock has to be added here or it
	/// is never recycled.
	/// </summary>
	List<UI_EquipmentItem_Enchant> enchantList = new List<UI_EquipmentItem_Enchant>();


	public StaticData_EquipItem curData;

	public bool canUpgrade = false;
	public Image canUpgradeIcon;


	/// <summary>
	/// Dark brown used for a stat that does not change between the two levels and is nonzero at
	/// tarLevel.
	/// </summary>
	public static Color valueColor = new Color(0.302f, 0.1843f, 0.051f, 1.0f);

	/// <summary>
	/// Shows the equipment at its current runtime level. Because srcLevel equals tarLevel, every
	/// stat change is zero, no +/- text appears, and no enchant rows are built.
	/// </summary>
	public void Update_EquipUpgradeItem(StaticData_EquipItem equipData, bool isForceShow = false){
		int level = RuntimeDataManager.equipData.GetEquipLevel(equipData.equipId);
		Update_EquipUpgradeItem(equipData, level, level, string.Empty, isForceShow);
	}

	/// <summary>
	/// srcLevel and tarLevel index the per-level arrays of equipData, and tarLevel also picks the
	/// stars, stat values and skill that are shown. enchantStr is a list of entries such as
	/// ATTR:E_BaseATK:5.
	/// </summary>
	public void Update_EquipUpgradeItem(StaticData_EquipItem equipData,int srcLevel, int tarLevel, string enchantStr = "", bool isForceShow = false){
		// The enchant rows of the previous data are recycled before curData is replaced, because
		// the same card is refilled.
		Dispose_EquipUpgradeItem ();
		curData = equipData;

		for(int i = 0;i < lootDropPlaceList.Length;i++){
			lootDropPlaceList[i].gameObject.SetActive(false);
		}

		// Equipment that is locked in equipData is still shown unlocked when the combat field
		// reports it unlocked. isForceShow skips this lock check.
		if(RuntimeDataManager.equipData.GetEquipLocked(equipData.equipId)&&!isForceShow){
			if(RuntimeDataManager.combatFieldData.GetEquipUnlocked(equipData.equipId)){
				SetItemUnlock(equipData,  srcLevel,  tarLevel, enchantStr);
			}else{
				SetItemLock(equipData);
			}

		}else{
			SetItemUnlock(equipData,  srcLevel,  tarLevel, enchantStr);
		}
	}

	/// <summary>
	/// Clears curData and returns each enchant row to the pool. Until the next update,
	/// CheckCanUpgrade and the upgrade callback have no data to read.
	/// </summary>
	public void Dispose_EquipUpgradeItem(){
		curData = null;
		for(int i = 0;i < enchantList.Count;i++){
			ObjectPool.instance.RecycleObject(enchantList[i].transform);
		}
		enchantList.Clear();
	}




	//锁定状态下的UI显示
	void SetItemLock(StaticData_EquipItem equipData){
		if(attrGo != null){
			attrGo.SetActive(false);
		}

		skillGo.SetActive(false);
		starsGO.SetActive(false);

		if(dropPlaceGo != null){
			dropPlaceGo.SetActive(false);
		}
		string lockName = string.Empty;
		// One question mark is added per character of the name, so a five-character name becomes
		// ?????.
		for(int i = 0;i < equipData.equipName.Length;i++){
			lockName += "?";
		}

		equipNameText.text = lockName;
		equipDesText.text = equipData.lockDes;
		if(comefromDesText != null){
			comefromDesText.gameObject.SetActive(false);
		}

		equipBGIcon.sprite = UIUtils.GetItemBGIconSprite(0);

		// The icon and rarity frame come from the loot item linked by itemId, so even a locked
		// card shows its real picture and rarity.
		StaticData_LootItem lootitem = StaticDataManager.lootItemLib.GetLootItemById(equipData.itemId);
		equipBGIcon.sprite = UIUtils.GetItemBGIconSprite(lootitem.iconRareLv);
		equipIcon.sprite = UIUtils.GetItemIconSprite(lootitem.iconName);
		if(lockIcon){
			lockIcon.gameObject.SetActive(true);
		}
	}


	//解锁状态下的UI显示
	void SetItemUnlock(StaticData_EquipItem equipData,int srcLevel, int tarLevel, string enchantStr){
		// tarLevel decides the stars, the displayed stat values and the skill entry.
		int level = tarLevel;
		//解锁信息
		StaticData_LootItem lootitem = StaticDataManager.lootItemLib.GetLootItemById(equipData.itemId);
		equipBGIcon.sprite = UIUtils.GetItemBGIconSprite(lootitem.iconRareLv);
		equipIcon.sprite = UIUtils.GetItemIconSprite(lootitem.iconName);
		equipNameText.text = equipData.equipName;
		equipDesText.text = equipData.equipDes;
		if(comefromDesText != null){
			comefromDesText.gameObject.SetActive(true);
			comefromDesText.text = equipData.lockDes;
		}

		if(lockIcon){
			lockIcon.gameObject.SetActive(false);
		}

		//关闭来源链接
		if(dropPlaceGo != null){
			dropPlaceGo.gameObject.SetActive(false);
		}
		//更新装备显示来源
		for(int i = 0;i < equipData.equipSpawnLevel.Length;i++){
			if(i < lootDropPlaceList.Length){
				// Spawn levels are 1-based: a spawn level of 3 turns on lootDropPlaceList[2].
				lootDropPlaceList[equipData.equipSpawnLevel[i] - 1].gameObject.SetActive(true);
			}
		}

		// The enchant area is visible only when an enchant string was passed.
		enchantRoot.gameObject.SetActive(!string.IsNullOrEmpty(enchantStr));

		if(!string.IsNullOrEmpty(enchantStr)){
			string[] enchantList = DataUtils.SplitStringToStringList(enchantStr);
			for(int i = 0;i < enchantList.Length;i++){
				// Each entry is split on ':' into a tag, an attribute enum name and a value. Only
				// the exact tag ATTR builds a row.
				string[] enchantDetails = enchantList[i].Split(':');
				if(enchantDetails[0] == "ATTR"){
					// Enum.Parse needs the exact member name, such as E_BaseATK, and throws on a
					// name it does not know.
					EnumDefine.ENUM_CombatFieldAttrType attrType = (EnumDefine.ENUM_CombatFieldAttrType)System.Enum.Parse(typeof(EnumDefine.ENUM_CombatFieldAttrType), enchantDetails[1]);
					UI_EquipmentItem_Enchant newItem = ObjectPool.instance.GetObjectByResPath("UI/EquipUpgrade/equipment_Enchant",false).GetComponent<UI_EquipmentItem_Enchant>();
					newItem.transform.SetParent(enchantRoot);
					// The scale is reset after reparenting so the pooled row shows at unit size
					// under enchantRoot.
					newItem.transform.localScale = Vector3.one;
					// The absolute value is displayed, so an entry of -5 shows as 5.
					int enchantValue = Mathf.Abs(Fun.GetInt(enchantDetails[2]));
					newItem.UpdateEnchantItem(attrType,enchantValue);
					this.enchantList.Add(newItem);
				}else if(enchantDetails[0] == "PASSIVE"){
				
				}
			}
		}


		//等级星星
		starsGO.SetActive(true);
		// Star i is visible when i < level, so level 3 shows the first three stars and hides the
		// rest.
		for(int i = 0;i < levelStarList.Count;i++){
			levelStarList[i].gameObject.SetActive(i < level);
		}

		//信息面板
		if(attrGo != null){
			attrGo.SetActive(true);
			// addValue is the stat change from srcLevel to tarLevel, so every stat array needs an
			// entry at both indexes. Example: baseSpeed[1]=10 and baseSpeed[2]=14 give addValue 4,
			// so the card shows 14 in green and +4.
			int addValue = equipData.baseSpeed[tarLevel] - equipData.baseSpeed[srcLevel];
			speedText.text = string.Empty + (equipData.baseSpeed[level]);
			// An unchanged stat is white when it is zero and valueColor otherwise. A raised stat
			// is green and a lowered one is red.
			speedText.color = addValue == 0?(equipData.baseSpeed[tarLevel] == 0?Color.white:valueColor):(addValue > 0? Color.green:Color.red);
			speedAddText.gameObject.SetActive(addValue != 0);
			// The sign is written separately and joined to Mathf.Abs, so a drop of 3 reads -3.
			// When addValue is zero this text is hidden.
			speedAddText.text = (addValue > 0?"+":"-") + Mathf.Abs(addValue);
			speedAddText.color = addValue > 0? Color.green:Color.red;


			// The same value, colour and sign rules repeat for HP, attack, defence, crit and
			// cooldown.
			addValue = equipData.baseHP[tarLevel] - equipData.baseHP[srcLevel];
			hpText.text = string.Empty + (equipData.baseHP[level]);
			hpText.color = addValue == 0?(equipData.baseHP[tarLevel] == 0?Color.white:valueColor):(addValue > 0? Color.green:Color.red);
			hpAddText.gameObject.SetActive(addValue != 0);
			hpAddText.text = (addValue > 0?"+":"-") + Mathf.Abs(addValue);
			hpAddText.color = addValue > 0? Color.green:Color.red;

			addValue = equipData.baseAtk[tarLevel] - equipData.baseAtk[srcLevel];
			atkText.text = string.Empty + (equipData.baseAtk[level]);
			atkText.color = addValue == 0?(equipData.baseAtk[tarLevel] == 0?Color.white:valueColor):(addValue > 0? Color.green:Color.red);
			atkAddText.gameObject.SetActive(addValue != 0);
			atkAddText.text = (addValue > 0?"+":"-") + Mathf.Abs(addValue);
			atkAddText.color = addValue > 0? Color.green:Color.red;

			addValue = equipData.baseDef[tarLevel] - equipData.baseDef[srcLevel];
			defText.text = string.Empty + (equipData.baseDef[level]);
			defText.color = addValue == 0?(equipData.baseDef[tarLevel] == 0?Color.white:valueColor):(addValue > 0? Color.green:Color.red);
			defAddText.gameObject.SetActive(addValue != 0);
			defAddText.text = (addValue > 0?"+":"-") + Mathf.Abs(addValue);
			defAddText.color = addValue > 0? Color.green:Color.red;

			addValue = equipData.baseCrit[tarLevel] - equipData.baseCrit[srcLevel];
			critText.text = string.Empty + (equipData.baseCrit[level]);
			critText.color = addValue == 0?(equipData.baseCrit[tarLevel] == 0?Color.white:valueColor):(addValue > 0? Color.green:Color.red);
			critAddText.gameObject.SetActive(addValue != 0);
			critAddText.text = (addValue > 0?"+":"-") + Mathf.Abs(addValue);
			critAddText.color = addValue > 0? Color.green:Color.red;

			addValue = equipData.baseCooldown[tarLevel] - equipData.baseCooldown[srcLevel];
			cdText.text = string.Empty + (equipData.baseCooldown[level]);
			cdText.color = addValue == 0?(equipData.baseCooldown[tarLevel] == 0?Color.white:valueColor):(addValue > 0? Color.green:Color.red);
			cdAddText.gameObject.SetActive(addValue != 0);
			cdAddText.text = (addValue > 0?"+":"-") + Mathf.Abs(addValue);
			cdAddText.color = addValue > 0? Color.green:Color.red;
		}
		//技能

		skillGo.SetActive(equipData.equipType != EnumDefine.ENUM_EquipType.E_Armor);
		if(equipData.equipType != EnumDefine.ENUM_EquipType.E_Armor){
			StaticData_SkillItem skillData = equipData.skillDataList[level];

			if(skillData != null){
				skillNameText.text = skillData.skillName;
				skillDesText.text = skillData.skillDes;
				skillIcon.sprite = UIUtils.GetSkillIconSprite(skillData.skillIcon);
			}else{
				skillNameText.text = "NONE";
				skillDesText.text = string.Empty;
			}
		}
	}





	/// <summary>
	/// Opens the upgrade confirmation for the equipment stored in curData.
	/// </summary>
	public void BTNCallback_ShowUpgradeConfirm(){
		UIManager.instance.equipUpgradepanel.ShowEquipUpgradeConfirm(curData);
		SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
	}

	/// <summary>
	/// canUpgrade and its icon are false when the equipment is locked, when its level has reached
	/// the cap, or when any required material is short.
	/// </summary>
	public void CheckCanUpgrade(){
		bool isLocked = RuntimeDataManager.equipData.GetEquipLocked(curData.equipId);

		if(isLocked == true){
			canUpgrade = false;
		}else{
			canUpgrade = true;

			//更新当前装备等级
			int level = RuntimeDataManager.equipData.GetEquipLevel(curData.equipId);

			// Example with a cap of 5: level 4 or higher cannot be upgraded. Below that,
			// upgradeMaterialList[level] lists the cost of the next step.
			if(level >= Config.EQUIPMENT_UPGRADELEVEL_CAP - 1){
				canUpgrade = false;
			}else{
				string materialsStr = curData.upgradeMaterialList[level];
				string[] materialList = DataUtils.SplitStringToStringList(materialsStr);
				
				for(int i = 0;i < materialList.Length;i++){
					// Each material entry is id:count. The loop checks every entry, and a single
					// shortfall is enough to keep canUpgrade false.
					string[] materialDetails = materialList[i].Split(':');
					//物品ID
					int resourceId = Fun.GetInt(materialDetails[0]);
					//数量
					int resourceCount = Fun.GetInt(materialDetails[1]);
					
					//检查当前物品数量
					int curCount = RuntimeDataManager.resouceItemData.GetResourceCount(resourceId);

					
					if(curCount < resourceCount){
						canUpgrade = false;
					}
				}
			}
		}

		canUpgradeIcon.gameObject.SetActive(canUpgrade);
	}
}
