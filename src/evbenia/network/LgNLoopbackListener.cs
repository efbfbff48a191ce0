/*
 * Turns the reply to a loopback request into one LgNetworking event. The pending loopback is
 * cleared first. Then a transport error, the SYNC state, the ENTER and O2O upload states, and
 * finally the parsed command status are checked in that order, with each branch raising its event
 * and returning.
 */
using UnityEngine;

using TNetworking;
using evbenia.GameData;

namespace evbenia.network {
	public class LgNLoopbackListener : INetworkListener
	{
		public LgNLoopbackListener(): base(false)
		{

		}

		public override void networkDone(NetworkResponse response)
		{
			// Cleared before any other check, so every outcome, errors included, releases the
			// pending loopback.
			LgNetworking.Get.loopback = null;
			if(!string.IsNullOrEmpty(response.error)) {
				LgNetworking.Get.evnt(LgNetworking.Events.NETWORK_ERROR);
				Debug.LogWarning(string.Format("Network out in loopback {0}", response.error));
				return;
			}
			if(LgNetworking.Get.currState == LgNetworking.States.SYNC) {
				bool returnOK = LgNetworking.Get.iface.processSync(response);
				LgNetworking.Get.evnt(returnOK ? LgNetworking.Events.SYNC_COMPLETE : LgNetworking.Events.SYNC_FAILED);
				return;
			}

			// Outside SYNC the reply is parsed into a status, and ENTER and
			// O2O_UPLOAD_LOCAL_PROFILE treat any status other than STATUS_OK as a network error.
			StatusPart status = LgNetworking.Get.iface.processLoopback(response);

			if(LgNetworking.Get.currState == LgNetworking.States.ENTER) {
				if(status == StatusPart.STATUS_OK) {
					LgNetworking.Get.evnt(LgNetworking.Events.ENTER_COMPLETE);
				} else {
					LgNetworking.Get.evnt(LgNetworking.Events.NETWORK_ERROR);
				}
				return;
			}
			if(LgNetworking.Get.currState == LgNetworking.States.O2O_UPLOAD_LOCAL_PROFILE) {
				if(status == StatusPart.STATUS_OK) {
					LgNetworking.Get.evnt(LgNetworking.Events.O2O_UPLOADED_LOCAL_PROFILE);
				} else {
					LgNetworking.Get.evnt(LgNetworking.Events.NETWORK_ERROR);
				}
				return;
			}

			switch(status) {
			case StatusPart.STATUS_OK:
				LgNetworking.Get.evnt(LgNetworking.Events.PROCESS_COMPLETE);
				break;
			case StatusPart.STATUS_SERVER_OFFLINE:
				LgNetworking.Get.evnt(LgNetworking.Events.NO_COMMANDS);
				break;
			// Version and ban statuses block the game, then report NO_COMMANDS just as an offline
			// server does.
			case StatusPart.STATUS_CLIENT_VERSION_BAD:
				LgNetworking.Get.iface.BlockGameVersionBad();
				LgNetworking.Get.evnt(LgNetworking.Events.NO_COMMANDS);
				break;
			case StatusPart.STATUS_CLIENT_USER_BANNED:
				LgNetworking.Get.iface.BlockGameUserBanned();
				LgNetworking.Get.evnt(LgNetworking.Events.NO_COMMANDS);
				break;
			default:
				LgNetworking.Get.evnt(LgNetworking.Events.PROCESS_FAILED);
				break;
			}
		}

		/// <summary>
		/// Progress is forwarded only during SYNC, and other states ignore it.
		/// </summary>
		public override void networkProgress(float progress)
		{
			if(LgNetworking.Get.currState == LgNetworking.States.SYNC) {
				LgNetworking.Get.iface.syncProgress(progress);
			}
		}
	}

}
