/*
 * Is one stored row of goal progress within a quest. getGoal finds the matching goal definition in
 * the quest data held by QuestsStorage.
 */
using evbenia;

/// <summary>
/// Progress of one quest goal; currentCounter is the rolled target of the goal.
/// </summary>
public sealed class UserQuestGoalData : AbstractWriteableStorageData
{
	public enum Status
	{
		/// <summary>
		/// The status property holds these values as plain ints, so compare it with
		/// (int)Status.SUCCESS.
		/// </summary>
		IN_PROGRESS = 0,
		SUCCESS = 1
	}

	[DataStorageMetaInfo("goal_id")] public int goalId { get; set; }
	[DataStorageMetaInfo("quest_id")] public int questId { get; set; }
	[DataStorageMetaInfo("counter")] public int counter { get; set; }
	[DataStorageMetaInfo("current_counter")] public int currentCounter { get; set; }
	[DataStorageMetaInfo("status")] public int status { get; set; }

	public QuestGoalData getGoal()
	{
		// Gives null when the quest is not found or none of its goals has this goalId; goalsList
		// is scanned in order and the first match wins.
		QuestData quest = QuestsStorage.Get.getQuest(questId);
		if (quest == null)
		{
			return null;
		}
		for (int i = 0; i < quest.goalsList.Count; i++)
		{
			if (quest.goalsList[i].id == goalId)
			{
				return quest.goalsList[i];
			}
		}
		return null;
	}
}
