using UnityEngine;

public class SlowGame : CommonCollider {

	public int fireDirection = 0;

	protected override void Enter()
	{
		base.Enter();
		// Like RunGame's check but with the result reversed: walk when facing along the zone.
		if (Mathf.RoundToInt(Mathf.Repeat(fireDirection + transform.eulerAngles.y, 360f)) % 360 == Mathf.RoundToInt(Mathf.Repeat(playerMotor.transform.rotation.eulerAngles.y, 360f)) % 360)
			playerMotor.ChangeMovement(PlayerMotor.MovementType.Walk, 3f);
		else
			playerMotor.ChangeMovement(PlayerMotor.MovementType.Run, 3f);
	}
}
