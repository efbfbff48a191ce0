using evbenia;

/// <summary>
/// The player's balance of one money type; moneyPay is the part that was bought.
/// </summary>
public sealed class UserMoneyData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("money_type")] public int moneyType { get; set; }
	[DataStorageMetaInfo("money")] public int money { get; set; }
	[DataStorageMetaInfo("money_pay")] public int moneyPay { get; set; }
}
