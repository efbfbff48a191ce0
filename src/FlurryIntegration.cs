/*
 * Routes game integration events to an Android analytics bridge that logs them as named events.
 * The constructor fixes the set of event types that ProcessingEvents reports. OnEvent switches on
 * the event type and hands each event to a handler that casts it to its concrete class and drops
 * it when the cast fails or isOk is false. Init must run first: it creates the platform bridge
 * and, only if the bridge initialises, subscribes IntegrationCallback to AUTH and POST events.
 * Those events reach the social handlers through that listener rather than through OnEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using evbenia.integrations;

public sealed class FlurryIntegration : IIntegration
{
	private IFlurryIntegration _platformIntegration;
	
	private HashSet<IntegrationEventType> _listEventProcessing;

	public FlurryIntegration()
	{
		// ProcessingEvents returns this same set by reference on every call, so a caller that
		// changes it changes what this instance reports.
		HashSet<IntegrationEventType> tempList = new HashSet<IntegrationEventType>();
		tempList.Add(IntegrationEventType.FIRST_RUN);
		tempList.Add(IntegrationEventType.OTHER_RUNS);
		tempList.Add(IntegrationEventType.LEVEL_UP);
		tempList.Add(IntegrationEventType.TUTORIAL_STEP);
		tempList.Add(IntegrationEventType.PAY);

		_listEventProcessing = tempList;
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
		
		// Listeners are added only after a successful bridge Init, so a failed Init leaves this
		// instance without AUTH and POST handling.
		if(result == true)
		{
			IntegrationsManager.Get.AddListener(IntegrationEventType.AUTH, IntegrationCallback);
			IntegrationsManager.Get.AddListener(IntegrationEventType.POST, IntegrationCallback);
		}
	
		return result;
	}
	
	public override void OnEvent (IntegrationEvent evnt)
	{
		switch(evnt.typeEvent)
		{
		case IntegrationEventType.FIRST_RUN:
			OnFirstRun(evnt);
			break;
		case IntegrationEventType.OTHER_RUNS:
			OnOtherRuns(evnt);
			break;
		case IntegrationEventType.LEVEL_UP:
			OnLevelUp(evnt);
			break;
		case IntegrationEventType.TUTORIAL_STEP:
			OnTutorialStep(evnt);
			break;
		case IntegrationEventType.PAY:
			OnPay(evnt);
			break;
		}
	}
	
	private void OnFirstRun(IntegrationEvent evnt)
	{
		// These handlers read evnt.isOk before null-checking the cast, so evnt itself must be
		// non-null. They also call _platformIntegration without a check, and that field is only
		// assigned once Init has run.
		IntegrationEventFirstRun firstRunEvent = evnt as IntegrationEventFirstRun;
		
		if(evnt.isOk == false || firstRunEvent == null)
		{
			return;
		}
		
		_platformIntegration.OnFirstRun();
	}
	
	private void OnOtherRuns(IntegrationEvent evnt)
	{
		IntegrationEventOtherRuns otherRunsEvent = evnt as IntegrationEventOtherRuns;
		
		if(evnt.isOk == false || otherRunsEvent == null)
		{
			return;
		}
		
		_platformIntegration.OnOtherRuns();
	}
	
	private void OnLevelUp(IntegrationEvent evnt)
	{
		IntegrationEventLevelup levelUpEvent = evnt as IntegrationEventLevelup;
		
		if(evnt.isOk == false || levelUpEvent == null)
		{
			return;
		}
		_platformIntegration.OnLevelUp(levelUpEvent.level);
	}
	
	private void OnTutorialStep(IntegrationEvent evnt)
	{
		IntegrationEventTutorialStep tutorialStepEvent = evnt as IntegrationEventTutorialStep;
		
		if(evnt.isOk == false || tutorialStepEvent == null)
		{
			return;
		}
		
		_platformIntegration.OnTutorialStep(tutorialStepEvent.tutorialId, tutorialStepEvent.stepId, tutorialStepEvent.isFin);
	}
	
	private void OnPay(IntegrationEvent evnt)
	{
		IntegrationEventPay paymentEvent = evnt as IntegrationEventPay;
		
		// Here the cast result is null-checked before isOk is read, so a non-pay event exits
		// without its fields being touched.
		if(paymentEvent == null || paymentEvent.isOk == false)
		{
			return;
		}
		
		_platformIntegration.OnPay(paymentEvent.packageName, paymentEvent.price, paymentEvent.amount, paymentEvent.isFirstPay);
	}

	/// <summary>
	/// Listener target for AUTH and POST. The integration argument is not used, and any other event
	/// type falls through the switch untouched.
	/// </summary>
	private void IntegrationCallback(IIntegration integration, IntegrationEvent evnt)
	{
		switch(evnt.typeEvent)
		{
		case IntegrationEventType.AUTH:
			OnSocialNetworkConnect(evnt);
			break;
		case IntegrationEventType.POST:
			OnSocialNetworkPost(evnt);
			break;
		}
	}
	
	private void OnSocialNetworkConnect(IntegrationEvent evnt)
	{
		IntegrationEventAuth authEvent = evnt as IntegrationEventAuth;
		
		if(evnt.isOk == false || authEvent == null)
		{
			return;
		}
		
		_platformIntegration.OnSocialNetworkConnect(authEvent.snName);
	}
	
	private void OnSocialNetworkPost(IntegrationEvent evnt)
	{
		IntegrationEventPost postEvent = evnt as IntegrationEventPost;
		
		if(evnt.isOk == false || postEvent == null)
		{
			return;
		}
		
		_platformIntegration.OnSocialNetworkPost(postEvent.snName);
	}
	
	private void CreateInterface()
	{
		_platformIntegration = new FlurryIntegrationAndroid();
	}
}
