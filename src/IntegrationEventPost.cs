/*
 * Social post event naming the target network with the same short-name constants as the auth
 * event. It is held in a lazily created singleton whose isOk is always true.
 */
using System;
using evbenia.integrations;

public sealed class IntegrationEventPost : IntegrationEvent
{
	private static IntegrationEventPost _instance;
	public IntegrationEventPost () : base(IntegrationEventType.POST)
	{
	}
	public static readonly String SN_FACEBOOK = "fb";
	public static readonly String SN_TWITTER = "twitter";
	public static readonly String SN_GPLUS = "gplus";
	public static readonly String SN_VK = "vk";
	public String snName
	{
		get;
		set;
	}
	
	public static IntegrationEventPost Get
	{
		get
		{
			if(_instance == null)
			{
				_instance = new IntegrationEventPost();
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
	#endregion
}
