/*
 * Checks the meta systems around the runs, mostly from the map: music and sound switches, the
 * location and swipe tutorials, the level-up discount, bank and mini-bank purchases, achievements
 * and leaderboards, the Play Games window, the social reward and the debug input dialogs. Each
 * [Fact] hands a private scenario to Isolated. The scenario steers the game with Session commands
 * such as "click", "swipe" and "input", then waits frames or conditions. It asserts on game
 * singletons and on the text returned by Session.Screen.
 */
using BoInterface;
using evbenia;
using Network.SocCommand;
using player;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Music and sounds, tutorials, discounts, real-money purchases, achievements and
	/// leaderboards, the integrations and the debug input dialogs.
	/// </summary>
	public class MetaServicesTests
	{
		/// <summary>
		/// Returns the AudioSource of a named child of the camera. If the child is missing, Find
		/// yields null and the GetComponent call throws, so a renamed track fails the test at once.
		/// </summary>
		private static AudioSource Music(string name)
		{
			return CameraController.Get.transform.Find(name).GetComponent<AudioSource>();
		}

		[Fact]
		public void MapPlaysTheMenuMusicAndTheMusicSwitchMutesIt()
		{
			Isolated.OnMap(MenuMusic);
		}

		private static void MenuMusic(Session game)
		{
			// Two frames let the map start its music before the first checks.
			game.Frames(2);
			Assert.True(Music("MenuMusic").isPlaying);
			Assert.False(Music("Setting1Music").isPlaying);
			Assert.False(Music("MenuMusic").mute);

			// The music button sits in the settings panel, so settings is opened first. After the
			// toggle, the stored SETTINGS_MUSIC value reads 0 as well as the track being muted.
			game.Run("click BtnSettings");
			game.Run("click BtnMusic");
			game.Frames(2);
			Assert.True(Music("MenuMusic").mute);
			Assert.Equal(0, UserSettingsStorage.Get.getInt(USER_SETTING.SETTINGS_MUSIC));

			// Setting the id to 1 makes the following frames swap MenuMusic for Setting1Music. The
			// mute chosen earlier carries over to the new track.
			AudioManager.CurrentSettingId = 1;
			game.Frames(2);
			Assert.True(Music("Setting1Music").isPlaying);
			Assert.True(Music("Setting1Music").mute);
			Assert.False(Music("MenuMusic").isPlaying);
		}

		[Fact]
		public void EnvironmentAndThunderPlayAndRegisteredSoundsFollowTheSoundSwitch()
		{
			Isolated.OnMap(EnvironmentAndThunder);
		}

		private static void EnvironmentAndThunder(Session game)
		{
			EnvironmentPlayer environment = CameraController.Get.GetComponent<EnvironmentPlayer>();
			// pause mutes the environment audio rather than stopping it, and continuePlay unmutes
			// it again.
			environment.play();
			game.Frames(3);
			Assert.True(environment.audio.isPlaying);
			environment.pause();
			Assert.True(environment.audio.mute);
			environment.continuePlay();
			Assert.False(environment.audio.mute);

			// the forest's hall: thunder and the forest's reverb
			GameObject hall = (GameObject)Object.Instantiate(Resources.Load("Halls/Hall1"));
			// Two frames let the new hall set up its children before Forest and Thunder are looked
			// up.
			game.Frames(2);
			Assert.NotNull(hall.transform.Find("Forest"));
			AudioSource sound = hall.transform.Find("Thunder/Thunder").GetComponent<AudioSource>();
			// Thunder need not start at once, so the check waits with a limit of 600 instead of
			// asserting immediately.
			game.WaitFor(() => sound.isPlaying, 600);

			// the interface's sounds, registered with the audio manager by name
			AudioSource click = GameObject.Find("InterfaceAudio").transform.Find("ButtonClick").GetComponent<AudioSource>();
			// The key passed to Play joins the parent's name and the child's name, and the
			// AudioSource found directly must then be the one playing.
			AudioManager.Play("InterfaceAudioButtonClick");
			Assert.True(click.isPlaying);
			game.Run("click BtnSettings");
			game.Run("click BtnSound");
			// The sound toggle mutes the click that is already playing, so the switch reaches
			// registered sources and not only later plays.
			Assert.True(click.mute);
			// The Camera must also carry a Shuffle child.
			Assert.NotNull(GameObject.Find("Camera").transform.Find("Shuffle"));
		}

		[Fact]
		public void TutorialPointsAtTheRoomThenAtTheStartButtonThenEnds()
		{
			Isolated.OnMap(Tutorial);
		}

		private static void Tutorial(Session game)
		{
			// Tutorial progress is read through its step: 1 while the map points at the location,
			// 2 after the location's entry screen is dismissed, and -1 once it has ended.
			int tutorial = (int)TutorialNumber.FIRST_ENTER_LOCATION;
			game.WaitFor(() => ScreenManager.Get.tutorial.IsShow(), 300);
			Assert.Equal(1, UserTutorialsStorage.Get.GetTutorial(tutorial).Step);

			game.Run("click Location_1/BtnEnter");
			game.WaitFor(() => EnterLocationHUD.Get != null, 60);
			// While the entry screen is up the tutorial overlay stays hidden. A tap on
			// backgroundTouchCatcher brings the tutorial back at step 2.
			Assert.False(ScreenManager.Get.tutorial.IsShow());
			game.Run("click backgroundTouchCatcher");
			game.WaitFor(() => ScreenManager.Get.tutorial.IsShow(), 30);
			Assert.Equal(2, UserTutorialsStorage.Get.GetTutorial(tutorial).Step);
			Assert.True(PlayerTutorials.Instance.IsTutorialNeedShow(tutorial));

			// The play button's own report of its step: the last step ends the tutorial for good.
			PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_start_button");
			Assert.False(ScreenManager.Get.tutorial.IsShow());
			Assert.Equal(-1, UserTutorialsStorage.Get.GetTutorial(tutorial).Step);
			// Once the step is -1, the Android TV check reports no location tutorial, and the
			// overlay does not come back.
			Assert.False(PlayerTutorials.Instance.CheckLocationTutorWithAndroidTv());
			Assert.False(ScreenManager.Get.tutorial.IsShow());
		}

		/// <summary>
		/// A swipe tutorial marker in the intro run, entered by the runner as the physics engine
		/// would report it.
		/// </summary>
		private static TutorialGesture Gesture(Session game, PlayerMotor runner, params SwipeGesture[] swipes)
		{
			// The marker needs a collider and a parent inside the level. One frame lets its
			// components start before the trigger message arrives.
			GameObject marker = new GameObject("TutorialGesture");
			marker.transform.parent = GameManager.Get.Level.transform;
			marker.AddComponent<BoxCollider>();
			TutorialGesture gesture = marker.AddComponent<TutorialGesture>();
			gesture.tutorialGestureType = TutorialGestureType.Swipe;
			gesture.SwipeDirectionList = swipes;
			// SwipeDirection takes the first entry of the list, so a one-swipe marker expects
			// exactly that direction.
			gesture.SwipeDirection = swipes[0];
			gesture.needSlowMotion = true;
			game.Frames(1);
			// SendMessage calls OnTriggerEnter directly, so the marker is entered without the
			// runner having to reach it.
			marker.SendMessage("OnTriggerEnter", runner.GetComponent<CharacterController>());
			return gesture;
		}

		[Fact]
		public void SwipeTutorialSlowsTheRunAndJudgesEachSwipe()
		{
			Isolated.Run(SwipeTutorial);
		}

		private static void SwipeTutorial()
		{
			using (Session game = new Session())
			{
				// Waits, with no limit argument, until the runner and its controller exist, level
				// resources have finished loading, and a maze has been built.
				game.WaitFor(() => PlayerMotor.Get != null && PlayerMotor.Get.activeInHierarchy
					&& PlayerMotor.Get.GetComponent<PlayerMotor>().PlayerController != null && !LevelResourceManager.isLoading
					&& InitMaze.LastInitMaze != null);
				PlayerMotor runner = PlayerMotor.Get.GetComponent<PlayerMotor>();

				// The intro level's own marker, met on the way: up, then left.
				TutorialGesture good = null;
				// The assignment inside the lambda keeps the marker that was found, for the steps
				// below.
				game.WaitFor(() => (good = Object.FindObjectOfType(typeof(TutorialGesture)) as TutorialGesture) != null, 900);
				game.Frames(1);
				Session.Touch(good, runner);
				Assert.True(runner.isTutorial);
				// A marker with needSlowMotion drops Time.timeScale to its SlowMotionValue. After
				// both listed swipes it is complete and no longer ready, and time returns to 1.
				game.WaitFor(() => Time.timeScale == good.SlowMotionValue, 120);
				game.Run("swipe up");
				game.Frames(2);
				// CurrentSwipeIndex counts matched swipes: it is 1 after up, while isComplete
				// waits for the left swipe.
				Assert.Equal(1, good.CurrentSwipeIndex);
				Assert.False(good.isComplete);
				game.Run("swipe left");
				game.Frames(2);
				Assert.True(good.isComplete);
				Assert.False(good.isReady);
				game.WaitFor(() => Time.timeScale == 1f, 120);

				// A down swipe against a marker expecting up neither completes it nor leaves it
				// ready, yet the marker stays LastTutorialGesture.
				TutorialGesture bad = Gesture(game, runner, SwipeGesture.Up);
				game.Run("swipe down");
				game.Frames(2);
				Assert.False(bad.isComplete);
				Assert.False(bad.isReady);
				Assert.Same(bad, TutorialGesture.LastTutorialGesture);
			}
		}

		[Fact]
		public void LevelUpStartsTheDiscountAndItsWindowBuysWithEnoughGoldOnly()
		{
			Isolated.OnMap(Discount);
		}

		private static void Discount(Session game)
		{
			// There are no discounts at the start. Adding 100 EXP raises the level, which opens
			// LevelUpWindow and brings a new discount on artikul 158.
			Assert.Equal(0, UserDiscountStorage.Get.Size());
			PlayerSkills.Get.AddSkill("EXP", 100, 0);
			game.WaitFor(() => PlayerDiscounts.HaveNewDiscounts(), 120);
			Assert.True(PlayerDiscounts.ArtikulHasActiveDiscounts(158));

			LevelUpWindow levelUp = WindowManager.Get.activeWindow as LevelUpWindow;
			Assert.NotNull(levelUp);
			// After the level-up window is closed, CHECK_DIALOG is fired and committed at once
			// with CommitSyncEvents, so the queued discount window can open.
			levelUp.OnOkClick();
			EventManager.Get.FireEvent(EngineEvent.CHECK_DIALOG);
			EventManager.Get.CommitSyncEvents();
			game.WaitFor(() => DiscountWindow.Get != null, 60);
			Assert.Equal(ArtikulsStorage.Get.artikul(158).title, DiscountWindow.Get.ItemTitleLabel.text);
			Assert.Contains("DiscountWindow/BtnBuy", game.Screen());

			// With 99 gold, the buy leads to the mini bank and changes nothing. One more gold
			// makes 100: the buy then leaves 0, adds one artikul 158 and one artikul 11, and ends
			// the discount.
			PlayerMoney.Get.SetMoneyTyped((int)MoneyType.Gold, 99);
			DiscountWindow.Get.OnBuyClick();
			game.WaitFor(() => MiniBankWindow.Get != null, 60);
			Assert.Equal(0, PlayerInventory.Get.ItemCount(158));
			Assert.Equal(99, PlayerMoney.Get.GetGameMoney());
			Assert.True(PlayerDiscounts.ArtikulHasActiveDiscounts(158));

			PlayerMoney.Get.AddGameMoney(1);
			DiscountWindow.Get.OnBuyClick();
			game.Frames(5);
			Assert.Equal(1, PlayerInventory.Get.ItemCount(158));
			Assert.Equal(1, PlayerInventory.Get.ItemCount(11));
			Assert.Equal(0, PlayerMoney.Get.GetGameMoney());
			Assert.False(PlayerDiscounts.ArtikulHasActiveDiscounts(158));
		}

		[Fact]
		public void BankGrantsGemsOnlyForAPaidStoreAnswer()
		{
			Isolated.OnMap(BankPurchase);
		}

		private static void BankPurchase(Session game)
		{
			// Tutorials are finished first so nothing covers the bank buttons. The first opening
			// only waits for the product list to load; the reopened bank must list it as text.
			game.FinishTutorials();
			game.Run("click BtnAddDiamonds");
			game.WaitFor(() => BankWindow.Get != null && ProductStorage.Get.Size() > 0, 120);
			game.Run("click BankWindow/BtnClose");
			game.Run("click BtnAddDiamonds");
			game.WaitFor(() => BankWindow.Get != null, 60);
			Assert.Contains("1. Gems x100 - ", game.Screen());

			// Without a paid answer, the purchase sits in billing row 0 as WaitingAnswer and
			// grants no gems.
			game.Run("click BtnBuy1");
			game.Frames(5);
			Assert.Equal(0, PlayerMoney.Get.GetRealMoney());
			Assert.Equal((int)BillingStatus.WaitingAnswer, BillingStorage.Get.ObjectAt(0).status);

			// With standInPaid set, the second purchase grants the 100 gems of the first product,
			// and the player then counts as paying.
			IAPManager.standInPaid = true;
			game.Run("click BtnBuy1");
			game.Frames(5);
			Assert.Equal(100, PlayerMoney.Get.GetRealMoney());
			// Only Confirmed rows are counted, so the earlier waiting row is left out and a second
			// grant would make the count 2. The Confirmed row must be marked shouldBeSent with its
			// reward given.
			int confirmed = 0;
			for (int i = 0; i < BillingStorage.Get.Size(); i++)
			{
				BillingData row = BillingStorage.Get.ObjectAt(i);
				if (row.status == (int)BillingStatus.Confirmed)
				{
					confirmed++;
					Assert.Equal((int)BillingSendState.shouldBeSent, row.sendState);
					Assert.Equal(1, row.rewardGiven);
				}
			}
			Assert.Equal(1, confirmed);
			Assert.True(Player.Get.IsPaying);
		}

		[Fact]
		public void MiniBankOffersThePackCoveringTheShortfallAndLeadsToTheBank()
		{
			Isolated.OnMap(MiniBank);
		}

		private static void MiniBank(Session game)
		{
			game.FinishTutorials();
			game.Run("click BtnAddDiamonds");
			game.WaitFor(() => BankWindow.Get != null && ProductStorage.Get.Size() > 0, 120);
			game.Run("click BtnClose");
			game.WaitFor(() => BankWindow.Get == null, 30);

			// A need of 50 gems makes the mini bank offer the Gems x100 pack. Buying it without a
			// paid answer grants nothing, and BtnBank replaces the mini bank with the full bank.
			BillingStorage.Get.ShowMiniBankWindow(new MiniBankParams(MoneyType.Gems, 50));
			game.WaitFor(() => MiniBankWindow.Get != null, 30);
			Assert.Contains("Gems x100", game.Screen());

			game.Run("click BtnBuy");
			game.Frames(5);
			Assert.Equal(0, PlayerMoney.Get.GetRealMoney());

			game.Run("click BtnBank");
			game.WaitFor(() => MiniBankWindow.Get == null && BankWindow.Get != null, 60);
		}

		[Fact]
		public void AchievementProgressIsClampedAndWaitsForSignIn()
		{
			Isolated.OnMap(Achievement);
		}

		private static void Achievement(Session game)
		{
			// The kill-enemy goal sits in row 0. One kill counts 1 with status NONE. Five more
			// would make 6, but the count stops at 3 and the goal waits for the server.
			PlayerAchievements.Get.ProcessGoal(ACHIEVEMENT_TYPE.ACHIEV_KILL_ENEMY, 1);
			UserAchievementGoalsData goal = UserAchievementGoalsStorage.Get.ObjectAt(0);
			Assert.Equal(1, goal.count);
			Assert.Equal(USER_ACHIEVEMENT_STATUS.NONE, goal.status);

			PlayerAchievements.Get.ProcessGoal(ACHIEVEMENT_TYPE.ACHIEV_KILL_ENEMY, 5);
			goal = UserAchievementGoalsStorage.Get.ObjectAt(0);
			Assert.Equal(3, goal.count);
			Assert.Equal(USER_ACHIEVEMENT_STATUS.WAIT_RESPONSE_FROM_SERVER, goal.status);

			// Leaderboard scores add up: 500 and then 300 are stored as 800.
			PlayerLeaderboards.Get.Process(Leaderboard.TYPE.SCORE, 500);
			PlayerLeaderboards.Get.Process(Leaderboard.TYPE.SCORE, 300);
			Assert.Equal(800, (int)UserLeaderboardsStorage.Get.GetLeaderboardByType(Leaderboard.TYPE.SCORE).score);
		}

		[Fact]
		public void PlayGamesWindowKeepsItsButtonsOffWhileSignedOut()
		{
			Isolated.OnMap(PlayGames);
		}

		private static void PlayGames(Session game)
		{
			game.FinishTutorials();
			// While not connected, pressing BtnEnter leaves the window signed out. Its
			// achievements and leaderboards buttons stay disabled, and the label reads Sign in.
			game.Run("click BtnGpgs");
			game.WaitFor(() => GpgsWindow.Get != null, 30);
			game.Run("click GpgsDialog/BtnEnter");
			Assert.False(GooglePlayGameServices.Get.IsConnected());
			Assert.Contains("GpgsDialog/BtnAchievements [button, disabled]", game.Screen());
			Assert.Contains("GpgsDialog/BtnLeaderboards [button, disabled]", game.Screen());
			Assert.Equal("Sign in", GpgsWindow.Get.enterLabel.text);

			game.Run("click GpgsDialog/BtnExit");
			game.WaitFor(() => GpgsWindow.Get == null, 30);
		}

		[Fact]
		public void FailedSocialSignInGrantsNoReward()
		{
			Isolated.OnMap(SocialReward);
		}

		private static void SocialReward(Session game)
		{
			bool connected = false;
			// The listener raises a flag on the connect event so the test can wait for it. Even
			// with priceConnected at 10, the connection grants no reward, and real money stays 0.
			EventManager.Get.AddListener(EngineEvent.SOCIAL_NETWORK_CONNECT, (type, data) => connected = true);
			SocialRewardManager.Get.priceConnected = 10;
			FacebookIntegration.Get.Connected();
			game.WaitFor(() => connected, 30);
			Assert.False(SocialRewardManager.Get.isRewardedFB);
			Assert.Equal(0, PlayerMoney.Get.GetRealMoney());
		}

		[Fact]
		public void DebugArtikulAndFloorDialogsApplyTheTypedId()
		{
			Isolated.OnMap(ArtikulDialog);
		}

		private static void ArtikulDialog(Session game)
		{
			// Typing 533 into the artikul dialog adds exactly one artikul 533 to the inventory.
			LoadArtikulDialog.Show();
			game.WaitFor(() => WindowManager.Get.activeWindow is InputDialog, 30);
			game.Run("input InputDialog/Input 533");
			game.Run("click BtnOk");
			game.WaitFor(() => !(WindowManager.Get.activeWindow is InputDialog), 30);
			Assert.Equal(1, PlayerInventory.Get.ItemCount(533));

			// next is read before the dialog so the wait can compare the server's grade for floor
			// 4 with the grade the house data gives as next.
			HouseFloorGradeData next = PlayerHouse.GetNextFloorGradeData(4);
			UpgradeFloorDialog.Show();
			game.WaitFor(() => WindowManager.Get.activeWindow is InputDialog, 30);
			game.Run("input InputDialog/Input 4");
			game.Run("click BtnOk");
			// The server-side player is found by the device udid, so the upgrade is confirmed on
			// the server and not only on the client.
			GameServerPlayer server = game.Server.GetPlayerByUdid(GameInfo.Get.udid);
			game.WaitFor(() => server.floors.ContainsKey(4) && server.floors[4] == next.grade, 300);
		}

		[Fact]
		public void MapDebugOverlayCountsFramesWhileHidden()
		{
			Isolated.OnMap(DebugOverlay);
		}

		private static void DebugOverlay(Session game)
		{
			// The hidden overlay still fills its FPS text. Its deploy label shows "dep. " followed
			// by the deploy manager's version.
			MapDebugInfo overlay = MapHUD.Get.GetComponent<MapDebugInfo>();
			Assert.False(overlay.isVisible);
			game.WaitFor(() => overlay.debugInfoLabel.text.Contains("FPS: "), 60);
			Assert.Equal("dep. " + DRNetworkClient.Get.deployManager.version, overlay.deployVersionLabel.text);
			overlay.SetVisible(true);
			Assert.True(overlay.isVisible);
		}

		[Fact]
		public void DebugQuestDialogOpensTheLocationOnlyForAKnownQuest()
		{
			Isolated.OnMap(QuestDialog);
		}

		private static void QuestDialog(Session game)
		{
			// A lone number, and pairs with 999 on either side, must all leave the location
			// closed; only the pair 1,1 opens the location HUD.
			foreach (string text in new[] { "1", "999,1", "1,999" })
			{
				LoadQuestDialog.Show();
				game.WaitFor(() => WindowManager.Get.activeWindow is InputDialog, 30);
				game.Run("input InputDialog/Input " + text);
				game.Run("click BtnOk");
				game.Frames(3);
				Assert.Null(EnterLocationHUD.Get);
			}

			LoadQuestDialog.Show();
			game.WaitFor(() => WindowManager.Get.activeWindow is InputDialog, 30);
			game.Run("input InputDialog/Input 1,1");
			game.Run("click BtnOk");
			game.WaitFor(() => EnterLocationHUD.Get != null, 30);
		}
	}
}
