/// <summary>
/// Names three ways an achievement's progress is processed; REVEAL is the default, 0.
/// </summary>
public enum ACHIVEMENT_PROCESS_TYPE
{
	REVEAL,
	INCREMENTAL,
	UNLOCK,
}
