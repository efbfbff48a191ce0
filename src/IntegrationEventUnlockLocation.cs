/*
 * Location unlock event carrying the unlocked location id in one lazily created shared instance
 * whose isOk is always true.
 */
using evbenia.integrations;

public sealed class IntegrationEventUnlockLocation : IntegrationEvent
{
	private static IntegrationEventUnlockLocation _instance;
	public IntegrationEventUnlockLocation () : base(IntegrationEventType.UNLOCK_LOCATION)
	{
	}
	
	public static IntegrationEventUnlockLocation Get
	{
		get
		{
			if(_instance == null)
			{
				_instance = new IntegrationEventUnlockLocation();
			}
			return _instance;
		}
	}

    public int locationId { get; set; }

	#region implement abstract methods 
	public override bool isOk
	{
		get{return true;}
		set{}
	}
	
	#endregion
}
