/*
 * Holds one quest_icons row and the two indexes that let QuestIconStorage find it by numeric id or
 * by its code string.
 */
using evbenia;
using UnityEngine;

public sealed class QuestIconData : AbstractStorageData
{
	[DataStorageMetaInfo("id", false)]
	public int id { get; set; }

	[DataStorageMetaInfo("title", false)]
	public string title { get; set; }

	[DataStorageMetaInfo("code", false)]
	public string code { get; set; }

	[DataStorageMetaInfo("icon", false)]
	public string icon { get; set; }

	public Texture2D GetTexture()
	{
		// The icon column is a file name, joined onto QuestIconStorage's directory constant before
		// it is loaded.
		return IconLoader.getTexture(QuestIconStorage.DIRECTORY_GENERAL_ICONS + icon);
	}
}

public sealed class QuestIconIndexId : HashUniqueIndex<QuestIconData, int>
{
	public override int GetIndexField(QuestIconData data)
	{
		return data.id;
	}
}

public sealed class QuestIconCodeIndex : HashUniqueIndex<QuestIconData, string>
{
	public override string GetIndexField(QuestIconData data)
	{
		return data.code;
	}
}
