/*
 * Handles replies to O2O social requests: a transport error raises NETWORK_ERROR, otherwise the
 * profile-list or O2O_FBSIGN state picks the handler whose result becomes an event.
 */
using UnityEngine;

using TNetworking;
using evbenia.Social;

namespace evbenia.network {
	public class LgNSocialRequestListener : INetworkListener
	{
		public LgNSocialRequestListener(): base(false)
		{

		}

		public override void networkDone(NetworkResponse response)
		{
			if(!string.IsNullOrEmpty(response.error)) {
				Debug.LogWarning(string.Format("Network out in social request O2O {0}", response.error));
				LgNetworking.Get.evnt(LgNetworking.Events.NETWORK_ERROR);
				return;
			}
			if(LgNetworking.Get.currState == LgNetworking.States.O2O_REQUEST_PROFILE_LIST) {
				// The handler returns -1 on failure, 1 when profiles exist and anything else when
				// none exist; for example 0 raises O2O_GOT_NO_SOCIAL_PROFILE.
				int found = LgNetworking.Get.iface.processSocialProfileRequest(response);
				if(found == -1) {
					LgNetworking.Get.evnt(LgNetworking.Events.NETWORK_ERROR);
				} else {
					bool existprofiles = (found == 1);
					if(existprofiles) {
						LgNetworking.Get.evnt(LgNetworking.Events.O2O_GOT_SOCIAL_PROFILE);
					} else {
						LgNetworking.Get.evnt(LgNetworking.Events.O2O_GOT_NO_SOCIAL_PROFILE);
					}
				}
				return;
			}
			// In any state other than these two, the reply raises no event.
			if(LgNetworking.Get.currState == LgNetworking.States.O2O_FBSIGN) {
				bool signed = LgNetworking.Get.iface.processFbsignRequest(response);
				if(!signed) {
					LgNetworking.Get.evnt(LgNetworking.Events.NETWORK_ERROR);
				} else {
					LgNetworking.Get.evnt(LgNetworking.Events.O2O_FBSIGNED);
				}
				return;
			}
		}
	}

}
