/*
 * Connects offer-video SDK callbacks to the game: it logs each result, credits coins and records
 * the watched video, toggles offer availability in the bank window, and mutes audio while a video
 * plays. ShowVideoOffer mutes music and sound, and OnSPBrandEngageResultReceived later restores
 * them from the player's settings. Init always reports success, ProcessingEvents hands back the
 * class's own event set, and OnEvent has an empty body.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using evbenia.integrations;

public sealed class SponsorPayIntegration : IIntegration
{
    #region Properties
    private static SponsorPayIntegration _instance;
    private String appId = "YOUR_SPONSORPAY_APP_ID";
    private String securityToken = "YOUR_SPONSORPAY_SECURITY_TOKEN";

    /// <summary>
    /// Returned by reference from ProcessingEvents, and nothing in this class adds to it, so it
    /// stays empty unless a caller changes the returned set.
    /// </summary>
    private HashSet<IntegrationEventType> _listEventProcessing = new HashSet<IntegrationEventType>();

    #endregion


    #region Constructors

    public SponsorPayIntegration() 
    {
        // Each construction overwrites the static field, so it holds the most recently created
        // instance.
        _instance = this;
    }
	#endregion


	#region IIntagration

	public override HashSet<IntegrationEventType> ProcessingEvents()
    {
		return _listEventProcessing; 
	}

	public override bool Init()
	{
		return true;
	}

    public void OnNativeExceptionReceivedFromSDK(string message)
    {
        UnityEngine.Debug.Log("Sponsor pay | Exception: " + message);
    }

    public void OnSPDeltaOfCoinsReceived(double deltaOfCoins, string lastTransactionId)
    {
        UnityEngine.Debug.Log("Sponsor pay | Adding "+ deltaOfCoins + " coins");
        // The int cast drops any fraction, so 2.9 coins becomes 2, and that truncated amount goes
        // to both the money add and VideoWatched.
        player.PlayerMoney.Get.AddRealMoney((int)deltaOfCoins,false);
        OfflineNetworkEventManager.Get.VideoWatched((int)deltaOfCoins, lastTransactionId);
    }

    public void OnSPBrandEngageResultReceived(string message)
    {
        UnityEngine.Debug.Log("Sponsor pay | Get request from engage");
        
        // Only "CLOSE_FINISHED" and "CLOSE_ABORTED" keep isOk true; "ERROR" and any other string
        // clear it.
        bool isOk = true;
        
        if (message == "ERROR")
        {
            UnityEngine.Debug.Log("Sponsor pay | Error during offer show");
            isOk = false;
        }
        else if (message == "CLOSE_FINISHED")
        {
            UnityEngine.Debug.Log("Sponsor pay | Video watched. Coins request!");
        }
        else if (message == "CLOSE_ABORTED")
        {
            UnityEngine.Debug.Log("Sponsor pay | Offer did not show to the end");
        } 
        else 
        {
            UnityEngine.Debug.Log("Sponsor pay | Strange error " + message);
            isOk = false;
        }

        // ShowVideoOffer muted the game; any result ends the offer.
        AudioManager.SetMusicMute(!player.PlayerSettings.IsMusicOn);
        AudioManager.SetSoundMute(!player.PlayerSettings.IsSoundOn);

        if (isOk)
        {
            UnityEngine.Debug.Log("Sponsor pay | Video Ended Showing");
            // Offers are marked unavailable only after a normal close; after an error the bank
            // window flag keeps its previous value.
            BankWindow.SetOffersAvailible(false);
        }



    }

    public void OnSPBrandEngageResponseReceived(bool offersAvailable)
    {
        if (offersAvailable == true)
        {
            BankWindow.SetOffersAvailible(true);
        }
        else
        {
            BankWindow.SetOffersAvailible(false);
            UnityEngine.Debug.Log("Sponsor pay | No offers available!");
        }
    }

    public void OnSPBrandEngageErrorReceived(string message)
    {
        UnityEngine.Debug.Log("Sponsor pay | Cannot engage brand: " + message);
    }

    public static void RequestOfferVideoAvailible()
    {
        UnityEngine.Debug.Log("Sponsor pay | Requesting availible videos");
    }

    public static void ShowVideoOffer()
    {
        UnityEngine.Debug.Log("Sponsor pay | Video Started Showing");
        // The restore does not simply unmute; it reapplies the player's saved music and sound
        // settings.
        AudioManager.SetMusicMute(true);
        AudioManager.SetSoundMute(true);
    }

    /** Обработка событий */
    public override void OnEvent(IntegrationEvent evnt)
	{
	}
	#endregion
}
