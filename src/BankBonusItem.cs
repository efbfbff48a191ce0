/*
 * Shows a bonus slot whose background sprite depends on the money type and whose image is the
 * given texture. Clicking its info button opens InfoWindow for ArtikulId.
 */
using UnityEngine;

public class BankBonusItem : MonoBehaviour
{
	public UISprite	Background;
	public UITexture Image;
	
	[HideInInspector]
	public int ArtikulId;
	
	public void ShowBonusItem( int moneyType, Texture2D image )
	{
		RSNGUITools.SetActive(gameObject, true);
		
		// A money type of 1 gets the blue slot, and every other value falls through to the green
		// slot.
		if( moneyType == 1 )
		{
			Background.spriteName = "sub_slot_blue";
		}
		else
		{
		Background.spriteName = "sub_slot_green";
	}
	
	Image.mainTexture = image;
}
	
public void OnInfoButtonClick()
{
		InfoWindowParameters.itemInfoParamaters.value1 = ArtikulId;
		InfoWindow.Show(InfoWindowParameters.itemInfoParamaters);	
}
	
}
