/*
 * Builds the cancellable "finish_pvp" command reporting battle id, result, money collected, score,
 * maximum score and death count.
 */
using Amf;

public sealed class OfflineCmdFinishPvp : LgAmfOfflineNetworkCancellableCmd
{
	public OfflineCmdFinishPvp( int battleId, int result, int money, int score, int scoreMax, int countDeath ) : base("finish_pvp")
	{
		field("battle_id", battleId);
		field("result", result);
		field("collect_money", money);
		field("score", score);
		field("score_max", scoreMax);
		field("count_death", countDeath);
	}
}
