/*
 * Handles the reply to a backup request: a transport error raises NETWORK_ERROR, otherwise the
 * current LgNetworking state picks whether the make, list or restore handler parses the response,
 * and its result raises BACKUP_DONE or BACKUP_ERROR.
 */
using UnityEngine;

using TNetworking;
using evbenia.Social;

namespace evbenia.network {
	public class LgNBackupRequestListener : INetworkListener
	{
		public LgNBackupRequestListener(): base(false)
		{

		}

		public override void networkDone(NetworkResponse response)
		{
			if(!string.IsNullOrEmpty(response.error)) {
				Debug.LogWarning(string.Format("Network out in backup restore {0}", response.error));
				LgNetworking.Get.evnt(LgNetworking.Events.NETWORK_ERROR);
				return;
			}
			// Stays false when the state is none of the three backup states, so such a reply
			// reports BACKUP_ERROR.
			bool returnOk = false;
			if(LgNetworking.Get.currState == LgNetworking.States.OFFLINE_BACKUP_MAKE) {
				returnOk = LgNetworking.Get.iface.processMakeBackupRequest(response);
			} else if(LgNetworking.Get.currState == LgNetworking.States.OFFLINE_BACKUP_LIST) {
				returnOk = LgNetworking.Get.iface.processListBackupRequest(response);
			} else if(LgNetworking.Get.currState == LgNetworking.States.OFFLINE_BACKUP_RESTORE) {
				returnOk = LgNetworking.Get.iface.processRestoreBackupRequest(response);
			}
			if(returnOk) {
				LgNetworking.Get.evnt(LgNetworking.Events.BACKUP_DONE);
			} else {
				LgNetworking.Get.evnt(LgNetworking.Events.BACKUP_ERROR);
			}
		}
	}

}
