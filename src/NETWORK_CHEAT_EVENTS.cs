/// <summary>
/// Flags with explicit values 0 to 5. NETWORK_CHEAT_NONE aliases USER_CHEAT_NOT_SEND, so both are
/// 0.
/// </summary>
public enum NETWORK_CHEAT_EVENTS
{
	USER_CHEAT_NOT_SEND					= 0,
	USER_CHEAT_FLAG_TIME_CHEAT			= 1,
	USER_CHEAT_FLAG_PAY					= 2,
	USER_CHEAT_FLAG_PROFILE_BREAKIN		= 3,
	USER_CHEAT_FLAG_DEPLOY_BREAKIN		= 4,
	USER_CHEAT_FLAG_LEVEL_BREAKIN		= 5,
	NETWORK_CHEAT_NONE					= USER_CHEAT_NOT_SEND
}
