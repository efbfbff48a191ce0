/// <summary>
/// Asks whether to pay for a new quest in the location; the reroll runs in the buy command's
/// success callback.
/// </summary>
public class BuyQuestRollController : InfoWindowController
{
	public BuyQuestRollController(InfoWindow window = null) : base(window)
	{
	}

	public override void UpdateData()
	{
		base.UpdateData();

		if (_infoWindow == null || _infoWindow.infoWindowParameters == null || _infoWindow.infoWindowParameters.buyCommand == null)
		{
			return;
		}

		int moneyType = -1;
		int price = _infoWindow.infoWindowParameters.buyCommand.getMoney(ref moneyType);

		if (moneyType != -1)
		{
			_infoWindow.UpdatePrice(moneyType, price);
		}
	}

	public override void OnBuyButton()
	{
		OnOkButton();
	}

	public override void OnOkButton()
	{
		AudioManager.Play("InterfaceAudioButtonClick");

		BuyCommand buyCommand = _infoWindow.infoWindowParameters.buyCommand;

		_infoWindow.Close();

		if (buyCommand != null)
		{
			buyCommand.Buy();
		}
	}
}
