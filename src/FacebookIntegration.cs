/*
 * Connects the game to the Facebook SDK: it logs the user in and out, posts Graph API actions,
 * records app events and purchases, and claims rewards from deep links. Init starts the SDK and,
 * in its callback, marks the integration ready, copies the logged-in Facebook user id into the
 * saved user and fetches any deep link. OnDeepLink keeps a reward link only if it targets the game
 * server's host. OpenDeepLinkUrl then runs the LoadDeepLinkUrl coroutine, which signs the link's
 * four parameters with the user id and requests it. Incoming game events are handed to
 * FacebookIntegrationProcessing, which calls back into GraphRequest and LogAppEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook;
using evbenia;
using evbenia.integrations;

public sealed class FacebookIntegration : ISocialNetwork
{
    /// <summary>
    /// Query key whose value in the deep link is the reward URL to open.
    /// </summary>
    public const string DEEP_LINK_GET_REWARD_TARGET_URL_KEY = "target_url";
    public const string DEEP_LINK_GET_REWARD = "get_reward.php";
    /// <summary>
    /// Parameter names searched for in the reward URL; their values enter the request signature in
    /// the order par1 to par4.
    /// </summary>
    public const string DEEP_LINK_GET_REWARD_PARAM_ARTIKUL_ID = "par1";
    public const string DEEP_LINK_GET_REWARD_PARAM_ARTIKUL_CNT = "par2";
    public const string DEEP_LINK_GET_REWARD_PARAM_MONEY_TYPE = "par3";
    public const string DEEP_LINK_GET_REWARD_PARAM_MONEY_CNT = "par4";
    /// <summary>
    /// Markers searched for in the reward server's reply to decide which info window to show.
    /// </summary>
    public const string DEEP_LINK_GET_REWARD_RESPONCE_CODE_NO_URL = "code:1";
    public const string DEEP_LINK_GET_REWARD_RESPONCE_CODE_ALREADY_RECEIVED = "code:2";
    public const string DEEP_LINK_GET_REWARD_SECRET = "DEEP_LINK_REWARD_SECRET";

    private static FacebookIntegration _instance;
    private HashSet<IntegrationEventType> _listEventProcessing;
    /// <summary>
    /// Becomes true only inside the FB.Init callback; PublishInstall, LogAppEvent and LogPurchase
    /// do nothing until then.
    /// </summary>
    private bool _isInited = false;
    
    public FacebookIntegration()
    {
        HashSet<IntegrationEventType> temp = new HashSet<IntegrationEventType>();

        temp.Add(IntegrationEventType.FIRST_RUN);
        temp.Add(IntegrationEventType.LEVEL_UP);
        temp.Add(IntegrationEventType.QUEST_COMPLETE);
        temp.Add(IntegrationEventType.ACHIVEMENT);
        temp.Add(IntegrationEventType.COLLECTION);
        temp.Add(IntegrationEventType.TUTORIAL_STEP);
        temp.Add(IntegrationEventType.UNLOCK_LOCATION);
        temp.Add(IntegrationEventType.BUY_IN_WARDROBE);
        temp.Add(IntegrationEventType.COLLECTION_FIN);
        temp.Add(IntegrationEventType.PAY);

        _listEventProcessing = temp;

        // The constructor, not Init, publishes the instance, so Get works as soon as the object
        // exists.
        _instance = this;
    }

    /// <summary>
    /// Reward URL waiting to be claimed. OnDeepLink, OpenDeepLinkUrl and the coroutine share it,
    /// and it is cleared only after a successful request.
    /// </summary>
    private static string _deepLinkUrl = string.Empty;
    
    public static FacebookIntegration Get
    {
        get{ return _instance; }
    }
    
    public override void OnEvent(IntegrationEvent evnt)
    {
        FacebookIntegrationProcessing.Get.processEvens(evnt);
    }
    
    public override bool Init()
    {
        FB.Init(()=>
                {
                    _isInited = true;
                    
                    Debug.Log("FacebookIntegration|Init. Is user logged in? : "+FB.IsLoggedIn);
                    
                    // The Facebook id is stored only once user storage has loaded; a changed id is
                    // saved and the game state is sent, so the stored account matches the
                    // logged-in user.
                    if(FB.IsLoggedIn && !string.IsNullOrEmpty(FB.UserId) && UserStorage.Get.isStorageLoaded)
                    {
                        if(FB.UserId != UserStorage.Get.currentUser.fbId)
                        {
                            UserStorage.Get.currentUser.fbId = FB.UserId;
                            UserStorage.Get.SaveObject(UserStorage.Get.currentUser);
                            OfflineNetworkEventManager.Get.SendGameState(false);
                        }
                    }

                    // Requested only after the SDK is ready, so a deep link opened at launch
                    // reaches OnDeepLink.
                    FB.GetDeepLink(OnDeepLink);
                },null);

        // Returns true at once; readiness arrives later through the callback.
        return(true);
    }

    /// <summary>
    /// Returns false and leaves any stored link in place when there is no loaded user with a
    /// positive id or no pending link; returns true once the claim coroutine has started.
    /// </summary>
    public static bool OpenDeepLinkUrl()
    {
        //no storage
        if(!UserStorage.Get.isStorageLoaded)
        {
            Debug.Log("OpenDeepLinkUrl UserStorage is not loaded");
            return(false);
        }

        //user is null
        if(UserStorage.Get.currentUser == null)
        {
            Debug.Log("OpenDeepLinkUrl User is NULL");
            return(false);
        }
        
        //no user id
        if(UserStorage.Get.currentUser.userID <= 0)
        {
            Debug.Log("OpenDeepLinkUrl User <= 0: "+UserStorage.Get.currentUser.userID);
            return(false);
        }
        
        //not facebook integration link
        if(string.IsNullOrEmpty(_deepLinkUrl))
        {
            Debug.Log("OpenDeepLinkUrl _deepLinkUrl is empty");
            return(false);
        }

        GameManager.Get.StartCoroutine(LoadDeepLinkUrl());

        return(true);
    }

    
    private static IEnumerator LoadDeepLinkUrl()
    {
        if(UserStorage.Get.currentUser == null)
        {
            yield break;
        }

        int userId = UserStorage.Get.currentUser.userID;
        if(userId <= 0)
        {
            yield break;
        }

        // All four parameters must be present, or the claim stops without sending a request.
        int artikulIdIndex = _deepLinkUrl.IndexOf(DEEP_LINK_GET_REWARD_PARAM_ARTIKUL_ID);
        if(artikulIdIndex < 0)
        {
            Debug.Log("LoadDeepLinkUrl no par1");
            yield break;
        }

        int artikulCntIndex = _deepLinkUrl.IndexOf(DEEP_LINK_GET_REWARD_PARAM_ARTIKUL_CNT);
        if(artikulCntIndex < 0)
        {
            Debug.Log("LoadDeepLinkUrl no par2");
            yield break;
        }

        int moneyTypeIndex = _deepLinkUrl.IndexOf(DEEP_LINK_GET_REWARD_PARAM_MONEY_TYPE);
        if(moneyTypeIndex < 0)
        {
            Debug.Log("LoadDeepLinkUrl no par3");
            yield break;
        }

        int moneyCntIndex = _deepLinkUrl.IndexOf(DEEP_LINK_GET_REWARD_PARAM_MONEY_CNT);
        if(moneyCntIndex < 0)
        {
            Debug.Log("LoadDeepLinkUrl no par4");
            yield break;
        }

        string artikulId = ReadDeepLinkParam(artikulIdIndex, DEEP_LINK_GET_REWARD_PARAM_ARTIKUL_ID);
        string artikulCnt = ReadDeepLinkParam(artikulCntIndex, DEEP_LINK_GET_REWARD_PARAM_ARTIKUL_CNT);
        string moneyType = ReadDeepLinkParam(moneyTypeIndex, DEEP_LINK_GET_REWARD_PARAM_MONEY_TYPE);
        string moneyCnt = ReadDeepLinkParam(moneyCntIndex, DEEP_LINK_GET_REWARD_PARAM_MONEY_CNT);

        // The signature is the MD5 of the secret constant followed by the user id and the four
        // values, joined without separators in par1 to par4 order; for example, user 42 with
        // values 7, 1, gold and 0 hashes the constant followed by "4271gold0".
        string sig = EncryptionHelper.Get.Md5Sum(DEEP_LINK_GET_REWARD_SECRET+userId.ToString()+artikulId+artikulCnt+moneyType+moneyCnt, false);

        // The user id and signature are appended with '&', so the stored URL is expected to carry
        // a query string already.
        WWW www = new WWW(_deepLinkUrl+"&uid="+userId+"&sig="+sig);
        
        Debug.Log("LoadDeepLinkUrl "+_deepLinkUrl);

        // Polls once per frame until the request completes.
        while(!www.isDone)
        {
            yield return null;
        }
        
        if(string.IsNullOrEmpty(www.error))
        {
            Debug.Log("LoadDeepLinkUrl WWW success result : "+www.text);
            // Clearing the link on success keeps the same reward from being requested again; on
            // failure it stays, and a later OpenDeepLinkUrl call can retry it.
            _deepLinkUrl = string.Empty;

            // A reply containing neither marker shows no window.
            if(www.text.IndexOf(DEEP_LINK_GET_REWARD_RESPONCE_CODE_NO_URL) >= 0)
            {
                InfoWindow.Show(InfoWindowParameters.infoWindowsRewardExpired);
            }
            else if(www.text.IndexOf(DEEP_LINK_GET_REWARD_RESPONCE_CODE_ALREADY_RECEIVED) >= 0)
            {
                InfoWindow.Show(InfoWindowParameters.infoWindowsRewardAlreadyReceived);
            }
        }
        else
        {
            Debug.LogError("LoadDeepLinkUrl WWW failed: "+www.error);
            Debug.Log("LoadDeepLinkUrl WWW failed result : "+www.text);
        }
    }

    /// <summary>
    /// Skips the parameter name plus one character for the '=' and reads up to the next '&amp;' or
    /// to the end; for example, in "...?par1=15&amp;par2=3" with par1 found at index i, reading
    /// starts at i+5 and yields "15".
    /// </summary>
    private static string ReadDeepLinkParam(int paramIndex, string paramName)
    {
        string urlPart = _deepLinkUrl.Substring(paramIndex + paramName.Length + 1);
        int ampIndex = urlPart.IndexOf("&");
        string paramValue = (ampIndex < 0 ? urlPart : urlPart.Substring(0, ampIndex));
        if(string.IsNullOrEmpty(paramValue))
        {
            paramValue = string.Empty;
        }

        Debug.Log("LoadDeepLinkUrl "+paramValue);
        return(paramValue);
    }

    /// <summary>
    /// Unescapes the SDK result and takes everything after "target_url=". The result is kept only
    /// when it names the reward script and passes IsGameServerUrl; a kept link is claimed at once
    /// when the user is ready.
    /// </summary>
    public static void OnDeepLink(FBResult result)
    {
        Debug.Log("OnDeepLink result.Text: "+result.Text);

        if(string.IsNullOrEmpty(result.Text))
        {
            return;
        }

        string urlToProcess = WWW.UnEscapeURL(result.Text);

        string pattern = FacebookIntegration.DEEP_LINK_GET_REWARD_TARGET_URL_KEY+"=";
        int ind = urlToProcess.IndexOf(pattern);
        if(ind < 0)
        {
            Debug.Log("OnDeepLink target_url="+" pattern not found");
            return;
        }
        
        string processString = urlToProcess.Substring(ind + pattern.Length);

        if(string.IsNullOrEmpty(processString))
            return;

        if(processString.IndexOf(FacebookIntegration.DEEP_LINK_GET_REWARD) >= 0)
        {
            if(!IsGameServerUrl(processString))
            {
                Debug.Log("OnDeepLink target_url host does not match game server");
                return;
            }

            _deepLinkUrl = processString;
            OpenDeepLinkUrl();
        }
    }

    /// <summary>
    /// Both URLs must parse as absolute. The target must use http or https and have the same host
    /// as DRNetworkClient.URL_DOMAIN, compared ignoring case; ports, paths and the server's own
    /// scheme are not compared.
    /// </summary>
    private static bool IsGameServerUrl(string url)
    {
        Uri target;
        Uri server;
        if(!Uri.TryCreate(url, UriKind.Absolute, out target) || !Uri.TryCreate(DRNetworkClient.URL_DOMAIN, UriKind.Absolute, out server))
        {
            return(false);
        }

        bool isHttp = (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps);
        return(isHttp && string.Equals(target.Host, server.Host, StringComparison.OrdinalIgnoreCase));
    }

    public override void OnApplicationFocus(bool  focusStatus)
    {
        // Activation is logged only when the app gains focus, and only after the SDK is ready.
        if(focusStatus)
        {
            LogAppEvent("fb_mobile_activate_app");
        }
    }
    
    public override HashSet<IntegrationEventType> ProcessingEvents()
    {
        return(_listEventProcessing);
    }
    
    public override bool IsConnected()
    {
        return(FB.IsLoggedIn);
    }
    
    /// <summary>
    /// Returns true when the user is already logged in. Otherwise it starts a login requesting the
    /// listed permissions and returns false, with the outcome arriving later in SessionOpenedEvent.
    /// </summary>
    public override bool Connected()
    {
        if(IsConnected())
        {
            return(true);
        }
        Debug.Log("FacebookIntegration:Connected");
        FB.Login("email,user_photos,user_birthday,publish_actions",SessionOpenedEvent);

        return(false);
    }
    
    public void Disconnected()
    {
        if(!IsConnected())
        {
            return;
        }
        Debug.Log("FacebookIntegration:Disconnected");
        FB.Logout();
    }
    
    /// <summary>
    /// Fills the shared IntegrationEventAuth instance with the login state and the Facebook network
    /// name and sends it; this is the AUTH event type that Dev2devIntegration subscribes to.
    /// </summary>
    private void SessionOpenedEvent(FBResult result)
    {
        Debug.Log("FacebookIntegration:SessionOpenedEvent. Result = "+FB.IsLoggedIn);
        IntegrationEventAuth.Get.resultEvent = FB.IsLoggedIn;
        IntegrationEventAuth.Get.snName = IntegrationEventAuth.SN_FACEBOOK;
        SendCallback(IntegrationEventAuth.Get);
    }
    
    /// <summary>
    /// Posts to the given Graph path only while the user is logged in; the completion is reported
    /// as the shared IntegrationEventPost whatever the result text holds.
    /// </summary>
    public void GraphRequest(string path)
    {
        if(!IsConnected())
        {
            return;
        }
        Debug.Log(string.Format("FacebookIntegration:GraphRequest path {0}",path));
        
        FB.API(path, HttpMethod.POST, (FBResult result)=>
               {
                    Debug.Log("FacebookIntegration:GraphRequest complete! Result: "+result.Text);
                    IntegrationEventPost.Get.snName = IntegrationEventPost.SN_FACEBOOK;
                    SendCallback(IntegrationEventPost.Get);
               });
    }
    
    public void PublishInstall()
    {
        if(!_isInited)
        {
            return;
        }
        
        FB.PublishInstall((FBResult result)=>
                          {
            Debug.Log("FacebookIntegration:PublishInstall complete! Result: "+result.Text);
        });
    }
    
    public void LogAppEvent(string logEvent, float valueToSum = 0, Dictionary<string,object> parameters = null)
    {
        if(!_isInited)
        {
            return;
        }
        FB.AppEvents.LogEvent(logEvent, valueToSum, parameters);
    }
    
    /// <summary>
    /// The currency defaults to "USD" when the caller gives none.
    /// </summary>
    public void LogPurchase(float logPurchase, string currency = "USD", Dictionary<string,object> parameters = null)
    {
        if(!_isInited)
        {
            return;
        }
        FB.AppEvents.LogPurchase(logPurchase,currency, parameters);
    }
}
