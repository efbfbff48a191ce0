/*
 * Unique hash index over stored offline events, keyed by the integer from the Id property.
 */
using Amf;
using evbenia;
using UnityEngine;

public sealed class OfflineNetworkEventIdIndex : HashUniqueIndex<OfflineNetworkEvent, int>
{
    #region Constructors

    public OfflineNetworkEventIdIndex() { }

    #endregion

    #region Methods

    public override int GetIndexField(OfflineNetworkEvent data)
    {
        return data.Id;
    }

    #endregion
}
