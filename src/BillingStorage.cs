/*
 * Keeps a stored record for every in-app purchase, from the moment the player starts buying until
 * the server acknowledges it. Buy saves a waiting record and starts the store purchase. The store
 * callbacks then confirm the record, grant the currency, flag it for sending and call Resend.
 * Resend reports at most one pending record per call, spaced by RESEND_TIMEOUT. The server's
 * "offline_payment_save" reply marks that record sent, clears the timer and calls Resend again, so
 * pending records go out one after another. Three indices look records up by Id, by order id, and
 * by whether they are waiting to be sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using evbenia;
using evbenia.network;
using player;
using Amf;
using UnityEngine;

/// <summary>
/// Unique index on the record Id; ResendBillingData sends this Id as client_order_id, and the
/// server reply is matched back to the record through it.
/// </summary>
public sealed class BillingDataIdIndex : HashUniqueIndex<BillingData, int>
{
    public override int GetIndexField(BillingData data)
    {
        return data.Id;
    }
}

/// <summary>
/// Splits records into two buckets: only those with sendState 1 and status 1 or 2 fall under true,
/// and ObjectsToSend reads exactly that bucket. The index is non-unique because many records share
/// each value.
/// </summary>
public sealed class BillingDataToSendIndex : HashIndex<BillingData, bool>
{
    public override bool GetIndexField(BillingData data)
    {
        return data.sendState == 1 && (data.status == 1 || data.status == 2);
    }
}

/// <summary>
/// Unique index on the store order id, which lets OnPurchaseSucceeded(string) find a purchase from
/// its order id alone.
/// </summary>
public sealed class BillingDataOrderIdIndex : HashUniqueIndex<BillingData, string>
{
    public override string GetIndexField(BillingData data)
    {
        return data.orderId;
    }
}

/// <summary>
/// Records are kept in the "iap_payments" table.
/// </summary>
[DataStorageMetaInfo("iap_payments", true)]
public sealed class BillingStorage : AbstractWriteableStorage<BillingData>, IAPEventListener, INetworkEvent
{
    /// <summary>
    /// These values are passed as index numbers to SearchList and SearchItemStringKey and follow
    /// the order of the AddIndex calls in the constructor, so the two must change together.
    /// </summary>
    public enum INDICES
    {
        ID = 0,
        TO_SEND,
        ORDER_ID
    };

    const int RESEND_TIMEOUT = 10;        // seconds to wait before next resend attempt

    /// <summary>
    /// Time of the last report sent, where 0 means the next report goes out at once. The
    /// constructor sets it to the current time, so the first report waits until the timeout has
    /// passed after construction.
    /// </summary>
    private long _lastResendTime;
    private bool blockPurchases;

    /// <summary>
    /// Registers for the server's "offline_payment_save" replies so that onCmdOk can mark reported
    /// records as sent.
    /// </summary>
    public BillingStorage()
    {
        AddIndex(new BillingDataIdIndex());
        AddIndex(new BillingDataToSendIndex());
        AddIndex(new BillingDataOrderIdIndex());

        DRNetworkClient.Get.cmdReceiver.AddListener("offline_payment_save", this);
        _lastResendTime = GameInfo.Get.systemTime;
    }


    #region Singleton
    private static BillingStorage _instance = null;

    /// <summary>
    /// Created lazily on first access, so the constructor's listener registration and index setup
    /// run once for the shared instance.
    /// </summary>
    public static BillingStorage Get
    {
        get
        {
            if (_instance == null)
                _instance = new BillingStorage();
            return _instance;
        }
    }

    #endregion

    public override bool IsInternal()
    {
        return true;
    }

    /// <summary>
    /// On a cheating check for this table it logs a warning and also fully blocks the player with
    /// the profile break-in flag.
    /// </summary>
    protected override void FixedStorageCheating()
    {
        Debug.LogWarning(string.Format("Fixed cheating in table: {0}", TableName));
        Player.Get.SetFullBlock(NETWORK_CHEAT_EVENTS.USER_CHEAT_FLAG_PROFILE_BREAKIN);
    }

    /// <summary>
    /// Runs after the records are loaded. The listener is set before Initialize so that store
    /// callbacks arriving during initialisation already reach this storage.
    /// </summary>
    public override void StorageLoaded()
    {
        base.StorageLoaded();
        IAPManager.storageIsInited = true;
        IAPManager.SetIAPEventListener(this);
        IAPManager.Initialize();
    }

    #region Events

    /// <summary>
    /// Asks the store for product details only when ProductStorage knows some product ids, then
    /// tries to report any pending records.
    /// </summary>
    public void OnProductsUpdated()
    {
        blockPurchases = false;
        List<string> productIds = ProductStorage.Get.ProductIds();
        if (productIds.Count != 0)
        {
            IAPManager.RequestProductData(productIds.ToArray());
        }
        Resend();
    }

    public void OnBillingNotSupported(string error)
    {
        Debug.LogWarning("IAP | billing is not supported: " + error);
    }

    /// <summary>
    /// Copies the trimmed store title, the description and the price onto matching product records
    /// and saves them; ids unknown to ProductStorage are skipped. Any open bank window is refreshed
    /// afterwards so it shows the new prices.
    /// </summary>
    public void OnProductListReceived(List<IAPProduct> products)
    {
        for (int i = 0; i < products.Count; i++)
        {
            string productId = products[i].productId;
            ProductData productData = ProductStorage.Get.ObjectByProductId(productId);
            if (productData != null)
            {
                productData.title = GetProductGameTitle(products[i].title);
                productData.description = products[i].description;
                productData.storePrice = products[i].price;

                ProductStorage.Get.SaveObject(productData);
            }
        }

        if (BankWindow.Get != null)
        {
            BankWindow.Get.UpdateWindow();
        }

        if (MiniBankWindow.Get != null)
        {
            MiniBankWindow.Get.UpdateWindow();
        }
    }

    /// <summary>
    /// Cuts everything from the first " (" onward: "100 Gems (Farm)" gives "100 Gems". A title
    /// without " (" is returned unchanged.
    /// </summary>
    private string GetProductGameTitle(string storeTitle)
    {
        int parenthesisIndex = storeTitle.IndexOf(" (");
        if (parenthesisIndex != -1)
        {
            return storeTitle.Substring(0, parenthesisIndex);
        }
        return storeTitle;
    }

    public void OnProductListRequestFailed(string error)
    {
        Debug.LogWarning("IAP | product list request failed: " + error);
    }

    #endregion

    #region ShowBankWindow

    /// <summary>
    /// When in-app purchases are disabled, the window is not shown and only Connected on the game
    /// services object is called. Otherwise the products are refreshed before the window opens.
    /// </summary>
    public void ShowBankWindow(MoneyType moneyType = MoneyType.Gems)
    {
        if (!IAPManager.IsEnabled)
        {
            GooglePlayGameServices.Get.Connected();
            return;
        }

        PlayerTutorials.Instance.IsNeedShowTutorialFarm = true;
        ProductStorage.Get.UpdateProducts();
        BankWindow.ShowWindow(moneyType);
    }

    public void ShowMiniBankWindow(MiniBankParams parameters)
    {
        if (!IAPManager.IsEnabled)
        {
            GooglePlayGameServices.Get.Connected();
            return;
        }

        ProductStorage.Get.UpdateProducts();
        MiniBankWindow.ShowWindow(parameters);
    }

    #endregion

    #region Buy

    /// <summary>
    /// The amount is (amount + amountAdd) times the skill multiplier, truncated to an int: amount
    /// 100, amountAdd 20 and multiplier 1.5 give 180.
    /// </summary>
    public void BuyBankPosition(string productId)
    {
        Debug.Log("IAP | buy bank position " + productId);
        ProductData pd = ProductStorage.Get.ObjectByProductId(productId);
        if (pd == null)
        {
            Debug.LogWarning("IAP | not found product " + productId);
            return;
        }
        float amountMultiplier = GetAmountMultiplier();
        int amount = (int)((pd.amount + pd.amountAdd) * amountMultiplier);
        Buy(pd, amount, amountMultiplier, 0);
    }

    /// <summary>
    /// The given amount is used as is, with multiplier 1. The non-zero artikulId makes Reward skip
    /// the currency grant for this purchase.
    /// </summary>
    public void BuyArtikul(string productId, int artikulId, int amount)
    {
        Debug.Log("IAP | buy artikul " + productId);
        ProductData pd = ProductStorage.Get.ObjectByProductId(productId);
        if (pd == null)
        {
            Debug.LogWarning("IAP | not found product " + productId);
            return;
        }
        Buy(pd, amount, 1.0f, artikulId);
    }

    /// <summary>
    /// The record is saved as waiting, with nothing to send and no order id, before the store
    /// purchase starts. This lets the callbacks find it by product id through FindNewPurchase.
    /// </summary>
    private void Buy(ProductData pd, int amount, float amountMultiplier, int artikulId)
    {
        Debug.Log(string.Format("IAP | buy {0} for {1:0.00}", pd.productId, pd.srvPrice));
        BillingData bd = MakeNewObject();
        bd.orderId = string.Empty;
        bd.orderInfo = string.Empty;
        bd.bankVersion = ProductStorage.Get.BankVersion;
        bd.playerLevel = Player.Get.playerData.userLevel;
        bd.gameMoney = PlayerMoney.Get.GetGameMoney();
        bd.realMoney = PlayerMoney.Get.GetRealMoney();
        bd.orderTime = GameInfo.Get.systemTime;
        bd.processTime = 0;
        bd.productId = pd.productId;
        bd.currency = pd.srvCurrency;
        bd.price = pd.srvPrice;
        bd.amountType = pd.amountType;
        bd.amount = amount;
        bd.amountMultiplier = amountMultiplier;
        bd.artikulId = artikulId;
        bd.rewardGiven = 0;
        // The product bonus is attached only while the order time is before bonusTimeEnd;
        // otherwise bonusId is 0.
        if (bd.orderTime < pd.bonusTimeEnd)
        {
            bd.bonusId = pd.bonusId;
        }
        else
        {
            bd.bonusId = 0;
        }
        bd.status = (int)BillingStatus.WaitingAnswer;
        bd.sendState = (int)BillingSendState.nothingShouldBeSent;
        bd.description = string.Empty;
        SaveObject(bd);

        IAPManager.PurchaseConsumableProduct(bd.productId);
    }

    #endregion

    /// <summary>
    /// Grants currency only for bank purchases (artikulId 0) that have not been rewarded yet: gems
    /// add real money, and any other type adds game money. rewardGiven is set and saved in every
    /// case, so a second call for the same record grants nothing.
    /// </summary>
    private void Reward(BillingData bd)
    {
        if (bd.artikulId == 0 && bd.rewardGiven == 0)
        {
            PlayerTutorials.Instance.IsNeedShowTutorialFarm = false;
            if (bd.amountType == (int)MoneyType.Gems)
            {
                PlayerMoney.Get.AddRealMoney(bd.amount, true);
            }
            else
            {
                PlayerMoney.Get.AddGameMoney(bd.amount, true);
            }
        }

        bd.rewardGiven = 1;
        SaveObject(bd);
    }

    /// <summary>
    /// Linear scan in storage order that returns the first waiting record for the product, or null
    /// if there is none.
    /// </summary>
    private BillingData FindNewPurchase(string productId)
    {
        for (int i = 0; i < Size(); i++)
        {
            BillingData bd = ObjectAt(i);
            if (bd.status == (int)BillingStatus.WaitingAnswer && bd.productId == productId)
            {
                return bd;
            }
        }
        return null;
    }

    #region Callbacks

    /// <summary>
    /// Tie an sn order id to a purchase item
    /// </summary>
    public void SetNewPurchaseOrderId(string productId, string orderId, string orderInfo)
    {
        // Only a waiting record can take the order id. Once stored, the id lets
        // OnPurchaseSucceeded(string) find the record through the ORDER_ID index.
        BillingData bd = FindNewPurchase(productId);
        if (bd != null)
        {
            bd.orderId = orderId;
            bd.orderInfo = orderInfo;
            SaveObject(bd);
        }
        else
        {
            Debug.Log("IAP | Cannot find purchase " + productId + " to put order id");
        }
    }

    public void OnPurchaseSucceeded(string orderId)
    {
        // A missing order id is only logged.
        var bd = SearchItemStringKey((int)INDICES.ORDER_ID, orderId);
        if (bd == null)
        {
            Debug.Log("IAP | Cannot find purchase " + orderId + " to finalize");
        }
        else
        {
            // Delegates with the current time and an empty verificator, so the full overload
            // replaces the record's orderInfo with the FAKEORDER_INFO_ form.
            OnPurchaseSucceeded(bd.productId, orderId, GameInfo.Get.systemTime, string.Empty);
        }
    }

    public void OnPurchaseSucceeded(
        string productId,
        string transactionId,
        long date,
        string verificator,
        object additionalData = null)
    {
        blockPurchases = false;
        Debug.Log(string.Format("IAP | purchase successful {0} {1}", productId, transactionId));

        // If no waiting record exists, one is built from the product data with price 0 and an
        // empty currency. Its bonus is taken without the bonusTimeEnd check that Buy applies.
        BillingData bd = FindNewPurchase(productId);
        if (bd == null)
        {
            Debug.LogWarning("IAP | item not found in purchases");
            ProductData pd = ProductStorage.Get.ObjectByProductId(productId);
            if (pd == null)
            {
                Debug.LogWarning("IAP | unknown item bought " + productId);
                return;
            }
            Debug.LogWarning("IAP | making new purchase " + productId);

            float amountMultiplier = GetAmountMultiplier();

            bd = MakeNewObject();
            bd.orderId = string.Empty;
            bd.orderInfo = string.Empty;
            bd.bankVersion = ProductStorage.Get.BankVersion;
            bd.playerLevel = Player.Get.playerData.userLevel;
            bd.gameMoney = PlayerMoney.Get.GetGameMoney();
            bd.realMoney = PlayerMoney.Get.GetRealMoney();
            bd.orderTime = GameInfo.Get.systemTime;
            bd.processTime = 0;
            bd.productId = pd.productId;
            bd.currency = string.Empty;
            bd.price = 0;
            bd.amountType = pd.amountType;
            bd.amount = (int)((pd.amount + pd.amountAdd) * amountMultiplier);
            bd.amountMultiplier = amountMultiplier;
            bd.artikulId = 0;
            bd.bonusId = pd.bonusId;
            bd.status = (int)BillingStatus.WaitingAnswer;
            bd.sendState = (int)BillingSendState.nothingShouldBeSent;
            bd.description = string.Empty;
        }

        // Empty values fall back to generated ones. A record with Id 7 and no transaction id gets
        // orderId "FAKEORDER_7" and orderInfo "FAKEORDER_INFO_7", and a date of 0 becomes the
        // current time.
        bd.orderId = transactionId != string.Empty ? transactionId : "FAKEORDER_" + bd.Id;
        bd.orderInfo = verificator != string.Empty ? verificator : "FAKEORDER_INFO_" + bd.Id;
        bd.orderTime = date != 0 ? date : GameInfo.Get.systemTime;
        bd.processTime = GameInfo.Get.systemTime;

        // The record is confirmed, flagged for sending and saved before Reward runs, so it is
        // already queued for reporting. Both paths above leave the old status at WaitingAnswer, so
        // the grant below runs.
        var oldStatus = (BillingStatus) bd.status;
        bd.status = (int)BillingStatus.Confirmed;
        bd.sendState = (int)BillingSendState.shouldBeSent;
        SaveObject(bd);
        
        if (oldStatus == BillingStatus.WaitingAnswer)
        {
            Reward(bd);
        }

        // Stores the payment time on the current user and marks the player as paying if not
        // already, then creates a backup.
        var ud = UserStorage.Get.currentUser;
        ud.lastPaymentTime = bd.processTime;
        UserStorage.Get.SaveObject(ud);

        if (!Player.Get.IsPaying)
        {
            Player.Get.SetPaying();
        }

        NetworkBackupManager.Get.CreateBackup();

        if (additionalData != null)
        {
            // additionalData is read as a GooglePurchase. Its order id, original JSON and
            // signature are passed with the price and amount to the integration pay event, and any
            // send error is only logged.
            var googlePurchase = additionalData as GooglePurchase;
            IntegrationEventPay.Get.setData(googlePurchase.orderId, googlePurchase.originalJson, googlePurchase.signature, bd.price,
                bd.amount, googlePurchase.packageName, "USD");

            try
            {
                IntegrationsManager.Get.SendEvent(IntegrationEventPay.Get);
            }
            catch (Exception e)
            {
                Debug.LogWarning("send IntegrationEventPay error: " + e.Message);
            }
        }

        // Reports a pending record, subject to the resend timeout.
        Resend();
    }

    public void OnPurchaseFailed(string productId, long date, int status, string statusDescription)
    {
        // A failure leaves the waiting record untouched; only the log notes it.
        blockPurchases = false;
        Debug.Log(string.Format("IAP | purchase failed {0} {1}:{2}", productId, status, statusDescription));
    }
    #endregion

    private void Resend()
    {

        UserData ud = UserStorage.Get.currentUser;
        // Requires a current user with a support id; without one, nothing is sent.
        if (ud == null || string.IsNullOrEmpty(ud.supportId))
        {
            Debug.LogWarning("userId equals zero");
            return;
        }
        int userId = ud.userID;

        // Only the first pending record is considered per call. It is sent if no report is
        // outstanding or RESEND_TIMEOUT has passed; otherwise the loop still stops. With the last
        // report at 1000, a call at 1005 sends nothing and a call at 1010 sends. The next record
        // goes out when the server reply resets the timer.
        List<BillingData> toSend = ObjectsToSend();
        for (int i = 0; i < toSend.Count; i++)
        {
            BillingData bd = toSend[i];
            long currentTime = GameInfo.Get.systemTime;
            if (_lastResendTime == 0 || currentTime - _lastResendTime >= RESEND_TIMEOUT)
            {
                _lastResendTime = currentTime;
                ResendBillingData(bd, userId);
            }
            break;
        }
    }

    /// <summary>
    /// Builds the AMF payload of the purchase report from the stored record and runs the offline
    /// report command; the reply arrives through onCmdOk.
    /// </summary>
    private void ResendBillingData(BillingData bd, int userId)
    {
        Amf3Array data = new Amf3Array();
        IDictionary<string, object> arr = data.AssociativeArray as IDictionary<string, object>;
        arr["pf"] = GameInfo.Get.platformId;
        arr["order_id"] = bd.orderId;
        arr["order_info"] = bd.orderInfo;
        arr["client_order_id"] = bd.Id;
        arr["uid"] = userId;
        arr["udid"] = GameInfo.Get.udid;
        arr["sn_uid"] = string.Empty;
        arr["version"] = GameInfo.Get.version;
        arr["vercode"] = GameInfo.Get.vercode;
        arr["bank_version"] = bd.bankVersion;
        arr["level"] = bd.playerLevel;
        arr["ctime"] = 0;
        arr["otime"] = bd.processTime;
        arr["ptime"] = bd.orderTime;
        arr["position"] = bd.productId;
        arr["currency_type"] = bd.currency;
        arr["currency"] = bd.price;
        arr["money_type"] = bd.amountType;
        arr["money"] = bd.amount;
        arr["artikul_id"] = bd.artikulId;
        arr["bonus_id"] = bd.bonusId;
        arr["current_money_game"] = bd.gameMoney;
        arr["current_money_real"] = bd.realMoney;
        // The multiplier is sent as a whole percentage: 1.5 becomes 150 and 1.0 becomes 100.
        arr["bank_multp"] = (int)(bd.amountMultiplier * 100);
        // Any status other than Confirmed is reported as reject. The description field is added
        // only for Rejected records.
        arr["status"] = (bd.status == (int)BillingStatus.Confirmed ? (int)PlaySPaymentStatus.confirm : (int)PlaySPaymentStatus.reject);
        if (bd.status == (int)BillingStatus.Rejected)
            arr["description"] = bd.description;

        OfflineCmdReportPurchase reportCommand = new OfflineCmdReportPurchase(data);
        reportCommand.run();
    }

    #region INetworkEvent members

    public void onCmdOk(string cmdName, Amf3Array cmdData)
    {
        if (cmdName == "offline_payment_save")
        {
            ProcessOfflinePaymentSave(cmdData);
        }
    }

    /// <summary>
    /// Error replies leave the record pending, so a later Resend reports it again once the timeout
    /// has passed.
    /// </summary>
    public void onCmdError(string cmdName, Amf3Array cmdData)
    {
    }

    /// <summary>
    /// Returns without changes when pay_record, its client_order_id or the top-level status is
    /// missing. On OK, the record is saved as sent and the timer is cleared, so Resend reports the
    /// next pending record at once. An unknown id still triggers that Resend.
    /// </summary>
    private void ProcessOfflinePaymentSave(Amf3Array cmdData)
    {
        if (!(cmdData.AssociativeArray as IDictionary<string, object>).ContainsKey("pay_record"))
            return;
        Amf3Array payRecord = (cmdData.AssociativeArray as IDictionary<string, object>)["pay_record"] as Amf3Array;
        if (payRecord == null)
            return;
        if (!(payRecord.AssociativeArray as IDictionary<string, object>).ContainsKey("client_order_id"))
            return;
        int bdId = (int)(payRecord.AssociativeArray as IDictionary<string, object>)["client_order_id"];
        if (!(cmdData.AssociativeArray as IDictionary<string, object>).ContainsKey("status"))
            return;
        int status = (int)(cmdData.AssociativeArray as IDictionary<string, object>)["status"];
        Debug.Log(string.Format("IAP | processOfflinePaymentSave (bdId, status): ({0}, {1})", bdId, status));
        if (status == (int)RESPONSE_CODE.OK)
        {
            var bd = ObjectById(bdId);
            if (bd != null)
            {
                bd.sendState = (int)BillingSendState.sent;
                SaveObject(bd);
                Debug.Log("IAP | processOfflinePaymentSave set send for " + bdId);
            }
            _lastResendTime = 0;
            Resend();
        }
    }
    #endregion

    /// <summary>
    /// Treats the skill value as a percentage, with 0 meaning no skill: 0 gives 1.0, 150 gives 1.5
    /// and 80 gives 0.8.
    /// </summary>
    public float GetAmountMultiplier()
    {
        float amountMultiplier = PlayerSkills.Get.getSkillWithArtifacts("SKILL_BANK_MULTP") / 1.0f;
        if (amountMultiplier == 0)
        {
            amountMultiplier = 1.0f;
        }
        else
        {
            amountMultiplier /= 100.0f;
        }
        return amountMultiplier;
    }

    /// <summary>
    /// Never returns null; an empty bucket yields a new empty list.
    /// </summary>
    private List<BillingData> ObjectsToSend()
    {
        List<BillingData> result = SearchList<bool>((int)INDICES.TO_SEND, true);
        if (result == null)
            result = new List<BillingData>();
        return result;
    }
}
