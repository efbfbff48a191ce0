/// <summary>
/// Ids of the general icons (QuestIconStorage.getGeneralIcon) and splash parts the code names.
/// </summary>
public enum SpriteId
{
	BIG_CAPITAL_ID = 1,
	BIG_EXP_ID = 2,
	ENERGY_ID = 3,
	EXPERIENCE_ID = 4,
	CURRENT_STAR_ID = 5,
	MAIN_MENU_LOGO_ID = 6
}
