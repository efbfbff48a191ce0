/*
 * Unique lookup of bonus definitions by their id column.
 */
using evbenia;
using UnityEngine;

public sealed class BonusDataIdIndex : HashUniqueIndex<BonusData, int>
{
    public override int GetIndexField(BonusData data)
    {
        return data.id;
    }
}
