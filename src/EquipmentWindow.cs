/*
 * Runs the full-screen equipment window, where the player browses gear by tab, compares it with
 * what is equipped and sees upgrade effects. The static Show loads the prefab and passes a Pair of
 * target artikul id and help-arrow flag to OnShow. OnShow picks the starting tab from the target's
 * slot, starts the Setup coroutine and subscribes to three engine events that OnHide removes
 * again. Selection lives in static fields, so it is shared with other code through
 * selectedEquipData and ResetSelection. The three stat labels and the four popup panels are
 * refreshed from that selection and from the scroll item that was tapped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;
using evbenia;
using evbenia.plugins;
using player;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// _instance is set in OnShow and cleared in OnHide, so Get returns null whenever the window is not
/// shown.
/// </summary>
public class EquipmentWindow : BaseWindow2
{
	/// <summary>
	/// The numeric values double as indices into tabs.tabs and as the value stored in _startTab, so
	/// their order must match the tab objects.
	/// </summary>
	public enum EquipmentTab
	{
		DRESS,
		WEAPON,
		SUIT,
		FIST,
		RING
	}

	public UILabel windowTitle;

	//Здоровье:
	public EquipmentParameter parameterHealth;
	//Броня:
	public EquipmentParameter parameterProtection;
	//Ярость:
	public EquipmentParameter parameterRage;

	public UILabel playerName;

	public EquipmentHeroRT equipmentHero;

	public EquipmentTabs tabs;
	public EquipScrollPicker picker;

	public EquipmentSlots equipmentSlots;
	public EquipmentScroll equipmentScroll;

	public UIPanel scrollPanel;

	public EquipInfoPanel equipInfoPanel;
	public EquipLockInfoPanel lockPanel;
	public EquipBuyInfoPanel buyInfoPanel;
	public EquipUpdrageInfoPanel upgradeInfoPanel;

	public UILabel parametersBtnLabel;

	public UIWidget buttonExit;

	public Animation upgradeAnimation;
	public UILabel upgradeAnimationLabel;
	public UIWidget starFly;

	public Animation upgradeEnergyAnimation;
	public UILabel upgradeEnergyAnimationLabel;
	public UIWidget starEnergyFly;

	public UIWidget ManaContainer;
	public UIWidget LevelContainer;
	public UIWidget EnergyContainer;

	public UIWidget selectionFrame;
	public UIWidget TVFrame;

	/// <summary>
	/// Stays null until Setup runs; it is built with 2 on mobile and 3 elsewhere, and it supplies
	/// the picker's section data and item positions.
	/// </summary>
	private EquipController _equipController;
	/// <summary>
	/// Taken from the Second element of the Pair passed to OnShow; it decides whether
	/// SetupEquipmentShop asks the picker for a help arrow.
	/// </summary>
	private bool _isNeedToShowArrow;
	/// <summary>
	/// Index of the tab that is activated once setup finishes; it stays 0 (DRESS) unless the target
	/// item's slot type maps to another tab.
	/// </summary>
	private int _startTab;

	/// <summary>
	/// Static, so the selection outlives a single window instance until OnHide or ResetSelection
	/// clears both fields.
	/// </summary>
	static private ArtikulData _selectedArtikulData;
	static private EquipmentState _selectedEquipData;

	public static EquipmentState selectedEquipData
	{
		get { return _selectedEquipData; }
	}

	static EquipmentWindow _instance;

	/// <summary>
	/// Remembered so that SetSection stops the equipment helper arrow only when the section
	/// actually changes.
	/// </summary>
	private EquipmentShop.EquipSection _sectionData;

	/// <summary>
	/// One instance is reused for every artikul-selected event; its Data is overwritten before each
	/// FireEvent.
	/// </summary>
	EventData _eventData = new EventData(null);

	public static EquipmentWindow Get
	{
		get { return _instance; }
	}

	/// <summary>
	/// Stored before a fly animation starts and read by its completion callback, so a second
	/// upgrade that starts first replaces it.
	/// </summary>
	private ArtikulData _upgradedArtikul;
	private string _energyUpgradeText;
	/// <summary>
	/// Both fly animations store their tween in _starTweener; this field is not assigned anywhere
	/// in this class.
	/// </summary>
	private Tweener _energyTweener;
	private Tweener _starTweener;

	/// <summary>
	/// Current values are cached so the info windows can show the same numbers; the Add values are
	/// reassigned only when a comparison reports the matching key.
	/// </summary>
	private int healthCurrent;
	private int healthAdd;
	private int resistanceCurrent;
	private int resistanceAdd;
	private int rageCurrent;
	private int rageAdd;

	/// <summary>
	/// Captured in Setup after its one-frame wait; before that both are zero vectors, and every
	/// popup is positioned from them.
	/// </summary>
	private Vector3 _slotsPanelCenter;
	private Vector3 _scrollPanelCenter;

	/// <summary>
	/// artikulId -1 means no item to jump to. Layer 2 and the whole-screen flag are set on the
	/// loaded window before Show hands the Pair to OnShow.
	/// </summary>
	public static void Show(int artikulId = -1, bool withHelp = false)
	{
		EquipmentWindow window = LoadUI("Equipment") as EquipmentWindow;
		window.windowParams.layer = 2;
		window.windowParams.wholeScreen = true;
		window.Show(new Pair<int, bool>(artikulId, withHelp));
	}

	#region This

	public EquipmentWindow()
	{
	}

	#endregion

	/// <summary>
	/// Reset to false every time the window is shown.
	/// </summary>
	public bool IsOneBuyWithInfoWindow { get; set; }
	private int _targetArtikulId = -1;

	#region BaseWindow2

	public override void OnShow(object userData)
	{
		base.OnShow(userData);

		_instance = this;

		PlayerTutorials.Instance.CheckEquipTutorWithAndroidTv();

		IsOneBuyWithInfoWindow = false;

		// userData must be a Pair<int, bool>; the cast fails for any other type.
		_targetArtikulId = ((Pair<int, bool>) userData).First;
		_isNeedToShowArrow = ((Pair<int, bool>) userData).Second;
		if (_targetArtikulId != -1)
		{
			EquipmentData equipmentData = EquipmentStorage.Get.GetObjectByArtikulId(_targetArtikulId);
			if (equipmentData != null)
			{
				// The slot types map to tabs as follows: FIST to WEAPON, SKIN to FIST, CLOTHES to
				// SUIT, RING to RING. Any other slot type leaves _startTab unchanged.
				switch (equipmentData.SlotType)
				{
					case EquipSlot.FIST:
						_startTab = (int) EquipmentTab.WEAPON;
						break;
					case EquipSlot.SKIN:
						_startTab = (int) EquipmentTab.FIST;
						break;
					case EquipSlot.CLOTHES:
						_startTab = (int) EquipmentTab.SUIT;
						break;
					case EquipSlot.RING:
						_startTab = (int) EquipmentTab.RING;
						break;
				}
			}
		}

		// Setup yields a frame partway through, so the panel centres and the active tab are not
		// ready when OnShow returns.
		StartCoroutine(Setup());

		// These three subscriptions must mirror the RemoveListener calls in OnHide, or onEvent
		// keeps firing after the window closes.
		EventManager.Get.AddListener(EngineEvent.EV_ON_EQUIPMENT_ITEM_SELECTED, onEvent);
		EventManager.Get.AddListener(EngineEvent.EN_RESISTWINDOW_REFRESH, onEvent);
		EventManager.Get.AddListener(EngineEvent.EV_ON_EQUIPMENT_CHANGED, onEvent);

		CheckShowMana();
	}

	/// <summary>
	/// Pulls the frame in on each side by the TV indents. Top and right get the negated value, so
	/// all four edges move inward.
	/// </summary>
	protected override void OnShowTV()
	{
		base.OnShowTV();
		TVFrame.bottomAnchor.absolute = DeviceInfo.TVVerticalIndent;
		TVFrame.topAnchor.absolute = -DeviceInfo.TVVerticalIndent;
		TVFrame.leftAnchor.absolute = DeviceInfo.TVHorizontalIndent;
		TVFrame.rightAnchor.absolute = -DeviceInfo.TVHorizontalIndent;
	}

	public override void OnBecameActive()
	{
		base.OnBecameActive();
	}

	/// <summary>
	/// Событие когда окно скрывается.
	/// </summary>
	public override void OnHide()
	{
		base.OnHide();
		// Clears the singleton and the static selection, so a later Show starts with no item
		// selected and no stat deltas.
		_instance = null;

		_selectedArtikulData = null;
		_selectedEquipData = null;

		if (EquipmentManager.Get(EquipmentManager.EquipManagerMode.MapMode) != null)
		{
			// Calls EquipEnemyItems with null on the map-mode manager when one exists.
			EquipmentManager.Get(EquipmentManager.EquipManagerMode.MapMode).EquipEnemyItems(null);
		}

		EventManager.Get.RemoveListener(EngineEvent.EV_ON_EQUIPMENT_ITEM_SELECTED, onEvent);
		EventManager.Get.RemoveListener(EngineEvent.EN_RESISTWINDOW_REFRESH, onEvent);
		EventManager.Get.RemoveListener(EngineEvent.EV_ON_EQUIPMENT_CHANGED, onEvent);

		Release();

		if (GlobalMap.Get != null)
		{
			GlobalMap.Get.UpdateAnchorsButtons();
		}

		if (ScreenManager.Get.tutorial.IsShow() && ScreenManager.Get.tutorial.CurrentShownTutorial().Id == 27)
		{
			// Слегка читерski(по уму нужно было вообще было подумать о другой реализации всей этой туторной ТВ-змеи)
			// точно также как в коде экрана с предзагрузкой, в случае если якорь не сменился когда закрывается экран екиперовки
			// мы вручную переходим к нужной локе, тем самым триггерим корутину из MapHUD с задержкой, и спокойно накидываем якоря по новой
			GlobalMap.Get.MoveToLocation(1, true, false);
			MapHUD.Get.SetVisibleInterface(true);
		}

		PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("exit_equipment");
	}

	#endregion

	#region Methods

	/// <summary>
	/// Метод вызывается при нажатии на кнопку закрыть
	/// </summary>
	public void OnExitClick()
	{
		// When the tutorial blocks closing, the click is ignored entirely, with no sound and no
		// tutorial update.
		if (ScreenManager.Get.tutorial.BlockEquipmentClose())
			return;

		AudioManager.Play("InterfaceAudioButtonClick");

		// The tutorial step is reported before Hide; the Android TV tutorial check runs after it.
		PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_clothes");

		Hide();

		PlayerTutorials.Instance.CheckEquipTutorWithAndroidTv();
	}

	/// <summary>
	/// The artikul must be stored before the flight starts, because OnStarFlyComplete builds its
	/// label from _upgradedArtikul.
	/// </summary>
	public void PlayHeroUpgradeAnimation(ArtikulData artikulData, Vector3 startPosition)
	{
		_upgradedArtikul = artikulData;
		PlayStarFlyAnimation(startPosition);
	}

	public void PlayEnergyUpgradeAnimation(ArtikulData artikulData, string text, Vector3 startPosition)
	{
		_upgradedArtikul = artikulData;
		// Adds the plus sign here, so callers pass only the amount.
		_energyUpgradeText = "+" + text;
		PlayEnergyUpgradeAnimation(startPosition);
	}

	public void OnHeroUpgradeAnimationComplete()
	{
		RSNGUITools.SetActive(upgradeAnimation.gameObject, false);
	}

	/// <summary>
	/// Swaps the flying star for the upgrade animation object and plays HeroUpgradeAnimation
	/// forward with the upgrade difference text for _upgradedArtikul.
	/// </summary>
	private void OnStarFlyComplete()
	{
		RSNGUITools.SetActive(starFly.gameObject, false);
		RSNGUITools.SetActive(upgradeAnimation.gameObject, true);

		string text = PlayerEquipmentGrades.GetUpgradeDiffDescription(_upgradedArtikul);
		upgradeAnimationLabel.text = text;
		ActiveAnimation.Play(upgradeAnimation, "HeroUpgradeAnimation", AnimationOrTween.Direction.Forward,
			AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable, false);
	}

	/// <summary>
	/// Swaps the flying energy star for its animation object and shows the stored "+" text.
	/// </summary>
	private void OnEnergyFlyComplete()
	{
		RSNGUITools.SetActive(starEnergyFly.gameObject, false);
		RSNGUITools.SetActive(upgradeEnergyAnimation.gameObject, true);

		upgradeEnergyAnimationLabel.text = _energyUpgradeText;
		ActiveAnimation.Play(upgradeEnergyAnimation, "EnergyUpgradeAnimation", AnimationOrTween.Direction.Forward,
			AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable, false);
	}

	/// <summary>
	/// The star is activated before the guard, so a repeated call while _starTweener is still
	/// moving this transform returns early with no second flight. The path bends through the
	/// midpoint shifted 0.5 to the left. For example, start (0,0) and finish (2,1) give a control
	/// point of (0.5,0.5). The scale goes 0.5, then 2, then 1. The tween lasts 0.6 s, rotates to
	/// -180° on z, eases in cubically and is auto-killed.
	/// </summary>
	private void PlayEnergyUpgradeAnimation(Vector3 startPoint)
	{
		RSNGUITools.SetActive(starEnergyFly.gameObject, true);
		if (_starTweener != null && _starTweener.IsTweening(starEnergyFly.gameObject.transform))
		{
			return;
		}

		var progVec = new Vector3[3];
		var scaleVec = new Vector3[3];

		Vector3 finishPoint = upgradeEnergyAnimation.gameObject.transform.position;
		Vector3 path;
		path = new Vector3();
		float middleX = (finishPoint.x + startPoint.x)/2 - 0.5f;
		float middleY = (finishPoint.y + startPoint.y)/2;
		path.Set(middleX, middleY, 0);
		progVec[0].Set(startPoint.x, startPoint.y, 0);
		progVec[1].Set(path.x, path.y, 0);
		progVec[2].Set(finishPoint.x, finishPoint.y, 0);
		scaleVec[0].Set(0.5f, 0.5f, 1.0f);
		scaleVec[1].Set(2.0f, 2.0f, 1.0f);
		scaleVec[2].Set(1.0f, 1.0f, 1.0f);

		starEnergyFly.gameObject.transform.position = startPoint;

		_starTweener = HOTween.To(starEnergyFly.gameObject.transform,
			0.6f,
			new TweenParms()
				.Prop("rotation", Quaternion.Euler(new Vector3(0, 0, -180)))
				.Prop("position", new PlugVector3Path(progVec, PathType.Curved))
				.Prop("localScale", new PlugVector3Path(scaleVec, PathType.Curved))
				.Ease(EaseType.EaseInCubic)
				.OnComplete(OnEnergyFlyComplete)
				.AutoKill(true));
	}

	/// <summary>
	/// Same flight as the energy star, but the curve bends upward. Start (0,0) and finish (2,1)
	/// give a control point of (1,1). The scale ends at 0.5 rather than 1.
	/// </summary>
	private void PlayStarFlyAnimation(Vector3 startPoint)
	{
		RSNGUITools.SetActive(starFly.gameObject, true);
		if (_starTweener != null && _starTweener.IsTweening(starFly.gameObject.transform))
		{
			return;
		}

		var progVec = new Vector3[3];
		var scaleVec = new Vector3[3];

		Vector3 finishPoint = upgradeAnimation.gameObject.transform.position;
		Vector3 path;
		path = new Vector3();
		float middleX = (finishPoint.x + startPoint.x)/2;
		float middleY = (finishPoint.y + startPoint.y)/2 + 0.5f;
		path.Set(middleX, middleY, 0);
		progVec[0].Set(startPoint.x, startPoint.y, 0);
		progVec[1].Set(path.x, path.y, 0);
		progVec[2].Set(finishPoint.x, finishPoint.y, 0);
		scaleVec[0].Set(0.5f, 0.5f, 1.0f);
		scaleVec[1].Set(2.0f, 2.0f, 2.0f);
		scaleVec[2].Set(0.5f, 0.5f, 0.5f);

		starFly.gameObject.transform.position = startPoint;

		_starTweener = HOTween.To(starFly.gameObject.transform,
			0.6f,
			new TweenParms()
				.Prop("rotation", Quaternion.Euler(new Vector3(0, 0, -180)))
				.Prop("position", new PlugVector3Path(progVec, PathType.Curved))
				.Prop("localScale", new PlugVector3Path(scaleVec, PathType.Curved))
				.Ease(EaseType.EaseInCubic)
				.OnComplete(OnStarFlyComplete)
				.AutoKill(true));
	}

	/// <summary>
	/// Обновляет данные по Игроку. Имя.
	/// </summary>
	private void UpdatePlayerName()
	{
		// The name label keeps its old text when there is no playerData.
		var playerData = player.Player.Get.playerData;
		if (playerData != null)
		{
			playerName.text = playerData.userName;
		}
	}

	/// <summary>
	/// Обновляет данные по Параметру здоровье и его значениям.
	/// </summary>
	private void UpdateHealthParameter()
	{
		// The selected item is compared with whatever is in slot state index 0 of the same slot.
		// If the comparison reports MAX_HIT_POINTS 15, the label shows the current value in gold
		// followed by a green "+15". A value of -5 shows a red "-5", with the minus coming from
		// the number itself. A value of 0, or no key at all, adds nothing.
		if (parameterHealth == null)
		{
			return;
		}

		parameterHealth.parameterName.text = LocalizationStorage.text("player_skill.health");

		string healthAddString = string.Empty;
		if (_selectedEquipData != null)
		{
			Dictionary<string, int> skills =
				PlayerEquipment.Get.CompareEquipment(
					PlayerEquipment.Get.GetEquipmentSlotState(_selectedEquipData.slotId, 0).artikulId,
					_selectedEquipData.artikulId);
			if (skills.ContainsKey("MAX_HIT_POINTS"))
			{
				healthAdd = skills["MAX_HIT_POINTS"];
				if (healthAdd > 0)
				{
					healthAddString = string.Format("[8cd832]+{0}[-]", healthAdd);
				}
				else if (healthAdd < 0)
				{
					healthAddString = string.Format("[eb3535]{0}[-]", healthAdd);
				}
			}
		}

		// The float skill total is cast to int, so any fractional part is truncated.
		healthCurrent = (int) PlayerSkills.Get.GetSkillByEquipedArtifacts("MAX_HIT_POINTS", false);

		parameterHealth.parameterValue.text = string.Format("[f9d28f]{0}[-]{1}", healthCurrent, healthAddString);
	}

	/// <summary>
	/// Обновляет данные по Параметру защита и его значениям.
	/// </summary>
	private void UpdateProtectionParameter()
	{
		// Works like the health row, but uses RESISTANCE_PHYSICS and the defence caption.
		if (parameterProtection == null)
		{
			return;
		}

		parameterProtection.parameterName.text = LocalizationStorage.text("player_skill.defence");

		string resistanceAddString = string.Empty;
		if (_selectedEquipData != null)
		{
			Dictionary<string, int> skills =
				PlayerEquipment.Get.CompareEquipment(
					PlayerEquipment.Get.GetEquipmentSlotState(_selectedEquipData.slotId, 0).artikulId,
					_selectedEquipData.artikulId);
			if (skills.ContainsKey("RESISTANCE_PHYSICS"))
			{
				resistanceAdd = skills["RESISTANCE_PHYSICS"];
				if (resistanceAdd > 0)
				{
					resistanceAddString = string.Format("[8cd832]+{0}[-]", resistanceAdd);
				}
				else if (resistanceAdd < 0)
				{
					resistanceAddString = string.Format("[eb3535]{0}[-]", resistanceAdd);
				}
			}
		}

		resistanceCurrent = (int) PlayerSkills.Get.GetSkillByEquipedArtifacts("RESISTANCE_PHYSICS", false);

		parameterProtection.parameterValue.text = string.Format("[f9d28f]{0}[-]{1}", resistanceCurrent,
			resistanceAddString);
	}

	/// <summary>
	/// Обновляет данные по Параметру Урна и его значениям.
	/// </summary>
	private void UpdateRageParameter()
	{
		// Works like the health row, but uses the Rage_damage key, which is spelled differently
		// from the other two keys.
		if (parameterRage == null)
		{
			return;
		}

		parameterRage.parameterName.text = LocalizationStorage.text("player_skill.rage");

		string rageAddString = string.Empty;
		if (_selectedEquipData != null)
		{
			Dictionary<string, int> skills =
				PlayerEquipment.Get.CompareEquipment(
					PlayerEquipment.Get.GetEquipmentSlotState(_selectedEquipData.slotId, 0).artikulId,
					_selectedEquipData.artikulId);
			if (skills.ContainsKey("Rage_damage"))
			{
				rageAdd = skills["Rage_damage"];
				if (rageAdd > 0)
				{
					rageAddString = string.Format("[8cd832]+{0}[-]", rageAdd);
				}
				else if (rageAdd < 0)
				{
					rageAddString = string.Format("[eb3535]{0}[-]", rageAdd);
				}
			}
		}

		rageCurrent = (int) PlayerSkills.Get.GetSkillByEquipedArtifacts("Rage_damage", false);

		parameterRage.parameterValue.text = string.Format("[f9d28f]{0}[-]{1}", rageCurrent, rageAddString);
	}

	public void OnBtnParametersClick()
	{
		AudioManager.Play("InterfaceAudioButtonClick");
		// Toggles the parameters scroll between shown and hidden.
		if (equipmentScroll.isShown)
			equipmentScroll.Hide();
		else
			equipmentScroll.Show();
	}

	/// <summary>
	/// A null state is ignored. The order is: mark the item in the picker, store both static
	/// selection fields, fire the artikul id to listeners, recompute the three stat rows against
	/// the new selection, then refresh the scroll. The looked-up ArtikulData is dereferenced for
	/// its id without a check.
	/// </summary>
	public void OnSelectEquipItem(EquipmentState equipSlotData)
	{
		if (equipSlotData == null)
			return;

		picker.SetSelection(equipSlotData.equipmentId);

		_selectedArtikulData = ArtikulsStorage.Get.artikul(equipSlotData.artikulId);
		_selectedEquipData = equipSlotData;

		_eventData.Data = _selectedArtikulData.id;
		EventManager.Get.FireEvent(EngineEvent.EV_ON_EQUIPMENT_ITEM_ARTIKUL_SELECTED, _eventData);

		UpdateHealthParameter();
		UpdateProtectionParameter();
		UpdateRageParameter();

		equipmentScroll.UpdateData();
	}

	/// <summary>
	/// Every Show*Panel method calls this first, so at most one of the four popups is visible after
	/// any of them.
	/// </summary>
	public void HideAllPanels()
	{
		buyInfoPanel.Hide();
		upgradeInfoPanel.Hide();
		lockPanel.Hide();
		equipInfoPanel.Hide();
	}

	/// <summary>
	/// The content is updated before positioning, and the position uses the panel's content width.
	/// </summary>
	public void ShowEquipInfoPanel(ArtikulData artikulData, GameObject target, bool isLeft = false)
	{
		HideAllPanels();
		equipInfoPanel.UpdateView(artikulData);
		UpdateEquipInfoPanelPosition(target, isLeft);
		equipInfoPanel.Show();
	}

	public void ShowLockInfoPanel(ArtikulData artikulData, EquipScrollItem target, string text)
	{
		HideAllPanels();
		lockPanel.UpdateView(artikulData, text);
		UpdateLockPanelPosition(target);
		lockPanel.Show();
	}

	public void ShowBuyInfoPanel(ArtikulData artikulData, EquipScrollItem target)
	{
		HideAllPanels();
		buyInfoPanel.UpdateView(artikulData);
		UpdateBuyInfoPanelPosition(target);
		buyInfoPanel.Show();
	}

	public void ShowUpgradePanel(ArtikulData artikulData, EquipScrollItem target)
	{
		HideAllPanels();
		upgradeInfoPanel.UpdateView(artikulData);
		UpdateUpgradePanelPosition(target);
		upgradeInfoPanel.Show();
	}

	/// <summary>
	/// The arrow's x is clamped to 45% of the panel's scaled width on either side of the centre.
	/// With a width of 400 and RootScale.x of 0.0025, the range is ±0.45, so a centre at x=1 keeps
	/// the arrow within [0.55, 1.45]. The panel itself is centred on the chosen panel centre at the
	/// target's height, then shifted vertically.
	/// </summary>
	private void UpdateEquipInfoPanelPosition(GameObject target, bool isLeft = false)
	{
		Vector3 centralPoint = isLeft ? _slotsPanelCenter : _scrollPanelCenter;

		float minBorder = centralPoint.x - equipInfoPanel.content.width*0.45f*ScreenManager.Get.RootScale.x;
		float maxBorder = centralPoint.x + equipInfoPanel.content.width*0.45f*ScreenManager.Get.RootScale.x;
		float horPos = Mathf.Clamp(target.transform.position.x, minBorder, maxBorder);
		Vector3 center = new Vector3(centralPoint.x, target.transform.position.y, 0);

		// Slot targets on the left always get the panel below them with the up arrow, offset by
		// 0.3 on mobile and 0.2 elsewhere.
		if (isLeft)
		{
			float addToScale = DeviceInfo.Get.IsMobile ? 0.3f : 0.2f;
			Vector3 addToScaleVector = new Vector3(0, addToScale, 0);
			Vector3 finalPosition = Vector3.zero;
			finalPosition = center - addToScaleVector;
			equipInfoPanel.transform.position = finalPosition;
			equipInfoPanel.arrowUp.alpha = 1;
			equipInfoPanel.arrowUp.transform.position = new Vector3(horPos, equipInfoPanel.arrowUp.transform.position.y, 0f);
			equipInfoPanel.arrowDown.alpha = 0;
			return;
		}
		else
		{
			float addToScale = DeviceInfo.Get.IsMobile ? 0.5f : 0.4f;
			Vector3 addToScaleVector = new Vector3(0, addToScale, 0);
			Vector3 finalPosition = Vector3.zero;
			// A target above the scroll centre puts the panel below it with the up arrow;
			// otherwise the panel goes above with the down arrow. This keeps the popup toward the
			// middle of the screen.
			if (target.transform.position.y > centralPoint.y)
			{
				finalPosition = center - addToScaleVector;
				equipInfoPanel.transform.position = finalPosition;
				equipInfoPanel.arrowUp.alpha = 1;
				equipInfoPanel.arrowUp.transform.position = new Vector3(horPos, equipInfoPanel.arrowUp.transform.position.y, 0f);
				equipInfoPanel.arrowDown.alpha = 0;
			}
			else
			{
				finalPosition = center + addToScaleVector;
				equipInfoPanel.transform.position = finalPosition;
				equipInfoPanel.arrowDown.alpha = 1;
				equipInfoPanel.arrowDown.transform.position = new Vector3(horPos, equipInfoPanel.arrowDown.transform.position.y, 0f);
				equipInfoPanel.arrowUp.alpha = 0;
			}
		}
	}

	/// <summary>
	/// Uses the same placement rule as the scroll branch of the info panel, with a fixed 0.4 offset
	/// on every device. Here the position is assigned once, after the arrows are set.
	/// </summary>
	private void UpdateLockPanelPosition(EquipScrollItem target)
	{
		Vector3 center = new Vector3(_scrollPanelCenter.x, target.transform.position.y, 0);

		float minBorder = _scrollPanelCenter.x - lockPanel.content.width*0.45f*ScreenManager.Get.RootScale.x;
		float maxBorder = _scrollPanelCenter.x + lockPanel.content.width*0.45f*ScreenManager.Get.RootScale.x;
		float horPos = Mathf.Clamp(target.transform.position.x, minBorder, maxBorder);

		float addToScale = DeviceInfo.Get.IsMobile ? 0.4f : 0.4f;
		Vector3 addToScaleVector = new Vector3(0, addToScale, 0);
		Vector3 finalPosition = Vector3.zero;
		if (target.transform.position.y > _scrollPanelCenter.y)
		{
			finalPosition = center - addToScaleVector;
			lockPanel.arrowUp.alpha = 1;
			lockPanel.arrowUp.transform.position = new Vector3(horPos, lockPanel.arrowUp.transform.position.y, 0f);
			lockPanel.arrowDown.alpha = 0;
		}
		else
		{
			finalPosition = center + addToScaleVector;
			lockPanel.arrowDown.alpha = 1;
			lockPanel.arrowDown.transform.position = new Vector3(horPos, lockPanel.arrowDown.transform.position.y, 0f);
			lockPanel.arrowUp.alpha = 0;
		}

		lockPanel.transform.position = finalPosition;
	}

	/// <summary>
	/// Uses the same placement rule as the lock panel, with an offset of 0.65 on mobile and 0.5
	/// elsewhere.
	/// </summary>
	private void UpdateBuyInfoPanelPosition(EquipScrollItem target)
	{
		Vector3 center = new Vector3(_scrollPanelCenter.x, target.transform.position.y, 0);

		float minBorder = _scrollPanelCenter.x - buyInfoPanel.content.width*0.45f*ScreenManager.Get.RootScale.x;
		float maxBorder = _scrollPanelCenter.x + buyInfoPanel.content.width*0.45f*ScreenManager.Get.RootScale.x;
		float horPos = Mathf.Clamp(target.transform.position.x, minBorder, maxBorder);

		float addToScale = DeviceInfo.Get.IsMobile ? 0.65f : 0.5f;
		Vector3 addToScaleVector = new Vector3(0, addToScale, 0);
		Vector3 finalPosition = Vector3.zero;
		if (target.transform.position.y > _scrollPanelCenter.y)
		{
			finalPosition = center - addToScaleVector;
			buyInfoPanel.arrowUp.alpha = 1;
			buyInfoPanel.arrowUp.transform.position = new Vector3(horPos, buyInfoPanel.arrowUp.transform.position.y, 0f);
			buyInfoPanel.arrowDown.alpha = 0;
		}
		else
		{
			finalPosition = center + addToScaleVector;
			buyInfoPanel.arrowDown.alpha = 1;
			buyInfoPanel.arrowDown.transform.position = new Vector3(horPos, buyInfoPanel.arrowDown.transform.position.y, 0f);
			buyInfoPanel.arrowUp.alpha = 0;
		}

		buyInfoPanel.transform.position = finalPosition;
	}

	/// <summary>
	/// Identical to the buy panel placement, including its offsets, but applied to the upgrade
	/// panel.
	/// </summary>
	private void UpdateUpgradePanelPosition(EquipScrollItem target)
	{
		Vector3 center = new Vector3(_scrollPanelCenter.x, target.transform.position.y, 0);

		float minBorder = _scrollPanelCenter.x - upgradeInfoPanel.content.width*0.45f*ScreenManager.Get.RootScale.x;
		float maxBorder = _scrollPanelCenter.x + upgradeInfoPanel.content.width*0.45f*ScreenManager.Get.RootScale.x;
		float horPos = Mathf.Clamp(target.transform.position.x, minBorder, maxBorder);

		float addToScale = DeviceInfo.Get.IsMobile ? 0.65f : 0.5f;
		Vector3 addToScaleVector = new Vector3(0, addToScale, 0);
		Vector3 finalPosition = Vector3.zero;
		if (target.transform.position.y > _scrollPanelCenter.y)
		{
			finalPosition = center - addToScaleVector;
			upgradeInfoPanel.arrowUp.alpha = 1;
			upgradeInfoPanel.arrowUp.transform.position = new Vector3(horPos, upgradeInfoPanel.arrowUp.transform.position.y, 0f);
			upgradeInfoPanel.arrowDown.alpha = 0;
		}
		else
		{
			finalPosition = center + addToScaleVector;
			upgradeInfoPanel.arrowDown.alpha = 1;
			upgradeInfoPanel.arrowDown.transform.position = new Vector3(horPos, upgradeInfoPanel.arrowDown.transform.position.y, 0f);
			upgradeInfoPanel.arrowUp.alpha = 0;
		}

		upgradeInfoPanel.transform.position = finalPosition;
	}

	/// <summary>
	/// Метод настраивает части окна Снаряжение.
	/// </summary>
	private IEnumerator Setup()
	{
		windowTitle.text = LocalizationStorage.text("equipment");
		parametersBtnLabel.text = LocalizationStorage.text("equipment.parameters");

		if (DeviceInfo.Get.IsMobile)
			_equipController = new EquipController(2);
		else
			_equipController = new EquipController(3);

		UpdatePlayerName();
		UpdateHealthParameter();
		UpdateProtectionParameter();
		UpdateRageParameter();

		equipmentSlots.Setup();

		// The tab captions use keys tab1, tab2, tab3, tab6 and tab4 for indices 0 to 4, so index 3
		// is labelled with tab6.
		tabs.tabs[0].tabName.text = LocalizationStorage.text("equipment.tab1");
		tabs.tabs[1].tabName.text = LocalizationStorage.text("equipment.tab2");
		tabs.tabs[2].tabName.text = LocalizationStorage.text("equipment.tab3");
		tabs.tabs[3].tabName.text = LocalizationStorage.text("equipment.tab6");
		tabs.tabs[4].tabName.text = LocalizationStorage.text("equipment.tab4");

		yield return null;
		equipmentHero.Setup();

		if (EquipmentManager.Get(EquipmentManager.EquipManagerMode.MapMode) != null)
		{
			EquipmentManager.Get(EquipmentManager.EquipManagerMode.MapMode).EquipItems();
		}

		SetupEquipmentShop();

		// These centres must be captured before any popup is shown, since every positioning method
		// reads them.
		_slotsPanelCenter = equipmentSlots.transform.position;
		_scrollPanelCenter = scrollPanel.transform.position;

		// Starting to drag the picker closes any open popup.
		picker.scrollView.draggablePanel.onDragStart = onDragStart;
		tabs.SetActiveTab(tabs.tabs[_startTab]);
	}

	/// <summary>
	/// Стартовая конфигурация оболочки
	/// </summary>
	private void SetupEquipmentShop()
	{
		picker.Init();

		EquipmentShop.EquipSection section = EquipmentShop.EquipSection.None;
		switch (_startTab)
		{
			case (int) EquipmentTab.DRESS:
				section = EquipmentShop.EquipSection.None;
				break;
			case (int) EquipmentTab.WEAPON:
				section = EquipmentShop.EquipSection.Weapon;
				break;
			case (int) EquipmentTab.SUIT:
				section = EquipmentShop.EquipSection.Suits;
				break;
			case (int) EquipmentTab.FIST:
				section = EquipmentShop.EquipSection.Masks;
				break;
			case (int) EquipmentTab.RING:
				section = EquipmentShop.EquipSection.Gloves;
				break;
		}

		SetSection(section);

		EquipmentData equipmentData = EquipmentStorage.Get.GetObjectByArtikulId(_targetArtikulId);
		if (equipmentData != null)
		{
			Pair<int, int> position = _equipController.GetEquipmentPosition(section, equipmentData.Id);
			if (position.First != -1)
			{
				picker.SetPosition(position.First, false);
				if (_isNeedToShowArrow)
				{
					picker.ShowHelpArrow(position.First, position.Second);
				}
			}
		}
	}

	/// <summary>
	/// Each tab handler plays the tab sound and passes both the section and the tab index, which is
	/// used only for Android TV navigation.
	/// </summary>
	public void OnWeaponSelect()
	{
		AudioManager.Play("InterfaceAudioTabClick");
		SetSection(EquipmentShop.EquipSection.Weapon, (int) EquipmentTab.WEAPON);
	}

	public void OnSuitSelect()
	{
		AudioManager.Play("InterfaceAudioTabClick");
		SetSection(EquipmentShop.EquipSection.Suits, (int) EquipmentTab.SUIT);
	}

	public void OnMaskSelect()
	{
		AudioManager.Play("InterfaceAudioTabClick");
		SetSection(EquipmentShop.EquipSection.Masks, (int) EquipmentTab.FIST);
	}

	public void OnSpecialSelect()
	{
		AudioManager.Play("InterfaceAudioTabClick");
		SetSection(EquipmentShop.EquipSection.None, (int) EquipmentTab.DRESS);
	}

	public void OnGlovesSelect()
	{
		AudioManager.Play("InterfaceAudioTabClick");
		SetSection(EquipmentShop.EquipSection.Gloves, (int) EquipmentTab.RING);
	}

	/// <summary>
	/// The blocked flag is read from tabs.tabs at the section's integer value. When it is set, an
	/// info window opens, focus moves to the first tab, and both the picker data and _sectionData
	/// stay unchanged.
	/// </summary>
	private void SetSection(EquipmentShop.EquipSection section, int tabIndex = (int) EquipmentTab.DRESS)
	{
		HideAllPanels();

		if (tabs.tabs[(int) section].isBlocked)
		{
			InfoWindow.Show(new InfoWindowParameters("locked_tab"));
			StartSelectedObject = tabs.tabs[0].gameObject;
			return;
		}

		if (_sectionData != section)
			HelperArrow.StopArrowByName("equipment_arrow");

		picker.SetData(_equipController.GetSectionData(section));
		_sectionData = section;

		// On Android TV outside a tutorial, pressing down on the tab jumps to the picker's first
		// item.
		if (DeviceInfo.Get.IsAndroidTV&&!ScreenManager.Get.tutorial.IsShow())
		{
			tabs.tabs[tabIndex].gameObject.GetComponent<FrameSelection>().onDown = picker.GetItem(0);
		}
	}

	private void onDragStart()
	{
		HideAllPanels();
	}

	/// <summary>
	/// Событие вызывается при выборе экипировки (обновляет данные по здоровью, щиту и ярости).
	/// </summary>
	/// <param name="eventsType">Тип вызываемого события.</param>
	/// <param name="parametrs">Параметры вызываемого события.</param>
	private void onEvent(EngineEvent eventsType, EventData parametrs)
	{
		if (eventsType == EngineEvent.EV_ON_EQUIPMENT_ITEM_SELECTED)
		{
			EquipmentSlotState equipmentSlotState = parametrs.Data as EquipmentSlotState;
			equipmentSlots.UpdateSlot(equipmentSlotState);
			picker.UpdateItemView(equipmentSlotState);

			if (_selectedEquipData != null)
			{
				if (_selectedEquipData.equipmentId == equipmentSlotState.equipmentId)
				{
					_selectedEquipData.equipped = equipmentSlotState.equipped;
				}
				else if (_selectedEquipData.equipmentId == equipmentSlotState.prevEquipId)
				{
					_selectedEquipData.equipped = false;
				}

				if (_selectedEquipData.equipmentId == equipmentSlotState.prevEquipId && equipmentSlotState.equipmentId == 0)
				{
					_selectedEquipData = null;
				}
			}

			equipmentScroll.UpdateData();
			UpdateHealthParameter();
			UpdateProtectionParameter();
			UpdateRageParameter();
		}
		else if (eventsType == EngineEvent.EV_ON_EQUIPMENT_CHANGED)
		{
			equipmentScroll.UpdateData();
			UpdateHealthParameter();
			UpdateProtectionParameter();
			UpdateRageParameter();
		}
		else if (eventsType == EngineEvent.EN_RESISTWINDOW_REFRESH)
		{
			UpdatePlayerName();
		}
	}

	public void SetEnabledScroll(bool enabled)
	{
		// Turns picker dragging on or off without touching the tabs or popups.
		picker.scrollView.draggablePanel.dragEnabled = enabled;
	}

	/// <summary>
	/// Clears the same static selection as OnHide, but leaves the listeners and the singleton
	/// untouched.
	/// </summary>
	public static void ResetSelection()
	{
		_selectedEquipData = null;
		_selectedArtikulData = null;
	}

	public void ShowHealthInfoWindow()
	{
		InfoWindowParameters.equipHealthInfoParameters.value1 = healthCurrent;
		InfoWindow.Show(InfoWindowParameters.equipHealthInfoParameters);
	}

	public void ShowProtectionInfoWindow()
	{
		InfoWindowParameters.equipProtectionInfoParameters.value1 = resistanceCurrent;
		// The reduction factor is scaled to a percentage and truncated, so 0.257 is shown as 25.
		InfoWindowParameters.equipProtectionInfoParameters.value2 =
			(int) (PlayerSkills.Get.GetDamageReduce(resistanceCurrent)*100);
		InfoWindow.Show(InfoWindowParameters.equipProtectionInfoParameters);
	}

	public void ShowRageInfoWindow()
	{
		InfoWindowParameters.equipRageInfoParameters.value1 = rageCurrent;
		InfoWindow.Show(InfoWindowParameters.equipRageInfoParameters);
	}

	/// <summary>
	/// Returns null when the scroll panel has no container child. The index is passed through to
	/// the container's items unchanged.
	/// </summary>
	public EquipScrollItem GetTopmostScrollItemsContainer(int index = 0)
	{
		var container = scrollPanel.GetComponentInChildren<EquipScrollItemContainer>();
		if (container)
		{
			return container.items[index];
		}

		return null;
	}

	/// <summary>
	/// When the quest is not complete, the mana block is hidden and the level and energy blocks
	/// widen to 350/346 on mobile or 620/560 elsewhere to fill its space.
	/// </summary>
	private void CheckShowMana()
	{
		bool isShow = PlayerQuest.Instance.IsQuestComplete(51);
		RSNGUITools.SetActive(ManaContainer.gameObject, isShow);

		if (!isShow)
		{
			LevelContainer.width = DeviceInfo.Get.IsMobile ? 350 : 620;
			EnergyContainer.width = DeviceInfo.Get.IsMobile ? 346 : 560;
		}
	}

	/// <summary>
	/// Negative ids are ignored. The slot-to-tab and tab-to-section mapping repeats OnShow and
	/// SetupEquipmentShop. _startTab keeps its previous value when the item is unknown or its slot
	/// type is unmapped. Unlike the setup path, this also marks the item as selected in the picker
	/// and activates the tab at the end.
	/// </summary>
	public void SelectEquipment(int ArtikulId, bool needArrow = false)
	{
		if (ArtikulId < 0)
			return;

		EquipmentData equipmentData = EquipmentStorage.Get.GetObjectByArtikulId(ArtikulId);
		if (equipmentData != null)
		{
			switch (equipmentData.SlotType)
			{
				case EquipSlot.FIST:
					_startTab = (int) EquipmentTab.WEAPON;
					break;
				case EquipSlot.SKIN:
					_startTab = (int) EquipmentTab.FIST;
					break;
				case EquipSlot.CLOTHES:
					_startTab = (int) EquipmentTab.SUIT;
					break;
				case EquipSlot.RING:
					_startTab = (int) EquipmentTab.RING;
					break;
			}
		}

		EquipmentShop.EquipSection section = EquipmentShop.EquipSection.None;
		switch (_startTab)
		{
			case (int) EquipmentTab.DRESS:
				section = EquipmentShop.EquipSection.None;
				break;
			case (int) EquipmentTab.WEAPON:
				section = EquipmentShop.EquipSection.Weapon;
				break;
			case (int) EquipmentTab.SUIT:
				section = EquipmentShop.EquipSection.Suits;
				break;
			case (int) EquipmentTab.FIST:
				section = EquipmentShop.EquipSection.Masks;
				break;
			case (int) EquipmentTab.RING:
				section = EquipmentShop.EquipSection.Gloves;
				break;
		}

		SetSection(section);

		if (equipmentData != null)
		{
			Pair<int, int> position = _equipController.GetEquipmentPosition(section, equipmentData.Id);
			if (position.First != -1)
			{
				picker.SetPosition(position.First, false);
				picker.SetSelection(equipmentData.Id);
				if (needArrow)
				{
					picker.ShowHelpArrow(position.First, position.Second);
				}
			}
		}

		tabs.SetActiveTab(tabs.tabs[_startTab]);
	}

	#endregion
}
