/*
 * Builds the signed URL-encoded POST that asks the check-deploy URL whether deployVersion is
 * current. It is used when no session exists, so it is signed only with the app secret.
 */
using System;
using UnityEngine;
using Amf;

namespace evbenia.network
{
	public sealed class LgAmfCheckDeployRequest : NetworkRequest
	{
		// Request must contain:
		// - udid (UDID)
		// - imsi 16-18char nullable
		// - imei 15char nullable
		// - mac (xored address with 0xFF)
		// - deploy_version
		// - ts (seconds)
		// - cl (client version YYYY.MM.DD)
		// - pf android/ios
		// - sig (checksum, md5('[udid]-[hash11]-[ts]') - hash shared client-server
		public LgAmfCheckDeployRequest(LgAmfSession session,
		                               string deployVersion) : base(session.appData.checkDeployUrl, ContentType.URLENCODED , Type.POST, false)
		{
			AddParam("deploy_version", deployVersion);
			AddParam("udid", GameInfo.Get.udid);
			// The same ts string goes into both the parameter and the signature. For example, udid
			// "abc" and ts "1000" sign "abc" + secret + "1000", so the server can rebuild the hash
			// from the values it receives.
			string time = GameInfo.Get.systemTime.ToString();
			AddParam("ts", time);
			AddParam("pf", GameInfo.Get.platformId);
			AddParam("vercode", GameInfo.Get.vercode);
			AddParam("sig", EncryptionHelper.Get.Md5Sum(GameInfo.Get.udid + session.appData.appSecret + time.ToString(), false));
			Debug.Log(string.Format("Check deploy url = {0}, type {1}, content type = {2}, data = {3}", getUrl(), type, ctype, getDataString()));
		}
	}
}
