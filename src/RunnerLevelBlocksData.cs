/*
 * Maps one runner_level_blocks row onto typed properties through the column names in the
 * DataStorageMetaInfo attributes. The block's element rows are carried in a child storage that the
 * constructor creates.
 */
using evbenia;

/// <summary>
/// A block (a hall) of a runner level (runner_level_blocks row), directly in the level when
/// PartId is 0, or else in that part. X, Y and Z are kept as text.
/// </summary>
public sealed class RunnerLevelBlocksData : AbstractStorageData
{
	public RunnerLevelBlocksData()
	{
		// Created for every new record, so the element storage is never null, even for a block
		// with no element rows. Its setter is private, so outside code fills it but cannot replace
		// it.
		runnerLevelBlockElementsData = new SubStorage<RunnerLevelBlockElementsData>();
	}

	[DataStorageMetaInfo("id")] public int Id { get; set; }
	[DataStorageMetaInfo("level_id")] public int LevelId { get; set; }
	[DataStorageMetaInfo("part_id")] public int PartId { get; set; }
	[DataStorageMetaInfo("hall_view_id")] public int HallViewId { get; set; }
	[DataStorageMetaInfo("forced_setting_id")] public int ForcedSettingId { get; set; }
	[DataStorageMetaInfo("skybox_id")] public int SkyboxId { get; set; }
	/// <summary>
	/// X, Y and Z arrive as strings. Callers must parse them into numbers before using them as a
	/// position.
	/// </summary>
	[DataStorageMetaInfo("x")] public string X { get; set; }
	[DataStorageMetaInfo("y")] public string Y { get; set; }
	[DataStorageMetaInfo("z")] public string Z { get; set; }
	[DataStorageMetaInfo("length")] public int Length { get; set; }
	[DataStorageMetaInfo("direction")] public int Direction { get; set; }
	[DataStorageMetaInfo("key_number")] public int KeyNumber { get; set; }
	[DataStorageMetaInfo("open_once")] public int OpenOnce { get; set; }
	[DataStorageMetaInfo("init_forward")] public int InitForward { get; set; }
	[DataStorageMetaInfo("init_backward")] public int InitBackward { get; set; }
	[DataStorageMetaInfo("init_left")] public int InitLeft { get; set; }
	[DataStorageMetaInfo("init_right")] public int InitRight { get; set; }
	[DataStorageMetaInfo("init_radius")] public int InitRadius { get; set; }
	[DataStorageMetaInfo("side_view")] public int SideView { get; set; }

	public SubStorage<RunnerLevelBlockElementsData> runnerLevelBlockElementsData { get; private set; }
}
