/*
 * Builds the cancellable "pvp_battles_log" command, whose only field is its sequence number.
 */
using Amf;

public sealed class OfflineCmdGetPvpLog : LgAmfOfflineNetworkCancellableCmd
{
    public OfflineCmdGetPvpLog()
        : base("pvp_battles_log")
	{

	}
}
