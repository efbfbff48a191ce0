/// <summary>
/// Where an achievement goal's progress is on its way to the server.
/// </summary>
public enum USER_ACHIEVEMENT_STATUS
{
	NONE = 0,
	NEED_SEND_TO_SERVER = 1,
	WAIT_RESPONSE_FROM_SERVER = 2
}
