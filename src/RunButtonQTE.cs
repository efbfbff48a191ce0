/*
 * Tracks which controller-button sprite is current in a QTE. Start maps joystick buttons 0 to 3 to
 * the A, B, X and Y sprites. ShowNextStep makes the sprite for the given key current, and Hide
 * deactivates the container and that sprite, then clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class RunButtonQTE : MonoBehaviour 
{
	public UIWidget container;
	public UISprite buttonA, buttonB, buttonX, buttonY;
	
	private UISprite _currentButton;
	private Dictionary<KeyCode, UISprite> _buttonMap = new Dictionary<KeyCode, UISprite>();

	void Start () 
	{
		_buttonMap.Add(KeyCode.JoystickButton0, buttonA);
		_buttonMap.Add(KeyCode.JoystickButton1, buttonB);
		_buttonMap.Add(KeyCode.JoystickButton2, buttonX);
		_buttonMap.Add(KeyCode.JoystickButton3, buttonY);
	}

#region public methods
	
	public void Show()
	{
		container.gameObject.SetActive(true);
	}

	public void Hide()
	{
		container.gameObject.SetActive(false);
		if (_currentButton != null)
		{
			_currentButton.gameObject.SetActive(false);
		}
		Release();
	}
	
	public void Fail()
	{
		if(_currentButton == null) return;
	}
	
	public void ShowNextStep(KeyCode code)
	{
		CompleteCurrentStep();		
		StartNextStep(code);
	}
#endregion
	
#region private methds
	private void CompleteCurrentStep()
	{
		if(_currentButton == null) return;
	}
	
	/// <summary>
	/// A key outside the four mapped joystick buttons, or a call made before Start fills the map,
	/// throws KeyNotFoundException.
	/// </summary>
	private void StartNextStep(KeyCode keyCode)
	{
		_currentButton = _buttonMap[keyCode];
	}
	
	private void Release()
	{
		_currentButton = null;
	}
#endregion

}
