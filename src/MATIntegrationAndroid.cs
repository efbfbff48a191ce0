/*
 * Android side of the MAT tracking integration, calling a native mobileapptracker library through
 * P/Invoke. Init sets up the native code with fixed ids, passes the device ad id and measures a
 * session. The other methods report game milestones as named actions or as user properties.
 */
using evbenia;
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public sealed class MATIntegrationAndroid : IMATIntegration
{
	#region methods

	/// <summary>
	/// Each extern below binds to the function of the same name in the native library; a call fails
	/// at run time if that library cannot be loaded.
	/// </summary>
	[DllImport("mobileapptracker")]
	private static extern void initNativeCode(String advertiserId, String conversionKey);
	[DllImport("mobileapptracker")]
	private static extern int measureSession();
	[DllImport("mobileapptracker")]
    private static extern void measureAction(String action);
	[DllImport("mobileapptracker")]
	private static extern void setExistingUser(bool isExisting);
	[DllImport("mobileapptracker")]
	private static extern void setUserId(String userId);
	[DllImport("mobileapptracker")]
	private static extern void setAndroidId(String androidId);

	public MATIntegrationAndroid ()
	{}

    public bool Init()
    {
        Debug.Log("MATIntegrationAndroid|Init");
		// Native init runs first, then the ad id from GameInfo is set and the session is measured.
		// The session result is discarded, and Init always reports true.
		MATIntegrationAndroid.initNativeCode("YOUR_MAT_ADVERTISER_ID", "YOUR_MAT_CONVERSION_KEY");
		MATIntegrationAndroid.setAndroidId(GameInfo.Get.adId);
        MATIntegrationAndroid.measureSession();
        return (true);
    }
    
	public void FirstRun()
	{
        Debug.Log("MATIntegrationAndroid|FirstRun");
        MATIntegrationAndroid.measureAction("registration");
    }
    
	/// <summary>
	/// Records a login action and flags the user as existing, whereas FirstRun records a
	/// registration.
	/// </summary>
	public void OtherRuns()
	{
        Debug.Log("MATIntegrationAndroid|OtherRuns");
        MATIntegrationAndroid.measureAction("login");
        MATIntegrationAndroid.setExistingUser(true);
    }

    /// <summary>
    /// The numeric id is sent as its decimal string.
    /// </summary>
    public void SetUserId(int userId)
    {
        Debug.Log("MATIntegrationAndroid|SetUserId");
        MATIntegrationAndroid.setUserId(userId.ToString());
    }

	public void TutorialComplete()
	{
        Debug.Log("MATIntegrationAndroid|TutorialComplete");
        MATIntegrationAndroid.measureAction("tutorial_complete");
	}

    public void FirstPay()
    {
        Debug.Log("MATIntegrationAndroid|FirstPay");
        MATIntegrationAndroid.measureAction("purchase");
    }
	#endregion
}
