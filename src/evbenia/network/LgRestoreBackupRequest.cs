/*
 * Builds the signed "restore" POST for the backup URL. It names the backup by backupId and carries
 * the same uid, udid, ts, pf, vercode and signature set as listing and saving.
 */
using System;
using UnityEngine;
using Amf;

namespace evbenia.network
{
	public sealed class LgRestoreBackupRequest : NetworkRequest
	{
		public LgRestoreBackupRequest(LgAmfSession session, int backupId) : base(session.appData.backupUrl, ContentType.URLENCODED , Type.POST, false)
		{
			AddParam("uid", session.uid);
			AddParam("udid", GameInfo.Get.udid);

			string time = GameInfo.Get.systemTime.ToString();
			AddParam("ts", time);
			AddParam("pf", GameInfo.Get.platformId);
			AddParam("vercode", GameInfo.Get.vercode);
			AddParam("sig", EncryptionHelper.Get.Md5Sum(GameInfo.Get.udid + session.appData.appSecret + time.ToString(), false));
			AddParam("cmd", "restore");
			AddParam("backup_id", backupId);
			Debug.Log(string.Format("Restore backup url = {0}, type {1}, content type = {2}, data = {3}", getUrl(), type, ctype, getDataString()));
		}
	}
}
