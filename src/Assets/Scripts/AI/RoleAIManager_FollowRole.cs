/*
 * Runs a summoned role that chases targets found by the base search, stays near its owner when
 * idle, and dies when its lifetime ends. SetFollowOwner sets the owner and zeroes delays, SetLife
 * fixes the death time, and StartFollowPetAI switches the AI on with no pending delay. Update
 * mirrors the base chase and weighted skill choice, but has no master-client check and no target
 * expiry timer.
 */
using UnityEngine;
using EnumDefine;
using System.Collections.Generic;

public class RoleAIManager_FollowRole : RoleAIManager
{
	public CombatRole followOwner;
    /// <summary>
    /// Lifetime in seconds; with 0 or less the role never expires.
    /// </summary>
    public float life;
	private float deadTime;

	public void SetFollowOwner(CombatRole role)
	{
		followOwner = role;
		// Clears followOwner when this role dies.
		roleOwner.Event_OnDie += OnRoleDie;
		ResetStupidDelayRange(0, 0);
        ResetCombatCDRange(0, 0);
        ResetAlarmRange(99);
	}

    public void SetLife(float value)
    {
        life = value;
        // For example, SetLife(10) at time 5 lets the role expire after time 15.
        deadTime = Time.time + life;
    }

    public void StartFollowPetAI()
    {
        stupidDelay = 0;
        nextCombatTime = Time.time;
        ResetStupidDelayRange(0, 0);
        isAIWorking = true;
    }

    /// <summary>
    /// Without an owner the role stops following but keeps fighting.
    /// </summary>
    public void DiposePetAI()
    {
        followOwner = null;
    }

    private void OnRoleDie(CombatRole role, Vector2 hitDir)
    {
        roleOwner.Event_OnDie -= OnRoleDie;
        DiposePetAI();
    }

    public override void Update(float dt)
    {
        if(!isAIWorking || aiData == null || roleOwner.isDie)
            return;

        if (stupidDelay > 0)
        {
            stupidDelay -= dt;
            return;
        }

        if (targetRole != null)//有目标单位，先追击
        {
            if (Time.time > nextResetPosTime)
            {
                ResetTargetOffset();
            }

            if (canMove)
            {
                targetPos = new Vector3(targetRole.x + targetOffset.x, targetRole.y + targetOffset.y, 0);
                if (Vector2.Distance(targetPos, roleOwner.transform.position) < 0.1f)
                {
                    roleOwner.OnUpdateMoveDir(Vector2.zero);
                    canMove = false;
                }
                else
                {
                    roleOwner.OnUpdateMoveDir(new Vector2(targetPos.x - roleOwner.x, targetPos.y - roleOwner.y).normalized);
                }

                if (!CombatFieldInfo.instance.curZone.IsActiveAtPos(targetPos))
                {
                    ResetTargetOffset();
                }
            }
        }
        else
        {
            FindNearestTarget();
        }
        // Heads for the point 0.7 from the owner on the side the role is already on, so it keeps
        // its angle around the owner; this runs only while canMove is set.
        if (targetRole == null && roleOwner != null && followOwner != null && canMove)//没有目标单位，则跟随玩家
        {
            var dir = roleOwner.transform.position - followOwner.transform.position;
            dir.z = 0;
            targetPos = followOwner.transform.position + dir.normalized * 0.7f;
            if (Vector2.Distance(targetPos, roleOwner.transform.position) < 0.1f)
            {
                roleOwner.OnUpdateMoveDir(Vector2.zero);
            }
            else
            {
                roleOwner.OnUpdateMoveDir(new Vector2(targetPos.x - roleOwner.x, targetPos.y - roleOwner.y).normalized);
            }
        }


        // Expiry waits for the combat cooldown, so an action in progress, which pushes
        // nextCombatTime 9999 s ahead, finishes first. The role then takes damage computed from
        // curMaxHP, and this frame ends.
        if (Time.time > nextCombatTime && life > 0 && Time.time > deadTime)
        {
            roleOwner.TakeDamage(-roleOwner.roleAttr.curMaxHP - 1, DMGResult.Enum_DMG_HitType.E_Hit, DMGResult.ENUM_DMG_Type.E_Melee, Vector2.zero, true, true, true);
            return;
        }

		// Same weighted skill choice as the base Update, including per-skill cooldowns.
		if (targetRole != null && Time.time > nextCombatTime && roleOwner.roleStatus.canAttack.curStatus)
		{
			isCheckAction = !isCheckAction;
			if (isCheckAction)
			{
				var list = new System.Collections.Generic.List<RoleAIItem>();
				int weightSum = 0;
				for (int i = 0; i < aiItemList.Count; i++)
				{
					if (Time.time < aiItemList[i].lastActiveTime + aiItemList[i].skillData.skillCooldown)
						continue;
                    Rect r = new Rect(aiItemList[i].skillData.aiActiveRange);
                    r.x *= roleOwner.modelManager.size;
                    r.y *= roleOwner.modelManager.size;
                    r.width *= roleOwner.modelManager.size;
                    r.height *= roleOwner.modelManager.size;
                    if (!roleOwner.roleMovement.facingRight)
                    {
                        Vector2 center = r.position;
                        center.x = roleOwner.x - r.x;
                        center.y = roleOwner.y + r.y;
                        r.center = center;
                    }
                    else
                    {
                        r.center = new Vector2(roleOwner.position.x, roleOwner.position.y) + r.position;
                    }

                    Debug.DrawLine(new Vector2(r.xMin, r.yMin), new Vector2(r.xMax, r.yMax));
					if (!r.Contains(targetRole.position))
						continue;
					list.Add(aiItemList[i]);
					weightSum += aiItemList[i].skillData.aiWeight;
				}

				var randomIdx = UnityEngine.Random.Range(0, weightSum);
				RoleAIItem actionItem = null;
				for (int i = 0; i < list.Count; i++)
				{
					if (randomIdx < list[i].skillData.aiWeight)
					{
						actionItem = list[i];
						break;
					}
					else
					{
						randomIdx -= list[i].skillData.aiWeight;
					}
				}

				if (actionItem != null)
				{
					DoAction(actionItem);
				}
			}
		}
    }
}
