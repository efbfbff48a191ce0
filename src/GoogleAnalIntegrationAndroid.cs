/*
 * Android bridge that reports a purchase through a static Java call. On a first payment it also
 * reports a conversion to the AdWords remarketing reporter, using the application context.
 */
using UnityEngine;
using evbenia.plugins;

public sealed class GoogleAnalIntegrationAndroid : IGoogleAnalIntegration
{
	/// <summary>
	/// Static, so all instances share it. Pay uses it without a check, so Init must have run first.
	/// </summary>
	private static AndroidJavaClass _googleAnalIntegrationClass;
	public GoogleAnalIntegrationAndroid()
	{
	
	}
	
	public bool Init()
	{
		Debug.Log("GoogleAnalIntegrationAndroid|Init");

		_googleAnalIntegrationClass = new AndroidJavaClass("com.talritec.deviceinfo.GoogleAnalIntegration");

		return true;
	}

	public void Pay(string transactionId, string affiliation, double orderRevenue, double tax, double shipping, string currencyCode, bool isFirstPay)
	{
		Debug.Log(string.Format("GoogleAnalIntegrationAndroid|Pay: {0},{1},{2},{3},{4},{5}", transactionId, affiliation, orderRevenue, tax, shipping, currencyCode));

		// isFirstPay is not part of the purchase call; it only decides whether the conversion
		// report below is sent.
		_googleAnalIntegrationClass.CallStatic("OnPurchaseCompleted", transactionId, affiliation, orderRevenue, tax, shipping, currencyCode);

		if(isFirstPay)
		{
			using (AndroidJavaObject context = ((AndroidJavaObject)DeviceInfo.Get.CurrentActivity()).Call<AndroidJavaObject>("getApplicationContext"))
            {
                AndroidJavaClass reporter = new AndroidJavaClass("com.google.ads.conversiontracking.AdWordsRemarketingReporter");
                reporter.CallStatic("reportWithConversionId", context, "YOUR_CONVERSION_ID", "YOUR_CONVERSION_LABEL", "2");
            }
		}
	}
}
