/*
 * Exercises the global map screen through a Session. Each [Fact] passes a private static body to
 * Isolated.OnMap, which hands it a Session, or to Isolated.Run for a body with no parameter. A
 * body acts with game.Run commands (click, drag, tap, axis, input) and with direct calls to game
 * singletons, then asserts on those singletons and on the text dump from game.Screen(). Shared
 * helpers fetch a location's MapAnchor and the map camera's transform, and wait until the camera
 * stops zooming; bodies call that wait before reading camera positions. The PvP-after-story test
 * runs three bodies in a fixed order over one data folder whose path is kept in an environment
 * variable.
 */
using System;
using evbenia;
using player;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MapTests
	{
		/// <summary>
		/// Looks the anchor up through GlobalMap.Get.mapAnchors by location id. The bodies here use
		/// ids 1, 2 and 3: 1 starts unlocked, 2 is locked behind a minimum level, and 3 is locked
		/// with a pay label.
		/// </summary>
		private static MapAnchor Anchor(int locationId)
		{
			return GlobalMap.Get.mapAnchors.GetAnchorForLocation(locationId);
		}

		private static Transform MapCamera
		{
			get { return GlobalMap.Get.mapCameraController.mapCamera.transform; }
		}

		/// <summary>
		/// Polls until the camera controller reports no zoom in progress, with 300 as WaitFor's
		/// limit. Positions read while a zoom is still animating would be mid-flight values, so
		/// every position or visibility check that follows a fly-to or zoom button waits here
		/// first.
		/// </summary>
		private static void WaitForCamera(Session game)
		{
			game.WaitFor(() => !GlobalMap.Get.mapCameraController.IsZooming, 300);
		}

		[Fact]
		public void MapPutsAButtonAndMarkerOnEveryLocation()
		{
			Isolated.OnMap(MapBuilt);
		}

		/// <summary>
		/// Each location button sits under MapHUD's locations container as "Location_" plus its id,
		/// and Assert.Same checks that the anchor holds that very component. Location 2 is locked,
		/// shows "5" as its minimum level and carries a LocationEffect child under its locked
		/// object; location 1 has none of these.
		/// </summary>
		private static void MapBuilt(Session game)
		{
			MapAnchor forest = Anchor(1);
			MapAnchor caves = Anchor(2);
			Assert.Same(forest.LocationButton, MapHUD.Get.locations.transform.Find("Location_1").GetComponent<MapLocationButton>());
			Assert.Same(caves.LocationButton, MapHUD.Get.locations.transform.Find("Location_2").GetComponent<MapLocationButton>());
			Assert.False(forest.LocationButton.Locked);
			Assert.True(caves.LocationButton.Locked);
			Assert.Equal("5", caves.LocationButton.locationMinLevelLabel.text);
			Assert.NotNull(caves.locked.transform.Find("LocationEffect"));
			Assert.Null(forest.locked.transform.Find("LocationEffect"));
			// the map flies to the story quest's location and shows only its button
			game.WaitFor(() => GlobalMap.Get.MapAnchorInZoom == forest, 300);
			// The anchor can already be set while the camera is still moving, so the wait for the
			// zoom to end comes before the visibility checks.
			WaitForCamera(game);
			Assert.True(forest.LocationButton.IsVisible);
			Assert.True(forest.LocationButton.btnEnter.isEnabled);
			Assert.False(caves.LocationButton.IsVisible);
			Assert.Contains("Locations/Location_1/BtnEnter [button]", game.Screen());
		}

		[Fact]
		public void StoryProgressOpensALocationTheLevelNowReaches()
		{
			Isolated.OnMap(LevelReached);
		}

		/// <summary>
		/// Setting userLevel to 5 matches the "5" minimum that MapBuilt reads for location 2.
		/// STORY_PROGRESS_UPDATED plus one frame lets the map re-check its locks, after which the
		/// button is unlocked, its effect is removed, the minimum-level label is faded to alpha 0,
		/// and a user location record for id 2 exists.
		/// </summary>
		private static void LevelReached(Session game)
		{
			MapAnchor caves = Anchor(2);
			player.Player.Get.playerData.userLevel = 5;
			EventManager.Get.FireEvent(EngineEvent.STORY_PROGRESS_UPDATED);
			game.Frames(1);
			Assert.False(caves.LocationButton.Locked);
			Assert.Null(caves.locked.transform.Find("LocationEffect"));
			Assert.Equal(0f, caves.LocationButton.locationMinLevel.alpha);
			Assert.NotNull(UserLocationsStorage.Get.getLocation(2));
		}

		[Fact]
		public void LocationsUpdateDropsAndRestoresTheButtonOfADisabledLocation()
		{
			Isolated.OnMap(LocationDisabled);
		}

		/// <summary>
		/// The disabled flag is set on the catalogue entry from LocationsStorage, not on the user
		/// record. Each LOCATIONS_UPDATED plus one frame rebuilds the buttons: with the flag at 1
		/// the Location_2 object is gone, and with it back at 0 the object returns. The restored
		/// button is still locked because the player's level has not changed.
		/// </summary>
		private static void LocationDisabled(Session game)
		{
			MapAnchor caves = Anchor(2);
			LocationsStorage.Get.getLocation(2).disabled = 1;
			EventManager.Get.FireEvent(EngineEvent.LOCATIONS_UPDATED);
			game.Frames(1);
			Assert.True(caves.IsDisabled);
			Assert.Null(MapHUD.Get.locations.transform.Find("Location_2"));
			LocationsStorage.Get.getLocation(2).disabled = 0;
			EventManager.Get.FireEvent(EngineEvent.LOCATIONS_UPDATED);
			game.Frames(1);
			Assert.False(caves.IsDisabled);
			Assert.NotNull(MapHUD.Get.locations.transform.Find("Location_2"));
			Assert.True(caves.LocationButton.Locked);
		}

		[Fact]
		public void DragAndZoomButtonsMoveTheMapCamera()
		{
			Isolated.OnMap(DragAndZoom);
		}

		/// <summary>
		/// The camera moves against the drag, so a drag of (-200, -100) must raise x by more than
		/// 100 and y by more than 50. Zoom steps then run from full zoom on location 1 (zoom-in
		/// disabled), to step 1 at defaultSize, to maxSize (zoom-out disabled), and back to step 1.
		/// </summary>
		private static void DragAndZoom(Session game)
		{
			game.FinishTutorials();
			game.WaitFor(() => GlobalMap.Get.MapAnchorInZoom == Anchor(1), 300);
			WaitForCamera(game);
			// The start position is read only after the fly-to to location 1 has settled, so the
			// drag alone accounts for the change.
			Vector3 start = MapCamera.localPosition;
			game.Run("drag MapInput -200 -100");
			Assert.True(MapCamera.localPosition.x > start.x + 100f, "x " + start.x + " -> " + MapCamera.localPosition.x);
			Assert.True(MapCamera.localPosition.y > start.y + 50f, "y " + start.y + " -> " + MapCamera.localPosition.y);
			Assert.False(MapHUD.Get.btnZoomIn.isEnabled);
			game.Run("click BtnZoomOut");
			WaitForCamera(game);
			Camera camera = GlobalMap.Get.mapCameraController.mapCamera;
			// Step 1 is the first zoom-out from a location; the size is compared to one decimal
			// place because the zoom eases into it.
			Assert.Equal(1, GlobalMap.Get.mapCameraController.CurrentZoomStep);
			Assert.Equal(GlobalMap.Get.mapCameraController.defaultSize, camera.orthographicSize, 1);
			Assert.True(MapHUD.Get.btnZoomIn.isEnabled);
			// Leaving the location's zoom also clears the map's anchor in zoom.
			Assert.Null(GlobalMap.Get.MapAnchorInZoom);
			game.Run("click BtnZoomOut");
			WaitForCamera(game);
			Assert.Equal(GlobalMap.Get.mapCameraController.maxSize, camera.orthographicSize, 1);
			Assert.False(MapHUD.Get.btnZoomOut.isEnabled);
			game.Run("click BtnZoomIn");
			WaitForCamera(game);
			Assert.Equal(1, GlobalMap.Get.mapCameraController.CurrentZoomStep);
		}

		[Fact]
		public void CameraStaysInsideTheMap()
		{
			Isolated.OnMap(CameraClamped);
		}

		/// <summary>
		/// The camera's half extents are orthographicSize vertically and orthographicSize × aspect
		/// horizontally, so its centre stops that far inside each map edge. For example, a size of
		/// 100 and an aspect of 1.5 give a halfWidth of 150, and x stops at -MAP_WIDTH/2 + 150. The
		/// drag of +5000 pushes the camera to the negative corner and -9000 pushes it to the
		/// positive one.
		/// </summary>
		private static void CameraClamped(Session game)
		{
			game.FinishTutorials();
			WaitForCamera(game);
			game.Run("drag MapInput 5000 5000");
			Camera camera = GlobalMap.Get.mapCameraController.mapCamera;
			float halfWidth = camera.orthographicSize * camera.aspect;
			Assert.Equal(-GlobalMapCamera.MAP_WIDTH * 0.5f + halfWidth, MapCamera.localPosition.x, 1);
			Assert.Equal(-GlobalMapCamera.MAP_HEIGHT * 0.5f + camera.orthographicSize, MapCamera.localPosition.y, 1);
			game.Run("drag MapInput -9000 -9000");
			Assert.Equal(GlobalMapCamera.MAP_WIDTH * 0.5f - halfWidth, MapCamera.localPosition.x, 1);
			// the top edge is lowered under the HUD's top panel
			Assert.Equal(GlobalMapCamera.MAP_HEIGHT * 0.5f - camera.orthographicSize - 230f, MapCamera.localPosition.y, 1);
		}

		/// <summary>
		/// The intro's reward closes its story quest, and the map's story panel shows the next one.
		/// </summary>
		[Fact]
		public void StoryPanelMovesOnWhenTheStoryRewardIsTaken()
		{
			// Isolated.Run is used because the body creates its own Session and plays the intro
			// run instead of starting on the map.
			Isolated.Run(StoryPanelAfterReward);
		}

		private static void StoryPanelAfterReward()
		{
			using (Session game = new Session())
			{
				// The steps must run in this order: start the intro run, reach its final gate,
				// then take the reward that closes the story quest.
				game.StartIntroRun();
				game.EnterFinalGate();
				game.TakeReward();
				// One frame lets the map's story panel pick up the next quest before its text is
				// read.
				game.Frames(1);
				Assert.Equal("Hear out the guard", MapHUD.Get.mapMissionSMH.storyQuestDescription.text);
			}
		}

		[Fact]
		public void StoryButtonAndJoystickMoveTheMapUnlessAWindowIsOpen()
		{
			Isolated.OnMap(FlyAndJoystick);
		}

		/// <summary>
		/// After a 600 drag the camera is away from location 1's x, and BtnStory flies it back to
		/// that anchor. A joystick press followed by a release moves the camera by exactly
		/// joystickSpeed, while the same press with Settings open moves nothing. The closing
		/// section checks that a tutorial fly-to ignores drags and hides other locations' buttons.
		/// </summary>
		private static void FlyAndJoystick(Session game)
		{
			game.FinishTutorials();
			WaitForCamera(game);
			game.Run("drag MapInput 600 0");
			// The comparison is made at one decimal place, so the drag must have moved the camera
			// off the anchor's x by a visible amount.
			Assert.NotEqual(Anchor(1).transform.localPosition.x, MapCamera.localPosition.x, 1);
			game.Run("click BtnStory");
			WaitForCamera(game);
			Assert.Same(Anchor(1), GlobalMap.Get.MapAnchorInZoom);
			float x = MapCamera.localPosition.x;
			// Axis 1 followed by axis 0 is a single step; the next check expects exactly one
			// joystickSpeed of travel.
			game.Run("axis Horizontal 1");
			game.Run("axis Horizontal 0");
			Assert.Equal(x + GlobalMap.Get.mapInputController.joystickSpeed, MapCamera.localPosition.x, 1);
			game.Run("click BtnSettings");
			Assert.IsType<Settings>(WindowManager.Get.activeWindow);
			x = MapCamera.localPosition.x;
			game.Run("axis Horizontal 1");
			game.Run("axis Horizontal 0");
			Assert.Equal(x, MapCamera.localPosition.x, 1);
			// All windows are closed before the fly-to, because an open window blocks the input
			// the next part measures.
			WindowManager.Get.HideAllWindow();
			// a tutorial's fly-to leaves only the location's button live and holds the camera
			GlobalMap.Get.MoveToLocation(1, false, true);
			WaitForCamera(game);
			// The position is held at the end of the tutorial fly-to, and after the drag it must
			// match exactly, not just to one decimal place.
			Vector3 held = MapCamera.localPosition;
			game.Run("drag MapInput -300 0");
			Assert.Equal(held, MapCamera.localPosition);
			Assert.False(Anchor(2).LocationButton.IsVisible);
		}

		/// <summary>
		/// Clicks the button, checks that the active window is of type T, closes all windows, and
		/// waits two frames until none is active. Every call therefore leaves an empty window
		/// stack, which is why HubButtons reopens the menu before each menu item.
		/// </summary>
		private static void OpensWindow<T>(Session game, string button) where T : BaseWindow2
		{
			game.Run("click " + button);
			Assert.IsType<T>(WindowManager.Get.activeWindow);
			WindowManager.Get.HideAllWindow();
			game.Frames(2);
			Assert.Null(WindowManager.Get.activeWindow);
		}

		[Fact]
		public void HubButtonsOpenTheirWindows()
		{
			Isolated.OnMap(HubButtons);
		}

		/// <summary>
		/// Waits for an active holiday event so that BtnEvent exists. A map tutorial may or may not
		/// be showing at this point, which is why the branch handles both cases.
		/// </summary>
		private static void HubButtons(Session game)
		{
			game.WaitFor(() => PlayerHolidayEvents.Get.HaveActiveEvent());
			WaitForCamera(game);
			if (ScreenManager.Get.tutorial.IsShow())
			{
				// the menu stays closed while a tutorial shows
				game.Run("click BtnMenu");
				Assert.Null(MapMenu.Get);
				game.FinishTutorials();
			}
			game.Run("click BtnMenu");
			Assert.IsType<MapMenu>(WindowManager.Get.activeWindow);
			Assert.Contains("MapMenu/Items/BtnBank [button]", game.Screen());
			OpensWindow<BankWindow>(game, "MapMenu/Items/BtnBank");
			// OpensWindow closed the menu along with the bank window, so the menu is opened again.
			game.Run("click BtnMenu");
			OpensWindow<EquipmentWindow>(game, "MapMenu/Items/BtnEquipment");
			game.Run("click BtnMenu");
			// BtnExit closes the menu by itself; two frames let MapMenu.Get clear before the null
			// checks.
			game.Run("click MapMenu/Items/BtnExit");
			game.Frames(2);
			Assert.Null(MapMenu.Get);
			Assert.Null(WindowManager.Get.activeWindow);
			OpensWindow<ShopInventoryWindow>(game, "BtnShop");
			OpensWindow<CollectionWindow>(game, "BtnCollections");
			OpensWindow<EquipmentWindow>(game, "BtnEquipment");
			OpensWindow<HolidayEventWindow>(game, "BtnEvent");
			OpensWindow<BankWindow>(game, "BtnAddGold");
			OpensWindow<MiniShop>(game, "BtnAddLives");
			OpensWindow<Settings>(game, "BtnSettings");
			OpensWindow<EnterPvPNameWindow>(game, "BtnPVP");
		}

		[Fact]
		public void HomeAndPvpNeedTheNetworkAndTheHouseTutorial()
		{
			Isolated.OnMap(HomeAndPvpLocks);
		}

		/// <summary>
		/// With the network reachable, BtnHome is refused with "need_power". After reachability is
		/// set to NotReachable, both BtnPVP and BtnHome are refused with "error_enter_pvp", so the
		/// network check wins over the house check.
		/// </summary>
		private static void HomeAndPvpLocks(Session game)
		{
			game.FinishTutorials();
			game.Run("click BtnHome");
			InfoWindow info = Assert.IsAssignableFrom<InfoWindow>(WindowManager.Get.activeWindow);
			Assert.Equal("need_power", info.infoWindowParameters.wndCode);
			WindowManager.Get.HideAllWindow();
			// Two frames after HideAllWindow let the info window close, so the next click's window
			// is the only one active.
			game.Frames(2);
			EngineLoop.SetInternetReachability(NetworkReachability.NotReachable);
			game.Run("click BtnPVP");
			info = Assert.IsAssignableFrom<InfoWindow>(WindowManager.Get.activeWindow);
			Assert.Equal("error_enter_pvp", info.infoWindowParameters.wndCode);
			WindowManager.Get.HideAllWindow();
			game.Frames(2);
			game.Run("click BtnHome");
			info = Assert.IsAssignableFrom<InfoWindow>(WindowManager.Get.activeWindow);
			Assert.Equal("error_enter_pvp", info.infoWindowParameters.wndCode);
		}

		[Fact]
		public void TopPanelShowsThePlayerAndCountsDownItsTimers()
		{
			Isolated.OnMap(TopPanel);
		}

		/// <summary>
		/// Checks that the top panel's level, gold and star labels match the player singletons. The
		/// star label is built as current, markup, "/", max, markup, as in the expected string. The
		/// shield end is set one hour ahead on both the server player and the local setting, then
		/// both are cleared, and the label is watched as it follows.
		/// </summary>
		private static void TopPanel(Session game)
		{
			MapTopPanel top = MapHUD.Get.GetComponent<MapTopPanel>();
			Assert.Equal(player.Player.Get.playerData.userLevel.ToString(), top.playerLevel.text);
			Assert.Equal(PlayerMoney.Get.GetGameMoney().ToString(), top.goldCount.text);
			Assert.Equal(player.PlayerSkills.Get.CurrentStars + "[bd7111]/" + player.PlayerSkills.Get.MaxStars + "[-]", top.starProgressLabel.text);
			GameServerPlayer me = game.Server.GetPlayer(player.Player.Get.GetUserId());
			me.shieldEnd = GameInfo.Get.systemTime + 3600;
			UserSettingsStorage.Get.setLong(USER_SETTING.PLAYER_SHIELD_END, (long)me.shieldEnd);
			// The first wait only needs the label to leave the no-shield text; the 1500 limit
			// below is longer because the label has to tick over to a new second.
			game.WaitFor(() => top.shieldProgressLabel.text != LocalizationStorage.text("maphud.noshield"), 200);
			string shield = top.shieldProgressLabel.text;
			// the shield's time left is counted down each second
			game.WaitFor(() => top.shieldProgressLabel.text != shield, 1500);
			me.shieldEnd = 0;
			UserSettingsStorage.Get.setLong(USER_SETTING.PLAYER_SHIELD_END, 0);
			game.WaitFor(() => top.shieldProgressLabel.text == LocalizationStorage.text("maphud.noshield"), 200);
		}

		/// <summary>
		/// A new player's honour (0) is within the catalogue's second honour level, from which the
		/// map shows its home button and the honour counter.
		/// </summary>
		[Fact]
		public void HomeAndHonourShowOnANewPlayersMap()
		{
			Isolated.OnMap(HomeShown);
		}

		private static void HomeShown(Session game)
		{
			game.FinishTutorials();
			// CheckShowInterfaces is called directly so the button set is recomputed now that the
			// tutorials are finished.
			MapHUD.Get.CheckShowInterfaces();
			string screen = game.Screen();
			Assert.Contains("BtnHome [button]", screen);
			Assert.Contains("BtnHonor [button]", screen);
		}

		/// <summary>
		/// The story quests after the Forest's open the map's hub in turn: quest 51 its mana, 72 its
		/// shop and tricks, 143 its collections.
		/// </summary>
		[Fact]
		public void StoryQuestsOpenTheMapsManaShopTricksAndCollections()
		{
			Isolated.OnMap(StoryOpensHub);
		}

		/// <summary>
		/// For each quest, asserts that it is available, finishes it, and rolls location 1's next
		/// quest. It then recomputes the HUD and returns the screen dump. Quests must be passed in
		/// story order, since each one must already be available when reached: 3, 4, 5, 21 and then
		/// 51 works, but 51 alone would fail its assert.
		/// </summary>
		private static string Closed(Session game, params int[] quests)
		{
			foreach (int quest in quests)
			{
				Assert.True(PlayerQuest.Instance.IsQuestAvailablePlayer(quest), "quest " + quest + " not started");
				PlayerQuest.Instance.FinalUserQuest(quest);
				// as the run's end rolls the Forest's next quest
				PlayerQuest.Instance.RollOrRecoverQuestInLocation(quest, 1);
			}
			MapHUD.Get.CheckShowInterfaces();
			return game.Screen();
		}

		/// <summary>
		/// The calls are cumulative. After 3, 4, 5 and 21 there is no mana button; 51 adds it; 72
		/// adds the shop and tricks; 143 adds the collections. The mana info window is opened and
		/// closed between steps, and the closing click checks that location 1 still opens.
		/// </summary>
		private static void StoryOpensHub(Session game)
		{
			game.FinishTutorials();
			string screen = Closed(game, 3, 4, 5, 21);
			Assert.DoesNotContain("BtnMana", screen);
			screen = Closed(game, 51);
			Assert.Contains("TopPanel/BtnMana [button]", screen);
			// the worn suit holds the mana; its button tells of it
			Assert.Contains("TopPanel/BtnMana/Label: \"0[a5e0fe]/50[-]\"", screen);
			game.Run("click TopPanel/BtnMana");
			game.WaitFor(() => WindowManager.Get.activeWindow is InfoWindow);
			Assert.Contains("Header: \"Mana\"", game.Screen());
			game.Run("click InfoWindowNpcOneBtn/BtnOk");
			game.WaitFor(() => WindowManager.Get.activeWindow == null);
			// This check runs on the dump taken after quest 51, before quest 72 is closed.
			Assert.DoesNotContain("BtnShop", screen);
			screen = Closed(game, 72);
			Assert.Contains("BtnShop [button]", screen);
			Assert.Contains("BtnTricks [button]", screen);
			Assert.DoesNotContain("BtnCollections", screen);
			screen = Closed(game, 143);
			Assert.Contains("ButtonsLeftContainer/BtnCollections [button]", screen);
			// the Forest stays playable on its patrol
			game.Run("click Locations/Location_1/BtnEnter");
			game.WaitFor(() => EnterLocationHUD.Get != null, 60);
			// After quest 143, location 1's forcing quest is 144.
			Assert.Equal(144, PlayerQuest.Instance.GetForcingQuestData(1).Second);
		}

		// The player's folder shared by the starts of the test of the PvP tutorial after the story.
		private const string StoryDoneFolder = "MAP_TESTS_STORY_DONE_FOLDER";

		/// <summary>
		/// With the story done the map zooms on no location, and the PvP tutorial, taken from the
		/// quest "Traps", points at PvP and gives the map back its panels.
		/// </summary>
		[Fact]
		public void ThePvPTutorialRunsAfterTheStoryWithNoZoomedLocation()
		{
			// A fresh data path is stored in the environment so that the three bodies, each run
			// separately through Isolated.Run, read the same folder. They build on one another, so
			// the order is intro, then story, then the tutorial check.
			Environment.SetEnvironmentVariable(StoryDoneFolder, Session.NewDataPath());
			Isolated.Run(IntroBeforeStory);
			Isolated.Run(StoryDone);
			Isolated.Run(PvPTutorialAfterStory);
		}

		private static void IntroBeforeStory()
		{
			Session.FinishIntro(Environment.GetEnvironmentVariable(StoryDoneFolder));
		}

		/// <summary>
		/// Opens the saved game, finalises the first map tutorial, adds the new user meta quests,
		/// and then closes the whole story chain in order through quest 143. Disposing the session
		/// leaves this state in the shared folder for the next body.
		/// </summary>
		private static void StoryDone()
		{
			using (Session game = new Session(Environment.GetEnvironmentVariable(StoryDoneFolder)))
			{
				game.WaitForMap();
				game.WaitFor(() => ScreenManager.Get.tutorial.IsShow(), 300);
				ScreenManager.Get.tutorial.FinalizeCurrentTutorial();
				// as the intro's results do
				PlayerMetaQuest.Get.CheckAddNewUserQuest();
				Closed(game, 3, 4, 5, 21, 51, 72, 143);
			}
		}

		/// <summary>
		/// The assignment inside the lambda keeps the panel entry name that
		/// PlaythroughTests.PanelEntry returns for quest 3 once it stops being null, and the click
		/// uses that name. After PvP opens, the quest panel must be active again, and no exception
		/// may mention TutorialHUD.
		/// </summary>
		private static void PvPTutorialAfterStory()
		{
			using (Session game = new Session(Environment.GetEnvironmentVariable(StoryDoneFolder)))
			{
				game.WaitForMap();
				Assert.Null(GlobalMap.Get.MapAnchorInZoom);
				string traps = null;
				game.WaitFor(() => (traps = PlaythroughTests.PanelEntry(3)) != null, 300);
				game.Run("click QuestPanel/grid/" + traps);
				game.WaitFor(() => ScreenManager.Get.tutorial.IsShow(), 60);
				Assert.Contains("TutorialText: \"Rob other players\"", game.Screen());
				game.Run("click BtnPVP");
				game.WaitFor(() => EnterPvPNameWindow.Get != null, 60);
				Assert.True(MapHUD.Get.mapQuestPanel.gameObject.activeInHierarchy);
				Assert.DoesNotContain(EngineLoop.Exceptions, e => e.ToString().Contains("TutorialHUD"));
			}
		}

		[Fact]
		public void QuestPanelListsSideQuestsAndPaysACompletedOne()
		{
			Isolated.OnMap(QuestPanel);
		}

		/// <summary>
		/// The grid holds one child per active quest. User meta quest 1 is marked Complete and
		/// saved, and the panel is rebuilt; a click on entry 0 is then expected to pay 100 gold and
		/// move quest 1 to CompleteAndTakeReward. One more frame lets the grid drop the paid entry.
		/// </summary>
		private static void QuestPanel(Session game)
		{
			game.FinishTutorials();
			MapQuestPanel panel = MapHUD.Get.mapQuestPanel;
			Assert.Equal(PlayerMetaQuest.Get.GetActiveQuestsSorted().Count, panel.grid.transform.childCount);
			Assert.Contains("QuestPanel/grid/0/questTitle", game.Screen());
			UserMetaQuestData quest = UserMetaQuestStorage.Get.GetUserQuest(1);
			quest.state = (int)MetaQuestState.Complete;
			UserMetaQuestStorage.Get.SaveObject(quest);
			MapHUD.Get.UpdateQuestPanel();
			game.Frames(1);
			int gold = PlayerMoney.Get.GetGameMoney();
			game.Run("click QuestPanel/grid/0");
			game.WaitFor(() => PlayerMoney.Get.GetGameMoney() == gold + 100, 600);
			Assert.Equal(MetaQuestState.CompleteAndTakeReward, PlayerMetaQuest.Get.GetMetaQuestState(1));
			// the paid quest leaves the list
			game.Frames(1);
			Assert.Equal(PlayerMetaQuest.Get.GetActiveQuestsSorted().Count, panel.grid.transform.childCount);
			Assert.DoesNotContain(PlayerMetaQuest.Get.GetActiveQuestsSorted(), q => q.id == 1);
		}

		[Fact]
		public void EnterLocationShowsTheQuestAndPlayStartsTheLevel()
		{
			Isolated.OnMap(EnterAndPlay);
		}

		/// <summary>
		/// Entering location 1 opens the HUD in the OPEN state with the quest text but no Play
		/// button; the first click on backgroundTouchCatcher reveals it. Only one tab block shows
		/// at a time. From tricks, ArrowBack returns to canFind here, whereas at quest 4 in
		/// TabsWithoutCanFind it returns to needAndReward. Play moves the state to LOAD, and the
		/// wait ends once the level's location id is 1.
		/// </summary>
		private static void EnterAndPlay(Session game)
		{
			game.WaitFor(() => GlobalMap.Get.MapAnchorInZoom == Anchor(1), 300);
			game.Run("click Locations/Location_1/BtnEnter");
			Assert.NotNull(EnterLocationHUD.Get);
			Assert.Equal(EnterLocationHUD.EnterLocationStates.OPEN, EnterLocationHUD.Get.State);
			Assert.Contains("EnterLocation/Opened/questText", game.Screen());
			Assert.DoesNotContain("Buttons/BtnPlay [button]", game.Screen());
			game.Run("click backgroundTouchCatcher");
			Assert.Contains("Buttons/BtnPlay [button]", game.Screen());
			// one tab's block shows at a time (the item tutorial swipes on to what can be found),
			// picked by its tab or the arrows
			game.WaitFor(() => game.Screen().Contains("Opened/canFind/canFindLabel"), 100);
			Assert.DoesNotContain("Opened/needAndReward/needLabel", game.Screen());
			game.Run("click tricksButton");
			Assert.Contains("Opened/tricks/tricksLabel", game.Screen());
			Assert.DoesNotContain("Opened/canFind/canFindLabel", game.Screen());
			game.Run("click ArrowBack");
			game.WaitFor(() => game.Screen().Contains("Opened/canFind/canFindLabel"), 100);
			Assert.DoesNotContain("Opened/tricks/tricksLabel", game.Screen());
			game.Run("click BtnPlay");
			Assert.Equal(EnterLocationHUD.EnterLocationStates.LOAD, EnterLocationHUD.Get.State);
			game.WaitFor(() => PlayerLevelInfo.Get.CurrentLocationId == 1, 600);
		}

		/// <summary>
		/// At quest 4 the Forest gives nothing to find: its tab is disabled and Tricks shows the
		/// tricks, from which the arrow pages back.
		/// </summary>
		[Fact]
		public void EnterLocationTabsShowTheirOwnBlocks()
		{
			Isolated.OnMap(TabsWithoutCanFind);
		}

		/// <summary>
		/// OpenQuestEnterWindow(4) opens location 1's enter window at quest 4, where the canFind
		/// tab is listed as disabled. ArrowBack from tricks therefore lands on needAndReward, and
		/// no exception may mention EnterLocationOpened.
		/// </summary>
		private static void TabsWithoutCanFind(Session game)
		{
			game.OpenQuestEnterWindow(4);
			game.Frames(1);
			Assert.Contains("Opened/canFindButton [button, disabled]", game.Screen());
			game.Run("click tricksButton");
			Assert.Contains("Opened/tricks/tricksLabel", game.Screen());
			game.Run("click ArrowBack");
			game.WaitFor(() => game.Screen().Contains("Opened/needAndReward/needLabel"), 100);
			Assert.DoesNotContain(EngineLoop.Exceptions, e => e.ToString().Contains("EnterLocationOpened"));
		}

		[Fact]
		public void TimeLockedLocationBuysOutForGems()
		{
			Isolated.OnMap(TimeLock);
		}

		/// <summary>
		/// Location 1 is time-locked 600 ahead, so the timer begins with "00:" and the buy-out
		/// price reads "20". With 19 gems the buy leaves the lock in place and takes nothing. After
		/// the window is reopened and 1 gem added, making 20, the buy removes the lock and leaves 0
		/// gems.
		/// </summary>
		private static void TimeLock(Session game)
		{
			PlayerLocation.instance.SaveTimeEndLockedLocation(1, GameInfo.Get.systemTime + 600);
			game.WaitFor(() => GlobalMap.Get.MapAnchorInZoom == Anchor(1), 300);
			game.Run("click Locations/Location_1/BtnEnter");
			Assert.Equal(EnterLocationHUD.EnterLocationStates.LOCKED_BY_TIME, EnterLocationHUD.Get.State);
			LocationLockerTime locker = EnterLocationHUD.Get.enterLocationLocked.LocationLockedTime;
			// One frame lets the locker fill in its timer and price labels before they are read.
			game.Frames(1);
			Assert.StartsWith("00:", locker.Timer.text);
			Assert.Equal("20", locker.ButtonPriceLabel.text);
			// Adding the negated balance plus 19 sets the balance to exactly 19, whatever it was;
			// from 7, for example, 12 is added.
			PlayerMoney.Get.AddRealMoney(-PlayerMoney.Get.GetRealMoney() + 19);
			game.Run("click TimeLock/BtnBuy");
			Assert.True(PlayerLocation.instance.IsLocationLockedByTime(1));
			Assert.Equal(19, PlayerMoney.Get.GetRealMoney());
			WindowManager.Get.HideAllWindow();
			game.Frames(2);
			game.Run("click Locations/Location_1/BtnEnter");
			// The locker reference is taken again from the HUD that the second click reopened.
			locker = EnterLocationHUD.Get.enterLocationLocked.LocationLockedTime;
			game.Frames(1);
			PlayerMoney.Get.AddRealMoney(1);
			game.Run("click TimeLock/BtnBuy");
			Assert.False(PlayerLocation.instance.IsLocationLockedByTime(1));
			Assert.Equal(0, PlayerMoney.Get.GetRealMoney());
			Assert.NotEqual(EnterLocationHUD.EnterLocationStates.LOCKED_BY_TIME, EnterLocationHUD.Get.State);
		}

		[Fact]
		public void LockedLocationOpensForGemsWithTheItemItNeeds()
		{
			Isolated.OnMap(UnlockForGems);
		}

		/// <summary>
		/// Location 3 is locked and shows its pay label. The first tap on its map button flies to
		/// it, and the second asks to open it for gems at a price of "30". With 29 gems, BtnOk
		/// changes nothing: the location stays locked, no record is made and item 601's count is
		/// unchanged. With 30 gems, entering through BtnEnter opens it, spends everything and adds
		/// one item 601.
		/// </summary>
		private static void UnlockForGems(Session game)
		{
			game.FinishTutorials();
			MapAnchor lake = Anchor(3);
			Assert.True(lake.LocationButton.Locked);
			Assert.Equal(1f, lake.LocationButton.btnEnterPayLabel.alpha);
			// a tap on the location's marker flies to it, a second one enters it
			game.Run("tap _map_button_3 MapInput");
			WaitForCamera(game);
			Assert.Same(lake, GlobalMap.Get.MapAnchorInZoom);
			int items = player.PlayerInventory.Get.ItemCount(601);
			PlayerMoney.Get.AddRealMoney(-PlayerMoney.Get.GetRealMoney() + 29);
			Assert.Equal("29", MapHUD.Get.GetComponent<MapTopPanel>().diamondsCount.text);
			game.Run("tap _map_button_3 MapInput");
			InfoWindow info = Assert.IsAssignableFrom<InfoWindow>(WindowManager.Get.activeWindow);
			Assert.Equal("open_room_for_real", info.infoWindowParameters.wndCode);
			Assert.Equal("30", info.priceLabel.text);
			game.Run("click BtnOk");
			// Five frames let a purchase, if any, reach the storages and the button before the
			// checks.
			game.Frames(5);
			Assert.True(lake.LocationButton.Locked);
			Assert.Null(UserLocationsStorage.Get.getLocation(3));
			Assert.Equal(29, PlayerMoney.Get.GetRealMoney());
			Assert.Equal(items, player.PlayerInventory.Get.ItemCount(601));
			WindowManager.Get.HideAllWindow();
			game.Frames(2);
			PlayerMoney.Get.AddRealMoney(1);
			game.Run("click Locations/Location_3/BtnEnter");
			game.Run("click BtnOk");
			game.Frames(5);
			Assert.NotNull(UserLocationsStorage.Get.getLocation(3));
			Assert.False(lake.LocationButton.Locked);
			Assert.Equal(0, PlayerMoney.Get.GetRealMoney());
			Assert.Equal(items + 1, player.PlayerInventory.Get.ItemCount(601));
			Assert.Equal("0", MapHUD.Get.GetComponent<MapTopPanel>().diamondsCount.text);
		}

		[Fact]
		public void TopPanelGoldFollowsAQuestReward()
		{
			Isolated.OnMap(TopPanelMoney);
		}

		/// <summary>
		/// Pays quest 1's reward by the same path as QuestPanel and checks that the gold label
		/// shows the new balance.
		/// </summary>
		private static void TopPanelMoney(Session game)
		{
			game.FinishTutorials();
			MapTopPanel top = MapHUD.Get.GetComponent<MapTopPanel>();
			int gold = PlayerMoney.Get.GetGameMoney();
			UserMetaQuestData quest = UserMetaQuestStorage.Get.GetUserQuest(1);
			quest.state = (int)MetaQuestState.Complete;
			UserMetaQuestStorage.Get.SaveObject(quest);
			MapHUD.Get.UpdateQuestPanel();
			game.Frames(1);
			game.Run("click QuestPanel/grid/0");
			game.WaitFor(() => PlayerMoney.Get.GetGameMoney() == gold + 100, 600);
			Assert.Equal((gold + 100).ToString(), top.goldCount.text);
		}
	}
}
