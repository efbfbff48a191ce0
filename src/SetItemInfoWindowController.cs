/*
 * Shows details for an item in a set, taking the item from value1 and the location from value2. It
 * keeps the buy command so OK can report success to it. Buy and cancel only close the window.
 */
using UnityEngine;

public class SetItemInfoWindowController : InfoWindowController
{
    protected BuyCommand _buyCommand;

    public SetItemInfoWindowController( InfoWindow window = null )
      : base(window)
    {
    }

    public override void UpdateData()
    {
        if ( _infoWindow == null || _infoWindowData == null || _infoWindow.infoWindowParameters == null )
        {
            return;
        }

        SetTitleFromData();

        // This may be null; OnOkButton checks for that before calling Finish.
        _buyCommand = _infoWindow.infoWindowParameters.buyCommand;
		// The result is used without a null test, so value1 must name an existing artikul.
		ArtikulData artikul = ArtikulsStorage.Get.artikul(_infoWindow.infoWindowParameters.value1);
		int locationId = _infoWindow.infoWindowParameters.value2;
		
		_infoWindow.SetDescriptionText(Artikuls.Instance.GetDescriptionLongByLocation(artikul.id, locationId));
		
		// The image label gets the localized title here.
		string itemName = LocalizationStorage.text(artikul.title);
		_infoWindow.SetArtikulImage(true, itemName, artikul.TexturePath);
		
		SetOkButtonFromData();
    }

    /// <summary>
    /// Closes without finishing the buy command and without a click sound.
    /// </summary>
    public override void OnBuyButton()
    {
        _infoWindow.Close();
    }

    public override void OnOkButton()
    {
        AudioManager.Play("InterfaceAudioButtonClick");

        if(_buyCommand != null)
        {
            _buyCommand.Finish( BuyResult.BUY_OK );
        }

        _infoWindow.Close();
    }

    public override void OnCancelButton()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        _infoWindow.Close();
    }
}
