using player;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class EventMoreTests
	{
		// The hero's rage effects follow the level info: full rage lights the ready effect, and
		// using it puts the ready effect out.
		[Fact]
		public void HeroRageEffectsFollowReadyAndActivation()
		{
			Isolated.Run(RageEffects);
		}

		private static void RageEffects()
		{
			using (Session game = new Session())
			{
				game.WaitFor(() => Object.FindObjectOfType(typeof(PlayerEffectPoints)) != null && InitMaze.LastInitMaze != null && !LevelResourceManager.isLoading);
				game.Frames(5);
				PlayerEffectPoints points = (PlayerEffectPoints)Object.FindObjectOfType(typeof(PlayerEffectPoints));
				GameObject ready = new GameObject("RageReadyFx");
				ready.SetActive(false);
				points.RageFxReadyActivatingItems = new[] { ready };
				PlayerSkills.Get.SetSkill("MAX_RAGE", 100);
				PlayerLevelInfo.Get.ModifyAllPlayerStats();
				PlayerLevelInfo.Get.currentRage = PlayerLevelInfo.Get.MaxRage;
				game.Frames(2);
				Assert.True(ready.activeSelf);
				PlayerLevelInfo.Get.ActivateRage(new AbilityData { NeedRage = 1, Duration = 5 });
				game.Frames(2);
				Assert.False(ready.activeSelf);
			}
		}

		// The open home window shows a floor's new production once the server's house data is in.
		[Fact]
		public void HomeWindowShowsTheUpgradedFloor()
		{
			Isolated.OnMap(HomeFloor);
		}

		private static void HomeFloor(Session game)
		{
			game.OpenHome(500);
			HomeWindow.Get.produceValue.text = "-";
			game.Server.GetPlayer(Player.Get.GetUserId()).floors[4] = 1;
			PlayerHouseNetwork.Get.GetUserHouseData();
			game.WaitFor(() => PlayerHouse.GetFloorCurrentGrade(4) == 1);
			game.Frames(2);
			Assert.Equal(PlayerHouse.GetHouseFloorProduction(4, 0).productionCount.ToString(), HomeWindow.Get.produceValue.text);
		}

		// A buy window's money labels follow the purse while it is open.
		[Fact]
		public void BuyWindowMoneyFollowsThePurse()
		{
			Isolated.OnMap(BuyWindowMoney);
		}

		private static void BuyWindowMoney(Session game)
		{
			game.OpenHome(500);
			game.Run("click BtnUpgradeFloor");
			game.WaitFor(() => game.Screen().Contains("InfoWindowItemBuy/BtnOk"));
			InfoWindow window = (InfoWindow)Object.FindObjectOfType(typeof(InfoWindow));
			PlayerMoney.Get.AddGameMoney(7, false);
			PlayerMoney.Get.AddRealMoney(3, false);
			game.Frames(2);
			Assert.Equal(PlayerMoney.Get.GetGameMoney().ToString(), window.coinLabel.text);
			Assert.Equal(PlayerMoney.Get.GetRealMoney().ToString(), window.rubyLabel.text);
		}

		// The equipment window counts its stats again after gear is upgraded.
		[Fact]
		public void EquipmentWindowRecountsAfterAnUpgrade()
		{
			Isolated.OnMap(EquipmentUpgrade);
		}

		private static void EquipmentUpgrade(Session game)
		{
			game.FinishTutorials();
			PlayerSkills.Get.AddSkill("EXP", 100);
			game.WaitFor(() => WindowManager.Get.activeWindow is LevelUpWindow, 120);
			game.Run("click LevelUpWindow/BtnOk");
			game.Run("click BtnEquipment");
			game.WaitFor(() => EquipmentWindow.Get != null && EquipmentWindow.Get.picker.scrollView.draggablePanel.onDragStart != null);
			EquipmentWindow.Get.parameterRage.parameterValue.text = "-";
			Assert.True(PlayerEquipmentGrades.UpgradeArtikul(157));
			game.Frames(2);
			Assert.StartsWith("[f9d28f]", EquipmentWindow.Get.parameterRage.parameterValue.text);
		}
	}
}
