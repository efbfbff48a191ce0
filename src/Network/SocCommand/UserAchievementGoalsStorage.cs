/*
 * Holds the player's own progress on achievement goals in a writeable storage, behind a shared
 * instance created on first use. Rows are indexed uniquely by their Id and by the goal they track.
 */
using evbenia;

namespace Network.SocCommand
{
	public sealed class UserAchievementGoalsIdIndex : HashUniqueIndex<UserAchievementGoalsData, int>
	{
		public override int GetIndexField(UserAchievementGoalsData data)
		{
			return data.Id;
		}
	}

	public sealed class UserAchievementGoalsGoalIdIndex : HashUniqueIndex<UserAchievementGoalsData, int>
	{
		public override int GetIndexField(UserAchievementGoalsData data)
		{
			return data.achievementGoalId;
		}
	}

	[DataStorageMetaInfo("user_achievement_goals")]
	public sealed class UserAchievementGoalsStorage : AbstractWriteableStorage<UserAchievementGoalsData>
	{
		private static UserAchievementGoalsStorage _instance;

		public static UserAchievementGoalsStorage Get
		{
			get
			{
				if (_instance == null)
				{
					_instance = new UserAchievementGoalsStorage();
				}
				return _instance;
			}
		}

		public UserAchievementGoalsStorage()
		{
			AddIndex(new UserAchievementGoalsIdIndex());
			AddIndex(new UserAchievementGoalsGoalIdIndex());
		}

		public UserAchievementGoalsData GetUserAchivGoalDataByGoalId(int goalId)
		{
			// Index 1 is keyed by achievementGoalId and is unique, so each goal has at most one
			// player row.
			return SearchItemIntKey(1, goalId);
		}
	}
}
