/*
 * Runs a confirmation window for buying the needed amount of an item through an ArtikulBuyCommand
 * taken from the window's parameters. UpdateData must run before the buttons are used, because it
 * stores that command in _buyCommnad. It then fills the title, the description with placeholder
 * tokens, the price, the item image and the OK text. OK and Buy attempt the purchase and close the
 * window only on BuyResult.Success. Cancel and exit close it only when a command was stored.
 */
using System.Collections.Generic;

/// <summary>
/// Window controller confirming the purchase of the needed amount of an item.
/// </summary>
public class BuyAllArtikulWindowController : InfoWindowController
{
    /// <summary>
    /// Set only by UpdateData, and only when the parameters hold an ArtikulBuyCommand; the button
    /// handlers read it afterwards.
    /// </summary>
    protected ArtikulBuyCommand _buyCommnad;

    /// <summary>
    /// Constructor that specifies InfoWindow.
    /// </summary>
    /// <param name="window">InfoWindow this controller creating for.</param>
    public BuyAllArtikulWindowController(InfoWindow window = null): base(window)
    {
    }

    private void SetDescription()
    {
        // Placeholder and value pairs that tokenText applies to the data text, using the item
        // title and the command's CountItems.
        List<Pair<string, string>> tokens = new List<Pair<string, string>>();
        tokens.Add(new Pair<string, string>("%item_title%", _buyCommnad.policy.title));
        tokens.Add(new Pair<string, string>("%ammount_need%", _buyCommnad.CountItems.ToString()));
        _infoWindow.SetDescriptionText(LocalizationStorage.tokenText(_infoWindowData.text, tokens));
    }

    private void SetPrice()
    {
        // -1 marks "no currency reported"; if getMoney leaves it unchanged, the price display is
        // not updated.
        int currency = -1;
        int price = _buyCommnad.getMoney(ref currency);
        if (currency == -1)
        {
            return;
        }
        _infoWindow.UpdatePrice(currency, price);
    }

    /// <summary>
    /// Updates info window texts and buttons with info form InfoWindowData.
    /// </summary>
    public override void UpdateData()
    {
        if (_infoWindow == null || _infoWindowData == null
            || _infoWindow.infoWindowParameters == null
            || _infoWindow.infoWindowParameters.buyCommand == null)
        {
            return;
        }

        // The as cast yields null for any other BuyCommand type, and then nothing in the window is
        // filled.
        _buyCommnad = _infoWindow.infoWindowParameters.buyCommand as ArtikulBuyCommand;
        if (_buyCommnad == null)
        {
            return;
        }

        SetTitleFromData();
        SetDescription();
        SetPrice();
        _infoWindow.SetArtikulImage(true, _buyCommnad.policy.title, _buyCommnad.policy.icon);
        SetOkButtonFromData();
    }

    protected override void SetOkButtonFromData()
    {
        if (_infoWindowData == null)
        {
            return;
        }
        // For example, a button1 of "buy" gives the key "info_window_buttons.buy.text".
        string key = string.Format("{0}{1}{2}", "info_window_buttons.", _infoWindowData.button1, ".text");
        _infoWindow.SetOkText(LocalizationStorage.text(key));
    }

    #region overrided buttons logic

    public override void OnOkButton()
    {
        // play tap sound
        AudioManager.Play("InterfaceAudioButtonClick");

        OnBuyButton();
    }

    public override void OnBuyButton()
    {
        BuyResult result = _buyCommnad.Buy();
        if (result != BuyResult.Success)
        {
            return;
        }
        _infoWindow.Close();
    }

    public override void OnCancelButton()
    {
        CancelBuy();
    }

    public override bool OnExitButton()
    {
        CancelBuy();
        return true;
    }

    #endregion

    private void CancelBuy()
    {
        // play tap sound
        AudioManager.Play("InterfaceAudioButtonClick");

        // Without a stored command the click sound still plays, but the window stays open.
        if (_buyCommnad == null)
        {
            return;
        }
        _infoWindow.Close();
    }
}
