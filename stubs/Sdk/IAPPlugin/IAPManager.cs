// Stand-in for the in-app-billing plugin's IAPManager: a store that is there but whose user is not signed in:
// it lists no products and every purchase fails (unpaid). Only standInPaid, set by a test, makes purchases succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IAPManager
{
	private const int StatusUserCanceled = 1;

	// Stand-in only: a test sets this to have purchases answered as paid.
	public static bool standInPaid;

	private static IAPEventListener _listener;
	private static bool _enabled;
	private static int _orderCount;

	public static bool storageIsInited { get; set; }

	public static bool IsEnabled
	{
		get { return _enabled; }
	}

	public static void SetIAPEventListener(IAPEventListener listener)
	{
		_listener = listener;
	}

	public static void Initialize()
	{
		Debug.Log("IAPManager (stand-in) | Initialize");
		_enabled = true;
	}

	public static void RestartManager()
	{
		Debug.Log("IAPManager (stand-in) | RestartManager");
		Initialize();
	}

	public static void RequestProductData(string[] productIds)
	{
		Debug.Log("IAPManager (stand-in) | RequestProductData " + string.Join(",", productIds));
		if (_listener != null)
			_listener.OnProductListRequestFailed("Store user not signed in (stand-in)");
	}

	public static void PurchaseConsumableProduct(string productId)
	{
		Debug.Log(string.Format("IAPManager (stand-in) | PurchaseConsumableProduct {0}: {1}", productId, standInPaid ? "paid" : "unpaid"));
		if (_listener == null)
			return;
		long date = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		if (!standInPaid)
		{
			_listener.OnPurchaseFailed(productId, date, StatusUserCanceled, "Store user not signed in (stand-in)");
			return;
		}
		string orderId = "standin." + (++_orderCount);
		GooglePurchase purchase = new GooglePurchase();
		purchase.orderId = orderId;
		purchase.packageName = "standin.package";
		purchase.originalJson = string.Format("{{\"orderId\":\"{0}\",\"productId\":\"{1}\",\"purchaseTime\":{2}}}", orderId, productId, date * 1000);
		purchase.signature = string.Empty;
		_listener.OnPurchaseSucceeded(productId, orderId, date, string.Empty, purchase);
	}
}
