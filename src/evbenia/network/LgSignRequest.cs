/*
 * URL-encoded POST request built against the social sign URL, taking the selected uid and the
 * social credentials.
 */
using System;
using UnityEngine;
using Amf;

namespace evbenia.network
{
	/*
	 * Use when player login with social networks for registering in system
	 */
	public sealed class LgSignRequest : NetworkRequest
	{
		public LgSignRequest(LgAmfSession session, int selectedUid, string fbId, string fbAccessToken) : base(session.appData.fbSignUrl, ContentType.URLENCODED , Type.POST, false)
		{
		}
		
	}
}
