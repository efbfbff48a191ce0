using UnityEngine;

public class SlowGame : CommonCollider {

	public int fireDirection = 0;

	protected override void Enter()
	{
		base.Enter();
		// Same check as RunGame but with the result reversed: walk when facing along the zone.
		if ((int)(fireDirection + transform.eulerAngles.y) == (int)playerMotor.transform.rotation.eulerAngles.y)
			playerMotor.ChangeMovement(PlayerMotor.MovementType.Walk, 3f);
		else
			playerMotor.ChangeMovement(PlayerMotor.MovementType.Run, 3f);
	}
}
