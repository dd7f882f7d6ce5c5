/*
 * Holds configurable animation names and plays them on a Spine skeleton, gated by a priority
 * value.
 */
using UnityEngine;
using Spine.Unity;

public class RoleAnimationManager : MonoBehaviour {
	public SkeletonAnimation aniController;

	private int curPriority;

	public string animIdle="Idle";
	public string animRun="Run";
	public string animRunFast="RunFast";
	public string animEvade="Evade_Back";
	public string animJump="Jump_2";
	public string[] animHitList = new string[]{"Hit"};
	public string animHitBack="HitBack";
	public string animHitBackToIdle="HitBackToIdle";
	public string animHitFly="HitFly";
	public string animHitFly2="HitFly2";
	public string animHitFlyLand="HitFlyLand";
	public string animStandUp="StandUp";
	public string animPickItem="PickItem";
	public string animUseItem="UseItem";
	public string animDie="Die";
	public string animDieDisappear="DieDisappear";
	public string animRevive="Revive";
	public string animBlockIdle="Block_Idle";
	public string animBlockMove="Block_Move";
	public string[] animBlockHitList = new string[]{"Block_Hit"};
	public string animBlockFinish="BlockFinish";

	public void PlayAnimationByName (int trackId, string actionName, bool isLoop, bool isResetPos = true, int priority = 0,System.Action<float> onComplete = null) {
		// curPriority only ever rises here. After a call with priority 2, calls with priority 0 or
		// 1 are ignored.
		if (priority >= curPriority) {
			curPriority = priority;
			if (aniController != null) {
				if (isResetPos) {
					// Resets bones to the setup pose so leftover transforms from the previous
					// animation don't carry over.
					aniController.skeleton.SetToSetupPose ();
				}
				aniController.state.SetAnimation (0, actionName, isLoop);
				// A tiny update followed by Apply and EventApply puts the new animation's pose on
				// the skeleton right away.
				aniController.state.Update (0.0001f);
				aniController.state.Apply (aniController.Skeleton);
				aniController.state.EventApply ();
			}
		}
	}

	public void AddAnimationByName (int trackId, string actionName) {
		// Queues a non-looping animation on the given track with zero delay, without the priority
		// check.
		aniController.state.AddAnimation (trackId, actionName, false, 0);
	}
}
