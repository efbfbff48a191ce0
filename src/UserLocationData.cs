using evbenia;

/// <summary>
/// A location the player has opened: its master level, runs completed, the quest to return to
/// and the three room abilities chosen for it.
/// </summary>
public sealed class UserLocationData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("location_id")] public int locationId { get; set; }
	[DataStorageMetaInfo("master_level")] public int masterLevel { get; set; }
	[DataStorageMetaInfo("complete_count")] public int completeCount { get; set; }
	[DataStorageMetaInfo("is_bought")] public bool isBought { get; set; }
	[DataStorageMetaInfo("save_quest_id")] public int SaveQuestId { get; set; }
	[DataStorageMetaInfo("last_normal_quest")] public int LastNormalQuest { get; set; }
	[DataStorageMetaInfo("level_ability_id0")] public int LevelAbilityId0 { get; set; }
	[DataStorageMetaInfo("level_ability_id1")] public int LevelAbilityId1 { get; set; }
	[DataStorageMetaInfo("level_ability_id2")] public int LevelAbilityId2 { get; set; }
}
