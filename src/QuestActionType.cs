/*
 * Quest action kinds from zero; QUEST_ACTION_MAX is four, equal to their count.
 */
using evbenia;

public enum QuestActionType
{
	SET_HIDDEN_MODE = 0,
	SET_LOCATION_MODE = 1,
	OPEN_HIDDEN = 2,
	SET_PHENOMENON = 3,

	QUEST_ACTION_MAX
}
