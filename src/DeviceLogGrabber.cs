/*
 * Builds a text log in a static buffer and sends a log text to a crash report page. GrabSystemLogs
 * creates the buffer on first use and appends the OS version and the seconds since startup on
 * every call, so repeated calls grow it; Cleanup drops it. SendSystemLogs is a coroutine that
 * keeps only the tail of the text and waits for the request to finish.
 */
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// Collects the game's recent log lines and sends them to the crash report page.
/// </summary>
public static class DeviceLogGrabber
{
	private const int MAX_LOG_LENGTH = 4000;

	private static StringBuilder _log;

	public static void Initialize()
	{
		_log = new StringBuilder();
	}

	public static string GrabSystemLogs()
	{
		if (_log == null)
		{
			Initialize();
		}

		_log.Append("os=").Append(System.Environment.OSVersion.ToString()).Append('\n');
		_log.Append("time=").Append(Time.realtimeSinceStartup).Append('\n');

		return _log.ToString();
	}

	public static void Cleanup()
	{
		_log = null;
	}

	public static IEnumerator SendSystemLogs(string urlDomain, int loadingStep, string deviceLog)
	{
		if (deviceLog.Length > MAX_LOG_LENGTH)
		{
			// Keeps the last 4000 characters, so a 5000-character log loses its first 1000.
			deviceLog = deviceLog.Substring(deviceLog.Length - MAX_LOG_LENGTH);
		}

		// Uri.EscapeDataString lets newlines and ampersands in the log pass as a single query
		// value.
		string url = urlDomain + "crash_report.php?type=device_log&step=" + loadingStep + "&log=" + System.Uri.EscapeDataString(deviceLog);

		WWW www = new WWW(url);

		yield return www;

		// A failed send is only logged as a warning and is not retried.
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogWarning("DeviceLogGrabber|send error: " + www.error);
		}
	}
}
