/*
 * Drives one card slot in the home window's scrolling list. UpdateData loads a card by id, and
 * UpdateView rebuilds the slot's front face and optional back face from three sources: the card's
 * static data, the user's owned copy and the player's level. Owned cards go through
 * SetUpgradeState to show grade progress and an upgrade button, and unowned ones go through
 * SetShopState to show buy buttons and a price. Both paths call UpdateLockedView, which sets the
 * _unlocked, _isCanToUnlock, _showLockedRibbon and _lockedByCard flags that the store modes and
 * click handlers read. Buy, unlock and upgrade clicks run a HouseBuyCommand, refresh the slot from
 * its callback and report selection back to homeWindow.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using evbenia;
using evbenia.plugins;
using player;

public class HomeScrollItem : MonoBehaviour
{
	/// <summary>
	/// Pattern key looked up in TextPatternStorage for the banner shown when another card must be
	/// owned or upgraded first; its %item_name% token receives that card's title.
	/// </summary>
	private const string NEED_CODE = "#equipment_need_upgraded_item#";
	
	/// <summary>
	/// Owning window, assigned from outside; selection, the info panel, the upgrade panel and the
	/// house upgrade animation all go through it, so it must be set before any click or select
	/// handler runs.
	/// </summary>
	public HomeWindow		homeWindow			= null;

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
	public UISprite btnUpgrade;
	public UIRect	btnUpgradeArea;
	public UILabel btnUpgradeLabel;
	public UISprite bannerUpgradeLocked;
	public UILabel bannerUpgradeLockedLabel;
	public UISprite btnUnlock;
	public UILabel btnUnlockLabel;
	public UILabel btnUnlockValue;
	public UISprite btnUnlockIcon;
	public UISprite gradeProgressContainer;
	public UISprite gradeProgressSprite;
	public UIButton infoButton;
	public UILabel itemDescription;
	public UITexture itemImage;
	public UILabel itemName;
	public UISprite price;
	public UILabel priceLabel;
	public UILabel priceValue;
	public UISprite priceIcon;
	public UISprite ribbonLocked;
	public UILabel ribbonLockedLabel;
	public UISprite bannerLockedCard;
	public UILabel bannerLockedCardLabel;
	public UILabel bannerLockedCardValueLabel;
	public UISprite bannerLockedCardStar;
	public UILabel bannerLockedCardStarLabel;
	public UISprite ribbonNew;
	public UILabel ribbonNewLabel;
	public UISprite slotCommonBackground;
	public UISprite slotRealBackground;
	public UISprite slotSelected;
	public UILabel upgradeLevelLabel;
	public UILabel upgradedLabel;
	public UISprite upgraded;
	
	/// <summary>
	/// Static data for the shown card, set by UpdateData and cleared by SetEmptyMode(true); nearly
	/// every view and click method dereferences it, so they need a filled slot.
	/// </summary>
	public HouseCardData		houseCardData		= null;
	/// <summary>
	/// Result of GetNextCardGradeData with -1, refreshed on each UpdateView; the lock checks and
	/// the shop view read its needs, price and need level.
	/// </summary>
	public HouseCardGradeData	houseCardGradeData	= null;
	public int 					cardId				= 0;
	
	/// <summary>
	/// Root of the optional back face; every use of the *Back fields except in OnBackBtnClick sits
	/// behind a null check on slotBack, so a prefab without a back face can leave them all
	/// unassigned.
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
	public UISprite bannerLockedCardBack;
	public UILabel bannerLockedCardLabelBack;
	public UILabel bannerLockedCardStarLabelBack;
	public UISprite bannerLockedCardStarsBack;
	public UILabel upgradedLabelBack;
	public UISprite upgradedBack;
	
	public UnityEngine.Animation StarUpgradeAnimation;

	/// <summary>
	/// Created once on the first UpdateView; both the shop view and the upgrade view write a money
	/// type and amount into it.
	/// </summary>
	private UIPriceView      		_priceView;
	/// <summary>
	/// Guards the one-time localization of static button and label texts in UpdateView.
	/// </summary>
	private bool					_inited				= false;
	/// <summary>
	/// True when the grade's level need passes, when there is no grade data, or when
	/// UserHouseCardUnlockStorage records the card as unlocked.
	/// </summary>
	private bool					_unlocked			= true;
	/// <summary>
	/// True when the player's level has reached the card's unlockLevel.
	/// </summary>
	private bool					_isCanToUnlock		= false;
	private bool					_isBackSide			= false;
	/// <summary>
	/// Locked but unlockable; shows the locked ribbon and unlock button and blocks buy and upgrade
	/// clicks.
	/// </summary>
	private bool					_showLockedRibbon	= false;
	/// <summary>
	/// Set when a required card is missing or below the needed grade; a house skill lock shows the
	/// same banner without setting this flag.
	/// </summary>
	private bool					_lockedByCard		= false;
	/// <summary>
	/// Set when an owned card has no next grade; SetSlotSelected then skips the card info panel.
	/// </summary>
	private bool					showUpgraded		= false;
	private FrameSelection			_frameSelection		= null;
	private bool					_isSelected			= false;
	/// <summary>
	/// Position in the picker, set through setItemIndex; values of 0 or below make OnSelect skip
	/// scrolling and index tracking.
	/// </summary>
	private int						_itemIndex			= -1;

	void OnDestroy()
	{

	}

	/// <summary>
	/// Always starts on the front face. When the window's selectedCardId is not positive,
	/// SetSelection is skipped and the previous highlight is left as it was.
	/// </summary>
	public void UpdateData(int CardId)
	{
		_isBackSide = false;
		cardId = CardId;

		houseCardData = HouseCardStorage.Get.GetCardById(cardId);
		UpdateView();

		if(HomeWindow.selectedCardId > 0)
		{
			SetSelection(HomeWindow.selectedCardId);
		}
	}
	
	public void UpdateView()
	{
		// Fetched before SetEmptyMode so the frame selection is re-enabled for a filled slot.
		_frameSelection = GetComponent<FrameSelection>();
		SetEmptyMode(false);
		
		if(!_inited)
		{
			_priceView = new UIPriceView(priceValue, priceIcon);
			_priceView.coinSpriteName = "icon_gold_mini";
			_priceView.rubySpriteName = "icon_diamond_mini";
			priceLabel.text = LocalizationStorage.text("shop.price");
			btnBuyNormalLabel.text = LocalizationStorage.text("shop.buy");
			btnBuyRealLabel.text = LocalizationStorage.text("shop.buy");
			btnUnlockLabel.text = LocalizationStorage.text("shop.unlock");
			btnUpgradeLabel.text = LocalizationStorage.text("equipment.upgrade");
			ribbonNewLabel.text = LocalizationStorage.text("shop.new");
			upgradedLabel.text = LocalizationStorage.text("equipment.upgraded");
			_inited = true;
			
			if(slotBack != null)
			{
				slotBack.gameObject.SetActive(false);
				btnBuyNormalLabelBack.text = LocalizationStorage.text("shop.buy");
				btnBuyRealLabelBack.text = LocalizationStorage.text("shop.buy");
				btnUnlockLabelBack.text = LocalizationStorage.text("shop.unlock");
				btnUpgradeLabelBack.text = LocalizationStorage.text("equipment.upgrade");
				upgradedLabelBack.text = LocalizationStorage.text("equipment.upgraded");
			}
		}
		
		// Shows the face chosen by _isBackSide; UpdateData resets it to the front, while a refresh
		// after OnUpgradeBtnClick keeps the back face it switched to.
		if(slotBack != null)
		{
			slotNotEmpty.gameObject.SetActive(!_isBackSide);
			slotBack.gameObject.SetActive(_isBackSide);
		}
		
		itemImage.mainTexture = houseCardData.GetTexture();
		itemDescription.text = player.PlayerHouse.GetCurrentGradeCardShortDesctription(houseCardData);
		// Hidden here and shown again only by UpdateUpgradeStateView when an owned card is at its
		// top grade.
		upgraded.gameObject.SetActive(false);
		
		itemName.text = houseCardData.title;
		if(slotBack != null) itemNameBack.text = houseCardData.title;
		
		// The stored -1 lookup feeds the lock checks and the shop view; the 0 lookup is only used
		// for its moneyType, which picks common or real mode.
		houseCardGradeData = player.PlayerHouse.GetNextCardGradeData(houseCardData.id, -1);
		HouseCardGradeData baseHouseCardGradeData = player.PlayerHouse.GetNextCardGradeData(houseCardData.id, 0);

		// For owned cards the upgrade view runs first, so UpdateLockedView can show again the
		// ribbon, unlock button and card banner that HideShopModeElements turned off. For unowned
		// cards UpdateLockedView must run first, because the store modes read _unlocked and
		// _isCanToUnlock.
		if(UserHouseCardStorage.Get.GetHouseCardDataByCardId(houseCardData.id) != null)
		{
			SetUpgradeState(baseHouseCardGradeData);
			UpdateLockedView(houseCardGradeData);
		}
		else
		{
			UpdateLockedView(houseCardGradeData);
			SetShopState(baseHouseCardGradeData);
		}

		// CheckDiscount runs after CheckNew and overrides the ribbon, so it ends up visible only
		// for a card with an active discount, carrying the event label.
		CheckNew();
		CheckDiscount();
		// The info button is removed on Android TV.
		if(DeviceInfo.Get.IsAndroidTV) RSNGUITools.SetActive(infoButton.gameObject, false);
	}

	/// <summary>
	/// Example: Need.CheckNeed fails for needLevel 12, no unlock is recorded, unlockLevel is 8 and
	/// the user level is 10. Then _unlocked is false and _isCanToUnlock is true, so the ribbon
	/// shows the need.level text with 12, and the unlock button shows the diamond price.
	/// </summary>
	private void UpdateLockedView(HouseCardGradeData cardGradeData)
	{
		if(cardGradeData != null)
		{
			_unlocked = Need.CheckNeed(Need.NeedsType.NeedLevel, houseCardData.id, cardGradeData.needLevel);
		}
		else
		{
			_unlocked = true;
		}

		if(!_unlocked)
		{
			_unlocked = UserHouseCardUnlockStorage.Get.IsCardUnlocked(houseCardData.id);
		}

		int userLevel = Player.Get.playerData.userLevel;
		int gradeLevel = 0;

		if(cardGradeData != null)
		{
			gradeLevel = cardGradeData.needLevel;
		}
		
		// With no grade data the level shown is 0.
		string ribbonText = LocalizationStorage.text("need.level") + " " + gradeLevel;
		_isCanToUnlock = houseCardData.unlockLevel <= userLevel;
		_showLockedRibbon = !_unlocked && _isCanToUnlock;
		ribbonLocked.gameObject.SetActive(_showLockedRibbon);
		ribbonLockedLabel.text = ribbonText;
		btnUnlock.gameObject.SetActive(_showLockedRibbon);
		
		// The unlock price is written only while the card is locked.
		if(!_unlocked)
		{
			btnUnlockValue.text = houseCardData.unlockPrice.ToString();
			btnUnlockIcon.spriteName = "icon_diamond_mini";
			btnUnlockIcon.MakePixelPerfect();
		}
		
		if(slotBack != null)
		{
			ribbonLockedBack.gameObject.SetActive(!_unlocked && _isCanToUnlock);
			ribbonLockedLabelBack.text = ribbonText;
			btnUnlockBack.gameObject.SetActive(!_unlocked && _isCanToUnlock);
			
			if(!_unlocked)
			{
				btnUnlockValueBack.text = houseCardData.unlockPrice.ToString();
				btnUnlockIconBack.spriteName = "icon_diamond_mini";
				btnUnlockIconBack.MakePixelPerfect();
			}
		}

		// Both checks read the houseCardGradeData field. The skill check runs second and returns
		// early when a card lock already holds, so a card requirement takes precedence on the
		// shared banner.
		UpdateLockedByCardGrade(_unlocked, houseCardGradeData);
		UpdateLockedByHouseSkill(houseCardGradeData);
	}

	/// <summary>
	/// Example: needCard resolves to a card, the user's copy has grade 1 and needGrade is 3. Then
	/// lowGrade is true, and the banner shows that card's title and a star labelled 3. A null grade
	/// or a needCard that resolves to no card never locks.
	/// </summary>
	private void UpdateLockedByCardGrade(bool isUnlocked, HouseCardGradeData houseCardGradeData)
	{
		HouseCardData card = houseCardGradeData == null ? null : HouseCardStorage.Get.GetCardById(houseCardGradeData.needCard);
		UserHouseCardData userCard = houseCardGradeData == null ? null : UserHouseCardStorage.Get.GetHouseCardDataByCardId(houseCardGradeData.needCard);
		bool lowGrade = userCard != null ? userCard.grade < houseCardGradeData.needGrade : false;
		_lockedByCard = (card != null && userCard == null) || (card != null && lowGrade);

		bannerLockedCard.gameObject.SetActive(_lockedByCard);
		
		if (slotBack != null)
			bannerLockedCardBack.gameObject.SetActive(_lockedByCard);

		if(!_lockedByCard)
		{
			return;
		}

		// The numeric value label belongs to the skill banner, so it is hidden here; a needGrade
		// of 0 also hides the star.
		bannerLockedCardValueLabel.gameObject.SetActive(false);

		int ribbonGradeValue = houseCardGradeData.needGrade;

		bool needStar = ribbonGradeValue > 0;
		RSNGUITools.SetActive(bannerLockedCardStar.gameObject, needStar);
		RSNGUITools.SetActive(bannerLockedCardStarLabel.gameObject, needStar);

		bannerLockedCardStarLabel.text = ribbonGradeValue.ToString();
		string text = TextPatternStorage.Get.GetPattern(NEED_CODE);
		List<Pair<string, string>> tokenList = new List<Pair<string, string>>();
		tokenList.Add(new Pair<string, string>("%item_name%", card.title));
		bannerLockedCardLabel.text = LocalizationStorage.tokenText(text, tokenList);
		
		if(slotBack != null)
		{
			bannerLockedCardLabelBack.text =  LocalizationStorage.tokenText(text, tokenList);
			RSNGUITools.SetActive(bannerLockedCardStarLabelBack.gameObject, needStar);
			RSNGUITools.SetActive(bannerLockedCardStarsBack.gameObject, needStar);

			if(needStar)
			{
				bannerLockedCardStarLabelBack.text = ribbonGradeValue.ToString();
			}
		}
	}

	/// <summary>
	/// Locks only when the skill key is present in the user's house skills with a value below
	/// needSkillValue. A key missing from the dictionary leaves the banner as
	/// UpdateLockedByCardGrade left it.
	/// </summary>
	private void UpdateLockedByHouseSkill(HouseCardGradeData houseCardGradeData)
	{
		if (_lockedByCard)
		{
			return;
		}

		if (houseCardGradeData == null)
		{
			return;
		}

		if (houseCardGradeData.needSkill == null)
		{
			return;
		}

		var houseSkills = player.PlayerHouse.GetUserHouseSkills();

		if (houseSkills.ContainsKey(houseCardGradeData.needSkill) && houseSkills[houseCardGradeData.needSkill] < houseCardGradeData.needSkillValue)
		{
			String skill = String.Empty;

			// Maps known skill codes to localization keys; any other code leaves the skill name
			// empty in the banner text.
			switch (houseCardGradeData.needSkill)
			{
				case "PVP_INFO_HOUSE_SAFETY":
					skill = LocalizationStorage.text("pvp_house.house_safety");
					break;

				case "PVP_LEVEL_LENGHT":
					skill = LocalizationStorage.text("pvp_house.house_lenght");
					break;

				case "PVP_INFO_HOUSE_DIFFICULT":
					skill = LocalizationStorage.text("pvp_house.house_difficult");
					break;

				case "PVP_INFO_HOUSE_TRAPS":
					skill = LocalizationStorage.text("pvp_house.house_traps");
					break;

                case "PVP_INFO_HOUSE_SENTINEL":
					skill = LocalizationStorage.text("pvp_house.house_persequtor");
					break;
			}

			List<Pair<string, string>> tokenList = new List<Pair<string, string>>();
			tokenList.Add(new Pair<string, string>("%item_name%", skill));
			// Passes the key home.card_locked_by straight to tokenText, with no TextPatternStorage
			// lookup.
			bannerLockedCardLabel.text = LocalizationStorage.tokenText("home.card_locked_by", tokenList);
			bannerLockedCardValueLabel.text = houseCardGradeData.needSkillValue.ToString();

			// _lockedByCard stays false here; the click handlers still refuse while this banner is
			// active, because they also test bannerLockedCard.
			RSNGUITools.SetActive(bannerLockedCard.gameObject, true);
			RSNGUITools.SetActive(bannerLockedCardStar.gameObject, false);
			RSNGUITools.SetActive(bannerLockedCardValueLabel.gameObject, true);
		}
	}

	/// <summary>
	/// moneyType 2 selects real mode, and 1 or any other value selects common mode. The two modes
	/// differ only in background, and both then build the upgrade view.
	/// </summary>
	private void SetUpgradeState(HouseCardGradeData baseHouseCardGradeData)
	{
		
		switch(baseHouseCardGradeData.moneyType)
		{
			case 1:
				SetUpgradeCommonMode();
				break;
			case 2:
				SetUpgradeRealMode();
				break;
			default:
				SetUpgradeCommonMode();
				break;
		}
	}
	
	/// <summary>
	/// Same choice as SetUpgradeState, but the store modes also decide which buy button and which
	/// need-level banner appear.
	/// </summary>
	private void SetShopState(HouseCardGradeData baseHouseCardGradeData)
	{
		switch(baseHouseCardGradeData.moneyType)
		{
			case 1:
				SetStoreCommonMode();
				break;
			case 2:
				SetStoreRealMode();
				break;
			default:
				SetStoreCommonMode();
				break;
		}
	}
	
	/// <summary>
	/// The buy button appears when the card is unlocked or its unlockLevel is still above the
	/// player's level, and the banner appears only when it is locked and that level is not reached.
	/// Example: _unlocked false and _isCanToUnlock true show neither, which leaves the unlock
	/// button from UpdateLockedView.
	/// </summary>
	private void SetStoreRealMode()
	{
		slotRealBackground.gameObject.SetActive(true);
		slotCommonBackground.gameObject.SetActive(false);

		btnBuyNormal.gameObject.SetActive(false);
		btnBuyReal.gameObject.SetActive(_unlocked || !_isCanToUnlock);
		bannerBuyReal.gameObject.SetActive(!_isCanToUnlock && !_unlocked);
		if(!_isCanToUnlock && !_unlocked) bannerBuyRealLabel.text = LocalizationStorage.text("need.level") + " " + houseCardGradeData.needLevel.ToString();
		
		if(slotBack != null)
		{
			slotRealBackgroundBack.gameObject.SetActive(true);
			slotCommonBackgroundBack.gameObject.SetActive(false);
			
			btnBuyNormalBack.gameObject.SetActive(false);
			btnBuyRealBack.gameObject.SetActive(_unlocked || !_isCanToUnlock);
			bannerBuyRealBack.gameObject.SetActive(!_isCanToUnlock && !_unlocked);
			if(!_isCanToUnlock && !_unlocked) bannerBuyRealLabelBack.text = LocalizationStorage.text("need.level") + " " + houseCardGradeData.needLevel.ToString();
		}

		UpdateShopStateView();
	}
	
	/// <summary>
	/// Common-money counterpart of SetStoreRealMode, with the same rules on the front face.
	/// </summary>
	private void SetStoreCommonMode()
	{
		slotRealBackground.gameObject.SetActive(false);
		slotCommonBackground.gameObject.SetActive(true);

		btnBuyReal.gameObject.SetActive(false);
		btnBuyNormal.gameObject.SetActive(_unlocked || !_isCanToUnlock);
		bannerBuyNormal.gameObject.SetActive(!_isCanToUnlock && !_unlocked);
		if(!_isCanToUnlock && !_unlocked) bannerBuyNormalLabel.text = LocalizationStorage.text("need.level") + " " + houseCardGradeData.needLevel.ToString();

		if(slotBack != null)
		{
			slotRealBackgroundBack.gameObject.SetActive(false);
			slotCommonBackgroundBack.gameObject.SetActive(true);
			btnBuyRealBack.gameObject.SetActive(false);
			btnBuyNormalBack.gameObject.SetActive(true && _unlocked);
			bannerBuyNormalBack.gameObject.SetActive(!_isCanToUnlock && !_unlocked);
			if(!_isCanToUnlock && !_unlocked) bannerBuyNormalLabelBack.text = LocalizationStorage.text("need.level") + " " + houseCardGradeData.needLevel.ToString();
		}

		UpdateShopStateView();
	}
	
	/// <summary>
	/// Only the background changes here; UpdateUpgradeStateView does the rest.
	/// </summary>
	private void SetUpgradeRealMode()
	{
		slotRealBackground.gameObject.SetActive(true);
		slotCommonBackground.gameObject.SetActive(false);

		if(slotBack != null)
		{
			slotRealBackgroundBack.gameObject.SetActive(true);
			slotCommonBackgroundBack.gameObject.SetActive(false);
		}

		UpdateUpgradeStateView();
	}
	
	private void SetUpgradeCommonMode()
	{
		slotRealBackground.gameObject.SetActive(false);
		slotCommonBackground.gameObject.SetActive(true);
		
		if(slotBack != null)
		{
			slotRealBackgroundBack.gameObject.SetActive(false);
			slotCommonBackgroundBack.gameObject.SetActive(true);
		}

		UpdateUpgradeStateView();
	}

	/// <summary>
	/// Clears upgrade-only widgets, shows the price only for unlocked cards and fills it from the
	/// houseCardGradeData field.
	/// </summary>
	private void UpdateShopStateView()
	{
		HideEquipModeElements();

		price.gameObject.SetActive(true && _unlocked);
		itemDescription.gameObject.SetActive(true);
		_priceView.UpdateData(houseCardGradeData.moneyType, houseCardGradeData.moneyCount);
	}

	/// <summary>
	/// Requires an owned copy in UserHouseCardStorage, which UpdateView guarantees on this path. A
	/// null next grade means top grade: progress, price and upgrade button hide, the description
	/// and upgraded mark show, and showUpgraded is set.
	/// </summary>
	private void UpdateUpgradeStateView()
	{		
		HideShopModeElements();

		UserHouseCardData userHouseCardData = UserHouseCardStorage.Get.GetHouseCardDataByCardId(cardId);

		int grade = userHouseCardData.grade;
		HouseCardGradeData baseHouseCardGradeData = player.PlayerHouse.GetNextCardGradeData(cardId, -1);
		bool isMaxGrade = baseHouseCardGradeData == null;
		
		gradeProgressContainer.gameObject.SetActive(!isMaxGrade);
		itemDescription.gameObject.SetActive(isMaxGrade);
		price.gameObject.SetActive(!isMaxGrade);
		
		if(!isMaxGrade)
		{
			// Example: grade 2 on a card with 5 grade entries fills 2 / 5 = 0.4 of the bar; the
			// float casts stop integer division from yielding 0.
			gradeProgressSprite.fillAmount = (float)grade / (float)houseCardData.grades.Count;
			_priceView.UpdateData(baseHouseCardGradeData.moneyType, baseHouseCardGradeData.moneyCount);
		}

		upgradeLevelLabel.text = grade.ToString();
		
		bool isUnlocked = !isMaxGrade;
		// The need level must be strictly below the user level. Example: needLevel 10 and user
		// level 10 give false, so the locked banner shows.
		bool userLevelEnough = isUnlocked && baseHouseCardGradeData.needLevel < Player.Get.playerData.userLevel;

		// Guarded because the top-grade case has no next grade data.
		string needLevelText = baseHouseCardGradeData != null ? baseHouseCardGradeData.needLevel.ToString() : string.Empty;
 		string valueText     = LocalizationStorage.text("need.level") + " " + needLevelText;

		btnUpgrade.gameObject.SetActive(isUnlocked);
		bannerUpgradeLocked.gameObject.SetActive(!userLevelEnough);
		bannerUpgradeLockedLabel.text = valueText;

		showUpgraded = !isUnlocked;
		upgraded.gameObject.SetActive(showUpgraded);
		
		if(slotBack != null)
		{
			btnUpgradeBack.gameObject.SetActive(isUnlocked);
			bannerUpgradeLockedBack.gameObject.SetActive(!userLevelEnough);
			bannerUpgradeLockedLabelBack.text = valueText;
			upgradedBack.gameObject.SetActive(showUpgraded);
		}
	}

	/// <summary>
	/// The default argument of true blanks the slot and drops houseCardData, while UpdateView
	/// passes false. Either way the back face is hidden, and UpdateView shows it again afterwards
	/// if _isBackSide is set.
	/// </summary>
	public void SetEmptyMode(bool isEmpty = true)
	{
		if (_frameSelection)
		{
			_frameSelection.enabled = !isEmpty;
		}

		if(isEmpty)
		{
			houseCardData = null;
		}

		slotEmpty.gameObject.SetActive(isEmpty);
		slotNotEmpty.gameObject.SetActive(!isEmpty);
		
		if(slotBack != null)
		{
			slotBack.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Any id other than cardId clears the highlight; _isSelected then decides whether
	/// SetSlotSelected notifies the window.
	/// </summary>
	public void SetSelection(int id)
	{
		_isSelected = cardId == id;
		slotSelected.gameObject.SetActive(_isSelected);

		if(slotBack != null)
		{
			slotSelectedBack.gameObject.SetActive(_isSelected);
		}
	}

	private void CheckNew()
	{
		ribbonNew.gameObject.SetActive(false);
		ribbonNewLabel.text = LocalizationStorage.text("shop.new");
	}
	
	private void CheckSpecial()
	{
	}

	private void CheckDiscount()
	{
		bool hasDiscount = PlayerDiscounts.ArtikulHasActiveDiscounts(houseCardData.id);
		ribbonNew.gameObject.SetActive(hasDiscount);
		ribbonNewLabel.text = LocalizationStorage.text("event.label");
	}

	/// <summary>
	/// On Android TV, selecting the slot acts as a press: it runs buy if the real-money buy button
	/// is showing, otherwise upgrade if that button is showing. Elsewhere it plays the click sound
	/// and selects the slot unless it is empty.
	/// </summary>
	public void OnSlotSelect()
	{
		if (DeviceInfo.Get.IsAndroidTV)
		{
			if (btnBuyReal.gameObject.activeInHierarchy)
			{
				OnBuyBtnClick();
			}
			else if(btnUpgrade.gameObject.activeInHierarchy)
			{
				OnUpgradeBtnClick();
			}
		}
		else
		{
			AudioManager.Play("InterfaceAudioButtonClick");

			if (slotEmpty.gameObject.activeInHierarchy) return;

			SetSlotSelected();
		}
	}
	
	public void OnUpgradeBtnClick()
	{
		// Does nothing while the locked ribbon or the card or skill banner is shown.
		if(_showLockedRibbon || bannerLockedCard.gameObject.activeInHierarchy) return;
		
		AudioManager.Play("InterfaceAudioButtonClick");
		HomeWindow.Get.homeCardUpgradePanel.Hide();
		// A null command means nothing runs here and the OnItemUpgrade callback is never handed
		// off.
		var command = HouseBuyCommand.UpgradeCard(cardId, () => OnItemUpgrade());
		
		if(command != null)
		{
			command.Run();
		}

		// Switches to the back face only when there is one and it isn't already shown; later
		// UpdateView calls keep it because _isBackSide stays true.
		if(slotBack != null && !_isBackSide)
		{
			_isBackSide = true;
			slotNotEmpty.gameObject.SetActive(!_isBackSide);
			slotBack.gameObject.SetActive(_isBackSide);	
		}
 
		if(!DeviceInfo.Get.IsAndroidTV)
			PlayerTutorials.Instance.CheckUpdateTutorialMetaGame(
			"point_on_card_upgrade"
			);
		else
		{
			PlayerTutorials.Instance.CheckUpdateTutorialMetaGame(
			"point_on_card_upgrade_tv"
			);

			// Releases a navigation block that ChekTutorialOnSelect may have set.
			_frameSelection.BlockNavigation(false);
		}
	}

	public void OnInfoBtnClick()
	{
		AudioManager.Play("InterfaceAudioButtonClick");

		// With a back face the info button switches to it. Without one, InfoWindow opens only when
		// the card has a non-empty description.
		if(slotBack != null)
		{
			_isBackSide = true;
			slotNotEmpty.gameObject.SetActive(!_isBackSide);
			slotBack.gameObject.SetActive(_isBackSide);
		}
		else if (houseCardData.description.Length > 0)
		{
			InfoWindowParameters.homeItemParameters.value1 = houseCardData.id;
			InfoWindow.Show(InfoWindowParameters.homeItemParameters);
		}

		SetSlotSelected();
	}
	
	/// <summary>
	/// Call only on slots with a back face, since slotBack is dereferenced directly here.
	/// </summary>
	public void OnBackBtnClick()
	{
		_isBackSide = false;
		slotNotEmpty.gameObject.SetActive(!_isBackSide);
		slotBack.gameObject.SetActive(_isBackSide);

		SetSlotSelected();
	}
	
	public void OnBuyBtnClick()
	{
		if(_showLockedRibbon || bannerLockedCard.gameObject.activeInHierarchy) return;

		// Buying needs the card's floor in UserHouseFloorStorage. Without it the method logs a
		// warning and stops before any sound, command or selection.
		if(UserHouseFloorStorage.Get.GetHouseFloorDataByFloorId(houseCardData.floorId) == null)
		{
			Debug.LogWarning("Not floor for cardId " + cardId);
			return;
		}

		AudioManager.Play("InterfaceAudioButtonClick");

		// An unlocked card is bought through UpgradeCard, and a locked one goes through
		// UnlockCard, which has its own refresh callback.
		if(_unlocked)
		{
			var command = HouseBuyCommand.UpgradeCard(cardId, () => OnItemBuy());
			
			if(command != null)
			{
				command.Run();
			}
		}
		else
		{
			var command = HouseBuyCommand.UnlockCard(cardId, () => OnItemUnlock());

			if(command != null)
			{
				command.Run();
			}
		}

		SetSlotSelected();
	}
	
	/// <summary>
	/// Upgrade callback: refreshes and reselects the slot, plays the star animation forward without
	/// disabling it afterwards, then asks the window to play the house animation from the star's
	/// position.
	/// </summary>
	public void OnItemUpgrade()
	{		
		UpdateView();
		SetSlotSelected();
		
		ActiveAnimation.Play(
			StarUpgradeAnimation,
			"ItemStarAnimation",
			AnimationOrTween.Direction.Forward,
			AnimationOrTween.EnableCondition.DoNothing,
			AnimationOrTween.DisableCondition.DoNotDisable,
			false);
		
		homeWindow.PlayHouseUpgradeAnimation(houseCardData, StarUpgradeAnimation.gameObject.transform.position);
		
		PlayerTutorials.Instance.CheckUpdateTutorialMetaGame(
			"point_on_element_equipment"
		);
	}

	public void OnItemUnlock()
	{		
		UpdateView();
	}
	
	public void OnStarAnimationComplete()
	{
	}

	/// <summary>
	/// Points the tutorial arrow at the first visible one of the common buy, real buy and upgrade
	/// buttons, in that order; an empty slot gets no arrow.
	/// </summary>
	public void ShowHelpArrow()
	{
		if(slotEmpty.gameObject.activeInHierarchy) return;

		if(btnBuyNormal.gameObject.activeInHierarchy)
		{
			HelperArrow.AddArrow(btnBuyNormal, "equipment_arrow");
		}
		else if(btnBuyReal.gameObject.activeInHierarchy)
		{
			HelperArrow.AddArrow(btnBuyReal, "equipment_arrow");
		}
		else if(btnUpgrade.gameObject.activeInHierarchy)
		{
			HelperArrow.AddArrow(btnUpgrade, "equipment_arrow");
		}
	}
	
	/// <summary>
	/// Purchase callback: refreshes the slot, then fires the equipment selected and updated events,
	/// commits them, and opens the upgrade panel for this card.
	/// </summary>
	private void OnItemBuy()
	{		
		UpdateView();
		
		PlayerTutorials.Instance.CheckUpdateTutorialMetaGame(
			"point_on_element_equipment"
		);
		
		AudioManager.Play("InterfaceAudioButtonClick");
		
		EventManager.Get.FireEvent(EngineEvent.UI_EQUIPMENT_SELECTED);
		EventManager.Get.FireEvent(EngineEvent.UI_EQUIPMENT_UPDATED);
		EventManager.Get.CommitSyncEvents();
		
		homeWindow.ShowUpgradePanel(houseCardData, this);
	}
		
	private void HideEquipModeElements()
	{
		gradeProgressContainer.gameObject.SetActive(false);
		btnUpgrade.gameObject.SetActive(false);
		
		if(slotBack != null)
		{
			btnUpgradeBack.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Also hides the lock ribbon, unlock button and card banner; the UpdateLockedView call that
	/// follows in UpdateView sets them again from the lock flags.
	/// </summary>
	private void HideShopModeElements()
	{
		price.gameObject.SetActive(false);
		
		btnBuyReal.gameObject.SetActive(false);
		btnBuyNormal.gameObject.SetActive(false);
		btnUnlock.gameObject.SetActive(false);
		bannerLockedCard.gameObject.SetActive(false);
		ribbonLocked.gameObject.SetActive(false);
		
		if(slotBack != null)
		{
			btnBuyRealBack.gameObject.SetActive(false);
			btnBuyNormalBack.gameObject.SetActive(false);
			btnUnlockBack.gameObject.SetActive(false);
			bannerLockedCardBack.gameObject.SetActive(false);
			ribbonLockedBack.gameObject.SetActive(false);
		}
	}
	
	private void onEvent(EngineEvent eventsType, EventData parametrs)
	{
	}
	
	/// <summary>
	/// Notifies the window only when this slot isn't already highlighted, and opens the card info
	/// panel unless the card is at its top grade.
	/// </summary>
	private void SetSlotSelected()
	{
		if(!_isSelected)
		{
			homeWindow.OnSelectItem(cardId);
		}
		if(!showUpgraded)
		{
			homeWindow.ShowCardInfoPanel(cardId, this);
		}
	}

	public void setItemIndex(int itemIndex)
	{
		_itemIndex = itemIndex;
	}

	/// <summary>
	/// Runs on Android TV only. Example: _itemIndex 4 with current index 1 gives moveTo 3, so the
	/// panel moves by 3 times the spacing on y. A current index of 0 skips the scroll but still
	/// records this item, and an _itemIndex of 0 or below skips both.
	/// </summary>
	private void OnSelect(bool isSelected)
	{
		if(!DeviceInfo.Get.IsAndroidTV)
		{
			return;
		}

		if(isSelected)
		{
			if(_itemIndex > 0)
			{
				int curIndex = HomeWindow.Get.picker.currentSelectedElement;
				if(curIndex != 0)
				{
					float moveTo = _itemIndex - curIndex;
					
					HomeWindow.Get.picker.scrollView.draggablePanel.MoveRelative( new Vector3( 0, (moveTo) * HomeWindow.Get.picker.scrollView.spacing, 0 ) );
				}

				HomeWindow.Get.picker.currentSelectedElement = _itemIndex;
			}

			SetSlotSelected();

			ChekTutorialOnSelect();			
		}
	}

	/// <summary>
	/// Does nothing until the house tutorial setting is nonzero. During the pvp_buy_cards_tv
	/// tutorial, card id 10 locks navigation and advances the tutorial, and any other card forces
	/// direction DOWN; outside it, navigation is freed and the direction cleared.
	/// </summary>
	private void ChekTutorialOnSelect()
	{
		if(UserSettingsStorage.Get.getInt(USER_SETTING.PLAYER_HOUSE_TUTORIAL_COMPLETE) == 0)
		{
			return;
		}

		TutorialData td = ScreenManager.Get.tutorial.CurrentShownTutorial();
		if(td != null && td.Code == "pvp_buy_cards_tv")
		{
			if(houseCardData.id == 10)
			{
				_frameSelection.BlockNavigation(true);
				PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_home_tab");
			}
			else
			{
				_frameSelection.SetDirection(FrameDirection.DOWN);
			}
		}
		else
		{
			_frameSelection.BlockNavigation(false);
			_frameSelection.SetDirection(FrameDirection.NONE);
		}
	}
}
