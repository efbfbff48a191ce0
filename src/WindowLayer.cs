/// <summary>
/// Window layers as WindowManager reads BaseWindowParams.layer: ASSETS opens a new top queue,
/// GUEST joins the top queue, the rest join the first queue.
/// </summary>
public static class WindowLayer
{
	public const int NORMAL = 0;
	public const int GUEST = 1;
	public const int ASSETS = 2;
}
