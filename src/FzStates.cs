/// <summary>
/// States passed to the overlay's native director
/// </summary>
public enum FzStates
{
	ACTIVE = 0,
	PAUSE = 1
}
