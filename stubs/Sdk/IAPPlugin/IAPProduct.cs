// Stand-in for the in-app-billing plugin's IAPProduct: one store product as the store lists it.
public class IAPProduct
{
	public string productId { get; internal set; }

	public string title { get; internal set; }

	public string description { get; internal set; }

	public string price { get; internal set; }
}
