using evbenia;

namespace BoInterface
{
	/// <summary>
	/// The player's total score on one leaderboard (a Leaderboard.TYPE value).
	/// </summary>
	public sealed class UserLeaderboardData : AbstractWriteableStorageData
	{
		[DataStorageMetaInfo("type")] public int type { get; set; }
		[DataStorageMetaInfo("score")] public long score { get; set; }
	}
}
