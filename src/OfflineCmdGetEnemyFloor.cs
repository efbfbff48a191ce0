/*
 * Builds the cancellable "get_enemy_floors" request for the given enemy id.
 */
using Amf;
using player;

public sealed class OfflineCmdGetEnemyFloor : LgAmfOfflineNetworkCancellableCmd
{
	public OfflineCmdGetEnemyFloor( int enemyId ) : base("get_enemy_floors")
	{
		field("enemy_id", enemyId);
	}
}
