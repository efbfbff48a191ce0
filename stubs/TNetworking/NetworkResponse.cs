// Stand-in for TNetworking's NetworkResponse: the handle run() returns, filled with the reply body or an error when the request ends.
public class NetworkResponse
{
	internal System.Threading.CancellationTokenSource cancel = new System.Threading.CancellationTokenSource();

	public NetworkResponse(NetworkRequest request)
	{
		this.request = request;
	}

	public NetworkRequest request { get; private set; }

	// The reply body; empty when the request failed.
	public byte[] data { get; internal set; }

	// Empty on success, otherwise what went wrong (transport error, timeout or HTTP status).
	public string error { get; internal set; }

	public bool isDone { get; internal set; }
}
