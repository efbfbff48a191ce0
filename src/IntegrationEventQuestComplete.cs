/*
 * Quest completion event carrying a quest id in one lazily created shared instance. isOk is always
 * true, whatever quest id is stored.
 */
using evbenia.integrations;
using Gifts;

public sealed class IntegrationEventQuestComplete : IntegrationEvent
{
	private static IntegrationEventQuestComplete _instance;

	public IntegrationEventQuestComplete () : base(IntegrationEventType.QUEST_COMPLETE)
	{
	}

	public static IntegrationEventQuestComplete Get
	{
		get
		{
			if(_instance == null)
			{
				_instance = new IntegrationEventQuestComplete();
			}
			return _instance;
		}
	}

    public int questId { get; set; }

	#region implement abstract methods 
	public override bool isOk
	{
		get{return true;}
		set{}
	}
	
	#endregion
}
