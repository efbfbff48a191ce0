/*
 * СЃРєСЂРёРїС‚ СЌР»РµРјРµРЅС‚Р° СЃРїРёСЃРєР° РѕРєРЅР° СЌРєРёРїРёСЂРѕРІРєРё
 */
using UnityEngine;
using evbenia;
using evbenia.plugins;
using System.Collections.Generic;
using player;

/// <summary>
/// Drives one entry of the equipment window's scrolling list, showing a single piece of equipment
/// either as owned gear (equip, unequip, upgrade) or as a shop offer (buy, unlock). UpdateData
/// loads the equipment state and item records, registers the event listeners and calls UpdateView.
/// UpdateView first computes the lock flags, then picks equip or shop mode by whether the item is
/// in the inventory. Those lock flags, and _lockPanelText, are later read by the click handlers
/// through ClickIsLocked and ShowHoverPanel. When slotBack is assigned, every visual change is
/// mirrored onto a second "back" face that OnInfoBtnClick and OnUpgradeBtnClick flip to. Buy,
/// unlock and upgrade commands call back into OnItemBuy, OnItemUnlock and OnItemUpgrade, which
/// refresh the view.
/// </summary>
public class EquipScrollItem : MonoBehaviour
{
	/// <summary>
	/// Key of the text pattern used for the "needs another item upgraded" banner; its %item_name%
	/// token is filled with the required item's title.
	/// </summary>
	private const string needCode = "#equipment_need_upgraded_item#";

	/// <summary>
	/// Owning window, used to open the lock, equip-info and upgrade panels and to play the upgrade
	/// animations.
	/// </summary>
	public EquipmentWindow equipWindow;
	public UISprite slotEmpty;
	public UIWidget slotNotEmpty;
	public UISprite btnBuyNormal;
	public UILabel btnBuyNormalLabel;
	public UISprite bannerBuyNormal;
	public UILabel bannerBuyNormalLabel;
	public UISprite btnBuyReal;
	public UILabel btnBuyRealLabel;
	public UISprite bannerBuyReal;
	public UILabel bannerBuyRealLabel;
	public UISprite btnEquip;
	public UILabel btnEquipLabel;
	public UISprite btnUnequip;
	public UILabel btnUnequipLabel;
	public UISprite btnUpgrade;
	public UILabel btnUpgradeLabel;
	public UISprite bannerUpgradeLocked;
	public UILabel bannerUpgradeLockedLabel;
	public UISprite bannerEquipped;
	public UILabel bannerEquippedLabel;
	public UISprite btnUnlock;
	public UILabel btnUnlockLabel;
	public UILabel btnUnlockValue;
	public UISprite btnUnlockIcon;
	public UISprite gradeProgressContainer;
	public UISprite gradeProgressSprite;
	public UILabel gradeProgressLabel;
	public UIButton infoButton;
	public UISprite iconBest;
	public UILabel itemDescription;
	public UITexture itemImage;
	public UILabel itemName;
	public UIWidget price;
	public UILabel priceLabel;
	public UILabel priceValue;
	public UISprite priceIcon;
	public UISprite ribbonLocked;
	public UILabel ribbonLockedLabel;
	public UISprite bannerLockedEquipment;
	public UILabel bannerLockedEquipmentLabel;
	public UILabel bannerLockedEquipStarLabel;
	public UISprite ribbonNew;
	public UILabel ribbonNewLabel;
	public UISprite slotCommonBackground;
	public UISprite slotRealBackground;
	public UISprite slotSelected;
	public UILabel upgradeLevelLabel;
	public UILabel upgradedLabel;
	public UISprite upgraded;
	/// <summary>
	/// Refreshed from EquipmentShop in UpdateData and UpdateEquipState; its artikulId and slotId
	/// drive the inventory, equip and grade lookups.
	/// </summary>
	public EquipmentState equipSlotData;
	public ArtikulData artikulData;
	/// <summary>
	/// Compared with the selected equipment id in SetSelection, and with ids carried by events, to
	/// decide whether this entry is highlighted.
	/// </summary>
	public int equipId;

	public UISprite energyIcon;
	public UILabel energyIconText;

	/// <summary>
	/// Optional back face. When it is null, the guarded blocks skip every Back-suffixed widget, and
	/// the info button opens InfoWindow instead of flipping the card.
	/// </summary>
	public UIWidget slotBack;
	public UISprite slotCommonBackgroundBack;
	public UISprite slotRealBackgroundBack;
	public UISprite slotSelectedBack;
	public UILabel itemNameBack;
	public UISprite btnBuyNormalBack;
	public UILabel btnBuyNormalLabelBack;
	public UISprite bannerBuyNormalBack;
	public UILabel bannerBuyNormalLabelBack;
	public UISprite btnBuyRealBack;
	public UILabel btnBuyRealLabelBack;
	public UISprite bannerBuyRealBack;
	public UILabel bannerBuyRealLabelBack;
	public UISprite btnEquipBack;
	public UILabel btnEquipLabelBack;
	public UISprite btnUnequipBack;
	public UILabel btnUnequipLabelBack;
	public UISprite btnUpgradeBack;
	public UILabel btnUpgradeLabelBack;
	public UISprite bannerUpgradeLockedBack;
	public UILabel bannerUpgradeLockedLabelBack;
	public UISprite ribbonLockedBack;
	public UILabel ribbonLockedLabelBack;
	public UISprite btnUnlockBack;
	public UILabel btnUnlockLabelBack;
	public UILabel btnUnlockValueBack;
	public UISprite btnUnlockIconBack;
	public UISprite bannerLockedEquipmentBack;
	public UILabel bannerLockedEquipmentLabelBack;
	public UILabel bannerLockedEquipStarLabelBack;
	public UISprite[] bannerLockedEquipmentStarsBack;
	public UILabel upgradedLabelBack;
	public UISprite upgradedBack;

	public Animation StarUpgradeAnimation;
	public Animation StarEnergyAnimation;

	/// <summary>
	/// Created on the first UpdateView and reused for both the shop price and the next-upgrade
	/// price, so it must exist before either view method runs.
	/// </summary>
	private UIPriceView _priceView;
	/// <summary>
	/// Set by SetShopState or SetEquipState; UpdateEquipState does nothing beyond the grade badge
	/// while this is true.
	/// </summary>
	private bool _shopMode =  false;
	/// <summary>
	/// Guards the one-time localisation of static labels in UpdateView.
	/// </summary>
	private bool _inited = false;
	private bool _best = false;
	private bool _isNew = false;
	/// <summary>
	/// True when the player's level is at least levelMin minus differenceLevelToUnlock, meaning an
	/// early paid unlock can be offered.
	/// </summary>
	private bool _isCanToUnlock = false;
	private bool _lockGradeByLevel = false;
	/// <summary>
	/// Which face is showing; UpdateData resets it to the front, and UpdateView reapplies it after
	/// SetEmptyMode hides the back.
	/// </summary>
	private bool _isBackSide = false;
	/// <summary>
	/// This entry's position in the list, used by OnSelect to scroll the picker; set from outside
	/// through setItemIndex.
	/// </summary>
	private int _itemIndex;

	private UserArtikulData userArtikulData;
	/// <summary>
	/// Starts true so an entry counts as available until UpdateLockedView says otherwise.
	/// </summary>
	private bool _unlocked = true;
	/// <summary>
	/// Not yet available but unlockable now; on Android TV this blocks the automatic action in
	/// OnSlotSelect.
	/// </summary>
	private bool _locked;
	private bool _lockedByAuthority;
	private bool _showBuyLockRibbon;
	private bool _lockedByEquipment;
	private bool _lockGradeByHonor;
	/// <summary>
	/// Last lock message, overwritten in turn by UpdateLockedView, UpdateLockedByEquipmentGrade and
	/// the store or equip view; it is passed to ShowLockInfoPanel.
	/// </summary>
	private string _lockPanelText;
	/// <summary>
	/// Highlight state; it is set by SetSelection and OnEquipBtnClick and cleared by
	/// ON_EQUIP_CHANGED events.
	/// </summary>
	private bool _isSelected = false;

	/// <summary>
	/// Removes the two listeners added in UpdateData. The HasListener checks keep an entry that
	/// never received data from removing listeners it never registered.
	/// </summary>
	private void OnDestroy()
	{
		if(evbenia.EventManager.Get.HasListener(evbenia.EngineEvent.EQUIPMENT_UPDATED, onEvent)){
			evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.EQUIPMENT_UPDATED, onEvent);
		}
		
		if(evbenia.EventManager.Get.HasListener(evbenia.EngineEvent.ON_EQUIP_CHANGED, onEvent)){
			evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.ON_EQUIP_CHANGED, onEvent);
		}
	}

	/// <summary>
	/// Entry point when the list assigns equipment to this entry. The listeners are added only if
	/// missing, so a recycled entry can be refilled repeatedly without duplicate callbacks.
	/// </summary>
	public void UpdateData(int EquipId)
	{
		_isBackSide = false;
		if(!evbenia.EventManager.Get.HasListener(evbenia.EngineEvent.EQUIPMENT_UPDATED, onEvent)){
			evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.EQUIPMENT_UPDATED, onEvent);
		}
		
		if(!evbenia.EventManager.Get.HasListener(evbenia.EngineEvent.ON_EQUIP_CHANGED, onEvent)){
			evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.ON_EQUIP_CHANGED, onEvent);
		}
		
		// Order matters: equipSlotData must be loaded before the item lookups, and both item
		// records must exist before UpdateView reads them.
		equipId = EquipId;
		equipSlotData = EquipmentShop.Get.GetEquipmentState(equipId);

		artikulData = ArtikulsStorage.Get.artikul(equipSlotData.artikulId);
		userArtikulData = UserArtikulsStorage.Get.GetArtikul(equipSlotData.artikulId);

		UpdateView();

		// Reapplies the window-wide selection, because a refilled entry may now hold, or no longer
		// hold, the selected equipment.
		if(EquipmentWindow.selectedEquipData != null){
			SetSelection(EquipmentWindow.selectedEquipData.equipmentId);
		}
	}

	/// <summary>
	/// Rebuilds the whole entry from artikulData and equipSlotData. Calling SetEmptyMode(false)
	/// first shows the front face and hides the back; the back is then reshown below if _isBackSide
	/// is set.
	/// </summary>
	public void UpdateView()
	{
		SetEmptyMode(false);

		if(!_inited){ //frame init

			_priceView = new UIPriceView(priceValue, priceIcon);
			_priceView.coinSpriteName = "icon_gold_mini";
			_priceView.rubySpriteName = "icon_diamond_mini";
			
			priceLabel.text = LocalizationStorage.text("shop.price");
			btnBuyNormalLabel.text = LocalizationStorage.text("shop.buy");
			btnBuyRealLabel.text = LocalizationStorage.text("shop.buy");
			btnEquipLabel.text = LocalizationStorage.text("equipment.wear");
			btnUnequipLabel.text = LocalizationStorage.text("equipment.unwear");
			btnUnlockLabel.text = LocalizationStorage.text("shop.unlock");
			btnUpgradeLabel.text = LocalizationStorage.text("equipment.upgrade");
			bannerEquippedLabel.text = LocalizationStorage.text("equipment.equipped");
			ribbonNewLabel.text = LocalizationStorage.text("shop.new");
			upgradedLabel.text = LocalizationStorage.text("equipment.upgraded");

			// Unequip starts hidden; UpdateEquipStateView shows it only for equipped items of one
			// specific type.
			RSNGUITools.SetActive(btnUnequip.gameObject, false);
			
			_inited = true;

			//back select
			if(slotBack != null){
				RSNGUITools.SetActive(slotBack.gameObject, false);
				btnBuyNormalLabelBack.text = LocalizationStorage.text("shop.buy");
				btnBuyRealLabelBack.text = LocalizationStorage.text("shop.buy");
				btnEquipLabelBack.text = LocalizationStorage.text("equipment.wear");
				btnUnequipLabelBack.text = LocalizationStorage.text("equipment.unwear");
				btnUnlockLabelBack.text = LocalizationStorage.text("shop.unlock");
				btnUpgradeLabelBack.text = LocalizationStorage.text("equipment.upgrade");
				upgradedLabelBack.text = LocalizationStorage.text("equipment.upgraded");
			}
		}

		//back select
		if(slotBack != null){
			// Undoes the back-hiding done by SetEmptyMode so the face chosen by _isBackSide stays
			// visible across refreshes.
			RSNGUITools.SetActive(slotNotEmpty.gameObject, (_isBackSide == false)? true : false);
			RSNGUITools.SetActive(slotBack.gameObject, _isBackSide);
		}

		itemImage.mainTexture = artikulData.GetTexture();
		itemDescription.text = Artikuls.Instance.GetDescriptionShort(artikulData.id);
		
		// The "upgraded" badge is reset here; UpdateEquipStateView turns it back on only for a
		// fully upgraded equipped item.
		RSNGUITools.SetActive(upgraded.gameObject, false);
		itemName.text = artikulData.title;
		
		//back select
		if(slotBack != null){
			itemNameBack.text = artikulData.title;
		}
	
		// Lock flags must be computed before the mode is chosen, because the store modes read
		// _unlocked, _isCanToUnlock and _showBuyLockRibbon.
		UpdateLockedView();
		// Whether the item is in the inventory decides the mode: owned items get equip/upgrade
		// controls, all others get buy/unlock controls.
		bool isEquip = player.PlayerInventory.Get.Artikul(equipSlotData.artikulId) != null;

		if(isEquip)
		{
			SetEquipState(artikulData);
		}else{
			SetShopState(artikulData);
		}

		// CheckDiscount runs after CheckNew on the same ribbon, so its active state and its
		// "event.label" text are what remain.
		CheckNew();
		CheckDiscount();
		// Runs last because it reads ribbonLocked's active state when deciding whether to show the
		// "best" icon.
		CheckItemGrade();
	}

	/// <summary>
	/// Computes the level, honor and unlock flags and the lock text. Example: levelMin 10,
	/// differenceLevelToUnlock 3, player level 8. If the level check fails, _unlocked falls back to
	/// the paid-unlock record; 10 - 3 = 7 &lt;= 8 makes _isCanToUnlock true, so _locked is true and
	/// the unlock button shows priceOpen. At player level 5, 7 &lt;= 5 is false, so the buy-lock
	/// ribbon is shown instead and no unlock button appears.
	/// </summary>
	private void UpdateLockedView(){
		string lockPanelText = string.Empty;
		int userLevel = player.Player.Get.playerData.userLevel;
		int itemLevel = artikulData.levelMin;
		_unlocked = Need.CheckNeed(Need.NeedsType.NeedLevel, artikulData.id, artikulData.levelMin);
		if(!_unlocked)
		{
			_unlocked = UserUnlockStorage.Get.ItemUnlocked(artikulData.id);
			lockPanelText = LocalizationStorage.text("need.level") + " " + itemLevel;
		}
		
		// Honor lock is checked after the level lock, so its text replaces the level text when
		// both apply.
		_lockedByAuthority = artikulData.lockHonor > player.PlayerHouse.GetHouseLevelAutority();
		if(_lockedByAuthority)
		{
			lockPanelText = string.Format("{0} {1}", LocalizationStorage.text("shop.locked_honor"), artikulData.lockHonor);
		}
			
		_isCanToUnlock = (itemLevel - artikulData.differenceLevelToUnlock) <= userLevel;
		_locked = !_unlocked && _isCanToUnlock;
		// The ribbon covers items too far below the player's level to unlock early, and any
		// honor-locked item.
		_showBuyLockRibbon = ((!_isCanToUnlock && !_unlocked) || _lockedByAuthority);

		ribbonLockedLabel.text = lockPanelText;
		RSNGUITools.SetActive(btnUnlock.gameObject, (!_unlocked && _isCanToUnlock));
		if(!_unlocked){
			btnUnlockValue.text = artikulData.priceOpen.ToString();
			btnUnlockIcon.spriteName = "icon_diamond_mini";
			btnUnlockIcon.MakePixelPerfect();
		}

		//back select
		if(slotBack != null){
			ribbonLockedLabelBack.text = lockPanelText;
			RSNGUITools.SetActive(btnUnlockBack.gameObject, (!_unlocked && _isCanToUnlock));
			if(!_unlocked){
				btnUnlockValueBack.text = artikulData.priceOpen.ToString();
				btnUnlockIconBack.spriteName = "icon_diamond_mini";
				btnUnlockIconBack.MakePixelPerfect();
			}
		}

		_lockPanelText = lockPanelText;

		// May replace _lockPanelText again when the item requires another item to be upgraded
		// first.
		UpdateLockedByEquipmentGrade(_unlocked);
	}

	/// <summary>
	/// Fills the "requires another item" banner. Example: the required item has 5 grades and
	/// needGrade is 3, so the star label reads "3" and _lockPanelText ends with "(3/5)". When there
	/// is no such lock it returns early, leaving the labels and the level/honor text from
	/// UpdateLockedView untouched.
	/// </summary>
	private void UpdateLockedByEquipmentGrade(bool isUnlocked){
	
		_lockedByEquipment = player.PlayerEquipment.Get.IsLockedByEquip(artikulData);

		if(!_lockedByEquipment){
			return;
		}

		ArtikulData needArt = ArtikulsStorage.Get.artikul(artikulData.lockArtikul);
		int needGrade = artikulData.lockArtikulGrade;

		string needString = TextPatternStorage.Get.GetPattern (needCode);
		List<Pair<string, string>> data = new List<Pair<string, string>>();
		data.Add(new Pair<string, string>("%item_name%", needArt.title));
		string needText = LocalizationStorage.tokenText(needString, data);
		
		bannerLockedEquipmentLabel.text = needText;
		bannerLockedEquipStarLabel.text = needGrade.ToString();

		//back select
		if(slotBack != null){
			bannerLockedEquipmentLabelBack.text = needText;
			bannerLockedEquipStarLabelBack.text = needGrade.ToString();
		}

		_lockPanelText = string.Format("{0} ({1}/{2})", needText, needGrade.ToString(), needArt.grades.Count.ToString());
	}

	/// <summary>
	/// External refresh after an equip change. The grade badge is refreshed in both modes; in shop
	/// mode nothing else changes. UpdateEquipStateView runs first, and the button states set below
	/// override the ones it chose.
	/// </summary>
	public void UpdateEquipState(player.EquipmentSlotState newEquipState = null)
	{	
		CheckItemGrade();
		if(_shopMode)return;

		UpdateEquipStateView();

		// Without a new state, the entry re-reads its own equipment and shows the plain unequipped
		// layout: equip button on, equipped banner and upgrade off.
		if(newEquipState == null){
			equipSlotData = EquipmentShop.Get.GetEquipmentState(equipId);

			RSNGUITools.SetActive(bannerEquipped.gameObject, false);
			RSNGUITools.SetActive(btnEquip.gameObject, true);
			RSNGUITools.SetActive(btnUpgrade.gameObject, false);

			//back select
			if(slotBack != null){
				RSNGUITools.SetActive(btnEquipBack.gameObject, true);
				RSNGUITools.SetActive(btnUpgradeBack.gameObject, false);
			}
			return;
		}

		// Switches equipSlotData to the equipment named by the new state, which may differ from
		// equipId.
		equipSlotData = EquipmentShop.Get.GetEquipmentState(newEquipState.equipmentId); //setup current shop slot info
		bool equipped = newEquipState.equipped;
		ArtikulGrade nextGrade = player.PlayerEquipmentGrades.GetNextGradeData(artikulData.id);
		bool canUpgrade = equipped && nextGrade != null;
		// Upgrade is level-locked only if an upgrade is offered at all and the next grade needs a
		// higher player level.
		_lockGradeByLevel = canUpgrade && nextGrade.level > player.Player.Get.playerData.userLevel;
		// With no next grade the label is empty, so the text is "need.level" followed only by a
		// space.
		string lockedLabel = (nextGrade != null) ? nextGrade.level.ToString() : string.Empty;
		string lockedLevel = LocalizationStorage.text("need.level") + " " + lockedLabel;

		RSNGUITools.SetActive(bannerEquipped.gameObject, equipped);
		RSNGUITools.SetActive(btnEquip.gameObject, !equipped);
		RSNGUITools.SetActive(btnUpgrade.gameObject, canUpgrade);
		bannerUpgradeLockedLabel.text = lockedLevel;

		//back select
		if(slotBack != null){
			RSNGUITools.SetActive(btnEquipBack.gameObject, !equipped);
			RSNGUITools.SetActive(btnUpgradeBack.gameObject, canUpgrade);
			bannerUpgradeLockedLabelBack.text = lockedLevel;
		}
	}

	/// <summary>
	/// Unknown price types fall back to the common (soft currency) look.
	/// </summary>
	private void SetEquipState(ArtikulData artikulData)
	{
		_shopMode = false;

		switch(artikulData.priceType)
		{
		case ArtikulsConsts.ARTIKUL_COMMON_PRIZE_TYPE:
			SetEquipCommonMode();
			break;
		case ArtikulsConsts.ARTIKUL_REAL_PRIZE_TYPE:
			SetEquipRealMode();
			break;
		default:
			SetEquipCommonMode();
			break;
		}
	}

	/// <summary>
	/// Same fallback as SetEquipState: any price type other than the real one is shown as common.
	/// </summary>
	private void SetShopState(ArtikulData artikulData)
	{
		_shopMode = true;
		
		switch(artikulData.priceType)
		{
		case ArtikulsConsts.ARTIKUL_COMMON_PRIZE_TYPE:
			SetStoreCommonMode();
			break;
		case ArtikulsConsts.ARTIKUL_REAL_PRIZE_TYPE:
			SetStoreRealMode();
			break;
		default:
			SetStoreCommonMode();
			break;
		}
	}

	/// <summary>
	/// Any single lock blocks the action. The grade locks (_lockGradeByHonor, _lockGradeByLevel)
	/// are set in the equip views, and the others in UpdateLockedView.
	/// </summary>
	private bool ClickIsLocked(){
		return _lockedByEquipment || (_isCanToUnlock == false && _unlocked == false) || (_lockedByAuthority || _lockGradeByHonor) || _lockGradeByLevel;
	}

	/// <summary>
	/// Shop layout for items priced in the real currency. The buy button shows when the item is
	/// available, or too far away to unlock early (then the lock banner sits on it); it is hidden
	/// exactly when the unlock button is offered.
	/// </summary>
	private void SetStoreRealMode()
	{
		RSNGUITools.SetActive(gradeProgressLabel.gameObject, false);
		RSNGUITools.SetActive(slotRealBackground.gameObject, true);
		RSNGUITools.SetActive(slotCommonBackground.gameObject, false);
		RSNGUITools.SetActive(btnBuyNormal.gameObject, false);
		RSNGUITools.SetActive(btnUnequip.gameObject, false);
		RSNGUITools.SetActive(btnBuyReal.gameObject, (_unlocked || !_isCanToUnlock));
		RSNGUITools.SetActive(bannerBuyReal.gameObject, _showBuyLockRibbon);

		if (!_isCanToUnlock && !_unlocked) {
			bannerBuyRealLabel.text = LocalizationStorage.text ("need.level") + " " + artikulData.levelMin.ToString();
			_lockPanelText = LocalizationStorage.text ("need.level") + " " + artikulData.levelMin.ToString ();
		}

		// Checked after the level text, so the honor requirement wins when both locks apply.
		if (_lockedByAuthority) {
			bannerBuyRealLabel.text = string.Format ("{0} {1}", 
				LocalizationStorage.text ("shop.locked_honor"), 
				artikulData.lockHonor.ToString ());
			_lockPanelText = string.Format ("{0} {1}", 
				LocalizationStorage.text ("shop.locked_honor"), 
				artikulData.lockHonor.ToString ());
		}

		//back select
		if(slotBack != null){
			RSNGUITools.SetActive(slotRealBackgroundBack.gameObject, true);
			RSNGUITools.SetActive(slotCommonBackgroundBack.gameObject, false);
			RSNGUITools.SetActive(btnBuyNormalBack.gameObject, false);
			RSNGUITools.SetActive(btnUnequipBack.gameObject, false);
			RSNGUITools.SetActive(btnBuyRealBack.gameObject, (_unlocked || !_isCanToUnlock));
		}

		UpdateShopStateView();
	}

	/// <summary>
	/// Shop layout for items priced in the common currency; it mirrors SetStoreRealMode, with the
	/// honor text again taking precedence over the level text.
	/// </summary>
	private void SetStoreCommonMode()
	{
		RSNGUITools.SetActive(gradeProgressLabel.gameObject, false);
		RSNGUITools.SetActive(slotRealBackground.gameObject, false);
		RSNGUITools.SetActive(slotCommonBackground.gameObject, true);
		RSNGUITools.SetActive(btnBuyReal.gameObject, false);
		RSNGUITools.SetActive(btnUnequip.gameObject, false);
		RSNGUITools.SetActive(btnBuyNormal.gameObject, (_unlocked || !_isCanToUnlock));

		if (_isCanToUnlock == false && _unlocked == false) {
			bannerBuyNormalLabel.text = LocalizationStorage.text ("need.level") + " " + artikulData.levelMin.ToString();
			_lockPanelText = LocalizationStorage.text ("need.level") + " " + artikulData.levelMin.ToString ();
		}
		
		if (_lockedByAuthority) {
			bannerBuyNormalLabel.text = string.Format ("{0} {1}", 
				LocalizationStorage.text ("shop.locked_honor"), 
				artikulData.lockHonor.ToString ());
			_lockPanelText = string.Format ("{0} {1}", 
				LocalizationStorage.text ("shop.locked_honor"), 
				artikulData.lockHonor.ToString ());
		}


		//back select
		if(slotBack != null){
			RSNGUITools.SetActive(slotRealBackgroundBack.gameObject, false);
			RSNGUITools.SetActive(slotCommonBackgroundBack.gameObject, true);
			RSNGUITools.SetActive(btnBuyRealBack.gameObject, false);
			RSNGUITools.SetActive(btnUnequipBack.gameObject, false);
			RSNGUITools.SetActive(btnBuyNormalBack.gameObject, true);
		}

		UpdateShopStateView();
	}

	/// <summary>
	/// Equip modes differ only in which slot background is shown; the controls come from
	/// UpdateEquipStateView.
	/// </summary>
	private void SetEquipRealMode()
	{
		RSNGUITools.SetActive(slotRealBackground.gameObject, true);
		RSNGUITools.SetActive(slotCommonBackground.gameObject, false);

		//back select
		if(slotBack != null){
			RSNGUITools.SetActive(slotRealBackgroundBack.gameObject, true);
			RSNGUITools.SetActive(slotCommonBackgroundBack.gameObject, false);
		}

		UpdateEquipStateView();
	}

	private void SetEquipCommonMode()
	{
		RSNGUITools.SetActive(slotRealBackground.gameObject, false);
		RSNGUITools.SetActive(slotCommonBackground.gameObject, true);

		//back select
		if(slotBack != null){
			RSNGUITools.SetActive(slotRealBackgroundBack.gameObject, false);
			RSNGUITools.SetActive(slotCommonBackgroundBack.gameObject, true);
		}

		UpdateEquipStateView();
	}

	/// <summary>
	/// Hides the equip controls, shows the purchase price, shows the description only on mobile,
	/// and sets the energy bonus badge.
	/// </summary>
	private void UpdateShopStateView()
	{
		HideEquipModeElements();
		RSNGUITools.SetActive(price.gameObject, true);
		
		if (DeviceInfo.Get.IsMobile) {
			RSNGUITools.SetActive(itemDescription.gameObject, true);
		}

		_priceView.UpdateData(artikulData.priceType, artikulData.price);
		SetEnergyAdd(artikulData);
	}

	/// <summary>
	/// Builds the owned-item layout around the next upgrade. Example: grade 2 of 5, so the progress
	/// fill is 2/5 = 0.4 and the label reads "equipment.upgrades" text followed by "2/5". The price
	/// view switches to the upgrade cost.
	/// </summary>
	private void UpdateEquipStateView()
	{
		energyIcon.alpha = 0;

		HideShopModeElements();

		EquipmentData equipData = EquipmentStorage.Get.GetObjectById (equipId);
		UserArtikulData artData = UserArtikulsStorage.Get.GetArtikul(equipData.ArtikulId);
		int artikulGrade = artData.grade;
		ArtikulGrade upgradePrice = player.PlayerEquipmentGrades.GetNextGradeData(equipData.ArtikulId);
		// This local bool shadows the price widget field; the field is reached below as
		// this.price.
		bool price = upgradePrice != null;

		RSNGUITools.SetActive(gradeProgressLabel.gameObject, price);
		RSNGUITools.SetActive(this.price.gameObject, false);

		if(price){
			gradeProgressSprite.fillAmount = (float)artikulGrade / (float)artikulData.grades.Count;
			_priceView.UpdateData(upgradePrice.moneyType, upgradePrice.money);
			// Only reassigned when a next grade exists, so a fully upgraded item keeps its
			// previous honor-lock value.
			_lockGradeByHonor = upgradePrice.needHonor > player.PlayerHouse.GetHouseLevelAutority();
		}

		gradeProgressLabel.text = string.Format ("{0}{1}/{2}", LocalizationStorage.text ("equipment.upgrades"), artikulGrade.ToString (), artikulData.grades.Count.ToString ());

		bool equipped = player.PlayerEquipment.Get.IsEquipmentOnPupet(equipData.ArtikulId);
		bool canUpgrade = equipped && price;
		_lockGradeByLevel = (canUpgrade && upgradePrice.level > player.Player.Get.playerData.userLevel);
		// The unequip button appears only for equipped items whose type id is 33.
		bool clickAbility = equipped && artData.artikulData.typeID == 33;
		string lockedLabel = (upgradePrice != null) ? upgradePrice.level.ToString() : string.Empty;
		string lockedText = string.Empty;

		// Honor text takes precedence; otherwise the level text is used, which has an empty level
		// when no upgrade remains.
		if(_lockGradeByHonor && upgradePrice != null){
			lockedText = LocalizationStorage.text("shop.locked_honor") + " " + upgradePrice.needHonor.ToString();
		}else{
			lockedText = LocalizationStorage.text("need.level") + " " + lockedLabel;
		}

		RSNGUITools.SetActive(bannerEquipped.gameObject, equipped);
		RSNGUITools.SetActive(btnUnequip.gameObject, clickAbility);
		RSNGUITools.SetActive(btnEquip.gameObject, !equipped);
		RSNGUITools.SetActive(btnUpgrade.gameObject, canUpgrade);
		bannerUpgradeLockedLabel.text = lockedText;

		// True only for an equipped item with no next grade and at least one upgrade, i.e. fully
		// upgraded; the upgrade info panel is hidden in that case.
		bool showUpgradeComplete = !canUpgrade && artikulGrade > 0 && equipped;
		RSNGUITools.SetActive(upgraded.gameObject, showUpgradeComplete);

		if(showUpgradeComplete){
			equipWindow.upgradeInfoPanel.Hide();
		}

		//back select
		if(slotBack != null){
			RSNGUITools.SetActive(btnEquipBack.gameObject, !equipped);
			RSNGUITools.SetActive(btnUpgradeBack.gameObject, canUpgrade);
			bannerUpgradeLockedLabelBack.text = lockedText;
			RSNGUITools.SetActive(upgradedBack.gameObject, showUpgradeComplete);
		}

		_lockPanelText = lockedText;
	}

	/// <summary>
	/// Toggles between the empty placeholder and the filled front face, enabling the optional
	/// FrameSelection component only when filled. The back face is hidden in both cases.
	/// </summary>
	public void SetEmptyMode(bool isEmpty = true)
	{
		FrameSelection fs = GetComponent<FrameSelection>();

		if(fs != null){
			fs.enabled = !isEmpty;
		}

		RSNGUITools.SetActive(slotEmpty.gameObject, isEmpty);
		RSNGUITools.SetActive(slotNotEmpty.gameObject, !isEmpty);
		
		if(slotBack != null){
			RSNGUITools.SetActive(slotBack.gameObject, false);
		}
	}

	/// <summary>
	/// Highlights this entry when its equipment id matches, and asks the slot panel to select the
	/// matching item.
	/// </summary>
	public void SetSelection(int id)
	{
		_isSelected = (equipId == id);
		
		if(_isSelected){
			EquipmentWindow.Get.equipmentSlots.SelectSlot(artikulData.id);
		}
		
		RSNGUITools.SetActive(slotSelected.gameObject, _isSelected);
		
		if(slotBack != null){
			RSNGUITools.SetActive(slotSelectedBack.gameObject, (equipId == id));
		}
	}

	/// <summary>
	/// Shows the ribbon when the item carries the NEW sticker flag and resets its text to the "new"
	/// label.
	/// </summary>
	private void CheckNew(){
		_isNew = Artikuls.Instance.CheckArtikulSticker(artikulData, ArtikulStickerFlags.NEW);
		RSNGUITools.SetActive(ribbonNew.gameObject, _isNew);
		ribbonNewLabel.text = LocalizationStorage.text("shop.new");
	}

	private void CheckSpecial(){
		bool _isSpecial = Artikuls.Instance.CheckArtikulSticker(artikulData, ArtikulStickerFlags.SPECIAL);
	}

	/// <summary>
	/// Reuses the "new" ribbon for active discounts, turning it off when there is none.
	/// </summary>
	private void CheckDiscount(){
		
		bool hasDiscount = PlayerDiscounts.ArtikulHasActiveDiscounts(artikulData.id);
		
		RSNGUITools.SetActive(ribbonNew.gameObject, hasDiscount);
		ribbonNewLabel.text = LocalizationStorage.text("event.label");
	}
	
	/// <summary>
	/// Compares this item with whatever is equipped in slot state 0 of the same slot. Example: this
	/// item's EQUIP_ITEM_GRADE is 4 and the equipped item's is 3, so it counts as best; equal
	/// values do not. An empty slot, where the item lookup returns null, makes any item best. The
	/// icon stays hidden while the locked ribbon is active.
	/// </summary>
	private void CheckItemGrade(){
		player.EquipmentSlotState slotData = player.PlayerEquipment.Get.GetEquipmentSlotState (equipSlotData.slotId, 0);
		ArtikulData equippedItem = ArtikulsStorage.Get.artikul(slotData.artikulId);
		if(equippedItem != null){
			int itemGrade = player.PlayerEquipmentGrades.GetArtikulGradeValue(artikulData.id, "EQUIP_ITEM_GRADE");
			int equipGrade = player.PlayerEquipmentGrades.GetArtikulGradeValue(equippedItem.id, "EQUIP_ITEM_GRADE");
			_best = (itemGrade > equipGrade);
		}else{
			_best = true;
		}
		
		RSNGUITools.SetActive(iconBest.gameObject, (!ribbonLocked.gameObject.activeSelf && _best));
	}

	/// <summary>
	/// On Android TV, selecting an entry that is not _locked performs its first visible action in
	/// this order: real buy, upgrade, equip, common buy, unequip. Otherwise it plays the click
	/// sound and selects the entry, ignoring empty placeholders.
	/// </summary>
	public void OnSlotSelect()
	{
		if (DeviceInfo.Get.IsAndroidTV && !_locked) {
			if(btnBuyReal.gameObject.activeInHierarchy){
				OnBuyBtnClick();
			}else if(btnUpgrade.gameObject.activeInHierarchy && (!_lockGradeByLevel || _lockGradeByHonor)){
				OnUpgradeBtnClick();
			}else if(btnEquip.gameObject.activeInHierarchy){
				OnEquipBtnClick();
			}else if(btnBuyNormal.gameObject.activeInHierarchy){
				OnBuyBtnClick();
			}else if(btnUnequip.gameObject.activeInHierarchy){
				OnEquipBtnClick();
			}
		}else{
			AudioManager.Play("InterfaceAudioButtonClick");
			if(slotEmpty.gameObject.activeInHierarchy){
				return;
			}
			SetSlotSelected();
		}
	}

	/// <summary>
	/// A locked click shows the lock panel with _lockPanelText. Otherwise it opens the upgrade
	/// window with a command whose success callback runs OnItemUpgrade, selects this entry, closes
	/// the other panels, and flips to the back face if one exists.
	/// </summary>
	public void OnUpgradeBtnClick()
	{
		if(ClickIsLocked()) {
			equipWindow.ShowLockInfoPanel(artikulData, this, _lockPanelText);
			return;
		}
		
		AudioManager.Play("InterfaceAudioButtonClick");
	
		ArtikulUpgadeCommand cmd = new ArtikulUpgadeCommand(artikulData.id, BuyPolicy.BuyEquipPolicy(), delegate(BuyCommand command) {
			OnItemUpgrade();
		});

		UpgradeItemWindow.ShowWindow(cmd);
		SetSlotSelected();
		EquipmentWindow.Get.HideAllPanels();

		if(slotBack != null && !_isBackSide){
			_isBackSide = true;
			RSNGUITools.SetActive(slotNotEmpty.gameObject, (_isBackSide == false)? true : false);
			RSNGUITools.SetActive(slotBack.gameObject, _isBackSide);
		}

		//update upgrade panel
		if(equipWindow.upgradeInfoPanel.gameObject.activeSelf){
			equipWindow.upgradeInfoPanel.UpdateView(null);
		}
	}

	/// <summary>
	/// The lock check is skipped when the player already holds at least one of the item, so owned
	/// items stay equippable. An equipped item that cannot be unequipped does nothing after the
	/// click sound.
	/// </summary>
	public void OnEquipBtnClick()
	{
		if(ClickIsLocked() && player.PlayerInventory.Get.ItemCount(artikulData.id) <= 0) {
			equipWindow.ShowLockInfoPanel(artikulData, this, _lockPanelText);
			return;
		}

		AudioManager.Play("InterfaceAudioButtonClick");
		if(equipSlotData.equipped && equipSlotData.canUnequip)
		{
			// The selection is cleared before unequipping, and the highlight is recomputed from
			// whatever selection remains.
			EquipmentWindow.ResetSelection();

			if(EquipmentWindow.selectedEquipData == null){
				_isSelected = false;
			}else{
				_isSelected = (EquipmentWindow.selectedEquipData.equipmentId == equipId);
			}

			RSNGUITools.SetActive(slotSelected.gameObject, _isSelected);

			if(slotBack != null){
				RSNGUITools.SetActive(slotSelectedBack.gameObject, _isSelected);
			}

			EquipController.UnEquipItem(equipSlotData.slotId);
		}
		else if(equipSlotData.equipped == false)
		{
			EquipController.EquipItem(equipSlotData.artikulId);
			player.PlayerEquipment.Get.PlayEquipSound(equipSlotData.artikulId);
			SetSlotSelected();
			// Notifies listeners of the equip and commits the queued sync events right away.
			EventManager.Get.FireEvent(EngineEvent.EQUIP_ITEM);
			EventManager.Get.CommitSyncEvents();
		}
	}

	/// <summary>
	/// With a back face, it flips the card to show details there; without one, it opens InfoWindow,
	/// but only when the item has a non-empty description.
	/// </summary>
	public void OnInfoBtnClick()
	{
		AudioManager.Play("InterfaceAudioButtonClick");

		if(slotBack != null){
			_isBackSide = true;
			RSNGUITools.SetActive(slotNotEmpty.gameObject, (_isBackSide == false)? true : false);
			RSNGUITools.SetActive(slotBack.gameObject, _isBackSide);
		}else{
			if(artikulData.description.Length > 0)
			{
				InfoWindowParameters.equipItemParameters.value1 = artikulData.id;
				InfoWindow.Show(InfoWindowParameters.equipItemParameters);
			}
		}
		SetSlotSelected();
	}

	/// <summary>
	/// Returns to the front face. This method uses slotBack directly, so it depends on slotBack
	/// being assigned.
	/// </summary>
	public void OnBackBtnClick()
	{
		_isBackSide = false;
		
		RSNGUITools.SetActive(slotNotEmpty.gameObject, (_isBackSide == false)? true : false);
		RSNGUITools.SetActive(slotBack.gameObject, _isBackSide);
		SetSlotSelected();
	}

	/// <summary>
	/// Buys or unlocks depending on _unlocked. Real-currency purchases and unlocks use cmd.Run the
	/// first time in a window session, then set IsOneBuyWithInfoWindow; later ones call Buy
	/// directly with SHOW_BANK as the out-of-money action. Common-currency buys go straight to Buy.
	/// </summary>
	public void OnBuyBtnClick()
	{
		if(ClickIsLocked()) {
			equipWindow.ShowLockInfoPanel(artikulData, this, _lockPanelText);
			return;
		}
			
		AudioManager.Play("InterfaceAudioButtonClick");
		
		bool isOneBuyAllowed = false;
		if(EquipmentWindow.Get != null) {
			isOneBuyAllowed = EquipmentWindow.Get.IsOneBuyWithInfoWindow;
		}
		
		if(_unlocked)
		{
			// An active discount takes priority over a normal purchase: the discount window opens
			// and the equipment window closes. The early return also skips SetSlotSelected.
			if(PlayerDiscounts.ArtikulHasActiveDiscounts(artikulData.id)){
				UserDiscountData discount = PlayerDiscounts.GetActiveDiscountForArtikul(artikulData.id);
				if(discount != null){
					DiscountWindow.ShowWindow(discount);
					if(EquipmentWindow.Get != null) {
						EquipmentWindow.Get.Hide();
						return;
					}
				}
			}else{
				ArtikulBuyCommand cmd = new ArtikulBuyCommand(artikulData.id, 1, BuyPolicy.BuyEquipPolicy(), delegate(BuyCommand command) {
					OnItemBuy();
				});

				if(artikulData.priceType == ArtikulsConsts.ARTIKUL_REAL_PRIZE_TYPE) {
					if(!isOneBuyAllowed) {
						cmd.Run();
						if(EquipmentWindow.Get != null) {
							EquipmentWindow.Get.IsOneBuyWithInfoWindow = true;
						}
					} else {
						cmd.policy.noMoneyAction = BuyAction.SHOW_BANK;
						cmd.Buy();
					}
					
				} else {
					cmd.policy.noMoneyAction = BuyAction.SHOW_BANK;
					cmd.Buy();
				}
				// Reports the wardrobe purchase to the integrations manager right after the buy is
				// started.
				IntegrationEventBuyInWardrobe.Get.artikulId = artikulData.id;
				IntegrationsManager.Get.SendEvent(IntegrationEventBuyInWardrobe.Get);
			}
		}else{
			ArtikulUnlockCommand cmd = new ArtikulUnlockCommand(artikulData.id, BuyPolicy.NeedPolicy(), delegate(BuyCommand command) {
				OnItemUnlock();
			});

			if(!isOneBuyAllowed) {
				cmd.Run();
				if(EquipmentWindow.Get != null) {
					EquipmentWindow.Get.IsOneBuyWithInfoWindow = true;
				}
			} else {
				cmd.policy.noMoneyAction = BuyAction.SHOW_BANK;
				cmd.Buy();
			}		
		}
		SetSlotSelected();
	}

	/// <summary>
	/// Success callback of the upgrade command. It refreshes the entry and plays the star
	/// animation; the hero animation plays only when no energy upgrade animation was shown, since
	/// IsEnergyUpgraded plays its own.
	/// </summary>
	public void OnItemUpgrade()
	{
		UpdateView ();
		ActiveAnimation.Play(StarUpgradeAnimation, "ItemStarAnimation", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable, false);

		if(!IsEnergyUpgraded ()) {
			equipWindow.PlayHeroUpgradeAnimation(artikulData, StarUpgradeAnimation.gameObject.transform.position);
		}

		PlayerTutorials.Instance.CheckUpdateTutorialMetaGame ("point_on_upgrade_window_button");
		PlayerTutorials.Instance.CheckUpdateTutorialMetaGame ("upgrade_sword");
	}

	/// <summary>
	/// Plays the energy star animation and the window's energy popup when the item's upgraded
	/// ENERGY_MAX value is positive, then reports whether it did. The popup starts at the star on
	/// mobile and at the item image elsewhere.
	/// </summary>
	private bool IsEnergyUpgraded() {
		int energyUpgraded = player.PlayerEquipmentGrades.GetUpgradedSkillValue(artikulData, "ENERGY_MAX");
		if (energyUpgraded > 0) {
			ActiveAnimation.Play (StarEnergyAnimation, "StarItemEnergyAnimation", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable, false);

			Vector3 position = (DeviceInfo.Get.IsMobile)
				? StarUpgradeAnimation.gameObject.transform.position
				: itemImage.transform.position;

			string upgradedValue = player.PlayerEquipmentGrades.GetUpgradedSkillDescription(artikulData, "ENERGY_MAX");

			equipWindow.PlayEnergyUpgradeAnimation(artikulData, upgradedValue, position);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Success callback of the unlock command; a plain refresh shows the new buy controls.
	/// </summary>
	public void OnItemUnlock()
	{
		UpdateView();
	}

	public void OnStarAnimationComplete()
	{

	}

	/// <summary>
	/// Points the tutorial arrow at the first visible control in the order common buy, real buy,
	/// equip, upgrade; empty placeholders get no arrow.
	/// </summary>
	public void ShowHelpArrow()
	{
		if(slotEmpty.gameObject.activeInHierarchy){
			return;
		}

		if(btnBuyNormal.gameObject.activeInHierarchy){
			HelperArrow.AddArrow(btnBuyNormal, "equipment_arrow");
		}else if(btnBuyReal.gameObject.activeInHierarchy){
			HelperArrow.AddArrow(btnBuyReal, "equipment_arrow");
		}else if(btnEquip.gameObject.activeInHierarchy){
			HelperArrow.AddArrow(btnEquip, "equipment_arrow");
		}else if(btnUpgrade.gameObject.activeInHierarchy){
			HelperArrow.AddArrow(btnUpgrade, "equipment_arrow");
		}
	}

	/// <summary>
	/// Success callback of the buy command. It equips the new item at once, refreshes, plays the
	/// energy animation if applicable, fires the equip and tutorial events, and opens the upgrade
	/// panel.
	/// </summary>
	private void OnItemBuy(){
		EquipController.EquipItem(equipSlotData.artikulId);
		player.PlayerEquipment.Get.PlayEquipSound(equipSlotData.artikulId);
		UpdateView();
		IsEnergyUpgraded ();
		PlayerTutorials.Instance.CheckUpdateTutorialMetaGame ("point_on_element_equipment");

		AudioManager.Play("InterfaceAudioButtonClick");

		EventManager.Get.FireEvent(EngineEvent.EQUIP_ITEM);
		EventManager.Get.FireEvent(EngineEvent.ACTIVATE_TUT_POINT_ON_MAIN_MENU);
		EventManager.Get.CommitSyncEvents();

		equipWindow.ShowUpgradePanel(artikulData, this);
	}

	/// <summary>
	/// Shop mode has no equipped banner and no equip or upgrade buttons, on either face.
	/// </summary>
	private void HideEquipModeElements()
	{
		RSNGUITools.SetActive(bannerEquipped.gameObject, false);
		RSNGUITools.SetActive(btnUpgrade.gameObject, false);
		RSNGUITools.SetActive(btnEquip.gameObject, false);

		if(slotBack != null){
			RSNGUITools.SetActive(btnUpgradeBack.gameObject, false);
			RSNGUITools.SetActive(btnEquipBack.gameObject, false);
		}
	}

	/// <summary>
	/// Equip mode has no price, buy, unlock or equipment-lock banner, on either face.
	/// </summary>
	private void HideShopModeElements()
	{
		RSNGUITools.SetActive(price.gameObject, false);
		RSNGUITools.SetActive(btnBuyReal.gameObject, false);
		RSNGUITools.SetActive(btnBuyNormal.gameObject, false);
		RSNGUITools.SetActive(btnUnlock.gameObject, false);
		RSNGUITools.SetActive(bannerLockedEquipment.gameObject, false);

		if(slotBack != null){
			RSNGUITools.SetActive(btnBuyRealBack.gameObject, false);
			RSNGUITools.SetActive(btnBuyNormalBack.gameObject, false);
			RSNGUITools.SetActive(btnUnlockBack.gameObject, false);
			RSNGUITools.SetActive(bannerLockedEquipmentBack.gameObject, false);
		}
	}

	/// <summary>
	/// Shared handler for both subscribed events; it does nothing while the entry shows the empty
	/// placeholder.
	/// </summary>
	private void onEvent(evbenia.EngineEvent eventsType, evbenia.EventData parametrs)
	{
		if(EngineEvent.EQUIPMENT_UPDATED == eventsType)
		{
			if(slotEmpty.gameObject.activeInHierarchy){
				return;
			}

			// EQUIPMENT_UPDATED carries an item id. The entry refreshes for its own item, or for
			// the item it depends on, so its lock banner updates; the cached description of that
			// id is then dropped.
			int id = (int) parametrs.Data;
			if(id == artikulData.id || id == artikulData.lockArtikul){
				UpdateView();
				Artikuls.Instance.RemoveArtikulDescriptionFromChache(id);
			}
		}else if(EngineEvent.ON_EQUIP_CHANGED == eventsType){

			if(slotEmpty.gameObject.activeInHierarchy){
				return;
			}

			// ON_EQUIP_CHANGED carries a slot state. The highlight is dropped when the equipment
			// this entry shows was the previously equipped one, or when the slot is now empty
			// (equipment id 0).
			player.EquipmentSlotState slotData = (player.EquipmentSlotState)parametrs.Data;
			if(slotData == null){
				return;
			}

			if(_isSelected){
				if (slotData.prevEquipId == equipSlotData.equipmentId
				    || slotData.equipmentId == 0) {
					_isSelected = false;
					
					RSNGUITools.SetActive(slotSelected.gameObject, _isSelected);
					
					if(slotBack != null){
						RSNGUITools.SetActive(slotSelectedBack.gameObject, _isSelected);
					}
				}
			}
		}
	}

	/// <summary>
	/// Notifies the window and opens the hover panel only when the entry is not already
	/// highlighted; it does not change _isSelected itself.
	/// </summary>
	private void SetSlotSelected(){
			if(!_isSelected){
				equipWindow.OnSelectEquipItem(equipSlotData);
				ShowHoverPanel();
			}
	}

	/// <summary>
	/// Owned items without a grade lock get the info panel. Other items get the lock panel if any
	/// level, honor, equipment or grade-honor lock applies, and the info panel otherwise.
	/// </summary>
	private void ShowHoverPanel(){
		bool isEquip = player.PlayerInventory.Get.Artikul(equipSlotData.artikulId) != null;

		if(isEquip && !_lockGradeByHonor && !_lockGradeByLevel)
		{
			equipWindow.ShowEquipInfoPanel(artikulData, gameObject, false);
		}else{
			if(!_unlocked || _lockedByAuthority || _lockedByEquipment || _lockGradeByHonor){
				equipWindow.ShowLockInfoPanel(artikulData, this, _lockPanelText);
			}else{
				equipWindow.ShowEquipInfoPanel(artikulData, gameObject, false);
			}
		}
	}

	/// <summary>
	/// Uses the first base-grade (grade 0) ENERGY_MAX skill. Example: value 5 shows the badge with
	/// "+5"; no such skill, or a value of 0 or less, hides it through alpha 0.
	/// </summary>
	private void SetEnergyAdd(ArtikulData artikulData) {
		int energyAdd = 0;
		for (int i = 0; i < artikulData.skills.Count; i++){
			if (artikulData.skills[i].grade == 0 && artikulData.skills[i].skillId == "ENERGY_MAX") {
				energyAdd = artikulData.skills[i].value;
				break;
			}
		}

		if (energyAdd > 0) {
			energyIcon.alpha = 1;
				energyIconText.text = string.Format("+{0}", energyAdd);
		} else {
			energyIcon.alpha = 0;
		}
	}

	public void setItemIndex(int index){
		_itemIndex = index;
	}
	
	/// <summary>
	/// Selection callback used only on Android TV. When an entry other than index 0 gains focus,
	/// the list scrolls by the index difference times the spacing; for example, index 4 with
	/// current 2 moves it by 2 * spacing on Y. No scroll happens while the recorded current element
	/// is 0, but the new index is still stored.
	/// </summary>
	private void OnSelect(bool isSelected){
		
		if(!DeviceInfo.Get.IsAndroidTV){
			return;
		}

		PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("select_first_sword");

		if(isSelected && _itemIndex > 0){
			int sel = EquipmentWindow.Get.picker.currentSelectedElement;
			
			if(sel != 0){
				float relative = (_itemIndex - sel);
				EquipmentWindow.Get.picker.scrollView.draggablePanel.MoveRelative (new Vector3(0f, relative * EquipmentWindow.Get.picker.scrollView.spacing, 0f));
			}
			
			EquipmentWindow.Get.picker.currentSelectedElement = _itemIndex;
		}
		
		
	}

	private void Update()
	{
		
	}
}
