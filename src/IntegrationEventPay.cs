/*
 * Real-money payment event held in one lazily created instance. Its validity depends on a purchase
 * check that runs when the data is set.
 */
using evbenia.integrations;

public sealed class IntegrationEventPay : IntegrationEvent
{
	private static IntegrationEventPay _instance;
	public IntegrationEventPay () : base(IntegrationEventType.PAY)
	{
	}
	
	public static IntegrationEventPay Get
	{
		get
		{
			if(_instance == null)
			{
				_instance = new IntegrationEventPay();
			}
			return _instance;
		}
	}
	
	public string paymentId{get; private set;}
	public string receipt{get; private set;}
	public string signature{get; private set;}
	public float price { get; private set; }
	public int amount { get; private set; }
	public string packageName { get; private set; }
	public string inAppCurrencyISOCode { get; private set; }
	public bool isFirstPay { get; private set; }
	public bool isValidDev2devCheck {get; private set;}

	/// <summary>
	/// Stores the fields and also reads the IS_FIRST_PAY user setting. If the stored value is 0,
	/// isFirstPay becomes true and the setting is written as 1, so later calls report false for as
	/// long as it stays 1.
	/// </summary>
	public void setData(string paymentId, string receipt, string signature, float price, int amount, string packageName, string inAppCurrencyISOCode, bool performDevToDevCkeck = true)
	{
		this.paymentId = paymentId;
		this.receipt = receipt;
		this.signature = signature;
		this.price = price;
		this.amount = amount;
		this.packageName = packageName;
		this.inAppCurrencyISOCode = inAppCurrencyISOCode;
		this.isFirstPay = false;
		if(UserSettingsStorage.Get.getInt(USER_SETTING.IS_FIRST_PAY) == 0)
		{
			this.isFirstPay = true;
			UserSettingsStorage.Get.setInt(USER_SETTING.IS_FIRST_PAY, 1);
		}
		// Validity defaults to true. It is replaced by Dev2devIntegration's receipt-and-signature
		// check only when that check is requested and the integration instance exists.
		this.isValidDev2devCheck = true;
		if(performDevToDevCkeck && Dev2devIntegration.Get != null)
		{
			this.isValidDev2devCheck = Dev2devIntegration.Get.InAppRealMoneyPurchaseValidate(this.receipt, this.signature);
		}
	}
	#region implement abstract methods 
	/// <summary>
	/// Reflects the check from the most recent setData; the setter ignores its value.
	/// </summary>
	public override bool isOk
	{
		get{return this.isValidDev2devCheck;}
		set{}
	}
	
	#endregion
}
