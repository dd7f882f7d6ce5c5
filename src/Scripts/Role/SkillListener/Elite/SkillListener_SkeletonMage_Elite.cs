/*
 * Two animation events for the elite skeleton mage. One fires a three-shot spread with a sound;
 * the other spawns one role on the owner's team near the owner.
 */
using UnityEngine;
using System.Collections;

public class SkillListener_SkeletonMage_Elite : BaseSkillListener {
	
	public override void SetOwner(CombatRole_ModelManager o){
		base.SetOwner(o);

		eventDicNoParam.Add("OnHit_Mage_Attack1",OnHit_Mage_Attack1);
		eventDicNoParam.Add("OnHit_Mage_Attack2",OnHit_Mage_Attack2);
    }

	public void OnHit_Mage_Attack1(){
        Skill_CreateProjectile(1, 90501002);
		Skill_PlayAudio("SFX/SFX_Enemy_Slime_Shoot");
        Hashtable param = new Hashtable();
        // The two side shots mirror each other around the default shot: start y of ±0.2 widens to
        // ±1.2 at x offset 7.
        param.Add("StartOffset", "1:0.2");
        param.Add("TargetOffset", "7:1.2");
        Skill_CreateProjectile(1, 90501002, true, param);
        param = new Hashtable();
        param.Add("StartOffset", "1:-0.2");
        param.Add("TargetOffset", "7:-1.2");
        Skill_CreateProjectile(1, 90501002, true, param);
    }

    public void OnHit_Mage_Attack2()
    {
        Vector2 pos = Skill_GetSummonPos(2);

        // The spawned role is not tracked or subscribed, so it outlives the mage.
        CombatRole summon = Skill_SpawnRole(502006, 20202004, 1010, 102, new Vector3(pos.x, pos.y, pos.y), roleOwner.teamType);
		Skill_PlayAudio("SFX/SFX_Enemy_Slime_Jump");
    }
}
