/*
 * Builds the "users_update_info" command with a new name and avatar id, and declares the
 * non-contiguous error codes it can get back.
 */
using Amf;

public sealed class OfflineCmdUserUpdateInfo : evbenia.network.LgAmfOfflineNetworkCmd
{
	public OfflineCmdUserUpdateInfo(string name, int avatarId) : base("users_update_info") {
		field("name", name);
		field("avatar_id", avatarId);
	}
	
	public enum Errors {
		USER_NOT_FOUND = 1,
		NAME_INVALID = 12,
		WRONG_LENGTH = 14,
		NOT_CHANGED = 16,
	};
};
