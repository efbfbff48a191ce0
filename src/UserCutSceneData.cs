using evbenia;

/// <summary>
/// A cut scene the player has seen.
/// </summary>
public sealed class UserCutSceneData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("cut_scene_id")] public int cutSceneId { get; set; }
}
