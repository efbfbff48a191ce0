using System;
using System.Linq;
using evbenia;
using Host;
using player;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Windows, texts, the map's tutorial and the sounds of the meta game.
	/// </summary>
	public class MetaWindowSoundTests
	{
		/// <summary>
		/// A level-up starts the axe offer; its row on the map opens it once the level-up window is
		/// closed.
		/// </summary>
		private static void OpenOffer(Session game)
		{
			PlayerSkills.Get.AddSkill("EXP", 100, 0);
			game.WaitFor(() => game.Screen().Contains("eventsGrid/000") && game.Screen().Contains("LevelUpWindow/BtnOk"), 300);
			game.Run("click LevelUpWindow/BtnOk");
			game.WaitFor(() => WindowManager.Get.activeWindow == null, 120);
			game.Run("click eventsGrid/000");
			game.WaitFor(() => DiscountWindow.Get != null, 60);
		}

		/// <summary>
		/// The room tutorial ("Tap the forest") waits for the Forest's marker: a later start whose
		/// map opens where it was, the Castle tapped shows no arrow, the Forest tapped shows it.
		/// </summary>
		[Fact]
		public void RoomTutorialPointsOnlyAtTheForest()
		{
			Isolated.Run(RoomTutorial);
		}

		private static void RoomTutorial()
		{
			string path = Session.NewDataPath();
			Session.FinishIntro(path);
			using (Session game = new Session(path))
			{
				game.WaitFor(() => GameManager.Get != null);
				GameManager.Get.showStoryLocationAtStart = false;
				game.WaitForMap();
				game.WaitFor(() => WindowManager.Get.activeWindow is Dialog2D);
				while (WindowManager.Get.activeWindow is Dialog2D)
				{
					game.Run("click clickCacher");
					game.Frames(30);
				}
				Assert.Null(WindowManager.Get.activeWindow);
				GlobalMap.Get.MoveToLocation(3);
				game.Frames(100);
				Assert.False(ScreenManager.Get.tutorial.IsShow());
				GlobalMap.Get.MoveToLocation(1);
				game.WaitFor(() => ScreenManager.Get.tutorial.IsShow(), 300);
			}
		}

		/// <summary>
		/// The offer's bonus info opens the item window with its title and the item's text.
		/// </summary>
		[Fact]
		public void OfferBonusInfoShowsTheItemWindowWithItsTexts()
		{
			Isolated.OnMap(OfferBonusInfo);
		}

		private static void OfferBonusInfo(Session game)
		{
			game.FinishTutorials();
			OpenOffer(game);
			game.Run("click BtnInfo");
			game.WaitFor(() => InfoWindow.Get != null, 60);
			Assert.Equal("About the item", InfoWindow.Get.headerLabel.text);
			Assert.NotEqual(string.Empty, InfoWindow.Get.descriptionLabel.text);
			Assert.Equal("OK", InfoWindow.Get.okLabel.text);
		}

		/// <summary>
		/// A bought card's upgrade panel compares its grade with the next one in words.
		/// </summary>
		[Fact]
		public void BoughtCardsUpgradePanelNamesWhatTheUpgradeGives()
		{
			Isolated.OnMap(CardUpgradePanel);
		}

		private static void CardUpgradePanel(Session game)
		{
			game.OpenHome(500);
			game.Run("click Home/Picker/Row1/Card2/Face/BtnBuy");
			game.WaitFor(() => UserHouseCardStorage.Get.GetHouseCardDataByCardId(11) != null);
			game.Frames(2);
			HouseCardUpgradePanel panel = HomeWindow.Get.homeCardUpgradePanel;
			Assert.Equal("1", panel.item2GradeLabel.text);
			Assert.StartsWith("[000000]Safety [CC3300]2[-][397D02]+2[-]", panel.description.text);
			Assert.StartsWith("[000000]Guards ", panel.item2MiddleLabel.text);
		}

		/// <summary>
		/// The Tower's single card leaves the next slot empty, without the Hall's card on it.
		/// </summary>
		[Fact]
		public void EmptyCardSlotShowsNothingOfTheFloorBefore()
		{
			Isolated.OnMap(EmptyCardSlot);
		}

		private static void EmptyCardSlot(Session game)
		{
			game.OpenHome(500);
			Assert.Contains("Row1/Card2/Face/itemName: \"Traps\"", game.Screen());
			game.Run("click Tab2");
			game.Frames(2);
			Assert.DoesNotContain("Row1/Card2/", game.Screen());
			Assert.Contains("Row1/Card1/Face/itemName: \"Guard\"", game.Screen());
		}

		/// <summary>
		/// The offer's axe, bought, plays the weapon's sound: the sound the equipment asks the
		/// audio manager for is the interface's.
		/// </summary>
		[Fact]
		public void BoughtWeaponPlaysItsSound()
		{
			Isolated.OnMap(WeaponSound);
		}

		private static void WeaponSound(Session game)
		{
			AudioSource sound = GameObject.Find("InterfaceAudio").transform.Find("GetWeapon").GetComponent<AudioSource>();
			PlayerEquipment.Get.PlayEquipSound(158);
			Assert.True(sound.isPlaying);
		}

		/// <summary>
		/// The results window plays its opening sound, and a coin taken in the run plays its own.
		/// </summary>
		[Fact]
		public void CoinAndResultsWindowPlayTheirSounds()
		{
			Isolated.Run(CoinAndResults);
		}

		private static void CoinAndResults()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				game.StartRun();
				AudioSource coin = PlayerMotor.Get.transform.Find("GetCoin").GetComponent<AudioSource>();
				game.TakeCoin();
				game.WaitFor(() => coin.isPlaying, 30);
				game.EnterFinalGate();
				game.WaitFor(() => ExitLocationHUD.Get != null && ExitLocationHUD.Get.transform.Find("OpenEnterLocationWindow") != null
					&& ExitLocationHUD.Get.transform.Find("OpenEnterLocationWindow").audio.isPlaying, 600);
			}
		}
	}
}
