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

		public static void Register()
		{
			for (int i = 0; i < Windows.GetLength(0); i++)
			{
				Register("UI/tablet/" + Windows[i, 0], Windows[i, 1]);
				Register("UI/phone/" + Windows[i, 0] + "@phone", Windows[i, 1]);
				Resources.RegisterPrefabFinish("UI/tablet/" + Windows[i, 0], Window);
				Resources.RegisterPrefabFinish("UI/phone/" + Windows[i, 0] + "@phone", Window);
			}
			Register("UI/tablet/RunHUD", RunHudParts);
			Register("UI/phone/RunHUD@phone", RunHudParts);
			Resources.RegisterPrefab("UI/tablet/RunHUD", RunHud);
			Resources.RegisterPrefab("UI/phone/RunHUD@phone", RunHud);
			Resources.RegisterPrefab("UI/tablet/ExitLocation", ExitLocation);
			Resources.RegisterPrefab("UI/phone/ExitLocation@phone", ExitLocation);
			CutScenes.Clear();
			Resources.AddLoader(CutScene);
			foreach (KeyValuePair<string, string[]> prefab in Others)
			{
				Register(prefab.Key, prefab.Value);
			}
			RegisterRun();
			RegisterMap();
		}

		/// <summary>
		/// A window that waits for no game event (the inspector's DEFAULT_UNUSED), so that Show
		/// queues it at once.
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
			Resources.RegisterPrefab("Halls/Hall1", Hall);
			Resources.RegisterPrefab("Halls/FinalGate", Hall);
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
			Child(hero, "CheckForFarEnemies", "SphereCollider", "CheckForFarEnemies");
			Child(hero, "CheckForScoreItems", "SphereCollider", "CheckForScoreItems");
			Child(hero, "SideDamageCheckerLeft", "BoxCollider", "SideDamageChecker");
			Child(hero, "SideDamageCheckerRight", "BoxCollider", "SideDamageChecker");
			Child(hero, "DamageForwardEnemy", "BoxCollider", "AudioPointer", "DamageForwardEnemy");
			GameObject eagle = Child(hero, "Eagle", "Animator", "Eagle");
			eagle.SetActive(false);
			PlayerMotor motor = hero.GetComponent<PlayerMotor>();
			motor.Speeds = new float[] { 0f, 0f, 2f, 4f, 10f, 14f };
			motor.Eagle = eagle;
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
		/// The run HUD: the goal panels (sprites with their widget script), the parts linked to the
		/// HUD, and the pause button.
		/// </summary>
		private static void RunHud(GameObject prefab)
		{
			RunMissionInfo info = prefab.GetComponent<RunMissionInfo>();
			info.missionInfo = Child(prefab, "missionInfo", "UISprite", "RunMissionInfoWidget").GetComponent<RunMissionInfoWidget>();
			info.missionInfoGold = Child(prefab, "missionInfoGold", "UISprite", "RunMissionInfoWidget").GetComponent<RunMissionInfoWidget>();
			LinkToRoot(prefab);
			Child(prefab, "pauseButton", "UIButton").GetComponent<UIButton>().onClick.Add(new EventDelegate(prefab.GetComponent<RunHUD>(), "OnBtnPauseClicked"));
		}

		/// <summary>
		/// The results window: its parts linked to it, and the reward button that closes it.
		/// </summary>
		private static void ExitLocation(GameObject prefab)
		{
			LinkToRoot(prefab);
			ExitLocationHUD hud = prefab.GetComponent<ExitLocationHUD>();
			hud.btnGetReward.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(hud, "Close"));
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
		/// The global map (its camera, input and one anchor per catalogue location, built when the
		/// map first loads, after the storages) and the map HUD with its buttons and panels.
		/// </summary>
		private static void RegisterMap()
		{
			Resources.RegisterPrefab("Interfaces/Map/Prefabs/GlobalMap", GlobalMapPrefab);
			Resources.RegisterPrefab("UI/tablet/MapHUD", MapHud);
			Resources.RegisterPrefab("UI/phone/MapHUD@phone", MapHud);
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
			MapHUD hud = root.GetComponent<MapHUD>();
			MapTopPanel top = root.GetComponent<MapTopPanel>();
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

			hud.locations = Child(root, "Locations", new string[0]);
			hud.locationPrefab = Child(root, "LocationPrefab", "MapLocationButton");
			MapLocationButton location = hud.locationPrefab.GetComponent<MapLocationButton>();
			location.btnEnter = Button(hud.locationPrefab, "BtnEnter", location, "OnBtnEnterClick", out location.btnEnterLabel).GetComponent<UIButton>();

			GameObject quests = Child(root, "QuestContainer", "UIWidget");
			hud.questContainer = quests.GetComponent<UIWidget>();
			hud.mapQuestPanel = Child(quests, "QuestPanel", "MapQuestPanel").GetComponent<MapQuestPanel>();
			hud.mapQuestPanel.scrollElement = Child(hud.mapQuestPanel.gameObject, "QuestItem", "UISprite", "MapQuestScrollElement").GetComponent<UIWidget>();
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
