using evbenia;

/// <summary>
/// An item the player has unlocked in the shop.
/// </summary>
public sealed class UserUnlockData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("artikul_id")] public int artikulId { get; set; }
}
