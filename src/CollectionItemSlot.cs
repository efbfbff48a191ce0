/*
 * Shows one collection item with its icon, title and owned count from PlayerInventory, dimming it
 * to 0.4 when the player has none. updateData also caches the location where the item can be
 * searched for; clicking info opens either an item window whose buy action travels there or a
 * not-found message when that location is 0.
 */
using player;
using UnityEngine;

public class CollectionItemSlot : MonoBehaviour
{
	public CollectionBottomPanel bottomPanel;
	public	UIImageButton		infoButton;
	public UILabel				titleLabel;
	public UITexture			itemIconTexture;
	public UILabel				countLabel;
	public UISprite			countSprite;

	protected ArtikulData	_artData;
	private int _locationIdForSearchItem;

	public void OnInfoClick()
	{
		if (_artData != null)
		{
			// The location is cached by updateData, so it reflects player state at bind time, not
			// at click time.
			if (_locationIdForSearchItem > 0)
			{
				var buyPolicy = BuyPolicy.Default(); 

				// The buy command is used only for its callback, which sends the player to the
				// item's location.
				BuyCommand buyCommand = new BuyCommand(
							buyPolicy,
							(command) => OnGoToLocation(),
							null,
							null,
							null
				);
				InfoWindowParameters.setItemInfoParamaters.buyCommand = buyCommand;
				InfoWindowParameters.setItemInfoParamaters.value1 = _artData.id;
				InfoWindowParameters.setItemInfoParamaters.value2 = _locationIdForSearchItem;
				InfoWindow.Show(InfoWindowParameters.setItemInfoParamaters);
			}
			else
			{
				InfoWindow.Show(LocalizationStorage.text("info_not_found_item_in_location.title"),
								LocalizationStorage.text("info_not_found_item_in_location.text"));
			}
		}
	}
	
	public void updateData(int artId)
	{
		var ad = ArtikulsStorage.Get.artikul(artId);
		updateData(ad);
	}

	public void updateData(ArtikulData artData)
	{
		_artData = artData;
		var userData = player.PlayerInventory.Get.Artikul(_artData.id);
		itemIconTexture.mainTexture = _artData.GetTexture();
		titleLabel.text = _artData.title;
		if (userData != null)
		{
			itemIconTexture.alpha = 1f;
			countLabel.text = userData.cnt.ToString();
			RSNGUITools.SetActive(countSprite.gameObject, true);
		}
		else
		{
			itemIconTexture.alpha = 0.4f;
			RSNGUITools.SetActive(countSprite.gameObject, false);
		}
		
		_locationIdForSearchItem = player.PlayerLocation.instance.GetLocationIdForSearchCollectionItem(_artData.id);
	}

	#region GoToLocationButton
	private void OnGoToLocation()
	{
		// A 0 location falls back to any location found with SearchCondition.None.
		if (_locationIdForSearchItem == 0)
		{
			_locationIdForSearchItem = player.PlayerLocation.instance.GetLocationIdWithContract(player.PlayerLocation.SearchCondition.None);
		}
			player.PlayerLocation.instance.GoToLocation(_locationIdForSearchItem, null);

		// Hides every open window, not just the collection window, before the location is shown.
		WindowManager.Get.HideAllWindow();
	}

	#endregion
}
