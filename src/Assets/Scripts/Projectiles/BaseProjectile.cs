/*
 * A networked projectile that builds a pooled model from static projectile data, takes its damage
 * values from an owner found by Photon view id or straight from the caller, then runs an optional
 * start, fly and end Spine animation sequence. InitProjectile, run directly or through
 * InitPorjectileNetwork, must come first because every later step uses modelManager.
 * SetOwnerNetwork or InitWithoutOwner comes next, and SetExtra must follow SetOwnerNetwork because
 * that call clears the extra list. LaunchProjectile then starts the flight. Only the owning client
 * ages and moves the projectile and broadcasts its end to the other clients. Reaching the end, or
 * finishing the end animation, leads to Dispose.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class BaseProjectile : Photon.MonoBehaviour
{
    //初始化數據相關
    public CombatRole roleOwner;
    /// <summary>
    /// True only during the fly phase, and Update ages and moves the projectile only while it is
    /// true.
    /// </summary>
    public bool isAlive;
    /// <summary>
    /// Set when LaunchProjectile gets a time of zero or less, so the lifetime never counts down and
    /// only a hit or an end RPC finishes the projectile.
    /// </summary>
    public bool isLoop;
    public float curLife;
    public EnumDefine.ENUM_TeamType teamType;
    public ProjectileModelManager modelManager;
    /// <summary>
    /// Equals atk times skillAdjust from SetOwnerNetwork, or the raw dmg from InitWithoutOwner, and
    /// is also sent as a string parameter for some buffs.
    /// </summary>
    public float baseATK;
    [HideInInspector]
    public bool isCrit;
    [HideInInspector]
    public bool isCritEffect;
    [HideInInspector]
    public float critBonus;
    [HideInInspector]
    public bool isExtraDamage;
    public string startAnim;
    public string flyAnim;
    public string endAnim;
    public string hitAudio;
    protected GameObject targetPosMark;
    //啟動時數據
    protected Vector3 startPos;
    public Vector3 targetPos;
    public bool isMovingRight;
    public string param = string.Empty;
    public StaticData_ProjectileItem projData;

    /// <summary>
    /// Stops the end animation from being restarted if OnProjectileEnd runs again while it is still
    /// playing.
    /// </summary>
    private bool isPlayedEndAnim;
    /// <summary>
    /// Gets one entry per SetExtra call, and every entry is applied to every hit role.
    /// </summary>
    private List<ExtraDamageStruct> extraDamageList = new List<ExtraDamageStruct>();
    /// <summary>
    /// Pooled effect transforms, recycled in Dispose only when projData.isRemoveAtEnd is set.
    /// </summary>
    private List<Transform> extraEffectList = new List<Transform>();
    public struct ExtraDamageStruct
    {
        public DMGResult.ENUM_DMG_Type dmgType;
        public float extraSkillAdjust;
        public int buffId;
        public int buffStack;
    }
    //運行時數據
    public List<CombatRole> hitRoles = new List<CombatRole>();
    public List<CombatRole> hasHitRoles = new List<CombatRole>();

    public float y
    {
        get { return transform.position.y; }
    }

    //初始化Projectile對象
    [PunRPC]
    public virtual void InitPorjectileNetwork(int pId)
    {
        // Only the id crosses the network, and each client looks up the data and builds its own
        // model from it.
        StaticData_ProjectileItem _data = StaticDataManager.projectileLib.GetProjectileById(pId);
        InitProjectile(_data);
    }

    [PunRPC]
    public virtual void SetProjectileAnimData(string sAnim, string fAnim, string eAnim)
    {
        startAnim = sAnim;
        flyAnim = fAnim;
        endAnim = eAnim;
    }

    public virtual void InitProjectile(StaticData_ProjectileItem pData)
    {
        projData = pData;
        // The pooled model is parented to this object and placed at its origin so it moves with
        // the projectile root.
        Transform model = ObjectPool.instance.GetObjectByResPath("Projectiles/" + projData.resPath, true);
        model.SetParent(transform);
        model.position = transform.position;
        modelManager = model.GetComponent<ProjectileModelManager>();

    }

    //開始執行Projectile
    [PunRPC]
    public virtual void SetOwnerNetwork(EnumDefine.ENUM_TeamType tType, int viewId, float skillAdjust, float atk, bool isCrit, bool isCritEffect)
    {
        //初始化攻擊相關
        PhotonView _targetPV = PhotonView.Find(viewId);
        // The view id may not resolve on this client; roleOwner then stays null, critBonus falls
        // back to 1.5, and damage RPCs send owner id 0.
        roleOwner = _targetPV == null ? null : _targetPV.GetComponent<CombatRole>();
        teamType = tType;
        // For example, atk 100 with skillAdjust 1.5 gives a baseATK of 150.
        baseATK = atk * skillAdjust;
        this.isCrit = isCrit;
        this.isCritEffect = isCritEffect;
        critBonus = roleOwner == null ? 1.5f : roleOwner.roleAttr.critBonus.current;
        
        isExtraDamage = false;
        // Extras left from an earlier launch are dropped here, so SetExtra calls made before this
        // one are lost.
        extraDamageList.Clear();
        modelManager.SetOwner(this);
        modelManager.OnYChanged(y);
        // The Spine event handler added here is removed again in Dispose.
        modelManager.aniController.state.Event += BaseProjectile_roleAniManager_aniController_state_Event;
    }

    /// <summary>
    /// A local setup that looks up no owner, so roleOwner, isCritEffect and the extra list keep
    /// whatever values they already had.
    /// </summary>
    public void InitWithoutOwner(EnumDefine.ENUM_TeamType team, float dmg, bool isCrit, float critBonus)
    {
        teamType = team;
        baseATK = dmg;
        this.isCrit = isCrit;
        this.critBonus = critBonus;
        modelManager.SetOwner(this);
        modelManager.OnYChanged(y);
        modelManager.aniController.state.Event += BaseProjectile_roleAniManager_aniController_state_Event;
    }

    //設置伴隨Projectile的額外傷害
    /// <summary>
    /// 設置伴隨Projectile的額外傷害
    /// </summary>
    /// <param name="dType">伴隨瀨楚傷害類型</param>
    /// <param name="adjust">伴隨傷害加成倍率</param>
    /// <param name="bId">添加伴隨BUFFId</param>
    /// <param name="bStack">伴隨BUFF疊加數</param>
    /// <param name="effectRes">伴隨特效Res</param>
    [PunRPC]
    public void SetExtra(DMGResult.ENUM_DMG_Type dType, float adjust, int bId, int bStack, string effectRes)
    {
        isExtraDamage = true;
        ExtraDamageStruct extraDamage;
        extraDamage = new ExtraDamageStruct();
        extraDamage.dmgType = dType;
        extraDamage.extraSkillAdjust = adjust;
        extraDamage.buffId = bId;
        extraDamage.buffStack = bStack;
        extraDamageList.Add(extraDamage);

        Transform effObject = ObjectPool.instance.GetObjectByResPath(effectRes, true);
        // The effect starts at the model's position, offset slightly in z.
        effObject.transform.position = modelManager.transform.position + new Vector3(0, 0, 0.001f);
        // The follower pins the effect to the model's root bone so it tracks the animated
        // projectile.
        BoneFollowerFix follower = effObject.gameObject.AddComponent<BoneFollowerFix>();

        follower.skeletonRenderer = modelManager.aniController;
        follower.boneName = "root";
        follower.zPos = 0.001f;
        follower.transform.localScale = Vector3.one;

        var effparticles = effObject.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < effparticles.Length; i++)
        {
            ParticleSystem.ShapeModule sm = effparticles[i].shape;
            // Mesh-shaped emitters take the projectile model's mesh, and Clear drops any particles
            // emitted before the effect was moved.
            if (sm.shapeType == ParticleSystemShapeType.Mesh)
            {
                sm.mesh = modelManager.aniController.GetComponent<MeshFilter>().mesh;
            }
            effparticles[i].Clear();
        }

        extraEffectList.Add(effObject);
    }


    [PunRPC]
    public virtual void LaunchProjectile(Vector3 sPos,Vector3 tPos,float height,float time,float size,string p)
    {
        // isAlive stays false until the fly phase, so Update neither ages nor moves the projectile
        // during the start animation.
        isAlive = false;
        // For example, a time of 0 makes the projectile loop with curLife 0, while a time of 2
        // gives it two seconds to live.
        isLoop = time <= 0;
        isPlayedEndAnim = false;
        curLife = time;
        hitRoles.Clear();
        hasHitRoles.Clear();
        startPos = sPos;
        targetPos = tPos;
        param = p;

        transform.position = sPos;
        // Height lifts only the model, so the root stays at sPos and OnYChanged receives the
        // root's y.
        modelManager.transform.localPosition = new Vector3(0,height,0);
        modelManager.OnYChanged(transform.position.y);
        // Only x decides the facing, and an equal x counts as moving right; for example, size 2
        // moving left gives a model scale of (-2, 2, 2).
        isMovingRight = (tPos.x >= sPos.x);
        Vector3 _scale = Vector3.one;
        _scale.x = isMovingRight ? 1 : -1;
        modelManager.transform.localScale = _scale * size;

        OnProjectileStart();
    }

    [PunRPC]
    public void PlayAudio(string resPath)
    {
        SoundCue.PlayPrefabAndDestroy(resPath);
    }

    public virtual void OnProjectileStart()
    {
        // With no start animation the projectile goes straight into flight.
        if (string.IsNullOrEmpty(startAnim))
        {
            OnProjectileFly();
            return;
        }

        modelManager.PlayAnimation(0, startAnim, false, true);
        // The Complete handler switches to the fly phase when the start animation finishes.
        modelManager.aniController.state.Complete += BaseProjectile_roleAniManager_aniController_state_Complete;
    }

    public virtual void OnProjectileFly()
    {
        isAlive = true;
        modelManager.PlayAnimation(0, flyAnim, projData.isFlyLoop, true);
    }

    public virtual void OnProjectileEnd()
    {
        isAlive = false;
        HideTargetPosMark();
        // With no end animation the projectile is disposed at once.
        if (string.IsNullOrEmpty(endAnim))
        {
            Dispose();
        }
        else if(!isPlayedEndAnim)
        {
            isPlayedEndAnim = true;
            modelManager.PlayAnimation(0, endAnim, false, true);
            // Removing the handler before adding it keeps it subscribed only once.
            modelManager.aniController.state.Complete -= BaseProjectile_roleAniManager_aniController_state_Complete;
            modelManager.aniController.state.Complete += BaseProjectile_roleAniManager_aniController_state_Complete;
        }

        // Clients that receive this RPC call OnProjectileEnd with isMine false, so they do not
        // broadcast it again.
        if (photonView.isMine)
            photonView.RPC("OnProjectileEndNetwork",PhotonTargets.Others);
    }

    [PunRPC]
    public void OnProjectileEndNetwork()
    {
        OnProjectileEnd();
    }

    protected virtual void Update()
    {
        // Clients that do not own the projectile skip lifetime and movement here.
        if (!photonView.isMine)
            return;

        if (isAlive)
        {
            if (!isLoop)
            {
                // For example, curLife 0.5 with deltaTime 0.2 reaches -0.1 on the third frame,
                // which ends the projectile before any movement that frame.
                curLife -= TimeManager.deltaTime;
                if (curLife <= 0)
                {
                    OnProjectileEnd();
                    return;
                }
            }

            OnUpdateMovement(TimeManager.deltaTime);    
        }
    }

    /// <summary>
    /// An empty hook for subclasses, called each frame with the elapsed time while the projectile
    /// is alive.
    /// </summary>
    public virtual void OnUpdateMovement(float dt)
    {

    }

    /// <summary>
    /// Deals only the extra damage entries, once per entry for each role in hitRoles, and then ends
    /// the projectile or resets it for another hit.
    /// </summary>
    public virtual void OnProjectileHitRoles(float skillAdjust)
    {
        if (isExtraDamage)
        {
            for (int i = 0; i < hitRoles.Count; i++)
            {
                for (int j = 0; j < extraDamageList.Count; j++)
                {
                    // The multipliers stack; for example, an extra adjust of 0.5 with a
                    // skillAdjust of 2 passes 1.0, and the launch-time crit flag is reused.
                    DMGResult dmgResult = DamageCalculator.CalculateDMG(this, hitRoles[i], extraDamageList[j].extraSkillAdjust * skillAdjust, isCrit);
                    dmgResult.damageType = extraDamageList[j].dmgType;
                    // The knockback direction is plain ±x, matching the projectile's facing.
                    hitRoles[i].photonView.RPC("TakeDamageOnlyNetwork", PhotonTargets.All, roleOwner == null ? 0 : roleOwner.photonView.viewID, dmgResult.damageValue, dmgResult.hitType, dmgResult.damageType, isMovingRight ? new Vector2(1, 0) : new Vector2(-1, 0));
                    // The role is checked after the damage RPC is sent, so the buff goes out only
                    // while the role exists and is not marked dead.
                    if(hitRoles[i] != null && !hitRoles[i].isDie)
                    {
                        int _addBuff = extraDamageList[j].buffId;
                        // These two buff ids get baseATK as a string parameter, and 2011002 is
                        // swapped for 2011003 on bosses.
                        if (_addBuff == 2011001 || _addBuff == 2911201)
                        {
                            hitRoles[i].photonView.RPC("AddBuffNetworkWithParam", PhotonTargets.All, _addBuff, extraDamageList[j].buffStack, baseATK.ToString());
                        }
                        else
                        {
                            _addBuff = (_addBuff == 2011002 && hitRoles[i].isBoss) ? 2011003 : _addBuff;
                            hitRoles[i].photonView.RPC("AddBuffNetwork", PhotonTargets.All, _addBuff, extraDamageList[j].buffStack);
                        }
                    }
                }
            }
        }

        // isHitEnd is checked before isMultiHit, so a projectile with both flags set ends on its
        // first hit.
        if (projData.isHitEnd)
        {
            OnProjectileEnd();
        }
        else if (projData.isMultiHit)
        {//如果是多段攻擊則攻擊成功后需要重置 hasHitRoles，讓本次Projectile可以重複傷害hitRoles的effRole
            hasHitRoles.Clear();
        }
    }

    public virtual void Dispose()
    {
        if (modelManager != null)
        {
            modelManager.aniController.state.Event -= BaseProjectile_roleAniManager_aniController_state_Event;
        }
        // Without isRemoveAtEnd only projData is cleared, and the object and its effects stay in
        // the scene.
        if (projData != null && projData.isRemoveAtEnd)
        {
            if (extraEffectList.Count > 0)
            {
                for (int i = 0; i < extraEffectList.Count; i++)
                {
                    if (extraEffectList[i] != null)
                    {
                        // The follower added in SetExtra is removed before pooling so a reused
                        // effect does not end up with a second follower.
                        Destroy(extraEffectList[i].GetComponent<BoneFollowerFix>());
                        ObjectPool.instance.RecycleObject(extraEffectList[i]);
                    }
                }
                extraEffectList.Clear();
            }
            if (modelManager != null)
            {
                ObjectPool.instance.RecycleObject(modelManager.transform);
            }
            Destroy(this.gameObject);
        }
        projData = null;
    }

    /// <summary>
    /// Fly completions return early and leave the handler subscribed; any other completion
    /// unsubscribes it and then moves to the fly phase or disposes.
    /// </summary>
    void BaseProjectile_roleAniManager_aniController_state_Complete(Spine.TrackEntry trackEntry)
    {
        if (trackEntry.animation.name == flyAnim)
        {
            return;
        }
        modelManager.aniController.state.Complete -= BaseProjectile_roleAniManager_aniController_state_Complete;
        if (trackEntry.animation.name == startAnim)
        {
            OnProjectileFly();
        }
        else if (trackEntry.animation.name == endAnim)
        {
            Dispose();
        }
    }

    void BaseProjectile_roleAniManager_aniController_state_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        // Forwards every Spine animation event to the model's skill listener.
        modelManager.skillListener.GetEventData(e);
    }

    public virtual void ShowTargetPosMark(float size = 1)
    {
        // The previous mark is recycled first, so at most one mark exists per projectile.
        HideTargetPosMark();
        targetPosMark = ObjectPool.instance.GetObjectByResPath("Utils/ProjectileTargetPosMark", true).gameObject;
        // The mark is unparented so it stays fixed at targetPos in world space.
        targetPosMark.transform.parent = null;
        targetPosMark.transform.position = this.targetPos;
        targetPosMark.transform.localScale = Vector3.one * size;
    }

    public void HideTargetPosMark()
    {
        if (targetPosMark != null)
        {
            ObjectPool.instance.RecycleObject(targetPosMark.transform);
            targetPosMark = null;
        }
    }
}
