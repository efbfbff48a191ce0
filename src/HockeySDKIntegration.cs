/*
 * Integration whose Init asks HockeySDK to check for app updates using a fixed app id, and always
 * reports success.
 */
using System;
using evbenia.integrations;
using UnityEngine;
using evbenia;

public class HockeySDKIntegration : IIntegration
{
	public HockeySDKIntegration ()
	{
	}

    // === OVERRIDE === //
	public override bool Init()
    {
		String appId = String.Empty;
		appId = "YOUR_HOCKEYAPP_APP_ID";
		Debug.Log ("HockeySDKIntegration | ASTC");
		HockeySDK.Get.CheckForUpdates(appId);
        return true;
    }
}
