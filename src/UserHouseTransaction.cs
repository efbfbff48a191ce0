using evbenia;

/// <summary>
/// A house purchase kept until the server has it: what was bought and for what money.
/// </summary>
public sealed class UserHouseTransaction : AbstractWriteableStorageData
{
	public enum TransactionType
	{
		NONE = 0,
		FLOOR = 1,
		CARD = 2,
		UNLOCK = 3
	}

	[DataStorageMetaInfo("transaction_type")] public int transactionType { get; set; }
	[DataStorageMetaInfo("item_id")] public int transactionItemId { get; set; }
	[DataStorageMetaInfo("item_param")] public int transactionItemParam { get; set; }
	[DataStorageMetaInfo("money_type")] public int moneyType { get; set; }
	[DataStorageMetaInfo("money")] public int money { get; set; }
}
