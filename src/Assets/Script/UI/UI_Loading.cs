/*
 * Drives the loading screen: a progress bar that eases toward a target value and a route map of
 * the current scene's levels. UpdateProcess sets the target and text, and Update moves the bar
 * toward it and raises Event_OnLoadingFinished once it reaches 1. InitLoading resets the bar,
 * marks the current scene on the world map and lays out one pooled position icon per level, plus a
 * home icon in the first scene, with link icons between neighbours; OnDisable hides the pooled
 * icons again. The first InitLoading with initialized data also converts leftover save files into
 * test-play rewards.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;

public class UI_Loading : MonoBehaviour
{
    public Text processText;
    public Image processbar;
    /// <summary>
    /// Shown value; moves toward tarPercent at one unit per second in Update.
    /// </summary>
    float curPercent;
    float tarPercent;

    public delegate void OnLoadingFinished();
    public event OnLoadingFinished Event_OnLoadingFinished;

    public GameObject mapRoot;
    public GameObject gameAdviseRoot;

    public Transform posRoot;
    public Transform linkRoot;
    public GameObject linkPrefab;
    public GameObject posPrefab;

    public Sprite finishSprite;
    public Sprite treasureSprite;
    public Sprite acceptSprite;
    public Sprite crossSprite;
    public Sprite shopSprite;
    public Sprite nullSprite;    
    public Sprite homeSprite;
    public Sprite bossSprite;

    public GameObject curPos;
    public GameObject curMapPos;

    List<GameObject> posList = new List<GameObject>();
    List<GameObject> linkList = new List<GameObject>();
    public List<Transform> mapItemList = new List<Transform>();

    void Update()
    {
        // The finished event fires in each frame where the bar advanced and is at or above 1; once
        // it equals tarPercent later frames take the else branch, so a target of exactly 1 raises
        // it once. A lowered target is snapped to at once by the else branch.
        if (curPercent < tarPercent)
        {
            curPercent += Time.deltaTime;
            if (curPercent > tarPercent)
            {
                curPercent = tarPercent;
            }
            processbar.fillAmount = curPercent;

            if (curPercent >= 1 && Event_OnLoadingFinished != null)
            {
                Event_OnLoadingFinished();
            }
        }
        else
        {
            curPercent = tarPercent;
            processbar.fillAmount = curPercent;
        }
    }

    /// <summary>
    /// Limits the language reset of the combat field panel to the first InitLoading of this
    /// component.
    /// </summary>
    bool hasSetCombatfieldLan = false;

    public void InitLoading()
    {
        // curlevelIdx is 1-based: levels below this index count as finished, and the level at it
        // gets the current marker.
        int curMapIdx = GameStarter.instance.curlevelIdx - 1;
        processbar.fillAmount = 0;
        processText.text = string.Empty;
        curPercent = tarPercent = 0;

        // Without initialized data only the bar and text are reset; the map is left as it was.
        if (!DataManager.isInit)
        {
            return;
        }
        curMapPos.SetActive(true);
        // curScenePrefixIdx is 1-based, so scene 1 uses mapItemList[0].
        curMapPos.transform.SetParent(mapItemList[RuntimeDataManager.combatFieldData.curScenePrefixIdx - 1]);
        curMapPos.transform.SetAsFirstSibling();
        curMapPos.transform.localPosition = Vector3.zero;

        for (int i = 0; i < mapItemList.Count; i++)
        {
            // Scenes from the current index onward show a lock, earlier ones their icon. Example:
            // curScenePrefixIdx 2 unlocks items 0 and 1 and locks item 2 and later.
            mapItemList[i].transform.FindChild("lockIcon").gameObject.SetActive(i >= RuntimeDataManager.combatFieldData.curScenePrefixIdx);
            mapItemList[i].transform.Find("icon").gameObject.SetActive(i < RuntimeDataManager.combatFieldData.curScenePrefixIdx);
        }

        float start = 0;
        float width = 196;

        int max = GameStarter.instance.levelList.Count;
        // The first scene has a home slot before its levels, so one more slot is counted.
        if (RuntimeDataManager.combatFieldData.curScenePrefixIdx == 1)
        {
            max += 1;
        }
        // Centers the row on x = 0. Five slots: start -2*196 = -392, giving -392, -196, 0, 196,
        // 392. Four slots: start -(2-1+0.5)*196 = -294, giving -294, -98, 98, 294.
        if (max % 2 == 1)
        {
            start = -(max - 1) / 2f * width;
        }
        else
        {
            start = -(max / 2f - 1 + 0.5f) * width;
        }

        // mapCount is the slot index; lastPos holds the previous icon's world position for the
        // links.
        int mapCount = 0;
        Vector3 lastPos = Vector3.zero;

        //home icon
        if (RuntimeDataManager.combatFieldData.curScenePrefixIdx == 1)
        {
            GameObject posGO = GetPosGO();
            posGO.transform.SetAsLastSibling();
            posGO.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(start, 0);
            lastPos = posGO.transform.position;
            mapCount ++;
            posGO.transform.FindChild("Icon").GetComponent<Image>().sprite = homeSprite;
            posGO.transform.FindChild("treasureBackground").gameObject.SetActive(false);
        }

        //levels
        for (int i = 0; i < GameStarter.instance.levelList.Count; i++)
        {
            GameObject posGO = GetPosGO();
            posGO.transform.SetAsLastSibling();
            float offsetY = 0;
            // levelLoadingPosList supplies each level's vertical offset from its x component;
            // levels without an entry stay at y 0.
            if (i < GameStarter.instance.levelLoadingPosList.Count)
            {
                offsetY = GameStarter.instance.levelLoadingPosList[i].x;
            }
            posGO.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(start + mapCount * width, offsetY);
            // Later assignments override: finished or empty first, then shop for the first level
            // outside scene 1, then boss for the last level, which always wins.
            posGO.transform.FindChild("Icon").GetComponent<Image>().sprite = (i < curMapIdx ? finishSprite : nullSprite);

            if (i == 0 && RuntimeDataManager.combatFieldData.curScenePrefixIdx > 1)
            {
                posGO.transform.FindChild("Icon").GetComponent<Image>().sprite = shopSprite;
            }

            if (i == GameStarter.instance.levelList.Count - 1)
            {
                posGO.transform.FindChild("Icon").GetComponent<Image>().sprite = bossSprite;
            }
            posGO.transform.FindChild("Icon").GetComponent<Image>().SetNativeSize();

            // The marker is parented to the icon so it follows it, and placed first so it draws
            // behind the icon's other children.
            if (i == curMapIdx)
            {
                curPos.SetActive(true);
                curPos.transform.SetParent(posGO.transform);
                curPos.transform.position = posGO.transform.position;
                curPos.transform.localScale = Vector3.one;
                curPos.transform.SetAsFirstSibling();
            }

            // hasTreasureList and foundTreasureList are indexed per level and need at least as
            // many entries as levelList.
            posGO.transform.FindChild("treasureBackground").gameObject.SetActive(GameStarter.instance.hasTreasureList[i]);
            if (GameStarter.instance.hasTreasureList[i])
            {
                Image flagImg = posGO.transform.FindChild("treasureBackground/flag").GetComponent<Image>();
                flagImg.sprite = GameStarter.instance.foundTreasureList[i] ? acceptSprite : crossSprite;
                flagImg.color = GameStarter.instance.foundTreasureList[i] ? Color.green : Color.red;
                flagImg.SetNativeSize();
            }

            // Links start at the second slot, which includes the first level when the home icon
            // holds slot 0.
            if (mapCount > 0)
            {
                GameObject linkGO = GetLinkGO();
                linkGO.transform.position = posGO.transform.position;
                // The link sits on the current icon with its right axis pointing back at the
                // previous one, scaled by half the distance between them.
                linkGO.transform.right = lastPos - posGO.transform.position;
                linkGO.transform.localScale = Vector3.Distance(lastPos, posGO.transform.position) / 2 * Vector3.one;
            }

            lastPos = posGO.transform.position;
            mapCount++;
        }

        // The save-file conversion runs once, then the world data records that it was done.
        if (!RuntimeDataManager.worldData.isCheckedTestPlay)
        {
            CheckTestPlayReward();
            RuntimeDataManager.worldData.SetIsCheckedTestPlay();
        }
        
        if(!hasSetCombatfieldLan)
        {            
            LanguageInitUtils[] languageList = UIManager.instance.combatfieldPanel.GetComponentsInChildren<LanguageInitUtils>();
            for (int i = 0; i < languageList.Length; i ++)
            {
                languageList[i].ResetLanguage();
            }
            hasSetCombatfieldLan = true;
        }
    }

    /// <summary>
    /// Resets the map through OnDisable, then shows a single home icon at the center with the
    /// current marker on it.
    /// </summary>
    public void ShowMainHomeIcon()
    {
        OnDisable();        

        GameObject posGO = GetPosGO();
        posGO.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        posGO.transform.FindChild("Icon").GetComponent<Image>().sprite = homeSprite;
        posGO.transform.FindChild("Icon").GetComponent<Image>().SetNativeSize();        

        curPos.SetActive(true);
        curPos.transform.SetParent(posGO.transform);
        curPos.transform.position = posGO.transform.position;
        curPos.transform.localScale = Vector3.one;
        curPos.transform.SetAsFirstSibling();
    }

    public void UpdateProcess(float value, string text, bool isShowMap = true)
    {
        tarPercent = value;
        processText.text = text;

        // When the map is hidden the advice panel shows instead, and the bar is set to the current
        // eased value directly.
        mapRoot.gameObject.SetActive(isShowMap);
        gameAdviseRoot.gameObject.SetActive(!isShowMap);

        if (!isShowMap)
        {
            processbar.fillAmount = curPercent;
        }
    }

    public void UpdateString(string text)
    {
        processText.text = text;
    }

    /// <summary>
    /// Returns the first inactive pooled position icon, else instantiates one under posRoot; within
    /// this class icons are made inactive only by OnDisable.
    /// </summary>
    GameObject GetPosGO()
    {
        for (int i = 0; i < posList.Count; i++)
        {
            if (!posList[i].gameObject.activeSelf)
            {
                posList[i].gameObject.SetActive(true);
                return posList[i];
            }
        }
        GameObject newObject = Instantiate(posPrefab);
        newObject.transform.SetParent(posRoot);
        newObject.transform.localScale = Vector3.one;
        posList.Add(newObject);
        return newObject;
    }

    GameObject GetLinkGO()
    {
        for (int i = 0; i < linkList.Count; i++)
        {
            if (!linkList[i].gameObject.activeSelf)
            {
                linkList[i].gameObject.SetActive(true);
                return linkList[i];
            }
        }
        GameObject newObject = Instantiate(linkPrefab);
        newObject.transform.SetParent(linkRoot);
        newObject.transform.localScale = Vector3.one;
        linkList.Add(newObject);
        return newObject;
    }

    /// <summary>
    /// Puts each pooled icon back under its root and hides it; the scene marker is shown and the
    /// level marker hidden.
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < linkList.Count; i++)
        {
            linkList[i].transform.SetParent(linkRoot);
            linkList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < posList.Count; i++)
        {
            posList[i].transform.SetParent(posRoot);
            posList[i].gameObject.SetActive(false);
        }

        curMapPos.SetActive(true);
        curPos.SetActive(false);
    }

    /// <summary>
    /// Turns leftover save files into rewards through AddTestPlayReward, deleting each file after
    /// it is read, and finally sets a PlayerPrefs flag.
    /// </summary>
    void CheckTestPlayReward()
    {
        Debug.Log("Check test play reward");
        if (File.Exists(Config.PersistentPath + "/excelDataVER.txt"))
        {
            string veriStr = File.ReadAllText(Config.PersistentPath + "/excelDataVER.txt");
            if (!string.IsNullOrEmpty(veriStr))
            {
                RuntimeDataManager.worldData.AddTestPlayReward("[HAS_TESTPLAY][500]");
            }
            File.Delete(Config.RuntimeData_PersistentPath + "/excelDataVER.txt");
        }
        
        if (File.Exists(Config.RuntimeData_PersistentPath + "worldData.txt"))
        {
            File.Delete(Config.RuntimeData_PersistentPath + "worldData.txt");
        }
        if (File.Exists(Config.RuntimeData_PersistentPath + "talentData.txt"))
        {
            //transform talent to soul
            string str = File.ReadAllText(Config.RuntimeData_PersistentPath + "talentData.txt");
            RuntimeData_Talent_SaveData dataInfo = JsonUtility.FromJson(str, typeof(RuntimeData_Talent_SaveData)) as RuntimeData_Talent_SaveData;
            if (dataInfo != null)
            {
                int total = 0;
                for(int i = 0; i < dataInfo.talentList.Count; i ++)
                {
                    int type = dataInfo.talentList[i].x;
                    int level = dataInfo.talentList[i].y;
                    if (level > 0)
                    {                        
                        // Talent reward: type % 10000 / 100 takes the hundreds digits, halved plus
                        // one, times 15. Example: type 10305 gives 305, then 3, then 3/2+1 = 2, so
                        // 30; a total of 30 is rewarded as ceil(30 * 0.3) = 9.
                        int idx = type % 10000 / 100;
                        idx = idx / 2 + 1;
                        total += 15 * idx;
                        dataInfo.talentList[i] = new Vec2(type, 0);
                    }
                }
                if (total > 0)
                {
                    RuntimeDataManager.worldData.AddTestPlayReward("[HAS_TALENT][" + Mathf.CeilToInt(total * 0.3f) + "]");
                }
            }

            File.Delete(Config.RuntimeData_PersistentPath + "talentData.txt");
        }
        if (File.Exists(Config.RuntimeData_PersistentPath + "equipmentData.txt"))
        {
            //clear locked equipment and compensation soul
            string str = File.ReadAllText(Config.RuntimeData_PersistentPath + "equipmentData.txt");
            RuntimeData_Equipments_SaveData dataInfo = JsonUtility.FromJson(str, typeof(RuntimeData_Equipments_SaveData)) as RuntimeData_Equipments_SaveData;
            if (dataInfo != null)
            {
                int totalLockCount = 0;
                // Each equip type counts as active unless its entry in equipTypeLockList says
                // otherwise; each inactive staff, hammer or dagger type adds 300.
                foreach(EnumDefine.ENUM_EquipType type in System.Enum.GetValues(typeof(EnumDefine.ENUM_EquipType)))
                {
                    bool isEquipTypeActive = true;
                    for (int i = 0; i < dataInfo.equipTypeLockList.Count; i++)
                    {
                        if (dataInfo.equipTypeLockList[i].x == (int)type)
                        {
                            isEquipTypeActive = Fun.GetBool(dataInfo.equipTypeLockList[i].y);
                            break;
                        }
                    }
                    if (!isEquipTypeActive)
                    {
                        if (type == EnumDefine.ENUM_EquipType.E_Weapon_Staff || type == EnumDefine.ENUM_EquipType.E_Weapon_Hammer || type == EnumDefine.ENUM_EquipType.E_Weapon_Dagger)
                        {
                            totalLockCount += 300;
                        }
                    }
                }

                if (totalLockCount > 0)
                {
                    RuntimeDataManager.worldData.AddTestPlayReward("[HAS_EQUIPMENT][" + totalLockCount + "]");
                }
            }
            File.Delete(Config.RuntimeData_PersistentPath + "equipmentData.txt");
        }

        PlayerPrefs.SetInt("RUNTIMEDATA_TESTPLAYREWARD", 1);
    }

}
