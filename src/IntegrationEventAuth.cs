/*
 * Authentication result event shared through one lazily created instance. snName records which
 * network the result came from, using the short-name constants below.
 */
using System;
using evbenia.integrations;

public sealed class IntegrationEventAuth : IntegrationEvent
{
	private static IntegrationEventAuth _instance;
	public IntegrationEventAuth () : base(IntegrationEventType.AUTH)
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

	#region implement abstract methods 
	public static IntegrationEventAuth Get
	{
		get
		{
			if(_instance == null)
			{
				_instance = new IntegrationEventAuth();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Always valid; the setter discards its value.
	/// </summary>
	public override bool isOk
	{
		get{return true;}
		set{}
	}
	
	#endregion
}
