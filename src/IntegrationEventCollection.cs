/*
 * Collection progress event holding a set id, an artikul id and a completion flag, kept in one
 * lazily created instance whose isOk is always true.
 */
using evbenia.integrations;

public sealed class IntegrationEventCollection : IntegrationEvent
{
	private static IntegrationEventCollection _instance;
	public IntegrationEventCollection () : base(IntegrationEventType.COLLECTION)
	{
	}

	public static IntegrationEventCollection Get
	{
		get
		{
			if(_instance == null)
			{
				_instance = new IntegrationEventCollection();
			}
			return _instance;
		}
	}
	public int setId{get; set;}
	public int artikulId { get; set;}
    public bool isFin { get; set; }

    /// <summary>
    /// Replaces all three values together.
    /// </summary>
    public void setData(int setId, int artikulId, bool isFin)
	{
		this.setId = setId;
		this.artikulId = artikulId;
        this.isFin = isFin;
	}

	#region implement abstract methods 
	public override bool isOk
	{
		get{return true;}
		set{}
	}	
	#endregion
}
