/*
 * Makes a pet role trail its owner and fire its own skills. SetFollowOwner stores the owner,
 * subscribes to the owner's facing event and picks a random unit offset. DiposePetAI removes that
 * subscription and clears the owner. Each Update steers the pet toward a point 0.7 units from the
 * owner, copies the owner's facing, and on every other eligible frame makes a weighted random pick
 * among skills that are off cooldown.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoleAIManager_Pet : RoleAIManager {


	public CombatRole followOwner;
	private Vector2 followOffset;
	public RoleAIManager_Pet() {

	}


	public void SetFollowOwner(CombatRole role) {
		followOwner = role;
		followOwner.roleMovement.Event_TurnFace += OnFollowOwnerTurnFace;
		// A random direction of length 1; Update mirrors its x by the owner's facing.
		followOffset = new Vector2 (Random.Range (-1f, 1f), Random.Range (-1f, 1f)).normalized;
	}

	public void DiposePetAI () {
		followOwner.roleMovement.Event_TurnFace -= OnFollowOwnerTurnFace;
		followOwner = null;
	}
	/// <summary>
	/// Unsubscribes itself from the pet's death event, then drops the owner link through
	/// DiposePetAI.
	/// </summary>
	private void OnRoleDie(CombatRole role,Vector2 hitDir)
	{
		roleOwner.Event_OnDie-=OnRoleDie;
		DiposePetAI ();
	}
	public override void Update(float dt){
		if(!isAIWorking || aiData==null || followOwner==null){
			return;
		}

		Vector3 followTargetPos = followOwner.transform.position;
		// Mirroring x keeps the pet on the same side behind or ahead of the owner after the owner
		// turns.
		followTargetPos.x += followOwner.roleMovement.facingRight? followOffset.x :-followOffset.x;
		followTargetPos.y += followOffset.y;
		Debug.DrawLine (followTargetPos, followTargetPos+Vector3.up);
		Vector3 dir = followTargetPos - roleOwner.transform.position;
		dir.z = 0;
		// The goal becomes a point on a circle of radius 0.7 around the owner, on the side facing
		// the offset target. For example, a pet 2 units left of that target gets a goal 0.7 units
		// from the owner in the +x direction.
		followTargetPos = followOwner.transform.position + dir.normalized * 0.7f;

		// Inside 0.1 units the pet gets a zero move direction instead of a normalized one.
		if(Vector2.Distance(followTargetPos, roleOwner.transform.position)<0.1f){
			roleOwner.OnUpdateMoveDir (Vector2.zero);
		} else {
			roleOwner.OnUpdateMoveDir (new Vector2 (followTargetPos.x - roleOwner.x, followTargetPos.y - roleOwner.y).normalized);
		}
	
		roleOwner.roleMovement.UpdateFacing (followOwner.roleMovement.facingRight ? new Vector2 (1, 0) : new Vector2 (-1, 0),false);

		int debugTotalWeight = 0;
		int debugInputRandomValue = 0;
		int debugCurActionCount = 0;
		int debugCurActionIndex = -1;
		if(Time.time > nextCombatTime && roleOwner.roleStatus.canAttack.curStatus) {
			// Toggling means a roll happens only on every second Update that passes the time and
			// attack checks.
			isCheckAction = !isCheckAction;
			if(isCheckAction){
				List<RoleAIItem> tempAIList = new List<RoleAIItem>();
				int totalWeight = 0;
				for(int i = 0;i<aiItemList.Count;i++){
					if(Time.time < aiItemList[i].lastActiveTime + aiItemList[i].skillData.skillCooldown) {
						continue;
					}

					tempAIList.Add(aiItemList[i]);
					totalWeight+=aiItemList[i].skillData.aiWeight;
				}
				debugTotalWeight = totalWeight;

				// Weights 3 and 5 give a value from 0 to 7. Values 0 to 2 pick the first skill and
				// 3 to 7 pick the second. With no ready skills, or only zero weights, nothing is
				// picked.
				int randomValue = Random.Range(0, totalWeight);
				debugInputRandomValue = randomValue;
				debugCurActionCount = tempAIList.Count;

				RoleAIItem curItem = null;
				for(int i = 0;i<tempAIList.Count;i++){
					if(randomValue < tempAIList[i].skillData.aiWeight){
						curItem = tempAIList[i];
						debugCurActionIndex = i;
						break;
					}
					randomValue -= tempAIList[i].skillData.aiWeight;
				}

				if(curItem != null) {
					DoAction(curItem);
				}
			}
		}
	}




	public void OnFollowOwnerTurnFace(Vector2 faceDir){
		roleOwner.roleMovement.UpdateFacing (faceDir, false);
	}

}
