/*
 * Each listener receives one response type and converts it into an event on the LgNetworking state
 * machine, using the client interface to interpret the payload.
 */
using UnityEngine;
using evbenia.plugins;

namespace evbenia.network
{
	/**
	 * Answering request listen ping()
	 */
	public class LgNPingListener : INetworkListener
	{
		public LgNPingListener() : base(false) {}
		public override void networkDone(NetworkResponse response)
		{
			// A true result from processPing becomes Events.OK, and a false result becomes
			// Events.ERROR.
			LgNetworking.Get.evnt(LgNetworking.Get.iface.processPing(response) ? LgNetworking.Events.OK : LgNetworking.Events.ERROR); 
		}
	}
	
	/**
	 * Answering request listen checkDeploy()
	 */
	public class LgNCheckDeployListener : INetworkListener
	{
		public LgNCheckDeployListener() : base(false) {}
		public override void networkDone(NetworkResponse response)
		{
			// Transport errors never reach processCheckDeploy and always become
			// CHECK_DEPLOY_FAILED.
			if(!string.IsNullOrEmpty(response.error))
			{
				Debug.LogWarning(string.Format("Network out in check deploy request {0}", response.error));
				LgNetworking.Get.evnt(LgNetworking.Events.CHECK_DEPLOY_FAILED);
			}
			else
			{
				LgNetworking.Get.evnt(LgNetworking.Get.iface.processCheckDeploy(response)); 
			}
		}
	}
	
	/**
	 * Answering request listen auth()
	 */
	public class LgNAuthListener : INetworkListener
	{
		public LgNAuthListener() : base(false) {}
		public override void networkDone(NetworkResponse response)
		{
			int status = LgNetworking.Get.iface.processAuth(response);
			// A TIMEOUT status raises no event. Instead it stores the deadline and registers the
			// time-action callback. With systemTime 1000 and authTimeout 30, the next attempt is
			// due at 1030.
			if(status == (int)LgNetworking.Events.TIMEOUT && LgNetworking.Get.iface.authTimeout() != 0)
			{
				LgNetworking.Get.authTimeout = GameInfo.Get.systemTime + LgNetworking.Get.iface.authTimeout();
				NetworkClient.addTimeActions(LgNetworking.Get.networkTimeActionEvent);
			}
			else
			{
				LgNetworking.Get.evnt(status); 
			}
		}
	}
}
