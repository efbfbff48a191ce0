/*
 * Loads the map side quests into a unique id index, behind a shared instance created on first use.
 * Drop rows and relation rows are attached to their quest by metaQuestId while loading.
 */
using evbenia;

public sealed class MetaQuestIdIndex : HashUniqueIndex<MetaQuestData, int>
{
	public override int GetIndexField(MetaQuestData data)
	{
		return data.id;
	}
}

/// <summary>
/// The side quests of the map with their drops and the quests they wait for.
/// </summary>
[DataStorageMetaInfo("meta_quests")]
public sealed class MetaQuestStorage : AbstractDataStorage<MetaQuestData>
{
	private static MetaQuestStorage _instance;

	public static MetaQuestStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new MetaQuestStorage();
			}
			return _instance;
		}
	}

	public MetaQuestStorage()
	{
		AddIndex(new MetaQuestIdIndex());
		// Both child tables resolve their parent through GetQuest, that is, index 0. The AddIndex
		// call must therefore come before these.
		AddSubStorageInfo(new SubStorageMetaInfo("meta_quest_drops", typeof(MetaQuestDropData), "drops", (AbstractStorageData data) => GetQuest(((MetaQuestDropData)data).metaQuestId)));
		AddSubStorageInfo(new SubStorageMetaInfo("meta_quest_relations", typeof(MetaQuestRelationData), "relations", (AbstractStorageData data) => GetQuest(((MetaQuestRelationData)data).metaQuestId)));
	}

	public MetaQuestData GetQuest(int questId)
	{
		return SearchItemIntKey(0, questId);
	}
}
