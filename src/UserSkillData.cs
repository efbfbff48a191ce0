using evbenia;

/// <summary>
/// One skill value of the player; eTime is the expiry time, 0 for a permanent value.
/// </summary>
public sealed class UserSkillData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("skill_id")] public string skillId { get; set; }
	[DataStorageMetaInfo("value")] public double sValue { get; set; }
	[DataStorageMetaInfo("etime")] public long eTime { get; set; }
}
