/*
 * Shows the offer to unlock a location for real currency. UpdateData shows the price, the
 * description with the price token, and the location name and icon, then the title. Buy runs the
 * command, and only on BUY_OK does it unlock the location and grant an optional artikul. It then
 * closes the window, refreshes the global map buttons and fires LOCATION_UNLOCKED, in that order.
 */
using UnityEngine;
using evbenia;
using System.Collections.Generic;

public class UnlockLocationForRealController : InfoWindowController
{
    public UnlockLocationForRealController( InfoWindow window = null )
      : base( window )
    {
    }

    public override void UpdateData()
    {
        if ( _infoWindow == null || _infoWindowData == null || _infoWindow.infoWindowParameters == null )
        {
            return;
        }
        
        // Called before the title is set; it reads buyCommand without a null test, so parameters
        // must carry a command.
        InitInterfaceData();
		SetTitleFromData();
    }

    private void InitInterfaceData()
    {
        int moneyType = -1;
        // -1 surviving the call means no currency was reported and no price is shown.
        int money = _infoWindow.infoWindowParameters.buyCommand.getMoney( ref moneyType );
        if ( moneyType != -1 )
        {
            _infoWindow.UpdatePrice( moneyType, money );
        }

        var _tokens = new List<Pair<string, string>>();
        // Replaces "%open_price%" in the description with the amount, e.g. 150 gives "150".
        _tokens.Add(new Pair<string, string>("%open_price%", money.ToString()));

        SetOkButtonFromData();
        SetDescriptionFromData(_tokens);

        // value1 is the location id; the location is used without a null test.
        LocationData location = LocationsStorage.Get.getLocation( _infoWindow.infoWindowParameters.value1 );
        _infoWindow.itemName.text = location.title;
        _infoWindow.SetItemImage(location.GetIconSquareTexture);
    }

    public override void OnBuyButton()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        // Buy results other than BUY_OK do nothing, so the window stays open.
        BuyResult result = _infoWindow.infoWindowParameters.buyCommand.Buy();
        switch ( result )
        {
            case BuyResult.BUY_OK:
            {
                // The storage is updated before the map buttons are refreshed, so the buttons show
                // the unlocked state; the event fires last.
                UnlockLocation();
                _infoWindow.Close();
                UpdateLocationButtonOnScreen();
                EventManager.Get.FireEvent(EngineEvent.LOCATION_UNLOCKED);
                break;
            }
            default:
            {
                break;
            }
        }
    }

    /// <summary>
    /// Does nothing when no global map screen exists; otherwise it rebuilds the location buttons
    /// and turns the map back on.
    /// </summary>
    private void UpdateLocationButtonOnScreen()
    {
        GlobalMapScreen globalMapScreen = ScreenManager.Get.globalMapScreen;
        if ( globalMapScreen == null )
        {
            return;
        }

        globalMapScreen.GetMapComponent().UpdateLocationButtons();
        
        globalMapScreen.SetGlobalMapActive(true);
    }

    private void UnlockLocation()
    {
        // value1 carries the location id, as in InitInterfaceData.
        int locationId = _infoWindow.infoWindowParameters.value1;

        // open
        UserLocationsStorage.Get.openLocation( locationId, true );

        // A non-zero value2 is an artikul id, and one unit of it is added to the inventory; zero
        // grants nothing.
        if ( _infoWindow.infoWindowParameters.value2 != 0 )
        {
            player.PlayerInventory.Get.AddArtikul( _infoWindow.infoWindowParameters.value2, 1 );
        }
    }

    public override void OnCancelButton()
    {
        // Only this handler tests the window for null before using it.
        if ( _infoWindow == null)
        {
            return;
        }

        AudioManager.Play("InterfaceAudioButtonClick");
        _infoWindow.Close();
    }
}
