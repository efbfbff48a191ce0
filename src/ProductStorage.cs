/*
 * Keeps the in-app purchase catalogue and rebuilds it from the server's bank data. UpdateProducts
 * compares the saved bank version with the network client's. On a mismatch it runs
 * OfflineCmdBankInfo; otherwise it tells BillingStorage the products are ready. A "bank_info"
 * reply arrives through onCmdOk, where ProcessBankInfo checks its shape, saves the new version,
 * writes the money bank positions and then the single-artikul sales, and finally notifies
 * BillingStorage.
 */
using System;
using System.Collections.Generic;
using Amf;
using evbenia;
using evbenia.network;
using player;
using UnityEngine;

/// <summary>
/// bank is true for rows filled from bank positions, which carry amount plus amountAdd of money
/// type amountType, and false for single-artikul sales.
/// </summary>
public sealed class ProductData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("srv_product_id")] public int srvProductId { get; set; }
	[DataStorageMetaInfo("srv_currency")] public string srvCurrency { get; set; }
	[DataStorageMetaInfo("srv_price")] public float srvPrice { get; set; }
	[DataStorageMetaInfo("product_id")] public string productId { get; set; }//inapp
	[DataStorageMetaInfo("amount_type")] public int amountType { get; set; }
	[DataStorageMetaInfo("amount")] public int amount { get; set; }
	[DataStorageMetaInfo("amount_add")] public int amountAdd { get; set; }
	[DataStorageMetaInfo("bonus_id")] public int bonusId { get; set; }
	[DataStorageMetaInfo("bonus_time_end")] public double bonusTimeEnd { get; set; }
	[DataStorageMetaInfo("artikul_id")]  public int artikulId { get; set; }
	[DataStorageMetaInfo("slot_icon_id")] public int slotIconId { get; set; }
	[DataStorageMetaInfo("event")] public bool isEvent { get; set; }
	[DataStorageMetaInfo("bank")] public bool bank { get; set; }
	[DataStorageMetaInfo("title")] public string title { get; set; }
	[DataStorageMetaInfo("description")] public string description { get; set; }
	[DataStorageMetaInfo("store_price")] public string storePrice { get; set; }
}

[evbenia.DataStorageMetaInfo("iap_products", true)]
public sealed class ProductStorage : AbstractWriteableStorage<ProductData>, INetworkEvent
{
	public enum INDICES
	{
		/// <summary>
		/// ID and PRODUCT_ID follow the AddIndex order, so ObjectByProductId searches position 1.
		/// </summary>
		ID,
		PRODUCT_ID,
		SLOT_NUM
	}
	
	private static ProductStorage _instance = null;
	
	public static ProductStorage Get
	{
		get
		{
			if (ProductStorage._instance == null)
			{
				ProductStorage._instance = new ProductStorage();
			}
			return ProductStorage._instance;
		}
	}
	
	public ProductStorage()
	{
		this.AddIndex(new ProductDataIdIndex());
		this.AddIndex(new ProductDataProductIdIndex());

		// The listener is registered in the constructor, so bank_info replies reach this storage
		// only after Get or the constructor has run.
		DRNetworkClient.Get.cmdReceiver.AddListener("bank_info", this);
	}

    public override bool IsInternal()
    {
        return true;
    }

    protected override void FixedStorageCheating()
    {
        // Logs the table name and fully blocks the player with the profile break-in cheat flag.
        Debug.LogWarning(String.Format("Fixed cheating in table: {0}", TableName));
        Player.Get.SetFullBlock(NETWORK_CHEAT_EVENTS.USER_CHEAT_FLAG_PROFILE_BREAKIN);
    }
	
	public ProductData ObjectByProductId(string productId)
	{
		return this.SearchItemStringKey(1, productId);
	}
	
	public List<string> ProductIds()
	{
		// Builds a fresh list of every row's product id in storage order, covering bank and
		// artikul products alike.
		List<string> list = new List<string>();
		for (int i = 0; i < base.Size(); i++)
		{
			list.Add(this.ObjectAt(i).productId);
		}
		return list;
	}

	public ProductData GetProductByAmount(MoneyType moneyType, int amount)
	{
		// The first pass takes the first row in storage order whose amount + amountAdd covers the
		// request, which need not be the smallest such pack. The fallback is the largest pack of
		// that money type: needing 1000 with packs 100+10 and 500+50 returns the 500+50 one. No
		// pack of that type gives null.
		for (int i = 0; i < Size(); i++)
		{
			ProductData obj = ObjectAt(i);

			if (obj.amountType == (int)moneyType && obj.amount + obj.amountAdd >= amount)
			{
				return obj;
			}
		}

		List<ProductData> positions = GetBankPositions(moneyType);

		return (positions != null && positions.Count > 0)?
			positions[positions.Count - 1] :
			null;
	}

	public List<ProductData> GetBankPositions(MoneyType moneyType)
	{
		List<ProductData> products = new List<ProductData>();
		for (int i = 0; i < Size(); i++)
		{
			ProductData productData = ObjectAt(i);
			if (productData.amountType == (int)moneyType)
			{
				products.Add(productData);
			}
		}
		products.Sort(CompareProducts);
		return products;
	}

	/// <summary>
	/// Sorts ascending by amount, with ties broken by amountAdd. Rows equal in both return 0, and
	/// List.Sort is unstable, so their order is not fixed.
	/// </summary>
	private int CompareProducts(ProductData pd1, ProductData pd2)
	{
		if (pd1.amount < pd2.amount)
		{
			return -1;
		}
		if (pd1.amount > pd2.amount)
		{
			return 1;
		}
		if (pd1.amountAdd < pd2.amountAdd)
		{
			return -1;
		}
		if (pd1.amountAdd > pd2.amountAdd)
		{
			return 1;
		}
		return 0;
	}

	public bool IsBonusActive(ProductData pd)
	{
		// A bonus counts as active only with a positive bonus id and an end time not yet passed;
		// an end time equal to systemTime still counts.
		return pd.bonusId > 0 && pd.bonusTimeEnd >= GameInfo.Get.systemTime;
	}
	
	public int BankVersion
	{
		get
		{
			// Reads the version last saved by ProcessBankInfo.
			return UserSettingsStorage.Get.getInt(USER_SETTING.BANK_VERSION);
		}
	}
	
	public void UpdateProducts()
	{
		int bankVersion = UserSettingsStorage.Get.getInt(USER_SETTING.BANK_VERSION);
		int num = DRNetworkClient.Get.bankVersion;
		
		// Differing versions request fresh bank data, while equal ones reuse the stored rows and
		// notify billing at once.
		if (bankVersion != num)
		{
			OfflineCmdBankInfo offlineCmdBankInfo = new OfflineCmdBankInfo();
			offlineCmdBankInfo.run();
		}
		else
		{
			BillingStorage.Get.OnProductsUpdated();
		}
	}
	
	public void onCmdOk(string cmdName, Amf3Array cmdData)
	{
		// Other command names are ignored.
		if (cmdName == "bank_info")
		{
			ProcessBankInfo(cmdData);
		}
	}
	
	public void onCmdError(string cmdName, Amf3Array cmdData)
	{
	}
	
	private void ProcessBankInfo(Amf3Array cmdData)
	{
		Amf3Array amf3Array = null;
		if (cmdData.AssociativeArray.ContainsKey("bank_info"))
		{
			amf3Array = (cmdData.AssociativeArray["bank_info"] as Amf3Array);
		}
		if (amf3Array == null)
		{
			Debug.LogWarning("IAP | CMD_OFFLINE_BANK_INFO not found in response");
			return;
		}
		// Each failed check here and below returns before the saved version or any row changes, so
		// a malformed reply leaves the previous catalogue in place.
		if (!amf3Array.AssociativeArray.ContainsKey("BANK_VERSION") || !amf3Array.AssociativeArray.ContainsKey("BANK_POSITION") || !amf3Array.AssociativeArray.ContainsKey("BANK_INAPP"))
		{
			Debug.LogWarning("IAP | BANK_VERSION or BANK_POSITION or BANK_INAPP not found in response");
			return;
		}
		Amf3Array amf3Array2 = amf3Array.AssociativeArray["BANK_POSITION"] as Amf3Array;
		if (amf3Array2 == null || amf3Array2.DenseArray.Count == 0)
		{
			Debug.LogWarning("IAP | bankPositions is null");
			return;
		}
		// The unboxing cast needs BANK_VERSION to arrive as a boxed int. The version is saved only
		// after the positions array has been found non-empty.
		int @int = (int)amf3Array.AssociativeArray["BANK_VERSION"];
		UserSettingsStorage.Get.setInt(USER_SETTING.BANK_VERSION, @int);
		// This runs after all checks pass and before any row is written back.
		Clear(true);
		ProcessBankPositions(amf3Array2);
		Amf3Array amf3Array3 = amf3Array.AssociativeArray["BANK_INAPP"] as Amf3Array;
		// A missing or non-array BANK_INAPP only logs a warning; the positions already saved stay
		// and billing is still notified.
		if (amf3Array3 != null)
		{
			ProcessSoldArtikuls(amf3Array3);
		}
		else
		{
			Debug.LogWarning("IAP | soldArtikuls is null");
		}
		BillingStorage.Get.OnProductsUpdated();
	}
	
	private void ProcessBankPositions(Amf3Array bankPositions)
	{
		IList<object> denseArray = bankPositions.DenseArray;
		for (int i = 0; i < denseArray.Count; i++)
		{
			// Each element must be an Amf3Array; any other value yields null here, and the
			// dereference throws.
			IDictionary<string, object> associativeArray = (denseArray[i] as Amf3Array).AssociativeArray;
			AddOrModifyBankPosition(associativeArray);
		}
	}
	
	private void ProcessSoldArtikuls(Amf3Array soldArtikuls)
	{
		IList<object> denseArray = soldArtikuls.DenseArray;
		for (int i = 0; i < denseArray.Count; i++)
		{
			IDictionary<string, object> associativeArray = (denseArray[i] as Amf3Array).AssociativeArray;
			AddOrModifySoldArtikul(associativeArray);
		}
	}
	
	private void AddOrModifyBankPosition(IDictionary<string, object> productInfo)
	{
		// Rows are matched by product id, so a repeated id updates one row. Every field arrives as
		// a string, and int.Parse or float.Parse throw FormatException on a malformed value.
		string productId = (string)productInfo["inapp"];
		ProductData productData = ObjectByProductId(productId);
		if (productData == null)
		{
			productData = MakeNewObject();
		}
		productData.productId = productId;
		productData.srvProductId = int.Parse((string)productInfo["id"]);
		productData.srvCurrency = (string)productInfo["currency_type"];
		productData.srvPrice = float.Parse((string)productInfo["currency"]);
		productData.amountType = int.Parse((string)productInfo["money_type"]);
		productData.amount = int.Parse((string)productInfo["money"]);
		productData.amountAdd = int.Parse((string)productInfo["money_add"]);
		productData.bonusId = int.Parse((string)productInfo["bonus_id"]);
		productData.bonusTimeEnd = double.Parse((string)productInfo["bonus_time_end"]);
		productData.artikulId = int.Parse((string)productInfo["artikul_id"]);
		productData.slotIconId = int.Parse((string)productInfo["splashscreen_id"]);
		// isEvent is true only when action is exactly 1.
		productData.isEvent = (int.Parse((string)productInfo["action"]) == 1);
		productData.title = (string)productInfo["title"];
		productData.description = (string)productInfo["description"];
		// The price text is rebuilt from srvPrice with two decimals, so 4.5 becomes 4.50, with the
		// decimal separator of the current culture.
		productData.storePrice = productData.srvPrice.ToString("0.00");
		productData.bank = true;
		SaveObject(productData);
	}
	
	private void AddOrModifySoldArtikul(IDictionary<string, object> productInfo)
	{
		string productId = (string)productInfo["inapp"];
		ProductData productData = ObjectByProductId(productId);
		if (productData == null)
		{
			productData = MakeNewObject();
		}
		productData.productId = productId;
		productData.srvProductId = int.Parse((string)productInfo["id"]);
		productData.srvCurrency = (string)productInfo["currency_type"];
		productData.srvPrice = float.Parse((string)productInfo["currency"]);
		// A single-artikul sale is stored as amountType 0 with one unit and no bonus, taking its
		// artikul from object_id, with bank set to false. Title, description and storePrice are
		// not set here, so a reused row keeps its earlier values.
		productData.amountType = 0;
		productData.amount = 1;
		productData.amountAdd = 0;
		productData.bonusId = 0;
		productData.bonusTimeEnd = 0.0;
		productData.artikulId = int.Parse((string)productInfo["object_id"]);
		productData.slotIconId = 0;
		productData.isEvent = false;
		productData.bank = false;
		SaveObject(productData);
	}
}
