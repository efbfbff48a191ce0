/*
 * Offline "ping" command that returns false from canWait, unlike the default.
 */
using Amf;
using UnityEngine;

namespace evbenia.network
{
	public sealed class LgAmfPingCommand : LgAmfOfflineNetworkCmd
	{
		public LgAmfPingCommand() : base("ping")
		{
		}

		public override bool canWait()
		{
			return false;
		}

	}
}
