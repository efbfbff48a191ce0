/*
 * Purchase event for an in-game item, shared through one lazily created instance whose isOk is
 * always true.
 */
using evbenia.integrations;

public sealed class IntegrationEventBuyItem : IntegrationEvent
{
	private static IntegrationEventBuyItem _instance;
	public IntegrationEventBuyItem () : base(IntegrationEventType.BUY_ITEM)
	{
	}

	public static IntegrationEventBuyItem Get
	{
		get
		{
			if(_instance == null)
			{
				_instance = new IntegrationEventBuyItem();
			}
			return _instance;
		}
	}
	
	public string name{get; private set;}
	public int itemId { get; private set; }
	public int count { get; private set; }	
	public int price {get; private set;}
	public int type {get; private set;}
	public string currency {get; private set;}	
	/// <summary>
	/// The only way to set these fields, because their setters are private; each call replaces all
	/// six values.
	/// </summary>
	public void setData(string name, int itemId, int count, int price, int type, string currency)
	{
		this.name = name;
		this.itemId = itemId;
		this.count = count;
		this.price = price;
		this.type = type;
        this.currency = currency;
	}
	#region implement abstract methods 
	public override bool isOk
	{
		get{return true;}
		set{}
	}	
	#endregion
}
