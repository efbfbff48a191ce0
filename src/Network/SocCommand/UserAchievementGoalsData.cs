using evbenia;

namespace Network.SocCommand
{
	/// <summary>
	/// The player's progress on an achievement goal and where its report to the server stands.
	/// </summary>
	public sealed class UserAchievementGoalsData : AbstractWriteableStorageData
	{
		[DataStorageMetaInfo("achievement_goal_id")] public int achievementGoalId { get; set; }
		[DataStorageMetaInfo("count")] public int count { get; set; }
		[DataStorageMetaInfo("status")] public int statusValue { get; set; }
		[DataStorageMetaInfo("state")] public int state { get; set; }

		public USER_ACHIEVEMENT_STATUS status
		{
			get { return (USER_ACHIEVEMENT_STATUS)statusValue; }
			set { statusValue = (int)value; }
		}

		public AchievementGoalsData achievementGoalData
		{
			get { return AchievementGoalsStorage.Get.GetAchievmentGoal(achievementGoalId); }
		}
	}
}
