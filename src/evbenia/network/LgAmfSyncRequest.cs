/*
 * AMF request aimed at the session's server URL; its constructor attaches no data.
 */
using UnityEngine;
using Amf;

namespace evbenia.network
{
	public sealed class LgAmfSyncRequest : AmfNetworkRequest
	{
		public LgAmfSyncRequest(LgAmfSession session, string deploy) : base(session.srvUrl)
		{
			
		}
	}
}
