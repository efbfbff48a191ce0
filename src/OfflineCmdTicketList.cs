/*
 * Builds the "ticket_list" network command with no fields of its own.
 */
using Amf;

public sealed class OfflineCmdTicketList : evbenia.network.LgAmfOfflineNetworkCmd
{
    public OfflineCmdTicketList()
        : base("ticket_list")
	{

    }
}
