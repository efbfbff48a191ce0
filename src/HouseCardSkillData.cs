using evbenia;

/// <summary>
/// A skill a house card gives at one grade (house_card_skills row).
/// </summary>
public sealed class HouseCardSkillData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int id { get; set; }
	[DataStorageMetaInfo("card_id")] public int cardId { get; set; }
	[DataStorageMetaInfo("grade")] public int grade { get; set; }
	[DataStorageMetaInfo("skill_id")] public string skillId { get; set; }
	[DataStorageMetaInfo("value")] public int value { get; set; }
}
