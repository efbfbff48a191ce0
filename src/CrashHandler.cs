using System;
using UnityEngine;

/// <summary>
/// Catches unhandled exceptions, logs them and keeps the stack for the next start's crash report;
/// while the game loads, Preloader adds its own handler through OnUnhandledExceptionAdditional.
/// </summary>
public static class CrashHandler
{
	private static bool _initialized;

	public static System.Action OnUnhandledExceptionAdditional { get; set; }

	public static void initialize()
	{
		if (_initialized)
		{
			return;
		}

		_initialized = true;

		AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
	}

	private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs args)
	{
		Debug.LogError("CrashHandler|Unhandled exception: " + args.ExceptionObject);

		// Kept for the next start, whose fault check sends it to the crash report page.
		evbenia.SharedSettings.Get.setValue<string>("crashdump_stack", args.ExceptionObject.ToString(), true);

		if (OnUnhandledExceptionAdditional != null)
		{
			OnUnhandledExceptionAdditional();
		}
	}
}
