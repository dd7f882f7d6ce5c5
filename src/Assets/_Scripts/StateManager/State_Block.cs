using Spine;
using UnityEngine;

public class State_Block : BaseState
{
    private bool isPlayingRun;
    private bool isPlayOtherAnim;
    public string blockIdleAnim;
    public string blockWalkAnim;
    public string blockEndAnim;
    public string[] blockHitAnimList;

    public State_Block()
    {
    }

    /// <summary>
    /// 进入状态
    /// </summary>
    public override void Enter()
    {
        base.Enter();
        // Mark the role as blocking and reset both flags so Execute starts from block idle.
        roleOwner.modelManager.aniManager.PlayAnimationByName(0, this.blockIdleAnim, true, true);
        this.isPlayOtherAnim = false;
        this.isPlayingRun = false;
        roleOwner.isBlockState = true;
    }

    /// <summary>
    /// 执行状态
    /// </summary>
    public override void Execute()
    {
        base.Execute();
        // While a hit or end animation plays, movement and the walk/idle switching are suspended.
        if (!this.isPlayOtherAnim)
        {
            if (roleOwner.curMoveDir.x != 0f || roleOwner.curMoveDir.y != 0f)
            {
                // isPlayingRun keeps SetAnimation from restarting the walk loop every frame.
                if (!this.isPlayingRun)
                {
                    roleOwner.modelManager.aniController.state.SetAnimation(0, this.blockWalkAnim, true);
                    this.isPlayingRun = true;
                }
                // Blocking moves at 65% of move speed, e.g. a speed of 10 gives 6.5 units per
                // second.
                roleOwner.roleMovement.ExecuteMove(roleOwner.curMoveDir * roleOwner.moveSpeed * 0.65f * TimeManager.deltaTime);
                return;
            }
            if (this.isPlayingRun)
            {
                roleOwner.modelManager.aniController.state.SetAnimation(0, this.blockIdleAnim, true);
                this.isPlayingRun = false;
            }
        } 
    }

    /// <summary>
    /// 退出状态
    /// </summary>
    public override void Exit()
    {
        base.Exit();
        roleOwner.isBlockState = false;
        // Unsubscribe in case the state is left before a hit or end animation completes. Removing
        // a handler that was never added does nothing.
        roleOwner.modelManager.aniController.state.Complete -= RoleOwner_roleAniManager_aniController_state_Complete;
        roleOwner.modelManager.skillListener.Skill_CleanSkillEffect();
    }


    public void PlayHitAnim()
    {
        if (this.blockHitAnimList != null && this.blockHitAnimList.Length > 0)
        {
            this.isPlayOtherAnim = true;
            roleOwner.modelManager.aniManager.PlayAnimationByName(0, this.blockHitAnimList[0], false, true);
            roleOwner.modelManager.aniController.state.Complete += RoleOwner_roleAniManager_aniController_state_Complete;
        }
    }

    public void OnStartFinishBlock()
    {
        this.isPlayOtherAnim = true;
        roleOwner.modelManager.aniManager.PlayAnimationByName(0, this.blockEndAnim, false, true);
        roleOwner.modelManager.aniController.state.Complete += RoleOwner_roleAniManager_aniController_state_Complete;
    }

    private void RoleOwner_roleAniManager_aniController_state_Complete(TrackEntry trackEntry)
    {
        // The handler removes itself on the first Complete, so each subscription fires once.
        roleOwner.modelManager.aniController.state.Complete -= RoleOwner_roleAniManager_aniController_state_Complete;
        // Finishing the end animation leaves the state for idle. Any other completion, such as a
        // hit, resumes block idle.
        if (trackEntry.Animation.Name == this.blockEndAnim)
        {
            roleOwner.roleStateMachine.ChangeState(roleOwner.roleStateMachine.idleState);
            return;
        }
        this.isPlayOtherAnim = false;
        roleOwner.modelManager.aniController.state.SetAnimation(0, this.blockIdleAnim, true);
        this.isPlayingRun = false;
    }
}
