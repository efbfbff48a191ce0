/*
 * Builds the "offline_payment_save" command, attaching the given purchase record as "pay_record".
 */
using Amf;
using evbenia;

public sealed class OfflineCmdReportPurchase : evbenia.network.LgAmfOfflineNetworkCmd {
    public OfflineCmdReportPurchase(Amf3Array dataPurchase) : base("offline_payment_save") {
		field("pay_record", dataPurchase);
	}
};
