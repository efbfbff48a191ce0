using evbenia;

namespace Network.SocCommand
{
	/// <summary>
	/// An achievement and its id on the platform's achievement service.
	/// </summary>
	public sealed class AchievementData : AbstractStorageData
	{
		[DataStorageMetaInfo("id")] public int id { get; set; }
		[DataStorageMetaInfo("title")] public string title { get; set; }
		[DataStorageMetaInfo("google_play_id")] public string googlePlayId { get; set; }
	}

	/// <summary>
	/// One goal of an achievement: the count of the goal type (PlayerAchievements.ProcessGoal) to reach.
	/// </summary>
	public sealed class AchievementGoalsData : AbstractStorageData
	{
		[DataStorageMetaInfo("id")] public int id { get; set; }
		[DataStorageMetaInfo("achiev_id")] public int achievId { get; set; }
		[DataStorageMetaInfo("type")] public int type { get; set; }
		[DataStorageMetaInfo("count")] public int count { get; set; }
	}
}
