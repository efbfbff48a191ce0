using evbenia;

/// <summary>
/// A house card the player has unlocked.
/// </summary>
public sealed class UserHouseCardUnlockData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("card_id")] public int cardId { get; set; }
}
