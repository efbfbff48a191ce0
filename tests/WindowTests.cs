/*
 * xUnit facts for window handling. Most hand a scenario to Isolated.OnMap. Those that need the
 * game in a run or still loading instead pass Isolated.Run a method that opens its own Session in
 * a using block, so the Session is disposed at the end. Scenarios send input through Session.Run
 * commands (back, click, wait), read the drawn screen as text with Screen, and check shared state
 * such as WindowManager.Get.activeWindow, InfoWindow.Get, Time.timeScale and
 * EngineLoop.QuitRequested. EndTutorials is the shared helper that clears the map's tutorials
 * first, so they don't take the back key or the clicks.
 */
using evbenia;
using Host;
using player;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The back key, the window queue with the info windows and their controllers, the spinner,
	/// notifies, the settings and the fonts.
	/// </summary>
	public class WindowTests
	{
		[Fact]
		public void BackOnTheMapAsksToLeaveAndYesQuits()
		{
			Isolated.OnMap(ExitPrompt);
		}

		private static void ExitPrompt(Session game)
		{
			// a tutorial on the map takes no back key
			if (ScreenManager.Get.tutorial.IsShow())
			{
				// A back press under a tutorial must not open the exit prompt.
				game.Run("back");
				Assert.Null(InfoWindow.Get);
			}
			EndTutorials(game);

			game.Run("back");
			Assert.Contains("Do you really want to leave the game?", game.Screen());
			// The wndCode tells the exit prompt apart from other info windows sharing
			// InfoWindow.Get.
			Assert.Equal("exit_from_app", InfoWindow.Get.infoWindowParameters.wndCode);

			game.Run("click Yes");
			// Yes sets EngineLoop.QuitRequested, which is what the test checks instead of a real
			// exit.
			Assert.True(EngineLoop.QuitRequested);
		}

		/// <summary>
		/// Finishes the tutorials the map starts, as the player who follows them does.
		/// </summary>
		private static void EndTutorials(Session game)
		{
			// The loop is capped at 10 rounds so a tutorial that keeps coming back cannot hang the
			// test; the assert after it fails instead. Two frames per round let the next tutorial
			// start before IsShow is read again.
			for (int i = 0; i < 10 && ScreenManager.Get.tutorial.IsShow(); i++)
			{
				ScreenManager.Get.tutorial.FinalizeCurrentTutorial();
				game.Frames(2);
			}
			Assert.False(ScreenManager.Get.tutorial.IsShow());
		}

		[Fact]
		public void BackClosesTheTopWindowAndNoKeepsTheGame()
		{
			Isolated.OnMap(BackCloses);
		}

		private static void BackCloses(Session game)
		{
			EndTutorials(game);
			game.Run("click BtnSettings");
			Assert.IsType<Settings>(WindowManager.Get.activeWindow);

			// Back closes the top window completely: activeWindow is cleared and no Settings
			// object is left in the scene.
			game.Run("back");
			Assert.Null(WindowManager.Get.activeWindow);
			Assert.Null(Object.FindObjectOfType(typeof(Settings)));

			// With no window open, back asks to leave. No closes the prompt without setting
			// QuitRequested.
			game.Run("back");
			Assert.NotNull(InfoWindow.Get);
			game.Run("click No");
			Assert.Null(InfoWindow.Get);
			Assert.False(EngineLoop.QuitRequested);

			// a second back on the prompt closes it as No does
			game.Run("back");
			game.Run("back");
			Assert.Null(WindowManager.Get.activeWindow);
			Assert.False(EngineLoop.QuitRequested);
		}

		[Fact]
		public void BackInARunPausesThenAsksToLeave()
		{
			Isolated.Run(RunPause);
		}

		private static void RunPause()
		{
			using (Session game = new Session())
			{
				// The game is awaited into run mode with loading finished, not onto the map.
				game.WaitFor(() => ScreenManager.Get != null && ScreenManager.Get.isRunMode && !Preloader.isLoading);

				// the intro's cut scene takes no back key
				if (CutScenesPlayer.Get.IsPlay)
				{
					game.Run("back");
					Assert.Null(WindowManager.Get.activeWindow);
					// The cut scene is skipped and awaited to stop, so the next back reaches the
					// run itself.
					game.Run("click Skip");
					game.WaitFor(() => !CutScenesPlayer.Get.IsPlay);
				}

				game.Run("back");
				Assert.NotNull(RunWndPauseBuy.Get);
				// The first back opens the pause window and stops time with timeScale 0.
				Assert.Equal(0f, Time.timeScale);

				// A second back on the pause window asks to leave. No returns to the same pause
				// window, still active and still in run mode.
				game.Run("back");
				Assert.Contains("Leave the level? Your progress in it will be lost.", game.Screen());
				game.Run("click No");
				Assert.Null(InfoWindow.Get);
				Assert.Same(RunWndPauseBuy.Get, WindowManager.Get.activeWindow);
				Assert.True(ScreenManager.Get.isRunMode);
			}
		}

		[Fact]
		public void BackDoesNothingWhileLoading()
		{
			Isolated.Run(BackWhileLoading);
		}

		private static void BackWhileLoading()
		{
			using (Session game = new Session())
			{
				// Waits for the span where storages are inited but the preloader is still loading;
				// back must open nothing there.
				game.WaitFor(() => GameManager.Get != null && StorageManager.Get.storagesInited && Preloader.isLoading);
				game.Run("back");
				Assert.Null(WindowManager.Get.activeWindow);
				Assert.Null(InfoWindow.Get);
			}
		}

		[Fact]
		public void InfoWindowsQueueByLayerAndPriority()
		{
			Isolated.OnMap(Queue);
		}

		private static void Queue(Session game)
		{
			// a plain message: no row, so the title and text come from the parameters
			InfoWindow.Show("Hello", "A plain message");
			game.Frames(1);
			// A reference to the first window is kept. Unity's overloaded == makes first == null
			// true once that object is destroyed, which shows the second Show replaced it.
			InfoWindow first = InfoWindow.Get;
			Assert.Contains("A plain message", game.Screen());

			// a second info window replaces the first
			InfoWindow.Show(InfoWindowParameters.infoWindowsNoInternet);
			game.Frames(1);
			Assert.True(first == null);
			Assert.Contains("Check your internet connection and try again.", game.Screen());

			// the settings open above it in a queue of their own; the info window waits below
			Settings.ShowWindow();
			Settings settings = (Settings)WindowManager.Get.activeWindow;
			// Settings sit above the fader's panel and the waiting info window below it, so the
			// fader covers the window that waits.
			Assert.True(settings.panel.depth > ScreenManager.Get.fader.GetComponent<UIPanel>().depth);
			Assert.True(InfoWindow.Get.panel.depth < ScreenManager.Get.fader.GetComponent<UIPanel>().depth);

			// closing the top window makes the one below active again
			settings.OnCloseClick();
			// Closing Settings makes the info window active again, and its OK then leaves no
			// window open.
			Assert.Same(InfoWindow.Get, WindowManager.Get.activeWindow);
			game.Run("click OK");
			Assert.Null(WindowManager.Get.activeWindow);
		}

		[Fact]
		public void AWindowForAGameEventWaitsForIt()
		{
			Isolated.OnMap(EventWindow);
		}

		private static void EventWindow(Session game)
		{
			// LoadUI builds the window without opening it. Tying it to BONUS_RECEIVED makes Show
			// delay it: no window becomes active and isDelayed is set.
			Settings window = (Settings)BaseWindow2.LoadUI("Settings");
			window.windowParams.inEvent = GameEvent.BONUS_RECEIVED;
			window.Show();
			Assert.Null(WindowManager.Get.activeWindow);
			Assert.True(window.windowParams.isDelayed);

			// Checking a different event leaves the window waiting; only its own event opens and
			// activates it.
			WindowManager.Get.CheckWindowToOpen(GameEvent.HEALTH_RECEIVED);
			Assert.Null(WindowManager.Get.activeWindow);

			WindowManager.Get.CheckWindowToOpen(GameEvent.BONUS_RECEIVED);
			Assert.Same(window, WindowManager.Get.activeWindow);
			Assert.True(window.gameObject.activeSelf);
		}

		[Fact]
		public void TheReloadPromptIsModalAndRestarts()
		{
			Isolated.OnMap(ReloadPrompt);
		}

		private static void ReloadPrompt(Session game)
		{
			EndTutorials(game);
			// The reinit prompt appears the next frame and pauses the game with timeScale 0.
			DRNetworkClient.Get.gameNeedsReinit();
			game.Frames(1);
			Assert.Contains("The game data has been updated. The game will restart.", game.Screen());
			Assert.Equal(0f, Time.timeScale);

			// the cross and the back key leave a modal window open
			game.Run("click BtnClose");
			game.Run("back");
			Assert.NotNull(InfoWindow.Get);

			// Restart sets the preloader loading. After the reload, storages are inited again and
			// no window is open.
			game.Run("click Restart");
			Assert.True(Preloader.isLoading);
			game.WaitForMap();
			Assert.True(StorageManager.Get.storagesInited);
			Assert.Null(WindowManager.Get.activeWindow);
		}

		[Fact]
		public void TheReloadPromptWaitsForTheMap()
		{
			Isolated.Run(NoReloadInARun);
		}

		private static void NoReloadInARun()
		{
			using (Session game = new Session())
			{
				game.WaitFor(() => ScreenManager.Get != null && ScreenManager.Get.isRunMode && !Preloader.isLoading);
				// In a run, the reinit call shows no prompt at once; it is left for the map.
				DRNetworkClient.Get.gameNeedsReinit();
				Assert.Null(InfoWindow.Get);
			}
		}

		[Fact]
		public void BanAndUpdateWindowsCannotBeClosed()
		{
			Isolated.OnMap(Blocking);
		}

		private static void Blocking(Session game)
		{
			// Update and the cross both leave the version prompt open, so its wndCode is still
			// update_message.
			DRNetworkClient.Get.BlockGameVersionBad();
			game.Frames(1);
			Assert.Contains("This version is too old. Please update the game.", game.Screen());
			game.Run("click Update");
			game.Run("click BtnClose");
			Assert.Equal("update_message", InfoWindow.Get.infoWindowParameters.wndCode);

			// The ban prompt replaces the version one; its cross does nothing either, and only OK
			// sets QuitRequested.
			DRNetworkClient.Get.BlockGameUserBanned();
			game.Frames(1);
			Assert.Contains("Your account has been blocked.", game.Screen());
			game.Run("click BtnClose");
			Assert.Equal("block_hash_user_param", InfoWindow.Get.infoWindowParameters.wndCode);
			game.Run("click OK");
			Assert.True(EngineLoop.QuitRequested);
		}

		[Fact]
		public void TheSpinnerShowsOnceAndOffersCancelAfterItsTimeOut()
		{
			Isolated.OnMap(Spinner);
		}

		private static void Spinner(Session game)
		{
			LgAmfOfflineNetworkCancellableCmd cmd = new LgAmfOfflineNetworkCancellableCmd("pvp_battles_log");
			SpinnerWindow.ShowWindow(cmd);
			SpinnerWindow spinner = SpinnerWindow.Get;
			Assert.Same(spinner, WindowManager.Get.activeWindow);
			// A new spinner offers no cancel.
			Assert.DoesNotContain("BtnCancel", game.Screen());

			// one spinner at a time
			SpinnerWindow.ShowWindow(new LgAmfOfflineNetworkCancellableCmd("get_user_floors"));
			Assert.Same(spinner, SpinnerWindow.Get);
			Assert.Single(Object.FindObjectsOfType(typeof(SpinnerWindow)));

			// The cancel is absent after wait 19 and clickable after 2 more, so the time-out falls
			// between 19 and 21 of the wait command's units.
			game.Run("wait 19");
			Assert.DoesNotContain("BtnCancel", game.Screen());
			game.Run("wait 2");
			game.Run("click BtnCancel");
			// Cancel records the first command's sequence number in CancelledCmdSequenceNum and
			// closes the spinner.
			Assert.Contains(cmd.CmdSequenceNum, DRNetworkClient.Get.CancelledCmdSequenceNum);
			Assert.Null(SpinnerWindow.Get);
			Assert.Null(WindowManager.Get.activeWindow);
		}

		[Fact]
		public void NotifiesShowOneAtATimeInOrder()
		{
			Isolated.OnMap(Notifies);
		}

		private static void Notifies(Session game)
		{
			// The profit panel shows 120 first while the robbery panel waits. The robbery later
			// shows "40": the sign of −40 is not drawn.
			HouseProfitNotifyPanel.Show(120);
			RobberyNotifyPanel.Show(-40);
			game.Frames(1);
			Assert.Contains("receivedIconCountLabel: \"120\"", game.Screen());
			Assert.DoesNotContain("stolenLabel", game.Screen());

			// the profit panel slides out, then the robbery one shows
			Commands.Find("HouseProfitNotify").GetComponent<BaseNotify>().OnAnimationHide();
			game.WaitFor(() => game.Screen().Contains("stolenLabel: \"40\""), 200);
			Assert.DoesNotContain("receivedIconCountLabel", game.Screen());
		}

		[Fact]
		public void SettingsSwitchTheSoundAndAreKept()
		{
			Isolated.OnMap(SwitchOff);
		}

		private static void SwitchOff(Session game)
		{
			// The map starts unmuted at full sound volume.
			Assert.False(AudioManager.IsMusicMute);
			Assert.False(AudioManager.IsSoundMute);
			Assert.Equal(1f, AudioManager.SoundVolume);

			game.Run("click BtnSettings");
			Assert.Contains("Music: on", game.Screen());
			game.Run("click BtnMusic");
			game.Run("click BtnSound");
			Assert.Contains("Music: off", game.Screen());
			Assert.Contains("Sound: off", game.Screen());
			Assert.True(AudioManager.IsMusicMute);
			Assert.True(AudioManager.IsSoundMute);
			// The volume is set through PlayerSettings only. AudioManager reading 0.5 after the
			// restart shows it was saved and read back.
			PlayerSettings.SoundVolume = 0.5f;

			// a restart reads them back from the player's file
			WindowManager.Get.HideAllWindow();
			GameManager.Get.RestartGame();
			game.WaitForMap();
			Assert.False(PlayerSettings.IsMusicOn);
			Assert.True(AudioManager.IsMusicMute);
			Assert.True(AudioManager.IsSoundMute);
			Assert.Equal(0.5f, AudioManager.SoundVolume);

			game.Run("click BtnSettings");
			game.Run("click BtnMusic");
			Assert.Contains("Music: on", game.Screen());
			Assert.False(AudioManager.IsMusicMute);
		}

		[Fact]
		public void FontsFollowTheLanguageAndSizes()
		{
			Isolated.OnMap(Fonts);
		}

		private static void Fonts(Session game)
		{
			// Builds a window of four labels sized 6, 12, 20 and 40. Label 3 is made inactive to
			// show that SwitchFonts reaches inactive labels too.
			GameObject window = new GameObject("FontsWindow");
			UILabel[] labels = new UILabel[4];
			int[] sizes = { 6, 12, 20, 40 };
			for (int i = 0; i < sizes.Length; i++)
			{
				GameObject go = new GameObject("Label" + i);
				go.transform.parent = window.transform;
				labels[i] = go.AddComponent<UILabel>();
				labels[i].fontSize = sizes[i];
			}
			labels[3].gameObject.SetActive(false);
			// The private _lang field is set by reflection, because the lang getter does not
			// simply return it: "de" reads back as "en".
			System.Reflection.FieldInfo lang = typeof(GameInfo).GetField("_lang", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

			// the first-born set keeps the windows' fonts, and so does a language without a set
			lang.SetValue(GameInfo.Get, "en");
			GameManager.Get.SwitchFonts(window);
			lang.SetValue(GameInfo.Get, "pl");
			GameManager.Get.SwitchFonts(window);
			// After both "en" and "pl", every label still has no bitmap font.
			Assert.All(labels, label => Assert.Null(label.bitmapFont));

			// off Android TV a German device reads English
			lang.SetValue(GameInfo.Get, "de");
			Assert.Equal("en", GameInfo.Get.lang);

			lang.SetValue(GameInfo.Get, "ru");
			// With "ru", each size takes a font from the current setting: 6→font8, 12→font16,
			// 20→font32 and 40→font64, the inactive label included.
			BitmapFontSetting ru = GameManager.Get.GetCurrentFontSetting();
			GameManager.Get.SwitchFonts(window);
			Assert.Same(ru.font8, labels[0].bitmapFont);
			Assert.Same(ru.font16, labels[1].bitmapFont);
			Assert.Same(ru.font32, labels[2].bitmapFont);
			Assert.Same(ru.font64, labels[3].bitmapFont);
		}

		[Fact]
		public void AWeakDeviceDropsTheMarkedLevelObjects()
		{
			Isolated.OnMap(DeviceLevel);
		}

		private static void DeviceLevel(Session game)
		{
			// the stand-in's graphics chip is not in the table, so it counts as strong
			Assert.Equal(GraphicSettingsLevel.High, LevelContentManager.Get.DeviceLevel);
			// One helper is flagged for low devices and one for very low devices. At High both
			// survive two frames.
			LevelContcontentHelper low = new GameObject("Low").AddComponent<LevelContcontentHelper>();
			low.RemoveOnLowDevice = true;
			LevelContcontentHelper veryLow = new GameObject("VeryLow").AddComponent<LevelContcontentHelper>();
			veryLow.RemoveOnVeryLowDevice = true;
			game.Frames(2);
			Assert.True(low != null);
			Assert.True(veryLow != null);

			// Setting DeviceLevel to 2 also sets quality level 1 and a maximum shader LOD of 200.
			// On OnPoolActivate both helpers then destroy themselves, which Unity's == null shows
			// a frame later.
			LevelContentManager.Get.DeviceLevel = 2;
			Assert.Equal(1, QualitySettings.GetQualityLevel());
			Assert.Equal(200, Shader.globalMaximumLOD);
			veryLow.SendMessage("OnPoolActivate");
			low.SendMessage("OnPoolActivate");
			game.Frames(1);
			Assert.True(low == null);
			Assert.True(veryLow == null);
		}
	}
}
