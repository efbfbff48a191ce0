/*
 * Per-login state: the session keys, server and deploy URLs, the social id, the user id, the
 * environment and the app data. isValid is true only when sId, clientKey, authKey and srvUrl are
 * non-empty and env and uid are nonzero.
 */
using System;

namespace evbenia.network
{
	public sealed class LgAmfSession
	{
		/** Session active or not */
		public bool isValid
		{
			get{return !string.IsNullOrEmpty(sId) && !string.IsNullOrEmpty(clientKey) && !string.IsNullOrEmpty(authKey) &&
						!string.IsNullOrEmpty(srvUrl) && env != 0 && uid != 0;}
		}

		/** Uniq session in login process  */
		public string sId = string.Empty;
		/** Key for internal transfers */
		public string clientKey = string.Empty;
		/** Key sent with server commands */
		public string authKey = string.Empty;
		/** Server url */
		public string srvUrl = string.Empty;
		/** Url for current deploy loader */
		public string deployUrl = string.Empty;
		/** Current social network id */
		public string socialId = string.Empty;
		/** App data - for different versions (released, demo) - one app */
		public AppData appData = new AppData();


		/// <summary>
		/// Read by the auth request's signature. The other signed requests read appData.appSecret
		/// instead.
		/// </summary>
		public string appSecret = String.Empty;

		/** Time of this session create */
		public double srvTs = 0;
		/** User id */
		public int uid = 0;
		/** Environment for current session */
		public int env = 0;
		public int lastRequestId = 0;


		public LgAmfSession()
		{
		}
	}
}
