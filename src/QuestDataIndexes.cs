/*
 * Two indexes over QuestData records: QuestDataIdIndex keys them by id through a HashUniqueIndex,
 * and QuestDataGroupIdIndex keys them by groupId through a HashIndex.
 */
using evbenia;

public sealed class QuestDataIdIndex : HashUniqueIndex<QuestData, int>
{
    public override int GetIndexField(QuestData data)
    {
        return data.id;
    }
}

public sealed class QuestDataGroupIdIndex : HashIndex<QuestData, int>
{
    public override int GetIndexField(QuestData data)
    {
        return data.groupId;
    }
}
