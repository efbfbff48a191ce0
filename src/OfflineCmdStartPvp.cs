/*
 * Builds the cancellable "start_pvp" command, naming the enemy, floor and battle ids alongside its
 * sequence number.
 */
using Amf;

public sealed class OfflineCmdStartPvp : LgAmfOfflineNetworkCancellableCmd
{
	public OfflineCmdStartPvp( int enemyId, int floorId, int battleId ) : base("start_pvp")
	{
		field("enemy_id", enemyId);
		field("floor_id", floorId);
		field("battle_id", battleId);
	}
}
