/*
 * URL-encoded POST request built against the session's social sign URL.
 */
using System;
using UnityEngine;
using Amf;

namespace evbenia.network
{
	public sealed class LgGetProfileRequest : NetworkRequest
	{
		public LgGetProfileRequest(LgAmfSession session, string fbid, string fbAccessToken) : base(session.appData.fbSignUrl, ContentType.URLENCODED , Type.POST, false)
		{
		}
	}
}
