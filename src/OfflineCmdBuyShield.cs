/*
 * Cancellable offline command named buy_shield that sends the article id, money type and amount as
 * the artikul_id, money_type and money fields.
 */
using evbenia.network;
using evbenia;

public sealed class OfflineCmdBuyShield : LgAmfOfflineNetworkCancellableCmd
{
	public OfflineCmdBuyShield( int artikulId, int moneyType, int money) : base("buy_shield")
	{
		field("artikul_id", artikulId );
		field ("money_type", moneyType);
		field ("money", money);
	}

}
