/*
 * Builds the "level_stat_save" network command with no fields of its own.
 */
using Amf;

public sealed class OfflineCmdEndLevelStatistic : evbenia.network.LgAmfOfflineNetworkCmd {

    public OfflineCmdEndLevelStatistic() : base("level_stat_save") {

	}
};
