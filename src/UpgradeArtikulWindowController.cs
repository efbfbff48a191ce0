/*
 * Fills an artikul upgrade dialog from an ArtikulUpgadeCommand. It shows the title, price, the
 * policy's message as the description, and the item image. Button handling comes from
 * MultiBuyingWindowController.
 */
using UnityEngine;
using evbenia;

public class UpgradeArtikulWindowController : MultiBuyingWindowController
{
    public UpgradeArtikulWindowController( InfoWindow window = null )
      : base(window)
    {
    }

    public override void UpdateData()
    {
        if ( _infoWindow == null || _infoWindowData == null || _infoWindow.infoWindowParameters == null || _infoWindow.infoWindowParameters.buyCommand == null )
        {
            return;
        }

        // Other command types stop here, leaving the window unfilled.
        _buyCommnad = _infoWindow.infoWindowParameters.buyCommand as ArtikulUpgadeCommand;
        if ( _buyCommnad == null )
        {
            return;
        }

        SetTitleFromData();

        int moneyType = -1;
        int money = _buyCommnad.getMoney( ref moneyType );
        if ( moneyType != -1 )
        {
            _infoWindow.UpdatePrice( moneyType, money );
        }

        // Reads through the parameters, which hold the same object as _buyCommnad. The policy
        // message is used as-is, with no token substitution.
        _infoWindow.SetDescriptionText( _infoWindow.infoWindowParameters.buyCommand.policy.message );

        _infoWindow.SetArtikulImage(true, _buyCommnad.policy.title, _buyCommnad.policy.icon);

        SetOkButtonFromData();
    }
}
