/*
 * Confirms taking off a worn item, with the item from value1 and the equipment slot from value2.
 * OK unequips that slot and closes; cancel just closes.
 */
using System.Collections.Generic;
using evbenia;
using UnityEngine;

public class UnwearItemWindowController : InfoWindowController
{
    public UnwearItemWindowController( InfoWindow window = null )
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

        // If value1 names no artikul, the description and image are left untouched.
        ArtikulData artikul = ArtikulsStorage.Get.artikul( _infoWindow.infoWindowParameters.value1 );
        if ( artikul != null )
        {
            var _tokens = new List<Pair<string, string>>();
            _tokens.Add(new Pair<string, string>("%item_title%", artikul.title));
            // Replaces "%item_title%" in the data text with the artikul title.
            _infoWindow.SetDescriptionText( LocalizationStorage.tokenText( _infoWindowData.text, _tokens ) );
        }

        if ( artikul != null )
        {
            _infoWindow.SetArtikulImage( true, artikul.title, artikul.TexturePath );
        }

        SetOkButtonFromData();
    }

    public override void OnOkButton()
    {
        AudioManager.Play("InterfaceAudioButtonClick");

        // The slot comes from value2 and not from the artikul in value1, so both parameters must
        // agree.
        player.PlayerEquipment.Get.UnequipItemFromSlot( _infoWindow.infoWindowParameters.value2 );
        _infoWindow.Close();
    }

    public override void OnCancelButton()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        _infoWindow.Close();
    }
}
