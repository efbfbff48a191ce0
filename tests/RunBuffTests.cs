using player;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The buffs of the items the pre-run shop uses at Start: the Eagle, the Gold magnet and the
	/// Helping hand.
	/// </summary>
	public class RunBuffTests
	{
		/// <summary>
		/// The Eagle bought and marked Use in the pre-run shop turns the runner into the eagle at
		/// Start, and a barrel does not hurt it.
		/// </summary>
		[Fact]
		public void TheEagleBoughtBeforeTheRunFliesOverTheBarrel()
		{
			Isolated.OnMap(Eagle);
		}

		private static void Eagle(Session game)
		{
			Start(game, "item0");
			Assert.Equal(PlayerMotor.ModelViewType.Eagle, PlayerMotor.Get.GetComponent<PlayerMotor>().ModelView);
			game.Run("reach Barrel/ColliderDamage");
			Assert.Contains("RunHUD/healthValue: \"100/100\"", game.Screen());
		}

		/// <summary>
		/// The Gold magnet marked Use is used up at Start and draws in a coin one lane off.
		/// </summary>
		[Fact]
		public void TheGoldMagnetIsUsedUpAndDrawsACoinOneLaneOff()
		{
			Isolated.OnMap(Magnet);
		}

		private static void Magnet(Session game)
		{
			Start(game, "item2");
			Assert.Equal(0, PlayerInventory.Get.ItemCount(533));
			GameObject coin = (GameObject)Object.Instantiate(Resources.Load("Objects/Cash"));
			coin.transform.parent = GameManager.Get.Level.transform;
			coin.transform.position = PlayerMotor.Get.transform.position + new Vector3(2f, 0.5f, 0f);
			game.WaitFor(() => coin == null || !coin.activeSelf, 120);
		}

		/// <summary>
		/// The Helping hand, marked from the start, is bought at Start, used up and shows the enemy
		/// hints.
		/// </summary>
		[Fact]
		public void TheHelpingHandBoughtAtStartShowsTheEnemyHints()
		{
			Isolated.OnMap(HelpingHand);
		}

		private static void HelpingHand(Session game)
		{
			Start(game, null);
			Assert.True(PlayerLevelInfo.Get.IsShowHelpArrowForEnemy);
			Assert.Equal(0, PlayerInventory.Get.ItemCount(534));
		}

		/// <summary>
		/// The Forest's next run from the map: the pre-run shop buys the item and marks it Use
		/// (the Helping hand is marked from the start), then Start.
		/// </summary>
		private static void Start(Session game, string item)
		{
			PlayerMoney.Get.SetMoneyTyped((int)MoneyType.Gold, 200);
			game.OpenPreRunShop();
			if (item != null)
			{
				game.Run("click " + item + "/BtnBuy");
				game.Frames(2);
				game.Run("click " + item + "/BtnUse");
			}
			game.Run("click BtnContinue");
			game.WaitFor(() => EnterLocationHUD.Get == null && RunModeScreen.runHUD.activeSelf, 300);
		}
	}
}
