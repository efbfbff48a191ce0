/*
 * Android side of the overlay platform. It creates or reuses a native view in the current
 * activity, starts the view's backing service, and forwards level, payment, permission and
 * support-id calls to the view's controller. Init creates the fzPlugin GameObject and posts
 * InitFunzayAndroid to the Android UI thread, so the view and controller appear only after Init
 * returns. Until then, methods that need the controller return a default or do nothing.
 */
using UnityEngine;
using evbenia;
using evbenia.plugins;
using IJavaObject = System.IntPtr;

public sealed class GICenterAndroid : IGICenterPlatform
{
	private AndroidJavaObject fzView;
	private AndroidJavaObject fzController;

	private int levelInMainThread;
	
	public GICenterAndroid()
	{
	
	}
	
	public bool Init()
	{
		Debug.Log("GICenterAndroid|Init");
		
		// The level is read on the calling thread into a plain field, so the UI-thread runnable
		// can pass it into the settings without going through SharedSettings.
		levelInMainThread = playerLelel;
		pluginObject = new GameObject("GICenter").AddComponent<fzPlugin>();
		
		using (AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
		{
			// runOnUiThread only queues the work, so Init returns true before the view is created,
			// and IsReady reports false until it is.
			currentActivity.Call ("runOnUiThread", new AndroidJavaRunnable (InitFunzayAndroid));
		}

		Debug.Log("GICenterAndroid|Init complete!");

		return true;
	}

	public void InitFunzayAndroid()
	{
		using (AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
		{
			AndroidJavaObject settings = new AndroidJavaObject("com.talritec.fzmobile.common.Settings",
																			GICenter.androidConsumerKey,
																			GICenter.androidConsumerSecret,
																			GICenter.domainName,
																			DeviceInfo.Get.version,
																			levelInMainThread.ToString(),
																			GICenter.pushesEnabled);

			try
			{
				// If a view with the fixed id is already in the activity, it is reused, so a
				// repeated initialisation does not add a second view. A lookup that throws is
				// treated as finding no view.
				fzView = currentActivity.Call<AndroidJavaObject>("findViewById", 0x3C6131);
			}
			catch (System.Exception ex)
			{
				fzView = null;
			}
			
			if (fzView != null)
			{
				fzController = fzView.Call<AndroidJavaObject>("getController");
			}
			else
			{
				// The service is started with the settings object as an extra before the view is
				// created.
				using (AndroidJavaObject fzService = new AndroidJavaObject("android.content.Intent", currentActivity, new AndroidJavaClass("com.talritec.fzmobile.service.FzService")))
				{
					fzService.Call<AndroidJavaObject>("putExtra", new AndroidJavaClass("com.talritec.fzmobile.Constants").GetStatic<string>("KEY_SETTINGS"), settings);
					currentActivity.Call<AndroidJavaObject>("startService", fzService);
				}
				
				fzView = new AndroidJavaObject("com.talritec.fzmobile.fzview.FzView", currentActivity);
				fzView.Call("setId", 0x3C6131);
	
				// -1 for both sizes is MATCH_PARENT, so the view covers the whole content area.
				using (AndroidJavaObject layoutParams = new AndroidJavaObject("android.view.ViewGroup$LayoutParams", -1, -1))
				{
					currentActivity.Call("addContentView", fzView, layoutParams);
				}
				
				fzView.Call("addObserver", new FunzayAndroidCallback());
				fzView.Call("setShareable", false);

				fzController = fzView.Call<AndroidJavaObject>("getController");
			}


			// These calls run after both branches, so even a reused view gets the stored support
			// id ("not init" if none was saved). Pushes and notifications start disabled until a
			// lock event re-enables them.
			SetSupportId( SharedSettings.Get.getValue<string>("support_id", "not init"));
			SetPushesAllowed(false);
			SetNotificationsAllowed(false);
			settings.Dispose();
		}
	}

	#region necessary two methods to receive ALL necessary callbacks

	public void OnApplicationPause(bool pauseStatus)
	{
		if (fzController != null) {
			if (pauseStatus) {
				fzView.Call ("onPause");
			} else {
				fzView.Call ("onResume");
			}
		}
	}
	
	public void OnApplicationQuit()
	{
		using (AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
		{
			using (AndroidJavaObject fzService = new AndroidJavaObject("android.content.Intent", currentActivity, new AndroidJavaClass("com.talritec.fzmobile.service.FzService")))
			{
				currentActivity.Call<bool>("stopService", fzService);
			}
		}
	}

	#endregion

	public bool IsReady()
	{
		return fzView != null && fzController != null;
	}

	#region functional methods

	public int GetNumberOfEvents()
	{
		if (fzController == null)
		{
			return 0;
		}

		return fzController.Call<int>("getNumberOfEvents");
	}

	public string GetUDID()
	{
		if (fzController == null)
		{
			return string.Empty;
		}

		return fzController.Call<string>("getUDID");
	}

	public void GetUserData()
	{
		if (fzController == null)
		{
			return;
		}
		
		fzController.Call("getUserData");
	}

	public void SavePayment(string productId, string isoCurrency, double price, string subjectCurrency, double subjectAmount)
	{
		if(fzController == null)
		{
			return;
		}
		
		Debug.Log("GICenterAndroid|SavePayment");

		// Both doubles are wrapped as java.lang.Double objects, so the Java method receives boxed
		// values.
		fzController.Call("savePayment", productId, isoCurrency, new AndroidJavaObject("java.lang.Double", price), subjectCurrency, new AndroidJavaObject("java.lang.Double", subjectAmount));
	}
	
	public void SetNotificationsAllowed(bool allow)
	{
		if (fzController == null)
		{
			return;
		}
		
		Debug.Log("GICenterAndroid|SetNotificationsAllowed");

		fzController.Call("setNotificationsAllowed", allow);
	}
	
	public void SetPlayerLevel(int level)
	{
		if (fzController == null)
		{
			return;
		}
		
		Debug.Log("GICenterAndroid|SetPlayerLevel");

		// The level is persisted before the controller call, so the next InitFunzayAndroid seeds
		// the settings with it.
		playerLelel = level;
		fzController.Call("setPlayerLevel", level);
	}

	public void SetPushesAllowed(bool allow)
	{
		if (fzController == null)
		{
			return;
		}
		
		Debug.Log("GICenterAndroid|SetPushesAllowed");

		fzController.Call("setPushesAllowed", allow);
	}
	
	public void SetSupportExtra(string supportExtra)
	{
		if (fzController == null)
		{
			return;
		}
		
		Debug.Log("GICenterAndroid|SetSupportExtra");

		fzController.Call("setSupportExtra", supportExtra);
	}
	
	public void SetSupportId(string supportId)
	{
		if (fzController == null)
		{
			return;
		}
		
		Debug.Log("GICenterAndroid|setSupportId");

		fzController.Call("setSupportId", supportId);
	}

	public void ShowFunzay()
	{
		if (fzController == null)
		{
			return; 
		}
		
		Debug.Log("GICenterAndroid|ShowFunzay");

		fzController.Call("showFunzay");
	}
	
	public void ShowFunzay(string location)
	{
		if (fzController == null)
		{
			return;
		}

		AndroidJavaObject loc = null;
		if (string.IsNullOrEmpty(location) == false)
		{
			loc = new AndroidJavaObject("com.talritec.fzmobile.Constants$Location", location);
		}

		// A null or empty location passes a null Location to showFunzay. The Java object created
		// for a non-empty location is disposed right after the call.
		fzController.Call("showFunzay", loc, "game");
		if (loc != null)
		{
			loc.Dispose();
		}
	}

	public bool HideFunzay()
	{
		if (fzView != null)
		{
			AndroidJavaClass keyEvent = new AndroidJavaClass("android.view.KeyEvent");
			int keycodeBack = keyEvent.GetStatic<int>("KEYCODE_BACK");
			int actionDown = keyEvent.GetStatic<int>("ACTION_DOWN");
			keyEvent.Dispose();
			// Hiding works by sending a synthetic back-key press to the view. The result is
			// whether the view handled that key, or false when no view exists.
			return fzView.Call<bool>("onKeyDown", keycodeBack, new AndroidJavaObject("android.view.KeyEvent", actionDown, keycodeBack));
		}
		return false;
	}

	public void RegisterNotifications(byte[] pushToken)
	{
	}

	private int playerLelel
	{
		get {
			// Defaults to 1 when no level has been stored.
			return SharedSettings.Get.getValue<int>("player_level", 1);
		}
		set {
			SharedSettings.Get.setValue<int>("player_level", value, true);
		}
	}

	#endregion
	
	public fzPlugin pluginObject
	{
		get;
		set;
	}
}
