/*
 * Forwards press, drag and scroll events on this object to the global map's input controller,
 * which is looked up through the screen manager at start and on each enable. Events are ignored
 * while no controller has been found.
 */
using UnityEngine;

public class MapInputEvents : MonoBehaviour
{
	private GlobalMapScreen _mainScreen;

	private GlobalMapInput _mapInputController;

	private void Start()
	{
		OnShow();
	}

	private void OnEnable()
	{
		OnShow();
	}

	private void OnShow()
	{
		_mainScreen = ScreenManager.Get.globalMapScreen;
		if (_mainScreen != null && _mainScreen.GetMapComponent() != null)
		{
			_mapInputController = _mainScreen.GetMapComponent().mapInputController;
		}
	}

	/// <summary>
	/// The press state, delta and scroll amount are not passed on; each handler only triggers
	/// ProcessInput.
	/// </summary>
	private void OnPress(bool isDown)
	{
		if (_mapInputController != null)
		{
			_mapInputController.ProcessInput();
		}
	}

	private void OnDrag(Vector2 delta)
	{
		if (_mapInputController != null)
		{
			_mapInputController.ProcessInput();
		}
	}

	private void OnScroll(float delta)
	{
		if (_mapInputController != null)
		{
			_mapInputController.ProcessInput();
		}
	}
}
