// Stand-in for Prime31 Google IAB's GooglePurchase: one completed purchase.
public class GooglePurchase
{
	public string orderId { get; internal set; }

	public string originalJson { get; internal set; }

	public string signature { get; internal set; }

	public string packageName { get; internal set; }
}
