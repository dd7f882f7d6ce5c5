/*
 * Throws a fan of three 90503001 axes for the elite goblin's Skill3 event. One uses default
 * offsets, and the other two start 0.2 above and below and aim 1.2 above and below at x 7.
 */
using UnityEngine;
using System.Collections;

public class SkillListener_Goblin_Axe_Elite : BaseSkillListener {

	#region 设置回调
	public override void SetOwner(CombatRole_ModelManager o)
	{
		base.SetOwner(o);
       
		eventDicNoParam.Add("OnHit_Skill3_ThrowAxe",OnHit_Skill3_ThrowAxe);
	}
	#endregion

	#region 攻击回调
	public void OnHit_Skill3_ThrowAxe(){
		Skill_CreateProjectile (1f,90503001,true);

		Hashtable ht = new Hashtable ();
		ht.Add ("StartOffset", "1:0.2");
		ht.Add ("TargetOffset", "7:1.2");

		Skill_CreateProjectile (1f, 90503001, true, ht);

		ht = new Hashtable ();
		ht.Add ("StartOffset", "1:-0.2");
		ht.Add ("TargetOffset", "7:-1.2");

		Skill_CreateProjectile (1f, 90503001, true, ht);
	}
	#endregion
}
