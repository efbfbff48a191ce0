/*
 * Level-up event carrying the level reached, held in one lazily created shared instance whose isOk
 * is always true.
 */
using evbenia.integrations;

public sealed class IntegrationEventLevelup : IntegrationEvent
{
	private static IntegrationEventLevelup _instance;
	public IntegrationEventLevelup () : base(IntegrationEventType.LEVEL_UP)
	{
	}
	
	public static IntegrationEventLevelup Get
	{
		get
		{
			if(_instance == null)
			{
				_instance = new IntegrationEventLevelup();
			}
			return _instance;
		}
	}

    public int level { get; set; }

	#region implement abstract methods 
	public override bool isOk
	{
		get{return true;}
		set{}
	}
	
	#endregion
}
