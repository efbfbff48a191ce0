/*
 * Reports whether sending commands succeeded, judged only by the transport error; in SYNC state a
 * failure also raises SYNC_FAILED before iface.cmdsSended gets the result.
 */
using UnityEngine;

using TNetworking;

namespace evbenia.network {
	public class LgNSendCmdListener : INetworkListener
	{
		public LgNSendCmdListener(): base(false)
		{

		}

		public override void networkDone(NetworkResponse response)
		{
			bool isOk = true;
			if(!string.IsNullOrEmpty(response.error)) {
				isOk = false;
				Debug.LogWarning(string.Format("Network out in send {0}", response.error));
			}
			if(LgNetworking.Get.currState == LgNetworking.States.SYNC && !isOk) {
				LgNetworking.Get.evnt(LgNetworking.Events.SYNC_FAILED);
			}
			LgNetworking.Get.iface.cmdsSended(isOk);
		}
	}

}
