/// <summary>
/// The "not enough stars to enter" window: it tells the player to earn stars in the open
/// locations and closes on OK.
/// </summary>
public class FindLocationForStar : InfoWindowController
{
	public FindLocationForStar(InfoWindow window = null) : base(window)
	{
	}

	public override void UpdateData()
	{
		if (_infoWindow == null || _infoWindow.infoWindowParameters == null)
		{
			return;
		}

		if (_infoWindowData == null)
		{
			base.UpdateData();
			return;
		}

		SetTitleFromData();
		SetDescriptionFromData(null);
		SetOkButtonFromData();
		SetNpcImageFromData();
	}

	public override void OnOkButton()
	{
		AudioManager.Play("InterfaceAudioButtonClick");
		base.OnOkButton();
	}

	public override void OnCancelButton()
	{
		AudioManager.Play("InterfaceAudioButtonClick");
		_infoWindow.Close();
	}
}
