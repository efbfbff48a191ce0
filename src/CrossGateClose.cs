/*
 * When the player leaves, closes the door animation, turns off the guide arrow for the element's
 * key, empties its directions if it opens once, and removes one matching key from the player's
 * buffs.
 */
using UnityEngine;

public class CrossGateClose : MonoBehaviour 
{
	private MazeElement _mazeElement;
	private Animator _animatorController;
	private PlayerBuffsContainer _playerBuffs;

	private void Start()
	{

		var mesh = transform.parent.FindChild("Mesh");
		if (mesh != null)
		{
			_animatorController = transform.parent.FindChild("Mesh").GetComponent<Animator>();
		}
		_playerBuffs = PlayerMotor.Get.GetComponent<PlayerBuffsContainer>();
	}
	
	
	private void OnTriggerExit(Collider collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			_mazeElement = transform.parent.GetComponent<MazeElementTracker>().MElement;
			if (_animatorController != null)
			{
				_animatorController.SetBool("Open",false);
			}
			
			CameraController.Get.arrow.OffArrow(_mazeElement.KeyID);
			if (_mazeElement.OpenOnce)
			{
				_mazeElement.AvailableDirections.Clear();
			}
			
			// Iterating backwards keeps earlier indices valid after RemoveAt; the break means only
			// one key is consumed per exit, even with duplicates.
			for (int i = _playerBuffs.buffs.Count - 1; i >= 0; i--)
			{
				if (_playerBuffs.buffs[i].GetType() == typeof(Key) && ((Key) _playerBuffs.buffs[i]).ID == _mazeElement.KeyID)
				{
					_playerBuffs.buffs.RemoveAt(i);
					break;
				}
			}
		}
	}
}
