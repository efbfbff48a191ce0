/*
 * Builds the field-less "content_group_override_list" command, run when content-group times
 * differ.
 */
using Amf;
using evbenia;

public sealed class OfflineCmdContentGroupsOverride : evbenia.network.LgAmfOfflineNetworkCmd {
    public OfflineCmdContentGroupsOverride() : base("content_group_override_list") {
	}
};
