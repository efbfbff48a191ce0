/*
 * Drives the lower panel of the collection window for the one set chosen there. UpdateData binds
 * that set to the item slots, the final-item slot and the requisite slots, then colours the charge
 * button and status tape from two PlayerCollections checks: whether the set is chargeable and
 * whether its needs are met. The charge and requisite buttons either charge the set or open
 * RequisiteShop, and purchase callbacks call UpdateView, which refreshes the slots and has the
 * window rebind the set. Every handler reads _currentSetData.id, so UpdateData has to run before
 * any button is pressed.
 */
using System.Collections.Generic;
using evbenia;
using player;
using UnityEngine;

public class CollectionBottomPanel : MonoBehaviour
{
	public UILabel				rewardLabel;
	public UILabel				titleLabel;
	public UISprite			statusTape;
	public UILabel				statusLabel1;
	public UILabel				statusLabel2;
	public CollectionFinalItemSlot finalItem;
	public UIButton			chargeButton;
	public UILabel				chargeButtonLabel;
	public List<CollectionRequisitSlot> requisitSlots;
	public List<CollectionItemSlot> itemSlots;
	public CollectionWindow		collectionWindow;
	public RewardPicker		picker;

	/// <summary>
	/// Location the player is sent to when searching for a missing item; 0 means none was found,
	/// and OnGoToLocation then falls back to a location with no contract condition.
	/// </summary>
	private int _locationIdForSearchItem;
	private SetData _currentSetData;

	/// <summary>
	/// Three outcomes: a chargeable set whose needs are all met is charged, a chargeable set with
	/// an unmet need opens the shop through CheckNeeds, and a set that is not chargeable opens the
	/// shop directly.
	/// </summary>
	public void onChargeButton()
	{
		if (PlayerCollections.Get.IsChargable(_currentSetData.id))
		{
			if (this.CheckNeeds())
			{
				AudioManager.Play("InterfaceAudioButtonClick");
				PlayerCollections.Get.ChargeCollection(_currentSetData.id);
				player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_collection_charge");
			}
		}
		else
		{
			RequisiteShop.Show(_currentSetData.id, OnBuyPrerequisit, WindowLayer2.New);
		}
	}

	private void ShowFindRequisitsWindow()
	{
		// Only the first still-needed requisite is searched for; with an empty list no window
		// opens.
		var prereqs = PlayerCollections.Get.GetNeedRequsitsIds(_currentSetData);
		if (prereqs.Count <= 0)
			return;

		var artId = prereqs[0];
		_locationIdForSearchItem = player.PlayerLocation.instance.GetLocationIdForSearchCollectionItem(artId);
		// The id is kept in the field so that OnFindRequisit, called later from the info window,
		// knows where to go.
		if (_locationIdForSearchItem > 0)
		{
			InfoWindowParameters.infoWindowFindRequisit.value1 = artId;
			InfoWindowParameters.infoWindowFindRequisit.value2 = _locationIdForSearchItem;
			InfoWindowParameters.infoWindowFindRequisit.callBack = OnFindRequisit;
			InfoWindow.Show(InfoWindowParameters.infoWindowFindRequisit);
		}
		else
		{
			InfoWindow.Show(LocalizationStorage.text("info_not_found_item_in_location.title"), LocalizationStorage.text("info_not_found_item_in_location.text"));
		}
	}

	private void OnFindRequisit(object obj)
	{
		player.PlayerLocation.instance.GoToLocation(_locationIdForSearchItem, null);
		// The hide coroutine runs on GameManager rather than on this panel, since Unity stops
		// coroutines whose object is deactivated.
		GameManager.Get.StartCoroutine(CollectionWindow.Get.HideDelay());
	}

	private void OnArtikulBuy()
	{
	}

	/// <summary>
	/// Stops at the first unmet need, opens the shop for the set and returns false, so the shop
	/// opens at most once per call.
	/// </summary>
	private bool CheckNeeds()
	{
		foreach (var need in _currentSetData.setNeedDataList)
		{
			if (!PlayerCollections.Get.CheckSetNeed(need))
			{
				RequisiteShop.Show(_currentSetData.id, OnBuyPrerequisit, WindowLayer2.New);
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Repaints first so the status reflects the purchase, then re-checks, which reopens the shop
	/// if another need is still unmet.
	/// </summary>
	private void OnBuyPrerequisit(ArtikulData ad)
	{
		UpdateView();
		CheckNeeds();
	}
	
	public void UpdateData(SetData setData)
	{
		_currentSetData = setData;
		var artikuls = ArtikulsStorage.Get.artikulsBySet(setData.id);
		// More than 5 artikuls is only logged; binding continues.
		if (artikuls.Count > 5)
		{
			Debug.LogWarning("Invalid Collection Items Count. SetId:" + setData.id + " cnt:" + artikuls.Count);
		}

		// Each item slot reads the artikul at its own index, so the set must have at least as many
		// artikuls as there are item slots.
		for (int i = 0; i < itemSlots.Count; i++)
		{
			itemSlots[i].updateData(artikuls[i]);
		}

		titleLabel.text = setData.title;
		chargeButtonLabel.text = LocalizationStorage.text("collections.collect");
		finalItem.updateData(_currentSetData);
		UpdatePrerequisites(_currentSetData);
		UpdateCollectionStatusView();
		rewardLabel.text = LocalizationStorage.text("collections.charge_reward");
		
		// Uses the first artikul of the set, so at least one artikul is required.
		_locationIdForSearchItem = player.PlayerLocation.instance.GetLocationIdForSearchCollectionItem(artikuls[0].id);
	}

	public void UpdateView()
	{
		// Slots keep their current SetNeedData and only re-read inventory counts.
		foreach (CollectionRequisitSlot crs in requisitSlots)
		{
			crs.UpdateView();
		}
		
		UpdateCollectionStatusView();
		// The window's UpdateSetView calls UpdateData on this panel again, so the whole set is
		// rebound after the slot refresh.
		collectionWindow.UpdateSetView(_currentSetData.id);
	}

	public void OnRequisitesClick()
	{
		AudioManager.Play("InterfaceAudioButtonClick");
		if (!PlayerCollections.Get.CheckSetNeeds(_currentSetData.id))
		{
			RequisiteShop.Show(_currentSetData.id, onRequisiteBuySuccess, WindowLayer2.New);
		}
	}

	private void onRequisiteBuySuccess(ArtikulData ad)
	{
		UpdateView();
	}

	/// <summary>
	/// Slots beyond the set's need list get null and hide themselves; for example 3 slots and 2
	/// needs leave the third slot empty.
	/// </summary>
	private void UpdatePrerequisites(SetData sd)
	{
		for (int i = 0; i < requisitSlots.Count; i++)
		{
			if (i < sd.setNeedDataList.Count)
			{
				requisitSlots[i].UpdateData(sd.setNeedDataList[i]);
			}
			else
			{
				requisitSlots[i].UpdateData(null);
			}
		}
	}
	
	/// <summary>
	/// Four states: chargeable with needs met gives a green button and green tape; chargeable with
	/// needs unmet gives a red button and yellow tape; not chargeable with needs unmet gives a red
	/// button; not chargeable with needs met disables the button. The tape is hidden in both
	/// non-chargeable states.
	/// </summary>
	private void UpdateCollectionStatusView()
	{
		if (PlayerCollections.Get.IsChargable(_currentSetData.id))
		{
			if (PlayerCollections.Get.CheckSetNeeds(_currentSetData.id))
			{
				SetChargeButtonGreen();
				statusLabel1.text = LocalizationStorage.text("collection.can_charge1");
				statusLabel2.text = LocalizationStorage.text("collection.can_charge2");
				statusTape.spriteName = "collected_tape_green_bg";
				RSNGUITools.SetActive(statusTape.gameObject, true);
			}
			else
			{
				SetChargeButtonRed();
				statusLabel1.text = LocalizationStorage.text("collection.need_requisits1");
				statusLabel2.text = LocalizationStorage.text("collection.need_requisits2");
				statusTape.spriteName = "collected_tape_yellow_bg";
				RSNGUITools.SetActive(statusTape.gameObject, true);
			}
		}
		else
		{
			if (!PlayerCollections.Get.CheckSetNeeds(_currentSetData.id))
			{
				SetChargeButtonRed();
			}
			else
			{
				SetChargeButtonInactive();
			}

			RSNGUITools.SetActive(statusTape.gameObject, false);
		}
	}

	private void SetChargeButtonRed()
	{
		chargeButton.hoverSprite = "btn_red_small-0";
		chargeButton.pressedSprite = "btn_red_small-1";
		chargeButton.normalSprite = "btn_red_small-0";
		// Switching isEnabled off and back on leaves the button enabled even if
		// SetChargeButtonInactive disabled it for an earlier set.
		chargeButton.isEnabled = false;
		chargeButton.isEnabled = true;
	}

	private void SetChargeButtonGreen()
	{
		chargeButton.hoverSprite = "btn_green_small-0";
		chargeButton.pressedSprite = "btn_green_small-1";
		chargeButton.normalSprite = "btn_green_small-0";
		chargeButton.isEnabled = false;
		chargeButton.isEnabled = true;
	}

	private void SetChargeButtonInactive()
	{
		chargeButton.isEnabled = false;
	}

	#region GoToLocationButton

	private void OnGoToLocation(object data)
	{
		if (_locationIdForSearchItem == 0)
		{
			_locationIdForSearchItem = player.PlayerLocation.instance.GetLocationIdWithContract(player.PlayerLocation.SearchCondition.None);
		}

		player.PlayerLocation.instance.GoToLocation(_locationIdForSearchItem, null);
		GameManager.Get.StartCoroutine(CollectionWindow.Get.HideDelay());
	}
	#endregion
}
