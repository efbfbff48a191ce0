/*
 * Builds the cancellable "buy_floor_upgrade" command with floor id, grade, money type and amount,
 * plus the player's level read at construction.
 */
using Amf;
using player;

public sealed class OfflineCmdUpgradeFloor : LgAmfOfflineNetworkCancellableCmd
{
	public OfflineCmdUpgradeFloor( int floorId, int grade, int moneyType, int money ) : base("buy_floor_upgrade")
	{
		field("floor_id", floorId);
		field("grade", grade);
		field("money_type", moneyType);
		field("money", money);
		field("level", Player.Get.GetUserLevel());
	}
}
