/// <summary>
/// Window controller showing information for buying and upgrading home items.
/// Doesn't has buying conditions.
/// </summary>
public class HomeItemInfoWindowController : InfoWindowController
{
    protected BuyCommand _buyCommand;

    /// <summary>
    /// Constructor that specifies InfoWindow.
    /// </summary>
    /// <param name="window">InfoWindow this controller creating for.</param>
    public HomeItemInfoWindowController(InfoWindow window = null): base(window)
    {
    }

    /// <summary>
    /// Updates info window texts and buttons with info form InfoWindowData.
    /// </summary>
    public override void UpdateData()
    {
        // Any missing piece leaves the window unchanged. Unlike the buy-all window, a missing buy
        // command is allowed here.
        if (_infoWindow == null || _infoWindowData == null
            || _infoWindow.infoWindowParameters == null)
        {
            return;
        }

        // update title
        SetTitleFromData();

        // Stored even when null. This controller never runs the command: buying only closes the
        // window.
        _buyCommand = _infoWindow.infoWindowParameters.buyCommand;

        // For this window, value1 carries the house card id.
        HouseCardData homeItem = HouseCardStorage.Get.GetCardById(_infoWindow.infoWindowParameters.value1);
        
        // getting text descriptions
        _infoWindow.SetDescriptionText(player.PlayerHouse.GetCurrentGradeCardDesctription(homeItem) + "\n" + player.PlayerHouse.GetCurrentGradeDescription(homeItem, -1, false));

        string itemName = LocalizationStorage.text(homeItem.title);
        _infoWindow.itemHolder.mainTexture = homeItem.GetTexture();
        _infoWindow.itemName.text = itemName;

        SetOkButtonFromData();
    }

    #region overrided buttons logic

    /// <summary>
    /// Player confirmed buying in info window.
    /// </summary>
    public override void OnBuyButton()
    {
        // Closes without the tap sound that OK and Cancel play.
        _infoWindow.Close();
    }

    /// <summary>
    /// Player pressed OK button in info window.
    /// </summary>
    public override void OnOkButton()
    {
        // play tap sound
        AudioManager.Play("InterfaceAudioButtonClick");

        _infoWindow.Close();
    }

    /// <summary>
    /// Player pressed Cancel button.
    /// </summary>
    public override void OnCancelButton()
    {
        // play tap sound
        AudioManager.Play("InterfaceAudioButtonClick");

        _infoWindow.Close();
    }

    #endregion

}
