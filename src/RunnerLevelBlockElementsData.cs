using evbenia;

/// <summary>
/// An element of a block (runner_level_block_elements row): an enemy, an object or an ability
/// on a line at an offset. VOffset, HOffset, Value, Speed, Probability and AbilityDistance are
/// kept as text.
/// </summary>
public sealed class RunnerLevelBlockElementsData : AbstractStorageData
{
	/// <summary>
	/// Difficulty ids that make an enemy elite.
	/// </summary>
	public enum EliteDifficulty
	{
		ELITE = 4
	}

	public RunnerLevelBlockElementsData()
	{
		elementsBehaviorData = new SubStorage<RunnerLevelBlockElementBehaviorData>();
	}

	[DataStorageMetaInfo("id")] public int Id { get; set; }
	[DataStorageMetaInfo("block_id")] public int BlockId { get; set; }
	[DataStorageMetaInfo("type")] public string Type { get; set; }
	[DataStorageMetaInfo("line")] public int Line { get; set; }
	[DataStorageMetaInfo("offset")] public int Offset { get; set; }
	[DataStorageMetaInfo("v_offset")] public string VOffset { get; set; }
	[DataStorageMetaInfo("h_offset")] public string HOffset { get; set; }
	[DataStorageMetaInfo("value")] public string Value { get; set; }
	[DataStorageMetaInfo("speed")] public string Speed { get; set; }
	[DataStorageMetaInfo("enemy_id")] public int EnemyId { get; set; }
	[DataStorageMetaInfo("object_id")] public int ObjectId { get; set; }
	[DataStorageMetaInfo("character_id")] public int CharacterId { get; set; }
	[DataStorageMetaInfo("ability_id")] public int AbilityId { get; set; }
	[DataStorageMetaInfo("ability_distance")] public string AbilityDistance { get; set; }
	[DataStorageMetaInfo("trick_flags")] public int TrickFlags { get; set; }
	[DataStorageMetaInfo("force_setting")] public int ForceSetting { get; set; }
	[DataStorageMetaInfo("difficulty_id")] public int DifficultyId { get; set; }
	[DataStorageMetaInfo("next_level_id")] public int NextLevelId { get; set; }
	[DataStorageMetaInfo("unique_key")] public int UniqueKey { get; set; }
	[DataStorageMetaInfo("hint")] public int Hint { get; set; }
	[DataStorageMetaInfo("probability")] public string Probability { get; set; }
	[DataStorageMetaInfo("chain_elements_count")] public int ChainElementsCount { get; set; }
	[DataStorageMetaInfo("chain_lenght")] public string ChainLenght { get; set; }

	public SubStorage<RunnerLevelBlockElementBehaviorData> elementsBehaviorData { get; private set; }
}
