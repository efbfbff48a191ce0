/// <summary>
/// Explains one hero parameter of the equipment window (health, defence, rage per kill).
/// </summary>
public class EquipParamInfoWindowController : InfoWindowController
{
	public EquipParamInfoWindowController(InfoWindow window = null) : base(window)
	{
	}

	public override void OnOkButton()
	{
		AudioManager.Play("InterfaceAudioButtonClick");
		_infoWindow.Close();
	}
}
