/*
 * When the player leaves the trigger before the trick is done, shows a localized miss text and
 * plays a skip sound unless the grandparent is an elite enemy or rage is active. It then stores
 * the grandparent's maze object, or null, in RageMOB.
 */
using UnityEngine;

public class CinematickNoTrick : MonoBehaviour
{
	public bool IsTrickDone;
	private RunModeScreen _runModeScreen;

	/// <summary>
	/// Static, so the most recent qualifying exit from any instance overwrites it.
	/// </summary>
	public static MazeObj RageMOB;

	private void OnTriggerExit(Collider collider)
	{
		if (collider.gameObject.CompareTag("Player"))
		{
			if (IsTrickDone)
			{
				return;
			}
			_runModeScreen = ScreenManager.Get.runModeScreen;
			bool isEliteEnemy = transform.parent.parent.GetComponent<BaseEnemyAI>() != null;

			if (!isEliteEnemy && !player.PlayerLevelInfo.Get.IsRageActive)
			{
				_runModeScreen.ShowTrickText(LocalizationStorage.text("trick.miss"), 3);
				AudioManager.Play("CameraSkipTrick");
			}
			
			var rageMOB = transform.parent.parent.GetComponent<MazeObjTracker>();

			RageMOB = rageMOB != null ? rageMOB.MObj : null;
		}
	}
}
