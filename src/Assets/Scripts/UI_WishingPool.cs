/*
 * Runs the wishing pool dialog. Show_WishingPool records the pool NPC and asks for confirmation. A
 * confirm button deducts soul and starts a coroutine that shuffles result icons, slows them down,
 * rolls a weighted loot entry from Config and pulses the chosen icon. OnSpawnLoots fills the
 * shared spawnList, and OnAnimFinished drops its contents at the NPC's position and empties it.
 * The five-roll path repeats this with faster timing and delayed spawns, and control returns to
 * the combat field and player input after the last spawn, a cancel, or an unaffordable request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_WishingPool : MonoBehaviour 
{
    public GameObject confirmGO;//确认按钮
    public GameObject animGO;//动画表现

    public Image resultIcon;//图标
    public List<Sprite> resultIconList = new List<Sprite>();//结果图标列表

    public Text soulText;//灵魂文本

    /// <summary>
    /// Loot rolled by OnSpawnLoots that is waiting to be dropped; each entry is either a Vector2
    /// from the loot library or a (property index, level) pair.
    /// </summary>
    private List<Vector2> spawnList = new List<Vector2>();

    /// <summary>
    /// Set by Show_WishingPool; OnAnimFinished reads its position, so the dialog must be shown
    /// before any roll finishes.
    /// </summary>
    private ActiveObject_Base wishpoolnpc;

    /// <summary>
    /// Index of the icon currently shown while shuffling; ChangeResultIcon advances it and keeps it
    /// within resultIconList.
    /// </summary>
    private int curIdx = 0;//切换用索引

    //显示祈祷点窗口
    public void Show_WishingPool(ActiveObject_Base npc)
    {
        wishpoolnpc = npc;
        confirmGO.SetActive(true);
        animGO.SetActive(false);
        soulText.text = string.Format(StaticDataManager.languageLib.GetLanaguage("uiText_wishingPool_confirm"), Config.WISHINGPOOL_COST.ToString());
    }

    //开始祈祷抽取动画
    IEnumerator Start_WishingPool()
    {
        //先让它自然转一会
        float curLife = 3.0f;
        float curChangeLife = 0.1f; 
        // The first phase lasts 3 s and swaps the icon each time the 0.1 s timer runs out, which
        // gives roughly 30 swaps.
        while (curLife > 0.0f)
        {
            curLife -= Time.deltaTime;
            curChangeLife -= Time.deltaTime;
            if (curChangeLife < 0.0f)
            {
                ChangeResultIcon();
                curChangeLife = 0.1f;
            }
            yield return null;
        }
        //逐渐减速
        float interval = 0.2f;
        // In the slow-down phase each swap adds 0.2 s to the next wait (0.4, 0.6, 0.8 s) until
        // interval reaches about 1.0. curChangeLife carries over from the first phase, so the
        // first swap here comes quickly.
        while (interval < 1.0f)
        {
            curChangeLife -= Time.deltaTime;
            if (curChangeLife < 0.0f)
            {
                ChangeResultIcon();
                interval += 0.2f;
                curChangeLife = interval;
            }
            yield return null;
        }

        //抽取结果
        int finalIconIdx = OnSpawnLoots();
        resultIcon.sprite = resultIconList[finalIconIdx];
        resultIcon.SetNativeSize();
        // SetNativeSize followed by a scale of 55 over the larger sprite side fits the icon to 55
        // units, so a 110×50 sprite gets scale 0.5.
        resultIcon.transform.localScale = Vector3.one * 55 / Mathf.Max(resultIconList[finalIconIdx].rect.width, resultIconList[finalIconIdx].rect.height );

        // The pulse grows at 2 per second from 1.0 to 1.5, which takes about 0.25 s, then shrinks
        // back over the same time.
        float size = 1.0f;
        //大小缩放效果
        while (size < 1.5f)
        {
            size += Time.deltaTime * 2.0f;
            resultIcon.transform.localScale = Vector3.one * size;
            yield return null;
        }

        size = 1.5f;
        while (size > 1.0f)
        {
            size -= Time.deltaTime * 2.0f;
            resultIcon.transform.localScale = Vector3.one * size;
            yield return null;
        }
        // A zero delay with end set to true spawns the loot now, then hands control back to the
        // combat field and re-enables input.
        StartCoroutine(SpawnLoot( 0.0f , true ));
    }

    /// <summary>
    /// Waits delay seconds and drops whatever spawnList holds at that moment. Only when end is true
    /// does it also return to the combat field and restore input.
    /// </summary>
    IEnumerator SpawnLoot( float delay , bool end )
    {
        yield return new WaitForSeconds(delay );
        OnAnimFinished();
        if(end)
        {
            UIManager.instance.ShowUI_CombatField();
            PlayerInput.EnableInput();
        }
    }

    //抽取5次动画
    IEnumerator Start_WishingPool_5times()
    {
        int idx = 0;
        while (idx < 5)
        {
            // Scheduled at the start of each roll to fire 2.6 s later; only the fifth one (idx 4)
            // returns to the combat field.
            StartCoroutine(SpawnLoot(2.6f, idx == 4));
            //先让它自然转一会
            float curLife = 1.0f;
            float curChangeLife = 0.05f;
            while (curLife > 0.0f)
            {
                curLife -= Time.deltaTime;
                curChangeLife -= Time.deltaTime;
                if (curChangeLife < 0.0f)
                {
                    ChangeResultIcon();
                    curChangeLife = 0.05f;
                }
                yield return null;
            }
            float interval = 0.2f;
            // interval starts at 0.2 and the loop ends once interval passes 0.5, so this phase
            // makes two swaps: one when the leftover timer expires and one after a 0.4 s wait.
            while (interval < 0.5f)
            {
                curChangeLife -= Time.deltaTime;
                if (curChangeLife < 0.0f)
                {
                    ChangeResultIcon();
                    interval += 0.2f;
                    curChangeLife = interval;
                }
                yield return null;
            }

            //抽取结果
            int finalIconIdx = OnSpawnLoots();
            resultIcon.sprite = resultIconList[finalIconIdx];
            resultIcon.SetNativeSize();
            resultIcon.transform.localScale = Vector3.one * 55 / Mathf.Max(resultIconList[finalIconIdx].rect.width, resultIconList[finalIconIdx].rect.height);

            // This pulse runs at 4 per second, about 0.125 s each way, twice as fast as the single
            // roll.
            float size = 1.0f;
            //大小缩放效果
            while (size < 1.5f)
            {
                size += Time.deltaTime * 4.0f;
                resultIcon.transform.localScale = Vector3.one * size;
                yield return null;
            }

            size = 1.5f;
            while (size > 1.0f)
            {
                size -= Time.deltaTime * 4.0f;
                resultIcon.transform.localScale = Vector3.one * size;
                yield return null;
            }

            // Drops this roll's loot at the NPC right away and empties spawnList before the next
            // roll refills it.
            OnAnimFinished();

            idx++;
        }
    }

    //变化结果图标
    void ChangeResultIcon()
    {
        // Random.Range with ints excludes its upper bound, so the step is 0 to Count-2. Because
        // curIdx starts below Count, one subtraction wraps the sum: with Count 5, curIdx 3 and
        // step 3, the sum 6 becomes 1.
        curIdx += Random.Range(0, resultIconList.Count - 1);
        if (curIdx >= resultIconList.Count)
        {
            curIdx -= resultIconList.Count;
        }
        resultIcon.sprite = resultIconList[curIdx];
        resultIcon.SetNativeSize();
        resultIcon.transform.localScale = Vector3.one * 55 / Mathf.Max(resultIconList[curIdx].rect.width, resultIconList[curIdx].rect.height);
    }

    #region 按钮回调

    //确认进行抽取
    public void OnBTNCallback_Confirm()
    {
        //无论如何，不弹框了， 扣魂
        int costSoul = CombatFieldInfo.instance.mainPlayer.soul;
        // Mathf.Max keeps soul at zero or above when the player holds less than the cost.
        costSoul = Mathf.Max(0, costSoul - Config.WISHINGPOOL_COST);
        CombatFieldInfo.instance.mainPlayer.SetSoul(costSoul);
        // The new value goes to both the player and the world data so the two stay in sync.
        RuntimeDataManager.worldData.SetCurSoul(costSoul, true);


        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");

        confirmGO.SetActive(false );
        animGO.SetActive(true);

        StartCoroutine(Start_WishingPool());
        //发送数据
        TalkingDataUtils.SendData_CostSoul("wishPool_1", Config.WISHINGPOOL_COST, 1);
        RuntimeDataManager.worldData.AddWishPoolCount(1);
    }

    //确认进行5次
    public void OnBTNCallback_Do5Times()
    {
        // Five rolls need the full 5×cost up front. The failure branch closes the dialog, restores
        // input and shows a not-enough-soul bubble over the player.
        if (CombatFieldInfo.instance.mainPlayer.soul >= (Config.WISHINGPOOL_COST * 5))
        {
            int costSoul = CombatFieldInfo.instance.mainPlayer.soul;
            costSoul = Mathf.Max(0, costSoul - Config.WISHINGPOOL_COST * 5);
            CombatFieldInfo.instance.mainPlayer.SetSoul(costSoul);
            RuntimeDataManager.worldData.SetCurSoul(costSoul, true);

            SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Click");

            confirmGO.SetActive(false );
            animGO.SetActive(true);

            StartCoroutine(Start_WishingPool_5times());
            TalkingDataUtils.SendData_CostSoul("wishPool_5", Config.WISHINGPOOL_COST * 5, 1);
            RuntimeDataManager.worldData.AddWishPoolCount(5);
        }
        else
        {
            //终止操作
            UIManager.instance.ShowUI_CombatField();
            PlayerInput.EnableInput();
            UIManager.instance.combatfieldPanel.bubbleConversationManager.AddBubbleForRole(
                      CombatFieldInfo.instance.mainPlayer,
                      StaticDataManager.languageLib.GetLanaguage("uiText_System_NotEnoughSoul"),
                      500, 2.0f);
        }
    }

    //取消
    public void OnBTNCallback_Cancel()
    {
        UIManager.instance.ShowUI_CombatField();
        PlayerInput.EnableInput();
        SoundCue.PlayPrefabAndDestroy("SFX/SFX_UI_General_Close");
    }

    #endregion
    /// <summary>
    /// 抽取
    /// </summary>
    int OnSpawnLoots()
    {
        // Config.WISHINGPOOL_LOOTSTRING is split into brace-delimited entries. Each entry is a
        // field list: weight, reward type, icon index, then triples of values.
        string[] lootSubStrList = DataUtils.SplitStringToStringListBrace(Config.WISHINGPOOL_LOOTSTRING);
        // This is a weighted pick. randomVal lies in [0, TOTALWEIGHT), and each entry's weight is
        // subtracted until one entry covers the remainder. With weights 50, 30 and 20 and
        // randomVal 65, the first entry is skipped leaving 15, and 15 < 30 selects the second.
        int randomVal = Random.Range(0, Config.WISHINGPOOL_TOTALWEIGHT);
        string[] targetLootStr = null;
        for (int i = 0; i < lootSubStrList.Length; i++)
        {
            string[] subStrSplits = DataUtils.SplitStringToStringList(lootSubStrList[i]);
            int weight = Fun.GetInt(subStrSplits[0]);
            if (randomVal < weight)
            {
                targetLootStr = subStrSplits;
                break;
            }
            randomVal -= weight;
        }

        spawnList.Clear();
        int finalIconIdx = 0;
        // If no entry is chosen because the weights sum to less than TOTALWEIGHT, nothing is
        // queued and icon index 0 is returned.
        if (targetLootStr != null)
        {
            //确保有物品
            finalIconIdx = Fun.GetInt(targetLootStr[2]);
            // Type 0 queues items from loot packs and type 1 queues property points. Any other
            // type queues nothing but still returns the entry's icon.
            int type = Fun.GetInt(targetLootStr[1]);
            if (type == 0)
            {
                for (int i = 3; i < targetLootStr.Length; i += 3)
                {
                    // Each triple is a pack name, a minimum level and a maximum level; the name is
                    // wrapped as "[name:1]" for the loot library lookup.
                    string packIndex = "[" + targetLootStr[i] + ":1]";
                    int lvRangeMin = Fun.GetInt(targetLootStr[i + 1]);
                    int lvRangeMax = Fun.GetInt(targetLootStr[i + 2]);
                    // Weapon packs pass tag 2 to GetRandomItems; all other packs pass 0.
                    int tag = 0;
                    //武器
                    if (targetLootStr[i].Equals("E_EquipWPN") || targetLootStr[i].Equals("E_EquipWPN"))
                    {
                        tag = 2;
                    }
                    // The integer Random.Range excludes lvRangeMax, so the level drawn runs from
                    // lvRangeMin to lvRangeMax-1.
                    List<Vector2> results = StaticDataManager.lootItemLib.GetRandomItems(string.Empty, packIndex, Random.Range(lvRangeMin, lvRangeMax), tag);
                    for (int j = 0; j < results.Count; j++)
                    {
                        spawnList.Add(results[j]);
                    }
                }
            }
            else if (type == 1)
            {
                //属性点
                for (int i = 3; i < targetLootStr.Length; i += 3)
                {
                    int propIdx = Fun.GetInt(targetLootStr[i]);
                    int lvMin = Fun.GetInt(targetLootStr[i + 1]);
                    int lvMax = Fun.GetInt(targetLootStr[i + 2]);
                    // Here lvMax + 1 makes lvMax itself a possible level, so a triple (2, 1, 3)
                    // can queue (2,1), (2,2) or (2,3).
                    spawnList.Add(new Vector2(propIdx,Random.Range(lvMin, lvMax + 1)));
                }
            }
        }
        return finalIconIdx;
    }

    //结束动画
    private void OnAnimFinished()
    {
        // Only the x and y of the NPC's position are used as the drop point.
        CombatFieldUtils.SpawnLootsAtPos(spawnList, new Vector2(wishpoolnpc.transform.position.x, wishpoolnpc.transform.position.y));
        // Clearing after spawning stops the same loot from dropping a second time.
        spawnList.Clear();
    }
}
