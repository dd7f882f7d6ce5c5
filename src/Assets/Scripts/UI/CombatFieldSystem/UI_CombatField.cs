/*
 * Runs the combat HUD: floating texts for damage, heal, element, gold, soul, resist and loot;
 * player and boss info widgets; HP bars that follow roles; unlock notices; and the finish and
 * pause actions. Each floating text kind has its own list that works as a pool. Its Get method
 * reuses the first inactive entry or instantiates a new one under dmgTxtRoot, and recycling only
 * deactivates the entry. UI_DamageTxt hands itself back through OnRecycleDamageTxt. Spawn methods
 * turn a world position into a 1920x1080 anchored position before placing a text. Awake fills each
 * pool with ten entries, Update refreshes player widgets and moves HP bars every frame, and
 * ResetUI removes boss and player widgets when a level restarts.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_CombatField : MonoBehaviour
{
    #region Attributes
    /// <summary>
    /// Its item slots are refreshed in ResetUI, and it is hidden when the failure or victory screen
    /// opens.
    /// </summary>
    public UI_Controller_Input inputPanel;

    /// <summary>
    /// There is one prefab per floating text kind, and the matching Get method clones it only when
    /// that kind's pool has no inactive entry.
    /// </summary>
    public UI_DamageTxt dmgTxtPrefab;
    public UI_DamageTxt critdmgTxtPrefab;
    public UI_DamageTxt healTxtPrefab;
    public UI_DamageTxt firedmgTxtPrefab;
    public UI_DamageTxt poisondmgTxtPrefab;
    public UI_DamageTxt icedmgTxtPrefab;
    public UI_DamageTxt goldTxtPrefab;
    public UI_DamageTxt soulTxtPrefab;
    public UI_DamageTxt resistTxtPrefab;
    public UI_LootTxt lootTxtPrefab;
    /// <summary>
    /// Resource path given to the shared ObjectPool in SpawnResouceGatherAtPos; these objects are
    /// not kept in any list here.
    /// </summary>
    public string resourceGatherPrefabPath;

    /// <summary>
    /// Parent of every pooled floating text, including loot texts.
    /// </summary>
    public Transform dmgTxtRoot;

    public UI_PlayerInfo playerInfoPrefab;
    public UI_BossInfo bossInfoPrefab;
    public UI_UnlockEquipment unlockEquipmentPanel;
    public UI_PlayerDetailInfoPanel playerDetailPanel;
    public UI_Conversation_BubbleManager bubbleConversationManager;
    public UI_FloatingHPBar floatingHPPrefab;
    public Transform floatingHPRoot;

    public Transform localHintRoot;

    /// <summary>
    /// Player widgets in the order they were added; AddPlayerInfo uses this count to place each new
    /// widget 450 units to the right of the previous one.
    /// </summary>
    public List<UI_PlayerInfo> playerInfoList = new List<UI_PlayerInfo>();

    public GameObject bloodFrameGO;
    public GameObject blackFrameGO;

    /// <summary>
    /// Boss widgets; an inactive one is reused by SubmitBossInfo before a new one is made.
    /// </summary>
    private List<UI_BossInfo> bossInfoList = new List<UI_BossInfo>();
    /// <summary>
    /// Per-kind pools; an entry counts as free when its GameObject is inactive in the hierarchy,
    /// and the lists only grow.
    /// </summary>
    private List<UI_DamageTxt> dmgTxtList = new List<UI_DamageTxt>();
    private List<UI_DamageTxt> critdmgTxtList = new List<UI_DamageTxt>();
    private List<UI_DamageTxt> healTxtList = new List<UI_DamageTxt>();
    private List<UI_DamageTxt> fireTxtList = new List<UI_DamageTxt>();
    private List<UI_DamageTxt> poisonTxtList = new List<UI_DamageTxt>();
    private List<UI_DamageTxt> iceTxtList = new List<UI_DamageTxt>();
    private List<UI_DamageTxt> goldTxtList = new List<UI_DamageTxt>();
    private List<UI_DamageTxt> soulTxtList = new List<UI_DamageTxt>();
    private List<UI_DamageTxt> resistTxtList = new List<UI_DamageTxt>();
    private List<UI_LootTxt> lootTxtList = new List<UI_LootTxt>();

    /// <summary>
    /// At most one bar per role; Update repositions each bar and drops null or ownerless entries.
    /// </summary>
    public List<UI_FloatingHPBar> floatingHPList = new List<UI_FloatingHPBar>();
    private List<UI_LocalHintItem> localHintList = new List<UI_LocalHintItem>();
    #endregion

    #region UnityFunc
    private void Awake()
    {
        #region 飘字对象池加载
        // Ten Get calls per kind in one pass create ten instances each, provided a fresh instance
        // comes out active and so is not handed out again; the second loop reads indices 0 to 9 of
        // every list and depends on that count.
        for (int i = 0; i < 10; i++ )
        {
            GetHealDamageGO();
            GetDamageGO();
            GetCritDamageGO();
            GetFireDamageGO();
            GetIceDamageGO();
            GetPoisonDamageGO();
            GetGoldTxtGO();
            GetSoulTxtGO();
            GetResistTxtGO();
            GetLootTxtGO();
        }
        // Deactivates every warmed entry so that all ten begin free in their pools.
        for (int i = 0; i < 10; i++ )
        {
            OnRecycleDamageTxt(healTxtList[i]);
            OnRecycleDamageTxt(dmgTxtList[i]);
            OnRecycleDamageTxt(critdmgTxtList[i]);
            OnRecycleDamageTxt(fireTxtList[i]);
            OnRecycleDamageTxt(iceTxtList[i]);
            OnRecycleDamageTxt(poisonTxtList[i]);
            OnRecycleDamageTxt(goldTxtList[i]);
            OnRecycleDamageTxt(soulTxtList[i]);
            OnRecycleDamageTxt(resistTxtList[i]);
            OnRecycleLootTxt(lootTxtList[i]);
        }
        #endregion
    }

    void Start()
    {
        // The detail panel starts hidden and centred on its anchor.
        playerDetailPanel.gameObject.SetActive(false);
        playerDetailPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    public void InitUI()
    {

    }

    /// <summary>
    /// 重置战斗UI数据，用于关卡重开
    /// </summary>
    public void ResetUI()
    {
        // The same new list is passed by ref to both calls, so whatever the first call leaves in
        // it is what the second receives.
        List<int> outList = new List<int>();
        inputPanel.UpdateUseItem01(ref outList, 4);
        inputPanel.UpdateUseItem02(ref outList, 4);

        // Boss widgets are disposed and destroyed rather than hidden, so SubmitBossInfo builds
        // fresh ones afterwards; the list is cleared only after the loop so indices stay valid
        // while iterating.
        for (int i = 0; i < bossInfoList.Count; i++)
        {
            bossInfoList[i].Dispose();
            GameObject.Destroy(bossInfoList[i].gameObject);
        }
        bossInfoList.Clear();
        // mainPlayer can be null when no player has spawned yet, so the cleanup is guarded.
        if (CombatFieldInfo.instance.mainPlayer != null)
            CombatFieldInfo.instance.mainPlayer.CleanHPBottleEvent();
        // After this clear, the next AddPlayerInfo places its widget at x 0 again.
        for (int i = 0; i < playerInfoList.Count; i++)
        {
            playerInfoList[i].Dispose();
            GameObject.Destroy(playerInfoList[i].gameObject);
        }
        playerInfoList.Clear();

        bloodFrameGO.gameObject.SetActive(false);
    }

    void Update()
    {
        // Player widgets refresh before the CombatFieldInfo check, so they update even when no
        // combat field instance exists.
        for (int i = 0; i < playerInfoList.Count; i++)
        {
            playerInfoList[i].UpdatePlayerInfo();
        }

        if (CombatFieldInfo.instance == null)
            return;

        // 更新浮动血条位置
        for (int i = floatingHPList.Count - 1; i >= 0; i--)
        {
            // The loop runs backwards so that RemoveAt and RemoveFloatingHPBar can shrink the list
            // without skipping an entry; Unity's null check is also true for a destroyed bar.
            if (floatingHPList[i] == null)
            {
                floatingHPList.RemoveAt(i);
            }
            else
            {
                // A bar whose role is gone is disposed and destroyed, and continue skips
                // positioning it.
                if (floatingHPList[i].ownerRole == null)
                {
                    RemoveFloatingHPBar(floatingHPList[i]);
                    continue;
                }

                // The role's top point goes through the combat camera, not Camera.main, and the
                // result is moved so the screen centre becomes the origin; on a 1280x720 screen a
                // point at (640, 360) becomes (0, 0).
                Vector3 pos = CameraManager.instance.combatCamera.WorldToScreenPoint(floatingHPList[i].ownerRole.modelManager.topPoint.position);
                pos.x -= Screen.width / 2f;
                pos.y -= Screen.height / 2f;
                Vector2 outPos = UIUtils.DeviceScreenPosToScreenPos(new Vector2(pos.x, pos.y));
                floatingHPList[i].GetComponent<RectTransform>().anchoredPosition = outPos;
            }
        }
    }
    #endregion
    public void SpawnDamageTxtAtPos(string str, bool isCrit, DMGResult.ENUM_DMG_Type dmgType, Vector3 pos)
    {
        int animIdx = 0;
        // Unity's integer Random.Range excludes its maximum, so other damage types pop left (1) or
        // right (2) at random, while E_None and E_Heal use the normal pop (0).
        if (dmgType != DMGResult.ENUM_DMG_Type.E_None && dmgType != DMGResult.ENUM_DMG_Type.E_Heal)
            animIdx = Random.Range(1, 3);
        SpawnTxtAtPos(str, dmgType, isCrit, pos, animIdx);
    }

    /// <summary>
    /// Gold and soul texts always use animation 0 and take their screen position from Camera.main.
    /// </summary>
    public void SpawnGoldTxtAtPos(string str, Vector3 pos)
    {
        UI_DamageTxt txt = GetGoldTxtGO();
        // The z of the screen point is dropped when it is passed as a Vector2, so pos ends up with
        // z equal to 0.
        var pos2 = Camera.main.WorldToScreenPoint(pos);
        pos = InputPosToScreenPos(pos2);
        txt.GetComponent<RectTransform>().anchoredPosition = pos;
        txt.Update_DamageTxt(str, 0);
    }

    public void SpawnSoulTxtAtPos(string str, Vector3 pos)
    {
        UI_DamageTxt txt = GetSoulTxtGO();
        var pos2 = Camera.main.WorldToScreenPoint(pos);
        pos = InputPosToScreenPos(pos2);
        txt.GetComponent<RectTransform>().anchoredPosition = pos;
        txt.Update_DamageTxt(str, 0);
    }

    /// <summary>
    /// The text is a localized string, and it always plays the left element pop (1).
    /// </summary>
    public void SpawnResistTxtAtPos(Vector3 pos)
    {
        UI_DamageTxt txt = GetResistTxtGO();
        var pos2 = Camera.main.WorldToScreenPoint(pos);
        pos = InputPosToScreenPos(pos2);
        txt.GetComponent<RectTransform>().anchoredPosition = pos;
        txt.Update_DamageTxt(StaticDataManager.languageLib.GetLanaguage("uiText_Resist"), 1);
    }

    public void SpawnLootTxtAtPos(StaticData_LootItem lootData, Vector3 pos)
    {
        UI_LootTxt txt = GetLootTxtGO();
        var pos2 = Camera.main.WorldToScreenPoint(pos);
        pos = InputPosToScreenPos(pos2);
        txt.GetComponent<RectTransform>().anchoredPosition = pos;
        txt.UpdateLootData(lootData);
    }

    /// <summary>
    /// Does nothing while this panel is inactive in the hierarchy.
    /// </summary>
    public void SpawnResouceGatherAtPos(StaticData_LootItem lootData, Vector3 pos, CombatRole role)
    {
        if (!gameObject.activeInHierarchy)
            return;

        var pos2 = Camera.main.WorldToScreenPoint(pos);
        pos = InputPosToScreenPos(pos2);

        // The object comes from the shared ObjectPool by path and is reparented under this panel,
        // not under dmgTxtRoot.
        Transform tf = ObjectPool.instance.GetObjectByResPath(resourceGatherPrefabPath, false);
        UI_ResourceGather txt = tf.GetComponent<UI_ResourceGather>();
        txt.transform.SetParent(transform);
        txt.GetComponent<RectTransform>().anchoredPosition = pos;
        // Scale is reset because SetParent keeps world scale by default.
        txt.transform.localScale = Vector3.one;
        txt.Update_ResourceGather(lootData, role);
    }

    void SpawnTxtAtPos(string str, DMGResult.ENUM_DMG_Type dmgType, bool isCrit, Vector3 pos, int animIdx)
    {
        UI_DamageTxt txt = null;
        // Only the default branch reads isCrit, so E_Fire with isCrit true still uses the fire
        // pool; E_Melee, E_None and any type not listed fall through to the crit or normal pool.
        switch (dmgType)
        {
            case DMGResult.ENUM_DMG_Type.E_Fire:
                txt = GetFireDamageGO();
                break;
            case DMGResult.ENUM_DMG_Type.E_Heal:
                txt = GetHealDamageGO();
                break;
            case DMGResult.ENUM_DMG_Type.E_Poison:
                txt = GetPoisonDamageGO();
                break;
            case DMGResult.ENUM_DMG_Type.E_Ice:
                txt = GetIceDamageGO();
                break;
            case DMGResult.ENUM_DMG_Type.E_Melee:
            default:
                txt = isCrit ? GetCritDamageGO() : GetDamageGO();
                break;
        }
        var pos2 = Camera.main.WorldToScreenPoint(pos);
        pos = InputPosToScreenPos(pos2);
        txt.GetComponent<RectTransform>().anchoredPosition = pos;
        txt.Update_DamageTxt(str, animIdx);
    }

    #region 对象池
    /// <summary>
    /// Recycling only deactivates the entry, which is exactly the test the Get methods use to find
    /// a free one.
    /// </summary>
    public void OnRecycleDamageTxt(UI_DamageTxt dmgTxt)
    {
        dmgTxt.gameObject.SetActive(false);
    }

    public void OnRecycleLootTxt(UI_LootTxt lootTxt)
    {
        lootTxt.gameObject.SetActive(false);
    }
    #endregion

    #region PlayerInfo
    /// <summary>
    /// Each call instantiates a new widget under the child named playerGroupRoot and appends it; x
    /// is (count - 1) * 450, so the first three players sit at 0, 450 and 900.
    /// </summary>
    public void AddPlayerInfo(CombatRole_Player player)
    {
        UI_PlayerInfo info = null;
        if (info == null)
        {
            info = GameObject.Instantiate<UI_PlayerInfo>(playerInfoPrefab);
            info.transform.SetParent(transform.FindChild("playerGroupRoot"));
            info.transform.localScale = Vector3.one;
            playerInfoList.Add(info);
        }
        info.gameObject.SetActive(true);
        info.GetComponent<RectTransform>().anchoredPosition = new Vector2((playerInfoList.Count - 1) * 450, 0);
        info.InitPlayerInfo(player);
    }

    /// <summary>
    /// Only the first widget whose ownerPlayer matches gets the hint; if none match, nothing is
    /// shown.
    /// </summary>
    public void ShowLootHint(CombatRole role, StaticData_LootItem lootData)
    {
        for (int i = 0; i < playerInfoList.Count; i++ )
        {
            if (playerInfoList[i].ownerPlayer == role)
            {
                playerInfoList[i].AddLootHint(lootData);
                break;
            }
        }
    }
    #endregion

    #region BossInfo
    /// <summary>
    /// With no break in the loop, the last inactive widget is taken; for widgets [active, inactive,
    /// inactive], index 2 is reused. SetAsLastSibling moves it to the end of bossGroupRoot's
    /// children.
    /// </summary>
    public void SubmitBossInfo(CombatRole role)
    {
        UI_BossInfo info = null;
        for (int i = 0; i < bossInfoList.Count; i++)
        {
            if (!bossInfoList[i].gameObject.activeSelf)
            {
                info = bossInfoList[i];
            }
        }
        if (info == null)
        {
            info = GameObject.Instantiate<UI_BossInfo>(bossInfoPrefab);
            info.transform.SetParent(transform.FindChild("bossGroupRoot"));
            info.transform.localScale = Vector3.one;
            bossInfoList.Add(info);
        }
        info.gameObject.SetActive(true);
        info.transform.SetAsLastSibling();
        info.InitBossInfo(role);
    }
    #endregion

    #region 解锁装备文本
    /// <summary>
    /// Skipped while this panel is inactive in the hierarchy; equipment and passive unlocks share
    /// one panel.
    /// </summary>
    public void ShowUnlockEquipment(StaticData_EquipItem equipData)
    {
        if (!gameObject.activeInHierarchy)
            return;
        unlockEquipmentPanel.gameObject.SetActive(true);
        unlockEquipmentPanel.ShowUnlockEquipment(equipData);
    }

    public void ShowUnlockPassive(StaticData_RolePassiveItem passiveData)
    {
        if (!gameObject.activeInHierarchy)
            return;
        unlockEquipmentPanel.gameObject.SetActive(true);
        unlockEquipmentPanel.ShowUnlockPassive(passiveData);
    }
    #endregion

    #region 失败界面
    /// <summary>
    /// 战斗失败
    /// </summary>
    public void ShowFailedPanel()
    {
        // Input is hidden before the finish screen opens, and the failure is then reported through
        // TalkingDataUtils with the theme at the current scene prefix index and the level name.
        inputPanel.gameObject.SetActive(false);
        UIManager.instance.ShowUI_Finish(false);

        TalkingDataUtils.SendData_CombatFailed(RuntimeDataManager.combatFieldData.themeList[RuntimeDataManager.combatFieldData.curScenePrefixIdx].ToString(), GameStarter.levelName);
    }

    /// <summary>
    /// 战斗完成
    /// </summary>
    public void ShowVictoryPanel()
    {
        // Unlike the failure path, victory sends no analytics call.
        inputPanel.gameObject.SetActive(false);
        UIManager.instance.ShowUI_Finish(true);
    }
    #endregion

    #region 飘字对象池
    /// <summary>
    /// Linear scan for the first inactive entry, which is activated before it is returned so the
    /// next call cannot hand it out again. Otherwise a new instance is made under dmgTxtRoot with
    /// local z set to 0 and scale reset after reparenting. The other Get methods follow the same
    /// scheme with their own pool and prefab.
    /// </summary>
    private UI_DamageTxt GetDamageGO()
    {
        for (int i = 0; i < dmgTxtList.Count; i++)
        {
            if (!dmgTxtList[i].gameObject.activeInHierarchy)
            {
                dmgTxtList[i].gameObject.SetActive(true);
                return dmgTxtList[i];
            }
        }

        UI_DamageTxt dmgTxt = GameObject.Instantiate<UI_DamageTxt>(dmgTxtPrefab);
        dmgTxt.transform.SetParent(dmgTxtRoot);
        dmgTxt.transform.localPosition = new Vector3(dmgTxt.transform.localPosition.x, dmgTxt.transform.localPosition.y, 0);
        dmgTxt.transform.localScale = Vector3.one;
        dmgTxtList.Add(dmgTxt);
        return dmgTxt;
    }

    private UI_DamageTxt GetCritDamageGO()
    {
        for (int i = 0; i < critdmgTxtList.Count; i++)
        {
            if (!critdmgTxtList[i].gameObject.activeInHierarchy)
            {
                critdmgTxtList[i].gameObject.SetActive(true);
                return critdmgTxtList[i];
            }
        }

        UI_DamageTxt dmgTxt = GameObject.Instantiate<UI_DamageTxt>(critdmgTxtPrefab);
        dmgTxt.transform.SetParent(dmgTxtRoot);
        dmgTxt.transform.localPosition = new Vector3(dmgTxt.transform.localPosition.x, dmgTxt.transform.localPosition.y, 0);
        dmgTxt.transform.localScale = Vector3.one;
        critdmgTxtList.Add(dmgTxt);
        return dmgTxt;
    }

    private UI_DamageTxt GetHealDamageGO()
    {
        for (int i = 0; i < healTxtList.Count; i++)
        {
            if (!healTxtList[i].gameObject.activeInHierarchy)
            {
                healTxtList[i].gameObject.SetActive(true);
                return healTxtList[i];
            }
        }

        UI_DamageTxt dmgTxt = GameObject.Instantiate<UI_DamageTxt>(healTxtPrefab);
        dmgTxt.transform.SetParent(dmgTxtRoot);
        dmgTxt.transform.localPosition = new Vector3(dmgTxt.transform.localPosition.x, dmgTxt.transform.localPosition.y, 0);
        dmgTxt.transform.localScale = Vector3.one;
        healTxtList.Add(dmgTxt);
        return dmgTxt;
    }

    private UI_DamageTxt GetFireDamageGO()
    {
        for (int i = 0; i < fireTxtList.Count; i++)
        {
            if (!fireTxtList[i].gameObject.activeInHierarchy)
            {
                fireTxtList[i].gameObject.SetActive(true);
                return fireTxtList[i];
            }
        }

        UI_DamageTxt dmgTxt = GameObject.Instantiate<UI_DamageTxt>(firedmgTxtPrefab);
        dmgTxt.transform.SetParent(dmgTxtRoot);
        dmgTxt.transform.localPosition = new Vector3(dmgTxt.transform.localPosition.x, dmgTxt.transform.localPosition.y, 0);
        dmgTxt.transform.localScale = Vector3.one;
        fireTxtList.Add(dmgTxt);
        return dmgTxt;
    }

    private UI_DamageTxt GetPoisonDamageGO()
    {
        for (int i = 0; i < poisonTxtList.Count; i++)
        {
            if (!poisonTxtList[i].gameObject.activeInHierarchy)
            {
                poisonTxtList[i].gameObject.SetActive(true);
                return poisonTxtList[i];
            }
        }

        UI_DamageTxt dmgTxt = GameObject.Instantiate<UI_DamageTxt>(poisondmgTxtPrefab);
        dmgTxt.transform.SetParent(dmgTxtRoot);
        dmgTxt.transform.localPosition = new Vector3(dmgTxt.transform.localPosition.x, dmgTxt.transform.localPosition.y, 0);
        dmgTxt.transform.localScale = Vector3.one;
        poisonTxtList.Add(dmgTxt);
        return dmgTxt;
    }

    private UI_DamageTxt GetIceDamageGO()
    {
        for (int i = 0; i < iceTxtList.Count; i++)
        {
            if (!iceTxtList[i].gameObject.activeInHierarchy)
            {
                iceTxtList[i].gameObject.SetActive(true);
                return iceTxtList[i];
            }
        }

        UI_DamageTxt dmgTxt = GameObject.Instantiate<UI_DamageTxt>(icedmgTxtPrefab);
        dmgTxt.transform.SetParent(dmgTxtRoot);
        dmgTxt.transform.localPosition = new Vector3(dmgTxt.transform.localPosition.x, dmgTxt.transform.localPosition.y, 0);;
        dmgTxt.transform.localScale = Vector3.one;
        iceTxtList.Add(dmgTxt);
        return dmgTxt;
    }

    private UI_DamageTxt GetGoldTxtGO()
    {
        for (int i = 0; i < goldTxtList.Count; i++)
        {
            if (!goldTxtList[i].gameObject.activeInHierarchy)
            {
                goldTxtList[i].gameObject.SetActive(true);
                return goldTxtList[i];
            }
        }

        UI_DamageTxt goldTxt = GameObject.Instantiate<UI_DamageTxt>(goldTxtPrefab);
        goldTxt.transform.SetParent(dmgTxtRoot);
        goldTxt.transform.localPosition = new Vector3(goldTxt.transform.localPosition.x, goldTxt.transform.localPosition.y, 0);;
        goldTxt.transform.localScale = Vector3.one;
        goldTxtList.Add(goldTxt);
        return goldTxt;
    }
    private UI_DamageTxt GetSoulTxtGO()
    {
        for (int i = 0; i < soulTxtList.Count; i++)
        {
            if (!soulTxtList[i].gameObject.activeInHierarchy)
            {
                soulTxtList[i].gameObject.SetActive(true);
                return soulTxtList[i];
            }
        }

        UI_DamageTxt soulTxt = GameObject.Instantiate<UI_DamageTxt>(soulTxtPrefab);
        soulTxt.transform.SetParent(dmgTxtRoot);
        soulTxt.transform.localPosition = new Vector3(soulTxt.transform.localPosition.x, soulTxt.transform.localPosition.y, 0);
        soulTxt.transform.localScale = Vector3.one;
        soulTxtList.Add(soulTxt);
        return soulTxt;
    }
    private UI_DamageTxt GetResistTxtGO()
    {
        for (int i = 0; i < resistTxtList.Count; i++)
        {
            if (!resistTxtList[i].gameObject.activeInHierarchy)
            {
                resistTxtList[i].gameObject.SetActive(true);
                return resistTxtList[i];
            }
        }

        UI_DamageTxt resistTxt = GameObject.Instantiate<UI_DamageTxt>(resistTxtPrefab);
        resistTxt.transform.SetParent(dmgTxtRoot);
        resistTxt.transform.localPosition = new Vector3(resistTxt.transform.localPosition.x, resistTxt.transform.localPosition.y, 0);
        resistTxt.transform.localScale = Vector3.one;
        resistTxtList.Add(resistTxt);
        return resistTxt;
    }
    private UI_LootTxt GetLootTxtGO()
    {
        for (int i = 0; i < lootTxtList.Count; i++)
        {
            if (!lootTxtList[i].gameObject.activeInHierarchy)
            {
                lootTxtList[i].gameObject.SetActive(true);
                return lootTxtList[i];
            }
        }

        UI_LootTxt lootTxt = GameObject.Instantiate<UI_LootTxt>(lootTxtPrefab);
        lootTxt.transform.SetParent(dmgTxtRoot);
        lootTxt.transform.localPosition = new Vector3(lootTxt.transform.localPosition.x, lootTxt.transform.localPosition.y, 0);
        lootTxt.transform.localScale = Vector3.one;
        lootTxtList.Add(lootTxt);
        return lootTxt;
    }
    #endregion

    /// <summary>
    /// Moves the origin to the screen centre and scales to a 1920x1080 reference. On a 1280x720
    /// screen, (960, 540) gives x = 320 * 1.5 = 480 and y = 180 * 1.5 = 270.
    /// </summary>
    Vector2 InputPosToScreenPos(Vector2 inputPos)
    {
        float x = (inputPos.x - Screen.width / 2f) * 1920.0f / Screen.width;
        float y = (inputPos.y - Screen.height / 2f) * 1080.0f / Screen.height;
        return new Vector2(x, y);
    }

    #region 生命条
    /// <summary>
    /// A role that already has a bar is ignored; a new bar gets its position on the next Update.
    /// </summary>
    public void SubmitFloatingHPBar(CombatRole role)
    {
        for (int i = 0; i < floatingHPList.Count; i++)
        {
            if (floatingHPList[i].ownerRole == role)
            {
                return;
            }
        }

        UI_FloatingHPBar hpbar = GameObject.Instantiate<UI_FloatingHPBar>(floatingHPPrefab);
        hpbar.transform.SetParent(floatingHPRoot);
        hpbar.transform.localScale = Vector3.one;
        hpbar.InitFloatingHPBar(role);
        floatingHPList.Add(hpbar);
    }

    /// <summary>
    /// Removes the first match found from the end, disposing the bar before destroying it; an
    /// unknown bar changes nothing. Update calls this at index i, and its backward loop then
    /// continues at i - 1.
    /// </summary>
    public void RemoveFloatingHPBar(UI_FloatingHPBar hpbar)
    {
        for (int i = floatingHPList.Count - 1; i >= 0; i--)
        {
            if (floatingHPList[i] == hpbar)
            {
                floatingHPList[i].Dispose_FloatingHPBar();
                GameObject.Destroy(floatingHPList[i].gameObject);
                floatingHPList.RemoveAt(i);
                break;
            }
        }
    }
    #endregion

    #region OnBTNCallback
    /// <summary>
    /// A timeScale of 0 freezes everything driven by scaled time, such as Time.deltaTime.
    /// </summary>
    public void OnBTNCallback_Pause()
    {
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
        UIManager.instance.ShowUI_Pause();
        Time.timeScale = 0;
    }

    public void OnBTNCallback_DailyMission()
    {
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");
        UIManager.instance.ShowUI_Achievement(false);
    }
    #endregion
    public GameObject missionGO;
    public GameObject missionFinishIcon;
}
