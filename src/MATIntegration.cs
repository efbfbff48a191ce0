/*
 * Forwards five game lifecycle events to a platform object. The constructor fixes which event
 * types are handled. Init creates the Android implementation and initializes it. OnEvent sends
 * each event to a handler that checks it and calls one platform method. Every handler silently
 * drops an event that is not ok, is of the wrong concrete type, or arrives before Init has created
 * the platform object.
 */
using System;
using System.Collections.Generic;
using evbenia.integrations;

public sealed class MATIntegration : IIntegration
{
    #region Properties

    /// <summary>
    /// Null until Init runs CreateInterface; each handler checks it, so events delivered before
    /// Init are ignored.
    /// </summary>
    private IMATIntegration _platformIntegration;
    private HashSet<IntegrationEventType> _listEventProcessing;

    #endregion


    #region Constructors

    public MATIntegration()
    {
        HashSet<IntegrationEventType> _lsit = new HashSet<IntegrationEventType>();
        _lsit.Add(IntegrationEventType.FIRST_RUN);
        _lsit.Add(IntegrationEventType.OTHER_RUNS);
        _lsit.Add(IntegrationEventType.GAME_AUTH);
        _lsit.Add(IntegrationEventType.TUTORIAL_STEP);
        _lsit.Add(IntegrationEventType.PAY);

        // ProcessingEvents returns this same set instance, so a caller that changes it changes
        // what this integration reports.
        _listEventProcessing = _lsit;
    }

	#endregion


	#region IIntagration

	/** При инициализации подписываемся на события сожетов*/
	public override HashSet<IntegrationEventType> ProcessingEvents()
	{
		return _listEventProcessing;
	}

	/** Инициализация */
	public override bool Init()
	{
		this.CreateInterface();

		Boolean result = false;
		if (_platformIntegration != null)
		{
			// CreateInterface always assigns a new object just before this, so the result is the
			// platform's own Init result.
			result = _platformIntegration.Init();
		}

		return result;
	}

	/** Обработка событий */
	public override void OnEvent(IntegrationEvent evnt)
	{
		// Event types other than the five registered ones fall through the switch and are ignored.
		switch (evnt.typeEvent)
		{
			case IntegrationEventType.FIRST_RUN:
				OnFirstRun(evnt);
				break;

			case IntegrationEventType.OTHER_RUNS:
				OnOtherRuns(evnt);
				break;

			case IntegrationEventType.GAME_AUTH:
				OnGameAuth(evnt);
				break;

			case IntegrationEventType.TUTORIAL_STEP:
				OnTutorialStep(evnt);
				break;

			case IntegrationEventType.PAY:
				OnPay(evnt);
				break;
		}
	}


	/** Событие перез запуска игры*/
	private void OnFirstRun(IntegrationEvent evnt)
	{
		IntegrationEventFirstRun firstRunEvnt = evnt as IntegrationEventFirstRun;

		if (!evnt.isOk || firstRunEvnt == null) return;
		if (_platformIntegration == null) return;

		_platformIntegration.FirstRun();
	}


	/** Событие запуска игры*/
	private void OnOtherRuns(IntegrationEvent evnt)
	{
		IntegrationEventOtherRuns otherRunsEvnt = evnt as IntegrationEventOtherRuns;

		if (!evnt.isOk || otherRunsEvnt == null) return;
		if (_platformIntegration == null) return;

		_platformIntegration.OtherRuns();
	}


	/** Событие, определения userId*/
	private void OnGameAuth(IntegrationEvent evnt)
	{
		IntegrationEventGameAuth gameAuthEvnt = evnt as IntegrationEventGameAuth;

		if (!evnt.isOk || gameAuthEvnt == null) return;
		if (_platformIntegration == null) return;

		_platformIntegration.SetUserId(gameAuthEvnt.userId);
	}


	/** Событие, выполнили обучения*/
	private void OnTutorialStep(IntegrationEvent evnt)
	{
		IntegrationEventTutorialStep tutorialEvnt = evnt as IntegrationEventTutorialStep;

		if (!evnt.isOk || tutorialEvnt == null) return;
		if (_platformIntegration == null) return;

		// Only a finished step of tutorial id 6 reports completion; unfinished steps and other
		// tutorials are dropped.
		if (!tutorialEvnt.isFin) return;
		if (tutorialEvnt.tutorialId != 6) return;  // неведомая константа для обозначения - тутор закончен

		_platformIntegration.TutorialComplete();
	}


	/** Событие, покупка в донат магазине*/
	private void OnPay(IntegrationEvent evnt)
	{
		IntegrationEventPay payEvnt = evnt as IntegrationEventPay;

		if (payEvnt == null || !payEvnt.isOk) return;
		if (_platformIntegration == null) return;

		// Only the first payment is reported; later purchases stop here.
		if (!payEvnt.isFirstPay) return;

		_platformIntegration.FirstPay();
	}
	#endregion


	#region Methods

	private void CreateInterface() 
	{
		// Runs on every Init, so a repeated Init replaces the previous platform object.
		_platformIntegration = new MATIntegrationAndroid();
	}
	#endregion
}
