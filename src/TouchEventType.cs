/// <summary>
/// Touch kinds passed to the overlay's native director
/// </summary>
public enum TouchEventType
{
	TOUCH_DOWN = 0,
	TOUCH_MOVE = 1,
	TOUCH_UP = 2,
	TOUCH_CANCEL = 3
}
