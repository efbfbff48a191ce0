/*
 * Builds the "collect_money_floor" network command with no fields of its own.
 */
using Amf;

public sealed class OfflineCmdCollectFloorMoney : evbenia.network.LgAmfOfflineNetworkCmd
{
	public OfflineCmdCollectFloorMoney() : base("collect_money_floor")
	{

	}
}
