/*
 * Builds the URL-encoded POST sent to the app's auth URL. It carries the user id, the device
 * identity, the client version, screen, locale and push token, and a signature. When the session
 * has a social id, the current access token and the social uid are added as well. Optional
 * identifiers are sent only when present, and a restored backup is flagged only when the caller
 * asks for it.
 */
using System;
using UnityEngine;
using Amf;
using evbenia.plugins;

namespace evbenia.network
{
	public sealed class LgAmfAuthRequest : NetworkRequest
	{
		
		/**
			Request must contain:
			- udid (UDID)
			- imsi 16-18char nullable
			- imei 15char nullable
			- mac (xored address with 0xFF)
			- deploy_version
			- ts (seconds)
			- cl (client version YYYY.MM.DD)
			- pf android/ios
			- sig (checksum, md5('[udid]-[hash11]-[ts]') - hash shared client-server
		 */
		public LgAmfAuthRequest(LgAmfSession session, bool backupRestored = false) : base(session.appData.authUrl , ContentType.URLENCODED, Type.POST, false)
		{
			AddParam("uid", session.uid);
			if(!string.IsNullOrEmpty(session.socialId))
			{
				// The local is named socialId but holds the access token returned by LgNetworking;
				// the social id itself goes out as sn_uid.
				string socialId = LgNetworking.Get.getCurrentAccessToken();
				AddParam("access_token", socialId);
				AddParam("sn_uid", session.socialId);
			}
			
			AddParam("udid", GameInfo.Get.udid);

			// Authorise user id to our database 
			string time = "0";
			// ts is the fixed string "0", and the signature below is computed from this same
			// string.
			AddParam("ts", time);
			AddParam("pf", GameInfo.Get.platformId);
			// imei and imsi are omitted entirely, not sent empty, when GameInfo has no value.
			if(!string.IsNullOrEmpty(GameInfo.Get.imei))
				AddParam("imei", GameInfo.Get.imei);
			if(!string.IsNullOrEmpty(GameInfo.Get.imsi))
				AddParam("imsi", GameInfo.Get.imsi);
			AddParam("init", DeviceInfo.Get.init1);
			AddParam("version", GameInfo.Get.version);
			AddParam("vercode", GameInfo.Get.vercode);
			AddParam("push_token", GameInfo.Get.notificationId);
			AddParam("res", string.Format("{0}x{1}", GameInfo.Get.screenW, GameInfo.Get.screenH ));
			AddParam("model", GameInfo.Get.model);
			AddParam("os_version", GameInfo.Get.sysver);
			AddParam("lang", GameInfo.Get.lang);
			AddParam("country", GameInfo.Get.country);
			
			// MD5 of udid, session.appSecret and ts, joined without separators. This reads the
			// session's own appSecret, not appData.appSecret.
			string sig = EncryptionHelper.Get.Md5Sum(GameInfo.Get.udid + session.appSecret + time, false);
			AddParam("sig", sig);

			if(backupRestored) AddParam("backup_restored", 1);

			Debug.Log(string.Format("AuthData url = {0}, type {1}, content type = {2}", getUrl(), type, ctype));
		}
	}
}
