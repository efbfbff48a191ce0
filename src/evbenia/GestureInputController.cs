/*
 * Input controller kinds, user and swipe gesture enums, and string symbols for ticket operations.
 */
using evbenia;
using UnityEngine;

namespace evbenia
{
	public enum InputControllerType
	{
		TouchScreen = 0,
		Gamepad = 1,
		TVRemote = 2,
		KeyboardMouse = 3,
		None = 4
	}
}

public enum UserGesture
{
	None = 0,
	SlideUp = 1,
	SlideDown = 2,
	SlideRight = 3,
	SlideLeft = 4,
	Tap = 5,
	DoubleTap = 6
}

/// <summary>
/// Directions differ from UserGesture: here Left is two, where two in UserGesture is SlideDown.
/// </summary>
public enum SwipeGesture
{
	None,
	Up,
	Left,
	Down,
	Right
}

public static class TICKET_OPERATIONS
{
	public const string PLUS = "+";
	public const string MINUS = "-";
	public const string EQUALS = "=";
}
