/// <summary>
/// DIE, SHOCKWAVE and SHOCKWAVE_DIE alias 0, 1 and 2, and Unknown is -1.
/// </summary>
public enum EnemyKillType
{
	Swipe = 0,
	Tap,
	SwipeAndTap,
	Unknown = -1,
	DIE = Swipe,
	SHOCKWAVE = Tap,
	SHOCKWAVE_DIE = SwipeAndTap
}
