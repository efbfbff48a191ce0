/*
 * Drives the house screen. The static Show loads the window, and OnShow unpacks the card id and
 * help flag, localizes the labels, runs Setup to build the controller, tabs and scroll picker, and
 * starts the house tutorial. Each tab selection feeds that floor's section data to the picker and
 * refreshes the floor's production figures and upgrade lock ribbons. The HOUSE_INFO_CHANGED
 * listener added in Setup and removed in OnHide refreshes that view too. Tapping a card can place
 * an upgrade panel above or below it. PlayHouseUpgradeAnimation flies a star to the changed stat,
 * then refreshes the stats and plays highlight animations.
 */
using UnityEngine;
using System.Collections.Generic;
using evbenia;
using Holoville.HOTween;
using System.Collections;
using Holoville.HOTween.Core;
using player.CommandTransaction;
using evbenia.plugins;

public class HomeWindow : BaseWindow2
{
	/// <summary>
	/// Last card id passed to OnSelectItem, -1 until then. Because it is static, it keeps its value
	/// after the window closes.
	/// </summary>
	public static int selectedCardId = -1;
	
	public UISprite	CloseButton;
	public UISprite ButtonSettings;
	public UISprite ButtonScreenShot;
	public EquipmentTabs tabs;
	public HomeScrollPicker picker;

	//left side
	public UILabel ribbonLabel;
	public UILabel produceLabel1;
	public UILabel produceValue;
	public UILabel produceLabel2;

	public UISprite upgradeButton;
	public UIRect	upgradeButtonArea;
	public UILabel upgradeBtnLabel;
	public UISprite lockLevelRibon;
	public UILabel lockLevelLabel;
	public UISprite lockSkillRibon;
	public UILabel lockSkillLabel;

	//right side
	public UILabel header;

	public UILabel progressMainTitle;
	public UISprite progressMain;
	public UILabel progressMainValue;

	public UILabel progress1Title;
	public UISprite progress1;
	public UILabel progress1Value;

	public UILabel progress2Title;
	public UISprite progress2;
	public UILabel progress2Value;

	public UILabel progress3Title;
	public UISprite progress3;
	public UILabel progress3Value;

	public UILabel progress4Title;
	public UISprite progress4;
	public UILabel progress4Value;

	public UILabel btnEnterHomeButtonLabel;
	/// <summary>
	/// Card id from the Show call. SetupHomeShop scrolls to this card when the card lookup finds
	/// one.
	/// </summary>
	private int _targetCardId = -1;
	private HomeController _homeController;

	public UIPanel scrollPanel;

	public HouseCardUpgradePanel homeCardUpgradePanel;

	//animation upgrade properties get
	public Animation upgradeParamAnimation;
	public UILabel upgradeAnimationLabel;
	public UIWidget starFly;
	public Animation upgradeSafetyAnimation;
	public UILabel upgradeSafetyAnimLabel;
	public UIWidget TVFrame;

	private static HomeWindow	_instance	=	null;
	/// <summary>
	/// Set in OnShow and cleared in OnHide, so it is null whenever the window is not showing.
	/// </summary>
	public static HomeWindow Get {
		get{return _instance;}
	}

	/// <summary>
	/// Index of the current floor tab, also used as the HouseFloorStorage index. Only SetSection
	/// changes it, and only for a tab that is not blocked.
	/// </summary>
	private int _selectedTabId;
	private bool _isNeedToShowArrow = false;
	/// <summary>
	/// Nothing in this class assigns it, so it stays 0 and Setup and SetupHomeShop open the first
	/// tab.
	/// </summary>
	private int _startTab;

	/// <summary>
	/// World position of the scroll panel, captured in Setup. UpdateCardUpgradePanelPosition uses
	/// it to decide whether a card sits above or below the middle of the list.
	/// </summary>
	private Vector3 _scrollPanelCenter;

	//animation props
	private Dictionary<string, Vector3> _animPositionMap;

	public bool IsOneBuyWithInfoWindow { get; set; }

	/// <summary>
	/// Layer 2 is set on windowParams before showing. The card id and help flag travel together as
	/// a Pair that OnShow casts back.
	/// </summary>
	public static void Show(int cardId = -1, bool withHelp = false) {
		HomeWindow window = BaseWindow2.LoadUI("Home") as HomeWindow;
		window.windowParams.layer = 2;
		window.Show(new Pair<int, bool>(cardId, withHelp));
	}

	override public void OnShow(object userData){
		base.OnShow(userData);
		_instance	=	this;		
		IsOneBuyWithInfoWindow = false;
		// userData must be a Pair<int, bool>. Any other type makes this cast throw.
		_targetCardId = ((Pair<int, bool>)userData).First;
		_isNeedToShowArrow = ((Pair<int, bool>)userData).Second;

		produceLabel1.text = LocalizationStorage.text("pvp_house.house_produce");
		produceLabel2.text = LocalizationStorage.text("pvp_house.house_in_hour");
		upgradeBtnLabel.text = LocalizationStorage.text("equipment.upgrade");

		progressMainTitle.text = LocalizationStorage.text("pvp_house.house_safety");
		progress1Title.text = LocalizationStorage.text("pvp_house.house_lenght");
		progress2Title.text = LocalizationStorage.text("pvp_house.house_difficult");
		progress3Title.text = LocalizationStorage.text("pvp_house.house_traps");
		progress4Title.text = LocalizationStorage.text("pvp_house.house_persequtor");

		btnEnterHomeButtonLabel.text = LocalizationStorage.text("pvp_house.enter_home");
		
		// Setup reads _targetCardId and _isNeedToShowArrow, so it has to run after they are
		// unpacked above.
		Setup();

		if(DeviceInfo.Get.IsAndroidTV)
		{
			//TRICK - send call here to prevent Race Conditions
			player.PlayerTutorials.Instance.CheckStartTutorialMetaGame("pvp_buy_cards_tv", false);

			player.PlayerTutorials.Instance.SetTutorStep("pvp_house_tv", "point_on_menu_home_button_tv");
			player.PlayerTutorials.Instance.CheckStartTutorialMetaGame("pvp_house_tv", false);
		}
		else
		{
			player.PlayerTutorials.Instance.SetTutorStep("pvp_house", "point_on_home_button");
			player.PlayerTutorials.Instance.CheckStartTutorialMetaGame("pvp_house", false);
		}
	}

	/// <summary>
	/// On TV the settings and screenshot buttons are hidden. TVFrame is inset by the TV indents on
	/// all four sides: positive offsets on the bottom and left edges and negative ones on the top
	/// and right, so every edge moves inward.
	/// </summary>
	override protected void OnShowTV()
	{
		base.OnShowTV();

		RSNGUITools.SetActive(ButtonSettings.gameObject, false);
		RSNGUITools.SetActive(ButtonScreenShot.gameObject, false);

		TVFrame.bottomAnchor.absolute = DeviceInfo.TVVerticalIndent;
		TVFrame.topAnchor.absolute = -DeviceInfo.TVVerticalIndent;
		TVFrame.leftAnchor.absolute = DeviceInfo.TVHorizontalIndent;
		TVFrame.rightAnchor.absolute = -DeviceInfo.TVHorizontalIndent;
	}
	
	override public void OnHide()
	{
		base.OnHide();
		_instance	=	null;
		
		// Items are re-equipped in map mode only when that manager exists.
		if( EquipmentManager.Get(EquipmentManager.EquipManagerMode.MapMode)!=null )
			EquipmentManager.Get(EquipmentManager.EquipManagerMode.MapMode).EquipItems();
		
		Release();
		
		if( GlobalMap.Get!=null )
			GlobalMap.Get.UpdateAnchorsButtons();

		// Pairs with the AddListener call in Setup, so house events stop reaching the window after
		// it closes.
		EventManager.Get.RemoveListener(EngineEvent.HOUSE_INFO_CHANGED, onEvent);

		player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_home_close_button");
		player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_home_close_tv");
	}
	
	public void OnExitClick()
	{
		// The tutorial can keep the window open, in which case no click sound plays and nothing
		// happens.
		if(ScreenManager.Get.tutorial.BlockHomeClose())
			return;

		AudioManager.Play("InterfaceAudioButtonClick");
		Hide();
	}

	public void OnSelectItem(int cardId)
	{
		picker.SetSelection(cardId);
		selectedCardId = cardId;
	}

	public void ShowCardInfoPanel(int cardId, HomeScrollItem target)
	{
		// The panel from any previous card is always hidden first, even when it will not be shown
		// again.
		homeCardUpgradePanel.Hide();

		HouseCardData card = HouseCardStorage.Get.GetCardById(cardId);
		int gradeCount = card.grades.Count;
		// Shows the panel only while the player's grade is at most gradeCount - 2. For example,
		// with 3 grades it shows at grade 0 or 1 but not at grade 2, and a card with a single
		// grade never shows it.
		if (gradeCount > 1 && player.PlayerHouse.GetUserCardGarde(cardId) <= gradeCount - 2)
		{
			homeCardUpgradePanel.UpdateView(card);
			UpdateCardUpgradePanelPosition(target);	
			homeCardUpgradePanel.Show();
		}
	}

	private void UpdateCardUpgradePanelPosition(HomeScrollItem target) {
		// The panel keeps the scroll panel's x and takes the card's y. It is shifted by 0.65 on
		// mobile and 0.5 otherwise, and each arrow follows only the card's x while keeping its own
		// y.
		Vector3 scrollWithSameYPointPosition = new Vector3(_scrollPanelCenter.x, target.transform.position.y, 0);

		float upgradePanelOffsetFromScrollItemY = DeviceInfo.Get.IsMobile ? 0.65f : 0.5f;
		Vector3 scrollDragPanelCenterOffset = new Vector3(0, upgradePanelOffsetFromScrollItemY, 0);
		
		Vector3 upgradePanelPosition = Vector3.zero;
		//if card higher than center position of card list
		if (target.transform.position.y > _scrollPanelCenter.y) {
			// For example, on mobile with the center at y 0 and the card at y 0.3, the panel goes
			// to y -0.35 under the card and the up arrow is shown.
			upgradePanelPosition = scrollWithSameYPointPosition - scrollDragPanelCenterOffset;
			homeCardUpgradePanel.arrowUp.alpha = 1;
			homeCardUpgradePanel.arrowUp.transform.position = new Vector3(target.transform.position.x, 
			                                                              homeCardUpgradePanel.arrowUp.transform.position.y, 
			                                                              0);
			homeCardUpgradePanel.arrowDown.alpha = 0;
		} else {
			// A card at or below the center puts the panel above it and shows the down arrow
			// instead.
			upgradePanelPosition = scrollWithSameYPointPosition + scrollDragPanelCenterOffset;
			homeCardUpgradePanel.arrowDown.alpha = 1;
			homeCardUpgradePanel.arrowDown.transform.position = new Vector3(target.transform.position.x, 
			                                                                homeCardUpgradePanel.arrowDown.transform.position.y, 
			                                                                0);
			homeCardUpgradePanel.arrowUp.alpha = 0;
		}
		
		homeCardUpgradePanel.transform.position = upgradePanelPosition;
	}
	
	public void OnUpgradeFloorClick() 
	{
		// The tutorial step advances even when the checks below end the click.
		player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_upgrade_button");

		HouseFloorData data = HouseFloorStorage.Get.ObjectAt(_selectedTabId);
		// The lock ribbons are set by UpdateFloorProductionStatistic, so a visible ribbon means a
		// level or skill requirement is not met.
		if (data == null || lockLevelRibon.gameObject.activeInHierarchy || lockSkillRibon.gameObject.activeInHierarchy) 
		{
			return;
		}		
		
		// The command is not run here. It is handed to InfoWindow, and its delegate refreshes the
		// floor production view.
		HouseBuyCommand command = HouseBuyCommand.UpgradeFloor(data.id, delegate() {
			UpdateFloorProductionStatistic();
		});

		// homeUpgradeParameters is a shared static object, so these fields are overwritten on
		// every click.
		InfoWindowParameters.homeUpgradeParameters.value1 = data.id;
		InfoWindowParameters.homeUpgradeParameters.buyCommand = command;
		InfoWindow.Show(InfoWindowParameters.homeUpgradeParameters);	
		return;
	}	
	
	private void Setup()
	{
		if (DeviceInfo.Get.IsMobile) {
			_homeController = new HomeController(2);
		} else {
			_homeController = new HomeController(3);
		}

		// The start tab is activated before SetupHomeShop and again after the scroll center is
		// captured.
		tabs.SetActiveTab( tabs.tabs[_startTab] );
		SetupHomeShop();
		UpdateHomeStatistic();

		_scrollPanelCenter = scrollPanel.transform.position;
		
		// Dragging the list hides the upgrade panel, because its position is tied to a card that
		// is moving.
		picker.scrollView.draggablePanel.onDragStart = this.onDragStart;
		tabs.SetActiveTab( tabs.tabs[_startTab] );
		// Exactly four tabs are filled, so tabs.tabs must hold at least four entries. With two
		// floors stored, tabs 2 and 3 get the no-floor name and icon and are marked blocked, so
		// SetSection refuses them.
		for (int i = 0; i < 4; i ++) {
			if (i >= HouseFloorStorage.Get.Size()) {
				tabs.tabs[i].tabName.text = LocalizationStorage.text("homewindow.nofloor");
				tabs.tabs[i].tabTexture.mainTexture = QuestIconStorage.Get.getIconByCode(QuestIconStorage.NO_FLOOR_ICON).GetTexture();
				tabs.tabs[i].isBlocked = true;
			} else {
				tabs.tabs[i].tabName.text = HouseFloorStorage.Get.ObjectAt(i).title;
				tabs.tabs[i].tabTexture.mainTexture = HouseFloorStorage.Get.ObjectAt(i).GetTexture();
			}
		}


		EventManager.Get.AddListener(EngineEvent.HOUSE_INFO_CHANGED, onEvent);
		SetupAnimationPositionsMap();
	}

	/// <summary>
	/// These keys are compared with the diff keys in PlayHouseUpgradeAnimation. Safety has no entry
	/// here and uses upgradeSafetyAnimation instead.
	/// </summary>
	private void SetupAnimationPositionsMap() {
		_animPositionMap = new Dictionary<string, Vector3>();

		_animPositionMap.Add("PVP_LEVEL_LENGHT", 			progress1Value.transform.position);
		_animPositionMap.Add("PVP_INFO_HOUSE_DIFFICULT", 	progress2Value.transform.position);
		_animPositionMap.Add("PVP_INFO_HOUSE_TRAPS", 		progress3Value.transform.position);
		_animPositionMap.Add("PVP_INFO_HOUSE_SENTINEL", 	progress4Value.transform.position);
	}

	/// <summary>
	/// Scales a fraction to a percent and truncates it: 0.456 gives "45%" and 0.999 gives "99%".
	/// </summary>
	private string GetPercentValueHouseSkill(float skillValue)
	{
		float result = 0;
		result = skillValue  * 100;
		return string.Format("{0}%", (int)result);
	}

	private void UpdateHomeStatistic() 
	{
		player.HouseSafety houseSafety	=	player.PlayerHouse.GetHouseSafety();
		
		// Each fillAmount takes the raw fraction. The main bar shows the totalCount number, while
		// the four skill bars show percentages.
		progressMain.fillAmount = houseSafety.total;
		progressMainValue.text = houseSafety.totalCount.ToString();

		progress1.fillAmount = houseSafety.lenght;
		progress1Value.text = GetPercentValueHouseSkill(houseSafety.lenght);
		
		progress2.fillAmount = houseSafety.difficult;
		progress2Value.text = GetPercentValueHouseSkill(houseSafety.difficult);
		
		progress3.fillAmount = houseSafety.traps;
		progress3Value.text = GetPercentValueHouseSkill(houseSafety.traps);
		
		progress4.fillAmount = houseSafety.persequtor;
		progress4Value.text = GetPercentValueHouseSkill(houseSafety.persequtor);
	}
	
	/// <summary>
	/// Opens the start tab before searching for the target card. GetElementPosition returns -1 as
	/// First when the card is not in that section, and in that case the list stays where it is.
	/// </summary>
	private void SetupHomeShop()
	{
		picker.Init();
		SetSection(_startTab);
		HouseCardData card = HouseCardStorage.Get.GetCardById(_targetCardId);
		if (card != null) {
			Pair<int, int> itemPosition = _homeController.GetElementPosition(_startTab, card.id);
			if (itemPosition.First != -1) {
				picker.SetPosition(itemPosition.First);
				if (_isNeedToShowArrow) {
					// The help arrow appears only when Show was called with withHelp set and the
					// card was found.
					this.picker.ShowHelpArrow (itemPosition.First, itemPosition.Second);
				}
			}
		}
	}
	
	/// <summary>
	/// Refreshes the ribbon and production count for the floor at _selectedTabId. With no next
	/// grade, it hides the upgrade button and leaves the ribbons as they were. Otherwise it clears
	/// both ribbons and checks level, then safety, then skill. The first unmet requirement shows
	/// its ribbon and returns, so at most one ribbon appears.
	/// </summary>
	private void UpdateFloorProductionStatistic()
	{
		HouseFloorData floorData = HouseFloorStorage.Get.ObjectAt(_selectedTabId);
		if(floorData == null)
			return;
		player.HouseFloorProduction product = player.PlayerHouse.GetHouseFloorProduction(floorData.id, 0);
		
		ribbonLabel.text = product.floorName;
		produceValue.text = product.productionCount.ToString();

		HouseFloorGradeData nextFloorData = player.PlayerHouse.GetNextFloorGradeData(floorData.id);
		if (nextFloorData == null) {
			RSNGUITools.SetActive (upgradeButton.gameObject, false);
			return;
		}
		RSNGUITools.SetActive (upgradeButton.gameObject, true);
		RSNGUITools.SetActive (lockSkillRibon.gameObject, false);
		RSNGUITools.SetActive (lockLevelRibon.gameObject, false);

		//Если не можем активировать уровень, выводим блокировку
		if (nextFloorData.needLevel > player.Player.Get.GetUserLevel()) {
			//need level
			RSNGUITools.SetActive (lockLevelRibon.gameObject, true);
			// For example, needLevel 10 with the player at level 8 shows the level ribbon with 10
			// after the localized text.
			lockLevelLabel.text = LocalizationStorage.text("need.level") + " " + nextFloorData.needLevel;
			return;
		}
		// A needDefence of 0 or less skips this check. Otherwise it is compared with the player's
		// safety skill.
		if (nextFloorData.needDefence > 0 && nextFloorData.needDefence > player.PlayerHouse.GetUserHouseSkill("PVP_INFO_HOUSE_SAFETY")) {
			//need defence
			RSNGUITools.SetActive (lockSkillRibon.gameObject, true);
			lockSkillLabel.text = LocalizationStorage.text("house_info.safety") + " " + nextFloorData.needDefence;
			return;
		}
		// Same pattern for any named skill. A skill not listed in the switch falls back to a raw
		// text containing its key.
		if (nextFloorData.needSkillValue > 0 && nextFloorData.needSkillValue > player.PlayerHouse.GetUserHouseSkill(nextFloorData.needSkill)) {
			//need skillvalue > add context name skill
			string nameSkill;
			switch(nextFloorData.needSkill) {
			case "PVP_RUNNER_LEVEL":
				nameSkill = LocalizationStorage.text("house_info.length");
				break;
			case "PVP_INFO_HOUSE_DIFFICULT":
				nameSkill = LocalizationStorage.text("house_info.difficult");
				break;
			case "PVP_INFO_HOUSE_TRAPS":
				nameSkill = LocalizationStorage.text("house_info.traps");
				break;
			case "PVP_INFO_HOUSE_SENTINEL":
				nameSkill = LocalizationStorage.text("house_info.sentinel");
				break;
			default:
				nameSkill = "not description for skill " + nextFloorData.needSkill;
				break;
			}
			RSNGUITools.SetActive (lockSkillRibon.gameObject, true);
			lockSkillLabel.text = nameSkill + " " + nextFloorData.needSkillValue;

			return;
		}
	}
	
	/// <summary>
	/// The four tab handlers pass fixed indices 0 to 3, matching the four tabs filled in Setup.
	/// </summary>
	public void OnTab1Select()
	{
		AudioManager.Play("InterfaceAudioTabClick");
		SetSection(0);
	}

	public void OnTab2Select()
	{
		AudioManager.Play("InterfaceAudioTabClick");
		SetSection(1);
	}

	public void OnTab3Select()
	{
		AudioManager.Play("InterfaceAudioTabClick");
		SetSection(2);
	}

	public void OnTab4Select()
	{
		AudioManager.Play("InterfaceAudioTabClick");
		SetSection(3);
	}
	
	private void SetSection(int tabId) 
	{
		// A blocked tab shows an info window and points StartSelectedObject at the first tab, and
		// the current section stays as it was.
		if (tabs.tabs[tabId].isBlocked) {
			InfoWindow.Show(new InfoWindowParameters("locked_tab"));
			StartSelectedObject = tabs.tabs[0].gameObject;
			return;
		}
		// The equipment help arrow stops only when the tab actually changes. Reselecting the same
		// tab keeps it.
		if (_selectedTabId != tabId)
			HelperArrow.StopArrowByName("equipment_arrow");
		
		picker.SetData(_homeController.GetSectionData(tabId));
		// This must be set before UpdateFloorProductionStatistic runs, because that method reads
		// it.
		_selectedTabId = tabId;
		UpdateFloorProductionStatistic();

		if(DeviceInfo.Get.IsAndroidTV)
		{
			//Устанавливаем переход в верх для первого элемента на вкладке
			tabs.tabs[tabId].gameObject.GetComponent<FrameSelection>().onDown = picker.GetItem(0);
		}
	}

	private void onDragStart() {
		homeCardUpgradePanel.Hide();
	}
	
	private void onEvent(EngineEvent	eventsType, EventData parametrs)
	{
		if(eventsType == EngineEvent.HOUSE_INFO_CHANGED)
		{
			UpdateFloorProductionStatistic();
			// Both the floor ribbons and the card rows are refreshed whenever house info changes
			// while the window is open.
			picker.UpdateItemsView();
		}
	}

	public void SetEnabledScroll(bool enabled) {
		picker.scrollView.draggablePanel.dragEnabled = enabled;
	}

	#region animate upgrade
	/// <summary>
	/// Set by PlayHouseUpgradeAnimation and read in OnStarFlyComplete to decide whether the stat
	/// highlight plays.
	/// </summary>
	private bool playParamAnimation;

	private HouseCardData _upgradedCard;
	
	/// <summary>
	/// Kept so that a new star flight does not start while the previous one is still moving.
	/// </summary>
	private Tweener _starTweener;
	
	public static void ResetSelection()
	{
	}
	
	/// <summary>
	/// The first diff key, in dictionary enumeration order, that has a map entry wins: its text
	/// goes on the label and the param animation moves to that stat. When no key matches, the star
	/// flies to the safety animation. With an empty result the target is Vector3.zero and
	/// playParamAnimation keeps its previous value.
	/// </summary>
	public void PlayHouseUpgradeAnimation(HouseCardData upgradedCard, Vector3 startPosition) {
		this._upgradedCard = upgradedCard;
		
		Dictionary<string, string> upgradeResult = player.PlayerHouse.GetUpgradeDiffDescriptions(this._upgradedCard);
		List<string> skillKeys = new List<string>(upgradeResult.Keys);
		
		Vector3 skillViewToHighlitght = Vector3.zero;
		foreach(string skill in skillKeys) {
			if (_animPositionMap.ContainsKey(skill)) {
				playParamAnimation = true;
				upgradeAnimationLabel.text = upgradeResult[skill];
				
				skillViewToHighlitght = _animPositionMap[skill];
				upgradeParamAnimation.transform.position = skillViewToHighlitght;
				break;
			} else {
				playParamAnimation = false;	
				skillViewToHighlitght = upgradeSafetyAnimation.transform.position;
			}
		}
		
		// The safety label is updated independently of the skill chosen above.
		if (upgradeResult.ContainsKey("PVP_INFO_HOUSE_SAFETY")) {
			upgradeSafetyAnimLabel.text = upgradeResult["PVP_INFO_HOUSE_SAFETY"];
		}
		
		PlayStarFlyAnimation(startPosition, skillViewToHighlitght);
	}
	
	private void PlayStarFlyAnimation(Vector3 startPoint, Vector3 targetPoint) {
		
		RSNGUITools.SetActive(starFly.gameObject, true);
		
		// The star is activated before this check, so a repeated call leaves the running flight
		// unchanged.
		if (_starTweener != null && _starTweener.IsTweening(starFly.gameObject.transform)) {
			return;
		}
		
		Vector3[] pathPoints = new Vector3[3];
		Vector3[] scalePointsPath = new Vector3[3];
		
		Vector3 skillValueTarget = new Vector3();
		float middlePointX = (targetPoint.x + startPoint.x)/2;
		float middlePointY = (targetPoint.y + startPoint.y)/2 + 0.5f;
		skillValueTarget.Set(middlePointX, middlePointY, 0);
		
		// The path bends through a point at the midpoint x and the start's y. For example, a start
		// of (0,0) and a target of (2,1) give (0,0), (1,0), (2,1).
		pathPoints[0].Set(startPoint.x, startPoint.y, 0);
		pathPoints[1].Set(skillValueTarget.x, startPoint.y, 0);		
		pathPoints[2].Set(targetPoint.x, targetPoint.y, 0);
		
		scalePointsPath[0].Set(0.5f, 0.5f, 1.0f);
		scalePointsPath[1].Set(2f, 2f, 2f);
		scalePointsPath[2].Set(0.5f, 0.5f, 0.5f);
		
		starFly.gameObject.transform.position = startPoint;
		
		// Over 0.6 seconds the star rotates to -180 on z, follows the curved path, and scales from
		// 0.5 up to 2 and back. The tween is auto-killed, and OnStarFlyComplete runs when it
		// finishes.
		_starTweener = HOTween.To(starFly.gameObject.transform, 0.6f, 
		                          new TweenParms()
		                          .Prop("rotation", Quaternion.Euler(new Vector3(0, 0, -180)))
		                          .Prop ("position", new Holoville.HOTween.Plugins.PlugVector3Path(pathPoints, Holoville.HOTween.PathType.Curved)) 
		                          .Prop ("localScale", new Holoville.HOTween.Plugins.PlugVector3Path(scalePointsPath, Holoville.HOTween.PathType.Curved))
		                          .Ease (EaseType.EaseInCubic)
		                          .OnComplete(OnStarFlyComplete)
		                          .AutoKill(true));
	}
	
	private void OnStarFlyComplete() {
		// The stat bars update only when the star lands, so the new values appear together with
		// the highlight.
		UpdateHomeStatistic();

		RSNGUITools.SetActive(starFly.gameObject, false);
		RSNGUITools.SetActive(upgradeParamAnimation.gameObject, true);
		if (playParamAnimation) {
			ActiveAnimation.Play(upgradeParamAnimation, "HomeParamUpgradeAnimation", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable, false);
			
		}
		// The safety highlight starts 0.7 seconds later through the coroutine below, whether or
		// not the param animation played.
		StartCoroutine(PlaySafetyUpgradeAnimation());
	}
	
	private IEnumerator PlaySafetyUpgradeAnimation() {

		yield return new WaitForSeconds(0.7f);

		ActiveAnimation.Play(upgradeSafetyAnimation, "HomeSafetyUpgradeAnimation", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable, false);

	}
	#endregion	

	public void ShowUpgradePanel(HouseCardData houseCardData, HomeScrollItem target) {
		// Only the card id is passed on, and ShowCardInfoPanel looks the card up again from
		// storage.
		ShowCardInfoPanel(houseCardData.id, target);
	}

	public void OnSafetyPanelClick() {
		InfoWindow.Show(new InfoWindowParameters("home_info_safety"));
	}

	public void OnSizePanelClick() {
		InfoWindow.Show(new InfoWindowParameters("home_info_size"));
	}

	public void OnDifficultyPanelClick() {		
		InfoWindow.Show(new InfoWindowParameters("home_info_difficulty"));
	}

	public void OnDamagePanelClick() {
		InfoWindow.Show(new InfoWindowParameters("home_info_damage"));	
	}

	public void OnStrengthPanelClick() {
		InfoWindow.Show(new InfoWindowParameters("home_info_strength"));
	}

	public UIRect GetScrollButton(int cardId) {
		return picker.GetRectScrollElement(cardId);
	}

	/// <summary>
	/// Reads the first item of the picker's item prefab, not a spawned row.
	/// </summary>
	public UIRect GetHardCodedCardPosition() {
		return picker.itemPrefab.GetComponent<HomeScrollItemContainer>().items[0].btnUpgradeArea;
	}

	public UIRect GetFirstCardRect() {
		return picker.itemPrefab.GetComponent<HomeScrollItemContainer>().items[0].GetComponent<UIWidget>();
	}

	public void OnEnterHomeClick()
	{
		// All windows close, this one included, before the attack on the player's own house
		// starts.
		WindowManager.Get.HideAllWindow();
		PlayerHouseNetwork.Get.AttackSelfHouse();
	}

}
