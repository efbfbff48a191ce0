/*
 * Builds the signed URL-encoded POST sent to the crash-report URL. Without crashData it carries
 * only the identity, version and signature. With crashData it adds a "report_save" command, an MD5
 * of the report, and device and locale details. The signature uses the udid argument, not
 * GameInfo's.
 */
using System;
using UnityEngine;
using Amf;

namespace evbenia.network
{
	/**
	 * Crash report sender
	 */
	public sealed class LgAmfPingRequest : NetworkRequest
	{
		public LgAmfPingRequest(LgAmfSession session,
		                        string uId,
		                        string udid,
		                        string crashData = "") : base(session.appData.crashReportUrl, ContentType.URLENCODED , Type.POST, false)
		{
			AddParam("udid", udid);
			AddParam("uid", uId);
			string time = GameInfo.Get.systemTime.ToString();
			AddParam("ts", time);
			AddParam("pf", GameInfo.Get.platformId);
			AddParam("vercode", GameInfo.Get.vercode);
			AddParam("sig", EncryptionHelper.Get.Md5Sum(udid + session.appData.appSecret + time.ToString(), false));
			// Report fields are added only for non-empty crashData.
			if(!string.IsNullOrEmpty(crashData))
			{
				AddParam("cmd", "report_save");
				AddParam("hash", EncryptionHelper.Get.Md5Sum(crashData, false));
				AddParam("version", GameInfo.Get.version);
				// deploy_version is always sent as the fixed string "0.0" here.
				AddParam("deploy_version", "0.0");
				AddParam("info", crashData);
				AddParam("model", GameInfo.Get.model);
				AddParam("os_version", GameInfo.Get.sysver);
				AddParam("res", string.Format("{0}X{1}", GameInfo.Get.screenW, GameInfo.Get.screenH));
				AddParam("lang", GameInfo.Get.lang);
				AddParam("country", GameInfo.Get.country);
			}

			Debug.Log(string.Format("CrashData url = {0}, type {1}, content type = {2}, data = {3}", getUrl(), type, ctype, getDataString()));
		}
	}
}
