/*
 * Unique hash index keyed by requestId; the manager uses it to find the record named in a server
 * reply.
 */
using Amf;
using evbenia;
using UnityEngine;

public sealed class OfflineNetworkEventRequestIdIndex : HashUniqueIndex<OfflineNetworkEvent, int>
{
    #region Constructors

    public OfflineNetworkEventRequestIdIndex() { }

    #endregion


    #region Methods

    public override int GetIndexField(OfflineNetworkEvent data)
    {
        return data.requestId;
    }
    #endregion
}
