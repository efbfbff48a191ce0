/// <summary>
/// Bits of QuestData.flags used in a run, beside the QuestsStorage.QUEST_FLAG_* bits.
/// </summary>
[System.Flags]
public enum QuestFlags
{
	PVP_BATTLE = 32
}
