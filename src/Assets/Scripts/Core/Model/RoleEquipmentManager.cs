/*
 * Keeps the one armor and one weapon a combat role wears, with each item's level and enchant
 * string, and pushes their effects onto the owning CombatRole. InitEquipManager must set roleOwner
 * before any other call, because every effect goes through it. EquipItem first undoes everything
 * the item it replaces in the same slot gave. That covers base stats, level attributes, enchant
 * attributes and passives, level passives and weapon skills. It then applies the new item's
 * level-indexed stats, enchant, passives, skin, animations and skills. RefreshEquipment resends
 * both items to all clients over Photon. Equipping on the main player also checks equip-passive
 * achievements.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

[System.Serializable]
public class RoleEquipmentManager
{
	/// <summary>
	/// Fired from EquipItem after the new item's level is stored but before its stats are applied.
	/// The handler in Role_EquipEffectListener has a matching signature.
	/// </summary>
	public delegate void Delegate_RoleEquipment_OnEquipItem(StaticData_EquipItem eData);
	public Delegate_RoleEquipment_OnEquipItem Event_OnEquipitem;

	public CombatRole					roleOwner;

	public StaticData_EquipItem 		weaponData;
	public int							wpnLevel;
	private string 						_wpnEnchant;

	public StaticData_EquipItem 		armorData;
	public int							armorLevel;
	private string 						_armorEnchant;

	/// <summary>
	/// Adds the base attack of both slots at their current levels. A slot adds 0 when it is empty
	/// or its equipId is 0. For example, a weapon with baseAtk[2] = 30 at wpnLevel 2 and no armor
	/// gives 30.
	/// </summary>
	public int							baseATK { get { return (weaponData == null || weaponData.equipId == 0 ? 0 : weaponData.baseAtk [wpnLevel]) + (armorData == null || armorData.equipId == 0? 0 : armorData.baseAtk [armorLevel]); } }
	public int							baseDef { get { return (weaponData == null || weaponData.equipId == 0 ? 0 : weaponData.baseDef [wpnLevel]) + (armorData == null || armorData.equipId == 0 ? 0 : armorData.baseDef [armorLevel]); } }

	public string						wpnEnchant { get { return _wpnEnchant; } }
	/// <summary>
	/// Last use time of the "ACTION_ACTION3" action state. It is sent as the skill time argument of
	/// the weapon RPC.
	/// </summary>
	public float						wpnSkillLastTime { get { return roleOwner.roleStateMachine.GetActionStateByName ("ACTION_ACTION3").lastActionTime; } }

	public string						armorEnchant { get { return _armorEnchant; } }

	public void							InitEquipManager(CombatRole o)
	{
		roleOwner = o;
	}

	public void							RefreshEquipment()
	{
		// PhotonTargets.All includes this client. The weapon RPC carries the last skill time, and
		// the armor RPC always sends 0f.
		roleOwner.photonView.RPC ("OnEquipWpnNetwork", PhotonTargets.All, weaponData.equipId, _wpnEnchant, wpnSkillLastTime);
		roleOwner.photonView.RPC ("OnEquipArmorNetwork", PhotonTargets.All, armorData.equipId, _armorEnchant, 0f);
	}

	public void							EquipItem(int equipId, string enchant, float skillLastTime)
	{
		// Looks the id up in the static equipment library, then hands off to the data overload.
		StaticData_EquipItem eData = StaticDataManager.equipmentLib.GetEquipmentById (equipId);

		EquipItem (eData, enchant, skillLastTime);
	}

	public void 						EquipItem(StaticData_EquipItem data, string enchant, float lastSkillTime)
	{
		// The slot is chosen by type: E_Armor goes to the armor slot, and every other type goes to
		// the weapon slot. At this point equipLevel is still the old item's level, and the removal
		// phase uses it to index the old item's tables.
		StaticData_EquipItem oriData = null;
		int equipLevel = 0;

		if (data.equipType == EnumDefine.ENUM_EquipType.E_Armor) {
			oriData = armorData;
			armorData = data;
			equipLevel = armorLevel;
		} else {
			oriData = weaponData;
			weaponData = data;
			equipLevel = wpnLevel;
		}

		// The removal phase mirrors the apply phase below, adding each value with the opposite
		// sign. Cooldown is the exception in direction: it is applied as -baseCooldown and removed
		// as +baseCooldown.
		if (oriData != null) {
			if (!string.IsNullOrEmpty (oriData.attrStr [equipLevel])) {
				string[] attrlist = DataUtils.SplitStringToStringList (oriData.attrStr [equipLevel]);
				for (int i = 0; i < attrlist.Length; i++) {
					// Each attribute entry has the form "Name:value". Enum.Parse throws if the
					// name is not an ENUM_CombatFieldAttrType member.
					string[] tStr = attrlist [i].Split (':');

					EnumDefine.ENUM_CombatFieldAttrType attrType = (EnumDefine.ENUM_CombatFieldAttrType)System.Enum.Parse (typeof(EnumDefine.ENUM_CombatFieldAttrType), tStr [0]);
					roleOwner.AdjustAttrNetwork (attrType, -Fun.GetInt (tStr [1]), EnumDefine.ENUM_AttrChangeSource.E_Equip);
				}
			}

			roleOwner.AdjustAttrNetwork (EnumDefine.ENUM_CombatFieldAttrType.E_MoveSpeed, -oriData.baseSpeed[equipLevel], EnumDefine.ENUM_AttrChangeSource.E_Equip);
			roleOwner.AdjustAttrNetwork (EnumDefine.ENUM_CombatFieldAttrType.E_MaxHPValue, -oriData.baseHP[equipLevel], EnumDefine.ENUM_AttrChangeSource.E_Equip);
			roleOwner.AdjustAttrNetwork (EnumDefine.ENUM_CombatFieldAttrType.E_Crit, -oriData.baseCrit[equipLevel], EnumDefine.ENUM_AttrChangeSource.E_Equip);
			roleOwner.AdjustAttrNetwork (EnumDefine.ENUM_CombatFieldAttrType.E_Cooldown, oriData.baseCooldown[equipLevel], EnumDefine.ENUM_AttrChangeSource.E_Equip);

			// The enchant to undo is read from the stored field for the old item's slot. That
			// field is only overwritten after the new enchant is applied.
			string enStr = wpnEnchant;
			if (oriData.equipType == EnumDefine.ENUM_EquipType.E_Armor) {
				enStr = armorEnchant;
			}
			if (!string.IsNullOrEmpty (enStr)) {
				string[] enList = DataUtils.SplitStringToStringList (enStr);
				for (int i = 0; i < enList.Length; i++) {
					string[] eStr = enList [i].Split (':');

					// Enchant entries start with "PASSIVE" (followed by an id) or "ATTR" (followed
					// by an attribute name and value). Entries with any other prefix are ignored
					// in both phases.
					if (eStr [0] == "PASSIVE") {
						roleOwner.passiveManager.RemovePassiveById (Fun.GetInt (eStr [1]), true);
					} else if (eStr [0] == "ATTR") {
						EnumDefine.ENUM_CombatFieldAttrType attrType = (EnumDefine.ENUM_CombatFieldAttrType)System.Enum.Parse (typeof(EnumDefine.ENUM_CombatFieldAttrType), eStr [1]);
						int val = Fun.GetInt (eStr [2]);

						if (attrType == EnumDefine.ENUM_CombatFieldAttrType.E_Cooldown) {
							// Cooldown enchants change sign. For example, "ATTR:E_Cooldown:5" is
							// applied as -5 and removed here as +5, so the two phases cancel out.
							val = -val;
						}

						roleOwner.AdjustAttrNetwork (attrType, -val, EnumDefine.ENUM_AttrChangeSource.E_Equip);
					}
				}
			}

			if (!string.IsNullOrEmpty (oriData.passiveStr [equipLevel])) {
				string[] passiveList = DataUtils.SplitStringToStringList (oriData.passiveStr [equipLevel]);
				for (int i = 0; i < passiveList.Length; i++) {
					string[] pStr = passiveList [i].Split (':');

					roleOwner.passiveManager.RemovePassiveById (Fun.GetInt (pStr [0]), true);
				}
			}

			// Only weapon-slot items carry skills. Every action and AI item in the old item's
			// skillDataList is removed, along with the common skills for its weapon type.
			if (oriData.equipType != EnumDefine.ENUM_EquipType.E_Armor) {
				for (int i = 0; i < oriData.skillDataList.Length; i++) {
					roleOwner.roleStateMachine.RemoveAction (oriData.skillDataList [i].actionName);
					roleOwner.aiManager.RemoveSkillAIItem (oriData.skillDataList [i].skillId);
				}

				StaticData_WeaponAnimItem wpnAnim = StaticDataManager.weaponAnimLib.GetWeaponAnimById(oriData.equipType);
				for (int i = 0; i < wpnAnim.commonSkillId.Length; i++) {
					StaticData_SkillItem skData = StaticDataManager.skillLib.GetSkillById (wpnAnim.commonSkillId [i]);

					roleOwner.roleStateMachine.RemoveAction (skData.actionName);
					roleOwner.aiManager.RemoveSkillAIItem (skData.skillId);
				}
			}
		}

		if (data != null) {
			// The new level comes from runtime equipment data. It is stored in the slot's level
			// field before any table is indexed with it.
			equipLevel = RuntimeDataManager.equipData.GetEquipLevel (data.equipId);

			if (data.equipType == EnumDefine.ENUM_EquipType.E_Armor) {
				armorLevel = equipLevel;
			} else {
				wpnLevel = equipLevel;
			}

			if (Event_OnEquipitem != null) {
				Event_OnEquipitem (data);
			}

			if (!string.IsNullOrEmpty (data.attrStr [equipLevel])) {
				string[] attrlist = DataUtils.SplitStringToStringList (data.attrStr [equipLevel]);
				for (int i = 0; i < attrlist.Length; i++) {
					string[] tStr = attrlist [i].Split (':');

					EnumDefine.ENUM_CombatFieldAttrType attrType = (EnumDefine.ENUM_CombatFieldAttrType)System.Enum.Parse (typeof(EnumDefine.ENUM_CombatFieldAttrType), tStr [0]);
					roleOwner.AdjustAttrNetwork (attrType, Fun.GetInt (tStr [1]), EnumDefine.ENUM_AttrChangeSource.E_Equip);
				}
			}

			roleOwner.AdjustAttrNetwork (EnumDefine.ENUM_CombatFieldAttrType.E_MoveSpeed, data.baseSpeed[equipLevel], EnumDefine.ENUM_AttrChangeSource.E_Equip);
			roleOwner.AdjustAttrNetwork (EnumDefine.ENUM_CombatFieldAttrType.E_MaxHPValue, data.baseHP[equipLevel], EnumDefine.ENUM_AttrChangeSource.E_Equip);
			roleOwner.AdjustAttrNetwork (EnumDefine.ENUM_CombatFieldAttrType.E_Crit, data.baseCrit[equipLevel], EnumDefine.ENUM_AttrChangeSource.E_Equip);
			roleOwner.AdjustAttrNetwork (EnumDefine.ENUM_CombatFieldAttrType.E_Cooldown, -data.baseCooldown[equipLevel], EnumDefine.ENUM_AttrChangeSource.E_Equip);

			if (!string.IsNullOrEmpty (enchant)) {
				string[] enList = DataUtils.SplitStringToStringList (enchant);
				for (int i = 0; i < enList.Length; i++) {
					string[] eStr = enList [i].Split (':');

					if (eStr [0] == "PASSIVE") {
						// A passive enchant gives the passive id and then a second integer, both
						// passed to AddPassiveById.
						roleOwner.passiveManager.AddPassiveById (Fun.GetInt (eStr [1]), Fun.GetInt (eStr [2]), true);
					} else if (eStr [0] == "ATTR") {
						EnumDefine.ENUM_CombatFieldAttrType attrType = (EnumDefine.ENUM_CombatFieldAttrType)System.Enum.Parse (typeof(EnumDefine.ENUM_CombatFieldAttrType), eStr [1]);
						int val = Fun.GetInt (eStr [2]);

						if (attrType == EnumDefine.ENUM_CombatFieldAttrType.E_Cooldown) {
							val = -val;
						}
						
						roleOwner.AdjustAttrNetwork (attrType, val, EnumDefine.ENUM_AttrChangeSource.E_Equip);
					}
				}
			}

			if (data.equipType == EnumDefine.ENUM_EquipType.E_Armor) {
				// The enchant is stored only after it has been applied, so the next swap in this
				// slot can remove exactly these entries.
				_armorEnchant = enchant;
			} else {
				_wpnEnchant = enchant;
			}

			if (!string.IsNullOrEmpty (data.passiveStr [equipLevel])) {
				string[] passiveList = DataUtils.SplitStringToStringList (data.passiveStr [equipLevel]);
				for (int i = 0; i < passiveList.Length; i++) {
					string[] pStr = passiveList [i].Split (':');

					roleOwner.passiveManager.AddPassiveById (Fun.GetInt (pStr [0]), Fun.GetInt (pStr [1]), true);
				}
			}

			// A weapon sets its skin and copies every animation name from the weapon-type table.
			// It adds that type's common skills with Time.time as their last use, then the skill
			// for its own level with lastSkillTime.
			if(data.equipType != EnumDefine.ENUM_EquipType.E_Armor) {
				roleOwner.modelManager.SetWeaponSkin (data.skin);

				StaticData_WeaponAnimItem wpnAnim = StaticDataManager.weaponAnimLib.GetWeaponAnimById(data.equipType);
				if (wpnAnim != null) {
					roleOwner.modelManager.aniManager.animIdle = wpnAnim.idle;
					roleOwner.modelManager.aniManager.animRun = wpnAnim.run;
					roleOwner.modelManager.aniManager.animRunFast = wpnAnim.runFast;
					roleOwner.modelManager.aniManager.animEvade = wpnAnim.evade;
					roleOwner.modelManager.aniManager.animJump = wpnAnim.jump;
					roleOwner.modelManager.aniManager.animHitList = wpnAnim.hitList;
					roleOwner.modelManager.aniManager.animHitBack = wpnAnim.hitback;
					roleOwner.modelManager.aniManager.animHitBackToIdle = wpnAnim.hitbackIdle;
					roleOwner.modelManager.aniManager.animHitFly = wpnAnim.hitfly;
					roleOwner.modelManager.aniManager.animHitFly2 = wpnAnim.hitfly2;
					roleOwner.modelManager.aniManager.animHitFlyLand = wpnAnim.hitflyLand;
					roleOwner.modelManager.aniManager.animStandUp = wpnAnim.standup;
					roleOwner.modelManager.aniManager.animPickItem = wpnAnim.pickitem;
					roleOwner.modelManager.aniManager.animUseItem = wpnAnim.useitem;
					roleOwner.modelManager.aniManager.animDie = wpnAnim.die;
					roleOwner.modelManager.aniManager.animDieDisappear = wpnAnim.diedisappear;
					roleOwner.modelManager.aniManager.animRevive = wpnAnim.revive;
					roleOwner.modelManager.aniManager.animBlockIdle = wpnAnim.blockIdle;
					roleOwner.modelManager.aniManager.animBlockMove = wpnAnim.blockMove;
					roleOwner.modelManager.aniManager.animBlockFinish = wpnAnim.blockFinish;
					roleOwner.modelManager.aniManager.animBlockHitList = wpnAnim.blockHitList;

					for (int i = 0; i < wpnAnim.commonSkillId.Length; i++) {
						roleOwner.AddNewSkill (wpnAnim.commonSkillId [i], Time.time);
					}
				}

				roleOwner.AddNewSkill (data.skillDataList [equipLevel].skillId, lastSkillTime);

				if (roleOwner == CombatFieldInfo.instance.mainPlayer) {
				}
			} else {
				// The armor skin string must split into at least six entries: a skin name followed
				// by five flags read as booleans.
				string[] skStr = DataUtils.SplitStringToStringList (data.skin);
				roleOwner.modelManager.SetArmorSkin (skStr [0], Fun.GetBool (skStr [1]), Fun.GetBool (skStr [2]), Fun.GetBool (skStr [3]), Fun.GetBool (skStr [4]), Fun.GetBool (skStr [5]));
			}
		}

		// For the main player, each E_EquipPassive achievement that is not yet finished and has a
		// non-empty param2 is checked. Every equipment id in param2 must be worn in either slot,
		// and every passive id in param1List must be in passiveManager's list. For example, ids
		// 101 and 205 need both items worn at once. Only when both checks pass is the achievement
		// unlocked.
		if (roleOwner == CombatFieldInfo.instance.mainPlayer) {
			for (int i = 0; i < StaticDataManager.achievementLib.achievementList.Length; i++) {
				if (StaticDataManager.achievementLib.achievementList [i].achievementType == EnumDefine.ENUM_AchievementType.E_EquipPassive) {
					if (RuntimeDataManager.achievementData.GetAchievementFinished(StaticDataManager.achievementLib.achievementList [i].achievementId) == false && !string.IsNullOrEmpty (StaticDataManager.achievementLib.achievementList [i].param2)) {
						bool valid = true;
						string[] eList = DataUtils.SplitStringToStringList (StaticDataManager.achievementLib.achievementList [i].param2);
						for (int j = 0; j < eList.Length; j++) {
							int eSelf = Fun.GetInt (eList [j]);

							bool found = false;

							if (roleOwner.equipManager.weaponData != null && roleOwner.equipManager.weaponData.equipId == eSelf) {
								found = true;
							}

							if (roleOwner.equipManager.armorData != null && roleOwner.equipManager.armorData.equipId == eSelf) {
								found = true;
							}

							if (!found) {
								valid = false;
								break;
							}
						}

						if (valid) {
							for (int j = 0; j < StaticDataManager.achievementLib.achievementList [i].param1List.Length; j++) {
								int pSelf = Fun.GetInt (StaticDataManager.achievementLib.achievementList [i].param1List[j]);

								bool exist = false;

								for (int k = 0; k < roleOwner.passiveManager.passiveList.Count; k++) {
									if (roleOwner.passiveManager.passiveList [k].passiveData.passiveId == pSelf) {
										exist = true;
										break;
									}
								}

								if (!exist) {
									valid = false;
									break;
								}
							}

							if (valid) {
								RuntimeDataManager.achievementData.UnlockAchievement (StaticDataManager.achievementLib.achievementList [i].achievementId, true);
							}
						}
					}
				}
			}
		}
	}
}
