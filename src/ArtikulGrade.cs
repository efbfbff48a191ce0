using evbenia;

/// <summary>
/// One upgrade grade of an item (artifact_artikul_grades row): its price and what it needs.
/// </summary>
public sealed class ArtikulGrade : AbstractStorageData
{
	[DataStorageMetaInfo("artikul_id")] public int artikulId { get; set; }
	[DataStorageMetaInfo("grade")] public int grade { get; set; }
	[DataStorageMetaInfo("level")] public int level { get; set; }
	[DataStorageMetaInfo("money_type")] public int moneyType { get; set; }
	[DataStorageMetaInfo("money")] public int money { get; set; }
	[DataStorageMetaInfo("need_honor")] public int needHonor { get; set; }
}
