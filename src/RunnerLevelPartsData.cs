using evbenia;

/// <summary>
/// A part of a runner level (runner_level_parts row); its blocks come in order.
/// </summary>
public sealed class RunnerLevelPartsData : AbstractStorageData
{
	public RunnerLevelPartsData()
	{
		runnerLevelBlocksData = new SubStorage<RunnerLevelBlocksData>();
	}

	[DataStorageMetaInfo("id")] public int Id { get; set; }
	[DataStorageMetaInfo("level_id")] public int LevelId { get; set; }
	[DataStorageMetaInfo("group_id")] public int GroupId { get; set; }

	public SubStorage<RunnerLevelBlocksData> runnerLevelBlocksData { get; private set; }
}
