// Stand-in for the HockeyApp SDK: takes the calls and logs them; no update is ever found.
using UnityEngine;

public class HockeySDK
{
	private static HockeySDK _instance;

	public static HockeySDK Get
	{
		get
		{
			if (_instance == null)
				_instance = new HockeySDK();
			return _instance;
		}
	}

	public void CheckForUpdates(string appId)
	{
		Debug.Log("HockeySDK (stand-in) | CheckForUpdates " + appId + ": no update");
	}
}
