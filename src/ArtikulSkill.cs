using evbenia;

/// <summary>
/// A skill an item gives (artifact_artikul_skills row): skillId at value, from the item's grade.
/// </summary>
public sealed class ArtikulSkill : AbstractStorageData
{
	[DataStorageMetaInfo("artikul_id")] public int artikul_id { get; set; }
	[DataStorageMetaInfo("skill_id")] public string skillId { get; set; }
	[DataStorageMetaInfo("value")] public int value { get; set; }
	[DataStorageMetaInfo("grade")] public int grade { get; set; }
}
