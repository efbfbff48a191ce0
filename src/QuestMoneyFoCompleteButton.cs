/// <summary>
/// Which star bonus multiplies the gold of a finished quest: the level's gold uses the 2-star
/// multiplier, the quest's money the 3-star one.
/// </summary>
public enum QuestMoneyFoCompleteButton
{
	LEVEL_GOLD = 2,
	QUEST_MONEY = 3
}
