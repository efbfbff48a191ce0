// Stand-in for the Google Play OBB downloader plugin: not running on Android, no expansion file to fetch.
using UnityEngine;

public static class GooglePlayDownloader
{
	public static bool RunningOnAndroid()
	{
		return false;
	}

	public static string GetExpansionFilePath()
	{
		return null;
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		return null;
	}

	public static void FetchOBB()
	{
		Debug.Log("GooglePlayDownloader (stand-in) | FetchOBB: nothing to fetch");
	}
}
