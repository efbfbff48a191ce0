/// <summary>
/// Tween groups of a window's show animation.
/// </summary>
public enum WINDOW_SHOW_TYPE
{
	WSH_NONE = 0,
	WSH_LEFT_TO_RIGHT = 1,
	WSH_RIGHT_TO_LEFT = 2
}
