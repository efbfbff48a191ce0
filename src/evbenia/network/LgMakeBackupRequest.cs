/*
 * Builds the signed multipart "save" request for the backup URL. The gzip dump is attached as a
 * file next to the metadata and signature fields, which is why this request uses ContentType.FORM
 * rather than URL encoding.
 */
using System;
using UnityEngine;
using Amf;

namespace evbenia.network
{
	public sealed class LgMakeBackupRequest : NetworkRequest
	{
		public LgMakeBackupRequest(LgAmfSession session, string fileName, byte[] dumpGZip, string metaData) : base(session.appData.backupUrl, ContentType.FORM , Type.POST, false)
		{
			AddParam("uid", session.uid);
			AddParam("udid", GameInfo.Get.udid);

			string time = GameInfo.Get.systemTime.ToString();
			AddParam("ts", time);
			AddParam("pf", GameInfo.Get.platformId);
			AddParam("vercode", GameInfo.Get.vercode);
			AddParam("sig", EncryptionHelper.Get.Md5Sum(GameInfo.Get.udid + session.appData.appSecret + time.ToString(), false));
			AddParam("cmd", "save");
			AddParam("meta", metaData);
			setFile(fileName, dumpGZip);

			Debug.Log(string.Format("Make backup url = {0}, type {1}, content type = {2}, data = {3}", getUrl(), type, ctype, getDataString()));
		}
	}
}
