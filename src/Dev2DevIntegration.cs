/*
 * Forwards game analytics to the devtodev SDK. Level-ups, final tutorial steps, real-money
 * payments and in-game item purchases arrive through OnEvent, are unpacked from their typed event
 * classes and are reported through DevToDevSDK calls. Init must run first: it creates the Android
 * platform helper, publishes the instance through Get, subscribes to AUTH events when the helper
 * starts, and initializes the SDK with the key pair chosen for the device. Purchase receipt checks
 * go through the same helper, and application focus and quit begin and end SDK sessions.
 */
using System.Security.Cryptography;
using System.Collections.Generic;
using evbenia.integrations;
using evbenia.plugins;

public sealed class Dev2devIntegration : IIntegration
{
    /// <summary>
    /// Android TV devices report under their own app id and key pair, chosen once when the instance
    /// is built; both fields feed only DevToDevSDK.Initialize in Init.
    /// </summary>
    private readonly string _publicKey = DeviceInfo.Get.IsAndroidTV ? "DEVTODEV_TV_APP_ID" : "DEVTODEV_APP_ID";
    private readonly string _secretKey = DeviceInfo.Get.IsAndroidTV ? "DEVTODEV_TV_SECRET_KEY" : "DEVTODEV_SECRET_KEY";

    private IDev2DevPlatform _platformIntegration;
    /// <summary>
    /// Event types this integration asks to receive; ProcessingEvents returns this same set, and it
    /// matches the cases handled in OnEvent.
    /// </summary>
    private HashSet<IntegrationEventType> _listEventProcessing;

    /// <summary>
    /// Set in Init rather than in the constructor, so Get returns null until Init has run.
    /// </summary>
    static private Dev2devIntegration _instance;

    public static Dev2devIntegration Get
    {
        get{ return _instance; }
    }

    public Dev2devIntegration()
    {
        HashSet<IntegrationEventType> temp = new HashSet<IntegrationEventType>();
        temp.Add(IntegrationEventType.LEVEL_UP);
        temp.Add(IntegrationEventType.TUTORIAL_STEP);
        temp.Add(IntegrationEventType.PAY);
        temp.Add(IntegrationEventType.BUY_ITEM);
        _listEventProcessing = temp;
    }

    /// <summary>
    /// Maps the network names carried by auth events to SDK network values; any other name,
    /// including null, yields null.
    /// </summary>
    private DevToDevSocialNetwork StringToDevToDevSocialNetwork(string networkName)
    {
        if(networkName == IntegrationEventAuth.SN_FACEBOOK)
        {
            return DevToDevSocialNetwork.Facebook;
        }
        else if(networkName == IntegrationEventAuth.SN_TWITTER)
        {
            return DevToDevSocialNetwork.Twitter;
        }
        else if(networkName == IntegrationEventAuth.SN_GPLUS)
        {
            return DevToDevSocialNetwork.GooglePlus;
        }
        else if(networkName == IntegrationEventAuth.SN_VK)
        {
            return DevToDevSocialNetwork.Vk;
        }

        return null;
    }

    public override HashSet<IntegrationEventType> ProcessingEvents()
    {
        return _listEventProcessing;
    }

    public override bool Init()
    {
        // Must come before the null check below, because it is the only place _platformIntegration
        // is assigned; without it Init would report failure.
        CreateInterface();

        _instance = this;

        bool isOk = false;
        if(_platformIntegration != null)
        {
            isOk = _platformIntegration.Init();
        }

        // The AUTH listener is added only when the platform helper started, but the SDK below is
        // initialized either way, and the returned flag reflects only the helper.
        if(isOk)
        {
            IntegrationsManager.Get.AddListener(IntegrationEventType.AUTH,IntegrationCallback);
        }

        DevToDevSDK.Initialize(_publicKey, _secretKey);
        DevToDevSDK.SetActiveLog(true);
        return(isOk);
    }
    
    /// <summary>
    /// Starts an SDK session on every focus change, whatever focusStatus holds.
    /// </summary>
    public override void OnApplicationFocus(bool focusStatus)
    {
        DevToDevSDK.StartSession();
    }
    
    public override void OnApplicationQuit()
    {        
        DevToDevSDK.EndSession();
    }

    /// <summary>
    /// With no platform helper every receipt is accepted; otherwise the helper's verdict is
    /// returned unchanged.
    /// </summary>
    public bool InAppRealMoneyPurchaseValidate(string receipt, string signature)
    {
        if(_platformIntegration != null)
        {
            return(_platformIntegration.InAppRealMoneyPurchaseValidate(receipt, signature));
        }

        return(true);
    }

    /// <summary>
    /// Receives events from IntegrationsManager once Init has subscribed it; only AUTH is acted on.
    /// </summary>
    private void IntegrationCallback(IIntegration integration, IntegrationEvent evnt)
    {
        switch(evnt.typeEvent)
        {
        case IntegrationEventType.AUTH:
            OnSocialNetworkConnect(evnt);
             break;
        }
    }

    public override void OnEvent(IntegrationEvent evnt)
    {
        switch(evnt.typeEvent)
        {
        case IntegrationEventType.LEVEL_UP:
            OnLevelup(evnt);
            break;
        case IntegrationEventType.TUTORIAL_STEP: 
            OnTutorialComplete(evnt);
            break;
        case IntegrationEventType.PAY: 
            OnInAppRealMoneyPurchase(evnt);
            break;
        case IntegrationEventType.BUY_ITEM:
            OnBuyItem(evnt);
            break;
        }
    }

    private void OnSocialNetworkConnect(IntegrationEvent evnt)
    {
        IntegrationEventAuth eventAuth = evnt as IntegrationEventAuth;
        // Failed logins and events of another class are not reported.
        if(!evnt.isOk || eventAuth == null)
        {
            return;
        }

        DevToDevSDK.SocialNetworkConnect(StringToDevToDevSocialNetwork(eventAuth.snName));
    }

    private void OnTutorialComplete(IntegrationEvent evnt)
    {
        IntegrationEventTutorialStep eventTutorialStep = evnt as IntegrationEventTutorialStep;
        // Only the final step of a tutorial (isFin) is reported, as a single Completed event;
        // earlier steps are dropped.
        if(!evnt.isOk || eventTutorialStep == null || !eventTutorialStep.isFin)
        {
            return;
        }

      DevToDevSDK.Tutorial(DevToDevTutorial.Completed);
    }

    private void OnInAppRealMoneyPurchase(IntegrationEvent evnt)
    {
        IntegrationEventPay eventPay = evnt as IntegrationEventPay;
        if(!eventPay.isOk || eventPay == null)
        {
            return;
        }
        DevToDevSDK.RealPayment(eventPay.paymentId, eventPay.price, eventPay.packageName, eventPay.inAppCurrencyISOCode);
    }

    private void OnLevelup(IntegrationEvent evnt)
    {
        IntegrationEventLevelup eventLevelup = evnt as IntegrationEventLevelup;
        if(!evnt.isOk || eventLevelup == null)
        {
            return;
        }

        DevToDevSDK.Level(eventLevelup.level);
    }

    private void OnBuyItem(IntegrationEvent evnt)
    {
        IntegrationEventBuyItem eventBuyItem = evnt as IntegrationEventBuyItem;
        if(!evnt.isOk || eventBuyItem == null)
        {
            return;
        }

        // Items unknown to ArtikulsStorage are skipped, because the report needs their localized
        // title.
        ArtikulData artikulData = ArtikulsStorage.Get.artikul(eventBuyItem.itemId);
        if(artikulData == null)
        {
            return;
        }

        UnityEngine.Debug.Log(string.Format("{0} {1} {2} {3} {4}",LocalizationStorage.text(artikulData.title),
                                            eventBuyItem.type.ToString(),
                                            eventBuyItem.count,
                                            (float)eventBuyItem.price,
                                            eventBuyItem.currency));
        // Sends the localized item title, the purchase type name, count, price and currency; the
        // log line above prints the same values.
        DevToDevSDK.InGamePurchase(LocalizationStorage.text(artikulData.title),
                                   eventBuyItem.type.ToString(),
                                   eventBuyItem.count,
                                   eventBuyItem.price,
                                   eventBuyItem.currency);
    }

    /// <summary>
    /// Always picks the Android helper; Init depends on this running before it checks the helper.
    /// </summary>
    private void CreateInterface()
    {
        _platformIntegration = new IDev2DevAndroid();
    }
}
