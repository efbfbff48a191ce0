/*
 * Unique hash index that keys each SetData by its id.
 */
using evbenia;

    public sealed class SetDataIdIndex : HashUniqueIndex<SetData, int>
    {
        public override int GetIndexField(SetData data)
        {
            return data.id;
        }
    }
