/// <summary>
/// Three drop kinds with explicit values 0 to 2, HIDDEN being default.
/// </summary>
public enum DropType
{
	HIDDEN = 0,
	HIDDEN_MODE_TYPE = 1,
	QUEST_DROP_MAX = 2
};
