/*
 * Runs one combat area at runtime: it keeps lists of roles, active objects, blockers and traps,
 * plays the scripted walk-out and walk-in of the main player behind a sliding black frame, and
 * answers nearest-target and position queries for other code. Awake hands the component to
 * GameStarter, or loads MainScene when no GameStarter exists yet. InitZone prepares leave blockers
 * and loads trigger events; PlayerEnterZone then starts a coroutine that sets isActive once the
 * walk-in ends, and from then on Update ticks traps and lets nearby NPCs talk. RemoveRole checks
 * after each removal whether any enemy is left, and when none is, it raises events and clears
 * neutral roles one at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using Dest.Math;

/// <summary>
/// Each of the five delegate fields below holds a single multicast delegate. Every call site checks
/// it for null before invoking, so a zone with no subscribers works.
/// </summary>
[Serializable]
public class CombatField_Zones : MonoBehaviour {

    public delegate void Delegate_CombatField_Zone_PlayerEnter();
    /// <summary>
    /// Raised by PlayerEnterZone after the pets are placed and before the walk-in coroutine starts.
    /// </summary>
    public Delegate_CombatField_Zone_PlayerEnter Event_OnPlayerEnter;
    public delegate void Delegate_CombatField_Zone_PlayerEnterFinished();
    /// <summary>
    /// Raised at the very end of the walk-in, after the onEnterFinished callback has run.
    /// </summary>
    public Delegate_CombatField_Zone_PlayerEnterFinished Event_OnPlayerEnterFinished;
    public delegate void Delegate_CombatField_Zone_RoleDie(CombatRole role);
    /// <summary>
    /// Raised by RemoveRole on every call, even when the role was not in allRoleList.
    /// </summary>
    public Delegate_CombatField_Zone_RoleDie Event_OnRoleDie;
    public delegate void Delegate_CombatField_Zone_AllEnemyDie();
    /// <summary>
    /// Raised by RemoveRole once no enemy is left. The pet cooldown reset, the follow pet heal and
    /// the neutral cleanup sit inside the same null check, so they only happen when a handler is
    /// attached.
    /// </summary>
    public Delegate_CombatField_Zone_AllEnemyDie Event_OnAllEnemyDie;
    public delegate void Delegate_CombatField_Zone_OpenActiveObject(ActiveObject_Base obj);
    /// <summary>
    /// Raised by RemoveActiveObject for each list entry that matches the object being removed.
    /// </summary>
    public Delegate_CombatField_Zone_OpenActiveObject Event_OnOpenAcitveObj;

    /// <summary>
    /// One way into the zone. OnPlayerEnter reads startDir and startFinishPos, while startPos is
    /// only used by OnDrawGizmos here.
    /// </summary>
    [Serializable]
    public class CombatField_Zone_EntranceGroup {
        /// <summary>
        /// 进入点的方向
        /// </summary>
        public EnumDefine.ENUM_Dir startDir;
        /// <summary>
        /// 起始位置（换场景时，玩家会在此位置显示一段时间后走入场景）
        /// </summary>
        public Transform startPos;
        /// <summary>
        /// 走完起始后的结束位置（前后会构成一个range,用来给随机入口用）
        /// </summary>
        public Transform startFinishPos;
    }
    /// <summary>
    /// Names a file at Config.PersistentPath/ZoneTriggerEventGroup/&lt;id&gt;.bytes. When the id is
    /// null or empty, InitZone skips loading and teManager stays empty.
    /// </summary>
    public string triggerEventId;
    public bool isInited = false;   //是否已经被初始化过了
    public bool isActive = false;   //是否被激活
    public BaseSceneScript sceneScript;
    /// <summary>
    /// Holds the zone geometry (active and unactive rectangles and areas, leave zones, camera
    /// area). The position queries and the gizmo drawing read it.
    /// </summary>
    public CombatField_ZoneData zoneData;
    /// <summary>
    /// Indexed directly by entranceIdx in PlayerEnterZone and OnPlayerEnter, so an index outside
    /// the array throws.
    /// </summary>
    public CombatField_Zone_EntranceGroup[] entranceGroup = new CombatField_Zone_EntranceGroup[0];
    public string[] randomBGM = new string[0];
    /// <summary>
    /// Chosen once by PlayBGM and then kept, so later calls replay the same track instead of
    /// drawing a new one.
    /// </summary>
    private string curBGM = null;

    //场景中所有的role
    public List<CombatRole> allRoleList = new List<CombatRole>();
    //场景中所有的active物体
    public List<ActiveObject_Base> activeObjectList = new List<ActiveObject_Base>();
    //场景中所有的阻挡体
    public List<BodyPart> blockerList = new List<BodyPart>();
    //场景中所有的开始物体
    public List<ActiveObject_Base> inSceneActiveObjList;
    //场景中原始的开始物体列表（编辑器拉进去的）
    public List<SceneEdit_ActiveObject> preActiveObjList;
    //动态开始物体列表（系统生成的）
    public List<CombatField_Zone_StartActiveObj> startActiveList;
    //场景中原始的怪物
    public List<SceneEdit_Role> enemyList;
    //场景中的spawner
    public List<SceneEdit_Spawner> spawnerList;
    //场景中的陷阱发射器
    public List<SceneEdit_Trap> preTrapList;
    //场景中的Blocker列表
    public List<SceneObject_Blocker> existBlockerList;
    //场景中的trap
    public List<TrapEmitter> trapList;
    //场景中的已经开始的trap
    public List<TrapEmitter> activeTrapList;
    //trigger event
    public CombatField_Zone_TriggerEventManager teManager;

    /// <summary>
    /// Time.time at which Update next tries to make a nearby NPC talk.
    /// </summary>
    private float nextTalkTime = 0;
    private void Awake() {
        //===只要是在地图中启动了CombatField_Zones的地图，就给一个GameStarter
        if (GameStarter.instance == null) {
            // Without a GameStarter, the current level name and the test-mode flag are stored and
            // MainScene is loaded. On this path the zone is not handed to OnCombatFieldZoneLoaded.
            GameStarter.levelName = Application.loadedLevelName;
            GameStarter.isStartInTestMode = true;
            Application.LoadLevel("MainScene");
        }
        else {
            GameStarter.instance.OnCombatFieldZoneLoaded(this);
        }
    }

    /// <summary>
    /// 初始化Zone
    /// </summary>
    public void InitZone() {
        // Returns early when isInited is already true.
        if (isInited) {
            return;
        }
        //===初始化unactiveArea
        for (int i = 0; i < zoneData.unactiveAreaList.Count; ++i) {
            // Rebuilds each unactive area's box from its current data, so later position tests use
            // up-to-date bounds.
            zoneData.unactiveAreaList[i].RecalculateBox();
        }
        //===初始化leaveZone
        for (int i = 0; i < zoneData.leaveZoneList.Count; ++i) {
            if (zoneData.leaveZoneList[i].blocker != null) {
                // A leave zone's blocker is locked only when its leave type is E_NextZone and
                // unlocked for any other type. Leave zones without a blocker are skipped.
                zoneData.leaveZoneList[i].blocker.SetIsLock(zoneData.leaveZoneList[i].leaveType == CombatField_ZoneItem_Leave.ENUM_LeaveType.E_NextZone);
            }
        }
        // A fresh manager is created on every call that gets past the isInited check, so events
        // parsed earlier are replaced.
        teManager = new CombatField_Zone_TriggerEventManager();
        if (!string.IsNullOrEmpty(triggerEventId)) {
            string path = Config.PersistentPath + "/ZoneTriggerEventGroup/" + triggerEventId + ".bytes";
            // File.ReadAllBytes throws if the file for the given id does not exist, and then the
            // talk timer below is not set.
            byte[] mybytes = File.ReadAllBytes(path);
            string data = DataUtils.GetString(mybytes);
            teManager.ParseTriggerEventManger(data, this);
        }
        // The integer overload of Random.Range excludes its upper bound, so the first talk attempt
        // comes 1 or 2 seconds from now.
        nextTalkTime = Time.time + UnityEngine.Random.Range(1, 3);
    }

    public void SetZoneActive(bool value) {
        this.isActive = value;
    }

    /// <summary>
    /// Walks backward so RemoveAt does not skip entries. Null entries are pruned; live objects get
    /// OnDispose but stay in the list.
    /// </summary>
    public void ZoneDispose() {
        Debug.LogError("zone dispose");
        for (int i = activeObjectList.Count - 1; i >= 0; --i) {
            if (activeObjectList[i] == null) {
                activeObjectList.RemoveAt(i);
            }
            else {
                activeObjectList[i].OnDispose();
            }
        }
    }

    

    // Update is called once per frame
    void Update() {
        // Nothing ticks until isActive is true, which OnPlayerEnter sets when the walk-in ends (or
        // SetZoneActive sets directly).
        if (isActive) {
            for (int i = 0; i < activeTrapList.Count; ++i) {
                // Traps advance by TimeManager.deltaTime rather than Time.deltaTime.
                activeTrapList[i].UpdateTrap(TimeManager.deltaTime);
            }
            // After the timer expires, the candidate list is rebuilt each frame from active NPCs
            // that have talk lines and stand close to the main player.
            if (Time.time > nextTalkTime) {
                List<ActiveObject_NPC> canTalkList = new List<ActiveObject_NPC>();
                for (int i = 0; i < activeObjectList.Count; ++i) {
                    if (activeObjectList[i].isActive && activeObjectList[i] is ActiveObject_NPC) {
                        // NPCs with an empty talkingTextList are skipped, so DoTalk is only called
                        // on ones that have lines.
                        if (((ActiveObject_NPC)activeObjectList[i]).talkingTextList.Length <= 0) {
                            continue;
                        }
                        // The distance uses only x and y because z follows y for depth (see
                        // OnPlayerEnter), so a 3D distance would distort it. An NPC 1.5 units away
                        // qualifies; one 2.0 units away does not.
                        if (Vector2.Distance(new Vector2(activeObjectList[i].modelManager.transform.position.x, activeObjectList[i].modelManager.transform.position.y), CombatFieldInfo.instance.mainPlayer.positionV2) < 2) {
                            canTalkList.Add((ActiveObject_NPC)activeObjectList[i]);
                        }
                    }
                }
                // When no NPC qualifies, nextTalkTime is not advanced, so the search runs again
                // next frame until one does.
                if (canTalkList.Count > 0) {
                    int idx = UnityEngine.Random.Range(0,canTalkList.Count);
                    canTalkList[idx].DoTalk();
                    // The integer range gives 8 to 12 whole seconds until the next talk.
                    nextTalkTime = Time.time + UnityEngine.Random.Range(8, 13);
                }
            }
        }
    }

    public void OnZoneVictory() {
    }
    public void OnZoneFailed() {
    }
    public void PlayBGM() {
        // A track is drawn only when none was picked before and the list is not empty. With an
        // empty randomBGM and no earlier pick, nothing plays.
        if (string.IsNullOrEmpty(curBGM) && randomBGM.Length > 0) {
            curBGM = randomBGM[UnityEngine.Random.Range(0, randomBGM.Length)];
        }
        if (!string.IsNullOrEmpty(curBGM)) {
            BGMManager.instance.StartBGM(curBGM);
        }
    }
    public void OnPlayerMoveOut(CombatField_ZoneItem_Leave leaveZone) {
        // The walk-out runs as a coroutine on this component, so disabling or destroying the zone
        // stops it partway.
        StartCoroutine(DoOnPlayerMoveOut(leaveZone));
    }
    IEnumerator DoOnPlayerMoveOut(CombatField_ZoneItem_Leave leaveZone) {
        // Clears input movement and forces idle so the scripted walk is not mixed with player
        // control.
        CombatFieldInfo.instance.mainPlayer.curMoveDir = Vector2.zero;
        CombatFieldInfo.instance.mainPlayer.roleStateMachine.ChangeState(CombatFieldInfo.instance.mainPlayer.roleStateMachine.idleState);
        // Starts as the vector toward leavePos. The four listed directions overwrite it with a
        // unit axis; any other leaveDir keeps it, and blackFrameStartPos then stays zero.
        Vector2 moveDir = leaveZone.leavePos - CombatFieldInfo.instance.mainPlayer.positionV2;
        Vector2 blackFrameStartPos = Vector2.zero;
        switch (leaveZone.leaveDir) {
            case EnumDefine.ENUM_Dir.E_Right:
                moveDir = new Vector2(1, 0);
                // The black frame starts at this offset and slides to zero as time runs out. The
                // Left, Top and Down cases use the matching signed offsets.
                blackFrameStartPos = new Vector2(2176,0);
                break;
            case EnumDefine.ENUM_Dir.E_Left:
                moveDir = new Vector2(-1, 0);
                blackFrameStartPos = new Vector2(-2176, 0);
                break;
            case EnumDefine.ENUM_Dir.E_Top:
                moveDir = new Vector2(0, 1);
                blackFrameStartPos = new Vector2(0,1336);
                break;
            case EnumDefine.ENUM_Dir.E_Down:
                moveDir = new Vector2(0, -1);
                blackFrameStartPos = new Vector2(0,-1336);
                break;
        }
        //宠物停止移动
        for (int i = CombatFieldInfo.instance.mainPlayer.petList.Count - 1; i >= 0; --i) {
            if (CombatFieldInfo.instance.mainPlayer.petList[i] == null) {
                CombatFieldInfo.instance.mainPlayer.petList.RemoveAt(i);
            }
            else {
                CombatFieldInfo.instance.mainPlayer.petList[i].aiManager.isAIWorking = false;
                CombatFieldInfo.instance.mainPlayer.petList[i].curMoveDir = Vector2.zero;
            }
        }
        if (CombatFieldInfo.instance.mainPlayer.followPet != null) {
            CombatFieldInfo.instance.mainPlayer.followPet.aiManager.isAIWorking = false;
            CombatFieldInfo.instance.mainPlayer.followPet.curMoveDir = Vector2.zero;
        }
        //===清空zone中的role
        for (int i = CombatFieldInfo.instance.curZone.allRoleList.Count - 1; i >= 0; --i) {
            if (CombatFieldInfo.instance.curZone.allRoleList[i] == null) {
                CombatFieldInfo.instance.curZone.allRoleList.RemoveAt(i);
            }
            else if (CombatFieldInfo.instance.curZone.allRoleList[i] == CombatFieldInfo.instance.mainPlayer) {
                CombatFieldInfo.instance.curZone.allRoleList.RemoveAt(i);
            }
            else if (CombatFieldInfo.instance.mainPlayer.petList.Contains(CombatFieldInfo.instance.curZone.allRoleList[i])) {
                CombatFieldInfo.instance.curZone.allRoleList.RemoveAt(i);
            }
            else if (CombatFieldInfo.instance.mainPlayer.followPet != null && CombatFieldInfo.instance.mainPlayer.followPet.Equals(CombatFieldInfo.instance.curZone.allRoleList[i])) {
                CombatFieldInfo.instance.curZone.allRoleList.RemoveAt(i);
            }
            else if (CombatFieldInfo.instance.curZone.allRoleList[i].teamType == EnumDefine.ENUM_TeamType.E_Ally){
                CombatFieldInfo.instance.curZone.allRoleList.RemoveAt(i);
            }
        }
        // UpdateFacing gets the direction chosen above, so the player faces the way they are about
        // to walk.
        CombatFieldInfo.instance.mainPlayer.roleMovement.UpdateFacing(moveDir, false);
        CombatFieldInfo.instance.mainPlayer.modelManager.aniManager.PlayAnimationByName(0, CombatFieldInfo.instance.mainPlayer.modelManager.aniManager.animRun, true, true);
        float distance = moveDir.magnitude;
        // The distance is replaced with moveSpeed, so time below is moveSpeed / moveSpeed = 1
        // second whatever the distance to leavePos. For example, moveSpeed 5 walks 5 units in 1
        // second.
        distance = CombatFieldInfo.instance.mainPlayer.moveSpeed;
        moveDir = moveDir.normalized;
        float time = distance / CombatFieldInfo.instance.mainPlayer.moveSpeed;
        float totalTime = time;
        UIManager.instance.combatfieldPanel.blackFrameGO.SetActive(true);
        while (time > 0) {
            // The z step equals the y step, so z keeps tracking y while walking. OnPlayerEnter
            // keeps the same rule by setting z = y.
            CombatFieldInfo.instance.mainPlayer.position += (new Vector3(moveDir.x,moveDir.y, moveDir.y)) * CombatFieldInfo.instance.mainPlayer.moveSpeed * TimeManager.deltaTime;
            time -= TimeManager.deltaTime;
            // With totalTime 1 and an E_Right exit, time 0.5 puts the frame at (1088, 0). It nears
            // zero as time reaches zero, and may slightly overshoot on the last frame when time
            // goes negative.
            UIManager.instance.combatfieldPanel.blackFrameGO.GetComponent<RectTransform>().anchoredPosition = (time) / totalTime * blackFrameStartPos;
            yield return null;
        }
        CombatFieldInfo.instance.mainPlayer.modelManager.aniManager.PlayAnimationByName(1, CombatFieldInfo.instance.mainPlayer.modelManager.aniManager.animIdle, true, true);
        // Only the Photon master client reports the finished walk-out to MultiPlay_Logic, so the
        // next step is triggered once rather than once per client.
        if (PhotonNetwork.isMasterClient) {
            MultiPlay_Logic.instance.OnPlayerMoveOutFinished(leaveZone);
        }
    }
    public void PlayerEnterZone(int entranceIdx, Action onEnterFinished) {
        // The camera follows the main player and the UI is cleared before the entry sequence.
        CameraManager.instance.target = CombatFieldInfo.instance.mainPlayer;
        UIManager.instance.ShowUI_NULL();

        // Pets are dropped at the entrance's finish point, not its start, each scattered by up to
        // 0.2 on x and y. For example, a random pair (0.5, -1) offsets a pet by (0.1, -0.2).
        Vector3 startPos = entranceGroup[entranceIdx].startFinishPos.position;
        for (int i = CombatFieldInfo.instance.mainPlayer.petList.Count - 1; i >= 0; --i) {
            if (CombatFieldInfo.instance.mainPlayer.petList[i] == null) {
                CombatFieldInfo.instance.mainPlayer.petList.RemoveAt(i);
            }
            else {
                CombatFieldInfo.instance.mainPlayer.petList[i].position = startPos + new Vector3(UnityEngine.Random.Range(-1f,1f),UnityEngine.Random.Range(-1f, 1f),0)*.2f;
                // OnYChanged is called after each position change, with the new y, so the pet's
                // model updates to match.
                CombatFieldInfo.instance.mainPlayer.petList[i].modelManager.OnYChanged(CombatFieldInfo.instance.mainPlayer.petList[i].y);
                CombatFieldInfo.instance.mainPlayer.petList[i].aiManager.isAIWorking = false;
                CombatFieldInfo.instance.mainPlayer.petList[i].curMoveDir = Vector2.zero;
            }
        }
        if (CombatFieldInfo.instance.mainPlayer.followPet != null) {
            CombatFieldInfo.instance.mainPlayer.followPet.position = startPos + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0) * .2f;
            CombatFieldInfo.instance.mainPlayer.followPet.modelManager.OnYChanged(CombatFieldInfo.instance.mainPlayer.followPet.y);
            CombatFieldInfo.instance.mainPlayer.followPet.aiManager.isAIWorking = false;
            CombatFieldInfo.instance.mainPlayer.followPet.curMoveDir = Vector2.zero;
        }
        if (Event_OnPlayerEnter != null) {
            Event_OnPlayerEnter();
        }

        // The callback is passed into the coroutine and runs only after the walk-in completes.
        StartCoroutine(OnPlayerEnter(entranceIdx, onEnterFinished));
    }
    IEnumerator OnPlayerEnter(int entranceIdx, Action onEnterFinished) {
        CombatFieldInfo.instance.mainPlayer.curMoveDir = Vector2.zero;
        Vector3 startPos = entranceGroup[entranceIdx].startFinishPos.position;
        // This direction only sets the first facing and is replaced by the switch below for the
        // four listed directions. The time computed from it is overwritten with 1 before use.
        Vector3 moveDir = entranceGroup[entranceIdx].startFinishPos.position - CombatFieldInfo.instance.mainPlayer.position;
        CombatFieldInfo.instance.mainPlayer.roleMovement.UpdateFacing(moveDir, false);
        CombatFieldInfo.instance.mainPlayer.modelManager.aniManager.PlayAnimationByName(0, CombatFieldInfo.instance.mainPlayer.modelManager.aniManager.animRun, true, true);
        float time = moveDir.magnitude / CombatFieldInfo.instance.mainPlayer.moveSpeed;
        moveDir = moveDir.normalized;
        Vector2 blackFrameEndPos = Vector2.zero;
        // The camera starts above the finish point (y + 0.75, z -10). Each case then moves it 2.3
        // units in the entry direction, and vertical entries also move it 1.3 sideways toward the
        // facing.
        Vector3 cameraPos = new Vector3(startPos.x, startPos.y + 0.75f, -10);
        switch (entranceGroup[entranceIdx].startDir) {
            case EnumDefine.ENUM_Dir.E_Right:
                // The player starts one second of walking behind the finish point. With moveSpeed
                // 4 and a finish at x = 10, the start is x = 6, and walking right for 1 second at
                // speed 4 ends at 10.
                startPos = entranceGroup[entranceIdx].startFinishPos.position + new Vector3(-1, 0, 0) * CombatFieldInfo.instance.mainPlayer.moveSpeed;
                moveDir = new Vector3(1, 0, 0);
                blackFrameEndPos = new Vector2(-2176,0);
                cameraPos.x += 2.3f;
                break;
            case EnumDefine.ENUM_Dir.E_Left:
                startPos = entranceGroup[entranceIdx].startFinishPos.position + new Vector3(1, 0, 0) * CombatFieldInfo.instance.mainPlayer.moveSpeed;
                moveDir = new Vector3(-1, 0, 0);
                blackFrameEndPos = new Vector2(2176,0);
                cameraPos.x -= 2.3f;
                break;
            case EnumDefine.ENUM_Dir.E_Down:
                startPos = entranceGroup[entranceIdx].startFinishPos.position + new Vector3(0, 1, 0) * CombatFieldInfo.instance.mainPlayer.moveSpeed;
                moveDir = new Vector3(0, -1, 0);
                blackFrameEndPos = new Vector2(0,1336);
                // facingRight here is the facing set by the earlier UpdateFacing toward the finish
                // point, so the sideways camera offset follows that first facing.
                cameraPos.x += CombatFieldInfo.instance.mainPlayer.roleMovement.facingRight ? 1.3f : -1.3f;
                cameraPos.y -= 2.3f;
                break;
            case EnumDefine.ENUM_Dir.E_Top:
                startPos = entranceGroup[entranceIdx].startFinishPos.position + new Vector3(0, -1, 0) * CombatFieldInfo.instance.mainPlayer.moveSpeed;
                moveDir = new Vector3(0, 1, 0);
                blackFrameEndPos = new Vector2(0,-1336);
                cameraPos.x += CombatFieldInfo.instance.mainPlayer.roleMovement.facingRight ? 1.3f : -1.3f;
                cameraPos.y += 2.3f;
                break;
        }
        CombatFieldInfo.instance.mainPlayer.position = startPos;
        CombatFieldInfo.instance.mainPlayer.roleMovement.UpdateFacing(moveDir, false);
        // Fixed at one second, which matches the moveSpeed-long offset chosen above.
        time = 1f;
        float totalTime = time;
        
        CameraManager.instance.transform.position = cameraPos;
        UIManager.instance.combatfieldPanel.blackFrameGO.SetActive(true);
        // The frame starts at zero and slides toward blackFrameEndPos, the side opposite to where
        // the walk-out frame came from. With E_Right, half a second in it sits at (-1088, 0).
        UIManager.instance.combatfieldPanel.blackFrameGO.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        while (time > 0) {
            Vector3 tempPos = CombatFieldInfo.instance.mainPlayer.position;
            tempPos += moveDir * CombatFieldInfo.instance.mainPlayer.moveSpeed * TimeManager.deltaTime;
            // Sets z equal to y, the depth rule this file uses for the player.
            tempPos.z = tempPos.y;
            CombatFieldInfo.instance.mainPlayer.position = tempPos;
            UIManager.instance.combatfieldPanel.blackFrameGO.GetComponent<RectTransform>().anchoredPosition = (totalTime - time) / totalTime * blackFrameEndPos;
            time -= TimeManager.deltaTime;
            yield return null;
        }
        CombatFieldInfo.instance.mainPlayer.modelManager.aniManager.PlayAnimationByName(1, CombatFieldInfo.instance.mainPlayer.modelManager.aniManager.animIdle, true, true);
        CombatFieldInfo.instance.mainPlayer.roleStateMachine.ChangeState(CombatFieldInfo.instance.mainPlayer.roleStateMachine.idleState);
        //===开始处理怪物的生成
        isActive = true;
        UIManager.instance.combatfieldPanel.blackFrameGO.SetActive(false);
        // The RPC to all clients registers the player in each client's zone role list.
        CombatFieldInfo.instance.mainPlayer.photonView.RPC("AddRoleIntoZoneList", PhotonTargets.All);
        CombatFieldInfo.instance.mainPlayer.OnPlayerMoveInFinished();
        if (CombatFieldInfo.instance.mainPlayer.followPet != null) {
            // Stats scale linearly with the current level. For example, with curLevel 10 and a
            // per-level factor of 0.05, hpAdjust is 1.5 before the global ATTRADJUST_HP
            // multiplier.
            float hpAdjust = 1 + RuntimeDataManager.combatFieldData.curLevel * Config.ROLE_ATTR_ADJUST_HP;
            float atkAdjust = 1 + RuntimeDataManager.combatFieldData.curLevel * Config.ROLE_ATTR_ADJUST_ATK;
            float defAdjust = 1 + RuntimeDataManager.combatFieldData.curLevel * Config.ROLE_ATTR_ADJUST_DEF;
            float moveSpeedAdjust = 100f;
            float attackSpeedAdjust = 100f;
            hpAdjust *= Config.ATTRADJUST_HP;
            atkAdjust *= Config.ATTRADJUST_ATK;
            moveSpeedAdjust *= Config.ATTRADJUST_SPD;
            attackSpeedAdjust *= Config.ATTRADJUST_SPD;

            StaticData_RoleAttrItem attrItemData = StaticDataManager.roleAttrLib.GetAttrItemById(CombatFieldInfo.instance.mainPlayer.followPet.attrId);
            // The follow pet's max HP gets a further factor of 2 on top of the level and global
            // scaling. Crit, critBonus, hpCount and hpRegen pass through from the static data
            // unscaled.
            CombatFieldInfo.instance.mainPlayer.followPet.roleAttr.InitAttribution(moveSpeedAdjust, attackSpeedAdjust, attrItemData.maxHP * hpAdjust * 2, attrItemData.hpCount, attrItemData.hpRegen, attrItemData.atk * atkAdjust, attrItemData.def * defAdjust, attrItemData.crit, attrItemData.critBonus, 1f);
            CombatFieldInfo.instance.mainPlayer.followPet.photonView.RPC("AddRoleIntoZoneList", PhotonTargets.All);
        }
        // There is no null check here; this relies on PlayerEnterZone having pruned null pets
        // before the coroutine started.
        for (int i = 0; i < CombatFieldInfo.instance.mainPlayer.petList.Count; ++i) {
            CombatFieldInfo.instance.mainPlayer.petList[i].aiManager.isAIWorking = true;
        }
        if (CombatFieldInfo.instance.mainPlayer.followPet != null) {
            CombatFieldInfo.instance.mainPlayer.followPet.aiManager.isAIWorking = true;
            // CleanTarget resets the follow pet's target when its AI is switched back on.
            CombatFieldInfo.instance.mainPlayer.followPet.aiManager.CleanTarget();
        }
        // Order: the caller's callback runs first, then the shared event, then the exit hint is
        // allowed.
        if (onEnterFinished != null) {
            onEnterFinished();
        }
        if (Event_OnPlayerEnterFinished != null) {
            Event_OnPlayerEnterFinished();
        }
        CombatFieldInfo.instance.canShowExitHint = true;
    }
    public void AddRole(CombatRole role) {
        // Duplicate adds are ignored, which RemoveRole's enemy count depends on.
        if (!allRoleList.Contains(role)) {
            allRoleList.Add(role);
        }
    }
    public void RemoveRole(CombatRole role) {
        // Walks backward, removing nulls and the given role, and counts the enemies it passes.
        // Once the role is removed after at least one enemy has been seen, it stops early. So the
        // count is zero only when no other enemy is in the list. For example, [E1, P, role] gives
        // 1, and [P, role] gives 0.
        int aliveEnemyCount = 0;
        for (int i = allRoleList.Count - 1; i >= 0; --i) {
            if (allRoleList[i] == null || allRoleList[i] == role) {
                allRoleList.RemoveAt(i);
                if (aliveEnemyCount > 0) {
                    break;
                }
            }
            else {
                if (allRoleList[i].teamType == EnumDefine.ENUM_TeamType.E_Enemy) {
                    ++aliveEnemyCount;
                }
            }
        }
        if(Event_OnRoleDie!=null)
            Event_OnRoleDie(role);
        if (aliveEnemyCount == 0) {
            // Every CombatField_SceneDropStone in the scene has its coroutines stopped and its
            // GameObject destroyed, not only those belonging to this zone.
            CombatField_SceneDropStone[] stones = FindObjectsOfType<CombatField_SceneDropStone>();
            for (int i = 0; i < stones.Length; ++i) {
                stones[i].StopAllCoroutines();
                Destroy(stones[i].gameObject);
            }
            if (Event_OnAllEnemyDie != null) {
                Event_OnAllEnemyDie();
                UIManager.instance.combatfieldPanel.inputPanel.CleanPetCooldown();
                if (CombatFieldInfo.instance.mainPlayer.followPet != null) {
                    // Sends the follow pet a hit of type E_Heal with an amount equal to its
                    // curMaxHP.
                    CombatFieldInfo.instance.mainPlayer.followPet.TakeDamage(CombatFieldInfo.instance.mainPlayer.followPet.roleAttr.curMaxHP, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Heal, Vector2.zero, false, true);
                }
                StartCoroutine(DestroyAll_E_Neutral());
            }
        }
    }
    /// <summary>
    /// Every 0.1 seconds it hits one neutral role with -(curMaxHP + 1). It keeps going while a pass
    /// finds a second neutral, and stops after a pass finds at most one.
    /// </summary>
    IEnumerator DestroyAll_E_Neutral() {
        bool isDo = true;
        float lastDoTime = Time.time;
        while (isDo) {
            // The check isDo = true only happens when a second neutral is found after one was hit
            // in the same pass. For example, with 3 neutrals, the passes at about 0.1 s and 0.2 s
            // each continue, depending on how many neutrals are still in the list.
            if (Time.time - lastDoTime > .1f) {
                isDo = false;
                bool hasDestroyed = false;
                for (int i = allRoleList.Count - 1; i >= 0; --i) {
                    if (allRoleList[i].teamType == EnumDefine.ENUM_TeamType.E_Neutral) {
                        if (hasDestroyed) {
                            isDo = true;
                            break;
                        }
                        hasDestroyed = true;
                        lastDoTime = Time.time;
                        allRoleList[i].TakeDamage(-(allRoleList[i].roleAttr.curMaxHP + 1), DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.zero, true, true);
                    }
                }
            }
            yield return null; 
        }
    }
    public void AddActiveObject(ActiveObject_Base obj) {
        // When the new object is a blocker, every loot item whose box overlaps its body box is
        // launched to a nearby random point, so loot does not stay trapped inside it.
        if (obj.modelManager.isBlocker) {
            obj.modelManager.RecalculateBodyBox();
            if (activeObjectList != null) {
                for (int i = activeObjectList.Count - 1; i >= 0; --i) {
                    if (activeObjectList[i] == null) {
                        activeObjectList.RemoveAt(i);
                    }
                    else if(activeObjectList[i].GetComponent<LootItem>()){
                        activeObjectList[i].modelManager.RecalculateBodyBox();
                        // Both boxes are recalculated just before the overlap test, so the test
                        // uses current positions.
                        bool isTesting = Intersection.TestBox2Box2(ref obj.modelManager.bodySize.bodyBox, ref activeObjectList[i].modelManager.bodySize.bodyBox);
                        if (isTesting) {
                            Vector3 pos = activeObjectList[i].transform.position;
                            pos.z = 0;
                            Vector3 endPos = CombatFieldUtils.GetARandomPosAtPos(pos, 3f, 3f);
                            // The launch is sent by RPC to all clients, from the loot's position
                            // at z = 0 toward the random end point, with 0.3 as the last argument.
                            activeObjectList[i].photonView.RPC("LaunchLootItem", PhotonTargets.All, pos, endPos, .3f);
                        }
                    }
                }
            }
        }

        // The object is added whether or not it is a blocker. There is no duplicate check.
        activeObjectList.Add(obj);
    }
    public void RemoveActiveObject(ActiveObject_Base obj) {
        // Does not stop at the first match, so every copy of obj is removed and the event fires
        // once per copy. Nulls found on the way are pruned.
        for (int i = activeObjectList.Count - 1; i >= 0; --i) {
            if (activeObjectList[i] == null) {
                activeObjectList.RemoveAt(i);
            }
            else if(obj == activeObjectList[i]){
                if(Event_OnOpenAcitveObj!=null)
                    Event_OnOpenAcitveObj(activeObjectList[i]);
                activeObjectList.RemoveAt(i);
            }
        }
    }
    public void AddTrap(TrapEmitter trap) {
        // No duplicate check; RemoveTrap removes only one copy per call.
        activeTrapList.Add(trap);
    }
    public void RemoveTrap(TrapEmitter trap) {
        // Searches from the end and removes only the first match found.
        for(int i = activeTrapList.Count-1;i>=0;--i){
            if(trap == activeTrapList[i]) {
                activeTrapList.RemoveAt(i);
                break;
            }
        }
    }
    /// <summary>
    /// The new blocker's box is recalculated before testing. Overlapping loot is pushed with range
    /// arguments 2 and 1, where AddActiveObject uses 3 and 3.
    /// </summary>
    public void AddBlocker(BodyPart bp) {
        blockerList.Add(bp);
        bp.ReCalculateBox();
        for (int i = activeObjectList.Count - 1; i >= 0; --i) {
            if (activeObjectList[i] == null) {
                activeObjectList.RemoveAt(i);
            }
            else if (activeObjectList[i].GetComponent<LootItem>()) {
                activeObjectList[i].modelManager.RecalculateBodyBox();
                bool isTesting = Intersection.TestBox2Box2(ref bp.bodyBox, ref activeObjectList[i].modelManager.bodySize.bodyBox);
                if (isTesting) {
                    Vector3 pos = activeObjectList[i].transform.position;
                    pos.z = 0;
                    Vector3 endPos = CombatFieldUtils.GetARandomPosAtPos(pos, 2f, 1f);
                    activeObjectList[i].photonView.RPC("LaunchLootItem", PhotonTargets.All, pos, endPos, .3f);
                }
            }
        }
    }
    public void RemoveBlocker(BodyPart bp) {
        // Removes one matching entry, the last one in the list, then stops.
        for (int i = blockerList.Count - 1; i >= 0; --i) {
            if (blockerList[i] == bp) {
                blockerList.RemoveAt(i);
                break;
            }
        }
    }
    public void AddLoot(StaticData_LootItem itemData, int lootCount, Vector2 pos) {
        // Spawns lootCount separate items at the same position with no extra parameters. A count
        // of zero or less spawns nothing.
        for (int i = 0; i < lootCount; ++i) {
            SpawnLoot(itemData, pos, null, null);
        }
    }
    public void AddLootEquip(StaticData_LootItem itemData, Vector2 pos, string enchant, float lastSkillTime) {
        // The enchant string and lastSkillTime travel as the two string parameters. lastSkillTime
        // is formatted with float.ToString, which uses the current culture.
        SpawnLoot(itemData, pos, enchant, lastSkillTime.ToString());
    }
    void SpawnLoot(StaticData_LootItem itemData, Vector2 pos, string param1, string param2) {
        // Thin wrapper so both loot paths go through CombatFieldUtils.SpawnLoot.
        CombatFieldUtils.SpawnLoot(itemData, pos, param1, param2);
    }
    public CombatRole GetNearestRole(EnumDefine.ENUM_TeamType teamType, Vector2 pos, float range, bool isIgnoreNeutral = true) {
        // Returns the closest role whose team is not teamType, strictly within range; neutrals are
        // skipped unless isIgnoreNeutral is false. Starting minDistance at range makes range the
        // cutoff, so a role exactly at range is not picked and the result is null when none
        // qualifies.
        float minDistance = float.MaxValue;
        CombatRole targetRole = null;
        minDistance = range;
        for (int i = 0; i < allRoleList.Count; ++i) {
            if (allRoleList[i].teamType == teamType){
                continue;
            }
            if (isIgnoreNeutral && allRoleList[i].teamType == EnumDefine.ENUM_TeamType.E_Neutral) {
                continue;
            }
            float distance = Vector2.Distance(pos, allRoleList[i].positionV2);
            if (distance < minDistance) {
                minDistance = distance;
                targetRole = allRoleList[i];
            }
        }
        return targetRole;
    }
    /// <summary>
    /// 根据指定的品阶排序，找目标
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="range"></param>
    /// <param name="teamDic">每个team的权重</param>
    /// <returns></returns>
    public CombatRole GetNearestRole(Vector2 pos, float range, Dictionary<EnumDefine.ENUM_TeamType,int> teamDic) {
        // A lower weight in teamDic always wins over distance, and within the same weight the
        // nearer role wins. Teams missing from teamDic are ignored. For example, with {Enemy: 0,
        // Neutral: 1} and range 5, an enemy at 4 beats a neutral at 1.
        float minDistance = float.MaxValue;
        CombatRole targetRole = null;
        minDistance = range;
        int curLevel = 999;
        for (int i = 0; i < allRoleList.Count; ++i) {
            if (teamDic.ContainsKey(allRoleList[i].teamType)) {
                int curTypeLevel = teamDic[allRoleList[i].teamType];
                if (curTypeLevel <= curLevel) {
                    float distance = Vector2.Distance(pos, allRoleList[i].positionV2);
                    // When a lower weight is found, minDistance is reset to that role's distance,
                    // so later roles of the same weight have to be closer than it.
                    if (distance < range && (curTypeLevel < curLevel || distance < minDistance)) {
                        minDistance = distance;
                        targetRole = allRoleList[i];
                        curLevel = curTypeLevel;
                    }
                }
            }
            
        }
        return targetRole;
    }
    public LootItem GetNearestLoot(Vector2 pos, float range, Dictionary<EnumDefine.ENUM_ItemType,int> typeDic) {
        // Same priority rule as the weighted GetNearestRole, keyed on each loot item's itemType.
        // The backward loop also prunes null active objects as it goes.
        float minDistance = float.MaxValue;
        LootItem targetLoot = null;
        minDistance = range;
        int curLevel = 999;
        for (int i = activeObjectList.Count - 1; i >= 0; --i) {
            if (activeObjectList[i] == null) {
                activeObjectList.RemoveAt(i);
            }
            else {
                if (activeObjectList[i] is LootItem) {
                    LootItem loot = (LootItem)activeObjectList[i];
                    if (typeDic.ContainsKey(loot.itemData.itemType)) {
                        int curTypeLevel = typeDic[loot.itemData.itemType];
                        if (curTypeLevel <= curLevel) {
                            // Distance is measured in x and y from the loot's transform, ignoring
                            // z.
                            float distance = Vector2.Distance(pos, new Vector2(loot.transform.position.x, loot.transform.position.y));
                            if (distance < range && (curTypeLevel < curLevel || distance < minDistance)) {
                                minDistance = distance;
                                targetLoot = loot;
                                curLevel = curTypeLevel;
                            }
                        }
                    }
                }
            }
        }
        return targetLoot;
    }

    /// <summary>
    /// 判断某个点是否在activeZone中
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public bool IsActiveAtPos(Vector2 pos, bool isIgnoreBlocker = false) {
        // Any positive result from zoneData counts as active for general positions.
        return zoneData.IsActiveAtPos(pos, isIgnoreBlocker) > 0;
    }
    public bool IsActiveAtPosForLootItem(Vector2 pos) {
        // Loot needs a result of exactly 1 and always checks blockers, so it is stricter than
        // IsActiveAtPos.
        return zoneData.IsActiveAtPos(pos, false)==1;
    }
    /// <summary>
    /// 获取对应的有效位置
    /// </summary>
    /// <param name="dir">方向</param>
    public Vector2 GetActivePos(CombatRole role, Vector2 dir) {
        // Delegates to zoneData, which picks the position from the role and the given direction.
        return zoneData.GetActivePos(role, dir);
    }

    /// <summary>
    /// Editor drawing of the zone layout: active rectangles green, unactive red, camera area
    /// yellow, leave zones blue, and entrances white and grey. The method returns before drawing
    /// anything when zoneData is missing.
    /// </summary>
    void OnDrawGizmos() {
        Gizmos.color = Color.green;
        if (zoneData == null) return;
        if (zoneData.activeZoneList != null) {
            for (int i = 0; i < zoneData.activeZoneList.Count; ++i) {
                // Each rectangle is drawn as four edges in order: bottom, right, top, left.
                Gizmos.DrawLine(new Vector2(zoneData.activeZoneList[i].activeZone.xMin,zoneData.activeZoneList[i].activeZone.yMin),new Vector2(zoneData.activeZoneList[i].activeZone.xMax,zoneData.activeZoneList[i].activeZone.yMin));
                Gizmos.DrawLine(new Vector2(zoneData.activeZoneList[i].activeZone.xMax, zoneData.activeZoneList[i].activeZone.yMin), new Vector2(zoneData.activeZoneList[i].activeZone.xMax, zoneData.activeZoneList[i].activeZone.yMax));
                Gizmos.DrawLine(new Vector2(zoneData.activeZoneList[i].activeZone.xMax, zoneData.activeZoneList[i].activeZone.yMax), new Vector2(zoneData.activeZoneList[i].activeZone.xMin, zoneData.activeZoneList[i].activeZone.yMax));
                Gizmos.DrawLine(new Vector2(zoneData.activeZoneList[i].activeZone.xMin, zoneData.activeZoneList[i].activeZone.yMax), new Vector2(zoneData.activeZoneList[i].activeZone.xMin, zoneData.activeZoneList[i].activeZone.yMin));
            }
        }
        Gizmos.color = Color.red;
        if (zoneData.unactiveZoneList != null) {
            for (int i = 0; i < zoneData.unactiveZoneList.Count; ++i) {
                Gizmos.DrawLine(new Vector2(zoneData.unactiveZoneList[i].activeZone.xMin, zoneData.unactiveZoneList[i].activeZone.yMin), new Vector2(zoneData.unactiveZoneList[i].activeZone.xMax, zoneData.unactiveZoneList[i].activeZone.yMin));
                Gizmos.DrawLine(new Vector2(zoneData.unactiveZoneList[i].activeZone.xMax, zoneData.unactiveZoneList[i].activeZone.yMin), new Vector2(zoneData.unactiveZoneList[i].activeZone.xMax, zoneData.unactiveZoneList[i].activeZone.yMax));
                Gizmos.DrawLine(new Vector2(zoneData.unactiveZoneList[i].activeZone.xMax, zoneData.unactiveZoneList[i].activeZone.yMax), new Vector2(zoneData.unactiveZoneList[i].activeZone.xMin, zoneData.unactiveZoneList[i].activeZone.yMax));
                Gizmos.DrawLine(new Vector2(zoneData.unactiveZoneList[i].activeZone.xMin, zoneData.unactiveZoneList[i].activeZone.yMax), new Vector2(zoneData.unactiveZoneList[i].activeZone.xMin, zoneData.unactiveZoneList[i].activeZone.yMin));
            }
        }
        //===draw area
        if (zoneData.activeAreaList != null) {
            for (int i = 0; i < zoneData.activeAreaList.Count; ++i) {
                // Boxes are recalculated before each draw, so the gizmos follow edits made in the
                // scene.
                zoneData.activeAreaList[i].RecalculateBox();
                MathLibUtils.DrawBox(ref zoneData.activeAreaList[i].areaBox, Color.green);
            }
        }
        if (zoneData.unactiveAreaList != null) {
            for (int i = 0; i < zoneData.unactiveAreaList.Count; ++i) {
                zoneData.unactiveAreaList[i].RecalculateBox();
                MathLibUtils.DrawBox(ref zoneData.unactiveAreaList[i].areaBox, Color.red);
            }
        }

        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(new Vector2(zoneData.cameraArea.xMin, zoneData.cameraArea.yMin), new Vector2(zoneData.cameraArea.xMax, zoneData.cameraArea.yMin));
        Gizmos.DrawLine(new Vector2(zoneData.cameraArea.xMax, zoneData.cameraArea.yMin), new Vector2(zoneData.cameraArea.xMax, zoneData.cameraArea.yMax));
        Gizmos.DrawLine(new Vector2(zoneData.cameraArea.xMax, zoneData.cameraArea.yMax), new Vector2(zoneData.cameraArea.xMin, zoneData.cameraArea.yMax));
        Gizmos.DrawLine(new Vector2(zoneData.cameraArea.xMin, zoneData.cameraArea.yMax), new Vector2(zoneData.cameraArea.xMin, zoneData.cameraArea.yMin));

        Gizmos.color = Color.blue;
        if (zoneData.leaveZoneList != null) {
            for (int i = 0; i < zoneData.leaveZoneList.Count; ++i) {
                Gizmos.DrawLine(new Vector2(zoneData.leaveZoneList[i].activeZone.xMin, zoneData.leaveZoneList[i].activeZone.yMin), new Vector2(zoneData.leaveZoneList[i].activeZone.xMax, zoneData.leaveZoneList[i].activeZone.yMin));
                Gizmos.DrawLine(new Vector2(zoneData.leaveZoneList[i].activeZone.xMax, zoneData.leaveZoneList[i].activeZone.yMin), new Vector2(zoneData.leaveZoneList[i].activeZone.xMax, zoneData.leaveZoneList[i].activeZone.yMax));
                Gizmos.DrawLine(new Vector2(zoneData.leaveZoneList[i].activeZone.xMax, zoneData.leaveZoneList[i].activeZone.yMax), new Vector2(zoneData.leaveZoneList[i].activeZone.xMin, zoneData.leaveZoneList[i].activeZone.yMax));
                Gizmos.DrawLine(new Vector2(zoneData.leaveZoneList[i].activeZone.xMin, zoneData.leaveZoneList[i].activeZone.yMax), new Vector2(zoneData.leaveZoneList[i].activeZone.xMin, zoneData.leaveZoneList[i].activeZone.yMin));
                // Links each leave zone's center to its leavePos, the target used by the walk-out.
                Gizmos.DrawLine(zoneData.leaveZoneList[i].activeZone.center, zoneData.leaveZoneList[i].leavePos);
            }
        }

        for (int i = 0; i < entranceGroup.Length; ++i) {
            Gizmos.color = Color.white;
            if (entranceGroup[i].startPos) {
                Gizmos.DrawWireSphere(entranceGroup[i].startPos.position, .2f);
            }
            Gizmos.color = Color.grey;
            if (entranceGroup[i].startFinishPos) {
                Gizmos.DrawWireSphere(entranceGroup[i].startFinishPos.position, .2f);
            }
            if (entranceGroup[i].startPos && entranceGroup[i].startFinishPos) {
                Vector3 lineDir = entranceGroup[i].startFinishPos.position - entranceGroup[i].startPos.position;
                // The ray is trimmed by 0.2 at each end, so it runs between the two 0.2-radius
                // spheres. For example, a 1-unit gap gives a 0.6-long ray starting 0.2 from
                // startPos.
                Gizmos.DrawRay(entranceGroup[i].startPos.position + lineDir.normalized * .2f, lineDir.normalized * (lineDir.magnitude-.4f));
            }
        }
    }
}
