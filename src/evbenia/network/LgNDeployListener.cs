/*
 * Routes the reply and progress of a deploy request to either the language or the deploy handlers,
 * chosen by whether the current state is LANG_UPDATE.
 */
using UnityEngine;

using TNetworking;
using evbenia.Languages;

namespace evbenia.network {
	public class LgNDeployListener : INetworkListener
	{
		public LgNDeployListener(): base(true)
		{

		}

		public override void networkDone(NetworkResponse response)
		{
			LgNetworking.Events status = LgNetworking.Events.NETWORK_ERROR;
			if(LgNetworking.Get.currState == LgNetworking.States.LANG_UPDATE) {
				status = LgNetworking.Get.iface.processLang(response);
			} else {
				status = LgNetworking.Get.iface.processDeploy(response);
			}
			// On DEPLOY_FAILED, progress is forced to 1 through networkProgress, so the matching
			// progress display is completed before the event is raised.
			if(status == LgNetworking.Events.DEPLOY_FAILED)
			{
				networkProgress(1f);
			}
			LgNetworking.Get.evnt(status);
		}

		public override void networkProgress(float progress)
		{
			if(LgNetworking.Get.currState == LgNetworking.States.LANG_UPDATE) {
				LgNetworking.Get.iface.updateLangProgress(progress);
			} else {
				LgNetworking.Get.iface.updateDeployProgress(progress);
			}
		}
	}

}
