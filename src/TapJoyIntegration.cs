/*
 * Connects an offer-wall SDK at Init and keeps game audio muted while its views are open. Init
 * passes the logging flag, the callback object name and the device udid as user id, then
 * subscribes the connect and view handlers. The class handles no integration events: its event set
 * is empty and OnEvent does nothing.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using evbenia.integrations;

public sealed class TapJoyIntegration : IIntegration
{
    #region Params

    static string ENABLE_LOGGING_ANDROID = "enable_logging";

    #endregion

    #region Properties
    private String appId = "YOUR_TAPJOY_APP_ID";
    private String secret = "YOUR_TAPJOY_SECRET_KEY";

    private HashSet<IntegrationEventType> _listEventProcessing = new HashSet<IntegrationEventType>();

    #endregion


    #region Constructors

    public TapJoyIntegration()
    {
    }
	#endregion


	#region IIntagration

	public override HashSet<IntegrationEventType> ProcessingEvents()
    {
		return _listEventProcessing; 
	}

    public override bool Init()
    {
        Dictionary<string, object> flags = new Dictionary<string, object>();
        flags.Add(ENABLE_LOGGING_ANDROID, true);
        TapjoyPlugin.SetCallbackHandler("TapJoyPlugin");
        TapjoyPlugin.RequestTapjoyConnect(appId,
                                          secret,
                                          flags);

        TapjoyPlugin.SetUserID(evbenia.plugins.DeviceInfo.Get.udid);

        // Успех
        TapjoyPlugin.connectCallSucceeded += HandleTapjoyConnectSuccess;
        // Провал
        TapjoyPlugin.connectCallFailed += HandleTapjoyConnectFailed;

        // Handlers are attached on every Init, so calling Init twice subscribes each of them
        // twice.
        TapjoyPlugin.viewOpened += HandleViewOpened;
        TapjoyPlugin.viewClosed += HandleViewClosed;

        // Returns true without waiting for the connect result, which arrives only in the handlers.
        return true;
	}

    public void HandleTapjoyConnectSuccess()
    {
        Debug.Log("Tap Joy: Successfully connected.");
    }


    public void HandleTapjoyConnectFailed()
    {
        Debug.Log("Tap Joy: Connect failed.");
    }

    public void HandleViewOpened(TapjoyViewType viewType)
    {
        Debug.Log("Tap Joy: HandleViewOpened");
        AudioManager.SetMusicMute(true);
        AudioManager.SetSoundMute(true);
    }

    public void HandleViewClosed(TapjoyViewType viewType)
    {
        Debug.Log("Tap Joy: HandleViewClosed");
        // Restores audio from player settings rather than simply unmuting, so a mute the player
        // chose stays in place.
        AudioManager.SetMusicMute(!player.PlayerSettings.IsMusicOn);
        AudioManager.SetSoundMute(!player.PlayerSettings.IsSoundOn);
    }

    public static void ShowOfferWindow()
    {
        TapjoyPlugin.ShowOffers();
    }

    /** Обработка событий */
    public override void OnEvent(IntegrationEvent evnt)
	{
	}
	#endregion
}
