// Stand-in for the Facebook SDK's FB: a service that is there but not logged in; each call is logged and answered at once.
using System.Collections.Generic;
using Facebook;
using UnityEngine;

public delegate void InitDelegate();

public delegate void HideUnityDelegate(bool isUnityShown);

public delegate void FacebookDelegate(FBResult result);

public sealed class FB
{
	/// <summary>
	/// Always false here, even after Login; the SDK reports true after a successful login.
	/// </summary>
	public static bool IsLoggedIn
	{
		get { return false; }
	}

	public static string UserId
	{
		get { return string.Empty; }
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		Debug.Log("FB (stand-in) | Init");
		if (onInitComplete != null)
			onInitComplete();
	}

	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		Debug.Log("FB (stand-in) | Login " + scope);
		Answer(callback);
	}

	public static void Logout()
	{
		Debug.Log("FB (stand-in) | Logout");
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		Debug.Log(string.Format("FB (stand-in) | API {0} {1}", method, query));
		Answer(callback);
	}

	public static void GetDeepLink(FacebookDelegate callback)
	{
		Debug.Log("FB (stand-in) | GetDeepLink");
		Answer(callback);
	}

	public static void PublishInstall(FacebookDelegate callback = null)
	{
		Debug.Log("FB (stand-in) | PublishInstall");
		Answer(callback);
	}

	/// <summary>
	/// Every callback gets an empty result at once, with no error text; the SDK answers later with
	/// the response text or an error.
	/// </summary>
	private static void Answer(FacebookDelegate callback)
	{
		if (callback != null)
			callback(new FBResult(string.Empty));
	}

	public static class AppEvents
	{
		public static void LogEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			Debug.Log(string.Format("FB (stand-in) | AppEvents.LogEvent {0} {1}", logEvent, valueToSum));
		}

		public static void LogPurchase(float logPurchase, string currency = "USD", Dictionary<string, object> parameters = null)
		{
			Debug.Log(string.Format("FB (stand-in) | AppEvents.LogPurchase {0} {1}", logPurchase, currency));
		}
	}
}
