/*
 * Data-less event for the first launch. Get creates one shared instance on first use, and isOk is
 * always true.
 */
using evbenia.integrations;

public sealed class IntegrationEventFirstRun : IntegrationEvent
{
	private static IntegrationEventFirstRun _instance;
	public IntegrationEventFirstRun () : base(IntegrationEventType.FIRST_RUN)
	{
	}
	#region implement abstract methods 
	public static IntegrationEventFirstRun Get
	{
		get
		{
			if(_instance == null)
			{
				_instance = new IntegrationEventFirstRun();
			}
			return _instance;
		}
	}	
	public override bool isOk
	{
		get{return true;}
		set{}
	}
	
	#endregion
}
