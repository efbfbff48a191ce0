/*
 * Calls the AppsFlyer Unity plugin directly: Init sets the key and app id and then tracks the app
 * launch, and the other two methods log and send named events.
 */
using UnityEngine;

public sealed class AppsFlyerIntegrationUnity : IAppsFlyerIntegration
{
	public AppsFlyerIntegrationUnity()
	{
	}
	
	public bool Init()
	{
		Debug.Log ("AppsFlyerIntegrationAndroid|Init");
		AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
		AppsFlyer.setAppID ("YOUR_APP_ID");
		AppsFlyer.trackAppLaunch ();

		return true;
	}

	public void TutorialComplete()
	{
		Debug.Log ("AppsFlyerIntegrationAndroid|TutorialComplete");
		AppsFlyer.trackEvent("tutorial_complete", string.Empty);
	}

	public void FirstPay( float price)
	{
		Debug.Log ("AppsFlyerIntegrationAndroid|FirstPay");
		// The price is sent as text produced by float.ToString, which uses the current culture's
		// number format.
		AppsFlyer.trackEvent("purchase", price.ToString() );
	}
}
