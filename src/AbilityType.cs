/// <summary>
/// Ability kinds of AbilityData.AbilityType, numbered as AbilityDataType.
/// </summary>
public enum AbilityType
{
	NONE = 0,
	MANA_REGENERATION = 1,
	HP_REGENERATION = 2,
	RAGE_REGENERATION = 3,
	RAGE_ATTACK = 4
}
