/// <summary>
/// A notify waiting in WindowManager's queue with the data for its OnShow.
/// </summary>
public class NotifyQueueItem
{
	public BaseNotify Notify;

	public object UserData;

	public NotifyQueueItem(BaseNotify notify, object userData)
	{
		Notify = notify;
		UserData = userData;
	}
}
