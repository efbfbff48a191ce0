/*
 * Wardrobe purchase event that carries only an artikul id. It is exposed as a lazily created
 * singleton whose isOk is always true.
 */
using evbenia.integrations;

public sealed class IntegrationEventBuyInWardrobe : IntegrationEvent
{
	private static IntegrationEventBuyInWardrobe _instance;
	public IntegrationEventBuyInWardrobe () : base(IntegrationEventType.BUY_IN_WARDROBE)
	{
	}

	public static IntegrationEventBuyInWardrobe Get
	{
		get
		{
			if(_instance == null)
			{
				_instance = new IntegrationEventBuyInWardrobe();
			}
			return _instance;
		}
	}
	
	public int artikulId { get; set; }
	
	#region implement abstract methods 
	public override bool isOk
	{
		get{return true;}
		set{}
	}	
	#endregion
}
