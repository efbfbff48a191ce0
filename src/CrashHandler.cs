using System;
using UnityEngine;

/// <summary>
/// Catches unhandled exceptions and logs them; while the game loads, Preloader adds its own
/// handler through OnUnhandledExceptionAdditional.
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

		if (OnUnhandledExceptionAdditional != null)
		{
			OnUnhandledExceptionAdditional();
		}
	}
}
