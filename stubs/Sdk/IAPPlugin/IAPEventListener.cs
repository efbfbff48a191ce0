// Stand-in for the in-app-billing plugin's IAPEventListener: the store's answers to the game.
using System.Collections.Generic;

public interface IAPEventListener
{
	void OnBillingNotSupported(string error);

	void OnProductListReceived(List<IAPProduct> products);

	void OnProductListRequestFailed(string error);

	void SetNewPurchaseOrderId(string productId, string orderId, string orderInfo);

	void OnPurchaseSucceeded(string orderId);

	void OnPurchaseSucceeded(string productId, string transactionId, long date, string verificator, object additionalData);

	void OnPurchaseFailed(string productId, long date, int status, string statusDescription);
}
