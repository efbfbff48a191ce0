/*
 * Keys RoomAbilitiesData records by their Id property through a HashUniqueIndex.
 */
using evbenia;

public sealed class RoomAbilitiesIdIndex : HashUniqueIndex<RoomAbilitiesData, int>
{
    public override int GetIndexField(RoomAbilitiesData data)
    {
        return data.Id;
    }
}
