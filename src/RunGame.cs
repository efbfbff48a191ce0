using UnityEngine;

public class RunGame : CommonCollider {

	public int fireDirection = 0;

	protected override void Enter()
	{
		base.Enter();
		// Both yaws are truncated to int, and the sum is not wrapped, so 270 + 180 gives 450,
		// which never equals a yaw below 360.
		if ((int)(fireDirection + transform.eulerAngles.y) == (int)playerMotor.transform.rotation.eulerAngles.y)
			playerMotor.ChangeMovement(PlayerMotor.MovementType.Run, 3f);
		else
			playerMotor.ChangeMovement(PlayerMotor.MovementType.Walk, 3f);
	}
}
