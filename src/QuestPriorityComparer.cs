/// <summary>
/// Returns true when first ranks ahead of second: lower priority wins (1 beats 3), and equal
/// priorities fall back to comparing GetHashCode values.
/// </summary>
public sealed class QuestPriorityComparer
{
    public static bool isQuestFirstPrioritySecond(QuestData first, QuestData second)
    {
        if (first.priority == second.priority)
        {
            return first.GetHashCode() < second.GetHashCode();
        }
        return first.priority < second.priority;
    }
}
