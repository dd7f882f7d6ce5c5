/*
 * Moves a combat role along x and depth (y) and through jumps. Tweens feed per-frame deltas into
 * the Change*Delta handlers, which clamp through the current zone and shove overlapping roles
 * aside when this role is a blocker. Update advances those tweens and simulates flight under
 * constant gravity until landing. InitRoleMovement must run first, because it sets the owner and
 * binds the three tween descriptors to their handlers. Facing is stored only as the sign of the
 * model's x scale.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoleMovement {

	public CombatRole roleOwner;

	public List<BodyPart> moveIgnoreList = new List<BodyPart>();

	protected TweenLiteDesc changePosTween;
	protected TweenLiteDesc changeXTween;
	protected TweenLiteDesc changeZTween;
	
	public bool facingRight
	{
		get
		{
			// Positive x scale means facing right; UpdateFacing flips only the sign, keeping the
			// magnitude.
			return roleOwner.modelManager.transform.localScale.x > 0;
		}
	}
	
	public void InitRoleMovement(CombatRole o)
	{
		roleOwner = o;
		changeXTween = new TweenLiteDesc();
		changeXTween.onUpdateDelta = ChangeXDelta;
		changeZTween = new TweenLiteDesc();
		changeZTween.onUpdateDelta = ChangeZDelta;
		changePosTween = new TweenLiteDesc();
		changePosTween.onUpdateDeltaV2 = ChangePosDelta;
	}
	
	public event RoleMovement.Delegate_RoleMovement_TurnFace Event_TurnFace;
	
	public void Update(float dt)
	{
		// Only the locally owned role advances tweens and flight in this method.
		if (roleOwner.photonView.isMine)
		{
			if (changeXTween.isToggle)
			{
				TweenLite.UpdateTween(changeXTween);
			
			}
			if (changeZTween.isToggle)
			{
				TweenLite.UpdateTween(changeZTween);
			
			}
			if (_isFlying)
			{
				// Fires once, at the apex, on the frame the speed crosses from non-negative to
				// negative. With speed 0.1 and dt 0.02, the step adds -0.396, so the speed becomes
				// -0.296 and the event fires.
				if (Event_JumpDown != null && curYSpeed >= 0 && curYSpeed + gravity * dt < 0)
				{
					Event_JumpDown();
				}
				// Speed is updated before position, so this frame's height already uses the new
				// speed.
				curYSpeed += gravity * dt;
				Vector3 localPos = roleOwner.modelManager.transform.localPosition;
				localPos.y += curYSpeed * dt;
				roleOwner.modelManager.transform.localPosition = localPos;
				if (roleOwner.modelManager.shadowGO != null)
				{
					roleOwner.modelManager.shadowGO.transform.position = roleOwner.transform.position + new Vector3(0, 0, 1);
					// The shadow shrinks linearly with height and is clamped at zero from height 3
					// upward. At height 1.5 the scale is 0.5.
					roleOwner.modelManager.shadowGO.transform.localScale = Vector3.one * Mathf.Max(0, (1 - (localPos.y / 3f)));
				}
				// Reaching or passing ground level ends flight, and OnLand snaps the model back to
				// zero.
				if (localPos.y <= 0)
				{
					OnLand();
				}
			}
		}
	}
	
	public void UpdateNetworkedPosition()
	{
		float pingInSeconds = PhotonNetwork.GetPing() * 0.001f;
		float timeSinceLastUpdate = (float)(PhotonNetwork.time - m_LastNetworkDataReceivedTime);
		float totalTimePassed = pingInSeconds + timeSinceLastUpdate;
		
		Vector3 predictedNetworkPosition = m_NetworkPosition;
		
		// MoveTowards steps toward the last received position by at most moveSpeed per second and
		// never overshoots it.
		Vector3 newPosition = Vector3.MoveTowards(roleOwner.position, predictedNetworkPosition, roleOwner.moveSpeed * Time.deltaTime);
		
		roleOwner.position = newPosition;
	}

	public double m_LastNetworkDataReceivedTime;
	public Vector3 m_NetworkPosition;


	/// <summary>
	/// These flags track each axis tween, so MoveFinished fires only after both axes have finished.
	/// </summary>
	protected bool isMoveingX=false;
	protected bool isMoveingZ=false;

	public virtual void ChangeXDelta(float xDelta)
	{
		// A zero delta would otherwise reach the blocker push below, where a non-positive delta
		// counts as moving left.
		if (xDelta == 0)
		{
			return;
		}
		// Follow pets skip zone clamping and blocker pushing, and move freely whenever moving is
		// allowed.
		if (roleOwner.aiManager is RoleAIManager_FollowPet)
		{
			if (roleOwner.roleStatus.canMove.curStatus)
			{
				roleOwner.x += xDelta;
			}
			return;
		}
		if (roleOwner.roleStatus.canMove.curStatus)
		{
			// GetActivePos returns the position after the delta is constrained by the zone; only
			// its x is kept here.
			roleOwner.x = CombatFieldInfo.instance.curZone.GetActivePos(roleOwner, new Vector2(xDelta, 0)).x;
		}
		if (roleOwner.modelManager.isBlocker)
		{
			// The body box is recomputed so the overlap test below uses the new x.
			roleOwner.modelManager.RecalculateBodyBox(false, true, true);
			for (int i = 0; i < CombatFieldInfo.instance.curZone.allRoleList.Count; i++)
			{
				if (CombatFieldInfo.instance.curZone.allRoleList[i] == roleOwner)
				{
					continue;
				}
				Vector3 tPos = CombatFieldInfo.instance.curZone.allRoleList[i].position;
				if (roleOwner.modelManager.bodySize.bodyBox.Contains(new Vector2(tPos.x, tPos.y)))
				{
					// An overlapping role is placed just past the box edge on the side of
					// movement, with a 0.01 margin. For example, owner x 5, extent 1, moving right
					// gives 6.01.
					tPos.x = roleOwner.x + (xDelta > 0 ? 1 : -1) * (roleOwner.modelManager.bodySize.bodyBox.Extents.x + 0.01f);
					CombatFieldInfo.instance.curZone.allRoleList[i].position = tPos;
				}
			}
		}
	}
	
	public virtual void ChangeZDelta(float zDelta)
	{
		if (roleOwner.aiManager is RoleAIManager_FollowPet)
		{
			if (roleOwner.roleStatus.canMove.curStatus)
			{
				roleOwner.y += zDelta;
			}
			return;
		}
		if (roleOwner.roleStatus.canMove.curStatus)
		{
			roleOwner.y = CombatFieldInfo.instance.curZone.GetActivePos(roleOwner, new Vector2(0, zDelta)).y;
		}
		if (roleOwner.modelManager.isBlocker)
		{	
			for (int i = 0; i < CombatFieldInfo.instance.curZone.allRoleList.Count; i++)
			{
				if (CombatFieldInfo.instance.curZone.allRoleList[i] == roleOwner)
				{
					continue;
				}
				Vector3 tPos = CombatFieldInfo.instance.curZone.allRoleList[i].position;
				if (roleOwner.modelManager.bodySize.bodyBox.Contains(new Vector2(tPos.x, tPos.y)))
				{
					tPos.y = roleOwner.y + (zDelta > 0 ? 1 : -1) * (roleOwner.modelManager.bodySize.bodyBox.Extents.y + 0.01f);
					CombatFieldInfo.instance.curZone.allRoleList[i].position = tPos;
					// The pushed role's model is told its new depth, because its position was set
					// directly.
					CombatFieldInfo.instance.curZone.allRoleList[i].modelManager.OnYChanged(tPos.y);
				}
			}
		}
	}
	
	public virtual void ChangePosDelta(Vector2 posDelta)
	{
		if (roleOwner.roleStatus.canMove.curStatus)
		{
			Vector3 activePos = CombatFieldInfo.instance.curZone.GetActivePos(roleOwner, posDelta);
			if (roleOwner.aiManager.isAIWorking)
			{
				// For AI-driven roles, if the zone allowed less than 40% of the step length, the
				// step is retried with its components swapped. For example, a blocked (1,0) step
				// that only moved 0.2 retries as (0,1).
				if ((activePos - roleOwner.position).magnitude < posDelta.magnitude * 0.4f)
				{
					posDelta = new Vector2(posDelta.y, posDelta.x);
					activePos = CombatFieldInfo.instance.curZone.GetActivePos(roleOwner, posDelta);
				}
			}
			roleOwner.position = activePos;
			roleOwner.modelManager.OnYChanged(roleOwner.y);
		}
		if (roleOwner.modelManager.isBlocker)
		{
			for (int i = 0; i < CombatFieldInfo.instance.curZone.allRoleList.Count; i++)
			{
				if (CombatFieldInfo.instance.curZone.allRoleList[i] == roleOwner)
				{
					continue;
				}
				Vector3 tPos = CombatFieldInfo.instance.curZone.allRoleList[i].position;
				if (roleOwner.modelManager.bodySize.bodyBox.Contains(new Vector2(tPos.x, tPos.y)))
				{
					// Both axes are pushed, so an overlapping role lands at a corner of the box; a
					// zero component pushes to the negative side.
					tPos.x = roleOwner.x + (posDelta.x > 0 ? 1 : -1) * (roleOwner.modelManager.bodySize.bodyBox.Extents.x + 0.01f);
					tPos.y = roleOwner.y + (posDelta.y > 0 ? 1 : -1) * (roleOwner.modelManager.bodySize.bodyBox.Extents.y + 0.01f);
					CombatFieldInfo.instance.curZone.allRoleList[i].position = tPos;
					CombatFieldInfo.instance.curZone.allRoleList[i].modelManager.OnYChanged(tPos.y);
				}
			}
		}
	}
	
	/// <summary>
	/// Each axis is applied and clamped separately, x first.
	/// </summary>
	public void ExecuteMove(Vector2 moveDir)
	{
		ChangeXDelta(moveDir.x);
		ChangeZDelta(moveDir.y);
	}


	
	public void UpdateFacing(Vector2 moveDir, bool isForce = false)
	{
		if (roleOwner.roleStatus.canTurnFace.curStatus || isForce)
		{
			Vector3 temp = roleOwner.modelManager.transform.localScale;
			// A zero x leaves the scale unchanged, but the event below still fires.
			if (moveDir.x != 0)
			{
				if (moveDir.x > 0)
				{
					temp.x = Mathf.Abs(temp.x);
				}
				else
				{
					temp.x = -Mathf.Abs(temp.x);
				}
			}
			roleOwner.modelManager.transform.localScale = temp;
			if (Event_TurnFace != null)
			{
				Event_TurnFace(moveDir);
			}
			
		}
	}
	
	
	public void TweenTo(Vector2 dis, float time, TweenLiteDesc.EaseType ease)
	{
		
		DoTweenX(dis.x, time, ease);
		DoTweenZ(dis.y, time, ease);
	}
	
	private void DoTweenX(float dis, float time, TweenLiteDesc.EaseType ease)
	{
		// Stopping first clears the axis flag, so a restart does not depend on the previous
		// tween's state.
		StopTweenX();
		// A time of zero or less applies the distance at once, without zone clamping and without
		// raising MoveFinished.
		if (time > 0) {
			isMoveingX = true;
			changeXTween.StartTween(roleOwner.x, roleOwner.x + dis, time, ease, false);
			changeXTween.onComplete = OnDoTweenXFinished;
		}else{
			roleOwner.x+= dis;
		}
	}
	
	private void StopTweenX()
	{
		changeXTween.isToggle = false;
		isMoveingX = false;
	}
	
	private void OnDoTweenXFinished()
	{		
		isMoveingX = false;
		// An axis that never tweened has its flag cleared by StopTween, so it does not hold back
		// this event.
		if (!isMoveingX && !isMoveingZ && Event_MoveFinished != null) {
			Event_MoveFinished();
		}
	}
	
	private void DoTweenZ(float dis, float time, TweenLiteDesc.EaseType ease)
	{
		StopTweenZ();
		if (time > 0) {
			isMoveingZ = true;
			changeZTween.StartTween(roleOwner.y, roleOwner.y + dis, time, ease, false);
			changeZTween.onComplete = OnDoTweenZFinished;
		}else{
			roleOwner.y+= dis;
		}
	}
	
	private void StopTweenZ()
	{
		changeZTween.isToggle = false;
		isMoveingZ = false;
	}
	
	private void OnDoTweenZFinished()
	{		
		isMoveingZ = false;
		if (!isMoveingX && !isMoveingZ && Event_MoveFinished != null) {
			Event_MoveFinished();
		}
	}

	private void StopTweenPosition()
	{
		changePosTween.isToggle = false;
	}
	
	private void OnDoTweenFinished()
	{		
		StopTweenPosition();
		if (Event_MoveFinished != null) {
			Event_MoveFinished();
		}
	}
	
	public event Delegate_RoleMovement_OnMoveFinished Event_MoveFinished;
	
	public delegate void Delegate_RoleMovement_OnMoveFinished();

	private bool _isFlying = false;
	public bool isFlying{get{return _isFlying;}}
	/// <summary>
	/// Height units per second squared; applied to curYSpeed each frame while flying.
	/// </summary>
	private const float gravity = -19.8f;
	private float curYSpeed;
	
	public event Delegate_RoleMovement_OnJump Event_Jump;
	public event Delegate_RoleMovement_OnJump Event_JumpDown;
	public event Delegate_RoleMovement_OnLand Event_OnLand;
	
	public delegate void Delegate_RoleMovement_OnJump();

	public delegate void Delegate_RoleMovement_OnJumpDown ();

	public delegate void Delegate_RoleMovement_OnLand();
	
	public delegate void Delegate_RoleMovement_TurnFace (Vector2 faceDir);
	/// <summary>
	/// Sets the initial upward speed. The body part is recorded even when null, and the list is
	/// emptied on landing.
	/// </summary>
	public void Fly(float startSpeed, BodyPart bPart = null)
	{
		_isFlying = true;
		curYSpeed = startSpeed;
		moveIgnoreList.Add(bPart);
	}
	
	public void OnLand()
	{
		_isFlying = false;
		if (Event_OnLand != null)
		{
			Event_OnLand();
		}
		// Resetting to zero removes any height left below ground from the last flight step.
		roleOwner.modelManager.transform.localPosition = Vector3.zero;
		roleOwner.modelManager.shadowGO.transform.position = roleOwner.transform.position + new Vector3(0, 0, 1);
		roleOwner.modelManager.shadowGO.transform.localScale = Vector3.one;
		moveIgnoreList.Clear();
	}
}
