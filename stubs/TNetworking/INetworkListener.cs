// Stand-in for TNetworking's INetworkListener: receives a request's end and, when progress is on, its download progress, on the game's thread.
public abstract class INetworkListener
{
	public INetworkListener(bool progress)
	{
		this.progress = progress;
	}

	// When true, networkProgress is called while the reply downloads.
	public bool progress { get; set; }

	public abstract void networkDone(NetworkResponse response);

	public virtual void networkProgress(float progress)
	{
	}
}
