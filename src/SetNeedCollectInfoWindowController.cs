/*
 * Shows a message naming the set to collect, looked up by value1 and inserted into the data's
 * description tokens. Every button just closes the window.
 */
using System.Collections.Generic;
using evbenia;
using UnityEngine;

public class SetNeedCollectInfoWindowController : InfoWindowController
{
    private SetData _setData;
    
    public SetNeedCollectInfoWindowController( InfoWindow window = null )
      : base(window)
    {
    }
    
    public override void UpdateData()
    {
        if ( _infoWindow == null || _infoWindowData == null || _infoWindow.infoWindowParameters == null )
        {
            return;
        }
        
        // _setData is dereferenced on the next lines, so value1 must name an existing set.
        _setData = SetStorage.Get.getSet( _infoWindow.infoWindowParameters.value1 );
		
        var list = new List<Pair<string,string>>();
        // Replaces "%collection%" in the description with the set's title.
        list.Add(new Pair<string, string>( "%collection%", _setData.title ));

        SetTitleFromData();
		SetDescriptionFromData( list );
        SetOkButtonFromData();
        SetNpcImageFromData();
    }
    
    /// <summary>
    /// Buy and OK close with no click sound; only cancel plays it.
    /// </summary>
    public override void OnBuyButton()
    {
        _infoWindow.Close();
    }
    
    public override void OnOkButton()
    {
        _infoWindow.Close();
    }
    
    public override void OnCancelButton()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        _infoWindow.Close();
    }
}
