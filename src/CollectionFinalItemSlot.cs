/*
 * Shows the reward item of a set: its icon and title, drawn at full opacity with a count badge
 * when the player's set record has a positive ecount, otherwise dimmed to 0.4 with the badge
 * hidden.
 */
using player;
using UnityEngine;

public class CollectionFinalItemSlot : MonoBehaviour
{
	public UIImageButton	infoButton;
	public UILabel		titleLabel;
	public UITexture	itemIconTexture;
	public UILabel		countLabel;
	public UISprite	countSprite;

	private SetData		_setData;
	private UserSetData	_userSetData;
	private ArtikulData	_artData;

	public void OnInfoClick()
	{
		if (_artData != null)
		{
			// The shared item-info parameters are rewritten before every show, so the window
			// displays whichever item was clicked last.
			InfoWindowParameters.itemInfoParamaters.value1 = _artData.id;
			InfoWindow.Show(InfoWindowParameters.itemInfoParamaters);
		}
	}

	public void updateData(int setId)
	{
		SetData sd = SetStorage.Get.getSet(setId);
		updateData(sd);
	}

	public void updateData(SetData setData)
	{
		_setData	= setData;
		// A null user set is handled below as not yet collected, but the artikul lookup is used
		// without a null check.
		_userSetData = UserSetStorage.Get.GetUserSet(_setData.id);
		_artData	= ArtikulsStorage.Get.artikul(_setData.artikulId);
		itemIconTexture.mainTexture = _artData.GetTexture();
		titleLabel.text = _artData.title;
		if (_userSetData != null && _userSetData.ecount > 0)
		{
			itemIconTexture.alpha = 1f;
			countLabel.text = _userSetData.ecount.ToString();
			RSNGUITools.SetActive(countSprite.gameObject, true);
		}
		else
		{
			itemIconTexture.alpha = 0.4f;
			RSNGUITools.SetActive(countSprite.gameObject, false);
		}
	}
}
