// Stand-in for TNetworking's NetworkRequestStatus: the results of processing a reply, passed on as network events.
// The values agree with evbenia.network.LgNetworking.Events, which LgNAuthListener raises with them.
public static class NetworkRequestStatus
{
	public const int REQUEST_OK = 1;				// PING_COMPLETE; also "profiles found" (1) for the social profile request
	public const int REQUEST_SKIP = 6;				// AUTH_COMPLETE
	public const int REQUEST_AUTH_ERROR = 7;		// AUTH_FAILED
	public const int REQUEST_ERROR = 8;				// AUTH_VERSION_FAILED
	public const int REQUEST_LANG = 26;				// LANG_NEEDED
	public const int REQUEST_FACEBOOK_ERROR = 30;	// NEW_ACCESS_TOKEN_NEEDED
	public const int REQUEST_RESTORE_BACKUP = 34;	// BACKUP_LIST
}
