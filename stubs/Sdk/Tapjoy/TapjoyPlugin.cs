// Stand-in for the Tapjoy SDK's TapjoyPlugin: takes the calls and logs them; it never connects and shows no offers.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class TapjoyPlugin
{
	public static event System.Action connectCallSucceeded;
	public static event System.Action connectCallFailed;

	// The view handlers take the game's own TapjoyViewType, so they are kept as plain delegates.
	public static TapjoyViewEvent viewOpened = new TapjoyViewEvent();
	public static TapjoyViewEvent viewClosed = new TapjoyViewEvent();

	public static void SetCallbackHandler(string handlerName)
	{
		Debug.Log("TapjoyPlugin (stand-in) | SetCallbackHandler " + handlerName);
	}

	public static void RequestTapjoyConnect(string appId, string secretKey, Dictionary<string, object> flags)
	{
		Debug.Log("TapjoyPlugin (stand-in) | RequestTapjoyConnect " + appId);
	}

	public static void SetUserID(string userId)
	{
		Debug.Log("TapjoyPlugin (stand-in) | SetUserID " + userId);
	}

	public static void ShowOffers()
	{
		Debug.Log("TapjoyPlugin (stand-in) | ShowOffers: no offers");
	}
}

// Stand-in for the Tapjoy SDK's view events: handlers added with +=.
public class TapjoyViewEvent
{
	private List<Delegate> _handlers = new List<Delegate>();

	public static TapjoyViewEvent operator +(TapjoyViewEvent viewEvent, Delegate handler)
	{
		viewEvent._handlers.Add(handler);
		return viewEvent;
	}
}
