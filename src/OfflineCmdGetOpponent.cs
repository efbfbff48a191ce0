/*
 * Builds the cancellable "get_opponent" request with the player's level and the rerol argument.
 */
using Amf;
using player;

public sealed class OfflineCmdGetOpponent : LgAmfOfflineNetworkCancellableCmd
{
	public OfflineCmdGetOpponent( int rerol ) : base("get_opponent")
	{
		field("level", Player.Get.GetUserLevel());
		field("rerol", rerol);
	}
}
