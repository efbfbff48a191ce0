/*
 * Holds one grade row of a house floor. It records what the grade costs (money type and count),
 * what it requires (level, defence, and a skill with its minimum value) and what it rewards
 * (reward type and count). HouseFloorStorage attaches each grade to its floor by floorId.
 */
using evbenia;

/// <summary>
/// One grade of a house floor (house_floor_grades row): its price, needs and the profit it gives.
/// </summary>
public sealed class HouseFloorGradeData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int id { get; set; }
	[DataStorageMetaInfo("floor_id")] public int floorId { get; set; }
	[DataStorageMetaInfo("grade")] public int grade { get; set; }

	[DataStorageMetaInfo("title")]
	public string title
	{
		// The localization key is translated on every read.
		get { return LocalizationStorage.text(_title); }
		set { _title = value; }
	}
	private string _title;

	[DataStorageMetaInfo("money_type")] public int moneyType { get; set; }
	[DataStorageMetaInfo("money_count")] public int moneyCount { get; set; }
	[DataStorageMetaInfo("need_level")] public int needLevel { get; set; }
	[DataStorageMetaInfo("need_defence")] public int needDefence { get; set; }
	[DataStorageMetaInfo("need_skill")] public string needSkill { get; set; }
	[DataStorageMetaInfo("need_skill_value")] public int needSkillValue { get; set; }
	[DataStorageMetaInfo("reward_type")] public int rewardType { get; set; }
	[DataStorageMetaInfo("reward_count")] public int rewardCount { get; set; }
}
