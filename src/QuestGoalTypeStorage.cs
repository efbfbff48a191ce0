/*
 * Loads quest_goal_types rows into QuestGoalTypeData and finds one by its id through a single
 * unique hash index. QuestGoalData calls it to turn its goalType into a goal kind and into
 * localization keys for its title and description.
 */
using evbenia;

public sealed class QuestGoalTypeData : AbstractStorageData
{
	[DataStorageMetaInfo("id", false)]
	public int id { get; set; }

	[DataStorageMetaInfo("goal", false)]
	public int goal { get; set; }

	[DataStorageMetaInfo("group_id", false)]
	public int groupId { get; set; }

	[DataStorageMetaInfo("title", false)]
	public string title { get; set; }

	[DataStorageMetaInfo("description", false)]
	public string description { get; set; }

	[DataStorageMetaInfo("pri", false)]
	public int pri { get; set; }
}

[DataStorageMetaInfo("quest_goal_types", false)]
public sealed class QuestGoalTypeStorage : AbstractDataStorage<QuestGoalTypeData>
{
	public enum INDICES
	{
		ID,
	}

	public QuestGoalTypeStorage()
	{
		// The index added here becomes position 0, and getGoal refers to it as INDICES.ID.
		base.AddIndex(new IndexId());
	}

	#region Singleton
	private static QuestGoalTypeStorage _instance = null;

	/// <summary>
	/// The instance is created on the first read and shared after that.
	/// </summary>
	public static QuestGoalTypeStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new QuestGoalTypeStorage();
			}

			return _instance;
		}
	}
	#endregion

	public QuestGoalTypeData getGoal(int goalType)
	{
		return base.SearchItemIntKey((int)INDICES.ID, goalType);
	}
}

public sealed class IndexId : HashUniqueIndex<QuestGoalTypeData, int>
{
	public override int GetIndexField(QuestGoalTypeData data)
	{
		return data.id;
	}
}
