/*
 * Shows a modal prompt to update the game, and OK opens the app's store page. The page is chosen
 * by whether the device is an Android TV. No handler here closes the window.
 */
using evbenia;
using UnityEngine;
using evbenia.plugins;

public class UpdateGameParamsController : InfoWindowController
{
	public UpdateGameParamsController( InfoWindow window = null )
      : base( window )
    {
    }

    public override void UpdateData()
    {
		if ( _infoWindow == null || _infoWindowData == null || _infoWindow.infoWindowParameters == null )
		{
			return;
		}
		
		// Sets the window modal before its content is filled.
		_infoWindow.SetModalState(true);
		SetTitleFromData();
		SetDescriptionFromData(null);
		SetOkButtonFromData();
		SetNpcImageFromData();
    }

    public override void OnOkButton()
    {        
        AudioManager.Play("InterfaceAudioButtonClick");
        
        // TV devices get the TV app's store page and other devices get the regular one; the window
        // stays open.
        if (DeviceInfo.Get.IsAndroidTV)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.talritec.runningshadowandroidtv");
        }
        else
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.talritec.runningshadowandroid");
        }
    }
    
	/// <summary>
	/// Only plays the click sound and returns false, leaving the window open.
	/// </summary>
	public override bool OnExitButton()
	{
		AudioManager.Play("InterfaceAudioButtonClick");
		
		return false;
	}
}
