/*
 * Shows the time-cheat warning from window data, with no tokens. OK and cancel both play a click
 * and close, and no further action follows.
 */
using evbenia;
using UnityEngine;

public class TimeCheatsWarningWindowController : InfoWindowController
{
    public TimeCheatsWarningWindowController( InfoWindow window = null )
      : base( window )
    {
    }

    public override void UpdateData()
    {
        if (_infoWindow == null || _infoWindowData == null || _infoWindow.infoWindowParameters == null )
        {
            return;
        }

		SetTitleFromData();

		// Null means no token list is supplied for the description.
		SetDescriptionFromData(null);
		SetOkButtonFromData();
		SetNpcImageFromData();
    }

    public override void OnOkButton()
    {        
        AudioManager.Play("InterfaceAudioButtonClick");
		_infoWindow.Close();
    }
    
    public override void OnCancelButton()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        _infoWindow.Close();
    }
}
