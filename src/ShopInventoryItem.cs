/*
 * Drives one shop or inventory slot. It shows an item's image, title, price, lock and new/sale
 * ribbons, and buy, unlock or apply buttons, and it can carry an optional back face that is
 * flipped in with rotation tweens. UpdateView resets the slot and passes the stored item to
 * UpdateData, which fills the labels. UpdateData then calls CheckLocked and CheckNewOrSaleState
 * and ends in UpdateState, which chooses inventory or store mode from the player's inventory
 * record. The unlock and buy commands call back into OnUpdate or OnBuyComplete, so the slot
 * refreshes after each change. On Android TV, OnSelect scrolls the picker and OnClick forwards a
 * click to the first active button.
 */
using Holoville.HOTween;
using evbenia.plugins;
using UnityEngine;

public class ShopInventoryItem : MonoBehaviour
{
	public UISprite slotEmpty;

	public UIWidget slotNotEmpty;

	public UISprite backgroundReal;

	public UISprite backgroundNormal;

	public UILabel countLabel;

	public UISprite countSprite;

	public UISprite ribbonLocked;

	public UILabel ribbonLockedLabel;

	public UISprite ribbonNew;

	public UILabel ribbonNewLabel;

	public UISprite ribbonBtnLocked;

	public UILabel ribbonBtnLockedLabel;

	public UITexture itemTexture;

	public UILabel itemName;

	public UILabel itemDescription;

	public UISprite priceSprite;

	public UILabel itemPriceCost;

	public UILabel itemPriceName;

	public UISprite coinPriceIcon;

	public UISprite rubyPriceIcon;

	public UISprite buyButton;

	public UILabel buyBtnLabel;

	public UISprite unlockButton;

	public UILabel unlockBtnLabel;

	public UISprite unlockPriceSprite;

	public UILabel unlockPriceCost;

	public UISprite completeSprite;

	public UILabel completeLabel;

	public UISprite applyButton;

	public UILabel applyBtnLabel;

	public TweenRotation faceRotationTweener;

	public TweenRotation backRotationTweener;

	public UIWidget slotBack;

	public UISprite backgroundRealBack;

	public UISprite backgroundNormalBack;

	public UILabel itemNameBack;

	public UILabel itemPriceCostBack;

	public UISprite coinPriceIconBack;

	public UISprite rubyPriceIconBack;

	public UISprite buyButtonBack;

	public UILabel buyBtnLabelBack;

	public UISprite unlockButtonBack;

	public UILabel unlockBtnLabelBack;

	public UILabel unlockPriceCostBack;

	public UISprite unlockPriceSpriteBack;

	public UISprite applyButtonBack;

	public UILabel applyBtnLabelBack;

	public UISprite completeSpriteBack;

	public UILabel completeLabelBack;

	public UISprite ribbonBtnLockedBack;

	public UILabel ribbonBtnLockedLabelBack;

	public GameObject btnInfo;

	/// <summary>
	/// The player's inventory record for this item, or for the item inside the pack when it is a
	/// pack. UpdateState refreshes it, and CheckLocked and SetStoreMode read it.
	/// </summary>
	private UserArtikulData _userArtiuklData;

	private ArtikulData _artikulData;

	/// <summary>
	/// Starts true and is recomputed by every CheckLocked call. It decides whether the buy button
	/// or the unlock button is shown.
	/// </summary>
	private bool _unlocked = true;

	private ArtikulUnlockCommand _unlockCommand;

	private ArtikulBuyCommand _buyCommand;

	private BuyPolicy _buyPolicy;

	/// <summary>
	/// Lets the labels that never change per item be localized only on the first UpdateData call of
	/// this instance.
	/// </summary>
	private bool _inited;

	/// <summary>
	/// Set when priceType is 2. It shows the real-currency background and ruby icon instead of the
	/// normal background and coin icon.
	/// </summary>
	private bool _realMode;

	private FrameSelection _frameSelection;

	/// <summary>
	/// True when the item is locked and has no unlock price. While it is set, the buy, unlock and
	/// apply handlers do nothing.
	/// </summary>
	private bool _showLockButtonRibbon;

	/// <summary>
	/// Set through setItemIndex and read by OnSelect. An index of 0 is never pushed to the scroll
	/// picker.
	/// </summary>
	private int _itemIndex;

	public ArtikulData artikulData
	{
		get
		{
			return _artikulData;
		}
	}

	public void UpdateView(int id)
	{
		ResetView();
		UpdateData(ArtikulsStorage.Get.artikul(id));
	}

	private void ResetView()
	{
		if (slotNotEmpty != null)
		{
			RSNGUITools.SetActive(slotNotEmpty.gameObject, true);
			// Clears any rotation left by an unfinished flip, so the slot starts upright on its
			// face.
			slotNotEmpty.transform.rotation = Quaternion.Euler(Vector3.zero);
		}
		if (slotBack != null)
		{
			RSNGUITools.SetActive(slotBack.gameObject, true);
			slotBack.transform.rotation = Quaternion.Euler(Vector3.zero);
		}
		if (btnInfo != null && DeviceInfo.Get.IsAndroidTV)
		{
			RSNGUITools.SetActive(btnInfo, false);
		}
	}

	private void OnBuyComplete()
	{
		UpdateState();
		// A real-currency purchase clears the session's first-buy flag. Later real-currency buys
		// in OnBuyButtonClick then take the path that opens the bank when money is short.
		if (artikulData.priceType == 2)
		{
			PlayerShop.ShopSessionFirstBuing = false;
		}
	}

	public void OnUpdate()
	{
		UpdateState();
	}

	public void UpdateState()
	{
		if (_artikulData == null)
		{
			SetEmptyMode(true);
			return;
		}
		// A pack, with pktCnt and pktArtikulId both positive, is looked up by the item it
		// contains, not by its own id.
		if (_artikulData.pktCnt > 0 && _artikulData.pktArtikulId > 0)
		{
			_userArtiuklData = player.PlayerInventory.Get.Artikul(artikulData.pktArtikulId);
		}
		else
		{
			_userArtiuklData = player.PlayerInventory.Get.Artikul(artikulData.id);
		}
		// Runs before the mode is chosen because CheckLocked reads _userArtiuklData: owning the
		// item overrides a level or honor lock.
		CheckLocked();
		// Restores the count badge, because SetStoreMode sets its alpha to 0 for an owned item of
		// type 30.
		countSprite.alpha = 1f;
		if (_userArtiuklData != null && _userArtiuklData.CanUse())
		{
			SetInventoryMode();
		}
		else
		{
			// Blocked group content that the player can't use empties the slot and returns before
			// the count badge is updated.
			if (artikulData.isBlockedGroupContent)
			{
				SetEmptyMode(true);
				return;
			}
			SetStoreMode();
		}
		// The count badge shows whenever an inventory record exists, even in store mode.
		bool flag = _userArtiuklData != null;
		RSNGUITools.SetActive(countSprite.gameObject, flag);
		if (flag)
		{
			countLabel.text = _userArtiuklData.cnt.ToString();
		}
	}

	public void OnUnlockBtnClick()
	{
		if (!_showLockButtonRibbon)
		{
			AudioManager.Play("InterfaceAudioButtonClick");
			if (!(_artikulData == null))
			{
				// The completion callback calls OnUpdate, which re-runs UpdateState so the slot
				// reflects the unlock.
				_unlockCommand = new ArtikulUnlockCommand(artikulData.id, BuyPolicy.NeedPolicy(), delegate
				{
					OnUpdate();
				});
				_unlockCommand.Run();
			}
		}
	}

	public void OnInfoBtnClick()
	{
		AudioManager.Play("InterfaceAudioButtonClick");
		if (_artikulData == null)
		{
			return;
		}
		// With no back face, the info window opens only when the description is non-empty, and the
		// buy command on its shared parameters is cleared first. With a back face, the card flips
		// instead.
		if (slotBack == null)
		{
			if (_artikulData.description.Length > 0)
			{
				InfoWindowParameters.itemInfoParamaters.buyCommand = null;
				InfoWindowParameters.itemInfoParamaters.value1 = _artikulData.id;
				InfoWindow.Show(InfoWindowParameters.itemInfoParamaters);
			}
		}
		else
		{
			HideFace();
		}
	}

	public void OnBackBtnClick()
	{
		AudioManager.Play("InterfaceAudioButtonClick");
		HideBack();
	}

	public void OnBuyButtonClick()
	{
		if (!_showLockButtonRibbon)
		{
			AudioManager.Play("InterfaceAudioButtonClick");
			if (!(_artikulData == null))
			{
				// Type 30 items use the equip policy. UpdateData labels their button with the
				// study text instead of the buy text.
				if (_artikulData.typeID == 30)
				{
					_buyPolicy = BuyPolicy.BuyEquipPolicy();
				}
				else
				{
					_buyPolicy = BuyPolicy.ShopPolicy();
				}
				_buyCommand = new ArtikulBuyCommand(artikulData.id, 1, _buyPolicy, delegate
				{
					OnBuyComplete();
				});
				// The first real-currency purchase in a shop session calls Run. Every other
				// purchase sets noMoneyAction to SHOW_BANK and calls Buy.
				if (PlayerShop.ShopSessionFirstBuing && artikulData.priceType == 2)
				{
					_buyCommand.Run();
				}
				else
				{
					_buyCommand.policy.noMoneyAction = BuyAction.SHOW_BANK;
					_buyCommand.Buy();
				}
			}
		}
	}

	public void OnButtonApplyClick()
	{
		if (!_showLockButtonRibbon)
		{
			ShopInventoryWindow.Get.controller.UseItem(_artikulData);
			// After the item is used, type 7 items and group 48 items also hide the window, fire
			// engine event 1052 and commit the synchronous events.
			if (_artikulData.typeID == 7 || _artikulData.groupID == 48)
			{
				ShopInventoryWindow.Get.Hide();
				evbenia.EventManager.Get.FireEvent((evbenia.EngineEvent)1052);
				evbenia.EventManager.Get.CommitSyncEvents();
			}
			AudioManager.Play("InterfaceAudioGetEnergy");
		}
	}

	public void SetSelection(int id)
	{
	}

	/// <summary>
	/// The FrameSelection highlight is off for empty slots. The back face is hidden in both cases,
	/// so a flipped card returns to its face.
	/// </summary>
	public void SetEmptyMode(bool isEmpty)
	{
		_frameSelection = GetComponent<FrameSelection>();
		if (_frameSelection != null)
		{
			_frameSelection.enabled = !isEmpty;
		}
		RSNGUITools.SetActive(slotEmpty.gameObject, isEmpty);
		RSNGUITools.SetActive(slotNotEmpty.gameObject, !isEmpty);
		if (slotBack != null)
		{
			RSNGUITools.SetActive(slotBack.gameObject, false);
		}
	}

	/// <summary>
	/// Nothing is added for an empty slot. Otherwise the arrow goes on the first active button,
	/// checked in the order buy, unlock, apply.
	/// </summary>
	public void ShowHelpArrow()
	{
		if (slotEmpty.gameObject.activeSelf)
		{
			return;
		}
		if (buyButton.gameObject.activeInHierarchy)
		{
			HelperArrow.AddArrow(buyButton, "equipment_arrow");
		}
		else if (unlockButton.gameObject.activeInHierarchy)
		{
			HelperArrow.AddArrow(unlockButton, "equipment_arrow");
		}
		else if (applyButton.gameObject.activeInHierarchy)
		{
			HelperArrow.AddArrow(applyButton, "equipment_arrow");
		}
	}

	private void UpdateData(ArtikulData artikulData)
	{
		_artikulData = artikulData;
		if (_artikulData == null)
		{
			SetEmptyMode(true);
			return;
		}
		SetEmptyMode(false);
		itemTexture.mainTexture = ShopInventoryWindow.Get.controller.GetImage(_artikulData);
		string text = string.Empty;
		// For example, title "Potion" with pktCnt 3 gives "Potion (x3)". A pktCnt of 0 or less
		// uses the title alone.
		text = ((_artikulData.pktCnt <= 0) ? _artikulData.title : string.Format("{0} (x{1})", _artikulData.title, _artikulData.pktCnt));
		itemName.text = text;
		_realMode = _artikulData.priceType == 2;
		RSNGUITools.SetActive(backgroundReal.gameObject, _realMode);
		RSNGUITools.SetActive(rubyPriceIcon.gameObject, _realMode);
		RSNGUITools.SetActive(backgroundNormal.gameObject, !_realMode);
		RSNGUITools.SetActive(coinPriceIcon.gameObject, !_realMode);
		if (slotBack != null)
		{
			itemNameBack.text = text;
			RSNGUITools.SetActive(backgroundRealBack.gameObject, _realMode);
			RSNGUITools.SetActive(rubyPriceIconBack.gameObject, _realMode);
			RSNGUITools.SetActive(backgroundNormalBack.gameObject, !_realMode);
			RSNGUITools.SetActive(coinPriceIconBack.gameObject, !_realMode);
		}
		itemDescription.text = Artikuls.Instance.GetDescriptionShort(_artikulData.id);
		CheckLocked();
		CheckNewOrSaleState();
		if (artikulData.typeID == 30)
		{
			buyBtnLabel.text = LocalizationStorage.text("shop.study");
			if (slotBack != null)
			{
				buyBtnLabelBack.text = LocalizationStorage.text("shop.study");
			}
		}
		else
		{
			buyBtnLabel.text = LocalizationStorage.text("shop.buy");
			if (slotBack != null)
			{
				buyBtnLabelBack.text = LocalizationStorage.text("shop.buy");
			}
		}
		// The level requirement shown here is overwritten by CheckLocked, which sets
		// ribbonLockedLabel again on every call.
		if (!_inited)
		{
			if (itemPriceName != null)
			{
				itemPriceName.text = LocalizationStorage.text("shop.price");
			}
			applyBtnLabel.text = LocalizationStorage.text("inventory.apply");
			unlockBtnLabel.text = LocalizationStorage.text("shop.unlock");
			ribbonLockedLabel.text = LocalizationStorage.text("need.level") + artikulData.levelMin.ToString();
			completeLabel.text = LocalizationStorage.text("shop.studied");
			if (slotBack != null)
			{
				applyBtnLabelBack.text = LocalizationStorage.text("inventory.apply");
				unlockBtnLabelBack.text = LocalizationStorage.text("shop.unlock");
				completeLabelBack.text = LocalizationStorage.text("shop.studied");
			}
			_inited = true;
		}
		UpdateState();
	}

	/// <summary>
	/// Shows the price and shows the buy button only when the item is unlocked. An owned type 30
	/// item is treated as studied: the buy button and count are hidden and the complete sprite is
	/// shown.
	/// </summary>
	private void SetStoreMode()
	{
		if (priceSprite != null)
		{
			RSNGUITools.SetActive(priceSprite.gameObject, true);
		}
		RSNGUITools.SetActive(buyButton.gameObject, _unlocked);
		RSNGUITools.SetActive(applyButton.gameObject, false);
		itemPriceCost.text = _artikulData.price.ToString();
		// For example, typeID 30 with an inventory record gives flag true and flag2 true, so the
		// buy buttons turn off and the complete sprites turn on. Any other case leaves the
		// complete sprites off.
		bool flag = artikulData.typeID == 30;
		bool flag2 = flag && _userArtiuklData != null;
		if (flag2)
		{
			countSprite.alpha = 0f;
			RSNGUITools.SetActive(buyButton.gameObject, !flag && _unlocked);
			if (slotBack != null)
			{
				RSNGUITools.SetActive(buyButtonBack.gameObject, !flag && _unlocked);
				RSNGUITools.SetActive(applyButtonBack.gameObject, false);
			}
		}
		else if (slotBack != null)
		{
			RSNGUITools.SetActive(buyButtonBack.gameObject, _unlocked);
			RSNGUITools.SetActive(applyButtonBack.gameObject, false);
			itemPriceCostBack.text = _artikulData.price.ToString();
		}
		RSNGUITools.SetActive(completeSprite.gameObject, flag2);
		if (slotBack != null)
		{
			RSNGUITools.SetActive(completeSpriteBack.gameObject, flag2);
		}
	}

	/// <summary>
	/// The unlock button and ribbons keep the state CheckLocked gave them. Only the price, buy,
	/// complete and apply widgets change here.
	/// </summary>
	private void SetInventoryMode()
	{
		RSNGUITools.SetActive(applyButton.gameObject, true);
		if (priceSprite != null)
		{
			RSNGUITools.SetActive(priceSprite.gameObject, false);
		}
		RSNGUITools.SetActive(completeSprite.gameObject, false);
		RSNGUITools.SetActive(buyButton.gameObject, false);
		if (slotBack != null)
		{
			RSNGUITools.SetActive(completeSpriteBack.gameObject, false);
			RSNGUITools.SetActive(applyButtonBack.gameObject, true);
			RSNGUITools.SetActive(buyButtonBack.gameObject, false);
		}
	}

	/// <summary>
	/// The level need is checked first and the honor need only if the level need passes, so the
	/// label ends up with the honor text even when the item is unlocked. For example, levelMin 10
	/// that fails gives the locked-level text followed by " 10".
	/// </summary>
	private void CheckLocked()
	{
		string text = string.Empty;
		_unlocked = Need.CheckNeed(Need.NeedsType.NeedLevel, _artikulData.id, _artikulData.levelMin);
		if (!_unlocked)
		{
			text = LocalizationStorage.text("shop.locked_level") + " " + _artikulData.levelMin;
		}
		else
		{
			_unlocked = Need.CheckNeed(Need.NeedsType.NeedHonor, _artikulData.id, _artikulData.needHonor);
			text = string.Format("{0} {1}", LocalizationStorage.text("shop.locked_honor"), _artikulData.needHonor);
		}
		// Owning the item lifts any lock.
		if (!_unlocked && _userArtiuklData != null)
		{
			_unlocked = true;
		}
		ribbonLockedLabel.text = text;
		// A locked item with priceOpen above 0 shows the unlock button and the locked ribbon. With
		// priceOpen 0 it shows the button-style ribbon with the requirement text and sets
		// _showLockButtonRibbon.
		bool flag = _artikulData.priceOpen > 0;
		_showLockButtonRibbon = !_unlocked && !flag;
		RSNGUITools.SetActive(unlockButton.gameObject, !_unlocked);
		RSNGUITools.SetActive(buyButton.gameObject, _unlocked);
		RSNGUITools.SetActive(ribbonBtnLocked.gameObject, _showLockButtonRibbon);
		RSNGUITools.SetActive(ribbonLocked.gameObject, !_unlocked && flag);
		if (_showLockButtonRibbon)
		{
			ribbonBtnLockedLabel.text = text;
		}
		if (!_unlocked)
		{
			unlockPriceCost.text = _artikulData.priceOpen.ToString();
		}
		if (slotBack != null)
		{
			RSNGUITools.SetActive(ribbonBtnLockedBack.gameObject, _showLockButtonRibbon);
			if (_showLockButtonRibbon)
			{
				ribbonBtnLockedLabelBack.text = text;
			}
			RSNGUITools.SetActive(unlockButtonBack.gameObject, !_unlocked);
			RSNGUITools.SetActive(buyButtonBack.gameObject, _unlocked);
			unlockPriceCostBack.text = _artikulData.priceOpen.ToString();
		}
	}

	private void CheckNewOrSaleState()
	{
		// NEW takes precedence over a sale. For example, discount 20 without NEW gives the sale
		// text followed by " 20%". The ribbon is hidden through alpha 0 rather than being
		// deactivated.
		bool flag = Artikuls.Instance.CheckArtikulSticker(_artikulData, ArtikulStickerFlags.NEW);
		bool flag2 = _artikulData.discount != 0;
		if (flag)
		{
			ribbonNewLabel.text = LocalizationStorage.text("shop.new");
		}
		if (!flag && flag2)
		{
			ribbonNewLabel.text = string.Format("{0} {1}%", LocalizationStorage.text("shop.sale"), _artikulData.discount);
		}
		ribbonNew.alpha = (((flag || flag2) ? 1 : 0));
	}

	private void OnBuyOk(BuyCommand buyCommand)
	{
		// Refreshes only when a command is passed.
		if (buyCommand != null)
		{
			UpdateState();
		}
	}

	/// <summary>
	/// Starts the flip back to the face: the back tween plays forward, then OnBackHideComplete
	/// swaps the faces and ShowFace reverses the face tween. The delegate is found by method name,
	/// so renaming OnBackHideComplete breaks it.
	/// </summary>
	private void HideBack()
	{
		EventDelegate eventDelegate = new EventDelegate();
		eventDelegate.methodName = "OnBackHideComplete";
		eventDelegate.target = this;
		RSNGUITools.SetActive(slotNotEmpty.gameObject, true);
		// Clearing first stops callbacks from piling up over repeated flips. ShowFace and ShowBack
		// also clear, so their reverse plays don't fire a hide callback again.
		backRotationTweener.onFinished.Clear();
		backRotationTweener.onFinished.Add(eventDelegate);
		backRotationTweener.PlayForward();
	}

	private void OnBackHideComplete()
	{
		RSNGUITools.SetActive(slotNotEmpty.gameObject, true);
		RSNGUITools.SetActive(slotBack.gameObject, false);
		ShowFace();
	}

	private void ShowFace()
	{
		RSNGUITools.SetActive(faceRotationTweener.gameObject, true);
		faceRotationTweener.onFinished.Clear();
		faceRotationTweener.PlayReverse();
	}

	/// <summary>
	/// Starts the flip to the back face, mirroring HideBack: the face tween plays forward, then
	/// OnFaceHideComplete shows slotBack and ShowBack reverses the back tween.
	/// </summary>
	private void HideFace()
	{
		EventDelegate eventDelegate = new EventDelegate();
		eventDelegate.methodName = "OnFaceHideComplete";
		eventDelegate.target = this;
		RSNGUITools.SetActive(faceRotationTweener.gameObject, true);
		faceRotationTweener.onFinished.Clear();
		faceRotationTweener.onFinished.Add(eventDelegate);
		faceRotationTweener.PlayForward();
	}

	private void OnFaceHideComplete()
	{
		RSNGUITools.SetActive(slotNotEmpty.gameObject, false);
		RSNGUITools.SetActive(slotBack.gameObject, true);
		ShowBack();
	}

	private void ShowBack()
	{
		backRotationTweener.onFinished.Clear();
		backRotationTweener.PlayReverse();
	}

	/// <summary>
	/// On Android TV, selecting an item moves the panel vertically by the index difference times
	/// the spacing. For example, index 5 with current element 3 moves by 2 spacings. When the
	/// current element is 0, the panel doesn't move, but the index is still recorded.
	/// </summary>
	private void OnSelect(bool isSelected)
	{
		if (DeviceInfo.Get.IsAndroidTV && isSelected)
		{
			if (_itemIndex > 0)
			{
				int currentSelectedElement = ShopInventoryWindow.Get.scrollPicker.currentSelectedElement;
				if (currentSelectedElement != 0)
				{
					float num = _itemIndex - currentSelectedElement;
					ShopInventoryWindow.Get.scrollPicker.scrollView.draggablePanel.MoveRelative(new Vector3(0f, num * ShopInventoryWindow.Get.scrollPicker.scrollView.spacing, 0f));
				}
				ShopInventoryWindow.Get.scrollPicker.currentSelectedElement = _itemIndex;
			}
		}
	}

	/// <summary>
	/// Устанавливает индекс товара в окне магазина
	/// </summary>
	public void setItemIndex(int index)
	{
		_itemIndex = index;
	}

	/// <summary>
	/// On Android TV, a click on the slot runs the first active button's handler, checked in the
	/// order unlock, buy, apply.
	/// </summary>
	private void OnClick()
	{
		if (DeviceInfo.Get.IsAndroidTV)
		{
			if (unlockButton.gameObject.activeInHierarchy)
			{
				OnUnlockBtnClick();
			}
			else if (buyButton.gameObject.activeInHierarchy)
			{
				OnBuyButtonClick();
			}
			else if (applyButton.gameObject.activeInHierarchy)
			{
				OnButtonApplyClick();
			}
		}
	}
}
