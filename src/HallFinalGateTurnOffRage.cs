/*
 * On the first player entry, if rage is active, sets both current and target speed to -10 and
 * calls TurnOffRage with 0.001. _isTriggered is never reset here, so it fires once.
 */
using UnityEngine;

public class HallFinalGateTurnOffRage : MonoBehaviour
{
	private bool _isTriggered = false;

	void OnTriggerEnter(Collider collider) 
	{
		if (collider.gameObject.tag == "Player" && !_isTriggered) 
		{
			_isTriggered = true;
			if (player.PlayerLevelInfo.Get.IsRageActive) 
			{
				GameObject playerMotor = PlayerMotor.Get;
				PlayerEffectPoints playerEffectPoints = playerMotor.GetComponent<PlayerEffectPoints>();
				PlayerMotor pm = playerMotor.GetComponent<PlayerMotor>();
				pm.destinationSpeed = -10;
				pm.currentSpeed = -10;
				playerEffectPoints.TurnOffRage(0.001f);
			}
		}
	}
}
