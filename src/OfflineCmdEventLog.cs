/*
 * Enriches an event record with the player's money, level, active quests and flags, and attaches
 * it as the "event" field. run is overridden with an empty body, so calling it does none of the
 * base behavior.
 */
using Amf;
using UnityEngine;
using player;

public sealed class OfflineCmdEventLog : evbenia.network.LgAmfOfflineNetworkCmd {

    public OfflineCmdEventLog() : base("offline_event_log") {

	}

    public override void run() {
        
    }

    /// <summary>
    /// Writes into the caller's array, overwriting any existing keys with these names. Active
    /// quests are comma-joined, so quests 3 and 7 become "3,7".
    /// </summary>
    public void SetEventData(Amf3Array eventData) {
        eventData.AssociativeArray["gold"] = PlayerMoney.Get.GetGameMoney();
        eventData.AssociativeArray["real_gold"] = PlayerMoney.Get.GetMoneyPayTyped(1);
        eventData.AssociativeArray["gems"] = PlayerMoney.Get.GetRealMoney();
        eventData.AssociativeArray["real_gems"] = PlayerMoney.Get.GetMoneyPayTyped(2);
        eventData.AssociativeArray["level"] = Player.Get.playerData.userLevel;
        eventData.AssociativeArray["active_quests"] = string.Join(",", PlayerLocation.instance.GetActiveQuests().ToArray());
        eventData.AssociativeArray["flags"] = Player.Get.playerData.flags;
		field("event", eventData);
    }
};
