/*
 * Forwards two kinds of integration events to an AppsFlyer wrapper: a finished tutorial with id 6,
 * and a first payment. Init creates the wrapper and starts it. OnEvent sends each event to a
 * handler by its type. Each handler drops failed, mistyped or non-qualifying events, and also any
 * event that arrives before Init has created the wrapper.
 */
using System.Collections.Generic;
using evbenia.integrations;

public sealed class AppsFlyerIntegration : IIntegration
{
	private IAppsFlyerIntegration _platformIntegration;
	private HashSet<IntegrationEventType> _listEventProcessing;
	
	public AppsFlyerIntegration()
	{
		// Only these two types are listed, and OnEvent ignores any other type.
		_listEventProcessing = new HashSet<IntegrationEventType> 
		{ 
			IntegrationEventType.TUTORIAL_STEP,
			IntegrationEventType.PAY
		};
	}
	
	public override HashSet<IntegrationEventType> ProcessingEvents()
	{
		return _listEventProcessing;
	}
	
	public override bool Init()
	{
		CreateInterface();
		
		bool initManager = false;
		
		if (_platformIntegration != null)
		{
			initManager = _platformIntegration.Init();
		}
		
		return initManager;
	}
	
	public override void OnEvent(IntegrationEvent evnt)
	{
		switch (evnt.typeEvent)
		{
		case IntegrationEventType.TUTORIAL_STEP:
			OnTutorialStep (evnt);
			break;
		case IntegrationEventType.PAY:
			OnPay (evnt);
			break;
		}
	}
	
	private void OnTutorialStep(IntegrationEvent evnt)
	{
		IntegrationEventTutorialStep tutorialEvnt = evnt as IntegrationEventTutorialStep;
		
		if ((!evnt.isOk) || tutorialEvnt == null || _platformIntegration == null || !tutorialEvnt.isFin)
		{
			return;
		}
		
		// Finished tutorials with any other id are not reported.
		if (tutorialEvnt.tutorialId != 6)
		{
			return;
		}
		
		_platformIntegration.TutorialComplete();
	}

	private void OnPay(IntegrationEvent evnt)
	{
		IntegrationEventPay payEvnt = evnt as IntegrationEventPay;
		
		if ((!evnt.isOk) || payEvnt == null || _platformIntegration == null || !payEvnt.isFirstPay)
		{
			return;
		}
		
		_platformIntegration.FirstPay(payEvnt.price);
	}
	
	private void CreateInterface()
	{
		_platformIntegration = new AppsFlyerIntegrationUnity();
	}
}
