using evbenia;

/// <summary>
/// Money earned (inc) and spent (dec) of one type on one player level; first is the balance when
/// the level's record was made.
/// </summary>
public sealed class UserStatisticsMoneyData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("level")] public int level { get; set; }
	[DataStorageMetaInfo("money_type")] public int moneyType { get; set; }
	[DataStorageMetaInfo("first")] public int first { get; set; }
	[DataStorageMetaInfo("inc")] public int inc { get; set; }
	[DataStorageMetaInfo("dec")] public int dec { get; set; }
	[DataStorageMetaInfo("ctime")] public long ctime { get; set; }
}
