/*
 * On player entry, compares the zone's firing yaw with the player's yaw, then either switches to
 * walking with the cross-bar camera or to running with the normal camera.
 */
using UnityEngine;

public class ChangeMovingType : CommonCollider {
	
	public int FireDirection = 0;
	
	public float Speed = 1.5f;
	
	protected override void Enter()
	{
		base.Enter();
		CameraController  cameraController = CameraController.Get;
		// Both angles pass through the same normalizeAngle so they compare on one scale; only a
		// player facing exactly the offset yaw gets Walk.
		int rotationSide = FireDirection + Mathf.RoundToInt(transform.eulerAngles.y);
		MathHelper.normalizeAngle (ref rotationSide);
		int playerSide = Mathf.RoundToInt(playerMotor.transform.rotation.eulerAngles.y);
		MathHelper.normalizeAngle (ref playerSide);
		if (rotationSide == playerSide)
		{
			playerMotor.ChangeMovement(PlayerMotor.MovementType.Walk, 3f);
			cameraController.CameraViewState = ViewState.CrossBar;
			cameraController.playAnimation(CameraAnimations.CrossBarStart);
		}
		else
		{

			playerMotor.ChangeMovement(PlayerMotor.MovementType.Run, 3f);
			cameraController.CameraViewState = ViewState.Normal;
			cameraController.playAnimation(CameraAnimations.CrossBarEnd);
		}
	}
}
