/*
 * Command whose own associative fields are the AMF payload. The named constructor stamps cmd, ts,
 * deploy_version and the next request id. run hands the command to LgAmfFatClient's offline queue
 * and then notifies LgNetworking that a command is pending.
 */
namespace evbenia.network
{
	public class LgAmfOfflineNetworkCmd : ObjectWriter, ILgNetworkCommand
	{
		/// <summary>
		/// Adds no fields; used by subclasses that build the payload themselves.
		/// </summary>
		public LgAmfOfflineNetworkCmd()
		{
		}

		public LgAmfOfflineNetworkCmd(string cmd)
		{
			field("cmd", cmd);// The command name
			field("ts", GameInfo.Get.systemTime.ToString());
			field("deploy_version", LgAmfFatClient.Get.deployManager.version);
			field("request_id", LgAmfFatClient.Get.nextRequestId());
		}

		public ObjectWriter getCmdData()
		{
			return this;
		}

		public virtual void run()
		{
			LgAmfFatClient.Get.addOfflineCommand(this);
			LgNetworking.Get.newCommand();
		}

		public virtual bool canWait()
		{
			return true;
		}
		
	}
}
