/*
 * Animation events drive the slime and slime king: a hop toward the target, single shots, a bomb
 * volley, a marked leap, an eight-shot rotating sweep, and a run along the arena edge that fires
 * sideways. Spawned slimes go into summonRoleList, capped at 8; they are removed as they die and
 * killed when the owner dies. Several skills need their events in order. RotateStart resets
 * curProjId before the RotateHit calls. skill1_7_Jump sets isMoveUp before StartMove reads it.
 * ShowTargetPos creates the mark that HideTargetPos recycles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillListener_Slime : BaseSkillListener {
	
	
	
	/// <summary>
	/// Live spawned slimes. Destroyed entries read as null until OnSummonedRoleDie clears them.
	/// </summary>
	private List<GameObject> summonRoleList = new List<GameObject>();

    private GameObject targetPosMark;
    /// <summary>
    /// Index into the RotateHit projectile table. It is reset by OnHit_SlimeKing_RotateStart and
    /// increases once per hit.
    /// </summary>
    private int curProjId;
    /// <summary>
    /// Chosen by skill1_7_Jump: true when the owner started low. StartMove reads it to pick the
    /// vertical direction.
    /// </summary>
    private bool isMoveUp;
    public override void SetOwner(CombatRole_ModelManager o){
		base.SetOwner(o);
        eventDicNoParam.Add("OnHit_attack01", OnHit_attack01);
        eventDicNoParam.Add("StartJump", StartJump);

        eventDicNoParam.Add("OnHit_SlimeKing_attack1_1", OnHit_SlimeKing_attack1_1);
        eventDicNoParam.Add("OnHit_SlimeKing_SpawnSlime", OnHit_SlimeKing_SpawnSlime);
        eventDicNoParam.Add("OnHit_SlimeKing_attack1_2", OnHit_SlimeKing_attack1_2);
        eventDicNoParam.Add("OnHit_SlimeKing_SpawnBomb", OnHit_SlimeKing_SpawnBomb);

        eventDicNoParam.Add("OnHit_SlimeKing_ShowTargetPos", OnHit_SlimeKing_ShowTargetPos);
        eventDicNoParam.Add("OnHit_SlimeKing_HideTargetPos", OnHit_SlimeKing_HideTargetPos);
        eventDicNoParam.Add("OnHit_SlimeKing_sklll1_6_1", OnHit_SlimeKing_sklll1_6_1);

        eventDicNoParam.Add("OnHit_SlimeKing_RotateStart", OnHit_SlimeKing_RotateStart);
        eventDicNoParam.Add("OnHit_SlimeKing_RotateHit", OnHit_SlimeKing_RotateHit);


        eventDicNoParam.Add("OnHit_SlimeKing_skill1_7_Jump", OnHit_SlimeKing_skill1_7_Jump);
        eventDicNoParam.Add("OnHit_SlimeKing_skill1_7_StartMove", OnHit_SlimeKing_skill1_7_StartMove);
        eventDicNoParam.Add("OnHit_SlimeKing_skill1_7", OnHit_SlimeKing_skill1_7);

        roleOwner.Event_OnDie += OnOwnerDie;
    }

    public void  StartJump(){
        // With no target there is nowhere to hop, so the event does nothing.
        if(roleOwner.aiManager.targetRole == null)
        {
            return;
        }
		

        Vector2 serverTarP = new Vector2 (roleOwner.aiManager.targetRole.x, roleOwner.aiManager.targetRole.y);

        // Picks a random x offset in distanceCombat.x ± width on the owner's side of the target:
        // positive when the owner is to the right. For example, x = 2 and width 0.5 give 1.5 to
        // 2.5.
        serverTarP.x += Random.Range(roleOwner.aiManager.aiData.distanceCombat.x - roleOwner.aiManager.aiData.distanceCombat.width,
            roleOwner.aiManager.aiData.distanceCombat.x + roleOwner.aiManager.aiData.distanceCombat.width)
            * ((roleOwner.x > roleOwner.aiManager.targetRole.x) ? 1 : -1);

        // The y offset has no side sign: it is a random value in distanceCombat.y ± height.
        serverTarP.y += Random.Range(roleOwner.aiManager.aiData.distanceCombat.y - roleOwner.aiManager.aiData.distanceCombat.height,
            roleOwner.aiManager.aiData.distanceCombat.y + roleOwner.aiManager.aiData.distanceCombat.height);


        Vector2 curP = new Vector2(roleOwner.x, roleOwner.y);
        Vector2 dir = (serverTarP - curP).normalized;
		// The hop is capped at 1.5 units. A landing point 4 units away moves the slime 1.5 units
		// along the same direction.
		Vector2 tarP = curP + dir * Mathf.Min(Vector2.Distance (serverTarP, curP),1.5f);
		// The slime faces the target itself, not the randomized landing point.
		roleOwner.roleMovement.UpdateFacing(new Vector2(roleOwner.aiManager.targetRole.x, roleOwner.aiManager.targetRole.y) - curP,true);

		// TweenTo takes the offset from the current position and plays it over about 0.267 s.
		roleOwner.roleMovement.TweenTo(tarP - curP, 0.26666668f, TweenLiteDesc.EaseType.linear);
		Skill_PlayAudio("SFX/SFX_Enemy_Slime_Jump");
    }

    public void OnHit_attack01(){
        Skill_CreateProjectile(1, 90501003);
		Skill_PlayAudio("SFX/SFX_Enemy_Slime_Shoot");
    }

	public void OnHit_SlimeKing_attack1_1(){
        Skill_CreateProjectile(1, 90502001);
		Skill_PlayAudio("SFX/SFX_Enemy_Slime_Shoot");
    }

    public void OnHit_SlimeKing_attack1_2()
    {
        Skill_CreateProjectile(1, 90502007);
		Skill_PlayAudio("SFX/SFX_Enemy_Slime_Shoot");
    }

    public void OnHit_SlimeKing_SpawnBomb()
    {
        // Six bombs with delays 0, 0.12, 0.24, 0.36, 0.48 and 0.6 s.
        for (int i = 0; i < 6; i++)
        {
            Skill_CreateProjectile(1, 90502006, true, null, i * 0.12f);
        }
    }

    public void OnHit_SlimeKing_ShowTargetPos()
    {
        targetPosMark = ObjectPool.instance.GetObjectByResPath("Utils/ProjectileTargetPosMark", true).gameObject;
        targetPosMark.transform.parent = null;

        Vector2 serverTarP = new Vector2(roleOwner.aiManager.targetRole.x, roleOwner.aiManager.targetRole.y);
        Vector2 curP = new Vector2(roleOwner.x, roleOwner.y);
        Vector2 dir = (serverTarP - curP).normalized;
        // The leap lands on the target but is capped at 20 units. The mark is placed at the
        // landing point.
        Vector2 tarP = curP + dir * Mathf.Min(Vector2.Distance(serverTarP, curP), 20);
        targetPosMark.transform.position = new Vector3(tarP.x, tarP.y, tarP.y);
        targetPosMark.transform.localScale = Vector3.one * 2.5f;

        // Attack speed above 100 shortens the leap. At 100 or below the full 0.767 s is used; at
        // 200 the factor 1 − 100/100 gives 0.
        roleOwner.roleMovement.TweenTo(tarP - curP, 0.76666665f * (1 - Mathf.Max(0, roleOwner.roleAttr.atkSpeed.current - 100) / 100), TweenLiteDesc.EaseType.linear);

        Skill_PlayAudio("SFX/SFX_WPN_Swing_Medium");

        // Only an action state hides the mark on exit. Otherwise it stays until the HideTargetPos
        // event runs.
        if (roleOwner.roleStateMachine.CurrentState is State_Action)
        {
            ((State_Action)roleOwner.roleStateMachine.CurrentState).Event_OnExitAction += OnHit_SlimeKing_HideTargetPos;
        }
    }

    public void OnHit_SlimeKing_HideTargetPos()
    {
        ((State_Action)roleOwner.roleStateMachine.CurrentState).Event_OnExitAction -= OnHit_SlimeKing_HideTargetPos;

        if (targetPosMark != null)
        {
            ObjectPool.instance.RecycleObject(targetPosMark.transform);
            targetPosMark = null;
        }
    }


    public void OnHit_SlimeKing_sklll1_6_1()
    {
        Skill_HitFly(1, 3, new Vector2(10, 0), EnumDefine.ENUM_HitMovementType.E_SideDepart);
        Skill_PlayHitEffect("Effects/HitImpact/Effect_HitImpact_03");
		Skill_PlayAudio("SFX/SFX_PoisonExplosion_01");
    }

    public void OnHit_SlimeKing_SpawnSlime()
    {

        // At most 8 tracked slimes, and one spawns per event. Destroyed entries still count until
        // a death event removes them.
        if (summonRoleList.Count < 8)
        {
            Vector2 pos = Skill_GetSummonPos(2);

            int roleId = 503001;
            int projId = 20203001;
            int aiId = 1004;
            int roll = Random.Range(0, 10);


            CombatRole role = Skill_SpawnRole(roleId, projId, aiId, 102, new Vector3(pos.x, pos.y, pos.y), roleOwner.teamType);

            role.Event_OnDie += OnSummonedRoleDie;
            summonRoleList.Add(role.gameObject);
            role.roleStateMachine.ExecuteAnyAnimActionState("Spawn");

            // The new slime takes over the owner's current target.
            role.aiManager.targetRole = roleOwner.aiManager.targetRole;
            role.aiManager.ResetRecheckRange(float.PositiveInfinity);
            Skill_PlayAudio("SFX/SFX_Enemy_Slime_Jump");

        }

    }

    private void OnSummonedRoleDie(CombatRole role, Vector2 hitDir)
    {
        // Runs backwards so RemoveAt doesn't skip entries. Destroyed entries are cleared along the
        // way, and the loop stops at the dying slime.
        for (int i = summonRoleList.Count - 1; i >= 0; i--)
        {
            if (summonRoleList[i] == null)
            {
                summonRoleList.RemoveAt(i);
            }
            else if (summonRoleList[i] == role.gameObject)
            {
                role.Event_OnDie -= OnSummonedRoleDie;
                summonRoleList.RemoveAt(i);
                break;
            }
        }
    }

    private void OnOwnerDie(CombatRole role, Vector2 hitDir)
    {
        roleOwner.Event_OnDie -= OnOwnerDie;

        for (int i = summonRoleList.Count - 1; i >= 0; i--)
        {
            if (summonRoleList[i] != null)
            {
                // Each live slime gets an amount with magnitude max HP + 1. For example, max HP 50
                // gives -51.
                summonRoleList[i].GetComponent<CombatRole>().TakeDamage(-(summonRoleList[i].GetComponent<CombatRole>().roleAttr.curMaxHP + 1), DMGResult.Enum_DMG_HitType.E_Hit,
                    DMGResult.ENUM_DMG_Type.E_Melee, Vector2.zero, false, true, true);
            }
        }

    }

    public void OnHit_SlimeKing_RotateStart()
    {
        curProjId = 0;
    }

    public void OnHit_SlimeKing_RotateHit()
    {
        int projId = 0;
        // Hits 0 to 7 use eight different projectile ids in sweep order. After the eighth hit no
        // case matches and projId stays 0.
        switch(curProjId)
        {
            case 0:
                projId = 90502008;
                break;
            case 1:
                projId = 90502002;
                break;
            case 2:
                projId = 90502010;
                break;
            case 3:
                projId = 90502005;
                break;
            case 4:
                projId = 90502009;
                break;
            case 5:
                projId = 90502004;
                break;
            case 6:
                projId = 90502011;
                break;
            case 7:
                projId = 90502003;
                break;
        }
        curProjId++;
        Hashtable param = new Hashtable();
        param.Add("StartOffset", "0:0");
        Skill_CreateProjectile(1, projId, true, param);
        Skill_PlayAudio("SFX/SFX_Enemy_Slime_Shoot");
    }

    public void OnHit_SlimeKing_skill1_7_Jump()
    {
        Vector2 pos = roleOwner.positionV2;
        // Jumps to the corner point on the owner's side of the thresholds. For example, from (12,
        // 1) it goes to (16.9, -0.32), and isMoveUp becomes true.
        pos.x = (roleOwner.x > 10.35f) ? 16.9f : 1.23f;
        pos.y = (roleOwner.y > 2.76f) ? 5.48f : -0.32f;
        isMoveUp = (roleOwner.y > 2.76f) ? false : true;

        float time = 0.46666667f;
        Vector2 curP = new Vector2(roleOwner.x, roleOwner.y);
        // Uses the same attack-speed scaling as the leap, applied to 0.467 s.
        roleOwner.roleMovement.TweenTo(pos - curP, time * (1 - Mathf.Max(0, roleOwner.roleAttr.atkSpeed.current - 100) / 100), TweenLiteDesc.EaseType.linear);

        // Faces −x when right of 8.61 and +x otherwise.
        roleOwner.roleMovement.UpdateFacing((roleOwner.x > 8.61f) ? new Vector2(-1, 0) : new Vector2(1, 0), true);

    }

    public void OnHit_SlimeKing_skill1_7_StartMove()
    {
        Vector2 pos = roleOwner.positionV2;
        // Runs 6 units vertically in the direction set by the jump. For example, starting at -0.32
        // it ends at 5.68 after 1.533 s scaled by attack speed.
        pos.y = (isMoveUp) ? (pos.y + 6) : (pos.y - 6);

        float time = 1.5333333f;
        Vector2 curP = new Vector2(roleOwner.x, roleOwner.y);
        roleOwner.roleMovement.TweenTo(pos - curP, time * (1 - Mathf.Max(0, roleOwner.roleAttr.atkSpeed.current - 100) / 100), TweenLiteDesc.EaseType.linear);

    }

    public void OnHit_SlimeKing_skill1_7()
    {
        Hashtable param = new Hashtable();
        // Aims the shot 18 units along x. Speed is passed as the string "5".
        param.Add("TargetOffset", "18:0");
        param.Add("Speed", "5");
        Skill_CreateProjectile(1, 90501003, true, param);
		Skill_PlayAudio("SFX/SFX_Enemy_Slime_Shoot");
    }

}
