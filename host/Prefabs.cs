using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The prefabs the game loads by path, each a blank placeholder carrying the script that the
	/// code takes off it (the art is not part of this program).
	/// </summary>
	public static class Prefabs
	{
		/// <summary>
		/// UI prefabs loaded through ScreenManager.LoadUI, by name, with their window script.
		/// </summary>
		private static readonly string[,] Windows =
		{
			{ "Dialog3D", "Dialog3D" },
			{ "EnterPVP", "EnterPVPWindow" },
			{ "MainMenu", "MainMenu" },
			{ "RunWndSimple", "RunWndSimple" },
			{ "Equipment", "EquipmentWindow" },
			{ "TutorialHUD", "TutorialHUD" },
			{ "Settings", "Settings" },
			{ "EnterNamePvP", "EnterPvPNameWindow" },
			{ "ShopInventory", "ShopInventoryWindow" },
			{ "BankWindow", "BankWindow" },
			{ "Collections", "CollectionWindow" },
			{ "LevelUpWindow", "LevelUpWindow" },
			{ "RequisiteShop", "RequisiteShop" },
			{ "Dialog2D", "Dialog2D" },
			{ "HouseProfitNotify", "HouseProfitNotifyPanel" },
			{ "ExitLocation", "ExitLocationHUD" },
			{ "CollectionsNotify", "CollectionNotifyPanel" },
			{ "GpgsDialog", "GpgsWindow" },
			{ "RunWndPauseBuy", "RunWndPauseBuy" },
			{ "EnterLocation", "EnterLocationHUD" },
			{ "DiscountWindow", "DiscountWindow" },
			{ "HolidayEventWindow", "HolidayEventWindow" },
			{ "UpgradeItemWindow", "UpgradeItemWindow" },
			{ "RunHUD", "RunHUD" },
			{ "DLCWindow", "DLCWindow" },
			{ "RobberyNotify", "RobberyNotifyPanel" },
			{ "InputDialog", "InputDialog" },
			{ "CheatPanel", "CheatPanel" },
			{ "MapMenu", "MapMenu" },
			{ "MiniBankWindow", "MiniBankWindow" },
			{ "Spinner", "SpinnerWindow" },
			{ "RatingPVPWindow", "RatingPVPWindow" },
			{ "BackupListWindow", "BackupListWindow" },
			{ "PvPRewardCupWindow", "PvPRewardCupWindow" },
			{ "Home", "HomeWindow" },
			{ "MiniShop", "MiniShop" },
			{ "MapHUD", "MapHUD" },
		};

		/// <summary>
		/// Other prefabs loaded by path, with their scripts.
		/// </summary>
		private static readonly Dictionary<string, string[]> Others = new Dictionary<string, string[]>
		{
			{ "Interfaces/Map/Prefabs/GlobalMap", new[] { "GlobalMap" } },
			{ "UI/tablet/EquipmentHero", new[] { "EquipmentHero" } },
		};

		/// <summary>
		/// The run HUD carries each of its parts on its root, where RunModeScreen takes them.
		/// </summary>
		private static readonly string[] RunHudParts =
		{
			"RunHUD", "RunHealthBar", "RunRuneStone", "RunMissionInfo", "RunScore", "RunAbilities", "RunAbilitiesQTE",
			"RunAbilitiesArrowQTE", "RunElementsDrop", "RunTrickText", "RunScoreText", "RunDamageText", "RunHealingText",
			"RunButtonQTE", "RunSlotButton", "RunArrow", "RunDebugInfo",
		};

		private static readonly HashSet<string> CutScenes = new HashSet<string>();

		private static readonly HashSet<string> Sounds = new HashSet<string>();

		public static void Register()
		{
			for (int i = 0; i < Windows.GetLength(0); i++)
			{
				Register("UI/tablet/" + Windows[i, 0], Windows[i, 1]);
				Register("UI/phone/" + Windows[i, 0] + "@phone", Windows[i, 1]);
				Resources.RegisterPrefab("UI/tablet/" + Windows[i, 0], Window);
				Resources.RegisterPrefab("UI/phone/" + Windows[i, 0] + "@phone", Window);
			}
			Register("UI/tablet/RunHUD", RunHudParts);
			Register("UI/phone/RunHUD@phone", RunHudParts);
			Resources.RegisterPrefab("UI/tablet/RunHUD", RunHud);
			Resources.RegisterPrefab("UI/phone/RunHUD@phone", RunHud);
			Resources.RegisterPrefab("UI/tablet/ExitLocation", ExitLocation);
			Resources.RegisterPrefab("UI/phone/ExitLocation@phone", ExitLocation);
			CutScenes.Clear();
			Resources.AddLoader(CutScene);
			Sounds.Clear();
			Resources.AddLoader(Sound);
			foreach (KeyValuePair<string, string[]> prefab in Others)
			{
				Register(prefab.Key, prefab.Value);
			}
			RegisterRun();
			RegisterMap();
			RegisterMeta();
			RegisterInfoWindows();
			Resources.RegisterPathType("StreamingAssets/images/", typeof(Texture2D));
			Resources.RegisterPrefab("UI/tablet/Home", Home);
			Resources.RegisterPrefab("UI/phone/Home@phone", Home);
			Resources.RegisterPrefab("UI/tablet/EnterNamePvP", EnterNamePvP);
			Resources.RegisterPrefab("UI/phone/EnterNamePvP@phone", EnterNamePvP);
			Resources.RegisterPrefab("UI/tablet/RatingPVPWindow", RatingPvP);
			Resources.RegisterPrefab("UI/phone/RatingPVPWindow@phone", RatingPvP);
			Resources.RegisterPrefab("UI/tablet/EnterPVP", EnterPvP);
			Resources.RegisterPrefab("UI/phone/EnterPVP@phone", EnterPvP);
			Resources.RegisterPrefab("UI/tablet/HolidayEventWindow", HolidayEvent);
			Resources.RegisterPrefab("UI/phone/HolidayEventWindow@phone", HolidayEvent);
			Resources.RegisterPrefab("UI/tablet/BackupListWindow", BackupList);
			Resources.RegisterPrefab("UI/phone/BackupListWindow@phone", BackupList);
			Resources.RegisterPrefab("UI/tablet/Dialog2D", Dialog2DPrefab);
			Resources.RegisterPrefab("UI/phone/Dialog2D@phone", Dialog2DPrefab);
			Resources.RegisterPrefab("UI/tablet/Dialog3D", Dialog3DPrefab);
			Resources.RegisterPrefab("UI/phone/Dialog3D@phone", Dialog3DPrefab);
		}

		/// <summary>
		/// The in-run dialog: the shutters (no tween of their own, so they open and close at once),
		/// the tap catcher, the skip button, the TV next button, and the two speakers with their
		/// picture and line.
		/// </summary>
		private static void Dialog3DPrefab(GameObject prefab)
		{
			Window(prefab);
			Dialog3D dialog = prefab.GetComponent<Dialog3D>();
			dialog.ShuttersAnimation = Child(prefab, "shutters", "UIPlayTween").GetComponent<UIPlayTween>();
			dialog.BottomShutter = Child(dialog.ShuttersAnimation.gameObject, "bottomShutter", "UISprite", "TweenPosition").GetComponent<UIWidget>();
			dialog.clickCacher = Child(prefab, "clickCacher", "UIWidget", "BoxCollider", "UIButton").GetComponent<UIButton>();
			dialog.clickCacher.onClick.Add(new EventDelegate(dialog, "OnClickCacherTouch"));
			Button(prefab, "skipButton", dialog, "SkipAll", out dialog.SkipButtonLabel);
			dialog.DialogSkipText = Child(prefab, "skipText", "UILabel").GetComponent<UILabel>();
			dialog.btnNext = Button(prefab, "btnNext", dialog, "OnClickCacherTouch", out dialog.btnNextLabel).gameObject;
			AddScripts(dialog.btnNext, "FrameSelection");
			dialog.PrepareToStart = Child(prefab, "prepareToStart", "UIWidget").GetComponent<UIWidget>();
			dialog.StartCounter = Child(dialog.PrepareToStart.gameObject, "startCounter", "UILabel").GetComponent<UILabel>();
			foreach (string side in new[] { "leftNpc", "rightNpc" })
			{
				Dialog3DNpc npc = Child(prefab, side, "Dialog3DNpc").GetComponent<Dialog3DNpc>();
				npc.npcImage = Child(npc.gameObject, "npcImage", "UITexture").GetComponent<UITexture>();
				npc.npcText = Child(npc.gameObject, "npcText", "UILabel").GetComponent<UILabel>();
				npc.npcText.width = 400;
				if (side == "leftNpc")
				{
					dialog.LeftNpc = npc;
				}
				else
				{
					dialog.RightNpc = npc;
				}
			}
		}

		/// <summary>
		/// The story dialog: the opening tween whose end lets taps through, the tap catcher that
		/// steps the lines, the skip button, and the speech bubble with its fade and two tails.
		/// </summary>
		private static void Dialog2DPrefab(GameObject prefab)
		{
			Window(prefab);
			Dialog2D dialog = prefab.GetComponent<Dialog2D>();
			AddScripts(prefab, "UIPlayTween");
			prefab.GetComponent<UIPlayTween>().onFinished.Add(new EventDelegate(dialog, "OnFinishStartTween"));
			dialog.clickCacher = Child(prefab, "clickCacher", "BoxCollider", "UIButton").GetComponent<BoxCollider>();
			dialog.clickCacher.GetComponent<UIButton>().onClick.Add(new EventDelegate(dialog, "OnClickCacherTouch"));
			dialog.skipButton = Child(prefab, "skipButton", "UISprite", "BoxCollider", "D2DSkipButton").GetComponent<D2DSkipButton>();
			dialog.skipButtonLabel = Child(dialog.skipButton.gameObject, "Label", "UILabel").GetComponent<UILabel>();
			dialog.speechBubble = Child(prefab, "speechBubble", "UISprite", "TweenAlpha", "D2DSpeechBubble").GetComponent<D2DSpeechBubble>();
			dialog.speechBubble.tweenAlpa = dialog.speechBubble.GetComponent<TweenAlpha>();
			dialog.speechBubble.speechText = Child(dialog.speechBubble.gameObject, "speechText", "UILabel").GetComponent<UILabel>();
			dialog.speechBubble.leftTail = Child(dialog.speechBubble.gameObject, "leftTail", "UISprite");
			dialog.speechBubble.rightTail = Child(dialog.speechBubble.gameObject, "rightTail", "UISprite");
		}

		/// <summary>
		/// The backup list: the skip button and the hidden row template with its restore button.
		/// </summary>
		private static void BackupList(GameObject prefab)
		{
			Window(prefab);
			BackupListWindow window = prefab.GetComponent<BackupListWindow>();
			Button(prefab, "BtnSkip", window, "ExitCallback", out window.skipLabel);
			window.backupItem = Child(prefab, "BackupItem", "BackupItem");
			BackupItem item = window.backupItem.GetComponent<BackupItem>();
			Button(window.backupItem, "BtnRestore", item, "RestoreButtonCallback", out item.restoreButtonLabel);
			window.backupItem.SetActive(false);
		}

		/// <summary>
		/// The PvP name window: the name input and the OK button.
		/// </summary>
		private static void EnterNamePvP(GameObject prefab)
		{
			Window(prefab);
			EnterPvPNameWindow window = prefab.GetComponent<EnterPvPNameWindow>();
			window.inputName = Child(prefab, "InputName", "UILabel", "UIInput").GetComponent<UIInput>();
			window.okButton = Button(prefab, "BtnOk", window, "OnButtonOkClick", out window.buttonLabel).gameObject;
		}

		/// <summary>
		/// The PvP rating: the rob, battle log and close buttons.
		/// </summary>
		private static void RatingPvP(GameObject prefab)
		{
			Window(prefab);
			RatingPVPWindow window = prefab.GetComponent<RatingPVPWindow>();
			UILabel label;
			window.robButton = Button(prefab, "BtnRob", window, "OnRobClick", out label);
			Button(prefab, "BtnLog", window, "OnLogClick", out label);
			Button(prefab, "BtnClose", window, "OnCloseClick", out label);
		}

		/// <summary>
		/// The window before a robbery: start, change opponent and close buttons, the enemy's picture, the background fitted to the frame and the template of the need and reward rows, the loading bar.
		/// </summary>
		private static void EnterPvP(GameObject prefab)
		{
			Window(prefab);
			EnterPVPWindow window = prefab.GetComponent<EnterPVPWindow>();
			window.startButtonWidget = Button(prefab, "BtnStart", window, "OnStartButton", out window.btnStartLabel);
			window.startButton = (UISprite)window.startButtonWidget;
			Button(prefab, "BtnChange", window, "OnChangeBtn", out window.changeBtnLabel);
			window.closeButtonWidget = Button(prefab, "BtnClose", window, "OnCloseBtn", out window.closeButtonLabel);
			window.closeButton = (UISprite)window.closeButtonWidget;
			window.equipEnemyRT = Child(prefab, "EquipEnemyRT", "UITexture", "EquipmentHeroRT").GetComponent<EquipmentHeroRT>();
			window.backgroundImage = Child(prefab, "Background", "UITexture").GetComponent<UIWidget>();
			window.backgroundImage.bottomAnchor.target = Child(prefab, "Frame", "UIWidget").transform;
			window.scrollElement = Child(prefab, "ScrollElement", "UIWidget", "EnterPVPScrollElement");
			window.scrollElement.SetActive(false);
			window.enterLocationProgressBar = Child(prefab, "ProgressBar", "EnterLocationProgressBar").GetComponent<EnterLocationProgressBar>();
			window.enterLocationProgressBar.enterPVPWindow = window;
			window.enterLocationProgressBar.enterLocationHUD = Missing<EnterLocationHUD>();
		}

		/// <summary>
		/// The holiday event window: the event card with three step slots (buy and find buttons),
		/// three reward slots and the take-reward button, the hero picture and the close button.
		/// </summary>
		private static void HolidayEvent(GameObject prefab)
		{
			Window(prefab);
			HolidayEventWindow window = prefab.GetComponent<HolidayEventWindow>();
			window.heroRT = Child(prefab, "HeroRT", "UITexture", "EquipmentHeroRT").GetComponent<EquipmentHeroRT>();
			HolidayEventSlot slot = Child(prefab, "EventSlot", "HolidayEventSlot").GetComponent<HolidayEventSlot>();
			window.eventSlot = slot;
			slot.eventSlots = new EventStepSlot[3];
			slot.rewardSlots = new HolidayEventRewardSlot[3];
			for (int i = 0; i < 3; i++)
			{
				EventStepSlot step = Child(slot.gameObject, "Step" + (i + 1), "UIWidget", "EventStepSlot").GetComponent<EventStepSlot>();
				step.buttonBuy = Button(step.gameObject, "BtnBuy", step, "OnButtonBuy", out step.buttonBuyLabel).GetComponent<UIButton>();
				step.buttonFind = Button(step.gameObject, "BtnFind", step, "OnButtonFind", out step.buttonFindLabel).GetComponent<UIButton>();
				step.gameObject.SetActive(false);
				slot.eventSlots[i] = step;
				slot.rewardSlots[i] = Child(slot.gameObject, "Reward" + (i + 1), "UIWidget", "HolidayEventRewardSlot").GetComponent<HolidayEventRewardSlot>();
				slot.rewardSlots[i].gameObject.SetActive(false);
			}
			slot.slotReward = (UISprite)Button(slot.gameObject, "BtnTakeReward", slot, "OnRewardClick", out slot.buttonRewardLabel);
			Nest(window, prefab, "slotEmptyEvent", "slotEmptyTitle", "slotEmptyDescription");
			window.slotEmptyEvent.gameObject.SetActive(false);
			UILabel label;
			Button(prefab, "BtnClose", window, "Hide", out label);
		}

		/// <summary>
		/// The house window: four floor tabs, the card list (rows of three cards, each card with its
		/// buy, unlock and upgrade buttons), the card's upgrade panel (fading in, hidden), the floor
		/// upgrade, enter and close buttons.
		/// </summary>
		private static void Home(GameObject prefab)
		{
			Window(prefab);
			HomeWindow window = prefab.GetComponent<HomeWindow>();
			UILabel label;
			window.tabs = Child(prefab, "Tabs", "EquipmentTabs").GetComponent<EquipmentTabs>();
			window.tabs.tabs = new EquipmentTab[4];
			for (int i = 0; i < 4; i++)
			{
				GameObject tab = Button(window.tabs.gameObject, "Tab" + (i + 1), window, "OnTab" + (i + 1) + "Select", out label).gameObject;
				window.tabs.tabs[i] = tab.AddComponent<EquipmentTab>();
				window.tabs.tabs[i].tabName = label;
			}
			window.upgradeButton = (UISprite)Button(prefab, "BtnUpgradeFloor", window, "OnUpgradeFloorClick", out window.upgradeBtnLabel);
			window.upgradeButtonArea = window.upgradeButton;
			window.CloseButton = (UISprite)Button(prefab, "BtnClose", window, "OnExitClick", out label);
			Button(prefab, "BtnEnterHome", window, "OnEnterHomeClick", out window.btnEnterHomeButtonLabel);
			window.picker = Child(prefab, "Picker", "HomeScrollPicker").GetComponent<HomeScrollPicker>();
			window.picker._widgets = new UIWidget[3];
			for (int row = 0; row < 3; row++)
			{
				GameObject widget = Child(window.picker.gameObject, "Row" + (row + 1), "UIWidget", "HomeScrollItemContainer");
				window.picker._widgets[row] = widget.GetComponent<UIWidget>();
				HomeScrollItemContainer container = widget.GetComponent<HomeScrollItemContainer>();
				container.items = new List<HomeScrollItem>();
				for (int i = 0; i < 3; i++)
				{
					HomeScrollItem item = Child(container.gameObject, "Card" + (i + 1), "UIWidget", "HomeScrollItem").GetComponent<HomeScrollItem>();
					item.homeWindow = window;
					GameObject face = Child(item.gameObject, "Face", "UIWidget");
					item.slotNotEmpty = face.GetComponent<UIWidget>();
					item.slotBack = Child(item.gameObject, "Back", "UIWidget").GetComponent<UIWidget>();
					item.btnBuyNormal = (UISprite)Button(face, "BtnBuy", item, "OnBuyBtnClick", out item.btnBuyNormalLabel);
					item.btnUnlock = (UISprite)Button(face, "BtnUnlock", item, "OnBuyBtnClick", out item.btnUnlockLabel);
					item.btnUpgrade = (UISprite)Button(face, "BtnUpgrade", item, "OnUpgradeBtnClick", out item.btnUpgradeLabel);
					item.btnUpgradeArea = item.btnUpgrade;
					Nest(item, face, "btnBuyReal", "btnBuyRealLabel");
					Nest(item, face, "bannerBuyNormal", "bannerBuyNormalLabel");
					Nest(item, face, "bannerBuyReal", "bannerBuyRealLabel");
					// the upgrade's level lock on its button, hidden with it in the shop's view and at
					// the last grade
					Nest(item, item.btnUpgrade.gameObject, "bannerUpgradeLocked", "bannerUpgradeLockedLabel");
					Nest(item, face, "btnUnlock", "btnUnlockValue", "btnUnlockIcon");
					Nest(item, face, "price", "priceLabel", "priceValue", "priceIcon");
					Nest(item, face, "ribbonLocked", "ribbonLockedLabel");
					Nest(item, face, "bannerLockedCard", "bannerLockedCardLabel", "bannerLockedCardValueLabel", "bannerLockedCardStar", "bannerLockedCardStarLabel");
					Nest(item, face, "ribbonNew", "ribbonNewLabel");
					Nest(item, face, "upgraded", "upgradedLabel");
					Nest(item, face, "gradeProgressContainer", "gradeProgressSprite", "upgradeLevelLabel");
					GameObject back = item.slotBack.gameObject;
					Nest(item, back, "btnBuyNormalBack", "btnBuyNormalLabelBack");
					Nest(item, back, "btnBuyRealBack", "btnBuyRealLabelBack");
					Nest(item, back, "bannerBuyNormalBack", "bannerBuyNormalLabelBack");
					Nest(item, back, "bannerBuyRealBack", "bannerBuyRealLabelBack");
					Nest(item, back, "btnUpgradeBack", "btnUpgradeLabelBack");
					Nest(item, item.btnUpgradeBack.gameObject, "bannerUpgradeLockedBack", "bannerUpgradeLockedLabelBack");
					Nest(item, back, "ribbonLockedBack", "ribbonLockedLabelBack");
					Nest(item, back, "btnUnlockBack", "btnUnlockLabelBack", "btnUnlockValueBack", "btnUnlockIconBack");
					Nest(item, back, "bannerLockedCardBack", "bannerLockedCardLabelBack", "bannerLockedCardStarLabelBack", "bannerLockedCardStarsBack");
					Nest(item, back, "upgradedBack", "upgradedLabelBack");
					// the card's other parts on its face, or on its back for the back side's own
					EngineLoop.FillSerializedFields(item.gameObject);
					foreach (Transform part in item.GetComponentsInChildren<Transform>(true))
					{
						if (part.parent == item.transform && part.name != "slotEmpty" && part != face.transform && part != item.slotBack.transform)
						{
							part.parent = part.name.EndsWith("Back") ? item.slotBack.transform : face.transform;
						}
					}
					container.items.Add(item);
				}
			}
			window.picker.itemPrefab = window.picker._widgets[0];
			window.homeCardUpgradePanel = Child(prefab, "CardUpgradePanel", "UIWidget", "TweenAlpha", "HouseCardUpgradePanel").GetComponent<HouseCardUpgradePanel>();
			window.homeCardUpgradePanel.closeButton = Button(window.homeCardUpgradePanel.gameObject, "BtnClose", window.homeCardUpgradePanel, "OnExitClick", out label).GetComponent<UIButton>();
			window.homeCardUpgradePanel.gameObject.SetActive(false);
		}

		/// <summary>
		/// The info window kinds InfoWindow.Show loads for a window code, with the handler of the
		/// main button and of the second one (none for a one-button window).
		/// </summary>
		private static readonly string[,] InfoWindows =
		{
			{ "InfoWindowNpcOneBtn", "OnOkButton", null },
			{ "InfoWindowNpcTwoBtn", "OnOkButton", "OnCancelButton" },
			{ "InfoWindowItem", "OnOkButton", null },
			{ "InfoWindowItemBuy", "OnBuyButton", null },
			{ "InfoWindowItemBuyTwoButton", "OnOkButton", "OnRightButton" },
			{ "InfoWindowRerollQuestBuy", "OnBuyButton", null },
			{ "InfoWindowPvpLock", "OnOkButton", null },
		};

		private static void RegisterInfoWindows()
		{
			Resources.RegisterPrefab("UI/tablet/Settings", SettingsPrefab);
			Resources.RegisterPrefab("UI/phone/Settings@phone", SettingsPrefab);
			Resources.RegisterPrefab("UI/tablet/Spinner", SpinnerPrefab);
			Resources.RegisterPrefab("UI/phone/Spinner@phone", SpinnerPrefab);
			Resources.RegisterPrefab("UI/tablet/RunWndSimple", RetryPrefab);
			Resources.RegisterPrefab("UI/phone/RunWndSimple@phone", RetryPrefab);
			Resources.RegisterPrefab("UI/tablet/RunWndPauseBuy", PausePrefab);
			Resources.RegisterPrefab("UI/phone/RunWndPauseBuy@phone", PausePrefab);
			for (int i = 0; i < InfoWindows.GetLength(0); i++)
			{
				string ok = InfoWindows[i, 1];
				string right = InfoWindows[i, 2];
				bool buy = InfoWindows[i, 0].Contains("Buy");
				Action<GameObject> setup = prefab => InfoWindowPrefab(prefab, ok, right, buy);
				Register("UI/tablet/" + InfoWindows[i, 0], "InfoWindow");
				Register("UI/phone/" + InfoWindows[i, 0] + "@phone", "InfoWindow");
				Resources.RegisterPrefab("UI/tablet/" + InfoWindows[i, 0], setup);
				Resources.RegisterPrefab("UI/phone/" + InfoWindows[i, 0] + "@phone", setup);
			}
		}

		/// <summary>
		/// The spinner: its cancel button with the label, which cancels the command it waits for.
		/// </summary>
		private static void SpinnerPrefab(GameObject prefab)
		{
			Window(prefab);
			SpinnerWindow window = prefab.GetComponent<SpinnerWindow>();
			window.cancelButton = Button(prefab, "BtnCancel", window, "CancelCommand", out window.cancelButtonLabel).GetComponent<UISprite>();
		}

		/// <summary>
		/// The window after a death in a run: retry (for energy, or stars in PvP), revive for
		/// gems and leave the level, each button with its label.
		/// </summary>
		private static void RetryPrefab(GameObject prefab)
		{
			Window(prefab);
			RunWndSimple window = prefab.GetComponent<RunWndSimple>();
			window.buttonRetry = Button(prefab, "BtnRetry", window, "OnBtnRetryClick", out window.btnRetryLabel);
			window.btnRessurect = Button(prefab, "BtnRessurect", window, "OnBtnRessurectClick", out window.btnRessurectLabel).GetComponent<UISprite>();
			Button(prefab, "BtnExit", window, "OnBtnExitClick", out window.btnExitLabel);
		}

		/// <summary>
		/// The run's pause window: the exit, continue and add-money buttons with their labels, the
		/// counter before the run goes on, and the four shop items under the shop panel, each with
		/// its buy, use, cancel and info buttons.
		/// </summary>
		private static void PausePrefab(GameObject prefab)
		{
			Window(prefab);
			RunWndPauseBuy window = prefab.GetComponent<RunWndPauseBuy>();
			window.btnExit = Button(prefab, "BtnExit", window, "OnExitClick", out window.btnExitLabel).gameObject;
			Button(prefab, "BtnContinue", window, "OnContinueClick", out window.btnContinueLabel);
			Button(prefab, "BtnAdd", window, "OnBtnAddClick", out window.btnAddLabel);
			window.startCounter = Child(prefab, "startCounter", "UILabel", "TweenAlpha", "TweenScale").GetComponent<UILabel>();
			window.shopItems = Child(prefab, "shopItems");
			window.items = new List<RunWndPauseBuyItem>();
			for (int i = 0; i < 4; i++)
			{
				RunWndPauseBuyItem item = Child(window.shopItems, "item" + i, "RunWndPauseBuyItem").GetComponent<RunWndPauseBuyItem>();
				item.btnBuyContainer = Button(item.gameObject, "BtnBuy", item, "OnBtnBuyClick", out item.btnBuyLabel).gameObject;
				item.priceGold = Child(item.btnBuyContainer, "priceGold");
				item.priceGoldValue = Child(item.priceGold, "Value", "UILabel").GetComponent<UILabel>();
				item.priceDiamonds = Child(item.btnBuyContainer, "priceDiamonds");
				item.priceDiamondsValue = Child(item.priceDiamonds, "Value", "UILabel").GetComponent<UILabel>();
				item.priceReal = Child(item.btnBuyContainer, "priceReal");
				item.priceRealValue = Child(item.priceReal, "Value", "UILabel").GetComponent<UILabel>();
				item.btnUseContainer = Button(item.gameObject, "BtnUse", item, "OnBtnUseClick", out item.btnUseLabel).gameObject;
				item.btnUseItemCount = Child(item.btnUseContainer, "Count", "UILabel").GetComponent<UILabel>();
				item.btnCancelContainer = Button(item.gameObject, "BtnCancel", item, "OnBtnCancelClick", out item.btnCancelLabel).gameObject;
				item.btnCancelItemCount = Child(item.btnCancelContainer, "Count", "UILabel").GetComponent<UILabel>();
				item.description = Child(item.gameObject, "description", "UIWidget").GetComponent<UIWidget>();
				item.descriptionText = Child(item.description.gameObject, "Text", "UILabel").GetComponent<UILabel>();
				item.btnInfo = Button(item.gameObject, "BtnInfo", item, "OnBtnInfoClick", out _).gameObject;
				window.items.Add(item);
			}
		}

		/// <summary>
		/// The settings window: a switch button for music, sound, mask, blood and score, a volume
		/// button for music and sound, each with its label, and the close button.
		/// </summary>
		private static void SettingsPrefab(GameObject prefab)
		{
			Window(prefab);
			Settings window = prefab.GetComponent<Settings>();
			Button(prefab, "BtnMusic", window, "OnMusicClick", out window.musicLabel);
			Button(prefab, "BtnSound", window, "OnSoundClick", out window.soundLabel);
			Button(prefab, "BtnMask", window, "OnMaskClick", out window.maskLabel);
			Button(prefab, "BtnBlood", window, "OnBloodClick", out window.bloodLabel);
			Button(prefab, "BtnMusicVolume", window, "OnMusicVolumeClick", out window.musicVolumeLabel);
			Button(prefab, "BtnSoundVolume", window, "OnSoundVolumeClick", out window.soundVolumeLabel);
			Button(prefab, "BtnScore", window, "OnScoreClick", out window.scoreLabel);
			UILabel label;
			Button(prefab, "BtnClose", window, "OnCloseClick", out label);
		}

		/// <summary>
		/// An info window: its labels, the main button (OK or buy) with its label, the second
		/// button where the kind has one, the close cross, and the add-money button of the buy
		/// kinds.
		/// </summary>
		private static void InfoWindowPrefab(GameObject prefab, string ok, string right, bool buy)
		{
			Window(prefab);
			InfoWindow window = prefab.GetComponent<InfoWindow>();
			window.headerLabel = Child(prefab, "Header", "UILabel").GetComponent<UILabel>();
			window.descriptionLabel = Child(prefab, "Description", "UILabel").GetComponent<UILabel>();
			window.okButton = Button(prefab, "BtnOk", window, ok, out window.okLabel).GetComponent<UIButton>();
			if (right != null)
			{
				window.rightButton = Button(prefab, "BtnRight", window, right, out window.rightBtnLabel).GetComponent<UIButton>();
			}
			UILabel label;
			window.closeButton = Button(prefab, "BtnClose", window, "OnExitButton", out label).GetComponent<UIButton>();
			if (buy)
			{
				Button(prefab, "BtnAdd", window, "OnAddClick", out window.addBtnLabel);
				window.itemHolder = Child(prefab, "ItemImage", "UITexture").GetComponent<UITexture>();
				window.itemBackground = Child(prefab, "ItemBackground", "UISprite").GetComponent<UISprite>();
				window.itemName = Child(prefab, "ItemName", "UILabel").GetComponent<UILabel>();
				window.itemNameBackground = Child(prefab, "ItemNameBackground", "UISprite").GetComponent<UISprite>();
				window.priceLabel = Child(prefab, "Price", "UILabel").GetComponent<UILabel>();
				window.priceGoldIcon = Child(prefab, "PriceGold", "UISprite").GetComponent<UISprite>();
				window.priceRubyIcon = Child(prefab, "PriceRuby", "UISprite").GetComponent<UISprite>();
			}
		}

		/// <summary>
		/// A window that waits for no game event (the inspector's DEFAULT_UNUSED), so that Show
		/// queues it at once. A window with a setup of its own calls this from it.
		/// </summary>
		private static void Window(GameObject prefab)
		{
			foreach (BaseWindow2 window in prefab.GetComponents<BaseWindow2>())
			{
				window.windowParams.inEvent = GameEvent.DEFAULT_UNUSED;
			}
		}

		/// <summary>
		/// The run's prefabs: the heroes MazeGenerator loads, and the level pieces the catalogue's
		/// prefab rows name (folder "Resources/X/" and file "Y.prefab" load as "X/Y").
		/// </summary>
		private static void RegisterRun()
		{
			foreach (string hero in new[] { "PC/Hero/Prefabs/MaleHero7_1", "PC/Hero/Prefabs/FemaleHero1_1" })
			{
				Resources.RegisterBuiltPrefab(hero, Hero);
			}
			Register("PC/Weapon/Melee/Sword/Prefabs/Sword", "BaseMeleeWeapon");
			Register("PC/Weapon/Distance/Crossbow/Prefabs/Crossbow", "BaseDistanceWeapon");
			Resources.RegisterPrefab("PC/Weapon/Distance/Crossbow/Prefabs/Crossbow", Crossbow);
			Register("PC/Weapon/Distance/Shells/Bolt/Prefabs/Bolt", "CrossbowArrow");
			Register("PC/Weapon/Distance/Shells/CrossbowArrow/Prefabs/CrossbowArrow", "CrossbowArrow");
			Resources.RegisterPrefab("PC/Weapon/Distance/Shells/CrossbowArrow/Prefabs/CrossbowArrow", Shell);
			Resources.RegisterBuiltPrefab("Objects/Barrel", Barrel);
			Resources.RegisterPrefab("Objects/AmuletDrop", AmuletDrop);
			Resources.RegisterPrefab("Objects/CollectItem", CollectItem);
			Resources.RegisterBuiltPrefab("Enemies/Rat", Rat);
			Resources.RegisterBuiltPrefab("Enemies/Guard", Guard);
			Resources.RegisterBuiltPrefab("Objects/Gate", Gate);
			Register("Enemies/MOBFloorPlane", "MOBFloorPlane");
			Register("Enemies/MOBHealthBar", "MOBHealthBar");
			Resources.RegisterPrefab("Halls/Hall1", ForestHall);
			Resources.RegisterPrefab("Halls/FinalGate", FinalGate);
			Resources.RegisterBuiltPrefab("Halls/HallCorner", CornerHall);
			Resources.RegisterBuiltPrefab("Halls/HallCrossGate", GateHall);
			Resources.RegisterBuiltPrefab("Halls/HallCrossBar", CrossBarHall);
			Resources.RegisterBuiltPrefab("Halls/HallTraps", TrapHall);
			Resources.RegisterBuiltPrefab("Objects/TrapDragon", Dragon);
			Resources.RegisterBuiltPrefab("Objects/BarrelWithRedMana", RedManaBarrel);
			Resources.RegisterBuiltPrefab("Objects/Cash", Cash);
			Resources.RegisterBuiltPrefab("Objects/ManaDot", ManaDot);
			Resources.RegisterBuiltPrefab("Objects/TutorialGesture", Gesture);
			Register("Halls/FinalGate", "AudioPointer", "HallFinalGateOpen");
			Resources.RegisterPrefab("Locations/Items/Active/CinematicScenes/Tricks/Prefabs/TrickActivator", TrickActivator);
			Resources.RegisterPathType("Locations/Items/Active/CinematicScenes/Tricks/Texures/", typeof(Texture2D));
			Resources.RegisterPrefab("Objects/ArrowQTE", ArrowQte);
			Resources.RegisterPrefab("Objects/UniversalTrick", UniversalTrick);
			Resources.RegisterPrefab("Objects/UniversalMOBTrick", UniversalTrick);
			Resources.RegisterAsset("Cinematics/spin/spin", new TextAsset(
				"<cinematic><objects><obj name=\"[PC]\"/></objects>" +
				"<actions><obj name=\"start\" id=\"0\"/><obj name=\"strike\" id=\"1\"/><obj name=\"win\" id=\"2\"/><obj name=\"fall\" id=\"3\"/></actions>" +
				"<rounds><round id=\"0\"><animation name=\"start\" next=\"strike\"/>" +
				"<animation name=\"strike\"><qte name=\"Arrow\" time=\"0.2\" duration=\"2\" time_scale=\"0.5\" direction=\"270\" success=\"win\" fail=\"fall\"/></animation>" +
				"<animation name=\"win\" win=\"1\" next=\"[EXIT]\"/><animation name=\"fall\" next=\"[EXIT]\"/></round></rounds></cinematic>"));
			// the combat tricks: their strike fells the enemy they are played on ([SELF])
			foreach (string combat in new[] { "regen", "rage_attack" })
			{
				Resources.RegisterAsset("Cinematics/" + combat + "/" + combat, new TextAsset(
					"<cinematic><objects><obj name=\"[PC]\"/><obj name=\"[SELF]\"/></objects><actions><obj name=\"strike\" id=\"0\"/></actions>" +
					"<rounds><round id=\"0\"><animation name=\"strike\" win=\"1\" next=\"[EXIT]\">" +
					"<event name=\"OnMOBKill\" time=\"0.1\" target=\"[SELF]\" params=\"true\"/></animation></round></rounds></cinematic>"));
			}
		}

		/// <summary>
		/// The pooled trick a trap or an enemy places: the cinematic on the root, the trick zone and
		/// the burning track along it, with the cell templates the track clones for each band.
		/// </summary>
		private static void UniversalTrick(GameObject root)
		{
			GameObject zone = Child(root, "TrickActivator");
			TrickActivator(zone);
			UnityEngine.Object.DestroyImmediate(zone.GetComponent<CinematicManager>());
			AddScripts(root, "CinematicManager");
			CinematicManager cinematic = root.GetComponent<CinematicManager>();
			cinematic.CinematicName = "jump_over";
			cinematic.cameraController = Missing<CameraController>();
			cinematic.PlayerAnimator = Missing<Animator>();
			// The track lays its cells along its own Z, turned onto the zone's X.
			GameObject track = Child(root, "UniversalTrick", "CinematicTrack");
			track.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
			Component script = track.GetComponent("CinematicTrack");
			Scenes.Set(script, "gestureActivator", zone.GetComponent<CinematicScoreGestureActivator>());
			Scenes.Set(script, "boxCollider", zone.GetComponent<BoxCollider>());
			GameObject[] normal = new GameObject[3];
			GameObject[] burning = new GameObject[3];
			GameObject[] zoneFx = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				normal[i] = Child(track, "Cell" + i, "MeshRenderer");
				burning[i] = Child(track, "BurningCell" + i, "ParticleSystem", "MeshRenderer");
				zoneFx[i] = Child(track, "ZoneFx" + i, "ParticleSystem", "MeshRenderer");
			}
			Scenes.Set(script, "normalCell", normal);
			Scenes.Set(script, "burningCell", burning);
			Scenes.Set(script, "zoneBurningFx", zoneFx);
			Scenes.Set(script, "defaultBurningFx", Child(track, "BurningFx", "ParticleSystem", "MeshRenderer"));
			Scenes.Set(script, "trickSword", Child(track, "TrickSword", "MeshRenderer").renderer);
			Scenes.Set(script, "normalTexture", new Texture2D(64, 64));
			Scenes.Set(script, "disabledTexture", new Texture2D(64, 64));
		}

		/// <summary>
		/// The arrow of a QTE: the quad it draws with the start, success and fail materials.
		/// </summary>
		private static void ArrowQte(GameObject arrow)
		{
			AddScripts(arrow, "MeshFilter", "MeshRenderer", "ArrowQTEBehaviour");
			ArrowQTEBehaviour behaviour = arrow.GetComponent<ArrowQTEBehaviour>();
			behaviour.StartMaterial = new Material((Shader)null);
			behaviour.StartMaterial.mainTexture = new Texture2D(128, 128);
			behaviour.SuccessMaterial = new Material(behaviour.StartMaterial);
			behaviour.FailMaterial = new Material(behaviour.StartMaterial);
		}

		/// <summary>
		/// A trick zone: its collider across the track, three scoring bands with their captions and
		/// colours, and the planes that show whether the trick is open.
		/// </summary>
		private static void TrickActivator(GameObject zone)
		{
			AddScripts(zone, "BoxCollider", "CinematicManager", "CinematicScoreGestureActivator");
			zone.GetComponent<BoxCollider>().size = new Vector3(10f, 2f, 4f);
			CinematicScoreGestureActivator activator = zone.GetComponent<CinematicScoreGestureActivator>();
			activator.ZoneList = new ActivatorZone[3];
			string[] captions = { "Good! %score%", "Perfect! %score%", "Excellent! %score%" };
			for (int i = 0; i < activator.ZoneList.Length; i++)
			{
				activator.ZoneList[i] = new ActivatorZone();
				activator.ZoneList[i].Length = i == 1 ? 40f : 30f;
				activator.ZoneList[i].Penalty = 0.5f - 0.25f * i;
				activator.ZoneList[i].Caption = captions[i];
			}
			activator.FailCaption = "Missed!";
			activator.scoreTextColor = new[] { Color.white, Color.yellow, Color.red };
			activator.FloorPlane = Child(zone, "FloorPlane", "MeshRenderer");
			activator.BackgroundPlane = Child(zone, "BackgroundPlane", "MeshRenderer");
			activator.TrickPlane = Child(zone, "TrickPlane", "MeshRenderer");
			activator.ActivateEmitter = new GameObject[0];
			CinematicManager cinematic = zone.GetComponent<CinematicManager>();
			cinematic.CinematicName = "jump_over";
			cinematic.cameraController = Missing<CameraController>();
			cinematic.PlayerAnimator = Missing<Animator>();
			activator.tutorialGesture = Missing<TutorialGesture>();
		}

		/// <summary>
		/// The hero: the motor, input and animation with the parts they take off the hero, its
		/// checkers as children, the run speeds of the inspector (by MovementType) and the eagle
		/// form, hidden.
		/// </summary>
		private static void Hero(GameObject hero)
		{
			hero.tag = "Player";
			AddScripts(hero, "CharacterController", "Animator", "AudioPointer", "PlayerBuffsContainer", "PlayerEffectPoints", "PlayerPuppetMaterials",
				"MeleeWeaponControl", "DistanceWeaponControl", "PlayerTrickManager", "BattleItemsManager", "PlayerAnimation", "PlayerInput", "PlayerMotor");
			Child(hero, "CheckForNearEnemies", "SphereCollider", "CheckForNearEnemies");
			Child(hero, "ColliderForFarEnemy", "SphereCollider", "CheckForFarEnemies");
			// The lane mark that a guard's floor plane follows.
			Child(hero, "ColliderForEnemy");
			Child(hero, "CheckForScoreItems", "SphereCollider", "CheckForScoreItems");
			Child(hero, "SideDamageCheckerLeft", "BoxCollider", "SideDamageChecker");
			Child(hero, "SideDamageCheckerRight", "BoxCollider", "SideDamageChecker");
			SoundNames(Child(hero, "DamageForwardEnemy", "BoxCollider", "AudioPointer", "DamageForwardEnemy"), "SwordHit");
			SoundNames(hero, "Step", "Step2", "StepWater", "StepWater2", "StepWood", "StepWood2", "StepStone", "StepStone2", "JumpEnd", "Strafe",
				"JumpMiddle", "JumpBig", "SwordAttack", "SubRoll", "SubRollTurn", "Damage", "DamageVoice", "Dead", "MagnetLoop", "ShieldLoop",
				"InvulnerabilityLoop", "BulletTime", "UseHealthPotion", "Dagger_Throw", "Bomb_Throw", "GetCoin");
			GameObject eagle = Child(hero, "Eagle", "Animator", "Eagle");
			eagle.SetActive(false);
			PlayerMotor motor = hero.GetComponent<PlayerMotor>();
			motor.Speeds = new float[] { 0f, 0f, 2f, 4f, 10f, 14f };
			motor.gravityAcceleration = 30f;
			motor.Eagle = eagle;
			motor.CinematicFollowObject = Child(hero, "CinematicFollowObject");
			PlayerTrickFlame flame = Child(hero, "TrickFlame", "PlayerTrickFlame").GetComponent<PlayerTrickFlame>();
			flame.Flames = new[] { Child(flame.gameObject, "Flame0"), Child(flame.gameObject, "Flame1"), Child(flame.gameObject, "Flame2") };
			motor.DustObject = (GameObject)Resources.Load("Effects/Dust");
			motor.WaterObject = (GameObject)Resources.Load("Effects/Water");
			PlayerPuppetMaterials materials = hero.GetComponent<PlayerPuppetMaterials>();
			materials.MaterialSet = new PlayerMatSet[5];
			for (int i = 0; i < materials.MaterialSet.Length; i++)
			{
				materials.MaterialSet[i] = new PlayerMatSet();
				materials.MaterialSet[i].Name = (PlayerMatSetType)i;
				materials.MaterialSet[i].TargetParts = new GameObject[0];
			}
			PlayerEffectPoints points = hero.GetComponent<PlayerEffectPoints>();
			points.UpperPoint = Child(hero, "UpperPoint");
			points.LowerPoint = Child(hero, "LowerPoint");
			points.HeroBody = Child(hero, "HeroBody", "MeshRenderer");
			points.RageFxAfterUse = (GameObject)Resources.Load("Effects/RageFxAfterUse");
			hero.GetComponent<MeleeWeaponControl>().weaponStruct = new[] { Weapon(hero, "Sword") };
			DistanceWeaponControl crossbow = hero.GetComponent<DistanceWeaponControl>();
			crossbow.weaponStruct = new[] { Weapon(hero, "Crossbow") };
			crossbow.ShellName = "Bolt";
		}

		/// <summary>
		/// A barrel: the obstacle that hurts the runner who runs into it, and the setup that places
		/// the tricks its maze entry holds in front of it and behind it.
		/// </summary>
		private static void Barrel(GameObject barrel)
		{
			Child(barrel, "ColliderDamage", "BoxCollider", "AudioPointer", "Damage");
			Child(barrel, "TrickSetup", "CinematicOnTrap");
		}

		/// <summary>
		/// The pickup of a run's extra drop (a holiday event's part), taken when the runner passes it.
		/// </summary>
		private static void AmuletDrop(GameObject drop)
		{
			AdditionalLevelDropItem item = Child(drop, "Item", "AdditionalLevelDropItem").GetComponent<AdditionalLevelDropItem>();
			item.MinXZMagnetRadius = 2f;
			item.Partikles = Child(item.gameObject, "Partikles", "ParticleSystem", "MeshRenderer").GetComponent<ParticleSystem>();
		}

		/// <summary>
		/// A quest item, the pickup that an item goal counts, taken when the runner passes it; its
		/// particles show the goal's item.
		/// </summary>
		private static void CollectItem(GameObject drop)
		{
			QuestObjectItem item = Child(drop, "Item", "QuestObjectItem").GetComponent<QuestObjectItem>();
			item.MinXZMagnetRadius = 2f;
			item.Partikles = Child(item.gameObject, "Partikles", "ParticleSystem", "MeshRenderer").GetComponent<ParticleSystem>();
		}

		/// <summary>
		/// A rat: its motor, animation and mind on the root, the animated model and the collider
		/// that bites the runner.
		/// </summary>
		private static void Rat(GameObject rat)
		{
			rat.tag = "EnemyMOB";
			AddScripts(rat, "CharacterController", "AudioPointer", "MOBEffects", "BaseEnemyAnimation", "RatMotor", "RatAI");
			SoundNames(rat, "Step", "AttackNear", "AttackJump", "Death");
			Child(rat, "Model", "Animator");
			Child(rat, "ColliderDamage", "BoxCollider", "Damage");
		}

		/// <summary>
		/// A guard: the enemy a level names as its persecutor, chasing the runner with its sword, and
		/// the setup that places a boss's trick behind it.
		/// </summary>
		private static void Guard(GameObject guard)
		{
			guard.tag = "EnemyMOB";
			AddScripts(guard, "CharacterController", "AudioPointer", "MOBEffects", "MeleeWeaponControl", "BaseEnemyAnimation", "GuardMotor", "GuardAI", "GuardAIPersecutor");
			SoundNames(guard, "Step", "Jump", "AttackSimple", "AttackNear", "AttackWide", "AttackJump", "Death", "PersecutorStart");
			guard.GetComponent<MeleeWeaponControl>().weaponStruct = new WeaponStruct[0];
			GuardAI mind = guard.GetComponent<GuardAI>();
			mind.Life = 5;
			mind.MaxLife = 5;
			Child(guard, "Model", "Animator");
			Child(guard, "ColliderDamage", "BoxCollider", "Damage");
			Child(guard, "TrickSetup", "CinematicOnTrap");
		}

		/// <summary>
		/// A gate: its leaves with the "Opening" animation, the zone before it that opens it for
		/// the key it asks for (or turns the runner back) and the zone behind it that closes it.
		/// </summary>
		private static void Gate(GameObject gate)
		{
			GameObject mesh = Child(gate, "Mesh", "Animator", "Animation");
			AnimationClip opening = new AnimationClip();
			opening.length = 1f;
			mesh.GetComponent<Animation>().AddClip(opening, "Opening");
			Child(gate, "GateOpen", "BoxCollider", "AudioPointer", "GateOpen");
			Child(gate, "GateClose", "BoxCollider", "GateClose");
		}

		/// <summary>
		/// The crossbow: three bolts loaded, one damage point each.
		/// </summary>
		private static void Crossbow(GameObject crossbow)
		{
			BaseDistanceWeapon weapon = crossbow.GetComponent<BaseDistanceWeapon>();
			weapon.ShellCount = 3;
			weapon.CurrentShellCount = 3;
			weapon.Damage = 1;
		}

		/// <summary>
		/// The shell the battle items throw (a knife, a bomb): one damage point, a second's flight
		/// when it has no target.
		/// </summary>
		private static void Shell(GameObject shell)
		{
			BaseShell script = shell.GetComponent<BaseShell>();
			script.Damage = 1;
			script.LifeTime = 1f;
		}

		/// <summary>
		/// A weapon slot of the hero: the holders of the drawn and the sheathed weapon.
		/// </summary>
		private static WeaponStruct Weapon(GameObject hero, string name)
		{
			WeaponStruct weapon = new WeaponStruct();
			weapon.WeaponName = name;
			weapon.PreparedWeapon = Child(hero, name + "Prepared");
			weapon.HiddenWeapon = Child(hero, name + "Hidden");
			return weapon;
		}

		/// <summary>
		/// A hall: its floor collider and the InitMaze trigger that rebuilds the maze around it when
		/// the runner comes near.
		/// </summary>
		private static void Hall(GameObject hall)
		{
			AddScripts(hall, "BoxCollider");
			Child(hall, "InitMaze", "BoxCollider", "InitMaze");
		}

		/// <summary>
		/// The forest's hall: a hall under thunder, with the forest's reverb.
		/// </summary>
		private static void ForestHall(GameObject hall)
		{
			Hall(hall);
			AddScripts(hall, "ReverbZonePointer");
			hall.GetComponent<ReverbZonePointer>().ReverZoneName = new[] { "Forest" };
			Thunder thunder = Child(hall, "Thunder", "ParticleSystem", "AudioPointer", "Thunder").GetComponent<Thunder>();
			thunder.MinActivationTime = 5f;
			thunder.MaxActivationTime = 15f;
			SoundNames(thunder.gameObject, "Thunder");
		}

		/// <summary>
		/// The sounds an AudioPointer spawns by name ("Sounds/AudioSources/name").
		/// </summary>
		public static void SoundNames(GameObject go, params string[] names)
		{
			go.GetComponent<AudioPointer>().AudioSourceName = names;
		}

		/// <summary>
		/// The level's exit: a hall with the gate whose animation opens it.
		/// </summary>
		private static void FinalGate(GameObject hall)
		{
			Hall(hall);
			hall.GetComponent<HallFinalGateOpen>().Gate = Child(hall, "Gate", "Animation");
			SoundNames(hall, "Open", "Close");
		}

		/// <summary>
		/// A corner hall: the zone that arms the turn and the zone at the corner itself.
		/// </summary>
		private static void CornerHall(GameObject hall)
		{
			Hall(hall);
			HallZone(hall, "PrepareTurning", ColliderType.Corner_Prepare);
			HallZone(hall, "Turning", ColliderType.Corner);
		}

		/// <summary>
		/// A hall with a gate in its side: the leaves with their animations, the zone that opens
		/// them for the key the hall asks for, the corner zone and the zone behind the gate.
		/// </summary>
		private static void GateHall(GameObject hall)
		{
			Hall(hall);
			Animation leaves = Child(hall, "Mesh", "Animator", "Animation").GetComponent<Animation>();
			foreach (string name in new[] { "Closed", "Opening" })
			{
				AnimationClip clip = new AnimationClip();
				clip.length = 1f;
				leaves.AddClip(clip, name);
			}
			HallZone(hall, "PrepareTurningWithGate", ColliderType.Corner_Prepare);
			HallZone(hall, "Turning", ColliderType.Corner);
			Child(hall, "CrossGateClose", "BoxCollider", "CrossGateClose");
		}

		/// <summary>
		/// A cross bar hall: the zone before the bar that stops the runner, and the bar above with
		/// its grip.
		/// </summary>
		private static void CrossBarHall(GameObject hall)
		{
			Hall(hall);
			HallZone(hall, "CrossbarStart", ColliderType.CrossBar);
			GameObject bar = Child(hall, "CrossBar", "BoxCollider", "CrossBar");
			bar.transform.localPosition = new Vector3(0f, 4f, 0f);
			Child(bar, "Hand");
		}

		/// <summary>
		/// A hall of traps: the swinging blade ("hall_trap", the edge that kills) and the zone
		/// before it where the runner must jump, the rock pit with its dust and the zone it drops
		/// on, the zone that slows the runner to a walk and the one that sets it running again,
		/// and the trigger of the level's 3D dialog.
		/// </summary>
		private static void TrapHall(GameObject hall)
		{
			Hall(hall);
			AnimationClip swing = new AnimationClip();
			swing.length = 1f;
			Animation blade = Child(hall, "hall_trap", "Animation").GetComponent<Animation>();
			blade.AddClip(swing, "swing");
			blade.clip = swing;
			Child(blade.gameObject, "Edge", "BoxCollider", "Dead").GetComponent<Dead>().deadType = 1;
			HallZone(hall, "TrapSword", ColliderType.Jump_middle);
			GameObject pit = Child(hall, "pitfall_S", "Animation");
			AnimationClip rocks = new AnimationClip();
			rocks.length = 1f;
			pit.GetComponent<Animation>().AddClip(rocks, "HitEffect_rock_top");
			Child(pit, "HitEffect_rock_top", "ParticleSystem");
			HallZone(hall, "TrapRocks", ColliderType.Jump_big).transform.localPosition = new Vector3(0f, 0f, 4f);
			HallZone(hall, "ChangeMovingType", ColliderType.None).transform.localPosition = new Vector3(0f, 0f, 6f);
			ChangeMovingType back = (ChangeMovingType)HallZone(hall, "ChangeMovingType", ColliderType.None);
			back.name = "ChangeMovingTypeBack";
			back.FireDirection = 180;
			back.transform.localPosition = new Vector3(0f, 0f, 8f);
			Child(hall, "Dialog3DActivate", "BoxCollider", "Dialog3DActivate");
		}

		/// <summary>
		/// The dragon: the flame from above and the flame from below in its own holder, one of
		/// which its maze entry's weights light.
		/// </summary>
		private static void Dragon(GameObject dragon)
		{
			TrapDragon trap = Scenes.Add(dragon, "TrapDragon") as TrapDragon;
			trap.TopObject = Child(dragon, "Top", "BoxCollider", "Damage");
			trap.BottomObject = Child(Child(dragon, "BottomHolder"), "Bottom", "BoxCollider", "Damage");
		}

		/// <summary>
		/// The barrel of red mana: the obstacle that a roll in the zone before it breaks, giving
		/// its mana, and that hurts the runner otherwise.
		/// </summary>
		private static void RedManaBarrel(GameObject barrel)
		{
			DamageExplosionCollectRedMana obstacle = Child(barrel, "ColliderDamage", "BoxCollider", "MeshRenderer", "AudioPointer", "DamageExplosionCollectRedMana").GetComponent<DamageExplosionCollectRedMana>();
			obstacle.explosion = Resources.Load("Effects/Explosion");
			obstacle.RedMana = 1;
			HallZone(barrel, "BarrelWithRedMana", ColliderType.CanAttackBarrel);
		}

		/// <summary>
		/// A coin: the pickup (named as the mana effect knows it) under its container, which the
		/// runner's magnet draws in, 10 score points.
		/// </summary>
		private static void Cash(GameObject coin)
		{
			ScoreItem item = Child(coin, "Cash", "ScoreItem").GetComponent<ScoreItem>();
			item.ReciveEvent = GameEvent.MANA_RECEIVED;
			item.AffectedByMagnet = true;
			item.SpeedAcceleration = 2f;
			item.MinXZMagnetRadius = 1f;
			item.ScoreCost = 10;
			item.SoundGet = "GetCoin";
		}

		/// <summary>
		/// A mana point: its ManaCost picks the mana branch, which adds the run's mana a point is
		/// worth; its score is the setting's default.
		/// </summary>
		private static void ManaDot(GameObject point)
		{
			ScoreItem item = Child(point, "ManaDot", "ScoreItem").GetComponent<ScoreItem>();
			item.ReciveEvent = GameEvent.MANA_RECEIVED;
			item.ManaCost = 1;
			item.MinXZMagnetRadius = 1f;
			item.SoundGet = "GetCoin";
		}

		/// <summary>
		/// The in-run tutorial's marker: the run slows down for the swipes its maze entry's value
		/// names.
		/// </summary>
		private static void Gesture(GameObject marker)
		{
			AddScripts(marker, "BoxCollider", "TutorialGesture");
			TutorialGesture gesture = marker.GetComponent<TutorialGesture>();
			gesture.tutorialGestureType = TutorialGestureType.Swipe;
			gesture.needSlowMotion = true;
		}

		/// <summary>
		/// A zone of a hall, fired for a runner that comes in along the hall.
		/// </summary>
		private static CommonCollider HallZone(GameObject hall, string script, ColliderType type)
		{
			CommonCollider zone = Child(hall, script, "BoxCollider", script).GetComponent<CommonCollider>();
			zone.type = type;
			zone.ColliderDirections = new List<int> { 0 };
			return zone;
		}

		/// <summary>
		/// A serialized holder of widgets (a plain class in the inspector) with each widget a child.
		/// </summary>
		private static T Widgets<T>(T holder, GameObject parent, int arrayLength = 0)
		{
			foreach (FieldInfo field in typeof(T).GetFields())
			{
				if (typeof(Component).IsAssignableFrom(field.FieldType))
				{
					field.SetValue(holder, Part(parent, field.Name, field.FieldType));
				}
				else if (field.FieldType.IsArray && typeof(Component).IsAssignableFrom(field.FieldType.GetElementType()))
				{
					Array parts = Array.CreateInstance(field.FieldType.GetElementType(), arrayLength);
					for (int i = 0; i < arrayLength; i++)
					{
						parts.SetValue(Part(parent, field.Name + i, field.FieldType.GetElementType()), i);
					}
					field.SetValue(holder, parts);
				}
			}
			return holder;
		}

		/// <summary>
		/// The parts that the code hides with their holder, made children of it (the holder a child
		/// of parent where the prefab has none yet), each named after its field.
		/// </summary>
		private static void Nest(MonoBehaviour script, GameObject parent, string holder, params string[] parts)
		{
			FieldInfo field = script.GetType().GetField(holder);
			Component outer = field.GetValue(script) as Component ?? Part(parent, holder, field.FieldType);
			field.SetValue(script, outer);
			foreach (string part in parts)
			{
				FieldInfo inner = script.GetType().GetField(part);
				inner.SetValue(script, Part(outer.gameObject, part, inner.FieldType));
			}
		}

		private static Component Part(GameObject parent, string name, Type type)
		{
			GameObject child = Child(parent, name);
			return type == typeof(Transform) ? child.transform : child.AddComponent(type);
		}

		private static GameObject Child(GameObject parent, string name, params string[] scripts)
		{
			GameObject child = new GameObject(name);
			child.transform.parent = parent.transform;
			AddScripts(child, scripts);
			return child;
		}

		private static void AddScripts(GameObject go, params string[] scripts)
		{
			foreach (string script in scripts)
			{
				Scenes.Add(go, script);
			}
		}

		/// <summary>
		/// Fills the prefab's empty fields, then points each part's field of the root script's type
		/// at the root itself rather than at a blank copy, as the prefab file links them.
		/// </summary>
		private static void LinkToRoot(GameObject prefab)
		{
			EngineLoop.FillSerializedFields(prefab);
			foreach (MonoBehaviour root in prefab.GetComponents<MonoBehaviour>())
			{
				foreach (MonoBehaviour part in prefab.GetComponentsInChildren<MonoBehaviour>(true))
				{
					foreach (FieldInfo field in part.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
					{
						Component copy = field.GetValue(part) as Component;
						if (field.FieldType == root.GetType() && copy != null && copy != root && copy.gameObject != prefab)
						{
							field.SetValue(part, root);
							UnityEngine.Object.DestroyImmediate(copy.gameObject);
						}
					}
				}
			}
		}

		/// <summary>
		/// The run HUD: the goal panels (sprites with their widget script), the templates the parts
		/// clone (each with its script), the rune stone's three runes and central rune, the parts
		/// linked to the HUD, and the pause button.
		/// </summary>
		private static void RunHud(GameObject prefab)
		{
			RunMissionInfo info = prefab.GetComponent<RunMissionInfo>();
			info.missionInfo = Child(prefab, "missionInfo", "UISprite", "RunMissionInfoWidget").GetComponent<RunMissionInfoWidget>();
			info.missionInfoGold = Child(prefab, "missionInfoGold", "UISprite", "RunMissionInfoWidget").GetComponent<RunMissionInfoWidget>();
			prefab.GetComponent<RunAbilities>().abilityExample = Child(prefab, "abilityExample", "UIWidget", "RunAbility").GetComponent<UIWidget>();
			prefab.GetComponent<RunAbilitiesQTE>().abilityExample = Child(prefab, "abilityQTEExample", "UIWidget", "RunAbilityQTE").GetComponent<UIWidget>();
			RunElementsDrop drops = prefab.GetComponent<RunElementsDrop>();
			drops.elementExample = Child(prefab, "elementExample", "UIWidget", "RunElementDrop").GetComponent<UIWidget>();
			drops.elementExample.GetComponent<RunElementDrop>().self = drops.elementExample;
			drops.itemExample = Child(prefab, "itemExample", "UIWidget", "RunItemDrop").GetComponent<UIWidget>();
			RunRuneStone stone = prefab.GetComponent<RunRuneStone>();
			stone.runes = new RunRuneStone.Rune[3];
			for (int i = 0; i < stone.runes.Length; i++)
			{
				stone.runes[i] = Widgets(new RunRuneStone.Rune(), Child(prefab, "rune" + i));
			}
			stone.runeCentral = Widgets(new RunRuneStone.RuneCentral(), Child(prefab, "runeCentral"));
			RunSlotButton slot = prefab.GetComponent<RunSlotButton>();
			slot.btnRunSlot = Child(prefab, "btnRunSlot", "UISprite", "BoxCollider", "UIButton").GetComponent<UIWidget>();
			slot.btnRunSlot.GetComponent<UIButton>().onClick.Add(new EventDelegate(slot, "OnBtnActionClicked"));
			LinkToRoot(prefab);
			Child(prefab, "pauseButton", "UIButton").GetComponent<UIButton>().onClick.Add(new EventDelegate(prefab.GetComponent<RunHUD>(), "OnBtnPauseClicked"));
		}

		/// <summary>
		/// The results window: its opening sound, the swipe between reward and statistics, its parts
		/// linked to it, and the reward button that closes it.
		/// </summary>
		private static void ExitLocation(GameObject prefab)
		{
			Window(prefab);
			AddScripts(prefab, "AudioPointer");
			SoundNames(prefab, "OpenEnterLocationWindow");
			prefab.GetComponent<AudioPointer>().PlayOnStart = true;
			ExitLocationHUD hud = prefab.GetComponent<ExitLocationHUD>();
			hud.whitePlayAnimation = Child(prefab, "WhitePlayAnimation", "UISprite", "UIPlayTween").GetComponent<UIPlayTween>();
			// its tween's end switches the reward and the statistics
			hud.spritePlayAnimation = Child(prefab, "SpritePlayAnimation", "UISprite", "TweenAlpha", "UIPlayTween").GetComponent<UIPlayTween>();
			hud.spritePlayAnimation.GetComponent<TweenAlpha>().duration = 0.3f;
			hud.spritePlayAnimation.onFinished.Add(new EventDelegate(hud, "EndSwipeAnimation"));
			LinkToRoot(prefab);
			hud.btnGetReward.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(hud, "Close"));
			// the quest's character, its name and its words on the success panel, hidden with it
			ExitLocationSuccess success = hud.exitLocationSuccess;
			foreach (Component part in new Component[] { success.NPCPlatform, success.npc, success.npcName, success.npcReplic, success.npcBubble, success.npcBubbleTail })
			{
				part.transform.parent = success.missionSuccess.transform;
			}
			ExitLocationScore score = hud.exitLocationScore;
			score.arrows = new ExitLocationScore.ScoreArrow[3];
			score.earnedArrowLabel = Color.yellow;
			score.notEarnedArrowLabel = Color.white;
			ExitLocationChestAnimation chests = score.exitLocationChestAnimation;
			chests.chests = new ExitLocationChestAnimation.Chest[3];
			chests.stars = new ExitLocationChestAnimation.ScoreStarContainer[3];
			for (int i = 0; i < 3; i++)
			{
				score.arrows[i] = Widgets(new ExitLocationScore.ScoreArrow(), Child(score.gameObject, "arrow" + i), 1);
				chests.chests[i] = Widgets(new ExitLocationChestAnimation.Chest(), Child(chests.gameObject, "chest" + i), i + 1);
				chests.stars[i] = Widgets(new ExitLocationChestAnimation.ScoreStarContainer(), Child(chests.gameObject, "star" + i), 0);
			}
			ExitLocationResult result = hud.exitLocationResult;
			result.activeColor = Color.white;
			result.disableColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			result.arrows = new UISprite[] { (UISprite)Part(result.missionReward.gameObject, "ArrowLeft", typeof(UISprite)), (UISprite)Part(result.missionReward.gameObject, "ArrowRight", typeof(UISprite)) };
			result.arrows[0].gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(hud, "SwitchScreenStateBackward"));
			result.arrows[1].gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(hud, "SwitchScreenStateForward"));
			AddScripts(result.rewardScroll.gameObject, "UIPanel", "UIScrollView");
			result.rewardScroll.itemPrefab = Child(result.rewardScroll.gameObject, "itemPrefab", "UIWidget", "ExitLocationScrollElement").GetComponent<UIWidget>();
			Array sources = Enum.GetValues(typeof(player.PlayerLevelInfo.ScoreSource));
			result.statisticElements = new ExitLocationResult.StatisticElement[sources.Length];
			for (int i = 0; i < sources.Length; i++)
			{
				result.statisticElements[i] = Widgets(new ExitLocationResult.StatisticElement(), Child(result.statistic.gameObject, sources.GetValue(i).ToString()), 0);
				result.statisticElements[i].scoreSource = (player.PlayerLevelInfo.ScoreSource)sources.GetValue(i);
			}
		}

		/// <summary>
		/// A video cut scene ("CutScenes/code"): a placeholder with the scene's event track.
		/// </summary>
		private static UnityEngine.Object CutScene(string path, Type type)
		{
			if (path.StartsWith("CutScenes/") && CutScenes.Add(path))
			{
				Resources.RegisterPrefab(path, typeof(CutSceneTimeline));
			}
			return null;
		}

		/// <summary>
		/// A sound an AudioPointer spawns by name ("Sounds/AudioSources/name"): a source with its
		/// clip list.
		/// </summary>
		private static UnityEngine.Object Sound(string path, Type type)
		{
			if (path.StartsWith("Sounds/AudioSources/") && Sounds.Add(path))
			{
				Resources.RegisterPrefab(path, typeof(AudioSource), typeof(AudioList));
			}
			return null;
		}

		/// <summary>
		/// The meta game's windows: the shop, the mini shop, the requisite shop, the equipment and
		/// the collections.
		/// </summary>
		private static void RegisterMeta()
		{
			Resources.RegisterPrefab("UI/tablet/ShopInventory", ShopInventory);
			Resources.RegisterPrefab("UI/phone/ShopInventory@phone", ShopInventory);
			Resources.RegisterPrefab("UI/tablet/Equipment", Equipment);
			Resources.RegisterPrefab("UI/phone/Equipment@phone", Equipment);
			Resources.RegisterPrefab("UI/tablet/UpgradeItemWindow", UpgradeItem);
			Resources.RegisterPrefab("UI/phone/UpgradeItemWindow@phone", UpgradeItem);
			Resources.RegisterPrefab("UI/tablet/LevelUpWindow", LevelUp);
			Resources.RegisterPrefab("UI/phone/LevelUpWindow@phone", LevelUp);
			Resources.RegisterPrefab("UI/tablet/Collections", Collections);
			Resources.RegisterPrefab("UI/phone/Collections@phone", Collections);
			Resources.RegisterPrefab("UI/tablet/RequisiteShop", RequisiteShopPrefab);
			Resources.RegisterPrefab("UI/phone/RequisiteShop@phone", RequisiteShopPrefab);
			Resources.RegisterPrefab("UI/tablet/CollectionsNotify", CollectionsNotify);
			Resources.RegisterPrefab("UI/phone/CollectionsNotify@phone", CollectionsNotify);
			Resources.RegisterPrefab("UI/tablet/MiniShop", MiniShopPrefab);
			Resources.RegisterPrefab("UI/phone/MiniShop@phone", MiniShopPrefab);
			Resources.RegisterPrefab("UI/tablet/BankWindow", Bank);
			Resources.RegisterPrefab("UI/phone/BankWindow@phone", Bank);
			Resources.RegisterPrefab("UI/tablet/MiniBankWindow", MiniBank);
			Resources.RegisterPrefab("UI/phone/MiniBankWindow@phone", MiniBank);
			Resources.RegisterPrefab("UI/tablet/InputDialog", Input);
			Resources.RegisterPrefab("UI/phone/InputDialog@phone", Input);
			Resources.RegisterPrefab("UI/tablet/CheatPanel", Cheats);
			Resources.RegisterPrefab("UI/phone/CheatPanel@phone", Cheats);
			Resources.RegisterPrefab("UI/tablet/TutorialHUD", Tutorial);
			Resources.RegisterPrefab("UI/phone/TutorialHUD@phone", Tutorial);
			Resources.RegisterPrefab("UI/tablet/DiscountWindow", Discount);
			Resources.RegisterPrefab("UI/phone/DiscountWindow@phone", Discount);
			Resources.RegisterPrefab("UI/tablet/GpgsDialog", PlayGames);
			Resources.RegisterPrefab("UI/phone/GpgsDialog@phone", PlayGames);
		}

		/// <summary>
		/// The Play Games window: sign in or out, achievements, leaderboards and exit.
		/// </summary>
		private static void PlayGames(GameObject root)
		{
			Window(root);
			GpgsWindow window = root.GetComponent<GpgsWindow>();
			UILabel label;
			Button(root, "BtnEnter", window, "EnterButtonCallback", out window.enterLabel);
			window.achievementButton = Button(root, "BtnAchievements", window, "AchievementButtonCallback", out window.achievementLabel).GetComponent<UIButton>();
			window.leaderboardButton = Button(root, "BtnLeaderboards", window, "LedearboardCallback", out window.leaderboardLabel).GetComponent<UIButton>();
			Button(root, "BtnExit", window, "ExitCallback", out label);
		}

		/// <summary>
		/// The discount offer: the hero wearing the item, buy, bonus info and close.
		/// </summary>
		private static void Discount(GameObject root)
		{
			Window(root);
			DiscountWindow window = root.GetComponent<DiscountWindow>();
			window.heroRT = Child(root, "HeroRT", "UITexture", "EquipmentHeroRT").GetComponent<EquipmentHeroRT>();
			UILabel label;
			Button(root, "BtnBuy", window, "OnBuyClick", out window.BuyButtonLabel);
			Button(root, "BtnInfo", window, "OnInfoClick", out label);
			Button(root, "BtnClose", window, "OnCloseButton", out label);
		}

		/// <summary>
		/// The tutorial overlay: the collider that takes the clicks around the spot, the arrow with
		/// its tween and the fading background; a tap on it steps the tutorials that wait for one.
		/// </summary>
		private static void Tutorial(GameObject root)
		{
			TutorialHUD hud = root.GetComponent<TutorialHUD>();
			AddScripts(root, "BoxCollider", "TutorialClickController");
			hud.TutorialArrow = Child(root, "TutorialArrow", "UISprite", "TweenPosition").GetComponent<UISprite>();
			hud.Background = Child(root, "Background", "UIWidget", "TweenAlpha").GetComponent<UIWidget>();
		}

		/// <summary>
		/// The debug input dialog: the text input showing on its label, OK and cancel.
		/// </summary>
		private static void Input(GameObject root)
		{
			Window(root);
			InputDialog window = root.GetComponent<InputDialog>();
			window.input = Child(root, "Input", "UILabel", "UIInput").GetComponent<UIInput>();
			window.input.label = window.input.GetComponent<UILabel>();
			UILabel label;
			Button(root, "BtnOk", window, "OnBtnOkClick", out label);
			Button(root, "BtnCancel", window, "OnBtnCancelClick", out label);
		}

		/// <summary>
		/// The debug panel: a button for each debug input dialog, and the close button.
		/// </summary>
		private static void Cheats(GameObject root)
		{
			Window(root);
			CheatPanel window = root.GetComponent<CheatPanel>();
			UILabel label;
			foreach (string dialog in new[] { "LoadLevel", "LoadQuest", "LoadArtikul", "UpgradeFloor", "UpgradeCard" })
			{
				Button(root, "Btn" + dialog, window, "On" + dialog + "Click", out label);
			}
			Button(root, "BtnClose", window, "OnCloseClick", out label);
		}

		/// <summary>
		/// The bank: a buy button for each of its first three positions and the close button.
		/// </summary>
		private static void Bank(GameObject root)
		{
			Window(root);
			BankWindow window = root.GetComponent<BankWindow>();
			UILabel label;
			for (int i = 0; i < 3; i++)
			{
				int index = i;
				GameObject buy = Child(root, "BtnBuy" + (i + 1), "UISprite", "BoxCollider", "UIButton");
				buy.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => BankWindow.Get.BuyPosition(index)));
			}
			Button(root, "BtnClose", window, "OnCloseClick", out label);
		}

		/// <summary>
		/// The mini bank: buy, open the bank, close.
		/// </summary>
		private static void MiniBank(GameObject root)
		{
			Window(root);
			MiniBankWindow window = root.GetComponent<MiniBankWindow>();
			UILabel label;
			Button(root, "BtnBuy", window, "OnBuyClick", out label);
			Button(root, "BtnBank", window, "OnBankClick", out label);
			Button(root, "BtnClose", window, "OnCloseClick", out label);
		}

		/// <summary>
		/// The shop: eight tabs wired to tabAction1..8, the close and add buttons, and a picker of
		/// three rows of four item cards, each card with its buy, unlock, apply and info buttons.
		/// </summary>
		private static void ShopInventory(GameObject root)
		{
			Window(root);
			ShopInventoryWindow window = root.GetComponent<ShopInventoryWindow>();
			UILabel label;
			window.addButton = Button(root, "BtnAdd", window, "OnAddClick", out window.addBtnLabel).GetComponent<UIButton>();
			Button(root, "BtnClose", window, "OnCloseClick", out label);
			window.shopTabs = Child(root, "Tabs", "ShopTabs").GetComponent<ShopTabs>();
			window.shopTabs.tabs = new ShopTab[8];
			for (int i = 0; i < 8; i++)
			{
				UILabel title;
				GameObject tab = Button(window.shopTabs.gameObject, "Tab" + (i + 1), window, "tabAction" + (i + 1), out title).gameObject;
				window.shopTabs.tabs[i] = (ShopTab)Scenes.Add(tab, "ShopTab");
				window.shopTabs.tabs[i].title = title;
			}
			window.scrollPicker = Child(root, "ScrollPicker", "ShopScrollPicker").GetComponent<ShopScrollPicker>();
			window.scrollPicker.scrollView = Child(window.scrollPicker.gameObject, "ScrollView", "UIScrollView", "RSScrollView").GetComponent<RSScrollView>();
			window.scrollPicker._widgets = new UIWidget[3];
			for (int row = 0; row < 3; row++)
			{
				GameObject line = Child(window.scrollPicker.scrollView.gameObject, "Row" + row, "UIWidget");
				window.scrollPicker._widgets[row] = line.GetComponent<UIWidget>();
				ShopScrollItemContainer container = (ShopScrollItemContainer)Scenes.Add(line, "ShopScrollItemContainer");
				container.items = new List<ShopInventoryItem>();
				for (int i = 0; i < 4; i++)
				{
					ShopInventoryItem item = Child(line, "Item" + i, "ShopInventoryItem").GetComponent<ShopInventoryItem>();
					GameObject face = Child(item.gameObject, "Face", "UIWidget");
					item.slotNotEmpty = face.GetComponent<UIWidget>();
					item.itemName = Child(face, "Name", "UILabel").GetComponent<UILabel>();
					item.countSprite = Child(face, "CountBadge", "UISprite").GetComponent<UISprite>();
					item.countLabel = Child(item.countSprite.gameObject, "Count", "UILabel").GetComponent<UILabel>();
					item.buyButton = (UISprite)Button(face, "BtnBuy", item, "OnBuyButtonClick", out item.buyBtnLabel);
					item.unlockButton = (UISprite)Button(face, "BtnUnlock", item, "OnUnlockBtnClick", out item.unlockBtnLabel);
					item.applyButton = (UISprite)Button(face, "BtnApply", item, "OnButtonApplyClick", out item.applyBtnLabel);
					item.btnInfo = Button(face, "BtnInfo", item, "OnInfoBtnClick", out label).gameObject;
					Nest(item, face, "priceSprite", "itemPriceCost", "itemPriceName");
					Nest(item, face, "ribbonLocked", "ribbonLockedLabel");
					Nest(item, face, "ribbonBtnLocked", "ribbonBtnLockedLabel");
					Nest(item, face, "unlockButton", "unlockPriceCost");
					Nest(item, face, "completeSprite", "completeLabel");
					Nest(item, item.gameObject, "slotBack", "itemNameBack", "itemPriceCostBack");
					GameObject back = item.slotBack.gameObject;
					Nest(item, back, "buyButtonBack", "buyBtnLabelBack");
					Nest(item, back, "unlockButtonBack", "unlockBtnLabelBack", "unlockPriceCostBack");
					Nest(item, back, "applyButtonBack", "applyBtnLabelBack");
					Nest(item, back, "completeSpriteBack", "completeLabelBack");
					Nest(item, back, "ribbonBtnLockedBack", "ribbonBtnLockedLabelBack");
					container.items.Add(item);
				}
			}
		}

		/// <summary>
		/// The equipment window: five tabs in section order (dress, weapon, suit, mask, gloves),
		/// the parameters and exit buttons, the hero preview, and a picker of three rows of three
		/// gear cards, each card with its buy, equip, take off, upgrade, unlock and info buttons
		/// and a back side with a button that turns it over; the cards point back at the window.
		/// </summary>
		private static void Equipment(GameObject root)
		{
			Window(root);
			EquipmentWindow window = root.GetComponent<EquipmentWindow>();
			UILabel label;
			window.buttonExit = Button(root, "BtnExit", window, "OnExitClick", out label);
			Button(root, "BtnParameters", window, "OnBtnParametersClick", out window.parametersBtnLabel);
			window.equipmentHero = Child(root, "Hero", "UITexture", "EquipmentHeroRT").GetComponent<EquipmentHeroRT>();
			window.tabs = Child(root, "Tabs", "EquipmentTabs").GetComponent<EquipmentTabs>();
			string[] handlers = { "OnSpecialSelect", "OnWeaponSelect", "OnSuitSelect", "OnMaskSelect", "OnGlovesSelect" };
			window.tabs.tabs = new EquipmentTab[handlers.Length];
			for (int i = 0; i < handlers.Length; i++)
			{
				UILabel name;
				GameObject tab = Button(window.tabs.gameObject, "Tab" + (i + 1), window, handlers[i], out name).gameObject;
				window.tabs.tabs[i] = (EquipmentTab)Scenes.Add(tab, "EquipmentTab");
				window.tabs.tabs[i].tabName = name;
				Child(tab, "TabIcon", "UISprite");
			}
			window.picker = Child(root, "Picker", "EquipScrollPicker").GetComponent<EquipScrollPicker>();
			window.picker.scrollView = Child(window.picker.gameObject, "ScrollView", "UIScrollView", "RSScrollView").GetComponent<RSScrollView>();
			window.picker._widgets = new UIWidget[3];
			for (int row = 0; row < 3; row++)
			{
				GameObject line = Child(window.picker.scrollView.gameObject, "Row" + row, "UIWidget");
				window.picker._widgets[row] = line.GetComponent<UIWidget>();
				EquipScrollItemContainer container = (EquipScrollItemContainer)Scenes.Add(line, "EquipScrollItemContainer");
				container.items = new List<EquipScrollItem>();
				for (int i = 0; i < 3; i++)
				{
					EquipScrollItem item = Child(line, "Item" + i, "EquipScrollItem").GetComponent<EquipScrollItem>();
					GameObject face = Child(item.gameObject, "Face", "UIWidget");
					item.slotNotEmpty = face.GetComponent<UIWidget>();
					item.itemName = Child(face, "Name", "UILabel").GetComponent<UILabel>();
					item.btnBuyNormal = (UISprite)Button(face, "BtnBuy", item, "OnBuyBtnClick", out item.btnBuyNormalLabel);
					item.btnBuyReal = (UISprite)Button(face, "BtnBuyReal", item, "OnBuyBtnClick", out item.btnBuyRealLabel);
					item.btnEquip = (UISprite)Button(face, "BtnEquip", item, "OnEquipBtnClick", out item.btnEquipLabel);
					item.btnUnequip = (UISprite)Button(face, "BtnUnequip", item, "OnEquipBtnClick", out item.btnUnequipLabel);
					item.btnUpgrade = (UISprite)Button(face, "BtnUpgrade", item, "OnUpgradeBtnClick", out item.btnUpgradeLabel);
					item.btnUnlock = (UISprite)Button(face, "BtnUnlock", item, "OnBuyBtnClick", out item.btnUnlockLabel);
					item.infoButton = Button(face, "BtnInfo", item, "OnInfoBtnClick", out label).GetComponent<UIButton>();
					item.gradeProgressLabel = Child(face, "gradeProgressLabel", "UILabel").GetComponent<UILabel>();
					// the upgrade's level lock on its button, hidden with it where no upgrade is offered
					Nest(item, item.btnUpgrade.gameObject, "bannerUpgradeLocked", "bannerUpgradeLockedLabel");
					Nest(item, face, "bannerEquipped", "bannerEquippedLabel");
					Nest(item, face, "upgraded", "upgradedLabel");
					Nest(item, face, "ribbonNew", "ribbonNewLabel");
					// the price, its value and coin, shown only in the shop's view
					Nest(item, face, "price", "priceLabel", "priceValue", "priceIcon");
					Nest(item, face, "bannerBuyReal", "bannerBuyRealLabel");
					Nest(item, face, "bannerLockedEquipment", "bannerLockedEquipmentLabel", "bannerLockedEquipStarLabel");
					Nest(item, face, "btnUnlock", "btnUnlockValue");
					item.slotBack = Child(item.gameObject, "Back", "UIWidget").GetComponent<UIWidget>();
					Button(item.slotBack.gameObject, "BtnBack", item, "OnBackBtnClick", out label);
					GameObject back = item.slotBack.gameObject;
					Nest(item, back, "slotBack", "itemNameBack", "ribbonLockedLabelBack");
					Nest(item, back, "btnBuyNormalBack", "btnBuyNormalLabelBack");
					Nest(item, back, "btnBuyRealBack", "btnBuyRealLabelBack");
					Nest(item, back, "btnEquipBack", "btnEquipLabelBack");
					Nest(item, back, "btnUnequipBack", "btnUnequipLabelBack");
					Nest(item, back, "btnUpgradeBack", "btnUpgradeLabelBack");
					Nest(item, item.btnUpgradeBack.gameObject, "bannerUpgradeLockedBack", "bannerUpgradeLockedLabelBack");
					Nest(item, back, "btnUnlockBack", "btnUnlockLabelBack", "btnUnlockValueBack");
					Nest(item, back, "upgradedBack", "upgradedLabelBack");
					Nest(item, back, "bannerLockedEquipmentBack", "bannerLockedEquipmentLabelBack", "bannerLockedEquipStarLabelBack");
					container.items.Add(item);
				}
			}
			window.lockPanel = Child(root, "LockPanel", "UIWidget", "TweenAlpha", "EquipLockInfoPanel").GetComponent<EquipLockInfoPanel>();
			window.lockPanel.gameObject.SetActive(false);
			window.equipInfoPanel = Child(root, "InfoPanel", "UIWidget", "TweenAlpha", "EquipInfoPanel").GetComponent<EquipInfoPanel>();
			window.equipInfoPanel.gameObject.SetActive(false);
			LinkToRoot(root);
		}

		/// <summary>
		/// The collections window: three tabs wired to tabAction1..3, the close and search
		/// buttons, the bottom panel (five item slots, four requisite slots, the charge and
		/// requisite buttons), the charge animation and a picker of three rows of two set entries;
		/// the parts point back at the window.
		/// </summary>
		private static void Collections(GameObject root)
		{
			Window(root);
			CollectionWindow window = root.GetComponent<CollectionWindow>();
			UILabel label;
			GameObject frame = Child(root, "Window", "UIWidget");
			window.closeButton = (UISprite)Button(frame, "CloseButton", window, "OnCloseClick", out label);
			window.searchBtn = Button(root, "BtnSearch", window, "OnSearchClick", out window.searchBtnLabel).GetComponent<UIButton>();
			window.searchInput = Child(root, "Search", "UIInput").GetComponent<UIInput>();
			window.searchInput.label = Child(window.searchInput.gameObject, "Label", "UILabel").GetComponent<UILabel>();
			window.collectionTabs = Child(root, "Tabs", "CollectionTabs").GetComponent<CollectionTabs>();
			window.collectionTabs.tabs = new CollectionTab[3];
			for (int i = 0; i < 3; i++)
			{
				UILabel name;
				GameObject tab = Button(window.collectionTabs.gameObject, "Tab" + (i + 1), window, "tabAction" + (i + 1), out name).gameObject;
				window.collectionTabs.tabs[i] = (CollectionTab)Scenes.Add(tab, "CollectionTab");
				window.collectionTabs.tabs[i].tabName = name;
			}
			CollectionBottomPanel bottom = Child(root, "BottomPanel", "CollectionBottomPanel").GetComponent<CollectionBottomPanel>();
			window.bottomPanel = bottom;
			bottom.chargeButton = Button(bottom.gameObject, "BtnCharge", bottom, "onChargeButton", out bottom.chargeButtonLabel).GetComponent<UIButton>();
			Button(bottom.gameObject, "BtnRequisites", bottom, "OnRequisitesClick", out label);
			Nest(bottom, bottom.gameObject, "statusTape", "statusLabel1", "statusLabel2");
			Nest(bottom, bottom.gameObject, "finalItem");
			Nest(bottom.finalItem, bottom.finalItem.gameObject, "countSprite", "countLabel");
			bottom.itemSlots = new List<CollectionItemSlot>();
			for (int i = 0; i < 5; i++)
			{
				bottom.itemSlots.Add(Child(bottom.gameObject, "Item" + i, "CollectionItemSlot").GetComponent<CollectionItemSlot>());
				bottom.itemSlots[i].bottomPanel = bottom;
				Nest(bottom.itemSlots[i], bottom.itemSlots[i].gameObject, "countSprite", "countLabel");
			}
			bottom.requisitSlots = new List<CollectionRequisitSlot>();
			for (int i = 0; i < 4; i++)
			{
				bottom.requisitSlots.Add(Child(bottom.gameObject, "Requisite" + i, "CollectionRequisitSlot").GetComponent<CollectionRequisitSlot>());
			}
			window.chargeAnimator = Child(root, "ChargeAnimator", "ChargeAnimator").GetComponent<ChargeAnimator>();
			window.chargeAnimator.bottomPanel = bottom;
			window.scrollPicker = Child(root, "Picker", "CollectionPicker").GetComponent<CollectionPicker>();
			window.scrollPicker.scrollView = Child(window.scrollPicker.gameObject, "ScrollView", "UIScrollView", "RSScrollView").GetComponent<RSScrollView>();
			window.scrollPicker._widgets = new UIWidget[3];
			for (int row = 0; row < 3; row++)
			{
				GameObject line = Child(window.scrollPicker.scrollView.gameObject, "Row" + row, "UIWidget");
				window.scrollPicker._widgets[row] = line.GetComponent<UIWidget>();
				CollectionScrollItemContainer container = (CollectionScrollItemContainer)Scenes.Add(line, "CollectionScrollItemContainer");
				container.items = new List<CollectionScrollItem>();
				for (int i = 0; i < 2; i++)
				{
					CollectionScrollItem item = Child(line, "Set" + i, "UISprite", "BoxCollider", "CollectionScrollItem").GetComponent<CollectionScrollItem>();
					Nest(item, item.gameObject, "tapeSprite", "tapeText");
					item.itemIndicators = new List<UISprite>();
					for (int k = 0; k < 5; k++)
					{
						item.itemIndicators.Add(Child(item.gameObject, "Indicator" + k, "UISprite").GetComponent<UISprite>());
					}
					container.items.Add(item);
				}
			}
			LinkToRoot(root);
		}

		/// <summary>
		/// The collection notify: five item cells, the reward cell template of its grid, and the
		/// charge, buy requisites and close buttons.
		/// </summary>
		private static void CollectionsNotify(GameObject root)
		{
			CollectionNotifyPanel panel = root.GetComponent<CollectionNotifyPanel>();
			panel.items = new CollectionNotifyItem[5];
			for (int i = 0; i < 5; i++)
			{
				panel.items[i] = Child(root, "Item" + i, "UIWidget", "CollectionNotifyItem").GetComponent<CollectionNotifyItem>();
			}
			panel.awardGrid = Child(root, "AwardGrid", "UIGrid").GetComponent<UIGrid>();
			panel.awardItem = Child(root, "AwardItem", "UIWidget", "CollectionNotifyItem").GetComponent<UIWidget>();
			panel.awardItem.gameObject.SetActive(false);
			UILabel label;
			Button(root, "BtnCharge", panel, "ChargeCollection", out panel.changeButtonLabel);
			Button(root, "BtnBuyRequisites", panel, "BuyRequisites", out panel.buyRequisitesButtonLabel);
			Button(root, "BtnClose", panel, "HidePanel", out label);
		}

		/// <summary>
		/// A store card template (hidden): the item's name and price, its coin and gem backgrounds
		/// and icons, and its buy, apply, info and find buttons.
		/// </summary>
		private static GameObject StoreCard(GameObject root)
		{
			GameObject card = Child(root, "StoreItem", "UIWidget", "StoreItem");
			StoreItem item = card.GetComponent<StoreItem>();
			item.itemName = Child(card, "Name", "UILabel").GetComponent<UILabel>();
			item.itemPriceCost = Child(card, "Price", "UILabel").GetComponent<UILabel>();
			item.backgrounds = new[] { Child(card, "Background", "UISprite").GetComponent<UISprite>(), Child(card, "BackgroundReal", "UISprite").GetComponent<UISprite>() };
			item.priceTypes = new[] { Child(card, "Coin", "UISprite").GetComponent<UISprite>(), Child(card, "Ruby", "UISprite").GetComponent<UISprite>() };
			item.buttonBuy = (UISprite)Button(card, "BtnBuy", item, "OnBuyButtonPress", out item.buttonBuyLabel);
			item.buttonApply = (UISprite)Button(card, "BtnApply", item, "OnButtonApplyPress", out item.buttonApplyLabel);
			UILabel label;
			item.infoButton = (UISprite)Button(card, "BtnInfo", item, "OnInfoPress", out label);
			item.findButton = (UISprite)Button(card, "BtnFind", item, "OnFindPress", out label);
			card.SetActive(false);
			return card;
		}

		/// <summary>
		/// The mini shop: its grid of store cards and the close button.
		/// </summary>
		private static void MiniShopPrefab(GameObject root)
		{
			Window(root);
			MiniShop shop = root.GetComponent<MiniShop>();
			shop.itemsScroller = Child(root, "Scroller", "UIPanel", "UIScrollView").GetComponent<UIScrollView>();
			shop.itemsGrid = Child(shop.itemsScroller.gameObject, "Grid", "UIGrid").GetComponent<UIGrid>();
			shop.storeItem = StoreCard(root);
			shop.closeButton = Button(root, "BtnClose", shop, "Hide", out shop.buttnCloseLabel);
		}

		/// <summary>
		/// The requisite shop: its grid with the card template (a store item with its buy, apply,
		/// info and find buttons) and the placeholder template, and the buy-all and charge buttons.
		/// </summary>
		private static void RequisiteShopPrefab(GameObject root)
		{
			Window(root);
			RequisiteShop shop = root.GetComponent<RequisiteShop>();
			shop.itemsScroller = Child(root, "Scroller", "UIPanel", "UIScrollView").GetComponent<UIScrollView>();
			shop.itemsGrid = Child(shop.itemsScroller.gameObject, "Grid", "UIGrid").GetComponent<UIGrid>();
			shop.fakeItem = Child(root, "FakeItem", "UIWidget");
			shop.fakeItem.SetActive(false);
			shop.storeItem = StoreCard(root);
			shop.buyAllAndChangeButtonObject = Button(root, "BtnBuyAll", shop, "BuyAllAndCharge", out shop.buyAll);
			shop.changeButtonObject = Button(root, "BtnCharge", shop, "ChangeCollectionNow", out shop.changeButtonLabel);
			UILabel label;
			Button(root, "BtnClose", shop, "Hide", out label);
		}

		/// <summary>
		/// The level-up window: its OK button.
		/// </summary>
		private static void LevelUp(GameObject root)
		{
			Window(root);
			LevelUpWindow window = root.GetComponent<LevelUpWindow>();
			UILabel label;
			window.btnOk = Button(root, "BtnOk", window, "OnOkClick", out label).gameObject;
		}

		/// <summary>
		/// The upgrade window: its upgrade (OK) and close buttons.
		/// </summary>
		private static void UpgradeItem(GameObject root)
		{
			Window(root);
			UpgradeItemWindow window = root.GetComponent<UpgradeItemWindow>();
			window.okButton = Button(root, "BtnOk", window, "OnUpgradeButtonClick", out window.okLabel).GetComponent<UIButton>();
			UILabel label;
			window.closeButton = Button(root, "BtnClose", window, "OnCloseButtonClick", out label).GetComponent<UIButton>();
		}

		/// <summary>
		/// The global map (its camera, input and one anchor per catalogue location, built when the
		/// map first loads, after the storages) and the map HUD with its buttons and panels.
		/// </summary>
		private static void RegisterMap()
		{
			Resources.RegisterPrefab("Interfaces/Map/Prefabs/GlobalMap", GlobalMapPrefab);
			Resources.RegisterPrefab("UI/tablet/MapHUD", MapHud);
			Resources.RegisterPrefab("UI/phone/MapHUD@phone", MapHud);
			Resources.RegisterPrefab("UI/tablet/MapMenu", MapMenuPrefab);
			Resources.RegisterPrefab("UI/phone/MapMenu@phone", MapMenuPrefab);
			Resources.RegisterPrefab("UI/tablet/EnterLocation", EnterLocation);
			Resources.RegisterPrefab("UI/phone/EnterLocation@phone", EnterLocation);
		}

		/// <summary>
		/// The map menu: a button for each of the hub's windows, wired to the menu's handlers.
		/// </summary>
		private static void MapMenuPrefab(GameObject prefab)
		{
			MapMenu menu = prefab.GetComponent<MapMenu>();
			GameObject items = Child(prefab, "Items", "UIWidget");
			Button(items, "BtnBank", menu, "OnBankClick", out menu.bankBtnLabel);
			Button(items, "BtnQuests", menu, "OnQuestClick", out menu.questBtnLabel);
			Button(items, "BtnEvents", menu, "OnEventBtnClick", out menu.eventBtnLabel);
			menu.buttonEquip = Button(items, "BtnEquipment", menu, "OnBtnEquipmentClick", out menu.equipBtnLabel).GetComponent<UIButton>();
			menu.buttonHome = Button(items, "BtnHome", menu, "OnBtnHomeClick", out menu.homeBtnLabel).GetComponent<UIButton>();
			Button(items, "BtnPVP", menu, "OnBtnPVPClick", out menu.pvpBtnLabel);
			Button(items, "BtnCollections", menu, "OnBtnCollectionsClick", out menu.collectionBtnLabel);
			Button(items, "BtnInventory", menu, "OnBtnInventoryClick", out menu.inventoryBtnLabel);
			menu.buttonClose = Button(items, "BtnExit", menu, "OnExitClick", out menu.exitBtnLabel).GetComponent<UIButton>();
			foreach (UIButton button in items.GetComponentsInChildren<UIButton>(true))
			{
				AddScripts(button.gameObject, "MapMenuItemButton");
			}
			Window(prefab);
		}

		/// <summary>
		/// The location window: its open and locked panels with their scroll pickers, the time lock
		/// and the play, back and reroll buttons, each part pointing back at the window.
		/// </summary>
		private static void EnterLocation(GameObject prefab)
		{
			EnterLocationHUD hud = prefab.GetComponent<EnterLocationHUD>();
			UIWidget frame = Child(prefab, "Frame", "UIWidget").GetComponent<UIWidget>();
			frame.height = 768;
			hud.backgroundImage = Child(frame.gameObject, "BackgroundImage", "UITexture").GetComponent<UIWidget>();
			hud.backgroundImage.bottomAnchor.target = frame.transform;
			hud.backgroundTouchCatcher = Child(frame.gameObject, "backgroundTouchCatcher", "UIWidget", "BoxCollider", "EnterLocationBackgroundTouchCatcher").GetComponent<EnterLocationBackgroundTouchCatcher>();
			hud.backgroundTouchCatcher.enterLocationHUD = hud;
			hud.whitePlayAnimation = Child(frame.gameObject, "WhitePlayAnimation", "UISprite", "UIPlayTween").GetComponent<UIPlayTween>();
			// the swipe between the panels: its tween's end switches the scrolls
			hud.spritePlayAnimation = Child(frame.gameObject, "SpritePlayAnimation", "UISprite", "TweenAlpha", "UIPlayTween").GetComponent<UIPlayTween>();
			// each swipe plays the tween again from its start and ends in the frame after the tap,
			// before a typed command can follow (a Play typed during a swipe that the item tutorial
			// starts would leave its arrow over the run)
			hud.spritePlayAnimation.GetComponent<TweenAlpha>().duration = 0.01f;
			hud.spritePlayAnimation.resetOnPlay = true;
			hud.spritePlayAnimation.onFinished.Add(new EventDelegate(hud, "EndSwipeAnimation"));
			EnterLocationOpened opened = Child(prefab, "Opened", "EnterLocationOpened").GetComponent<EnterLocationOpened>();
			hud.enterLocationOpened = opened;
			opened.activeColor = Color.white;
			opened.disableColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			opened.arrows = new UISprite[] { Child(opened.gameObject, "ArrowBack", "UISprite").GetComponent<UISprite>(), Child(opened.gameObject, "ArrowForward", "UISprite").GetComponent<UISprite>() };
			// each tab's block holds its captions and scrolls, shown only while its tab is picked
			Nest(opened, opened.gameObject, "needAndReward", "needLabel", "rewardLabel");
			Nest(opened, opened.gameObject, "canFind", "canFindLabel");
			Nest(opened, opened.gameObject, "tricks", "tricksLabel");
			opened.needScroll = Picker(opened.needAndReward.gameObject, "NeedScroll", EnterLocationScrollPicker.ScrollType.NEED);
			opened.rewardScroll = Picker(opened.needAndReward.gameObject, "RewardScroll", EnterLocationScrollPicker.ScrollType.REWARD);
			opened.canFindScroll = Picker(opened.canFind.gameObject, "CanFindScroll", EnterLocationScrollPicker.ScrollType.REWARD);
			opened.tricksScroll = Picker(opened.tricks.gameObject, "TricksScroll", EnterLocationScrollPicker.ScrollType.TRICKS);
			// the part Visible hides, with the reroll, which a locked contract does not offer
			opened.locationOpened = Child(opened.gameObject, "LocationOpened", "UIWidget").GetComponent<UIWidget>();
			UILabel label;
			opened.ButtonRerollQuest = Button(opened.locationOpened.gameObject, "BtnRerollQuest", opened, "OnClickQuestReroll", out label).GetComponent<UIButton>();
			// the tabs pick their block; the arrows swipe to the block before or after
			opened.needAndRewardButton = Button(opened.gameObject, "needAndRewardButton", opened, "SwitchScreenStateBelonging", out label).GetComponent<UIButton>();
			opened.canFindButton = Button(opened.gameObject, "canFindButton", opened, "SwitchScreenStateCanFind", out label).GetComponent<UIButton>();
			opened.tricksButton = Button(opened.gameObject, "tricksButton", opened, "SwitchScreenStateTricks", out label).GetComponent<UIButton>();
			opened.arrows[0].gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(hud, "SwitchScreenStateBackward"));
			opened.arrows[1].gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(hud, "SwitchScreenStateForward"));
			EnterLocationLocked locked = Child(prefab, "Locked", "EnterLocationLocked").GetComponent<EnterLocationLocked>();
			hud.enterLocationLocked = locked;
			locked.itemsScroller = Picker(locked.gameObject, "ItemsScroll", EnterLocationScrollPicker.ScrollType.LOCKED);
			locked.btnGoTo = (UISprite)Button(locked.gameObject, "BtnGoTo", locked, "GoToTargetQuest", out locked.btnGoToLabel);
			locked.LocationLockedTime = Child(locked.gameObject, "TimeLock", "LocationLockerTime").GetComponent<LocationLockerTime>();
			locked.LocationLockedTime.ButtonBuy = Button(locked.LocationLockedTime.gameObject, "BtnBuy", locked.LocationLockedTime, "OnClickButtonBuy", out locked.LocationLockedTime.ButtonLabel).GetComponent<UIButton>();
			EnterLocationEnterExitButtons buttons = Child(prefab, "Buttons", "EnterLocationEnterExitButtons").GetComponent<EnterLocationEnterExitButtons>();
			hud.enterLocationEnterExitButtons = buttons;
			buttons.btnPlay = (UISprite)Button(buttons.gameObject, "BtnPlay", buttons, "OnClickPlay", out buttons.btnPlayLabel);
			buttons.btnBack = (UISprite)Button(buttons.gameObject, "BtnBack", buttons, "OnClickBack", out buttons.btnBackLabel);
			buttons.btnOpen = (UISprite)Button(buttons.gameObject, "BtnOpen", buttons, "OnClickOpen", out buttons.btnOpenLabel);
			hud.enterLocationProgressBar = Child(prefab, "ProgressBar", "EnterLocationProgressBar").GetComponent<EnterLocationProgressBar>();
			hud.enterLocationProgressBar.enterPVPWindow = Missing<EnterPVPWindow>();
			LinkToRoot(prefab);
			Window(prefab);
		}

		/// <summary>
		/// A reference the prefab leaves empty: a destroyed object, which the code sees as null and
		/// the placeholder filling leaves alone.
		/// </summary>
		private static T Missing<T>() where T : Component
		{
			GameObject go = new GameObject("Missing");
			go.SetActive(false);
			T missing = go.AddComponent<T>();
			UnityEngine.Object.DestroyImmediate(go);
			return missing;
		}

		private static EnterLocationScrollPicker Picker(GameObject parent, string name, EnterLocationScrollPicker.ScrollType type)
		{
			EnterLocationScrollPicker picker = Child(parent, name, "UIPanel", "UIScrollView", "EnterLocationScrollPicker").GetComponent<EnterLocationScrollPicker>();
			picker.Type = type;
			picker.itemPrefab = Child(picker.gameObject, "Item", "UISprite", "EnterLocationScrollElement").GetComponent<UIWidget>();
			// the row's plates and the wrong slot's button, shown and hidden with their slots
			EnterLocationScrollElement element = picker.itemPrefab.GetComponent<EnterLocationScrollElement>();
			Nest(element, picker.itemPrefab.gameObject, "slotGood", "plateGood");
			Nest(element, picker.itemPrefab.gameObject, "plateGood", "plateGoodLabel");
			Nest(element, picker.itemPrefab.gameObject, "slotWrong", "plateWrong", "btnWrong");
			Nest(element, picker.itemPrefab.gameObject, "plateWrong", "plateWrongLabel");
			Nest(element, picker.itemPrefab.gameObject, "btnWrong", "btnWrongLabel");
			return picker;
		}

		private static void GlobalMapPrefab(GameObject map)
		{
			AddScripts(map, "GlobalMapCamera", "GlobalMapInput");
			GlobalMap globalMap = map.GetComponent<GlobalMap>();
			GameObject camera = Child(map, "MapCamera", "Camera", "GlobalMapBlur");
			camera.GetComponent<Camera>().orthographic = true;
			camera.transform.localPosition = new Vector3(0f, 0f, -100f);
			map.GetComponent<GlobalMapCamera>().mapCamera = camera.GetComponent<Camera>();
			GameObject anchors = Child(map, "MapAnchors", "MapAnchors");
			List<MapAnchor> list = new List<MapAnchor>();
			for (int i = 0; i < LocationsStorage.Get.Size(); i++)
			{
				int id = LocationsStorage.Get.ObjectAt(i).id;
				GameObject anchor = Child(anchors, "_map_button_" + id, "BoxCollider", "MapAnchor");
				anchor.layer = LayerMask.NameToLayer("GlobalMap");
				anchor.transform.localPosition = new Vector3(-1200f + 400f * (i % 7), -900f + 450f * (i / 7), 0f);
				list.Add(anchor.GetComponent<MapAnchor>());
			}
			anchors.GetComponent<MapAnchors>().anchors = list.ToArray();
			globalMap.mapAnchors = anchors.GetComponent<MapAnchors>();
		}

		/// <summary>
		/// The HUD: its top panel and debug info on the root, the buttons under Window wired to the
		/// handlers the prefab names, the location button template, and the quest and offer lists
		/// with their item templates.
		/// </summary>
		private static void MapHud(GameObject root)
		{
			AddScripts(root, "MapDebugInfo", "MapTopPanel");
			MapDebugInfo debug = root.GetComponent<MapDebugInfo>();
			debug.debugInfoContainer = Child(root, "DebugInfo", "UIWidget");
			debug.debugInfoLabel = Child(debug.debugInfoContainer, "debugInfoLabel", "UILabel").GetComponent<UILabel>();
			Button(debug.debugInfoContainer, "BtnCheats", debug, "OnCheatPanelClick", out _);
			MapHUD hud = root.GetComponent<MapHUD>();
			MapTopPanel top = root.GetComponent<MapTopPanel>();
			Child(root, "MapInput", "UIWidget", "BoxCollider", "MapInputEvents");
			GameObject window = Child(root, "Window", "UIWidget");
			GameObject left = Child(window, "ButtonsLeftContainer", "UIWidget");
			GameObject right = Child(window, "ButtonsRightContainer", "UIWidget");
			hud.buttonLeftContainer = left.GetComponent<UIWidget>();
			hud.buttonRightContainer = right.GetComponent<UIWidget>();
			hud.EquipmentButtonWidget = Button(left, "BtnEquipment", hud, "OnBtnEquipmentClick", out hud.btnEquipmentLabel);
			hud.CollectionButtonWidget = Button(left, "BtnCollections", hud, "OnBtnCollectionsClick", out hud.btnCollectionsLabel);
			hud.TrickButtonWidget = Button(left, "BtnTricks", hud, "OnBtnTricksClick", out hud.btnTricksLabel);
			hud.btnTricks = hud.TrickButtonWidget.GetComponent<UIButton>();
			Button(left, "BtnInventory", hud, "OnBtnInventoryClick", out hud.btnInventoryLabel);
			hud.ShopButtonWidget = Button(right, "BtnShop", hud, "OnBtnShopClick", out hud.btnShopLabel);
			hud.buttonHome = hud.HomeButtonWidget = Button(right, "BtnHome", hud, "OnBtnHomeClick", out hud.btnHomeLabel);
			hud.buttonPvp = hud.PVPButtonWidget = Button(right, "BtnPVP", hud, "OnBtnPVPClick", out hud.btnPVPLabel);
			hud.buttonEvent = Button(right, "BtnEvent", hud, "OnEventBtnClick", out hud.buttonEventLabel);
			UILabel label;
			hud.btnGpgs = Button(right, "BtnGpgs", hud, "OnBtnGpgsClick", out label).GetComponent<UIButton>();
			hud.buttonGI = Button(right, "BtnGI", hud, "OnBtnGiClick", out label);
			hud.btnZoomIn = Button(window, "BtnZoomIn", hud, "OnBtnZoomInClick", out label).GetComponent<UIButton>();
			hud.btnZoomOut = Button(window, "BtnZoomOut", hud, "OnBtnZoomOutClick", out label).GetComponent<UIButton>();
			Button(window, "BtnMenu", hud, "ShowMapMenu", out label);
			Button(Child(window, "BtnSettingsContainer", "UIWidget"), "BtnSettings", top, "OnBtnSettingsClick", out label);
			Button(Child(window, "BtnScreenShotContainer", "UIWidget"), "BtnScreenShot", top, "OnBtnScreenshotClick", out label);
			GameObject panel = Child(root, "TopPanel", "UIWidget");
			top.topPanel = panel.GetComponent<UIWidget>();
			hud.EnergyContainer = Button(panel, "BtnAddLives", top, "OnAddLivesClick", out top.energyProgresLabel);
			hud.ManaContainer = Button(panel, "BtnMana", top, "OnManaInfoShow", out top.manaProgressLabel);
			hud.LevelContainer = Button(panel, "BtnExp", top, "OnExpInfoShow", out top.playerLevel);
			Button(panel, "BtnAddGold", top, "OnAddGoldClick", out top.goldCount);
			Button(panel, "BtnAddDiamonds", top, "OnAddDiamondsClick", out top.diamondsCount);
			hud.HonorContainer = Button(panel, "BtnHonor", top, "OnHonorClick", out top.authorityLevelLabel);
			hud.StarsBackground = Button(panel, "BtnStars", top, "OnStarsClick", out top.starProgressLabel);
			hud.ShieldContainer = Button(panel, "BtnAddShield", top, "OnAddShieldClick", out top.shieldProgressLabel);
			top.buttonShieldShop = hud.ShieldContainer.GetComponent<UISprite>();
			top.equipmentHero = Child(panel, "HeroFace", "UITexture", "EquipmentHeroRT").GetComponent<EquipmentHeroRT>();
			top.equipmentHero.mode = EquipmentHeroRT.Mode.FACE;

			hud.drop = Child(root, "Drop", "Drop").GetComponent<Drop>();
			hud.drop.itemPrefab = Child(hud.drop.gameObject, "DropItem", "DropItem2");
			hud.drop.shadowPrefab = Child(hud.drop.gameObject, "DropShadow", "UITexture");
			hud.locations = Child(root, "Locations", new string[0]);
			hud.locationPrefab = Child(root, "LocationPrefab", "MapLocationButton");
			MapLocationButton location = hud.locationPrefab.GetComponent<MapLocationButton>();
			location.btnEnter = Button(hud.locationPrefab, "BtnEnter", location, "OnBtnEnterClick", out location.btnEnterLabel).GetComponent<UIButton>();
			// the unlock's price fades with its label
			Nest(location, hud.locationPrefab, "btnEnterPayLabel", "btnEnterPayPrice");
			// as does the level it needs with its holder
			Nest(location, hud.locationPrefab, "locationMinLevel", "locationMinLevelLabel");

			hud.mapMissionSMH = Child(root, "MapMissionSMH", "MapMissionSMH").GetComponent<MapMissionSMH>();
			// the story panel and the contracts' panel, one shown at a time, both in the container
			Nest(hud.mapMissionSMH, hud.mapMissionSMH.gameObject, "container");
			Nest(hud.mapMissionSMH, hud.mapMissionSMH.container.gameObject, "storyContainer", "storyQuestDescription", "storyNpcIcon", "isNew");
			Nest(hud.mapMissionSMH, hud.mapMissionSMH.container.gameObject, "farmForStoryContainer", "farmForStoryDescription", "countLabel", "isComplete");
			hud.mapMissionSMH.storyButton = Button(hud.mapMissionSMH.storyContainer.gameObject, "BtnStory", hud.mapMissionSMH, "ShowLocationClick", out hud.mapMissionSMH.storyQuestTitle).GetComponent<UIButton>();
			hud.mapMissionSMH.farmButton = Button(hud.mapMissionSMH.farmForStoryContainer.gameObject, "BtnFarm", hud.mapMissionSMH, "ShowFarmLocation", out hud.mapMissionSMH.farmForStoryTitle).GetComponent<UIButton>();
			GameObject quests = Child(root, "QuestContainer", "UIWidget");
			hud.questContainer = quests.GetComponent<UIWidget>();
			hud.mapQuestPanel = Child(quests, "QuestPanel", "MapQuestPanel").GetComponent<MapQuestPanel>();
			hud.mapQuestPanel.scrollElement = Child(hud.mapQuestPanel.gameObject, "QuestItem", "UISprite", "UIPlayTween", "MapQuestScrollElement").GetComponent<UIWidget>();
			GameObject events = Child(root, "EventContainer", "UIWidget");
			hud.eventContainer = events.GetComponent<UIWidget>();
			MapEventPanel offers = Child(events, "EventPanel", "MapEventPanel").GetComponent<MapEventPanel>();
			offers.scrollElement = Child(offers.gameObject, "EventItem", "UISprite", "MapEventScrollElement").GetComponent<UIWidget>();
		}

		/// <summary>
		/// A button with its label, whose click runs the handler the prefab names.
		/// </summary>
		private static UIWidget Button(GameObject parent, string name, MonoBehaviour target, string handler, out UILabel label)
		{
			GameObject button = Child(parent, name, "UISprite", "BoxCollider", "UIButton");
			button.GetComponent<UIButton>().onClick.Add(new EventDelegate(target, handler));
			label = Child(button, "Label", "UILabel").GetComponent<UILabel>();
			return button.GetComponent<UIWidget>();
		}

		private static void Register(string path, params string[] scripts)
		{
			List<Type> types = new List<Type>();
			foreach (string script in scripts)
			{
				Type type = GameHost.GameAssembly.GetType(script);
				if (type != null)
				{
					types.Add(type);
				}
			}
			Resources.RegisterPrefab(path, types.ToArray());
		}
	}
}
