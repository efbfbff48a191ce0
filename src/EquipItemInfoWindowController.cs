/// <summary>
/// Describes a piece of equipment (value1 is its artikul id).
/// </summary>
public class EquipItemInfoWindowController : InfoWindowController
{
	public EquipItemInfoWindowController(InfoWindow window = null) : base(window)
	{
	}

	public override void UpdateData()
	{
		// Without the window, its data or its parameters, the base class fills the window and no
		// artikul lookup runs.
		if (_infoWindow == null || _infoWindowData == null || _infoWindow.infoWindowParameters == null)
		{
			base.UpdateData();
			return;
		}

		SetTitleFromData();

		// An unknown artikul leaves the description and image unset, while the title, OK button
		// and NPC image are still set.
		ArtikulData artikul = ArtikulsStorage.Get.artikul(_infoWindow.infoWindowParameters.value1);

		if (artikul != null)
		{
			_infoWindow.SetDescriptionText(Artikuls.Instance.GetDescriptionLong(artikul.id));
			_infoWindow.SetArtikulImage(true, LocalizationStorage.text(artikul.title), artikul.TexturePath);
		}

		SetOkButtonFromData();
		SetNpcImageFromData();
	}

	public override void OnOkButton()
	{
		AudioManager.Play("InterfaceAudioButtonClick");
		// OK only closes; the base handler is not called.
		_infoWindow.Close();
	}
}
