using evbenia;

/// <summary>
/// A side quest of the map (meta_quests row). type is a MetaQuestType; value and count are its
/// target (an item, a collection, a card, a floor or a location) and how many. Title and
/// description are localization keys.
/// </summary>
public sealed class MetaQuestData : AbstractStorageData, IContentGroupItem
{
	public MetaQuestData()
	{
		drops = new SubStorage<MetaQuestDropData>();
		relations = new SubStorage<MetaQuestRelationData>();
	}

	[DataStorageMetaInfo("id")] public int id { get; set; }
	[DataStorageMetaInfo("type")] public int type { get; set; }
	[DataStorageMetaInfo("value")] public int value { get; set; }
	[DataStorageMetaInfo("count")] public int count { get; set; }
	[DataStorageMetaInfo("title")] public string title { get; set; }
	[DataStorageMetaInfo("description")] public string description { get; set; }
	[DataStorageMetaInfo("icon_id")] public int iconId { get; set; }
	[DataStorageMetaInfo("need_level")] public int needLevel { get; set; }
	[DataStorageMetaInfo("need_quest")] public int needQuest { get; set; }
	[DataStorageMetaInfo("bonus_id")] public int bonusId { get; set; }

	public SubStorage<MetaQuestDropData> drops { get; private set; }
	public SubStorage<MetaQuestRelationData> relations { get; private set; }

	public bool isBlockedGroupContent { get; set; }

	/// <summary>
	/// The PvP and house quests.
	/// </summary>
	public bool isPvp()
	{
		switch ((MetaQuestType)type)
		{
			case MetaQuestType.PvpWin:
			case MetaQuestType.PvpRevenge:
			case MetaQuestType.UpgradeHouse:
			case MetaQuestType.BuyCard:
				return true;
		}
		return false;
	}
}
