/*
 * Builds the cancellable "buy_floor_card_upgrade" command with card id, grade, money type and
 * amount, plus the player's level read at construction.
 */
using Amf;
using player;

public sealed class OfflineCmdUpgradeCard : LgAmfOfflineNetworkCancellableCmd
{
    public OfflineCmdUpgradeCard(int cardId, int grade, int moneyType, int money) : base("buy_floor_card_upgrade")
	{
		field("card_id", cardId);
		field("grade", grade);
		field("money_type", moneyType);
		field("money", money);
		field("level", Player.Get.GetUserLevel());
	}
}
