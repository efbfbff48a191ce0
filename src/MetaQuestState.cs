/// <summary>
/// NotActive aliases New (0); None is 4, not the default.
/// </summary>
public enum MetaQuestState
{
	New      = 0,
	Actual   = 1,
	Complete = 2,
	Closed   = 3,
	None     = 4,
	CompleteAndTakeReward = 5,
	NotActive = New
}
