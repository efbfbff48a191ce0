/*
 * Sends completed payments to an Android analytics bridge. Only PAY is handled: Init creates the
 * bridge, and OnPay drops events that fail the cast, have isOk false, or arrive before Init.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using evbenia.integrations;

public class GoogleAnalIntegraation : IIntegration
{
	private IGoogleAnalIntegration _platformIntegration;

	private HashSet<IntegrationEventType> _listEventProcessing;

	public GoogleAnalIntegraation()
	{
		HashSet<IntegrationEventType> tempList = new HashSet<IntegrationEventType>();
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
		
		return result;
	}

	public override void OnEvent (IntegrationEvent evnt)
	{
		// Event types other than PAY are ignored.
		switch(evnt.typeEvent)
		{
		case IntegrationEventType.PAY:
			OnPay(evnt);
			break;
		}
	}

	private void OnPay(IntegrationEvent evnt)
	{
		IntegrationEventPay paymentEvent = evnt as IntegrationEventPay;
		
		if(paymentEvent == null || paymentEvent.isOk == false || _platformIntegration == null)
		{
			return;
		}

		_platformIntegration.Pay(paymentEvent.paymentId, "Google play store", Convert.ToDouble(paymentEvent.amount), 0.0, Convert.ToDouble(paymentEvent.price), paymentEvent.inAppCurrencyISOCode, paymentEvent.isFirstPay);
	}

	private void CreateInterface()
	{
		_platformIntegration = new GoogleAnalIntegrationAndroid();
	}
}
