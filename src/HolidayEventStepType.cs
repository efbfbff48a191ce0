/// <summary>
/// Two step kinds valued 1 and 2; the default 0 matches neither.
/// </summary>
public enum HolidayEventStepType
{
	FIND_ARTIKUL     = 1,
	CHARDGE_COLLECTION = 2
}
