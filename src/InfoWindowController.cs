/*
 * Controllers that fill an InfoWindow's texts, images, price and item count and react to its
 * buttons. The base class holds the window and an optional InfoWindowData. Its UpdateData either
 * copies the window's own parameters or runs the protected Set...FromData steps, each of which
 * turns a data key into localized text. Subclasses override UpdateData to pick some of those steps
 * and add their own content, and override the button handlers to close, call the parameters'
 * callback, buy an item or restart the game. The window must be given through the constructor or
 * SetView, and data through SetInfoWndData, before UpdateData runs; the buying controllers cache
 * their buy command inside UpdateData, so their buy and cancel handlers depend on it having run
 * first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InfoWindowController
{
    /// <summary>
    /// The view this controller writes into; it may be null until SetView, in which case UpdateData
    /// returns early, but GetGO and the button handlers dereference it directly and need it set.
    /// </summary>
    protected InfoWindow _infoWindow; // link to real window
    /// <summary>
    /// When null, the base UpdateData falls back to the window parameters and each Set...FromData
    /// step returns early, except SetNpcImageFromData, which then uses the first quest character.
    /// </summary>
    protected InfoWindowData _infoWindowData;

    /// <summary>
    /// The window may be omitted here and supplied later through SetView.
    /// </summary>
    public InfoWindowController( InfoWindow window = null )
    {
        _infoWindow = window;
    }

    public void SetView( InfoWindow window )
    {
        _infoWindow = window;
    }

    public void SetInfoWndData( InfoWindowData infoWndData )
    {
        _infoWindowData = infoWndData;
    }

    public GameObject GetGO()
    {
        return _infoWindow.gameObject;
    }

    /// <summary>
    /// Without data, header and description are taken unlocalized from the window parameters, the
    /// avatar is the first stored quest character and the OK label is a literal; with data, each
    /// element is localized through the virtual steps, so subclass overrides of those steps apply
    /// here too.
    /// </summary>
    public virtual void UpdateData()
    {
        if (_infoWindow == null)
        {
            return;
        }

        if ( _infoWindowData == null )
        {
            _infoWindow.SetHeaderText( _infoWindow.infoWindowParameters.title );
            _infoWindow.SetDescriptionText( _infoWindow.infoWindowParameters.description );
            _infoWindow.SetNpcImage( true, QuestCharacterStorage.Get.ObjectAt( 0 ).id );
            _infoWindow.SetOkText( "OK " );
        }
        else
        {
            SetTitleFromData();
            SetNpcImageFromData();
            SetDescriptionFromData();
            SetOkButtonFromData();
            SetRightButtonFromData();
        }
    }

    /// <summary>
    /// The three handlers below are empty hooks for subclasses.
    /// </summary>
    public virtual void OnBuyButton()
    {
        // nothing by default
    }

    public virtual void OnRightButton()
    {
        // nothing to do
    }

    public virtual void OnCancelButton()
    {
        // nothing by default
    }

    /// <summary>
    /// The callback, if set, receives null and runs before the window closes.
    /// </summary>
    public virtual void OnOkButton()
    {
		if ( _infoWindow.infoWindowParameters.callBack != null )
		{
			_infoWindow.infoWindowParameters.callBack( null ); 
		}

        _infoWindow.Close();
    }

    /// <summary>
    /// The base exit handler does nothing else and reports true.
    /// </summary>
    public virtual bool OnExitButton()
    {
        return true;
    }

    protected virtual void SetTitleFromData()
    {
        if ( _infoWindowData == null )
        {
            return;
        }

        // The data title is a localization key, not display text.
        _infoWindow.SetHeaderText( LocalizationStorage.text( _infoWindowData.title ) );
    }

    protected virtual void SetDescriptionFromData( List<Pair<string, string>> listTokens = null )
    {
        if ( _infoWindowData == null )
        {
            return;
        }

        // With tokens, tokenText replaces each placeholder in the localized text by its paired
        // value, for example ("%item_title%", a title); without tokens it is a plain lookup.
        if (listTokens != null)
        {
            _infoWindow.SetDescriptionText( LocalizationStorage.tokenText(_infoWindowData.text, listTokens) );   
        }
        else
        {
            _infoWindow.SetDescriptionText( LocalizationStorage.text( _infoWindowData.text ) );
        }
    }

    protected virtual void SetOkButtonFromData()
    {
        if ( _infoWindowData == null )
        {
            return;
        }

        // Builds the key "info_window_buttons.<button1>.text"; for example button1 "buy" gives
        // "info_window_buttons.buy.text".
        string path = String.Format("{0}{1}{2}", "info_window_buttons.", _infoWindowData.button1, ".text" );
        _infoWindow.SetOkText( LocalizationStorage.text( path ) );
    }

    protected virtual void SetRightButtonFromData()
    {
        if ( _infoWindowData == null )
        {
            return;
        }

        string button2 = _infoWindowData.button2;
        // A null or empty button2 leaves the right button label as it is.
        if (string.IsNullOrEmpty(button2))
        {
            return;
        }

        string path = String.Format("{0}{1}{2}", "info_window_buttons.", _infoWindowData.button2, ".text");
        _infoWindow.SetRightBtnText( LocalizationStorage.text( path ) );
    }

    protected virtual void SetNpcImageFromData()
    {
        int avatarId = 21;
        // Avatar 0 counts as unset, so both missing data and a zero avatar fall back to the first
        // stored quest character's id.
        if ( _infoWindowData == null || _infoWindowData.avatar == 0 )
        {
            avatarId = QuestCharacterStorage.Get.ObjectAt(0).id;
        }
        else
        {
            avatarId = _infoWindowData.avatar;
        }

        _infoWindow.SetNpcImage( true, avatarId );
    }

    protected void UseTestInfoData()
    {
		// Placeholder data is created only when none exists, and an error is logged; data that is
		// already set is kept.
		if (_infoWindowData == null)
		{
	        _infoWindowData = new InfoWindowData();
	        _infoWindowData.text    = "test_text";
	        _infoWindowData.title   = "test_title";
	        _infoWindowData.button1 = "test";
	        _infoWindowData.avatar  = 21;
            Debug.LogError("No info window data!");
		}
    }
}

#region window controller for item information
public class ItemInfoWindowController : InfoWindowController
{
    public ItemInfoWindowController( InfoWindow window = null )
        : base(window)
    {
    }

    public override void UpdateData()
    {
		// Window, data and parameters are all required; otherwise nothing is shown.
		if (_infoWindow == null || _infoWindowData == null || _infoWindow.infoWindowParameters == null)
		{
			return;
		}
		
        // Parameter value1 is the artikul id; the description comes from the artikul's long
        // description rather than the data text.
        ArtikulData artikul = ArtikulsStorage.Get.artikul( _infoWindow.infoWindowParameters.value1 );
        // set description text
        _infoWindow.SetDescriptionText(Artikuls.Instance.GetDescriptionLong(artikul.id));

        // set item image
        string itemName = LocalizationStorage.text( artikul.title );  
        // The image gets the localized artikul title as its caption plus the artikul's texture
        // path.
        _infoWindow.SetArtikulImage(true, itemName, artikul.TexturePath);

        SetTitleFromData();
        SetOkButtonFromData();
        SetNpcImageFromData();
    }

    /// <summary>
    /// Buy simply closes; OK and cancel below play the click sound before closing.
    /// </summary>
    public override void OnBuyButton()
    {
        _infoWindow.Close();
    }

    public override void OnOkButton()
    {
        AudioManager.Play( "InterfaceAudioButtonClick" );
        _infoWindow.Close();
    }

    public override void OnCancelButton()
    {
        AudioManager.Play( "InterfaceAudioButtonClick" );
        _infoWindow.Close();
    }
}
#endregion

#region window controller for objects requirements 
public class LocationReqFindOrBuyWindowController : InfoWindowController
{
    /// <summary>
    /// Taken from the window parameters in UpdateData; if that command is not an ArtikulBuyCommand,
    /// UpdateData stops before filling anything and the field stays null.
    /// </summary>
    protected ArtikulBuyCommand _buyCommand = null;

    /// <summary>
    /// Price and currency from the last UpdateData, kept so OnBuyButton can open the mini bank for
    /// that amount.
    /// </summary>
    private int _price = 0;
    private int _moneyType = -1;
    
    public LocationReqFindOrBuyWindowController( InfoWindow window = null )
        : base(window)
    {
    }
    
    public override void UpdateData()
    {
		if (_infoWindow == null || _infoWindowData == null || _infoWindow.infoWindowParameters == null || _infoWindow.infoWindowParameters.buyCommand == null)
		{
			return;
		}
		
        // Stays null unless the parameters' command is an ArtikulBuyCommand, so every use below
        // can rely on that type.
        _buyCommand = _infoWindow.infoWindowParameters.buyCommand as ArtikulBuyCommand;
        if (_buyCommand == null)
        {
            return;
        }

        SetTitleFromData();
		
		// Both %item_title% and %item_name% get the policy title, and %ammount_need% gets
		// parameter value2 as text.
		List<Pair<string, string>> _listTokens = new List<Pair<string, string>>();
        _listTokens.Add(new Pair<string, string>( "%item_title%", _buyCommand.policy.title ));
        _listTokens.Add(new Pair<string, string>( "%item_name%", _buyCommand.policy.title ));
        _listTokens.Add(new Pair<string, string>( "%ammount_need%", _infoWindow.infoWindowParameters.value2.ToString() ));

        _infoWindow.SetDescriptionText( LocalizationStorage.tokenText( _infoWindowData.text, _listTokens ) );

        // Reset to -1 before getMoney, so -1 afterwards means no currency was reported and no
        // price is shown.
        _moneyType = -1;
        _price = _buyCommand.getMoney( ref _moneyType );
        if ( _moneyType != -1 )
        {
            _infoWindow.UpdatePrice( _moneyType, _price );
        }

        _infoWindow.SetArtikulImage( true, _buyCommand.policy.title, _buyCommand.policy.icon );

        SetOkButtonFromData();
        SetRightButtonFromData();
        // Shows how many of this artikul the player already owns.
        UpdateCnt();
    }

    public override void OnOkButton()
    {
        AudioManager.Play( "InterfaceAudioButtonClick" );
        // OK plays the click and then runs the same purchase as the buy button.
        OnBuyButton();      
    }
    
    public override void OnBuyButton()
    {
        BuyResult result = _buyCommand.Buy();
        // Sync events are committed right after Buy, before the result is acted on.
        evbenia.EventManager.Get.CommitSyncEvents();
        
        // No money: close and open the mini bank with the cached currency and price; other
        // failure: Finish with that result and close; success on a single-buy policy: close;
        // success with multiBuy: stay open and refresh the count for another purchase.
        if ( result == BuyResult.BUY_NO_MONEY )
        {
            _infoWindow.Close();
            BillingStorage.Get.ShowMiniBankWindow( new MiniBankParams( ( MoneyType )_moneyType, _price ) );
        }
        else if ( result != BuyResult.BUY_OK )
        {
            _buyCommand.Finish( result );
            _infoWindow.Close();
        }
        else if ( !_buyCommand.policy.multiBuy )
        {
            _infoWindow.Close();
        }
        else
        {
            UpdateCnt();
        }
    }

    public override void OnRightButton()
    {
        // The callback receives null before the window closes.
        _infoWindow.infoWindowParameters.callBack( null );
        _infoWindow.Close();
    }

    public override bool OnExitButton()
    {
        // Exit cancels the purchase through CancelBuy.
        CancelBuy();

        return true;
    }

    /// <summary>
    /// Plays the click, then finishes the command with BUY_CANCEL and closes; if UpdateData never
    /// cached a command, only the sound plays and the window stays open.
    /// </summary>
    private void CancelBuy()
    {
        AudioManager.Play( "InterfaceAudioButtonClick" );

        if (_buyCommand == null)
        {
            return;
        }

        _buyCommand.Finish( BuyResult.BUY_CANCEL );
        _infoWindow.Close();
    }

    private void UpdateCnt()
    {
        if (_buyCommand == null)
        {
            return;
        }

        // The player's inventory entry for the command's artikul; when it is null the count label
        // keeps its previous value.
        UserArtikulData artikul = player.PlayerInventory.Get.Artikul( _buyCommand.GetArtikul() );

        if ( artikul != null )
        {
            _infoWindow.SetCount( artikul.cnt );
        }
    }
}
#endregion

#region window controller for mana(patrols)
public class ManaFindOrBuyWindowController : InfoWindowController
{
    protected ArtikulBuyCommand _buyCommand = null;

    public ManaFindOrBuyWindowController( InfoWindow window = null )
        : base( window )
    {
    }

    /// <summary>
    /// Fills every data-driven element, including the right button, with no price or count.
    /// </summary>
    public override void UpdateData()
    {
		if (_infoWindow == null || _infoWindowData == null || _infoWindow.infoWindowParameters == null)
		{
			return;
		}
		
        SetNpcImageFromData();
        SetTitleFromData();
        SetOkButtonFromData();
        SetRightButtonFromData();
        SetDescriptionFromData();
    }

    /// <summary>
    /// OK and buy both close this window and open the shop inventory window with arguments 4, 527
    /// and false.
    /// </summary>
    public override void OnOkButton()
    {
        _infoWindow.Close();
        ShopInventoryWindow.Show(4, 527, false);
    }

    public override void OnBuyButton()
    {
        _infoWindow.Close();
        ShopInventoryWindow.Show(4, 527, false);
    }

    public override void OnCancelButton()
    {
        // Cancel closes first and then calls the callback with null.
        _infoWindow.Close();
        _infoWindow.infoWindowParameters.callBack( null );
    }

    /// <summary>
    /// Exit closes the window and reports true.
    /// </summary>
    public override bool OnExitButton()
    {
        _infoWindow.Close();
        return true;
    }
}
#endregion

#region window controller for multibuy
public class MultiBuyingWindowController : InfoWindowController
{
    protected BuyCommand _buyCommnad = null;

    public MultiBuyingWindowController( InfoWindow window = null )
        : base(window)
    {
    }

    public override void UpdateData()
    {
		if (_infoWindow == null || _infoWindowData == null || _infoWindow.infoWindowParameters == null || _infoWindow.infoWindowParameters.buyCommand == null) 
		{
			return;
		}
		
        // Assigned through an ArtikulBuyCommand cast, so a non-null field is always an
        // ArtikulBuyCommand, which the cast in UpdateCnt depends on.
        _buyCommnad = _infoWindow.infoWindowParameters.buyCommand as ArtikulBuyCommand;
        if (_buyCommnad == null)
        {
            return;
        }

        SetTitleFromData();
        
		// Only %item_title% is substituted here.
		List<Pair<string, string>> _listTokens = new List<Pair<string, string>>();
        _listTokens.Add(new Pair<string, string>( "%item_title%", _buyCommnad.policy.title ));
        _infoWindow.SetDescriptionText( LocalizationStorage.tokenText( _infoWindowData.text, _listTokens ) );

        // Price and currency are kept local because no branch here opens the mini bank.
        int moneyType = -1;
        int price = _buyCommnad.getMoney( ref moneyType );
        if ( moneyType != -1 )
        {
            _infoWindow.UpdatePrice( moneyType, price );
        }

        _infoWindow.SetArtikulImage( true, _buyCommnad.policy.title, _buyCommnad.policy.icon );

        SetOkButtonFromData();
        UpdateCnt();
    }

    /// <summary>
    /// Builds the same "info_window_buttons.&lt;button1&gt;.text" key as the base step.
    /// </summary>
    protected override void SetOkButtonFromData()
    {
        if ( _infoWindowData == null )
        {
            return;
        }

        string path = String.Format("{0}{1}{2}", "info_window_buttons.", _infoWindowData.button1, ".text" );
        _infoWindow.SetOkText( LocalizationStorage.text( path ) );
    }
    
    public override void OnOkButton()
    {
        // OK plays the click and then buys.
        AudioManager.Play( "InterfaceAudioButtonClick" );
        OnBuyButton();      
    }
    
    public override void OnBuyButton()
    {
        BuyResult result = _buyCommnad.Buy();
        // need sync events
        evbenia.EventManager.Get.CommitSyncEvents();

        // Every failure, including lack of money, finishes the command with its result and closes;
        // success closes for single-buy policies and refreshes the count for multiBuy ones.
        if ( result != BuyResult.BUY_OK )
        {
            _buyCommnad.Finish( result );
            _infoWindow.Close();
        }
        else if ( !_buyCommnad.policy.multiBuy )
        {
            _infoWindow.Close();
        }
        else
        {
            UpdateCnt();
        }
    }
    
    /// <summary>
    /// Cancel and exit both cancel the purchase; without a cached command only the click sound
    /// plays.
    /// </summary>
    public override void OnCancelButton()
    {
        CancelBuy();
    }

    public override bool OnExitButton()
    {
        CancelBuy();

        return true;
    }
    
    private void CancelBuy()
    {
        AudioManager.Play( "InterfaceAudioButtonClick" );

        if (_buyCommnad == null)
        {
            return;
        }

        _buyCommnad.Finish( BuyResult.BUY_CANCEL );
        _infoWindow.Close();
    }

    private void UpdateCnt()
    {
        if (_buyCommnad == null)
        {
            return;
        }

        // The field is declared as BuyCommand, so it is cast back to ArtikulBuyCommand to get the
        // artikul id; a null inventory entry leaves the count unchanged.
        UserArtikulData artikul = player.PlayerInventory.Get.Artikul( ((ArtikulBuyCommand)_buyCommnad).GetArtikul() );

        if ( artikul != null )
        {
            _infoWindow.SetCount( artikul.cnt );
        }
    }
}
#endregion

#region window controller for buying sets(packs) of items
public class PackOfItemsBuyingController : InfoWindowController
{
    public PackOfItemsBuyingController( InfoWindow window = null )
        : base(window)
    {
    }

    /// <summary>
    /// Shows title, description, OK label and avatar from the data; this controller has no buy
    /// command.
    /// </summary>
    public override void UpdateData()
    {
		if (_infoWindow == null || _infoWindowData == null || _infoWindow.infoWindowParameters == null)
		{
			return;
		}
		
        SetTitleFromData();       
        SetDescriptionFromData();
        SetOkButtonFromData();
        SetNpcImageFromData();
    }

    public override void OnOkButton()
    {
        // OK hands control to the callback with null and then closes; cancel only closes.
        _infoWindow.infoWindowParameters.callBack( null );
        _infoWindow.Close();
    }

    public override void OnCancelButton()
    {
        _infoWindow.Close();
    }
}
#endregion

public class PvpLockedWindowController : InfoWindowController
{
    protected BuyCommand _buyCommnad = null;
    
    public PvpLockedWindowController( InfoWindow window = null )
        : base(window)
    {
    }
    
    public override void UpdateData()
    {
        if ( _infoWindow == null || _infoWindowData == null || _infoWindow.infoWindowParameters == null )
        {
            return;
        }

        // Texts come from the data, then the price area is filled with fixed labels.
        SetTitleFromData();       
        SetDescriptionFromData();
        SetOkButtonFromData();

        // The money label is set to the literal "2" and the item name to a localized label.
        _infoWindow.moneyLabel.text = "2";
        _infoWindow.itemName.text = LocalizationStorage.text("info_window_label.pvp_item_house");

        // The price label shows the authority level that AuthorityLevelStorage returns for the
        // player's honor rating.
        _infoWindow.priceLabel.text = AuthorityLevelStorage.Get.levelForAuthority( PlayerHouseNetwork.Get.PlayerRaiting.honor ).ToString();

        _infoWindow.priceTitle.text = LocalizationStorage.text("info_window_label.pvp_honor_needed");
    }


    protected override void SetOkButtonFromData()
    {
        if ( _infoWindowData == null )
        {
            return;
        }
		
        string path = String.Format("{0}{1}{2}", "info_window_buttons.", _infoWindowData.button1, ".text" );
        _infoWindow.SetOkText( LocalizationStorage.text( path ) );
    }


    /// <summary>
    /// Buy and OK both hide the window rather than closing it, check the "pvp_robbery" tutorial
    /// (true here, false for OK) and then start PvP.
    /// </summary>
    public override void OnBuyButton()
    {
        AudioManager.Play( "InterfaceAudioButtonClick" );


        _infoWindow.Hide();
        player.PlayerTutorials.Instance.CheckStartTutorialMetaGame( "pvp_robbery", true );

        StartTVPVP();
    }
    
    public override void OnOkButton()
    {
        AudioManager.Play( "InterfaceAudioButtonClick" );
        _infoWindow.Hide();
        player.PlayerTutorials.Instance.CheckStartTutorialMetaGame( "pvp_robbery", false );

        StartTVPVP();
    }


    /// <summary>
    /// Does something only on Android TV: if IsNamePlayerChangeForPvP is false the name window
    /// opens, otherwise the PvP window opens with 0.
    /// </summary>
    private void StartTVPVP()
    {
        if ( evbenia.plugins.DeviceInfo.Get.IsAndroidTV )
        {
            if ( !player.Player.Get.IsNamePlayerChangeForPvP() )
            {
                EnterPvPNameWindow.ShowWindow();
            }
            else
            {
                EnterPVPWindow.ShowWindow(0);
            }
        }
    }

}


public class ReloadGameParamsController : InfoWindowController
{

    public ReloadGameParamsController( InfoWindow window = null )
        : base(window)
    {
    }

    public override void UpdateData()
    {
        if ( _infoWindow == null || _infoWindowData == null 
            || _infoWindow.infoWindowParameters == null 
            )
        {
            return;
        }                  
        // The window is made modal before its contents are filled.
        _infoWindow.SetModalState( true );

        SetTitleFromData();
        SetDescriptionFromData();
        SetOkButtonFromData();
        SetNpcImageFromData();
    }
    
    public override void OnOkButton()
    {
        // OK closes the window and then calls RestartGame with false.
        AudioManager.Play( "InterfaceAudioButtonClick" );
        _infoWindow.Close();
        GameManager.Get.RestartGame(false);
    }

    /// <summary>
    /// Exit plays the click and, unlike the base handler, returns false.
    /// </summary>
    public override bool OnExitButton()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        return false;
    }
    
}
