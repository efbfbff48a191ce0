/*
 * Connects the game to the native overlay service through an Android platform object and exposes
 * static helpers for other code. The constructor fixes the handled event types and stores the
 * instance in a static field, so the static methods use the most recently constructed GICenter.
 * Init creates the platform object and returns its result; until then every static helper and
 * event handler returns without effect. Level, payment, lock and game-auth events are forwarded to
 * the platform as player level, saved payment, permission and support-id updates.
 */
using System.Collections.Generic;
using evbenia.integrations;

public sealed class GICenter : IIntegration
{
	private HashSet<IntegrationEventType> _listEventProcessing;

	private IGICenterPlatform _platformIntegration;

	private static GICenter _giCenter;

	public GICenter()
	{
		HashSet<IntegrationEventType> tempList = new HashSet<IntegrationEventType>();

		tempList.Add(IntegrationEventType.LEVEL_UP);
		tempList.Add(IntegrationEventType.PAY);
		tempList.Add(IntegrationEventType.SUPPORT_ID);
		tempList.Add(IntegrationEventType.LOCK);
		tempList.Add(IntegrationEventType.GAME_AUTH);
		
		_listEventProcessing = tempList;
		// Each construction overwrites the static reference, so only the newest instance is
		// reachable from ShowGI, HideGI, SetInitialLevel and RegisterForRemoteNotifications.
		_giCenter = this;
	}

	/// <summary>
	/// GICenterAndroid reads these values when it builds the Java settings object for the service.
	/// </summary>
	public static readonly string androidConsumerKey = "YOUR_ANDROID_CONSUMER_KEY";
	public static readonly string androidConsumerSecret = "YOUR_ANDROID_CONSUMER_SECRET";
	public static readonly string domainName = "https://mobile.funstudio.example";
	public static readonly bool pushesEnabled = true;

	public static bool HideGI()
	{
		if (_giCenter != null && _giCenter._platformIntegration != null)
		{
			// Returns the platform's result, or false when Init has not yet created the platform
			// object.
			return _giCenter._platformIntegration.HideFunzay();
		}
		return false;
	}
	
	public static void ShowGI()
	{
		if (_giCenter != null && _giCenter._platformIntegration != null)
		{
			_giCenter._platformIntegration.ShowFunzay();
		}
	}

	public override HashSet<IntegrationEventType> ProcessingEvents()
	{
		return _listEventProcessing;
	}
	
	public override bool Init()
	{
		CreateInterface();
		
		bool result = false;
		
		if(_platformIntegration != null)
		{
			result = _platformIntegration.Init();
		}
		
		return result;
	}

	public override void OnApplicationFocus(bool focusStatus)
	{
		if (_platformIntegration == null)
		{
			return;
		}
		// Losing focus pauses the native renderer and regaining focus resumes it. Both calls need
		// pluginObject, which the platform's Init sets.
		if (!focusStatus)
		{
			_platformIntegration.pluginObject.OnPauseGame();
		}
		else
		{
			_platformIntegration.pluginObject.OnResumeGame();
		}
	}

	public override void OnApplicationQuit()
	{
		if (_platformIntegration == null || _platformIntegration.pluginObject == null)
		{
			return;
		}
		_platformIntegration.pluginObject.OnDestroy();
	}
	
	public override void OnEvent (IntegrationEvent evnt)
	{
		switch(evnt.typeEvent)
		{
		case IntegrationEventType.LEVEL_UP:
			OnLevelup(evnt);
			break;
		case IntegrationEventType.PAY:
			OnInAppRealMoneyPurchase(evnt);
			break;
		case IntegrationEventType.LOCK:
			OnLock(evnt);
			break;
		case IntegrationEventType.GAME_AUTH:
		{
			OnGameAuth(evnt);
			break;
		}
		}
	}
	
	public static void SetInitialLevel(int level)
	{
		if (_giCenter != null && _giCenter._platformIntegration != null)
		{
			_giCenter._platformIntegration.SetPlayerLevel(level);
		}
	}
	
	public static void RegisterForRemoteNotifications(byte[] pushToken)
	{
		if (_giCenter != null && _giCenter._platformIntegration != null)
		{
			_giCenter._platformIntegration.RegisterNotifications(pushToken);
		}
	}

	public void OnGameAuth(IntegrationEvent evnt)
	{
		IntegrationEventGameAuth pushAuthEvent = evnt as IntegrationEventGameAuth;
		if (evnt.isOk == false || pushAuthEvent == null || _platformIntegration == null)
		{
			return;
		}
		_platformIntegration.SetSupportId(pushAuthEvent.supportId);
	}
	

	public void OnLock(IntegrationEvent evnt)
	{
		IntegrationEventSetLock pushLockEvent = evnt as IntegrationEventSetLock;
		if (evnt.isOk == false || pushLockEvent == null || _platformIntegration == null)
		{
			return;
		}
		// The lock flag is inverted: isLock true turns both notifications and pushes off, and
		// false turns both on.
		_platformIntegration.SetNotificationsAllowed(!pushLockEvent.isLock);
		_platformIntegration.SetPushesAllowed(!pushLockEvent.isLock);
	}

	private void OnLevelup(IntegrationEvent evnt)
	{
		IntegrationEventLevelup levelupEvent = evnt as IntegrationEventLevelup;
		if (evnt.isOk == false || levelupEvent == null || _platformIntegration == null)
		{
			return;
		}
		_platformIntegration.SetPlayerLevel(levelupEvent.level);
	}

	private void OnInAppRealMoneyPurchase(IntegrationEvent evnt)
	{
		IntegrationEventPay paymentEvent = evnt as IntegrationEventPay;
		if (paymentEvent == null || paymentEvent.isOk == false || _platformIntegration == null)
		{
			return;
		}
		// Arguments follow SavePayment's order: payment id, ISO currency code, price, package
		// name, amount.
		_platformIntegration.SavePayment(paymentEvent.paymentId, paymentEvent.inAppCurrencyISOCode, paymentEvent.price, paymentEvent.packageName, paymentEvent.amount);
	}
	
	private void CreateInterface()
	{
		_platformIntegration = new GICenterAndroid();
	}
}
