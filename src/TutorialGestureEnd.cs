/*
 * Ends the most recent tutorial step when the player reaches this trigger. It cancels the step if
 * it is still ready. On success it restores the saved hit points and clears the tutorial flag; on
 * failure or damage it asks the motor to roll back and re-arms itself.
 */
using UnityEngine;
using player;

public class TutorialGestureEnd : MonoBehaviour
{
	private bool wasActivated;

	private void OnTriggerEnter(Collider collider)
	{
		if (!collider.gameObject.CompareTag("Player"))
			return;

		if (wasActivated)
			return;

        	PlayerMotor playerMotor = collider.gameObject.GetComponent<PlayerMotor>();
        	wasActivated = true;

		if (TutorialGesture.LastTutorialGesture != null && TutorialGesture.LastTutorialGesture.isReady)
			TutorialGesture.LastTutorialGesture.CancelGesture();
		
		bool isPlayerDamaged = PlayerLevelInfo.Get.HitPoints != TutorialGesture.LastTutorialGesture.PlayerHitPoints;
		bool isTutorialFail = !TutorialGesture.LastTutorialGesture.isComplete;
		
		if (!isTutorialFail)
		{
			// no rollback if tutorial complete
			PlayerLevelInfo.Get.HitPoints = TutorialGesture.LastTutorialGesture.PlayerHitPoints;
			isPlayerDamaged = false;
		}
		
		if (isPlayerDamaged || isTutorialFail)
		{
			// player damaged or tutorial failed, so rollback
			wasActivated = false;
			playerMotor.RollbackTutorial(6, TutorialGesture.LastTutorialGesture.wasMOB);
		}
		else 
		{
			playerMotor.isTutorial = false;
		}
	}

	public void OnPoolActivate()
	{
		wasActivated = false;
	}
}
