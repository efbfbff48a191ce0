/*
 * Makes the player walk inside the zone and switches back to running on exit.
 */
using UnityEngine;


public class Walk  : CommonCollider 
{
	
	protected override void Enter()
	{
		base.Enter();
		playerMotor.ChangeMovement(PlayerMotor.MovementType.Walk, 3f);
	}

	protected override void Exit()
	{
		base.Exit();
		playerMotor.ChangeMovement(PlayerMotor.MovementType.Run, 3f);
	}
}
