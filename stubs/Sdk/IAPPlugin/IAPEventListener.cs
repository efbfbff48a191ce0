// Stand-in for the in-app-billing plugin's IAPEventListener: the store's answers to the game.
public interface IAPEventListener
{
	void OnProductListRequestFailed(string error);

	void OnPurchaseSucceeded(string productId, string transactionId, long date, string verificator, object additionalData);

	void OnPurchaseFailed(string productId, long date, int status, string statusDescription);
}
