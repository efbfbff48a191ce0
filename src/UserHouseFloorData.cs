using evbenia;

/// <summary>
/// A house floor the player has built, at a grade.
/// </summary>
public sealed class UserHouseFloorData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("floor_id")] public int floorId { get; set; }
	[DataStorageMetaInfo("grade")] public int grade { get; set; }
}
