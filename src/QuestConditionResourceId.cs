/// <summary>
/// Quest condition types as the enter location screen checks them; the numbers are those of
/// QuestConditionData.QuestConditionType (the table's condition_type).
/// </summary>
public enum QuestConditionResourceId
{
	QUEST_CONDITION_USER_LEVEL = 1,
	QUEST_CONDITION_QUEST = 2,
	QUEST_CONDITION_ARTIKUL = 3,
	QUEST_CONDITION_GRADE = 4,
	QUEST_CONDITION_SET = 5,
	QUEST_CONDITION_INGREDIENT = 6,
	QUEST_CONDITION_CONTRACT = 7,
	QUEST_CONDITION_PLAYER_HOUSE_TUTORIAL = 10
}
