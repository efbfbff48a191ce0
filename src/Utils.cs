using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;
#if UNITY_EDITOR
using UnityEditor;
#endif


public static class Utils
{
	public const int HOURS = 2;
	public const int MINUTES = 1;
	public const int SECONDS = 0;

	public static string FormatTime(float time, int detailLevel = Utils.HOURS)
	{
		var totalSeconds = Mathf.Floor(time);
		var hours = Mathf.Floor(totalSeconds / 3600);
		var minutes = Mathf.Floor((totalSeconds - hours * 3600) / 60);
		var seconds = totalSeconds - hours * 3600 - minutes * 60;
		var outHours = detailLevel == Utils.HOURS ? hours + ":" : string.Empty;
		var outMinutes = detailLevel >= Utils.MINUTES ? ((detailLevel == Utils.HOURS) && minutes < 10 ? "0" : string.Empty) + minutes + ":" : string.Empty;
		var outSeconds = ((seconds < 10 && (detailLevel >= Utils.MINUTES)) ? "0" : string.Empty) + seconds;

		return outHours + outMinutes + outSeconds;
	}

	public static string FormatTimeExtended(long time)
	{
		long days = time / 86400;
		long hours = time % 86400 / 3600;
		long minutes = time % 3600 / 60;
		long seconds = time % 60;

		if (days > 0)
		{
			string d = LocalizationStorage.text("HolidayEventWindow.time_life_d");
			string h = LocalizationStorage.text("HolidayEventWindow.time_life_h");
			string m = LocalizationStorage.text("HolidayEventWindow.time_life_m");

			return string.Format("{0:00}{1} {2:00}{3} {4:00}{5}", days, d, hours, h, minutes, m);
		}

		return string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
	}

	public static void IsServerAvailable(System.Action success, System.Action failed)
	{
		GameManager.Get.StartCoroutine(RequestToServer(success, failed));
	}

	private static IEnumerator RequestToServer(System.Action success, System.Action failed)
	{
		WWW request = new WWW(DRNetworkClient.URL_DOMAIN);
		while (!request.isDone)
		{
			yield return null;
		}

		if (string.IsNullOrEmpty(request.error))
		{
			Debug.Log("RequestToServer success");
			success();
		}
		else
		{
			Debug.Log("RequestToServer failed");
			failed();
		}
	}

	public static void logObject(object obj)
	{
		Debug.Log(obj);
	}
}
