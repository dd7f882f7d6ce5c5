/*
 * Shows the upgradeable equipment of one equipment type as a row of pooled item widgets. Opening a
 * widget's confirm view shows the next level and its material cost, and confirming deducts those
 * materials, raises the level and animates the new star. UpdateItemListByEquipType rebuilds the
 * row by reusing widgets from itemList, recycling extras to ObjectPool, and then recomputes the
 * per-type red dots from owned resources. Fields carry state between calls: curEquipData,
 * curEquipLv, curConfirmEquipId and canUpgrade pass the confirm view's choice to the confirm
 * button, isEnableBTN blocks tab and close buttons during the star animation, and needUpdageList
 * and needRefreshEquipment put off the list rebuild and the player equipment refresh until the
 * confirm view or the panel closes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_EquipUpgradePanel : MonoBehaviour {

    /// <summary>
    /// Widgets currently shown, in the same order as their entries appear in equipList for
    /// lastType. They are reused across type switches rather than recreated.
    /// </summary>
    public List<UI_EquipUpgrade_Item> itemList = new List<UI_EquipUpgrade_Item>();
	public string itemPrefabResPath;
	public Transform itemRoot;

	public Toggle swordToggle;

	public GameObject upgradeConfirmPanel;
	public GameObject confirmBTN;
	public UI_EquipUpgrade_Item confirmItem;
	public Transform itemIconRoot;
	public Text confirmPriceText;
	/// <summary>
	/// Set after a successful upgrade so that BTNCallback_OnClose refreshes the main player's
	/// equipment once, then cleared.
	/// </summary>
	private bool needRefreshEquipment;


	/// <summary>
	/// False only while Do_PlayStarAnimAtIdx runs. The tab and close callbacks return immediately
	/// while it is false.
	/// </summary>
	private bool isEnableBTN;
	/// <summary>
	/// Material icons in the confirm view. They are returned to the pool whenever the confirm view
	/// is rebuilt or closed.
	/// </summary>
	private List<UI_LootItemIcon> upgradeItems = new List<UI_LootItemIcon>();

	public UI_EquipmentItem_BuyWeaponType buyWeaponType;

	public GameObject equipUpgradeTutorial;
	/// <summary>
	/// Time.time when the tutorial was shown, used to ignore tutorial close clicks during its first
	/// second.
	/// </summary>
	float lastShowTime = 0f;
	public GameObject continueGO;

	/// <summary>
	/// Resets the panel to the sword tab and forces a rebuild, because lastType may already be
	/// sword and an unforced call would then keep stale widgets. On the first open it shows the
	/// tutorial; on later opens it may offer a promotion pack instead.
	/// </summary>
	public void OpenEquipUpgradePanel()
	{
		swordToggle.isOn = true;
		buyWeaponType.gameObject.SetActive(false);
		UpdateItemListByEquipType (EnumDefine.ENUM_EquipType.E_Weapon_Sword, true);
		needRefreshEquipment = false;
		isEnableBTN = true;
		upgradeConfirmPanel.SetActive (false);
		skillPanel.SetActive (false);

		// The key is written right after the tutorial is shown, so the tutorial appears only while
		// the key is missing or empty, and the promotion branch runs only on later opens.
		if (string.IsNullOrEmpty (PlayerPrefs.GetString ("Tutorial_04_EquipUpgrade"))) {
			lastShowTime = Time.time;
			equipUpgradeTutorial.gameObject.SetActive (true);
			StartCoroutine (DoDelayShowContinue ());
			PlayerPrefs.SetString ("Tutorial_04_EquipUpgrade", "true");
		} else {
			
			// Collects the pack numbers 2 and 3, each only while its weapon type is locked and its
			// promotion id is shown. One of them is then picked uniformly; with both present,
			// Random.Range(0, 2) yields index 0 or 1.
			List<int> lockInt = new List<int> ();
			if (RuntimeDataManager.equipData.GetEquipTypeLocked (EnumDefine.ENUM_EquipType.E_Weapon_Staff) && RuntimeDataManager.worldData.IsShowForPromotionId (112101)) {
				lockInt.Add (2);
			}
			if (RuntimeDataManager.equipData.GetEquipTypeLocked (EnumDefine.ENUM_EquipType.E_Weapon_Dagger) && RuntimeDataManager.worldData.IsShowForPromotionId (112102)) {
				lockInt.Add (3);
			}
			if (lockInt.Count > 0) {
				equipUpgradeTutorial.gameObject.SetActive (false);
				// The integer Random.Range(0, 100) returns 0 to 99, so the pack opens with
				// Config.OPENFRAMECHANCE_WPN percent chance; a value of 30 succeeds on 30 of the
				// 100 outcomes.
				if (UnityEngine.Random.Range (0, 100) < Config.OPENFRAMECHANCE_WPN) { 
					UIManager.instance.ShowUI_PromotionPack (lockInt [UnityEngine.Random.Range (0, lockInt.Count)]);
				}
			}
		}
	}



    /// <summary>
    /// Level of the equipment in the confirm view. It indexes upgradeMaterialList both when showing
    /// the cost and when paying it, so it must stay unchanged between the two.
    /// </summary>
    [HideInInspector]
    int curEquipLv;

	public StaticData_EquipItem curEquipData;


	/// <summary>
	/// curShowType is set before the early return so the skill panel follows the selected tab even
	/// when the list is not rebuilt. The early return skips work when the same type is requested
	/// again unforced and widgets exist. Each matching entry reuses the widget at position iter or
	/// takes a new one from the pool, so iter ends as the count of matching entries.
	/// </summary>
	public void UpdateItemListByEquipType(EnumDefine.ENUM_EquipType type, bool isForce = false)
	{
        curShowType = type;
		if( type == lastType && isForce == false && itemList.Count > 0 )
			return;

		lastType = type;

		int iter = 0;
		for( int idx = 0; idx < StaticDataManager.equipmentLib.equipList.Length; ++idx )
		{
			if( StaticDataManager.equipmentLib.equipList[idx].equipType == type )
			{
				UI_EquipUpgrade_Item newItem = null;
				if( iter < itemList.Count )
				{
					newItem = itemList[iter];
					iter++;
				}
				else{
					newItem = GetNewItem();
					itemList.Add( newItem );
					iter++;
				}

				newItem.transform.localPosition = Vector3.zero;
				newItem.transform.localScale = Vector3.one;
				// Reused widgets keep their old sibling slots, so moving each to the end makes
				// on-screen order follow equipList order.
				newItem.transform.SetAsLastSibling();

				newItem.Update_EquipUpgradeItem( StaticDataManager.equipmentLib.equipList[idx] );




			}
		}

        // Content width is 420 per widget with a minimum of 1250: 2 widgets give 840, raised to
        // 1250, while 4 give 1680. Height stays 720.
        itemRoot.parent.GetComponent<RectTransform>().sizeDelta = new Vector2( Mathf.Max(420 * iter, 1250), 720);

        // Removes leftover widgets from the end backward so RemoveAt never shifts an index still
        // to be visited. With 5 widgets and 3 matches, it removes index 4 and then index 3.
        for (int idx = itemList.Count - 1; idx >= iter; --idx)
        {
            itemList[idx].Dispose_EquipUpgradeItem();
            ObjectPool.instance.RecycleObject(itemList[idx].transform);
            itemList.RemoveAt(idx);
        }

		for (int idx = iter - 1; idx >= 0; --idx)
		{
            // Runs only after every widget holds its new data.
            itemList[idx].CheckCanUpgrade();
		}

        // Runs on every rebuild, including the forced one after an upgrade, so the dots reflect
        // the materials just spent.
        UpdateRedDot();
	}




	/// <summary>
	/// Pooled widgets are parented under itemRoot at zero scale; the caller sets scale to one after
	/// positioning.
	/// </summary>
	UI_EquipUpgrade_Item GetNewItem()
	{
		Transform tf = ObjectPool.instance.GetObjectByResPath( itemPrefabResPath );
		if( tf != null )
		{
			tf.transform.SetParent( itemRoot );
			tf.transform.localScale = Vector3.zero;

			return tf.GetComponent<UI_EquipUpgrade_Item>();
		}
		return null;
	}


	/// <summary>
	/// Locked equipment opens nothing. Previous material icons are recycled first so that icons
	/// from an earlier confirm view never accumulate.
	/// </summary>
	public void ShowEquipUpgradeConfirm(StaticData_EquipItem equipData)
	{
		bool isEquipLocked = RuntimeDataManager.equipData.GetEquipLocked( equipData.equipId );

		if( isEquipLocked == true )
			return;

		for( int idx = 0; idx < upgradeItems.Count; ++idx )
		{
			ObjectPool.instance.RecycleObject( upgradeItems[idx].transform );
		}
		upgradeItems.Clear();

		upgradeConfirmPanel.SetActive( true );

        //本界面是否要刷新之前的列表信息
        needUpdageList = false;

		curConfirmEquipId = equipData.equipId;
		canUpgrade = true;
        curEquipLv = RuntimeDataManager.equipData.GetEquipLevel(equipData.equipId);
        curEquipData = equipData;
        // A level at or above CAP - 1 counts as maxed. With a cap of 5, level 4 shows as 4 to 4,
        // the confirm button is hidden, and canUpgrade stays false.
        if (curEquipLv >= Config.EQUIPMENT_UPGRADELEVEL_CAP - 1)
        {
            confirmItem.Update_EquipUpgradeItem(equipData, curEquipLv, curEquipLv, string.Empty);
            confirmBTN.gameObject.SetActive(false);
            canUpgrade = false;
        }
        else
        {
            confirmItem.Update_EquipUpgradeItem(equipData, curEquipLv, curEquipLv + 1, string.Empty);
            confirmBTN.gameObject.SetActive(true);




            // The cost entry for the current level is split into pieces, and each piece is split
            // on ':' into an item id and a count. Entries with a count of zero or less get no icon
            // and no ownership check. Any shortfall makes canUpgrade false, but every icon is
            // still shown.
            string itemListStr = equipData.upgradeMaterialList[curEquipLv];
            string[] descSplit = DataUtils.SplitStringToStringList(itemListStr);
            for (int iter = 0; iter < descSplit.Length; ++iter)
            {
                string[] itemDescSplit = descSplit[iter].Split(':');
                int itemId = Fun.GetInt(itemDescSplit[0]);
                int itemCount = Fun.GetInt(itemDescSplit[1]);

                if( itemCount > 0 )
                {
                    UI_LootItemIcon itemIcon = UIUtils.GetLootItem();
                    itemIcon.UpdateLootItem(itemId, true, itemCount);
                    upgradeItems.Add(itemIcon);
                    itemIcon.transform.SetParent(itemIconRoot);
                    itemIcon.transform.localScale = Vector3.one;

                    int itemOwnCount = RuntimeDataManager.resouceItemData.GetResourceCount(itemId);
                    if (itemOwnCount < itemCount)
                    {
                        canUpgrade = false;
                    }
                }
            }
        }

		

	}

	/// <summary>
	/// Equipment id chosen in the confirm view, read by the confirm callback to level up and to
	/// find the widget to animate.
	/// </summary>
	int curConfirmEquipId;
    /// <summary>
    /// Set only by a confirmed upgrade, so closing the confirm view without upgrading skips the
    /// list rebuild.
    /// </summary>
    bool needUpdageList;
    
	/// <summary>
	/// Depends on the state stored by ShowEquipUpgradeConfirm. It rebuilds the cost from the same
	/// stored level, so it charges the cost that was shown and not the cost of the level after
	/// upgrading.
	/// </summary>
	public void BTNCallback_OnConfirmUpgrade()
	{
		if( canUpgrade == false )
		{
			SoundCue.PlayPrefabAndDestroy( "SFX/SFX_UI_General_Error" );
			return;
		}

        string itemListStr = curEquipData.upgradeMaterialList[curEquipLv];
        string[] descSplit = DataUtils.SplitStringToStringList(itemListStr);
        List<Vec2> costList = new List<Vec2>();
        for (int iter = 0; iter < descSplit.Length; ++iter)
        {
            string[] itemDescSplit = descSplit[iter].Split(':');
            int itemId = Fun.GetInt(itemDescSplit[0]);
            int itemCount = Fun.GetInt(itemDescSplit[1]);

            if( itemCount > 0 )
            {
                // Counts are negated so AddResource subtracts them; a piece "101:3" becomes (101,
                // -3).
                costList.Add( new Vec2( itemId, -itemCount) );
            }
        }
		RuntimeDataManager.resouceItemData.AddResource( costList );

		RuntimeDataManager.equipData.Equip_LevelUp( curConfirmEquipId );
		RuntimeDataManager.UpdateUserData( false, false, true );

		// Both flags are set before closing so that BTNCallback_OnCloseConfirm rebuilds the list
		// and the later panel close refreshes equipment.
		needUpdageList = true;
		needRefreshEquipment = true;

		// Must run before the animation starts: isEnableBTN is still true here, so the close is
		// not blocked. Its forced rebuild also updates the widgets' stars before one of them is
		// animated.
		BTNCallback_OnCloseConfirm();




		for(int itemIter = 0; itemIter < itemList.Count; ++itemIter )
		{
			if( itemList[itemIter].curData.equipId == curConfirmEquipId )
			{
				// The new level doubles as a 1-based star count, so the star at index level - 1 is
				// animated; going from level 0 to 1 animates star 0.
				int curStarNum = RuntimeDataManager.equipData.GetEquipLevel( curConfirmEquipId );
				StartCoroutine(Do_PlayStarAnimAtIdx(itemList[itemIter].levelStarList[curStarNum - 1].transform, itemList[itemIter].transform ));
				break;
			}
		}








        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
	}


	/// <summary>
	/// Shrinks the star from scale 10 toward 1 at 10/0.3 units per second, about 0.27 s; at a 1/60
	/// s frame that is roughly 0.56 per frame. It then jitters the panel's rotation by up to 5
	/// degrees, fading linearly over 0.2 s. Buttons stay disabled throughout.
	/// </summary>
	IEnumerator Do_PlayStarAnimAtIdx( Transform star, Transform starPanel )
	{
		SoundCue.PlayPrefabAndDestroy( "SFX/SFX_UI_CraftEquip_success" );
		isEnableBTN = false;
		//出现星的动作
		float scale = 10f;
		star.localScale = Vector3.one * scale;
		while (scale > 1f) 
		{
			scale -= TimeManager.deltaTime * 10f / 0.3f;
			star.transform.localScale = Vector3.one * scale ;
			yield return null;
		}
		// The last frame can step the scale below 1, so it is set exactly.
		star.transform.localScale = Vector3.one;


		//增加了等级之后的动画
		float shakingDuration = 0.2f;
		while( shakingDuration > 0f )
		{
			starPanel.localEulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(-5.0f, 5.0f) * shakingDuration / 0.2f );
			shakingDuration -= TimeManager.deltaTime;
			yield return null;
		}
		// Clears the leftover random tilt from the last shake frame.
		starPanel.localEulerAngles = Vector3.zero;

		isEnableBTN = true;
	}





	/// <summary>
	/// Computed when the confirm view opens, from the level cap and owned materials. The confirm
	/// button reads it without rechecking.
	/// </summary>
	bool canUpgrade = true;
	//点击关闭升级确认界面的回调函数
	public void BTNCallback_OnCloseConfirm()
	{
		if( isEnableBTN == false )	return;

		for( int idx = 0; idx < upgradeItems.Count; ++idx )
		{
			ObjectPool.instance.RecycleObject( upgradeItems[idx].transform );
		}
		upgradeItems.Clear();
		upgradeConfirmPanel.SetActive( false );

		if (needUpdageList)
		{
			// Rebuilds with lastType, the type whose widgets are on screen.
			UpdateItemListByEquipType( lastType, true );
		}

        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
	}


	/// <summary>
	/// Type of the widgets in itemList. Locked tabs clear itemList without changing it, so
	/// selecting that type again still rebuilds because the list is empty.
	/// </summary>
	EnumDefine.ENUM_EquipType lastType = EnumDefine.ENUM_EquipType.E_Armor;
	/// <summary>
	/// Type of the selected tab, which can differ from lastType when a locked type shows its
	/// purchase view; the skill panel reads this one.
	/// </summary>
	EnumDefine.ENUM_EquipType curShowType = EnumDefine.ENUM_EquipType.E_Armor;
	//关闭装备查看与升级页面的回调函数
	public void BTNCallback_OnClose()
	{
		if( isEnableBTN == false )	return;

		UIManager.instance.ShowUI_CombatField();
		if( needRefreshEquipment == true )
		{
			CombatFieldInfo.instance.mainPlayer.equipManager.RefreshEquipment();

			needRefreshEquipment = false;
		}


		PlayerInput.EnableInput();
		SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");

        for (int i = 0; i < CombatFieldInfo.instance.curZone.activeObjectList.Count; i++)
        {
            if (CombatFieldInfo.instance.curZone.activeObjectList[i] is ActiveObject_EquipUpgrade)
            {
                CombatFieldInfo.instance.curZone.activeObjectList[i].GetComponent<ActiveObject_EquipUpgrade>().RecheckRedDot();
                break;
            }
        }
	}

    /// <summary>
    /// Indexed by the integer value of each equipment type. UpdateRedDot needs a non-null entry at
    /// every index it reads.
    /// </summary>
    public Image[] redDotList = new Image[0];

	/// <summary>
	/// A toggle turning off only plays the click sound; the tab that turns on does the work.
	/// </summary>
	public void BTNCallback_OnSelectedSword(bool value)
	{
		if( isEnableBTN == false )	return;

		if( value == true )
		{
            buyWeaponType.gameObject.SetActive(false);

            curShowType = EnumDefine.ENUM_EquipType.E_Weapon_Sword;
			UpdateItemListByEquipType( EnumDefine.ENUM_EquipType.E_Weapon_Sword );    
		}
		SoundCue.PlayPrefabAndDestroy( "SFX/SFX_UI_General_Click" );
	}

	public void BTNCallback_OnSelectedTwoHand(bool value)
	{
		if( isEnableBTN == false )	return;

		if( value == true )
		{
            buyWeaponType.gameObject.SetActive(false);

            curShowType = EnumDefine.ENUM_EquipType.E_Weapon_TwoHand;
			UpdateItemListByEquipType( EnumDefine.ENUM_EquipType.E_Weapon_TwoHand );    
		}
		SoundCue.PlayPrefabAndDestroy( "SFX/SFX_UI_General_Click" );
	} 

	public void BTNCallback_OnSelectedBow(bool value)
	{
		if( isEnableBTN == false )	return;

		if( value == true )
		{
            buyWeaponType.gameObject.SetActive(false);

            curShowType = EnumDefine.ENUM_EquipType.E_Weapon_Bow;
			UpdateItemListByEquipType( EnumDefine.ENUM_EquipType.E_Weapon_Bow );    
		}
		SoundCue.PlayPrefabAndDestroy( "SFX/SFX_UI_General_Click" );
	}

	public void BTNCallback_OnSelectedSpear(bool value)
	{
		if( isEnableBTN == false )	return;

		if( value == true )
		{
            buyWeaponType.gameObject.SetActive(false);

            curShowType = EnumDefine.ENUM_EquipType.E_Weapon_Spear;

			// A locked type clears every widget, sets a fixed 1312 width and shows the purchase
			// view instead of the list.
			if( RuntimeDataManager.equipData.equipTypeLockDic[EnumDefine.ENUM_EquipType.E_Weapon_Spear] == true )
			{
				for( int idx = itemList.Count - 1; idx >= 0; --idx )
				{
					itemList[idx].Dispose_EquipUpgradeItem();
					ObjectPool.instance.RecycleObject( itemList[idx].transform );
					itemList.RemoveAt(idx);
				}
				itemRoot.parent.GetComponent<RectTransform>().sizeDelta = new Vector2( 1312, 720);

				buyWeaponType.gameObject.SetActive( true );
                //需要根据weaponType来更新是哪一个购买武器界面
                buyWeaponType.Update_BuyWeaponType_Confirm(EnumDefine.ENUM_EquipType.E_Weapon_Spear);
			}
			else{
				UpdateItemListByEquipType( EnumDefine.ENUM_EquipType.E_Weapon_Spear );    
			}
		}
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
	}

    /// <summary>
    /// Same flow as the spear tab: a locked staff type shows the purchase view, otherwise the list.
    /// </summary>
    public void BTNCallback_OnSelectedStaff(bool value)
    {
        if (isEnableBTN == false) return;

        if (value == true)
        {
            buyWeaponType.gameObject.SetActive(false);

            curShowType = EnumDefine.ENUM_EquipType.E_Weapon_Staff;
            if (RuntimeDataManager.equipData.equipTypeLockDic[EnumDefine.ENUM_EquipType.E_Weapon_Staff] == true)
            {
                for (int idx = itemList.Count - 1; idx >= 0; --idx)
                {
                    itemList[idx].Dispose_EquipUpgradeItem();
                    ObjectPool.instance.RecycleObject(itemList[idx].transform);
                    itemList.RemoveAt(idx);
                }
                itemRoot.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1312, 720);

                buyWeaponType.gameObject.SetActive(true);
                buyWeaponType.Update_BuyWeaponType_Confirm(EnumDefine.ENUM_EquipType.E_Weapon_Staff);
            }
            else
            {
                UpdateItemListByEquipType(EnumDefine.ENUM_EquipType.E_Weapon_Staff);
            }

        }

        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
    }
    /// <summary>
    /// Same locked-or-list flow as the spear tab, for the hammer type.
    /// </summary>
    public void BTNCallback_OnSelectedHammer(bool value)
    {
        if (isEnableBTN == false) return;

        if (value == true)
        {
            buyWeaponType.gameObject.SetActive(false);

            curShowType = EnumDefine.ENUM_EquipType.E_Weapon_Hammer;
            if (RuntimeDataManager.equipData.equipTypeLockDic[EnumDefine.ENUM_EquipType.E_Weapon_Hammer] == true)
            {
                for (int idx = itemList.Count - 1; idx >= 0; --idx)
                {
                    itemList[idx].Dispose_EquipUpgradeItem();
                    ObjectPool.instance.RecycleObject(itemList[idx].transform);
                    itemList.RemoveAt(idx);
                }
                itemRoot.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1312, 720);

                buyWeaponType.gameObject.SetActive(true);
                buyWeaponType.Update_BuyWeaponType_Confirm(EnumDefine.ENUM_EquipType.E_Weapon_Hammer);
            }
            else
            {
                UpdateItemListByEquipType(EnumDefine.ENUM_EquipType.E_Weapon_Hammer);
            }
        }

        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
    }
    /// <summary>
    /// Same locked-or-list flow as the spear tab, for the dagger type.
    /// </summary>
    public void BTNCallback_OnSelectedDagger(bool value)
    {
        if (isEnableBTN == false) return;

        if (value == true)
        {
            buyWeaponType.gameObject.SetActive(false);

            curShowType = EnumDefine.ENUM_EquipType.E_Weapon_Dagger;
            if (RuntimeDataManager.equipData.equipTypeLockDic[EnumDefine.ENUM_EquipType.E_Weapon_Dagger] == true)
            {
                for (int idx = itemList.Count - 1; idx >= 0; --idx)
                {
                    itemList[idx].Dispose_EquipUpgradeItem();
                    ObjectPool.instance.RecycleObject(itemList[idx].transform);
                    itemList.RemoveAt(idx);
                }
                itemRoot.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1312, 720);

                buyWeaponType.gameObject.SetActive(true);
                buyWeaponType.Update_BuyWeaponType_Confirm(EnumDefine.ENUM_EquipType.E_Weapon_Dagger);
            }
            else
            {
                UpdateItemListByEquipType(EnumDefine.ENUM_EquipType.E_Weapon_Dagger);
            }
        }

        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
    }
    /// <summary>
    /// Maps to E_Weapon_Shield and follows the same locked-or-list flow as the spear tab.
    /// </summary>
    public void BTNCallback_OnSelectedHugeShield(bool value)
    {
        if (isEnableBTN == false) return;

        if (value == true)
        {
            buyWeaponType.gameObject.SetActive(false);

            curShowType = EnumDefine.ENUM_EquipType.E_Weapon_Shield;
            if (RuntimeDataManager.equipData.equipTypeLockDic[EnumDefine.ENUM_EquipType.E_Weapon_Shield] == true)
            {
                for (int idx = itemList.Count - 1; idx >= 0; --idx)
                {
                    itemList[idx].Dispose_EquipUpgradeItem();
                    ObjectPool.instance.RecycleObject(itemList[idx].transform);
                    itemList.RemoveAt(idx);
                }
                itemRoot.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1312, 720);

                buyWeaponType.gameObject.SetActive(true);
                buyWeaponType.Update_BuyWeaponType_Confirm(EnumDefine.ENUM_EquipType.E_Weapon_Shield);
            }
            else
            {
                UpdateItemListByEquipType(EnumDefine.ENUM_EquipType.E_Weapon_Shield);
            }
        }

        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
    }

	/// <summary>
	/// Armor has no lock check here and always shows the list.
	/// </summary>
	public void BTNCallback_OnSelectedArmor(bool value)
	{
		if( isEnableBTN == false )	return;

		if( value == true )
		{

            buyWeaponType.gameObject.SetActive(false);
            curShowType = EnumDefine.ENUM_EquipType.E_Armor;
            UpdateItemListByEquipType(EnumDefine.ENUM_EquipType.E_Armor);
		}
		SoundCue.PlayPrefabAndDestroy( "SFX/SFX_UI_General_Click" );
	}

    /// <summary>
    /// Sword, two-hand, bow and armor are always checked; spear, staff, hammer, dagger and shield
    /// are checked only when unlocked. A type gets a dot once any unlocked, below-cap entry of that
    /// type has enough of every material for its next level. Unlike the confirm view, material
    /// entries with a count of zero are compared too.
    /// </summary>
    public void UpdateRedDot()
    {
        Dictionary<EnumDefine.ENUM_EquipType, bool> typeRedDotDic = new Dictionary<EnumDefine.ENUM_EquipType, bool>();
        typeRedDotDic.Add(EnumDefine.ENUM_EquipType.E_Weapon_Sword, false);
        typeRedDotDic.Add(EnumDefine.ENUM_EquipType.E_Weapon_TwoHand, false);
        typeRedDotDic.Add(EnumDefine.ENUM_EquipType.E_Weapon_Bow, false); 
        if (RuntimeDataManager.equipData.GetEquipTypeLocked(EnumDefine.ENUM_EquipType.E_Weapon_Spear) == false)
        {
            typeRedDotDic.Add(EnumDefine.ENUM_EquipType.E_Weapon_Spear, false);
        }
        if( RuntimeDataManager.equipData.GetEquipTypeLocked(EnumDefine.ENUM_EquipType.E_Weapon_Staff) == false )
        {
            typeRedDotDic.Add(EnumDefine.ENUM_EquipType.E_Weapon_Staff, false);
        }
        if( RuntimeDataManager.equipData.GetEquipTypeLocked(EnumDefine.ENUM_EquipType.E_Weapon_Hammer) == false )
        {
            typeRedDotDic.Add(EnumDefine.ENUM_EquipType.E_Weapon_Hammer, false);
        }
        if( RuntimeDataManager.equipData.GetEquipTypeLocked(EnumDefine.ENUM_EquipType.E_Weapon_Dagger) == false )
        {
            typeRedDotDic.Add(EnumDefine.ENUM_EquipType.E_Weapon_Dagger, false);
        }
        if( RuntimeDataManager.equipData.GetEquipTypeLocked(EnumDefine.ENUM_EquipType.E_Weapon_Shield) == false )
        {
            typeRedDotDic.Add(EnumDefine.ENUM_EquipType.E_Weapon_Shield, false);
        }
        typeRedDotDic.Add(EnumDefine.ENUM_EquipType.E_Armor, false);


        for (int typeItemId = 0; typeItemId < StaticDataManager.equipmentLib.equipList.Length; typeItemId++)
        {
            var equipCurData = StaticDataManager.equipmentLib.equipList[typeItemId];
            if (typeRedDotDic.ContainsKey(equipCurData.equipType) == true)
            {
                // After one entry marks its type, later entries of that type are skipped.
                if (typeRedDotDic[equipCurData.equipType] == false)
                {
                    bool isLocked = RuntimeDataManager.equipData.GetEquipLocked(equipCurData.equipId);
                    if (isLocked == false)
                    {
                        int equipLv = RuntimeDataManager.equipData.GetEquipLevel(equipCurData.equipId);
                        if (equipLv < Config.EQUIPMENT_UPGRADELEVEL_CAP - 1)
                        {
                            string itemListStr = equipCurData.upgradeMaterialList[equipLv];
                            string[] descSplit = DataUtils.SplitStringToStringList(itemListStr);

                            bool canUpgrade = true;
                            for (int matIter = 0; matIter < descSplit.Length; ++matIter)
                            {
                                string[] itemDescSplit = descSplit[matIter].Split(':');
                                int itemId = Fun.GetInt(itemDescSplit[0]);
                                int itemCount = Fun.GetInt(itemDescSplit[1]);

                                int itemOwnCount = RuntimeDataManager.resouceItemData.GetResourceCount(itemId);
                                if (itemOwnCount < itemCount)
                                {
                                    canUpgrade = false;
                                    break;
                                }
                            }

                            if (canUpgrade)
                            {
                                typeRedDotDic[equipCurData.equipType] = true;
                            }
                        }
                    }

                }
            }
        }


        // Hides every dot first, so types left out of the map, such as locked weapon types, stay
        // hidden.
        for (int idx = 0; idx < redDotList.Length; idx++)
        {
            if (redDotList[idx] != null )
            {
                redDotList[idx].gameObject.SetActive(false);
            }
        }
        foreach (var iter in typeRedDotDic)
        {
            // Each key's enum value selects its dot.
            redDotList[(int)iter.Key].gameObject.SetActive(iter.Value);
        }
    }

    public GameObject skillPanel;
    public UI_Controller_Input_Key atkIcon;
    public Text atkName;
    public Text atkDes;
    public UI_Controller_Input_Key skillIcon;
    public Text skillName;
    public Text skillDes;
    public UI_Controller_Input_Key defIcon;
    public Text defName;
    public Text defDes;
    /// <summary>
    /// Uses curShowType, so it also works on a locked tab's purchase view. Skill slots 1, 2 and 5
    /// fill the attack, skill and defense rows, and nothing opens when the type has no weapon anim.
    /// </summary>
    public void OnBTNCallback_ShowWeaponSkills()
    {
        var weaponAnim = StaticDataManager.weaponAnimLib.GetWeaponAnimById(curShowType);
        if (weaponAnim != null)
        {
            skillPanel.SetActive(true);
            var skillData = StaticDataManager.skillLib.GetSkillById(weaponAnim.commonSkillId[1]);
            atkIcon.UpdateInputKeyForAction(null, skillData, true, false);
            atkName.text = skillData.skillName;
            atkDes.text = skillData.skillDes;
            skillData = StaticDataManager.skillLib.GetSkillById(weaponAnim.commonSkillId[2]);
            skillIcon.UpdateInputKeyForAction(null, skillData, true, false);
            skillName.text = skillData.skillName;
            skillDes.text = skillData.skillDes;
            skillData = StaticDataManager.skillLib.GetSkillById(weaponAnim.commonSkillId[5]);
            defIcon.UpdateInputKeyForAction(null, skillData, true, false);
            defName.text = skillData.skillName;
            defDes.text = skillData.skillDes;
        }
    }

    /// <summary>
    /// Also disposes the three key icons filled by OnBTNCallback_ShowWeaponSkills.
    /// </summary>
    public void OnBTNCallback_CloseWeaponSkills()
    {
        skillPanel.SetActive(false);
        atkIcon.DisposeInputKey(true);
        skillIcon.DisposeInputKey(true);
        defIcon.DisposeInputKey(true);
    }



    IEnumerator DoDelayShowContinue()
    {
        // Shows the continue prompt after one second, the same delay the tutorial close button
        // enforces.
        yield return new WaitForSeconds(1);
        continueGO.gameObject.SetActive(true);
    }

    public void OnBTNCallback_CloseEquipUpgradeTutorial()
    {
        SoundCue.PlayPrefabAndDestroy( "SFX/SFX_UI_General_Click" );
        // Clicks within one second of showing still play the sound but leave the tutorial open.
        if (Time.time > lastShowTime + 1f)
        {
            equipUpgradeTutorial.gameObject.SetActive(false);
        }
    }
}
