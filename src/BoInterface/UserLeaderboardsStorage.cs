/*
 * Holds the player's writable leaderboard records, indexed by unique id and then by unique type.
 * Because the type index is registered second, index 1 finds the single record of a board type.
 */
using evbenia;
using player;

namespace BoInterface
{
	public sealed class UserLeaderboardIdIndex : HashUniqueIndex<UserLeaderboardData, int>
	{
		public override int GetIndexField(UserLeaderboardData data)
		{
			return data.Id;
		}
	}

	public sealed class UserLeaderboardTypeIndex : HashUniqueIndex<UserLeaderboardData, int>
	{
		public override int GetIndexField(UserLeaderboardData data)
		{
			return data.type;
		}
	}

	[DataStorageMetaInfo("user_leaderboards")]
	public sealed class UserLeaderboardsStorage : AbstractWriteableStorage<UserLeaderboardData>
	{
		private static UserLeaderboardsStorage _instance;

		public static UserLeaderboardsStorage Get
		{
			get
			{
				if (_instance == null)
				{
					_instance = new UserLeaderboardsStorage();
				}
				return _instance;
			}
		}

		public UserLeaderboardsStorage()
		{
			AddIndex(new UserLeaderboardIdIndex());
			AddIndex(new UserLeaderboardTypeIndex());
		}

		/// <summary>
		/// Never null: a board the player has no record of starts at score 0.
		/// </summary>
		public UserLeaderboardData GetLeaderboardByType(Leaderboard.TYPE type)
		{
			// When no record exists, a fresh object gets the requested type and score 0, so
			// callers can read it like a stored record.
			UserLeaderboardData data = SearchItemIntKey(1, (int)type);
			if (data == null)
			{
				data = MakeNewObject();
				data.type = (int)type;
				data.score = 0;
			}
			return data;
		}
	}
}
