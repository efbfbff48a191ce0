// Stand-in for the devtodev analytics SDK: takes the calls and logs them; nothing is sent.
using System;
using UnityEngine;

public static class DevToDevSDK
{
	/// <summary>
	/// The secret key is taken but neither logged nor used here; the real Initialize needs both
	/// keys for the service.
	/// </summary>
	public static void Initialize(string appKey, string secretKey)
	{
		Debug.Log("DevToDevSDK (stand-in) | Initialize " + appKey);
	}

	public static void SetActiveLog(bool isActive)
	{
		Debug.Log("DevToDevSDK (stand-in) | SetActiveLog " + isActive);
	}

	public static void StartSession()
	{
		Debug.Log("DevToDevSDK (stand-in) | StartSession");
	}

	public static void EndSession()
	{
		Debug.Log("DevToDevSDK (stand-in) | EndSession");
	}

	public static void SocialNetworkConnect(DevToDevSocialNetwork socialNetwork)
	{
		Debug.Log("DevToDevSDK (stand-in) | SocialNetworkConnect " + socialNetwork);
	}

	// The tutorial state is the game's own enum (DevToDevTutorial).
	public static void Tutorial(Enum state)
	{
		Debug.Log("DevToDevSDK (stand-in) | Tutorial " + state);
	}

	public static void RealPayment(string paymentId, float inAppPrice, string inAppName, string inAppCurrencyISOCode)
	{
		Debug.Log(string.Format("DevToDevSDK (stand-in) | RealPayment {0} {1} {2} {3}", paymentId, inAppPrice, inAppName, inAppCurrencyISOCode));
	}

	public static void Level(int level)
	{
		Debug.Log("DevToDevSDK (stand-in) | Level " + level);
	}

	public static void InGamePurchase(string purchaseId, string purchaseType, int purchaseAmount, int purchasePrice, string purchaseCurrency)
	{
		Debug.Log(string.Format("DevToDevSDK (stand-in) | InGamePurchase {0} {1} {2} {3} {4}", purchaseId, purchaseType, purchaseAmount, purchasePrice, purchaseCurrency));
	}
}
