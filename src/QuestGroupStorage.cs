/*
 * Loads quest_groups rows and finds a group by id through a single unique hash index.
 * QuestData.getGroup reaches it through the shared instance. The rows carry time, level, flag,
 * title and color columns, but nothing here reads their meaning.
 */
using evbenia;

public sealed class QuestGroupData : AbstractStorageData
{
	[DataStorageMetaInfo("time_start", false)]
	public int timeStart { get; set; }

	[DataStorageMetaInfo("time_end", false)]
	public int timeEnd { get; set; }

	[DataStorageMetaInfo("admin_flag", false)]
	public int adminFlag { get; set; }

	[DataStorageMetaInfo("need_level", false)]
	public int needLevel { get; set; }

	[DataStorageMetaInfo("id", false)]
	public int id { get; set; }

	[DataStorageMetaInfo("title", false)]
	public string title { get; set; }

	[DataStorageMetaInfo("v_prod", false)]
	public int vProd { get; set; }

	[DataStorageMetaInfo("color", false)]
	public string color { get; set; }
}

[DataStorageMetaInfo("quest_groups", false)]
public sealed class QuestGroupStorage : AbstractDataStorage<QuestGroupData>
{
	public enum INDICES
	{
		ID
	}

	public QuestGroupStorage()
	{
		// This is the first index added, so it is the one INDICES.ID (0) selects in getGroup.
		AddIndex(new QuestGroupIdIndex());
	}

	#region Singleton
	private static QuestGroupStorage _instance = null;

	/// <summary>
	/// The instance is made on the first read of Get and reused on every later read.
	/// </summary>
	public static QuestGroupStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new QuestGroupStorage();
			}

			return _instance;
		}
	}
	#endregion

	public QuestGroupData getGroup(int groupId)
	{
		return SearchItemIntKey((int)INDICES.ID, groupId);
	}
}

public sealed class QuestGroupIdIndex : HashUniqueIndex<QuestGroupData, int>
{
	public override int GetIndexField(QuestGroupData data)
	{
		return data.id;
	}
}
