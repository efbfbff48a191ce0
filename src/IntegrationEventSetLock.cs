/*
 * Lock-state event with a single isLock flag, held in one lazily created shared instance whose
 * isOk is always true.
 */
using evbenia.integrations;

public sealed class IntegrationEventSetLock : IntegrationEvent
{
	private static IntegrationEventSetLock _instance;
	public IntegrationEventSetLock () : base(IntegrationEventType.LOCK)
	{
	}

	public static IntegrationEventSetLock Get
	{
		get
		{
			if(_instance == null)
			{
				_instance = new IntegrationEventSetLock();
			}
			return _instance;
		}
	}
	#region implement abstract methods 
	public override bool isOk
	{
		get{return true;}
		set{}
	}
	public bool isLock{get; set;}
	#endregion
}
