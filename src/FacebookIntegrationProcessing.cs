/*
 * Turns game integration events into Facebook output: Open Graph action posts built by
 * createOGLink and sent through FacebookIntegration.GraphRequest, and app events logged through
 * LogAppEvent and LogPurchase. FacebookIntegration.OnEvent hands every event to processEvens,
 * which drops failed events and dispatches by type. Each handler casts the event to its own class,
 * looks up display names in the game's storages and localizes them for the post caption. The
 * instance is created on first access to Get.
 */
using System.Collections.Generic;
using UnityEngine;
using evbenia;
using evbenia.integrations;

public sealed class FacebookIntegrationProcessing
{
    /// <summary>
    /// Open Graph namespace placed before every action name in the paths built by createOGLink.
    /// </summary>
    private const string NAMESPACE = "runningshadow";

    private static FacebookIntegrationProcessing _instance;
    
    /// <summary>
    /// Object page that every Open Graph post points to; createOGLink appends its query to this
    /// address.
    /// </summary>
    private string OG_URL = DRNetworkClient.URL_DOMAIN+"pub/fbog.php";
    
    private FacebookIntegrationProcessing()
    {
    }
    
    public static FacebookIntegrationProcessing Get
    {
        get
        {
            if(_instance == null)
            {
                _instance = new FacebookIntegrationProcessing();
            }
            return _instance;
        }
    }
    
    /// <summary>
    /// Events with isOk false are dropped here, so the handlers below see only successful ones;
    /// types without a case, such as COLLECTION_FIN, are ignored.
    /// </summary>
    public void processEvens(IntegrationEvent evnt)
    {
        if(!evnt.isOk)
        {
            return;
        }
        switch(evnt.typeEvent)
        {
        case IntegrationEventType.FIRST_RUN:
            FacebookIntegration.Get.PublishInstall();
            break;
        case IntegrationEventType.LEVEL_UP:
            PostLevelUp(evnt);
            break;
        case IntegrationEventType.UNLOCK_LOCATION:
            PostUnlockLocation(evnt);
            break;
        case IntegrationEventType.COLLECTION:
            PostCollection(evnt);
            break;
        case IntegrationEventType.BUY_IN_WARDROBE:
            PostBuyInWardrobe(evnt);
            break;
        case IntegrationEventType.TUTORIAL_STEP:
            PostTutorialStep(evnt);
            break;
        case IntegrationEventType.QUEST_COMPLETE:
            PostQuestComplete(evnt);
            break;
        case IntegrationEventType.ACHIVEMENT:
            PostAchievement(evnt);
            break;
        case IntegrationEventType.PAY:
            PostPay(evnt);
            break;
        }
    }
    
    public void PostLevelUp(IntegrationEvent evnt)
    {
        IntegrationEventLevelup eventEvnt = evnt as IntegrationEventLevelup;
        
        // The level number serves as both caption and ref of the reach-level post, and also as the
        // fb_level value of the app event.
        string eventValue = eventEvnt.level.ToString();
        string url = createOGLink("reach",
                                  "level",
                                  eventValue,
                                  eventValue);
        
        FacebookIntegration.Get.GraphRequest(url);

        Dictionary<string,object> parameters = new Dictionary<string, object>();
        parameters["fb_level"] = eventValue;
        FacebookIntegration.Get.LogAppEvent("fb_mobile_level_achieved",0,parameters);
    }
    public void PostUnlockLocation(IntegrationEvent evnt)
    {
        int locationId = (evnt as IntegrationEventUnlockLocation).locationId;
        // The caption is the localized title of the unlocked location, while the ref is its id.
        string locationName = LocalizationStorage.text(LocationsStorage.Get.getLocation(locationId).title);
        
        string eventValue = locationId.ToString();
        string url = createOGLink("unlock",
                                  "location",
                                  locationName,
                                  eventValue);
        FacebookIntegration.Get.GraphRequest(url);
    }

    public void PostCollection(IntegrationEvent evnt)
    {
        IntegrationEventCollection eventCollection = (IntegrationEventCollection)evnt;
        // A finished set posts "assemble collection" with the set's title and id; a single item
        // posts "get collection_item" with the item's title and id.
        string collectionName = (eventCollection.isFin ? SetStorage.Get.getSet(eventCollection.setId).title : ArtikulsStorage.Get.artikul(eventCollection.artikulId).title);
        collectionName = LocalizationStorage.text(collectionName);

        string objectName = (eventCollection.isFin ? "collection" : "collection_item");
        int id = (eventCollection.isFin ? eventCollection.setId : eventCollection.artikulId);
        string action = (eventCollection.isFin ? "assemble" : "get");

        string url = createOGLink(action,
                                  objectName,
                                  collectionName,
                                  id.ToString());
        FacebookIntegration.Get.GraphRequest(url);
    }

    public void PostBuyInWardrobe(IntegrationEvent evnt)
    {
        int artikulId = (evnt as IntegrationEventBuyInWardrobe).artikulId;
        string supplyName = LocalizationStorage.text(ArtikulsStorage.Get.artikul(artikulId).title);
    
        string url = createOGLink("get",
                                  "equipment",
                                  supplyName,
                                  artikulId.ToString());

        FacebookIntegration.Get.GraphRequest(url);
    }
    
    public void PostTutorialStep(IntegrationEvent evnt)
    {
        IntegrationEventTutorialStep eventTutorialStep = (IntegrationEventTutorialStep)evnt;

        Dictionary<string,object> parameters = new Dictionary<string, object>();

        // A completion with fb_success is logged only on the tutorial's final step. The per-step
        // tutor_step event below is logged for every step, after the dictionary is cleared so that
        // no completion keys carry over.
        if(eventTutorialStep.isFin)
        {
            parameters["fb_content_id"] = eventTutorialStep.tutorialId;
            parameters["fb_success"] = true;
            FacebookIntegration.Get.LogAppEvent("fb_mobile_tutorial_completion",0,parameters);
        }

        parameters.Clear();
        parameters["tutor_step"] = eventTutorialStep.stepId;
        parameters["tutor_id"] = eventTutorialStep.tutorialId;
        FacebookIntegration.Get.LogAppEvent("tutor_step",0,parameters);
    }
    
    public void PostQuestComplete(IntegrationEvent evnt)
    {
        int questId = (evnt as IntegrationEventQuestComplete).questId;
        
        // The caption is the localized name of the NPC who gives the quest, not a quest title,
        // while the ref is the quest id.
        QuestCharacterData characterData = QuestCharacterStorage.Get.getCharacter(QuestsStorage.Get.getQuest(questId).npcId);
        string characterName = LocalizationStorage.text(characterData.title);

        string url = createOGLink("complete",
                                  "quest",
                                  characterName,
                                  questId.ToString());
        
        FacebookIntegration.Get.GraphRequest(url);

        Dictionary<string,object> parameters = new Dictionary<string, object>();
        parameters["quest_id"] = questId;
        FacebookIntegration.Get.LogAppEvent("quest_done",0,parameters);

    }
    
    public void PostAchievement(IntegrationEvent evnt)
    {
        IntegrationEventAchivement eventAchivement = (IntegrationEventAchivement)evnt;
        // Only unlock events are posted; other achievement process types are ignored.
        if(eventAchivement.processType != ACHIVEMENT_PROCESS_TYPE.UNLOCK)
        {
            return;
        }
        
        string url = createOGLink("reach",
                                  "achivement",
                                  LocalizationStorage.text(eventAchivement.caption),
                                  eventAchivement.achivmentRefId.ToString());
        FacebookIntegration.Get.GraphRequest(url);
    }
    
    public void PostPay(IntegrationEvent evnt)
    {
        IntegrationEventPay eventPay = (IntegrationEventPay)evnt;
        if(!eventPay.isOk)
        {
            return;
        }

        // One payment produces three records: an fb_mobile_purchase event valued at the price, a
        // standard purchase log, and an fb_mobile_spent_credits event that reuses the cleared
        // dictionary with only the content keys.
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["fb_num_items"] = eventPay.amount;
        parameters["fb_content_type"] = "item";
        parameters["fb_content_id"] = eventPay.paymentId;
        parameters["fb_currency"] = eventPay.inAppCurrencyISOCode;
        FacebookIntegration.Get.LogAppEvent("fb_mobile_purchase", eventPay.price, parameters);

        FacebookIntegration.Get.LogPurchase(eventPay.price, eventPay.inAppCurrencyISOCode);

        parameters.Clear();
        parameters["fb_content_type"] = "item";
        parameters["fb_content_id"] = eventPay.paymentId;
        FacebookIntegration.Get.LogAppEvent("fb_mobile_spent_credits", eventPay.price, parameters);
    }
    
    /// <summary>
    /// Escapes the whole object URL so its own '?' and '&amp;' stay inside a single query value of
    /// the Graph path. For example, action "reach", object "level" and value "5" give
    /// "/me/runningshadow:reach?level=" followed by the escaped form of OG_URL +
    /// "?object=level&amp;caption=5&amp;ref=5&amp;lang=" and the game language.
    /// </summary>
    private string createOGLink(string action, string objectName, string caption, string value)
    {
        string url = WWW.EscapeURL(string.Format("{0}?object={1}&caption={2}&ref={3}&lang={4}", OG_URL,
                                                             objectName,
                                                             caption,
                                                             value,
                                                             GameInfo.Get.lang));

        string finalUrl = string.Format("/me/{0}:{1}?{2}={3}",NAMESPACE, action, objectName, url);

        return(finalUrl);
    }
}
