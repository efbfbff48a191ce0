/// <summary>
/// Ability groups with explicit ids; no member has value 2 or 0.
/// </summary>
public enum AbilityGroup
{
	FIGHT = 1,
	TRICK = 3,
	QTE = 4
}
