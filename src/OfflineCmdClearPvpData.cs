/*
 * Builds the "clear_pvp_data" network command with no fields of its own.
 */
using Amf;

public sealed class OfflineCmdClearPvpData : evbenia.network.LgAmfOfflineNetworkCmd
{
    public OfflineCmdClearPvpData()
        : base("clear_pvp_data")
	{

	}
}
