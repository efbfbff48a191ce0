using evbenia;
using player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class RunEntryTests
	{
		private static void OpenForest(Session game)
		{
			game.WaitFor(() => GlobalMap.Get.MapAnchorInZoom == GlobalMap.Get.mapAnchors.GetAnchorForLocation(1), 300);
			game.Run("click Locations/Location_1/BtnEnter");
			game.Run("click backgroundTouchCatcher");
		}

		/// <summary>
		/// Play takes the energy the enter window lists as the Forest's need.
		/// </summary>
		[Fact]
		public void PlayTakesTheLocationsEnergy()
		{
			Isolated.OnMap(PlayTakesEnergy);
		}

		private static void PlayTakesEnergy(Session game)
		{
			OpenForest(game);
			Assert.Equal(10, PlayerSkills.Get.Energy);
			game.Run("click BtnPlay");
			game.WaitFor(() => PlayerLevelInfo.Get.CurrentLocationId == 1, 600);
			Assert.Equal(9, PlayerSkills.Get.Energy);
		}

		/// <summary>
		/// At 0 energy Play loads nothing and opens the mini shop, whose life tutorial points at the
		/// energy potion's apply button.
		/// </summary>
		[Fact]
		public void PlayWithoutEnergyOpensTheMiniShopAtTheEnergyPotion()
		{
			Isolated.OnMap(PlayWithoutEnergy);
		}

		private static void PlayWithoutEnergy(Session game)
		{
			PlayerSkills.Get.Energy = 0;
			OpenForest(game);
			game.Run("click BtnPlay");
			game.WaitFor(() => MiniShop.Get != null, 60);
			Assert.Equal(EnterLocationHUD.EnterLocationStates.OPEN, EnterLocationHUD.Get.State);
			game.Frames(30);
			Assert.Contains("TutorialHUD/TutorialText: \"Buy a life to play on\"", game.Screen());
			Assert.Equal(MiniShop.Get.GetComponentInChildren<StoreItem>().buttonApply, MiniShop.Get.GetRectButtonBuyLife());
		}

		/// <summary>
		/// A session's second run shows its HUD once its level is built: the rune stone finds the
		/// runner.
		/// </summary>
		[Fact]
		public void SecondRunShowsItsHudOnTheBuiltLevel()
		{
			Isolated.OnMap(SecondRun);
		}

		private static void SecondRun(Session game)
		{
			game.OpenPreRunShop();
			game.Run("click BtnContinue");
			game.StartRun();
			game.EnterFinalGate();
			game.TakeReward();
			game.WaitFor(() => ScreenManager.Get.activeScreen is GlobalMapScreen && ExitLocationHUD.Get == null);
			WindowManager.Get.HideAllWindow();
			game.OpenPreRunShop();
			game.Run("click BtnContinue");
			game.StartRun();
			Assert.DoesNotContain(EngineLoop.Exceptions, e => e.ToString().Contains("RunRuneStone"));
		}
	}
}
