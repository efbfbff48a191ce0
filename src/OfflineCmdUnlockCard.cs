/*
 * Builds the cancellable "unlock_floor_card" command with card id, money type and amount, plus the
 * player's level read at construction.
 */
using Amf;
using player;

public sealed class OfflineCmdUnlockCard : LgAmfOfflineNetworkCancellableCmd
{
    public OfflineCmdUnlockCard(int cardId, int moneyType, int money) : base("unlock_floor_card")
	{
		field("card_id", cardId);
		field("money_type", moneyType);
		field("money", money);
		field("level", Player.Get.GetUserLevel());
	}
}
