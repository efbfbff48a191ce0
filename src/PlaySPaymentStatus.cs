/// <summary>
/// Payment status as reported to the server.
/// </summary>
public enum PlaySPaymentStatus
{
	confirm = 1,
	reject = 2
}
