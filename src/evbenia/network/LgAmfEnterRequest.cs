/*
 * Builds the AMF "enter" request posted to the session's server URL. It identifies the user by cid
 * (session uid), env and the session authKey, and is logged through DebugNetworkInfo before it is
 * attached as data.
 */
using UnityEngine;
using Amf;

namespace evbenia.network
{
	public sealed class LgAmfEnterRequest : AmfNetworkRequest
	{
		public LgAmfEnterRequest(LgAmfSession session) : base(session.srvUrl)
		{
			ObjectWriter authData = new ObjectWriter();
			authData.field("cmd", "enter");
			authData.field("env", session.env);
			authData.field("cid", session.uid);
			authData.field("key", session.authKey);
			authData.field("ts", GameInfo.Get.systemTime.ToString());
			authData.field("vercode",GameInfo.Get.vercode);

			Debug.Log(string.Format("Send cmd 'enter' url = {0}, type {1}, content type = {2}", getUrl(), type, ctype));
			DebugNetworkInfo.debugInfo(authData, "ENTER CMD");
			setData(authData);
		}
	}
}
