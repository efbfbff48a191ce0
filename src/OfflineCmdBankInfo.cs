/*
 * Builds the "bank_info" command, sending the current platform id as "pf".
 */
using Amf;
using evbenia;

public sealed class OfflineCmdBankInfo : evbenia.network.LgAmfOfflineNetworkCmd {
    public OfflineCmdBankInfo() : base("bank_info") {
		field("pf", GameInfo.Get.platformId);
	}
};
