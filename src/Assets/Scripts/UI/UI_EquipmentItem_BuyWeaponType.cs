/*
 * Drives the confirm dialog for unlocking a weapon type. Update_BuyWeaponType_Confirm stores the
 * type in curType and, when Config.EQUIPMENT_UNLOCKPRICE has an entry for that type, shows the
 * price, icon and localized texts. OnBTNCallback_BuyWeaponType reads the same price entry again. A
 * soul price is paid from the main player's souls and unlocks the type along with a gift item. A
 * paid price starts a store purchase. Closing hides the dialog and reselects curType in the
 * upgrade panel, so the update method must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_EquipmentItem_BuyWeaponType : MonoBehaviour {

	public Image typeIcon;
	public Sprite spearTypeSprite;
	public Sprite stuffTypeSprite;
	public Sprite hammerTypeSprite;
	public Sprite daggerTypeSprite;
	public Sprite hugeShieldTypeSprite;

	public Text confirmDesText;
	public Text confirmTypeText;
	public Text confirmTypeCountText;
	
	//价格显示
	public GameObject soulPriceGO;
	public GameObject rmbPriceGO;
	public Text soulPriceText;
	public Text rmbPriceText;

	/// <summary>
	/// The type last passed to Update_BuyWeaponType_Confirm. Both the buy button and the close
	/// button act on this type.
	/// </summary>
	EnumDefine.ENUM_EquipType curType;



	public void Update_BuyWeaponType_Confirm(EnumDefine.ENUM_EquipType type){
		curType = type;

		// A type with no price entry leaves every field of the dialog as it was.
		if(Config.EQUIPMENT_UNLOCKPRICE.ContainsKey(type)){
			//更新价格显示
			string[] priceStr = Config.EQUIPMENT_UNLOCKPRICE[type].Split(':');
			int priceType = Fun.GetInt(priceStr[0]);      //	0	灵魂	1	付费商品
			soulPriceGO.gameObject.SetActive(priceType == 0);
			rmbPriceGO.gameObject.SetActive(priceType == 1);

			int priceValue = Fun.GetInt(priceStr[1]);
			if(priceType == 0){
				soulPriceText.text = priceValue.ToString();
			}else if(priceType == 1){
				StaticData_ProductItem productItem = StaticDataManager.storeProductLib.GetStoreProductById(priceValue);
				rmbPriceText.text = productItem.productPrice;
			}

			//显示购买类型
			string langKey = "weaponTypeName_Spear";
			typeIcon.sprite = spearTypeSprite;
			if(type == EnumDefine.ENUM_EquipType.E_Weapon_Staff){
				langKey = "weaponTypeName_Staff";
				typeIcon.sprite = stuffTypeSprite;
			}else if(type == EnumDefine.ENUM_EquipType.E_Weapon_Hammer){
				langKey = "weaponTypeName_Hammer";
				typeIcon.sprite = hammerTypeSprite;
			}else if(type == EnumDefine.ENUM_EquipType.E_Weapon_Dagger){
				langKey = "weaponTypeName_Dagger";
				typeIcon.sprite = daggerTypeSprite;
			}else if(type == EnumDefine.ENUM_EquipType.E_Weapon_Shield){
				langKey = "weaponTypeName_HugeShield";
				typeIcon.sprite = hugeShieldTypeSprite;
			}

			// The shield shows an unlock-condition text instead of a price, which hides both price
			// groups that were set above.
			if(type == EnumDefine.ENUM_EquipType.E_Weapon_Shield){
				confirmDesText.text = StaticDataManager.languageLib.GetLanaguage("uiText_unlockUntilFinishNormal");
				soulPriceGO.gameObject.SetActive(false);
				rmbPriceGO.gameObject.SetActive(false);
			}else{
				confirmDesText.text = StaticDataManager.languageLib.GetLanaguage("uiText_confirmBuyWeaponType");
			}

			confirmTypeText.text = StaticDataManager.languageLib.GetLanaguage(langKey);
			// The count key is the type key with Count appended, such as
			// weaponTypeName_DaggerCount.
			confirmTypeCountText.text = StaticDataManager.languageLib.GetLanaguage(langKey + "Count");
		}
	}



	public void OnBTNCallback_BuyWeaponType(){
		if(Config.EQUIPMENT_UNLOCKPRICE.ContainsKey(curType)){
			string[] priceStr = Config.EQUIPMENT_UNLOCKPRICE[curType].Split(':');
			int priceType = Fun.GetInt(priceStr[0]);      //	0	灵魂	1	付费商品
			int priceValue = Fun.GetInt(priceStr[1]);

			if(priceType == 0){
				int curSoul = CombatFieldInfo.instance.mainPlayer.soul;
				// If the player has too few souls, the store opens instead and no souls are
				// deducted.
				if(curSoul >= priceValue){
					//扣除灵魂

					curSoul -= priceValue;
					// The reduced soul total is written both to the main player and to the world
					// data.
					CombatFieldInfo.instance.mainPlayer.SetSoul(curSoul);
					RuntimeDataManager.worldData.SetCurSoul(curSoul, true);

					//解锁武器种类
					RuntimeDataManager.equipData.UnlockEquipType(curType);
					RuntimeDataManager.UpdateUserData(false, true, true);
					RuntimeDataManager.combatFieldData.ResetOKEquipList();

					//按购买的武器种类赠送对应物品
					int giftItemId = 1095001;
					switch(curType){
					case EnumDefine.ENUM_EquipType.E_Weapon_Spear:
						giftItemId = 1094001;
						break;
					case EnumDefine.ENUM_EquipType.E_Weapon_Hammer:
						giftItemId = 1096001;
						break;
					case EnumDefine.ENUM_EquipType.E_Weapon_Dagger:
						giftItemId = 1097001;
						break;
					}
					StaticData_LootItem giftItem = StaticDataManager.lootItemLib.GetLootItemById(giftItemId);
					// The gift is dropped as loot at the main player's position.
					CombatFieldInfo.instance.AddLoot(giftItem, 1, CombatFieldInfo.instance.mainPlayer.positionV2);
					// Closing after the purchase also reselects the bought type in the upgrade
					// panel.
					OnBTNCallback_Close();
					SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_TalentUpgrade_success");
					TalkingDataUtils.SendData_CostSoul("weapon_" + curType.ToString(), priceValue, 1);

				}else{
					UIManager.instance.ShowUI_Store();
					SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Error");
				}


			}else{
				//开始支付
				SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_TalentUpgrade_success");

				// Any price kind other than 0 is handled as a paid product. If the product is not
				// found, no purchase starts and the dialog stays open.
				StaticData_ProductItem productItem= StaticDataManager.storeProductLib.GetStoreProductById(priceValue);
				if(productItem != null){
					UIManager.instance.PurchaseItem(productItem);
				}
			}

		}
	}

	/// <summary>
	/// Hides the dialog and reselects curType in the upgrade panel. A type with no case here, such
	/// as the shield, reselects nothing.
	/// </summary>
	public void OnBTNCallback_Close(){
		gameObject.SetActive(false);
		SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
		switch(curType){
		case EnumDefine.ENUM_EquipType.E_Weapon_Sword:
			UIManager.instance.equipUpgradepanel.BTNCallback_OnSelectedSword(true);
			break;
		case EnumDefine.ENUM_EquipType.E_Weapon_TwoHand:
			UIManager.instance.equipUpgradepanel.BTNCallback_OnSelectedTwoHand(true);
			break;
		case EnumDefine.ENUM_EquipType.E_Weapon_Bow:
			UIManager.instance.equipUpgradepanel.BTNCallback_OnSelectedBow(true);
			break;
		case EnumDefine.ENUM_EquipType.E_Weapon_Spear:
			UIManager.instance.equipUpgradepanel.BTNCallback_OnSelectedSpear(true);
			break;
		case EnumDefine.ENUM_EquipType.E_Weapon_Staff:
			UIManager.instance.equipUpgradepanel.BTNCallback_OnSelectedStaff(true);
			break;
		case EnumDefine.ENUM_EquipType.E_Weapon_Hammer:
			UIManager.instance.equipUpgradepanel.BTNCallback_OnSelectedHammer(true);
			break;
		case EnumDefine.ENUM_EquipType.E_Weapon_Dagger:
			UIManager.instance.equipUpgradepanel.BTNCallback_OnSelectedDagger(true);
			break;
		case EnumDefine.ENUM_EquipType.E_Armor:
			UIManager.instance.equipUpgradepanel.BTNCallback_OnSelectedArmor(true);
			break;
		}
	}
}
