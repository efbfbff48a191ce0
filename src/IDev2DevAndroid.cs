/*
 * Android side of devtodev payment checks. Init loads the anti-cheat Java class, and
 * InAppRealMoneyPurchaseValidate asks it to verify a receipt and signature, passing a fixed key
 * string as the third argument, then maps the returned Java status to a C# enum.
 */
using System;
using UnityEngine;
using CI.Http;

public sealed class IDev2DevAndroid : IDev2DevPlatform
{
	private AndroidJavaClass _devToDevAnticheat;

	public readonly string _publicKey = evbenia.plugins.DeviceInfo.Get.IsAndroidTV ? "DEVTODEV_TV_APP_ID" : "DEVTODEV_APP_ID";
	public readonly string _secretKey = evbenia.plugins.DeviceInfo.Get.IsAndroidTV ? "DEVTODEV_TV_SECRET_KEY" : "DEVTODEV_SECRET_KEY";

	public readonly int GS_START_NEW = 1;
    public readonly int GS_START_RESUMED = 2;
    public readonly int GS_END_CLOSED = 4;

    public readonly int TUTORIAL_COMPLETED = 1;
    public readonly int TUTORIAL_PASSED = 2;

	public IDev2DevAndroid()
	{
	}

	public bool Init()
	{
		// Must run before InAppRealMoneyPurchaseValidate, which calls through this handle.
		_devToDevAnticheat = new AndroidJavaClass("com.devtodev.cheat.DevToDevCheat");
		return(true);
	}

	public bool InAppRealMoneyPurchaseValidate(string receipt, string signature)
	{
		Debug.Log("IDev2DevAndroid|InAppRealMoneyPurchaseValidate");

		AndroidJavaObject validate = _devToDevAnticheat.CallStatic<AndroidJavaObject>("verifyPayment", new System.Object[]{
			receipt,
			signature,
			"GOOGLE_PLAY_LICENSE_PUBLIC_KEY" } );

		// The Java enum's ordinal is cast straight to D2DPaymentVerifyingStatus, so the members
		// must stay in the same order as on the Java side; only VALID returns true.
		D2DPaymentVerifyingStatus status = (D2DPaymentVerifyingStatus)validate.Call<int>("ordinal");
		if(status == D2DPaymentVerifyingStatus.VALID)
		{
			return(true);
		}

		return(false);
	}

	public enum D2DPaymentVerifyingStatus
    {
        VALID = 0,
        INVALID,
        INTERNAL_ERROR,
        SERVER_ERROR
    }

    public enum D2DTimeVerifyingStatus
    {
        VALID = 0,
        INVALID,
    }
}
