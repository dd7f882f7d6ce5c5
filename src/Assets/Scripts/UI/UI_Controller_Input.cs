/*
 * Controls the combat input panel. It relays skill-button presses to Event_OnClickActionBTN, swaps
 * the main button between attack and pick-up modes, and places hint panels for active objects,
 * loot and equipment over their world positions. showIdx records which hint is up, so Update can
 * re-project lastPosition through the combat camera every frame. Two item bars each keep a list of
 * item ids and a selected index that wraps at the slot count. Tutorial methods hide and reveal
 * controls in stages, and a pet button slides in, fills over a cooldown, pulses and only then
 * accepts clicks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

 

public class UI_Controller_Input : MonoBehaviour {

	//delegate
	public delegate void Delegate_UIController_Input_OnClickActionBTN(string actioOrder, bool isKeyDown);
	/// <summary>
	/// Subscribers get the key string with true on press and false on release; when there are no
	/// subscribers nothing is sent.
	/// </summary>
	public Delegate_UIController_Input_OnClickActionBTN Event_OnClickActionBTN;

	/* 左下角方向控制杆 */
	public UI_Controller_Input_MovePad movepad;

	/* 捡道具按钮 */
	public GameObject pickBTN;
	public Image mainBTNIcon;
	public Image mainBTNIcon2;
	public UI_Controller_Input_Key mainBTNKey;
	
	/* 生命之泉（药水瓶） */
	public UI_Controller_Input_Key action2BTNKey;
	
	/* action3 技能按钮 */
	public UI_Controller_Input_Key action3BTNKey;
	/* 移动术 */
	public UI_Controller_Input_Key moveActionBTNKey;

	/* panel icons */
	public Sprite attackIcon;
	public Sprite activeIcon;
	/* panel actions */
	public Text moveActionCooldown;
	public Text action2Cooldown;
	public Text action3Cooldown;
	public Image action3Icon;
	/* action skill on grid */
	public Image actionSkillIcon;
	public Text actionSkillName;

	/* useitem01 按钮 */
	public Image curItem01Icon;
	public Image curItem01SelectedBG;
	public Image[] item01IconList;
	/* useitem02 按钮 */
	public Image curItem02Icon;
	public Image curItem02SelectedBG;
	public Image[] item02IconList;

	/* loot obj */
	public GameObject lootObjPanel;
	public GameObject secretEye; //隐藏物品的眼睛
	public Image lootObjIcon;
	public Text lootObjName;
	public Text lootObjDes;
	public GameObject starGO;
	public List<Image> starList = new List<Image>();

	/* active obj */
	public GameObject activeObjectPanel;
	public Text activeObjName;

	public GameObject hpBottleGameobject;
	public Text hpbottleText;

	/* 装备掉落、用详情 */
	public UI_Controller_EquipmentCompare equipDetailPanel;

	/// <summary>
	/// World position of the object whose hint is shown; Update re-projects it each frame so the
	/// panel follows the object on screen.
	/// </summary>
	private Vector3 lastPosition;
	/// <summary>
	/// Which panel follows lastPosition: 0 none, 1 active object, 2 loot, 3 equipment; the Show
	/// methods set it and HidePickBTN resets it to 0.
	/// </summary>
	private int showIdx = 0;

	//宠物按钮
	public GameObject petBTN;
	public Image petCooldown;
	/// <summary>
	/// Item id already written into the loot panel; ShowPickItemBTN skips rebuilding the text, icon
	/// and stars when the same id comes again.
	/// </summary>
	private int lastLootItem = 0;

    /// <summary>
    /// Selected slot of the first item bar; wraps to 0 at curItem01MaxCount.
    /// </summary>
    private int curItem01Idx;
    private int curItem01MaxCount;

    /// <summary>
    /// Ids held by the first bar in slot order; it can be shorter than the slot count, and the
    /// remaining slots show the empty icon.
    /// </summary>
    private List<int> curItem01List = new List<int>();

    private int curItem02Idx;
    private int curItem02MaxCount;

    private List<int> curItem02List = new List<int>();

    private void OnEnable()
    {
        // Grants control to the potion button each time the panel is enabled, since a key ignores
        // presses until control is set.
        hpBottleGameobject.gameObject.GetComponent<UI_Controller_Input_Key>().SetCanControl(true);
    }

    // Update is called once per frame
    void Update ()
    { //显示的时候需要时刻寻找相对位置
        if (showIdx > 0)
        {
            if (showIdx == 1)
            {
                Vector3 temppos = CameraManager.instance.combatCamera.WorldToScreenPoint(lastPosition);
                temppos = UIUtils.InputPosToScreenPos(temppos);
                activeObjectPanel.GetComponent<RectTransform>().anchoredPosition = temppos;
            }
            if (showIdx == 2)
            {
                Vector3 temppos = CameraManager.instance.combatCamera.WorldToScreenPoint(lastPosition);
                temppos = UIUtils.InputPosToScreenPos(temppos);
                lootObjPanel.GetComponent<RectTransform>().anchoredPosition = temppos;
            }
            if (showIdx == 3)
            {

                Vector3 temppos = CameraManager.instance.combatCamera.WorldToScreenPoint(lastPosition);
                temppos = UIUtils.InputPosToScreenPos(temppos);

                // Same y limit as ShowPickEquipmentBTN: the equipment panel is never placed above
                // y = -128.
                temppos.y = Mathf.Min(temppos.y, -128);
                equipDetailPanel.GetComponent<RectTransform>().anchoredPosition = temppos;
            }
        }

    }

    public void ShowActiveHint(Vector3 position, ActiveObject_Base obj,bool showHint = true)
    {
        // The main button switches to pick mode even when no hint text is shown.
        ShowPickItem();
        // Other hint panels are hidden by moving them to (10000,10000) rather than deactivating
        // them.
        lootObjPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.one * 10000;
        equipDetailPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.one * 10000;
        if (showHint)
        { 
            showIdx = 1;
            lastPosition = position;

            Vector3 temppos = CameraManager.instance.combatCamera.WorldToScreenPoint(position);
            temppos = UIUtils.InputPosToScreenPos(temppos);
            activeObjectPanel.GetComponent<RectTransform>().anchoredPosition = temppos;

            activeObjName.text = StaticDataManager.languageLib.GetLanaguage(obj.activeObjName);
            // Sizes the hint background to the localized name plus 100 units of padding on each
            // axis.
            activeObjName.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(activeObjName.preferredWidth + 100, activeObjName.preferredHeight + 100);

        }
        else
        {
            // With showHint false the panel is parked, but the main button stays in pick mode.
            activeObjectPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.one * 10000; 
        }
    }


    public void ShowPickItemBTN(Vector3 position, StaticData_LootItem data = null, bool showSecret = false)
    {
        ShowPickItem();
        activeObjectPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.one * 10000;
        equipDetailPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.one * 10000;
        showIdx = 2;
        lastPosition = position;

        Vector3 temppos = CameraManager.instance.combatCamera.WorldToScreenPoint(position);
        temppos = UIUtils.InputPosToScreenPos(temppos);
        lootObjPanel.GetComponent<RectTransform>().anchoredPosition = temppos;

        // A repeat of the same item only moves the panel; name, icon and stars keep their earlier
        // content.
        if(lastLootItem == data.itemId)
        {
            return;
        }
        lastLootItem = data.itemId;

        UIUtils.SetImageLootIcon(lootObjIcon, data, 60);

        // An unrevealed secret item shows placeholder text and no stars.
        if (data.isSecrect && !showSecret)
        {
            lootObjName.text = "???";
            lootObjDes.text = "??????";
            starGO.SetActive(false);
        }
        else
        {
            lootObjName.text = data.itemName;
            lootObjDes.text = data.itemDes;
            if (data.itemType != EnumDefine.ENUM_ItemType.E_Passive)
            {
                starGO.SetActive(false);
            }
            else
            {
                starGO.SetActive(true);
                // The passive id is the part of param1 before the first colon.
                string[] paramParts = data.param1.Split(':');
                int passiveId = Fun.GetInt(paramParts[0]);
                StaticData_RolePassiveItem passiveData = StaticDataManager.passiveLib.GetPassiveById(passiveId);
                int passiveLevel = RuntimeDataManager.passiveData.GetPassiveLevel(passiveId);
                // The first passiveLevel stars are lit, slots up to maxStar show empty frames, and
                // slots past maxStar are hidden; e.g. level 2, maxStar 5 and 6 slots give two lit,
                // three empty and one hidden.
                for (int i = 0; i < Mathf.Min(passiveLevel, starList.Count); i++)
                {
                    starList[i].transform.parent.gameObject.SetActive(true);
                    starList[i].gameObject.SetActive(true);
                }
                for (int i = passiveLevel; i < passiveData.maxStar; i++)
                {
                    starList[i].transform.parent.gameObject.SetActive(true);
                    starList[i].gameObject.SetActive(false);
                }
                for (int i = passiveData.maxStar; i < starList.Count; i++)
                {
                    starList[i].transform.parent.gameObject.SetActive(false);
                }

 
            }
            //secret
            secretEye.SetActive(showSecret && data.isSecrect);
        }


    }

    public void ShowPickEquipmentBTN(Vector3 position, StaticData_LootItem data, string enchant)
    {
        ShowPickItem();
        lastPosition = position;
        activeObjectPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.one * 10000;
        lootObjPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.one * 10000;
        showIdx = 3;
        Vector3 temppos = CameraManager.instance.combatCamera.WorldToScreenPoint(position);
        temppos = UIUtils.InputPosToScreenPos(temppos);
        temppos.y = Mathf.Min(temppos.y, -128);
        equipDetailPanel.GetComponent<RectTransform>().anchoredPosition = temppos;

        // Unlike the loot panel, the comparison panel is refilled on every call.
        equipDetailPanel.UpdateEquipmentCompare(data, enchant);
    }

	public void ShowPickItem()
	{ 
		mainBTNIcon.sprite = activeIcon;
		mainBTNIcon.SetNativeSize();
		mainBTNIcon2.sprite = activeIcon;
		mainBTNIcon2.SetNativeSize();
		// The key string decides what the main button sends on press; HidePickBTN restores
		// ACTION_ACTION1.
		mainBTNKey.keyValue = "ACTION_PICK";
		mainBTNKey.GetComponentInChildren<Animator>().enabled = true; 
		mainBTNKey.GetComponentInChildren<Animator>().Play("Button_Pop");
		
	}
	public void HidePickBTN()
	{
		showIdx = 0;
		mainBTNIcon.sprite = attackIcon;
		mainBTNIcon.SetNativeSize();
		mainBTNIcon2.sprite = attackIcon;
		mainBTNIcon2.SetNativeSize();
		mainBTNKey.keyValue = "ACTION_ACTION1";
		// Disabling the animator leaves the Button child as the pop animation last set it, so its
		// scale and transparency are reset by hand below.
		mainBTNKey.GetComponentInChildren<Animator>().enabled = false;
		mainBTNKey.transform.FindChild("Button").localScale = Vector3.one;
		mainBTNKey.transform.FindChild("Button").GetComponent<Image>().color = new Color(1,1,1,0);
		activeObjectPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.one * 10000;
		lootObjPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.one * 10000;
		equipDetailPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.one * 10000;
	}


    public void UpdateAction3Icon(StaticData_SkillItem skillData)
    {
    }

    public void UpdateActionSkillIcon(StaticData_SkillItem skillData)
    {
    }
    


    /// <summary>
    /// Rebuilds the first bar. Slots below maxCount are shown and filled from itemList in order,
    /// with the empty icon past the list's end, and slots at or above maxCount are hidden; e.g.
    /// maxCount 3 with two items gives two icons, one empty slot and the rest hidden.
    /// </summary>
    public void UpdateUseItem01(ref List<int> itemList, int maxCount)
    {
        curItem01MaxCount = maxCount;
        // Cleared so the stored ids match this call's itemList.
        curItem01List.Clear();

        for (int i = 0; i < item01IconList.Length; i++)
        {
            if (i < maxCount)
            {
                item01IconList[i].transform.parent.parent.gameObject.SetActive(true);
                if (i < itemList.Count)
                {
                    curItem01List.Add(itemList[i]);
                    StaticData_LootItem data = StaticDataManager.lootItemLib.GetLootItemById(itemList[i]);
                    item01IconList[i].sprite = UIUtils.GetItemIconSprite(data.iconName);
                }
                else
                {
                    item01IconList[i].sprite = UIUtils.instance.lootIconNull;
                }
                item01IconList[i].SetNativeSize();
            }
            else
            {
                item01IconList[i].transform.parent.parent.gameObject.SetActive(false);
            }
        }

        UpdateCurrentItem01();
    }

    /// <summary>
    /// Cycles the selection; with curItem01MaxCount 3 the index goes 0, 1, 2, 0.
    /// </summary>
    public void BTNCallback_NextItem01Idx()
    {
        curItem01Idx++;
        if (curItem01Idx >= curItem01MaxCount)
        {
            curItem01Idx = 0;
        }
        UpdateCurrentItem01();

    }

    void UpdateCurrentItem01()
    {
        // A selected slot past the stored ids is empty and shows the null icon.
        if (curItem01Idx < curItem01List.Count)
        {
            StaticData_LootItem data = StaticDataManager.lootItemLib.GetLootItemById(curItem01List[curItem01Idx]);
            curItem01Icon.sprite = UIUtils.GetItemIconSprite(data.iconName);
        }
        else
        {
            curItem01Icon.sprite = UIUtils.instance.lootIconNull;
        }
        curItem01Icon.SetNativeSize();

        // Moves the highlight onto the selected slot's icon.
        curItem01SelectedBG.transform.position = item01IconList[curItem01Idx].transform.transform.position;
    }

    public void BTNCallback_OnUseItem01()
    {
    }


    /// <summary>
    /// Same scheme as UpdateUseItem01, for the second bar.
    /// </summary>
    public void UpdateUseItem02(ref List<int> itemList, int maxCount)
    {
        curItem02MaxCount = maxCount;
        curItem02List.Clear();
        for (int i = 0; i < item02IconList.Length; i++)
        {
            if (i < maxCount)
            {
                item02IconList[i].transform.parent.parent.gameObject.SetActive(true);
                if (i < itemList.Count)
                {
                    curItem02List.Add(itemList[i]);
                    StaticData_LootItem data = StaticDataManager.lootItemLib.GetLootItemById(itemList[i]);
                    item02IconList[i].sprite = UIUtils.GetItemIconSprite(data.iconName);
                }
                else
                {
                    item02IconList[i].sprite = UIUtils.instance.lootIconNull;
                }
                item02IconList[i].SetNativeSize();
            }
            else
            {
                item02IconList[i].transform.parent.parent.gameObject.SetActive(false);
            }
        }

        UpdateCurrentItem02();
    }

    /// <summary>
    /// Wraps like the first bar, at curItem02MaxCount.
    /// </summary>
    public void BTNCallback_NextItem02Idx()
    {
        curItem02Idx++;
        if (curItem02Idx >= curItem02MaxCount)
        {
            curItem02Idx = 0;
        }
        UpdateCurrentItem02();
    }

    void UpdateCurrentItem02()
    {
        if (curItem02Idx < curItem02List.Count)
        {
            StaticData_LootItem data = StaticDataManager.lootItemLib.GetLootItemById(curItem02List[curItem02Idx]);
            curItem02Icon.sprite = UIUtils.GetItemIconSprite(data.iconName);
        }
        else
        {
            curItem02Icon.sprite = UIUtils.instance.lootIconNull;
        }
        curItem02Icon.SetNativeSize();
        curItem02SelectedBG.transform.position = item02IconList[curItem02Idx].transform.transform.position;
    }

    public void BTNCallback_OnUseItem02()
    {
    }


	public void Event_OnPlayerHPBottleValueChanged(CombatRole_Player role, int curValue,int maxValue)
	{
        // Shows the counter as current/max, e.g. 2/5.
        hpbottleText.text = string.Empty + curValue + "/" + maxValue;
	}






    #region	button handler

    /// <summary>
    /// UI_Controller_Input_Key calls this on press and BTNCallback_OnKeyUp on release.
    /// </summary>
    public void BTNCallback_OnKeyDown(string keyValue)
    {
        if(Event_OnClickActionBTN != null)
        {
            Event_OnClickActionBTN(keyValue, true);
        }
    }

	
	public void BTNCallback_OnKeyUp(string keyValue)
	{
		if(Event_OnClickActionBTN != null)
        {
            Event_OnClickActionBTN(keyValue, false);
        }
	}


	#endregion

	#region tutorial
	/// <summary>
	/// Before the move/attack lesson this hides the first player info, the move pad and every
	/// action button; Tutorial_ShowMovePad_Attack brings back only the pad and the main button.
	/// </summary>
	public void PrepareForTutorial_ShowMovePad_Attack()
	{
		UIManager.instance.combatfieldPanel.playerInfoList[0].gameObject.SetActive(false);
		movepad.HideMovepad();
		mainBTNKey.gameObject.SetActive(false);

		action2BTNKey.gameObject.SetActive(false);
		action3BTNKey.gameObject.SetActive(false);
		moveActionBTNKey.gameObject.SetActive(false);
		hpBottleGameobject.SetActive(false);
	}

	public void Tutorial_ShowMovePad_Attack()
	{
		movepad.ResetMovePad();
		mainBTNKey.gameObject.SetActive(true);
	}

	public void PrepareForTutorial_Skill()
	{
		//skill1
		action2BTNKey.gameObject.SetActive(false);
		//skill2
		moveActionBTNKey.gameObject.SetActive(false);
		//skill3
		action3BTNKey.gameObject.SetActive(false);
	}

	/// <summary>
	/// Brings back the skill buttons and the first player info hidden by the earlier steps.
	/// </summary>
	public void Tutorial_ShowSkill()
	{
		UIManager.instance.combatfieldPanel.playerInfoList[0].gameObject.SetActive(true);
		action2BTNKey.gameObject.SetActive(true);
		moveActionBTNKey.gameObject.SetActive(true);
		action3BTNKey.gameObject.SetActive(true);
	}
	/// <summary>
	/// Hides action3BTNKey; Tutorial_HPBottle shows it again.
	/// </summary>
	public void PrepareForTutorial_HPBottle()
	{
		action3BTNKey.gameObject.SetActive(false);
	}
	public void Tutorial_HPBottle()
	{
		action3BTNKey.gameObject.SetActive(true);
	}

	#endregion 

    #region pet

    /// <summary>
    /// Slides the button in to x = -150 and starts a 10-second cooldown; a click or HidePetBTN
    /// moves it back to x = 150.
    /// </summary>
    public void ShowPetBTN()
    {
        Vector2 pos = petBTN.GetComponent<RectTransform>().anchoredPosition;
        pos.x = -150;
        petBTN.GetComponent<RectTransform>().anchoredPosition = pos;

        StartCooldown(10);
    }

    /// <summary>
    /// Stops any running cooldown. If the main player has a pet id but no living follow pet, it
    /// also shows the button ready to click with a full fill.
    /// </summary>
    public void CleanPetCooldown()
    {
        if (showPetBTNHandler != null)
        {
            StopCoroutine(showPetBTNHandler);
        }

        if (CombatFieldInfo.instance.mainPlayer.followPet == null || CombatFieldInfo.instance.mainPlayer.followPet.isDie)
        {
            if (CombatFieldInfo.instance.mainPlayer.followPetId > 0)
            {
                Vector2 pos = petBTN.GetComponent<RectTransform>().anchoredPosition;
                pos.x = -150;
                petBTN.GetComponent<RectTransform>().anchoredPosition = pos;
                canClickPetBTN = true;
                petCooldown.fillAmount = 1;
            }
        }
    }

    public void HidePetBTN()
    {
        Vector2 pos = petBTN.GetComponent<RectTransform>().anchoredPosition;
        pos.x = 150;
        petBTN.GetComponent<RectTransform>().anchoredPosition = pos;
        canClickPetBTN = false;
    }

    public void OnBTNCallback_PetClicked()
    {
        if (!canClickPetBTN)
        {
            return;
        }
        //产生宠物
        if (CombatFieldInfo.instance.mainPlayer != null)
        {
            if (CombatFieldInfo.instance.mainPlayer.followPetId > 0 )
            { 
                // Spawns the player's follow pet, then locks the button and slides it out until it
                // is shown again.
                CombatFieldUtils.SpawnFollowPetForRole(CombatFieldInfo.instance.mainPlayer.followPetId, CombatFieldInfo.instance.mainPlayer, true);

                canClickPetBTN = false;
                Vector2 pos = petBTN.GetComponent<RectTransform>().anchoredPosition;
                pos.x = 150;
                petBTN.GetComponent<RectTransform>().anchoredPosition = pos;
            }

        }
    }

    /// <summary>
    /// Clicks pass only after a cooldown finishes or CleanPetCooldown readies the button; a click
    /// or HidePetBTN clears it.
    /// </summary>
    private bool canClickPetBTN = false;
    /// <summary>
    /// Kept so CleanPetCooldown can stop the running cooldown.
    /// </summary>
    private IEnumerator showPetBTNHandler;
    void StartCooldown(float cooldown)
    {
        // Unity cannot start a coroutine on an inactive object, so no cooldown starts while the
        // panel is hidden.
        if (gameObject.activeInHierarchy)
        {
            showPetBTNHandler = DoPetCooldown(cooldown);
            StartCoroutine(showPetBTNHandler);
        }
    }

    private IEnumerator DoPetCooldown(float cd)
    {
        float curcd = 0f;
        // Fill rises from 0 to 1 over cd seconds, e.g. with cd 10 it reads 0.5 after 5 seconds.
        while (curcd < cd)
        {
            curcd += Time.deltaTime;
            petCooldown.fillAmount = curcd / cd;
            yield return null;
        }

        float size = 1;
        // Pulse: scale grows at 5 per second up to 1.5, about 0.1 s, then shrinks back to 1 before
        // clicks are allowed.
        while (size < 1.5f)
        {
            size += Time.deltaTime * 5;
            petBTN.transform.localScale = Vector3.one * size;
            yield return null;
        }
        size = 1.5f;
        while (size > 1)
        {
            size -= Time.deltaTime * 5;
            petBTN.transform.localScale = Vector3.one * size;
            yield return null;
        }
        // Clears any undershoot left by the last frame's step.
        petBTN.transform.localScale = Vector3.one;
        canClickPetBTN = true;
    }

    #endregion

}
