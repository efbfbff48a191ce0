/*
 * Holds the quest_characters rows behind one lazily created shared instance and finds a character
 * by id through the unique id index.
 */
using evbenia;

public sealed class QuestCharacterIdIndex : HashUniqueIndex<QuestCharacterData, int>
{
	public override int GetIndexField(QuestCharacterData data)
	{
		return data.id;
	}
}

/// <summary>
/// The characters (NPCs) that give quests and speak in dialogs.
/// </summary>
[DataStorageMetaInfo("quest_characters")]
public sealed class QuestCharacterStorage : AbstractDataStorage<QuestCharacterData>
{
	private static QuestCharacterStorage _instance;

	public static QuestCharacterStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new QuestCharacterStorage();
			}
			return _instance;
		}
	}

	public QuestCharacterStorage()
	{
		// This first index added is index 0, the one getCharacter searches by id.
		AddIndex(new QuestCharacterIdIndex());
	}

	public QuestCharacterData getCharacter(int id)
	{
		return SearchItemIntKey(0, id);
	}
}
