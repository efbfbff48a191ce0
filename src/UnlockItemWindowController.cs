/*
 * Fills an unlock dialog from an artikul unlock command. It shows the price, the item image, and a
 * description with the item title and unlock price substituted. Button handling comes from
 * MultiBuyingWindowController.
 */
using System.Collections.Generic;
using UnityEngine;
using evbenia;

public class UnlockItemWindowController : MultiBuyingWindowController
{
    public UnlockItemWindowController( InfoWindow window = null )
      : base( window )
    {
    }

    public override void UpdateData()
    {
        if ( _infoWindow == null || _infoWindowData == null || _infoWindow.infoWindowParameters == null || _infoWindow.infoWindowParameters.buyCommand == null )
        {
            return;
        }

        // Any other command type stops here, leaving only what earlier calls set.
        _buyCommnad = _infoWindow.infoWindowParameters.buyCommand as ArtikulUnlockCommand;
        if ( _buyCommnad == null )
        {
            return;
        }

        SetTitleFromData();
        SetOkButtonFromData();

        // moneyType still -1 after the call means no price is shown.
        int moneyType = -1;
        int money = _buyCommnad.getMoney( ref moneyType );
        if ( moneyType != -1 )
        {
            _infoWindow.UpdatePrice( moneyType, money );
        }
        var list = new List<Pair<string, string>>();
        list.Add(new Pair<string, string>("%item_title%", _buyCommnad.policy.title));
        // money goes into the text even when no currency was reported, so the text shows whatever
        // getMoney returned.
        list.Add(new Pair<string, string>("%open_price%", money.ToString()));
        _infoWindow.SetDescriptionText( LocalizationStorage.tokenText( _infoWindowData.text, list ) );

        _infoWindow.SetArtikulImage(true, _buyCommnad.policy.title, _buyCommnad.policy.icon);
    }
}
