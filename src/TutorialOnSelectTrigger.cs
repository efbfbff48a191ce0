using UnityEngine;

/// <summary>
/// Moves the meta game tutorial on when its object is selected with the gamepad.
/// </summary>
public class TutorialOnSelectTrigger : MonoBehaviour
{
	public string UpdateTutorialStepName { get; set; }

	private void OnSelect(bool isSelected)
	{
		if (isSelected && !string.IsNullOrEmpty(UpdateTutorialStepName))
		{
			player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame(UpdateTutorialStepName);
		}
	}
}
