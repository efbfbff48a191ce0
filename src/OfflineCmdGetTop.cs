/*
 * Builds the cancellable "get_top" command, whose only field is its sequence number.
 */
using Amf;

public sealed class OfflineCmdGetTop : LgAmfOfflineNetworkCancellableCmd
{
    public OfflineCmdGetTop() : base("get_top")
	{

	}
}
