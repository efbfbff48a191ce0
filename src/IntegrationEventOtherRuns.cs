/*
 * Data-less event for launches after the first, exposed through a lazily created singleton whose
 * isOk is always true.
 */
using evbenia.integrations;
public sealed class IntegrationEventOtherRuns : IntegrationEvent
{
	private static IntegrationEventOtherRuns _instance;
	public IntegrationEventOtherRuns () : base(IntegrationEventType.OTHER_RUNS)
	{
	}

	#region implement abstract methods 
	public static IntegrationEventOtherRuns Get
	{
		get
		{
			if(_instance == null)
			{
				_instance = new IntegrationEventOtherRuns();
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
