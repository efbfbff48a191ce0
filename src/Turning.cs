/// <summary>
/// Runs the player's damage-turn check on entry and sets the player back to the Run state on exit.
/// </summary>
public class Turning : CommonCollider
{
	protected override void Enter()
	{
		base.Enter();
		playerMotor.PlayerController.checkDamageTurn();
	}

	protected override void Exit()
	{
		base.Exit();
		playerMotor.PlayerController.State = PlayerState.Run;
	}
}
