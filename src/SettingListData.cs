using evbenia;

/// <summary>
/// A level setting (setting_list row): the look (skybox, final gate) and how the hero strafes;
/// the numbers that the level parses are kept as text.
/// </summary>
public sealed class SettingListData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int Id { get; set; }
	[DataStorageMetaInfo("title")] public string Title { get; set; }
	[DataStorageMetaInfo("skybox_id")] public int SkyboxId { get; set; }
	[DataStorageMetaInfo("finalgate_prefab_id")] public int FinalgatePrefabId { get; set; }
	[DataStorageMetaInfo("ground_state")] public string GroundState { get; set; }
	[DataStorageMetaInfo("strafe_speed")] public string StrafeSpeed { get; set; }
	[DataStorageMetaInfo("strafe_delta")] public string StrafeDelta { get; set; }
	[DataStorageMetaInfo("strafe_animation")] public int StrafeAnimation { get; set; }
	[DataStorageMetaInfo("strafe_camera")] public int StrafeCamera { get; set; }
	[DataStorageMetaInfo("left_y")] public string LeftY { get; set; }
	[DataStorageMetaInfo("center_y")] public string CenterY { get; set; }
	[DataStorageMetaInfo("right_y")] public string RightY { get; set; }
}
