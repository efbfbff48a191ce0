// Stand-in for the AppsFlyer SDK: takes the calls and logs them; nothing is sent.
using UnityEngine;

public static class AppsFlyer
{
	public static void setAppsFlyerKey(string key)
	{
		Debug.Log("AppsFlyer (stand-in) | setAppsFlyerKey " + key);
	}

	public static void setAppID(string appId)
	{
		Debug.Log("AppsFlyer (stand-in) | setAppID " + appId);
	}

	public static void trackAppLaunch()
	{
		Debug.Log("AppsFlyer (stand-in) | trackAppLaunch");
	}

	public static void trackEvent(string eventName, string eventValue)
	{
		Debug.Log(string.Format("AppsFlyer (stand-in) | trackEvent {0} {1}", eventName, eventValue));
	}
}
