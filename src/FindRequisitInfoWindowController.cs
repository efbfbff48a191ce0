using player;

/// <summary>
/// Tells the player a requisite (value1) is missing; OK sends the map to a location where it can
/// be found.
/// </summary>
public class FindRequisitInfoWindowController : InfoWindowController
{
	public FindRequisitInfoWindowController(InfoWindow window = null) : base(window)
	{
	}

	public override void OnOkButton()
	{
		AudioManager.Play("InterfaceAudioButtonClick");

		int artikulId = _infoWindow.infoWindowParameters.value1;

		_infoWindow.Close();

		int locationId = PlayerLocation.instance.GetLocationIdForSearchCollectionItem(artikulId);

		if (locationId == 0)
		{
			locationId = PlayerLocation.instance.GetLocationIdWithContract(PlayerLocation.SearchCondition.None);
		}

		PlayerLocation.instance.GoToLocation(locationId, LocalizationStorage.text("smh.find_requisits"));
	}
}
