/*
 * Confirms using an item, taken by id from value1, with its title in the description and its image
 * shown. OK passes the artikul to the shop inventory window's controller to use it, then closes.
 */
using UnityEngine;
using System.Collections.Generic;
using evbenia;

public class UseItemWindowController : InfoWindowController
{
    private ArtikulData _artikulData;

    public UseItemWindowController( InfoWindow window = null )
      : base( window )
    {
    }

    public override void UpdateData()
    {
        if ( _infoWindow == null || _infoWindowData == null || _infoWindow.infoWindowParameters == null )
        {
            return;
        }

        SetTitleFromData();
        
        // A missing artikul leaves the description and image unchanged and keeps _artikulData
        // null.
        _artikulData = ArtikulsStorage.Get.artikul( _infoWindow.infoWindowParameters.value1 );
        if ( _artikulData != null )
        {
            var _tokens = new List<Pair<string, string>>();
            _tokens.Add(new Pair<string, string>("%item_title%", _artikulData.title));
            // Replaces "%item_title%" in the data text with the artikul title.
            _infoWindow.SetDescriptionText(LocalizationStorage.tokenText(_infoWindowData.text, _tokens));
        }

        if ( _artikulData != null )
        {
            _infoWindow.SetArtikulImage(true, _artikulData.title, _artikulData.TexturePath);
        }

        SetOkButtonFromData();
    }

    public override void OnOkButton()
    {
        AudioManager.Play("InterfaceAudioButtonClick");

        // Passes _artikulData even if it is null; ShopInventoryWindow.Get must exist when OK is
        // pressed.
        ShopInventoryWindow.Get.controller.UseItem( _artikulData );
        _infoWindow.Close();
    }

    public override void OnCancelButton()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        _infoWindow.Close();
    }
}
