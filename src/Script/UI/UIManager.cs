/*
 * Keeps one persistent object that holds inspector references to every screen panel and switches
 * between screens. Each ShowUI_ method turns its target panel on, turns the rest of a fixed panel
 * list off, and then calls that panel's own setup method. A few overlay panels, such as purchase,
 * promotion pack and title notification, are opened without touching anything else. Those overlay
 * panels are also left out of every switch list, so screen changes never close them. The combat
 * field is shown or hidden by moving it rather than deactivating it, and showing it refreshes the
 * daily mission indicator. A debug log viewer rebuilds its entries from LogCather's error, warning
 * and log lists, using a pool of reusable entry images.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Every panel field must be assigned in the inspector. The switch methods dereference each one
/// with no null checks, so an unassigned panel throws a NullReferenceException on the first screen
/// change. A new switched panel needs a SetActive line in ShowUI_NULL and in every ShowUI_ method,
/// or it stays visible across screen changes.
/// </summary>
public class UIManager : MonoBehaviour {

	/// <summary>
	/// Static access point for other code, set in Awake. It stays null until this component's Awake
	/// has run, so callers during earlier startup would get null. A later instance's Awake
	/// overwrites it.
	/// </summary>
	public static UIManager instance;

	public  Camera uiCamera;

	/// <summary>
	/// Besides being a switched screen, this panel's isTest flag is read by ShowUI_Title,
	/// ShowUI_Loading and ShowUI_Pause to decide whether logPanel is shown on those screens.
	/// </summary>
	public  UI_HotUpdate hotUpdatePanel;
	
	public  UI_Login loginPanel;
	
	public  UI_Title titlePanel;
	
	public  UI_Loading loadingPanel;
	
     /// <summary>
     /// The combat field is never deactivated by this class. HideCombatFieldPanel moves it far off
     /// screen and ShowCombatFieldPanel moves it back, so its GameObject and components stay active
     /// during other screens.
     /// </summary>
     public  UI_CombatField combatfieldPanel;
	
	public  UI_Pause pasuePanel;
	
	public  UI_Finished finishePanel;
	
	public  UI_TalentPanel talentPanel;

	public  UI_EquipUpgradePanel equipUpgradepanel;

	public  UI_AdLoading adloadingPanel;
	

	public  UI_Language languagePanel;
	
	public  UI_MultiPlay multiPlayPanel;
	
	public  UI_WheelLottery wheelLotteryPanel;
	
	public  UI_ShowBoss showBossPanel;
		
	public  UI_AdActiveObject_Confirm adConfirmPanel;
	
	public  UI_MonsterLib_Manager monsterLibPanel;
	
	public  UI_PassiveUpgradePanel passiveUpgradePanel;
	
	public  UI_RentPetManager rentPetPanel;
	
	public  UI_Donate donatePanel;
	
	public  UI_Store storePanel;
	
	public  UI_ItemCrafter_Manager itemCrafterPanel;
	
	public  UI_Tutotrials tutorialPanel;
	
	public  UI_PurchaseRecordList purchaseRecordPanel;
	
	/// <summary>
	/// Shown only from ShowUI_Title. It is absent from every switch list, so once opened it stays
	/// up until something else closes it.
	/// </summary>
	public  UI_TitleNotification titleNotificationPanel;
	
	public  UI_WishingPool wishingPoolPanel;
	
	public  UI_Difficulty difficultyPanel;
	
	
	/// <summary>
	/// Overlay panel opened by ShowUI_PromotionPack. No switch method here deactivates it.
	/// </summary>
	public  UI_PromotionPack promotionPackPanel;
	
	public  UI_PotionTable potionTablePanel;
	
	public  UI_HairSallonManager hairSaloonPanel;
	
	public  UI_AchievementManager achievementPanel;
	
	
	/// <summary>
	/// Switched like the other screens. Its content is chosen by the type argument of
	/// ShowUI_TutorialTextFrame.
	/// </summary>
	public  UI_Tutorial_TextFrame textFramePanel;
	
	/// <summary>
	/// Overlay for a single craft recipe, opened by ShowUI_ShowItemCraft_Craft on top of whatever
	/// screen is current. No switch method here closes it.
	/// </summary>
	public  UI_ItemCrafter_CraftDetail itemCraft_Craft_Panel;
	
	/// <summary>
	/// Small log entry point whose visibility the switch methods set. It is visible only on the
	/// title, loading and pause screens, and only when hotUpdatePanel.isTest is true. Every other
	/// switch hides it.
	/// </summary>
	public  GameObject logPanel;
	/// <summary>
	/// Full log viewer, opened by BTNCallback_ShowLog and closed by BTNCallback_CloseLog. The
	/// screen switches never touch it.
	/// </summary>
	public  GameObject logShowPanel;
	/// <summary>
	/// Template for one log entry. Its parent transform is used as the container both for new
	/// copies and for the total content height set at the end of BTNCallback_ShowLog.
	/// </summary>
	public GameObject logTextPrefab;
	
	/// <summary>
	/// This panel, testPlayRewardPanel and uploadSaveDataPanel are overlays. Each is activated by
	/// its own method and never appears in the switch lists.
	/// </summary>
	public  UI_PurchasePanel purchasePanel;
	
	public UI_TestPlayReward testPlayRewardPanel;
	
    public UI_UploadSaveData uploadSaveDataPanel;


	/// <summary>
	/// Runs when the component loads, before other code can use UIManager.instance. It also makes
	/// the UI object survive scene loads, so the panel references stay valid across scenes.
	/// </summary>
	void Awake(){
	
		instance=this;
		// Keeps the whole UI hierarchy, including the panels referenced above, alive when a new
		// scene loads. Without it the references would point at destroyed objects after a scene
		// change.
		DontDestroyOnLoad(gameObject);
		
	}

	/// <summary>
	/// Pool of log entry images used by GetLogText. Entries are never removed. Inactive ones count
	/// as free and are reused before any new copy of logTextPrefab is made.
	/// </summary>
	public List<Image> logTextList;

		

   /// <summary>
   /// Breaks the downloaded text into ';'-separated records, splits each record on '=', and writes
   /// every piece to the Unity console. It returns and stores nothing. For example "a=1;b=2" logs
   /// "a", "1", "b" and "2" in that order.
   /// </summary>
   public void SplitString(WWW www)
    {
        // Text with no ';' still gives a one-element array, so an empty download logs a single
        // empty string.
        string[] datas=www.text.Split(';');
        for (int i = 0; i < datas.Length; i++)
        {
            // A record without '=' comes back whole as one element, and a record with several '='
            // yields more than two pieces. All of them are logged.
            string[] datas2 = datas[i].Split('=');


            foreach(var eachstring in datas2){
                Debug.Log( eachstring);
            }
        }

    }

    /// <summary>
    /// Runs the setup of the talent and monster library panels without changing which panels are
    /// active. This lets their data be prepared before ShowUI_Talent or ShowUI_MonsterLib opens
    /// them.
    /// </summary>
    public void InitUI()
    {
        talentPanel.Init_TalentPanel();
        monsterLibPanel.Init_UIMonsterLib();
    }


    /// <summary>
    /// Opens the purchase panel over the current screen and hands it the product to buy. No other
    /// panel is hidden. The panel is activated before OnBuyItem so that method runs while its
    /// GameObject is active.
    /// </summary>
    public void PurchaseItem(StaticData_ProductItem productData)
    {
        purchasePanel.gameObject.SetActive(true);
        purchasePanel.OnBuyItem(productData);

    }



    public void ShowUI_TestPlayReward()
    {
        // Overlay; the current screen stays as it is underneath.
        testPlayRewardPanel.gameObject.SetActive(true);
        testPlayRewardPanel.ShowTestPlayReward();
    }

    // show purchase record panel
    public void ShowUI_ShowPurchseRecord()
    {
        // Activated first so ShowPurchasedRecord runs on an active object. The current screen
        // stays visible beneath it.
        purchaseRecordPanel.gameObject.SetActive(true);
        purchaseRecordPanel.ShowPurchasedRecord();
    }
    
    // show uploadSave Panel;
    public void ShowUI_ShowUploadSaveData(bool isUpload=true)
    {
        // isUpload defaults to true and is passed straight to the panel, which decides from it
        // what to show.
        uploadSaveDataPanel.gameObject.SetActive(true);
        uploadSaveDataPanel.ShowUploadSaveData(isUpload);
    }
    
    
    /// <summary>
    /// Overlay that fills the craft detail view for the given item id. The item crafter screen and
    /// any other active screen stay as they are.
    /// </summary>
    public void ShowUI_ShowItemCraft_Craft(int itemId)
    {
        itemCraft_Craft_Panel.gameObject.SetActive(true);
        itemCraft_Craft_Panel.Update_ItemCraft_CraftDetailById(itemId);
    }


    /// <summary>
    /// Hides every switched panel and moves the combat field off screen, leaving no switched screen
    /// visible. Overlay panels and logShowPanel are not in this list and keep their state.
    /// </summary>
    public void ShowUI_NULL()
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        // Moves the combat field far off screen instead of deactivating it. See
        // HideCombatFieldPanel.
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        // logPanel is already a GameObject, so the extra .gameObject just returns the same object.
        logPanel.gameObject.SetActive(false);
        
    }
    
    /// <summary>
    /// Switches to the hot update screen, the only one activated here, then passes the test-mode
    /// flag to its init. That flag is the input the panel receives at startup, and ShowUI_Title,
    /// ShowUI_Loading and ShowUI_Pause later read isTest from this same panel.
    /// </summary>
    public void ShowUI_Hotupdate(bool isStartInTestMode)
    {
        hotUpdatePanel.gameObject.SetActive(true);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        // Init runs after the switch, so the panel is active when it starts.
        hotUpdatePanel.InitUI_HotUpdate(isStartInTestMode);
    }

    /// <summary>
    /// Switches to the login screen with all other switched panels hidden, then starts the login
    /// flow on that panel.
    /// </summary>
    public void ShowUI_Login()
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(true);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        // Called after activation so StartLogin runs on an active GameObject.
        loginPanel.StartLogin();
    }

    /// <summary>
    /// Switches to the title screen, initialises it, and may open the title notification overlay.
    /// The removed-save message takes priority over the panel's own notification check.
    /// </summary>
    public void ShowUI_Title()
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(true);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        // One of three screens where the log entry point can appear. It is shown only when the hot
        // update panel ran in test mode.
        logPanel.gameObject.SetActive(hotUpdatePanel.isTest?true:false);
        // Initialised after all switching, so the notification logic below opens on top of a fully
        // set up title screen.
        titlePanel.InitTitlePanel();


        if (RuntimeDataManager.isRemoveSaveData)
        {
            titleNotificationPanel.gameObject.SetActive(true);
            // The message text comes from the language library under this key, so it follows the
            // current language setting.
            titleNotificationPanel.ShowTitleNotificationByString(StaticDataManager.languageLib.GetLanaguage("uiText_wrongSaveDataUniqueId"));
            // Clearing the flag here stops the same message on the next ShowUI_Title call.
            // Removing this line would show it every time the title opens.
            RuntimeDataManager.isRemoveSaveData = false;
        }
        else if (UI_TitleNotification.IsShowTitleNotification())
        {
            // Reached only when no removed-save message was pending. The panel decides its own
            // content in ShowTitleNotification.
            titleNotificationPanel.gameObject.SetActive(true);
            titleNotificationPanel.ShowTitleNotification();
        }
    }

    /// <summary>
    /// Switches to the loading screen, then starts its loading process through InitLoading.
    /// </summary>
    public void ShowUI_Loading()
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(true);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        // As on the title screen, logPanel is visible here only in test mode.
        logPanel.gameObject.SetActive(hotUpdatePanel.isTest?true:false);
        loadingPanel.InitLoading();
    }

    /// <summary>
    /// Switches to gameplay. It brings the combat field back on screen and hides every other
    /// switched panel. There is no separate init call; ShowCombatFieldPanel does the refresh.
    /// </summary>
    public void ShowUI_CombatField()
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        // Resets the combat field position and recalculates the daily mission indicator each time
        // gameplay is shown.
        ShowCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        // The log entry point is always hidden during combat, whatever the test-mode flag.
        logPanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Switches to the pause screen. The combat field is moved off screen while paused and is
    /// brought back only by a later ShowUI_CombatField call.
    /// </summary>
    public void ShowUI_Pause()
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        // Activated before InitUI_Pause at the end, so the panel's setup runs while it is active.
        pasuePanel.gameObject.SetActive(true);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        // Pause is the third screen where logPanel follows hotUpdatePanel.isTest.
        logPanel.gameObject.SetActive(hotUpdatePanel.isTest?true:false);
        storePanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        pasuePanel.InitUI_Pause();
    }

    /// <summary>
    /// Switches to the talent screen and refreshes it with the argument true.
    /// </summary>
    public void ShowUI_Talent()
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(true);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        // true is passed unchanged to the panel; its meaning is defined by Update_TalentPanel.
        talentPanel.Update_TalentPanel(true);
    }

    /// <summary>
    /// Switches to the equipment upgrade screen and asks the panel to open itself after activation.
    /// </summary>
    public void ShowUI_EquipUpgrade()
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(true);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        equipUpgradepanel.OpenEquipUpgradePanel();
    }

    /// <summary>
    /// Switches to the ad loading screen and passes in the object the ad relates to.
    /// </summary>
    public void ShowUI_AdLoading(ActiveObject_Base activeObj)
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(true);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        // monsterLibPanel does not appear in this method's list. Unlike the other switches, it
        // keeps whatever active state it had before this call.
        adConfirmPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        // The activeObj reference passes straight through to the panel. This method does not check
        // or store it.
        adloadingPanel.Init_ADLoading(activeObj);

    }

    /// <summary>
    /// Switches to the language selection screen. No setup method is called, so the panel shows
    /// whatever state it already has or builds in its own enable logic.
    /// </summary>
    public void ShowUI_Language()
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(true);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);

    }



    /// <summary>
    /// Switches to the multiplayer screen. Like ShowUI_Language, it only changes visibility and
    /// calls no panel method.
    /// </summary>
    public void ShowUI_MultiPlay()
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(true);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Switches to the wheel lottery screen and initialises the wheel after activation.
    /// </summary>
    public void ShowUI_WheelLottery()
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(true);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        wheelLotteryPanel.Init_WheelLottery();

    }

    /// <summary>
    /// Switches to the boss presentation screen and fills it from the given role data.
    /// </summary>
    public void ShowUI_ShowBoss(StaticData_RoleItem bossData)
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(true);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        // bossData passes through unchanged. Any null handling is up to UpdateShowBoss.
        showBossPanel.UpdateShowBoss(bossData);
    }

    /// <summary>
    /// Switches to the end-of-run screen and fills it with the win or loss result.
    /// </summary>
    public void ShowUI_Finish(bool isWin)
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(true);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        // The isWin flag is the only input the finished panel receives from here.
        finishePanel.Update_FinishedPanel(isWin);
    }

    /// <summary>
    /// Switches to the ad confirmation screen. It passes the player, price and result callback to
    /// the panel, which reports the choice through resultcb.
    /// </summary>
    public void ShowUI_ADConfirm(CombatRole_Player player , int price, System.Action<bool> resultcb)
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(true);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        // This method does not call resultcb itself. The panel owns the callback from here on.
        adConfirmPanel.Init_AdActiveObject_Confirm(player,price,resultcb);

    }

    /// <summary>
    /// Switches to the monster library screen and runs its init. This is the same init InitUI
    /// calls, so it runs again on every visit.
    /// </summary>
    public void ShowUI_MonsterLib()
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(true);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        
        monsterLibPanel.Init_UIMonsterLib();

    }

    /// <summary>
    /// Switches to the passive upgrade screen and refreshes its contents.
    /// </summary>
    public void ShowUI_PassiveUpgrade()
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(true);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        passiveUpgradePanel.Update_PassiveUpgradePanel();
    }

    /// <summary>
    /// Switches to the pet rental screen and initialises it.
    /// </summary>
    public void ShowUI_RentPet()
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(true);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        rentPetPanel.Init_UIRentPet();

    }

    /// <summary>
    /// Switches to the donation screen and passes in the NPC object that opened it.
    /// </summary>
    public void ShowUI_Donate(ActiveObject_Donate donateNPC)
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(true);
        storePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        donatePanel.Update_Donate(donateNPC);
    }

    /// <summary>
    /// Switches to the store screen and refreshes its listing after activation.
    /// </summary>
    public void ShowUI_Store()
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(true);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        storePanel.Update_Store();
    }

    /// <summary>
    /// Switches to the tutorial screen and starts the tutorial. The callback passes unchanged to
    /// the panel, which decides when to call it.
    /// </summary>
    public void ShowUI_Tutorial(System.Action cb)
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(true);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        tutorialPanel.StartTutorial(cb);
    }

    /// <summary>
    /// Switches to the item crafter screen and initialises it. The craft detail overlay
    /// (itemCraft_Craft_Panel) is not touched by this switch.
    /// </summary>
    public void ShowUI_ItemCrafter()
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(true);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        itemCrafterPanel.Init_ItemCrafter();
    }

    /// <summary>
    /// Switches to the wishing pool screen for the given NPC object, which the panel receives
    /// through Show_WishingPool.
    /// </summary>
    public void ShowUI_WishingPool(ActiveObject_Base wishpoolnpc)
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(true);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        wishingPoolPanel.Show_WishingPool(wishpoolnpc);
    }

    /// <summary>
    /// Switches to the difficulty selection screen and initialises it.
    /// </summary>
    public void ShowUI_Difficulty()
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(true);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        difficultyPanel.Init_UI_Difficulty();
    }

    /// <summary>
    /// Switches to the potion table screen and refreshes it.
    /// </summary>
    public void ShowUI_PotionTable()
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(true);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        potionTablePanel.Update_PotionTable();
    }

    /// <summary>
    /// Switches to the hair salon screen, then runs two panel calls in order: initialisation first,
    /// then the portrait refresh.
    /// </summary>
    public void ShowUI_HairSaloon()
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(true);
        achievementPanel.gameObject.SetActive(false);
        textFramePanel.gameObject.SetActive(false);
        // Init runs before Update_HairSaloon_Portrait on the next line, so the portrait refresh
        // works on a freshly initialised panel.
        hairSaloonPanel.InitUI_HairSaloon();
        hairSaloonPanel.Update_HairSaloon_Portrait();
    }

    /// <summary>
    /// Switches to the achievement screen. The boolean passes unchanged to the panel's update.
    /// </summary>
    public void ShowUI_Achievement(bool isShowAchievement)
    {
        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(true);
        textFramePanel.gameObject.SetActive(false);
        achievementPanel.UpdateUI_Achievement(isShowAchievement);
    }

    /// <summary>
    /// Switches to the tutorial text frame and picks its content by type. Types 0 to 4 map to the
    /// panel's Tutorial01, 02, 03, 04 and 06 methods.
    /// </summary>
    public void ShowUI_TutorialTextFrame(int type)
    {

        hotUpdatePanel.gameObject.SetActive(false);
        loginPanel.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        loadingPanel.gameObject.SetActive(false);
        HideCombatFieldPanel();
        pasuePanel.gameObject.SetActive(false);
        finishePanel.gameObject.SetActive(false);
        talentPanel.gameObject.SetActive(false);
        equipUpgradepanel.gameObject.SetActive(false);
        adloadingPanel.gameObject.SetActive(false);
        languagePanel.gameObject.SetActive(false);
        multiPlayPanel.gameObject.SetActive(false);
        wheelLotteryPanel.gameObject.SetActive(false);
        showBossPanel.gameObject.SetActive(false);
        adConfirmPanel.gameObject.SetActive(false);
        monsterLibPanel.gameObject.SetActive(false);
        passiveUpgradePanel.gameObject.SetActive(false);
        rentPetPanel.gameObject.SetActive(false);
        donatePanel.gameObject.SetActive(false);
        storePanel.gameObject.SetActive(false);
        logPanel.gameObject.SetActive(false);
        tutorialPanel.gameObject.SetActive(false);
        itemCrafterPanel.gameObject.SetActive(false);
        wishingPoolPanel.gameObject.SetActive(false);
        difficultyPanel.gameObject.SetActive(false);
        potionTablePanel.gameObject.SetActive(false);
        hairSaloonPanel.gameObject.SetActive(false);
        achievementPanel.gameObject.SetActive(false);
        // The frame is activated before the type check, so a type outside 0 to 4 still shows the
        // frame but calls no update, leaving its previous content.
        textFramePanel.gameObject.SetActive(true);
        // The checks run in order and stop at the first match; each value selects exactly one
        // update method.
        if(type ==0)
        {
            textFramePanel.UpdateUI_TextFrame_Tutorial01();
        }
        else if (type == 1)
        {
            textFramePanel.UpdateUI_TextFrame_Tutorial02();
        }
        else if (type == 2)
        {
            textFramePanel.UpdateUI_TextFrame_Tutorial03();
        }
        else if (type == 3)
        {
            textFramePanel.UpdateUI_TextFrame_Tutorial04();
        }
        else if (type == 4)
        {
            // Type 4 calls the Tutorial06 method, not a Tutorial05 one. Adding a new type means
            // adding a branch here.
            textFramePanel.UpdateUI_TextFrame_Tutorial06();
        }
    }
    
    /// <summary>
    /// Opens the promotion pack overlay without changing the current screen. showIdx defaults to -1
    /// and passes unchanged to UI_ShowPromotionPack, which interprets it.
    /// </summary>
    public void ShowUI_PromotionPack(int showIdx = -1)
    {
        promotionPackPanel.gameObject.SetActive(true);
        promotionPackPanel.UI_ShowPromotionPack(showIdx);
    }


    /// <summary>
    /// Closes only the log viewer. The logPanel entry point and the current screen are left as they
    /// are.
    /// </summary>
    public void BTNCallback_CloseLog()
    {
        logShowPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the log viewer from scratch. It frees every pooled entry, then lays out errors,
    /// warnings and plain logs from LogCather in that order, stacked top to bottom. Each entry's
    /// height comes from its stack trace line count, and the container is finally sized to the
    /// total so all entries fit.
    /// </summary>
    public void BTNCallback_ShowLog()
    {
        logShowPanel.gameObject.SetActive(true);
        // Deactivating every pooled entry marks them all free for GetLogText. Entries left over
        // from a longer earlier list stay hidden if this list is shorter.
        for (int i = 0; i < logTextList.Count; i++)
        {
            logTextList[i].gameObject.SetActive(false);
        }
        // Running vertical offset in container units. Each entry is placed at -currentY, and
        // currentY ends as the total content height.
        float currentY = 0;
        // Error entries come first, so they sit at the top of the viewer.
        for (int i = 0; i < LogCather.instance.errorOutput.Count; i++)
        {
            Image logTextImage = GetLogText();
            // Errors get one fixed tint and warnings another. Plain log entries below are given no
            // color here.
            logTextImage.color = new Color(1, 0.5921569f, 0.5921569f,1);
            // Entry text is the message, its repeat count in brackets, a blank line, then the
            // stack trace. A message seen 3 times shows as "message[3]" followed by the stack.
            logTextImage.GetComponentInChildren<Text>().text = LogCather.instance.errorOutput[i].log + "[" + LogCather.instance.errorOutput[i].count + "]" +"\n\n" +LogCather.instance.errorOutput[i].stack;
            // The line count of the stack trace drives the entry height. An empty stack still
            // gives one element, so the smallest entry is 1*20+40 = 60 high.
            string[] stackSplit = LogCather.instance.errorOutput[i].stack.Split('\n');
            logTextImage.rectTransform.sizeDelta = new Vector2(1700, 1000);
            // Height is 20 per stack line plus 40, at a fixed width of 1700. A 5-line stack gives
            // 5*20+40 = 140.
            logTextImage.rectTransform.sizeDelta = new Vector2(1700, stackSplit.Length * 20 +40);
            // Negative Y stacks entries downward from the container's top anchor in the order they
            // are added.
            logTextImage.rectTransform.anchoredPosition = new Vector2(0, -currentY);
            // Advances by the entry height plus a 10-unit gap. For the 5-line stack above,
            // currentY grows by 150, so the next entry starts 150 lower.
            currentY += stackSplit.Length * 20 + 40+10;
        }
        // Warnings follow all the errors, using the same height and spacing rules.
        for (int i = 0; i < LogCather.instance.warningOutput.Count; i++)
        {
            Image logTextImage = GetLogText();
            logTextImage.color = new Color(1, 0.972549f, 0.5803922f,1);
            logTextImage.GetComponentInChildren<Text>().text = LogCather.instance.warningOutput[i].log + "[" + LogCather.instance.warningOutput[i].count + "]" +"\n\n" +LogCather.instance.warningOutput[i].stack;
            string[] stackSplit = LogCather.instance.warningOutput[i].stack.Split('\n');
            logTextImage.rectTransform.sizeDelta = new Vector2(1700, 1000);
            logTextImage.rectTransform.sizeDelta = new Vector2(1700, stackSplit.Length * 20 + 40);
            logTextImage.rectTransform.anchoredPosition = new Vector2(0, -currentY);
            currentY += stackSplit.Length * 20 + 40+10;
        }
        // Plain logs come last and use the same text format and layout. No tint is set in this
        // loop.
        for (int i = 0; i < LogCather.instance.logOutput.Count; i++)
        {
            Image logTextImage = GetLogText();
            logTextImage.GetComponentInChildren<Text>().text = LogCather.instance.logOutput[i].log + "[" + LogCather.instance.logOutput[i].count + "]" +"\n\n" +LogCather.instance.logOutput[i].stack;
            string[] stackSplit = LogCather.instance.logOutput[i].stack.Split('\n');
            logTextImage.rectTransform.sizeDelta = new Vector2(1700, 1000);
            logTextImage.rectTransform.sizeDelta = new Vector2(1700, stackSplit.Length * 20 + 40);
            logTextImage.rectTransform.anchoredPosition = new Vector2(0, -currentY);
            currentY += stackSplit.Length * 20 + 40+10;
            
        }
        // Sizes the shared container to the summed height so a scroll view over it covers every
        // entry. With no entries currentY stays 0 and the container collapses to zero height.
        logTextPrefab.transform.parent.GetComponent<RectTransform>().sizeDelta=new Vector2(1700,currentY);

    }

    /// <summary>
    /// Returns a log entry image from the pool, reusing the first inactive one or creating a new
    /// copy of logTextPrefab. Callers then set its text, size and position. Reused entries are
    /// activated here, which marks them as taken until BTNCallback_ShowLog frees them.
    /// </summary>
    public Image GetLogText()
    {
        // Scans in list order, so the earliest free entry is handed out first and pooled entries
        // fill the viewer in a stable order.
        for (int i = 0; i < logTextList.Count; i++)
        {
            if (!logTextList[i].gameObject.activeSelf)
            {
                logTextList[i].gameObject.SetActive(true);
                return logTextList[i];
            }
        }
        // Reached only when every pooled entry is active. The new copy is not explicitly
        // activated, so it starts active only if the prefab itself is.
        GameObject newText = Instantiate(logTextPrefab);
        newText.transform.SetParent(logTextPrefab.transform.parent);
        // Reparenting with the default setting keeps the world transform, which can change local
        // scale under a scaled canvas. Resetting to one keeps copies the same size as the
        // template.
        newText.transform.localScale = Vector3.one;
        // GetComponentInChildren also checks the root object, so this finds the prefab's own Image
        // if it has one, otherwise the first one below it. That Image is what goes into the pool.
        Image newTextImage = newText.GetComponentInChildren<Image>();
        logTextList.Add(newTextImage);
        return newTextImage;

        
    }


    /// <summary>
    /// Moves the combat field 10000 units away on both axes so it is out of view while its
    /// GameObject stays active. Every switch method except ShowUI_CombatField calls this.
    /// </summary>
    private void HideCombatFieldPanel()
    {
        // Only the position changes. ShowCombatFieldPanel undoes this by setting the position back
        // to zero.
        combatfieldPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(10000, 10000);

    }

    /// <summary>
    /// Brings the combat field back to the origin and recomputes the daily mission indicators. The
    /// mission object appears if any mission slot is filled, and the finish icon turns red for a
    /// finished mission or yellow when a new set appears to be due.
    /// </summary>
    private void ShowCombatFieldPanel()
    {
        // Restores the position that HideCombatFieldPanel moved away. The anchored origin is
        // assumed to be the panel's normal place.
        combatfieldPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        // Both indicators start hidden, so any state left from a previous show is cleared before
        // the loop decides what to turn on.
        combatfieldPanel.missionGO.gameObject.SetActive(false);
        combatfieldPanel.missionFinishIcon.gameObject.SetActive(false);
        // Despite its name, this becomes true as soon as any one slot is null, not only when all
        // of them are. With no slots at all it stays false.
        bool isAllEmpty = false;
        // Walks every daily mission slot. Filled and empty slots each affect the indicators
        // differently.
        for (int i = 0; i < RuntimeDataManager.dailyMissionData.dailyMissionList.Length; i++)
        {

            // A single filled slot is enough to show the mission object.
            if (RuntimeDataManager.dailyMissionData.dailyMissionList[i]!=null)
            {

                combatfieldPanel.missionGO.gameObject.SetActive(true);
                // Each finished mission sets the icon to red and writes a console line. With two
                // finished missions the icon is set red twice and "IsFinished" is logged twice.
                if (RuntimeDataManager.dailyMissionData.dailyMissionList[i].isFinished)
                {
                    Debug.Log("IsFinished");
                    combatfieldPanel.missionFinishIcon.gameObject.SetActive(true);
                    combatfieldPanel.missionFinishIcon.GetComponent<Image>().color = Color.red;
                }
            }
            else
            {
                // Records that at least one slot is empty, for the refresh check below.
                isAllEmpty = true;
            }
        }
        // The time-based check is skipped while TimeManager reports a disconnect, so only the red
        // finished state can show then.
        if (!TimeManager.isDisconnet)
        {
            // Time remaining until the daily mission refresh. Zero or less is treated as due.
            double leftTime = TimeManager.GetDailyMissionTimeDif();
            // Both conditions must hold. For slots [finished, null] and leftTime 0, the loop sets
            // the icon red, then this branch turns it yellow. With every slot filled, a due time
            // alone changes nothing.
            if (leftTime <= 0 && isAllEmpty)
            {
                combatfieldPanel.missionFinishIcon.gameObject.SetActive(true);
                // Runs after the loop, so yellow replaces any red set there.
                combatfieldPanel.missionFinishIcon.GetComponent<Image>().color = Color.yellow;
            }
        }
        
        
        
    }
}
