/*
 * xUnit facts that each hand a private scenario to Isolated.OnMap, which calls it with a Session.
 * Each scenario drives the game through Session.Run text commands such as click, drag and input,
 * and paces itself with WaitFor and Frames. It then checks shared singletons such as
 * WindowManager.Get.activeWindow, PlayerInventory.Get and PlayerSettings. An
 * Assert.Throws<ArgumentException> around a click is how a scenario shows that a control cannot be
 * reached, because Run throws for that target.
 */
using evbenia;
using player;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// An offer's close button, the settings' volumes and score, the debug panel, the pre-run shop
	/// and the map's pointer.
	/// </summary>
	public class WindowMoreTests
	{
		[Fact]
		public void AnOffersCloseButtonLeavesTheMapFree()
		{
			Isolated.OnMap(CloseOffer);
		}

		private static void CloseOffer(Session game)
		{
			// Granting 100 EXP brings up the LevelUpWindow. The wait also needs HaveNewDiscounts,
			// so a discount offer is pending behind it when OK is clicked.
			PlayerSkills.Get.AddSkill("EXP", 100, 0);
			game.WaitFor(() => PlayerDiscounts.HaveNewDiscounts() && WindowManager.Get.activeWindow is LevelUpWindow, 120);
			game.Run("click LevelUpWindow/BtnOk");
			// CHECK_DIALOG is fired and its sync events are committed at once, so the pending
			// offer can open as DiscountWindow within the next wait.
			EventManager.Get.FireEvent(EngineEvent.CHECK_DIALOG);
			EventManager.Get.CommitSyncEvents();
			game.WaitFor(() => DiscountWindow.Get != null, 60);

			game.Run("click DiscountWindow/BtnClose");
			// Two frames let the close finish. ReferenceEquals skips any overloaded == on the
			// window's type, so the activeWindow field itself must be cleared, not merely point at
			// a destroyed window.
			game.Frames(2);
			Assert.True(ReferenceEquals(WindowManager.Get.activeWindow, null));
			// Entering Location_1 proves the map takes taps again once the offer is gone.
			game.Run("click Locations/Location_1/BtnEnter");
			game.WaitFor(() => EnterLocationHUD.Get != null, 60);
		}

		/// <summary>
		/// The level-up window stands above the intro's closing story dialog: the dialog takes no
		/// tap until it is closed, then its last tap closes it.
		/// </summary>
		[Fact]
		public void TheStoryDialogUnderTheLevelUpWindowClosesAfterIt()
		{
			Isolated.OnMap(DialogUnderLevelUp);
		}

		private static void DialogUnderLevelUp(Session game)
		{
			// Story dialog 1 is opened first so that the level-up window opens above it.
			Dialog2D.ShowDialog(1);
			PlayerSkills.Get.AddSkill("EXP", 100, 0);
			game.WaitFor(() => WindowManager.Get.activeWindow is LevelUpWindow, 120);
			// While the level-up window is on top, the dialog's clickCacher cannot be clicked and
			// Run throws.
			Assert.Throws<System.ArgumentException>(() => game.Run("click Dialog2D/clickCacher"));
			game.Run("click LevelUpWindow/BtnOk");
			// Two taps 30 frames apart: the first moves the dialog on, and the second is its last,
			// so Dialog2D.Get ends null.
			game.Run("click Dialog2D/clickCacher");
			game.Frames(30);
			game.Run("click Dialog2D/clickCacher");
			game.Frames(30);
			Assert.Null(Dialog2D.Get);
		}

		/// <summary>
		/// The fader under the open event window covers the map's HUD: its event button takes no
		/// click, and no second event window opens.
		/// </summary>
		[Fact]
		public void TheMapsButtonsTakeNoClickUnderAWindow()
		{
			Isolated.OnMap(ButtonUnderWindow);
		}

		private static void ButtonUnderWindow(Session game)
		{
			// The HUD's BtnEvent needs an active holiday event, and FinishTutorials clears the
			// tutorials so none of them covers the button for the first click.
			game.WaitFor(() => PlayerHolidayEvents.Get.HaveActiveEvent());
			game.FinishTutorials();
			game.Run("click BtnEvent");
			game.WaitFor(() => HolidayEventWindow.Get != null);
			// With the event window open, the same button is covered and Run throws. The 30 frames
			// and Assert.Single then show that no second window appeared late.
			Assert.Throws<System.ArgumentException>(() => game.Run("click BtnEvent"));
			game.Frames(30);
			Assert.Single(Object.FindObjectsOfType(typeof(HolidayEventWindow)));
		}

		/// <summary>
		/// While the room tutorial points at the Forest, the map's buttons are drawn at alpha 0: the
		/// screen leaves them out and they take no click.
		/// </summary>
		[Fact]
		public void HiddenMapButtonsTakeNoClick()
		{
			Isolated.OnMap(HiddenButtons);
		}

		private static void HiddenButtons(Session game)
		{
			// Waits up to 300 for the room tutorial to show before reading the screen.
			game.WaitFor(() => ScreenManager.Get.tutorial.IsShow(), 300);
			string screen = game.Screen();
			Assert.Contains("TutorialText: \"Tap the forest\"", screen);
			// A button drawn at alpha 0 is left out of Screen's text, and clicking it throws, so
			// the PvP name window never opens.
			Assert.DoesNotContain("BtnPVP", screen);
			Assert.Throws<System.ArgumentException>(() => game.Run("click BtnPVP"));
			game.Frames(30);
			Assert.Null(EnterPvPNameWindow.Get);
		}

		[Fact]
		public void SettingsSetTheVolumesAndTheScore()
		{
			Isolated.OnMap(Volumes);
		}

		private static void Volumes(Session game)
		{
			// Each volume button steps its volume down once, so from the starting 1 a single click
			// gives 0.75. BtnScore switches the score off. The sound volume is read back through
			// AudioManager and the music volume through PlayerSettings.
			game.Run("click BtnSettings");
			game.Run("click BtnSoundVolume");
			game.Run("click BtnMusicVolume");
			game.Run("click BtnScore");
			Assert.Contains("Sound volume: 75%", game.Screen());
			Assert.Equal(0.75f, AudioManager.SoundVolume);
			Assert.Equal(0.75f, PlayerSettings.MusicVolume);
			Assert.False(PlayerSettings.IsScoreOn);
		}

		[Fact]
		public void TheDebugPanelOpensOnlyWhileDebuggingAndItsDialogsWork()
		{
			Isolated.OnMap(Cheats);
		}

		private static void Cheats(Session game)
		{
			// Without GameManager.needDebug, neither the debug label nor BtnCheats is drawn. The
			// static flag is set and the game restarted so the reload picks it up.
			Assert.DoesNotContain("debugInfoLabel", game.Screen());
			Assert.DoesNotContain("BtnCheats", game.Screen());
			GameManager.needDebug = true;
			GameManager.Get.RestartGame();
			game.WaitForMap();
			Assert.Contains("DebugInfo/debugInfoLabel", game.Screen());

			game.Run("click BtnCheats");
			game.Run("click BtnLoadArtikul");
			// OK on an empty input keeps the InputDialog active. Only the second entry, 20, loads
			// item 20 once and closes the cheat panel.
			game.Run("input InputDialog/Input ");
			game.Run("click InputDialog/BtnOk");
			Assert.IsType<InputDialog>(WindowManager.Get.activeWindow);
			game.Run("input InputDialog/Input 20");
			game.Run("click InputDialog/BtnOk");
			game.Frames(2);
			Assert.Equal(1, PlayerInventory.Get.ItemCount(20));
			Assert.Null(CheatPanel.Get);

			game.Run("click BtnCheats");
			// Loading level 1 through the same dialog must lead into a run, which StartRun awaits.
			game.Run("click BtnLoadLevel");
			game.Run("input InputDialog/Input 1");
			game.Run("click InputDialog/BtnOk");
			game.StartRun();
		}

		[Fact]
		public void ThePreRunShopBuysAndMarksABuffForUse()
		{
			Isolated.OnMap(PreRunShop);
		}

		private static void PreRunShop(Session game)
		{
			game.OpenPreRunShop();
			// Gold is set after the shop opens. GetGameMoney then reading 10 means the buff in
			// item0 cost 50 of the 60 gold.
			PlayerMoney.Get.SetMoneyTyped((int)MoneyType.Gold, 60);

			game.Run("click item0/BtnBuy");
			game.Frames(2);
			Assert.Equal(1, PlayerInventory.Get.ItemCount(20));
			Assert.Equal(10, PlayerMoney.Get.GetGameMoney());
			// BtnUse marks item 20 for automatic buying and turns that row's button into
			// BtnCancel.
			game.Run("click item0/BtnUse");
			Assert.True(PlayerSettings.IsNeedComplexBuffAutoBuy(20));
			Assert.Contains("item0/BtnCancel [button]", game.Screen());
		}

		[Fact]
		public void TheMapPointerShowsTheWayToTheStoryLocation()
		{
			Isolated.OnMap(Pointer);
		}

		private static void Pointer(Session game)
		{
			// The pointer is hidden on the start view. Dragging MapInput by −2000 in x takes the
			// story location off the screen, so the pointer shows with x < 0; the opposite drag
			// hides it again.
			GameObject pointer = MapHUD.Get.pointer.gameObject;
			Assert.False(pointer.activeSelf);
			game.FinishTutorials();
			game.Run("drag MapInput -2000 0");
			Assert.True(pointer.activeSelf);
			Assert.True(pointer.transform.localPosition.x < 0f);
			game.Run("drag MapInput 2000 0");
			Assert.False(pointer.activeSelf);
		}
	}
}
