/*
 * Relays hits over Photon. Each PunRPC method takes attacker and defender view IDs, finds both
 * PhotonViews, and computes damage with DamageCalculator. It then broadcasts the result to all
 * clients through an RPC on the defender's view and recycles the result. The Skill_ methods treat
 * the attacker as a CombatRole and the ProjectileSkill_ methods as a BaseProjectile. Within each
 * group the methods differ only in the receiver RPC name and the extra motion arguments.
 */
using UnityEngine;

public class SkillDistributor : Photon.MonoBehaviour {

	/// <summary>
	/// Set by each Awake, so if two distributors exist, the last one to wake wins.
	/// </summary>
	public static SkillDistributor instance;

	/// <summary>
	/// DontDestroyOnLoad keeps this object across scene loads, so instance keeps pointing to a live
	/// object.
	/// </summary>
	void Awake(){
		instance = this;
		DontDestroyOnLoad (this.gameObject);
	}

	#region 默认技能命中方式
	/// <summary>
	/// Skill的命中方式 => 只计算伤害
	/// </summary>
	/// <param name="atkViewId">Atk ID.</param>
	/// <param name="defViewId">Def view identifier.</param>
	[PunRPC]
	public void Skill_Hit_DamageOnly(int atkViewId, int defViewId, float skillAdjust, bool isCrit, Vector2 hitDir){
		// Returns silently if either view ID no longer resolves; nothing is computed or sent in
		// that case.
		PhotonView otherView = PhotonView.Find (atkViewId);
		if (otherView == null)
			return;
		CombatRole atkRole = otherView.GetComponent<CombatRole> ();

		PhotonView myview = PhotonView.Find (defViewId);
		if (myview == null)
			return;
		CombatRole defRole = myview.GetComponent<CombatRole> ();

		// Damage is computed only on the client running this RPC. Other clients receive the
		// finished value, hit type and damage type.
		DMGResult result = DamageCalculator.CalculateDMG (atkRole, defRole, skillAdjust, isCrit);

		// The array order must match the parameters of TakeDamageOnlyNetwork: attacker view ID,
		// damage, hit type, damage type, hit direction. The attacker is sent as its view ID so
		// each client can look it up itself.
		defRole.photonView.RPC("TakeDamageOnlyNetwork",PhotonTargets.All,
			new object[] {atkRole.photonView.viewID,
			result.damageValue,
			result.hitType,
			result.damageType,
			hitDir
		});

		// Recycled only after its fields are copied into the RPC arguments. Moving this above the
		// RPC call would send values read from a returned object.
		DamageCalculator.RecycleDamageResult (result);
	}

	/// <summary>
	/// Skill的命中方式 => 普通命中
	/// </summary>
	/// <param name="atkViewId">Atk ID.</param>
	/// <param name="defViewId">Def view identifier.</param>
	[PunRPC]
	public void Skill_Hit(int atkViewId, int defViewId, float skillAdjust, bool isCrit, Vector2 hitDir){
		PhotonView otherView = PhotonView.Find (atkViewId);
		if (otherView == null)
			return;
		CombatRole atkRole = otherView.GetComponent<CombatRole> ();

		PhotonView myview = PhotonView.Find (defViewId);
		if (myview == null)
			return;
		CombatRole defRole = myview.GetComponent<CombatRole> ();

		DMGResult result = DamageCalculator.CalculateDMG (atkRole, defRole, skillAdjust, isCrit);

		// Same flow as Skill_Hit_DamageOnly; only the name of the receiving RPC differs.
		defRole.photonView.RPC("TakeDamageHitNetwork",PhotonTargets.All,
			new object[] {atkRole.photonView.viewID,
			result.damageValue,
			result.hitType,
			result.damageType,
			hitDir
		});

		DamageCalculator.RecycleDamageResult (result);
	}

	/// <summary>
	/// Skill的命中方式 => HitBack
	/// </summary>
	/// <param name="atkViewId">Atk ID.</param>
	/// <param name="defViewId">Def view identifier.</param>
    [PunRPC]
	public void Skill_HitBack(int atkViewId, int defViewId, float skillAdjust, bool isCrit, Vector2 hitDir,float time,TweenLiteDesc.EaseType ease){
		PhotonView otherView = PhotonView.Find (atkViewId);
		if (otherView == null)
			return;
		CombatRole atkRole = otherView.GetComponent<CombatRole> ();

		PhotonView myview = PhotonView.Find (defViewId);
		if (myview == null)
			return;
		CombatRole defRole = myview.GetComponent<CombatRole> ();

		DMGResult result = DamageCalculator.CalculateDMG (atkRole, defRole, skillAdjust, isCrit);

		// Adds time and ease after hitDir, in the order the receiver expects.
		defRole.photonView.RPC("TakeDamageHitBackNetwork",PhotonTargets.All,
			new object[] {atkRole.photonView.viewID,
			result.damageValue,
			result.hitType,
			result.damageType,
			hitDir,
			time,
			ease
		});

		DamageCalculator.RecycleDamageResult (result);
	}

	/// <summary>
	/// Skill的命中方式 => 击飞
	/// </summary>
	/// <param name="atkViewId">Atk ID.</param>
	/// <param name="defViewId">Def view identifier.</param>
	[PunRPC]
	public void Skill_HitFly(int atkViewId, int defViewId, float skillAdjust,bool isCrit,float startSpeed,Vector2 hitDir){
		PhotonView otherView = PhotonView.Find (atkViewId);
		if (otherView == null)
			return;
		CombatRole atkRole = otherView.GetComponent<CombatRole> ();

		PhotonView myview = PhotonView.Find (defViewId);
		if (myview == null)
			return;
		CombatRole defRole = myview.GetComponent<CombatRole> ();

		DMGResult result = DamageCalculator.CalculateDMG (atkRole, defRole, skillAdjust, isCrit);

		// Here startSpeed comes before hitDir, whereas in HitBack the extra values follow hitDir.
		defRole.photonView.RPC("TakeDamageHitFlyNetwork",PhotonTargets.All,
			new object[] {atkRole.photonView.viewID,
			result.damageValue,
			result.hitType,
			result.damageType,
			startSpeed,
			hitDir
		});

        DamageCalculator.RecycleDamageResult(result);
	}
    #endregion

    #region 弹幕命中方式
    /// <summary>
    /// 弹幕的命中方式 => 只计算伤害
    /// </summary>
    /// <param name="atkViewId">Atk ID.</param>
    /// <param name="defViewId">Def view identifier.</param>
    [PunRPC]
    public void ProjectileSkill_Hit_DamageOnly(int atkViewId, int defViewId, float skillAdjust, bool isCrit, Vector2 hitDir)
    {
        PhotonView otherView = PhotonView.Find(atkViewId);
        if (otherView == null)
            return;
        // The attacker is a projectile, so the BaseProjectile overload of CalculateDMG is used,
        // and the projectile's own view ID is passed on.
        BaseProjectile atkProjectile = otherView.GetComponent<BaseProjectile>();

        PhotonView myview = PhotonView.Find(defViewId);
        if (myview == null)
            return;
        CombatRole defRole = myview.GetComponent<CombatRole>();

        DMGResult result = DamageCalculator.CalculateDMG(atkProjectile, defRole, skillAdjust, isCrit);

        // Same payload as Skill_Hit_DamageOnly, sent to the receiver with the Projectile prefix.
        defRole.photonView.RPC("ProjectileTakeDamageOnlyNetwork", PhotonTargets.All,
            new object[] {atkProjectile.photonView.viewID,
            result.damageValue,
            result.hitType,
            result.damageType,
            hitDir
        });

        DamageCalculator.RecycleDamageResult(result);
    }

    /// <summary>
    /// 弹幕的命中方式 => 普通命中
    /// </summary>
    /// <param name="atkViewId">Atk ID.</param>
    /// <param name="defViewId">Def view identifier.</param>
    [PunRPC]
    public void ProjectileSkill_Hit(int atkViewId, int defViewId, float skillAdjust, bool isCrit, Vector2 hitDir)
    {
        PhotonView otherView = PhotonView.Find(atkViewId);
        if (otherView == null)
            return;
        BaseProjectile atkProjectile = otherView.GetComponent<BaseProjectile>();

        PhotonView myview = PhotonView.Find(defViewId);
        if (myview == null)
            return;
        CombatRole defRole = myview.GetComponent<CombatRole>();

        DMGResult result = DamageCalculator.CalculateDMG(atkProjectile, defRole, skillAdjust, isCrit);

        defRole.photonView.RPC("ProjectileTakeDamageHitNetwork", PhotonTargets.All,
            new object[] {atkProjectile.photonView.viewID,
            result.damageValue,
            result.hitType,
            result.damageType,
            hitDir
        });

        DamageCalculator.RecycleDamageResult(result);
    }

	/// <summary>
	/// ProjectileSkill的命中方式 => HitBack
	/// </summary>
	/// <param name="atkViewId">Atk ID.</param>
	/// <param name="defViewId">Def view identifier.</param>
	[PunRPC]
	public void ProjectileSkill_HitBack(int atkViewId, int defViewId, float skillAdjust, bool isCrit, Vector2 hitDir,float time,TweenLiteDesc.EaseType ease){
		PhotonView otherView = PhotonView.Find (atkViewId);
		if (otherView == null)
			return;
		BaseProjectile atkProjectile = otherView.GetComponent<BaseProjectile> ();

		PhotonView myview = PhotonView.Find (defViewId);
		if (myview == null)
			return;
		CombatRole defRole = myview.GetComponent<CombatRole> ();

		DMGResult result = DamageCalculator.CalculateDMG (atkProjectile, defRole, skillAdjust, isCrit);

		// Carries the same extra time and ease as Skill_HitBack, in the same order.
		defRole.photonView.RPC("ProjectileTakeDamageHitBackNetwork",PhotonTargets.All,
			new object[] {atkProjectile.photonView.viewID,
			result.damageValue,
			result.hitType,
			result.damageType,
			hitDir,
			time,
			ease
		});

		DamageCalculator.RecycleDamageResult (result);
	}

	/// <summary>
	/// ProjectileSkill的命中方式 => 击飞
	/// </summary>
	/// <param name="atkViewId">Atk ID.</param>
	/// <param name="defViewId">Def view identifier.</param>
	[PunRPC]
	public void ProjectileSkill_HitFly(int atkViewId, int defViewId, float skillAdjust,bool isCrit,float startSpeed,Vector2 hitDir){
		PhotonView otherView = PhotonView.Find (atkViewId);
		if (otherView == null)
			return;
		BaseProjectile atkProjectile = otherView.GetComponent<BaseProjectile> ();

		PhotonView myview = PhotonView.Find (defViewId);
		if (myview == null)
			return;
		CombatRole defRole = myview.GetComponent<CombatRole> ();

		DMGResult result = DamageCalculator.CalculateDMG (atkProjectile, defRole, skillAdjust, isCrit);

		// Same order as Skill_HitFly, with startSpeed before hitDir.
		defRole.photonView.RPC("ProjectileTakeDamageHitFlyNetwork",PhotonTargets.All,
			new object[] {atkProjectile.photonView.viewID,
			result.damageValue,
			result.hitType,
			result.damageType,
			startSpeed,
			hitDir
		});

        DamageCalculator.RecycleDamageResult(result);
    }
    #endregion


}
