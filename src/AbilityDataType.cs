/// <summary>
/// Kinds of ability data; NULL is 0, the default value of an unset field.
/// </summary>
public enum AbilityDataType
{
	NULL,
	REGEN_MANA,
	REGEN_HP,
	REGEN_RAGE,
	ATTACK_RAGE
}
