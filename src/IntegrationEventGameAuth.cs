/*
 * Game-server login event holding a user id and a support id in one lazily created instance. isOk
 * is always true, and setData replaces both values at once.
 */
using evbenia.integrations;

public sealed class IntegrationEventGameAuth : IntegrationEvent
{
	private static IntegrationEventGameAuth _instance;
	public IntegrationEventGameAuth () : base(IntegrationEventType.GAME_AUTH)
	{
	}
	public static IntegrationEventGameAuth Get
	{
		get
		{
			if(_instance == null)
			{
				_instance = new IntegrationEventGameAuth();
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
	public int userId
	{
		get;
		set;
	}
	public string supportId
	{
		get;
		set;
	}
	public void setData(int userId, string supportId)
	{
		this.userId = userId;
		this.supportId = supportId;
	}
	#endregion
}
