/// <summary>
/// Two condition kinds with explicit values 1 and 2; the default value 0 matches neither.
/// </summary>
public enum ConditionKillEnemyType
{
	KILL_BY_WEAPON = 1,
	NEED_WEAPON_POWER = 2
};
