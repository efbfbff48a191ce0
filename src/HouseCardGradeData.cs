using evbenia;

/// <summary>
/// One grade of a house card (house_card_grades row): its price and what it needs (a player
/// level, another card at a grade, a house skill value).
/// </summary>
public sealed class HouseCardGradeData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int id { get; set; }
	[DataStorageMetaInfo("card_id")] public int cardId { get; set; }
	[DataStorageMetaInfo("grade")] public int grade { get; set; }
	[DataStorageMetaInfo("money_type")] public int moneyType { get; set; }
	[DataStorageMetaInfo("money_count")] public int moneyCount { get; set; }
	[DataStorageMetaInfo("need_level")] public int needLevel { get; set; }
	[DataStorageMetaInfo("need_card")] public int needCard { get; set; }
	[DataStorageMetaInfo("need_grade")] public int needGrade { get; set; }
	[DataStorageMetaInfo("need_skill")] public string needSkill { get; set; }
	[DataStorageMetaInfo("need_skill_value")] public int needSkillValue { get; set; }
}
