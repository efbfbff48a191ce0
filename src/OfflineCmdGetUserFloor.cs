/*
 * Builds the cancellable "get_user_floors" request, sending the player's current level.
 */
using Amf;
using player;

public sealed class OfflineCmdGetUserFloor : LgAmfOfflineNetworkCancellableCmd
{
	public OfflineCmdGetUserFloor() : base("get_user_floors")
	{
		field("level", Player.Get.GetUserLevel());
	}
}
