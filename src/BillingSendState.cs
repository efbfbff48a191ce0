/// <summary>
/// Whether a payment record still has to be reported to the server (BillingData.sendState).
/// </summary>
public enum BillingSendState
{
	nothingShouldBeSent = 0,
	shouldBeSent = 1,
	sent = 2
}
