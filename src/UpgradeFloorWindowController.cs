/*
 * Shows a house floor upgrade with current and after income and a price, and runs the
 * HouseBuyCommand when OK or Buy is pressed. On a failed run it finishes the command with the
 * result, waits for any spinner and closes. A successful single-buy also waits and closes, while a
 * multi-buy leaves the window open. Cancel and exit finish the command as BUY_CANCEL. The
 * "upgrade_home" window code shows the house icon and a fixed label in place of the NPC and floor
 * image.
 */
using UnityEngine;
using evbenia;
using System.Collections;
using System.Collections.Generic;

public class UpgradeFloorWindowController : InfoWindowController
{
    /// <summary>
    /// Set in UpdateData; every button handler below relies on it having been set there.
    /// </summary>
    protected BuyCommand _buyCommnad;

    public UpgradeFloorWindowController( InfoWindow window = null )
      : base( window )
    {
    }

    public override void UpdateData()
    {
        if ( _infoWindow == null || _infoWindowData == null || _infoWindow.infoWindowParameters == null || _infoWindow.infoWindowParameters.buyCommand == null )
        {
            return;
        }

        // Any other command type stops setup, and the button handlers then find this field null.
        _buyCommnad = _infoWindow.infoWindowParameters.buyCommand as HouseBuyCommand;
        if ( _buyCommnad == null )
        {
            return;
        }

        SetTitleFromData();

        // value1 is the floor id; floorData is used without a null test.
        HouseFloorData floorData = HouseFloorStorage.Get.GetFloorById( _infoWindow.infoWindowParameters.value1 );
        // The second argument 0 gives the "%current_income%" value and 1 gives the
        // "%after_income%" value.
        player.HouseFloorProduction prevProducton = player.PlayerHouse.GetHouseFloorProduction( floorData.id, 0 );
        player.HouseFloorProduction curProducton = player.PlayerHouse.GetHouseFloorProduction( floorData.id, 1 );
        // A count of 0 or less is shown as 5, e.g. -1 becomes 5.
        if ( curProducton.productionCount <= 0 )
        {
            curProducton.productionCount = 5;
        }

        // The window code picks the layout: "upgrade_home" hides the NPC and shows the house icon
        // with a fixed label.
        bool windowForUpgradeHouse = _infoWindow.infoWindowParameters.wndCode == "upgrade_home";
        if (!windowForUpgradeHouse)
        {
            SetNpcImageFromData();
        }

        int moneyType = -1;
        int money = _buyCommnad.getMoney( ref moneyType );
        if ( moneyType != -1 )
        {
            // Puts the price under the description, unlike the UpdatePrice used by other
            // controllers.
            _infoWindow.UpdatePriceUnderDescription( moneyType, money );
        }

        var list = new List<Pair<string, string>>();
        list.Add(new Pair<string, string>("%current_income%", prevProducton.productionCount.ToString()));
        list.Add(new Pair<string, string>("%after_income%", curProducton.productionCount.ToString()));
        list.Add(new Pair<string, string>("%price%", money.ToString()));

        _infoWindow.SetDescriptionText( LocalizationStorage.tokenText( _infoWindowData.text, list ) );

        // artikul
        if (windowForUpgradeHouse)
        {
            _infoWindow.itemHolder.mainTexture = player.PlayerHouse.GetHouseIcon();
			_infoWindow.itemName.text = LocalizationStorage.text("info_window_label.pvp_item_house");
        }
        else
        {
            _infoWindow.SetArtikulImage(true, floorData.title, _buyCommnad.policy.icon);
        }

        SetOkButtonFromData();
        UpdateCnt();
    }

    /// <summary>
    /// Sets only the OK text, built from button1; for example "buy" gives the key
    /// "info_window_buttons.buy.text".
    /// </summary>
    protected override void SetOkButtonFromData()
    {
        if ( _infoWindowData == null )
        {
            return;
        }

        string line = string.Format( "{0}{1}{2}", "info_window_buttons.", _infoWindowData.button1, ".text" );
        _infoWindow.SetOkText( LocalizationStorage.text( line ) );
    }

    /// <summary>
    /// OK goes through the same purchase path as Buy, after the click sound.
    /// </summary>
    public override void OnOkButton()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        OnBuyButton();
    }

    public override void OnBuyButton()
    {
        // Sync events are committed right after Run, before the result is checked.
        BuyResult result = _buyCommnad.Run();
        EventManager.Get.CommitSyncEvents();
        if ( result != BuyResult.BUY_OK )
        {
            _buyCommnad.Finish( result );
            _infoWindow.StartCoroutine(WaitForSpinnerAndClose());
            return;
        }

        // After a successful single buy the window closes without Finish being called here.
        if ( !_buyCommnad.policy.multiBuy )
        {
            _infoWindow.StartCoroutine(WaitForSpinnerAndClose());
            return;
        }

        UpdateCnt();
    }

    /// <summary>
    /// Polls each frame until no spinner window exists, then waits one more frame before closing.
    /// </summary>
    private IEnumerator WaitForSpinnerAndClose()
    {
        while (SpinnerWindow.Get != null)
        {
            yield return null;
        }

        // wait 1-frame, cause spinner's log_structure_update_ok handler
        // also have coroutine, which may wait until ui_window_shop loaded
        yield return null;

        _infoWindow.Close();
    }

    public override void OnCancelButton()
    {
        CancelBuy();
    }

    /// <summary>
    /// Returns true after cancelling.
    /// </summary>
    public override bool OnExitButton()
    {
        CancelBuy();

        return true;
    }

    private void CancelBuy()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        
        // With no command the window is not closed either.
        if ( _buyCommnad == null )
        {
            return;
        }

        _buyCommnad.Finish( BuyResult.BUY_CANCEL );
        _infoWindow.Close();
    }

    private void UpdateCnt()
    {
        if ( _buyCommnad == null )
        {
            return;
        }
    }
}
