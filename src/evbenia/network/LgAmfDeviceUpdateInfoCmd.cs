/*
 * Offline command that reports the device's identity, hardware, OS, screen, locale and push token.
 * The base constructor adds cmd, ts, deploy_version and request_id at the top level. The device
 * details are nested as one object under devices_record.
 */
using UnityEngine;

namespace evbenia.network
{
	public sealed class LgAmfDeviceUpdateInfoCmd : LgAmfOfflineNetworkCmd
	{
		
		public LgAmfDeviceUpdateInfoCmd() : base("devices_update_info")
		{
			GameInfo gi = GameInfo.Get;

			ObjectWriter data = new ObjectWriter();
			data.field("deploy_version", LgAmfFatClient.Get.deployManager.version);
			data.field("udid", gi.udid);
			data.field("imei", gi.imei);
			data.field("imsi", gi.imsi);
			data.field("adid", gi.adId);
			data.field("push_token", gi.notificationId);
			data.field("version", gi.version);
			data.field("vercode", gi.vercode);
			data.field("model", gi.model);
			data.field("gpu", SystemInfo.graphicsDeviceName);
			data.field("os_version", gi.sysver);
			data.field("res", string.Format("{0}x{1}", gi.screenW, gi.screenH ));
			data.field("lang", gi.lang);
			data.field("country", gi.country);		// ISO 3166-1 alpha-2 code
			// The MAC is sent in the form GameInfo stores as macXored, not as the raw address.
			data.field("mac", gi.macXored);
			field("devices_record", data);
		}
	}
}
