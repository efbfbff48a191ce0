using UnityEngine;

public class RunGame : CommonCollider {

	public int fireDirection = 0;

	protected override void Enter()
	{
		base.Enter();
		// Both yaws are rounded to whole degrees, and the sum is wrapped, so 270 + 180 gives 90,
		// which can equal a yaw below 360.
		if (Mathf.RoundToInt(Mathf.Repeat(fireDirection + transform.eulerAngles.y, 360f)) % 360 == Mathf.RoundToInt(playerMotor.transform.rotation.eulerAngles.y) % 360)
			playerMotor.ChangeMovement(PlayerMotor.MovementType.Run, 3f);
		else
			playerMotor.ChangeMovement(PlayerMotor.MovementType.Walk, 3f);
	}
}
