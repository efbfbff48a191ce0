/// <summary>
/// Parts valued 2, 3 and 4; the default 0 matches none.
/// </summary>
public enum MissionBackgroundPart
{
	HERO = 2,
	BACKGROUND = 3,
	ENEMY = 4,
}
