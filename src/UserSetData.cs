using evbenia;

/// <summary>
/// A collection (set) of the player: full sets collected (count) and those not yet charged (ecount).
/// </summary>
public sealed class UserSetData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("set_id")] public int setId { get; set; }
	[DataStorageMetaInfo("count")] public int count { get; set; }
	[DataStorageMetaInfo("ecount")] public int ecount { get; set; }
}
