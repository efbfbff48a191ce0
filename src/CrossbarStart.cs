/*
 * Centres the player on entry and lets a tap swipe up; on exit in the Default state, it brings the
 * player to an idle wait.
 */
using UnityEngine;

public class CrossbarStart : CommonCollider
{
	protected override void Exit()
	{
		base.Exit();
		if (playerMotor.PlayerController.State == PlayerState.Default)
		{
			playerMotor.ChangeMovement(PlayerMotor.MovementType.IdleNormal, 3f);
			playerMotor.PlayerController.ChangeState((int)RunPlayerStateProcessor.StateType.WaitingStop);
		}
	}
	
	protected override void Enter()
	{
		base.Enter();
		playerMotor.PlayerController.CenterAlign();
	}
	
	
	void OnMouseUpTapButton()
	{
		playerMotor.PlayerController.SwipeUp();
	}
	
}
