/*
 * Shows how long a location stays locked and the gem price to unlock it at once, and refreshes
 * both on each TIMER_UPDATE event while enabled. When the time runs out or a purchase completes,
 * the panel hides itself and the enter-location screen refreshes its states.
 */
using evbenia;

using UnityEngine;

public class LocationLockerTime : MonoBehaviour
{
	public UILabel Description;
	public UILabel ButtonLabel;
	public UILabel ButtonPriceLabel;
	public UILabel Timer;
	public UIButton ButtonBuy;
	private float _coefficientForGems;
	private int _priceUnlock;
	private double _secondsToUnlock;
	public int LocationId { get; set; }

	private void Start()
	{
		// LocationId must be set before Start, which reads the time and price once.
		Description.text = LocalizationStorage.text("locationLokedTimeWindow.description");
		ButtonLabel.text = LocalizationStorage.text("locationLokedTimeWindow.buttonBuy");

		_coefficientForGems = player.PlayerSettings.GetFloatParamByName(SETTING.K3_GEMS);
		Timer.text = player.PlayerLocation.instance.GetTimeBeforeUnlockLocation(LocationId, out _secondsToUnlock);
		SetPriceLabelForButton(_secondsToUnlock);
	}

	private void OnEnable()
	{
		EventManager.Get.AddListener(EngineEvent.TIMER_UPDATE, OnTimerAndPriceUpdate);
	}

	private void OnDisable()
	{
		EventManager.Get.RemoveListener(EngineEvent.TIMER_UPDATE, OnTimerAndPriceUpdate);
	}

	private void OnTimerAndPriceUpdate(EngineEvent eventType, EventData parametrs)
	{
		string time = player.PlayerLocation.instance.GetTimeBeforeUnlockLocation(LocationId, out _secondsToUnlock);
		if (_secondsToUnlock <= 0)
		{
			UpdateScreenAfterUnlock();
		}

		// Empty text leaves the last shown time in place.
		if (time != string.Empty)
		{
			Timer.text = time;
		}

		SetPriceLabelForButton(_secondsToUnlock);
	}

	private void SetPriceLabelForButton(double secondsBlock)
	{
		// The price is minutes times the coefficient, rounded up: 90 seconds with coefficient 3
		// gives 1.5 × 3 = 4.5, so 5. At zero or less, the label keeps its last text.
		_priceUnlock = (int)Mathf.Ceil((float)(secondsBlock / 60) * _coefficientForGems);

		if (_priceUnlock > 0)
		{
			ButtonPriceLabel.text = _priceUnlock.ToString();
		}
	}

	private void UpdateScreenAfterUnlock(bool isUpdateLocationButton = false)
	{
		RSNGUITools.SetActive(gameObject, false);

		if (EnterLocationHUD.Get == null)
		{
			return;
		}

		EnterLocationHUD.Get.UpdateScreenStates(null);

		// Map buttons refresh only after a purchase, not when the timer runs out.
		if (isUpdateLocationButton && GlobalMap.Get != null)
		{
			GlobalMap.Get.UpdateLocationButtons();
		}
	}

	public void OnClickButtonBuy()
	{
		BuyCommand command = new BuyCommand(2, _priceUnlock, BuyPolicy.NeedPolicy(), OnUnlockComplete);
		command.Buy();
	}

	private void OnUnlockComplete(BuyCommand command)
	{
		// Clears the stored lock end, refreshes the screens, then reports the spend.
		player.PlayerLocation.instance.SaveTimeEndLockedLocation(LocationId, 0);
		UpdateScreenAfterUnlock(true);

		int moneyTyped = player.PlayerMoney.Get.GetMoneyPayTyped(2);
		OfflineNetworkEventManager.Get.UnlockLocationByTime(2, _priceUnlock, moneyTyped, LocationId, _secondsToUnlock);
	}
}
