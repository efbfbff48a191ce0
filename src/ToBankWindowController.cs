/*
 * Tells the player to visit the bank for a currency given by value1, and OK closes this window and
 * opens the bank for that currency. The description override ignores the data text and picks a
 * localization key from value1 instead.
 */
using System.Collections.Generic;
using evbenia;
using UnityEngine;

public class ToBankWindowController : InfoWindowController
{
    public ToBankWindowController( InfoWindow window = null ) : base( window )
    {
    }

    public override void UpdateData()
    {
        if ( _infoWindow == null || _infoWindowData == null || _infoWindow.infoWindowParameters == null )
        {
            return;
        }

		SetTitleFromData();
		SetDescriptionFromData(null);
        SetOkButtonFromData();
        SetNpcImageFromData();
    }

    public override void OnOkButton()
    {
        AudioManager.Play( "InterfaceAudioButtonClick" );
        // The window is closed first, and its parameters are still read afterwards to choose the
        // bank currency.
        _infoWindow.Close();

        // value1 is cast straight to MoneyType.
        BillingStorage.Get.ShowBankWindow( (MoneyType)_infoWindow.infoWindowParameters.value1 );
    }

    public override void OnCancelButton()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        _infoWindow.Close();
    }

    /// <summary>
    /// Builds the text from one of two fixed keys rather than _infoWindowData.text. For example,
    /// value1 1 gives "infoWindow.coinBank"; 0 or any other value gives "infoWindow.rubyBank".
    /// </summary>
    protected override void SetDescriptionFromData( List<Pair<string, string>>  listTokens = null)
    {
        if ( _infoWindowData == null )
        {
            return;
        }
        
        string tokenLine = "infoWindow.rubyBank";
		// infoWindowParameters is not tested here, so this relies on UpdateData having checked it
		// before the call.
		if (_infoWindow.infoWindowParameters.value1 == 1)
		{
			tokenLine = "infoWindow.coinBank";
		}

		// With tokens the key is token-substituted; null gives the plain localized text.
		if ( listTokens != null )
		{
			_infoWindow.SetDescriptionText( LocalizationStorage.tokenText( tokenLine, listTokens ) );
		}
		else
		{
			_infoWindow.SetDescriptionText(LocalizationStorage.text(tokenLine));
		}
    }
}
