/*
 * Game-side entry point to the integration framework. It lists the integration types to create,
 * hands them to IntegrationManager on Init, and acts as the callback object that receives their
 * results. Game code sends events outward with SendEvent and subscribes to results per event type
 * with AddListener. OnIntegrationEvent then passes each result to the callbacks registered for its
 * type.
 */
using System;
using System.Collections.Generic;
using evbenia.plugins;
using evbenia.integrations;
using UnityEngine;

public sealed class IntegrationsManager : IIntegrationCallback
{
    #region fields

    /// <summary>
    /// Types handed to IntegrationManager on Init. The list is fixed in the constructor, and Init
    /// appends GICenter on devices other than Android TV.
    /// </summary>
    private List<Type> _listIntegrations;
	private static IntegrationsManager _instance;
	
	#endregion
	
	#region general methods
	
	private IntegrationsManager() 
	{
        this._listIntegrations = new List<Type>();
        this._listIntegrations.Add(typeof(GooglePlayGameServices));
        this._listIntegrations.Add(typeof(FacebookIntegration));
        this._listIntegrations.Add(typeof(HockeySDKIntegration));
        this._listIntegrations.Add(typeof(Dev2devIntegration));
        this._listIntegrations.Add(typeof(MATIntegration));
        this._listIntegrations.Add(typeof(ChartboostIntegration));
        this._listIntegrations.Add(typeof(AppsFlyerIntegration));
		
		this._listIntegrations.Add(typeof(GoogleAnalIntegraation));
        this._listIntegrations.Add(typeof(FlurryIntegration));
        this._listIntegrations.Add (typeof (SponsorPayIntegration));
        this._listIntegrations.Add (typeof (TapJoyIntegration));

        _listCallbacks = new Dictionary<IntegrationEventType, HashSet<Action<IIntegration, IntegrationEvent>>>();
	}
	
	public static IntegrationsManager Get
	{
		get
		{
			if(_instance == null)
			{
                _instance = new IntegrationsManager();
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Call only once: each call appends GICenter again on non-TV devices before passing the list
	/// and this callback object on.
	/// </summary>
	public void Init()
	{
        if (!DeviceInfo.Get.IsAndroidTV) this._listIntegrations.Add(typeof(GICenter));
        IntegrationManager.Get.Init(this._listIntegrations, this);
	}
	#endregion

	#region events methods

	/// <summary>
	/// Listeners are kept per event type in a set, so adding the same delegate twice stores it only
	/// once.
	/// </summary>
	public void AddListener(IntegrationEventType eventType, Action<IIntegration, IntegrationEvent> callback)
	{
        if (!_listCallbacks.ContainsKey(eventType)) _listCallbacks[eventType] = new HashSet<Action<IIntegration, IntegrationEvent>>();
        _listCallbacks[eventType].Add(callback);
	}

    /// <summary>
    /// Unknown event types and delegates that were never registered are ignored.
    /// </summary>
    public void RemoveListener(IntegrationEventType eventType, Action<IIntegration, IntegrationEvent> callback)
    {
        if (!_listCallbacks.ContainsKey(eventType)) return;
        _listCallbacks[eventType].Remove(callback);
    }

    private Dictionary<IntegrationEventType, HashSet<Action<IIntegration, IntegrationEvent>>> _listCallbacks;

	public void SendEvent(IntegrationEvent evnt)
	{
		IntegrationManager.Get.Event(evnt);
	}
    
    /// <summary>
    /// Invokes each callback registered for the event's type, passing the reporting integration and
    /// the event; with none registered it only logs. Callbacks must not add or remove listeners for
    /// that same type while running, because the set is being enumerated. Always returns true.
    /// </summary>
    public override bool OnIntegrationEvent( IIntegration integration, IntegrationEvent evnt)
    {
        Debug.Log(string.Format("Integration event: {0}:{1}", integration.GetType().ToString(), evnt.GetType().ToString()));

        if (_listCallbacks.ContainsKey(evnt.typeEvent))
        {
            HashSet<Action<IIntegration, IntegrationEvent>> listCallbacks = _listCallbacks[evnt.typeEvent];
            foreach (Action<IIntegration, IntegrationEvent> item in listCallbacks)
            {
                item(integration, evnt);
            }
        }

        return (true);
    }

    /// <summary>
    /// Reports every integration as active.
    /// </summary>
    public override bool IsIntegrationActive( IIntegration integration )
    {
        bool isActive = true;
        Debug.Log(string.Format("integration is active? {0}:{1}", integration.GetType().ToString(), isActive));
        return (isActive);
    }
	#endregion
}
