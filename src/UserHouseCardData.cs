using evbenia;

/// <summary>
/// A house card the player owns on a floor, at a grade.
/// </summary>
public sealed class UserHouseCardData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("card_id")] public int cardId { get; set; }
	[DataStorageMetaInfo("floor_id")] public int floorId { get; set; }
	[DataStorageMetaInfo("grade")] public int grade { get; set; }
}
