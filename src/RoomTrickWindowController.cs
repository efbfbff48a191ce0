/*
 * Fills an info window from an artikul purchase command and reports success to that command when
 * OK is pressed. UpdateData reads the command from the window parameters and shows the price. It
 * also fills the description token and the item image, then the title and OK button. OnOkButton
 * completes the same stored command and closes the window.
 */
using UnityEngine;
using System.Collections.Generic;
using evbenia;

public class RoomTrickWindowController : MultiBuyingWindowController
{
    public RoomTrickWindowController( InfoWindow window = null )
      : base( window )
    {
    }

    public override void UpdateData()
    {
        if ( _infoWindow == null || _infoWindowData == null || _infoWindow.infoWindowParameters == null || _infoWindow.infoWindowParameters.buyCommand == null )
        {
            return;
        }

        // Any other kind of command leaves the window unfilled, and OnOkButton then skips Finish.
        _buyCommnad = _infoWindow.infoWindowParameters.buyCommand as ArtikulBuyCommand;
        if ( _buyCommnad == null )
        {
            return;
        }

        // getMoney writes the currency through the ref argument, so -1 surviving the call means no
        // price is shown.
        int moneyType = -1;
        int money = _buyCommnad.getMoney( ref moneyType );
        if ( moneyType != -1 )
        {
            _infoWindow.UpdatePrice( moneyType, money );
        }

        var list = new List<Pair<string,string>>();
        // "%item_name%" in the data text is replaced with the policy title.
        list.Add(new Pair<string, string>("%item_name%",_buyCommnad.policy.title));
        _infoWindow.SetDescriptionText( LocalizationStorage.tokenText( _infoWindowData.text, list ) );

        // The image label takes the policy title before the next line overwrites it with the
        // window data title, so these two lines must stay in this order.
        _infoWindow.SetArtikulImage( true, _buyCommnad.policy.title, _buyCommnad.policy.icon );
        _buyCommnad.policy.title = _infoWindowData.title;
        SetTitleFromData();

        SetOkButtonFromData();
    }

    public override void OnOkButton()
    {
        AudioManager.Play( "InterfaceAudioButtonClick" );
        
        // This controller never calls Buy itself; it only reports BUY_OK to the command before
        // closing.
        if ( _buyCommnad != null )
        {
            _buyCommnad.Finish( BuyResult.BUY_OK );
        }

        _infoWindow.Close();
    }
}
