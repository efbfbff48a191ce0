using evbenia;

/// <summary>
/// A button of an ability's quick-time event (qte row): "A", "B", "X", "Y" on a pad, or a
/// direction "L", "R", "U", "D" (QTEAxisDirection).
/// </summary>
public sealed class QTEData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int id { get; set; }
	[DataStorageMetaInfo("ability_id")] public int abilityId { get; set; }
	[DataStorageMetaInfo("button")] public string button { get; set; }
}
