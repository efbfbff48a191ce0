using System.Reflection;
using evbenia;
using player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MetaShopTests
	{
		private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;

		private static void OnLoaded(System.Action<Session> body)
		{
			string path = Session.NewDataPath();
			MethodInfo invoke = typeof(Isolated).GetMethod("Invoke", Any);
			invoke.Invoke(null, new object[] { typeof(Session).GetMethod("FinishIntro"), new object[] { path } });
			invoke.Invoke(null, new object[] { typeof(MetaShopTests).GetMethod("RunLoaded", Any), new object[] { body.Method.Name, path } });
		}

		private static void RunLoaded(string method, string path)
		{
			using (Session game = new Session(path))
			{
				game.WaitFor(() => StorageManager.Get.storagesInited);
				game.Frames(30);
				typeof(MetaShopTests).GetMethod(method, Any).Invoke(null, new object[] { game });
			}
		}

		private static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		/// <summary>
		/// The path of a button on the shop card that shows that artikul.
		/// </summary>
		private static string Card(int artikulId, string button)
		{
			foreach (ShopInventoryItem item in ShopInventoryWindow.Get.GetComponentsInChildren<ShopInventoryItem>())
			{
				if (item.artikulData != null && item.artikulData.id == artikulId)
				{
					return PathOf(item.transform) + "/Face/" + button;
				}
			}
			throw new System.ArgumentException("no card " + artikulId);
		}

		private static void OpenShopTab(Session game, int tab)
		{
			game.Run("click BtnShop");
			game.WaitFor(() => ShopInventoryWindow.Get != null);
			game.Run("click Tab" + tab);
		}

		/// <summary>
		/// The shop from the map: the potions tab lists the energy potion at 30 gold; buying it
		/// spends the gold and puts it in the bag, and applying it restores 5 energy.
		/// </summary>
		[Fact]
		public void ShopSellsAnItemForGoldAndItsUseRestoresEnergy()
		{
			OnLoaded(BuyAndApply);
		}

		private static void BuyAndApply(Session game)
		{
			PlayerMoney.Get.AddGameMoney(100);
			OpenShopTab(game, 3);
			Assert.Contains("Name: \"Energy potion\"", game.Screen());

			game.Run("click " + Card(23, "BtnBuy"));
			Assert.Equal(70, PlayerMoney.Get.GetGameMoney());
			Assert.Equal(0, PlayerMoney.Get.GetRealMoney());
			Assert.Equal(1, PlayerInventory.Get.ItemCount(23));
			Assert.Equal("70", ShopInventoryWindow.Get.goldValue.text);

			PlayerSkills.Get.SetSkill("ENERGY", 2);
			game.Run("click " + Card(23, "BtnApply"));
			Assert.Equal(7, PlayerSkills.Get.getSkill("ENERGY"));
			Assert.Equal(0, PlayerInventory.Get.ItemCount(23));
		}

		/// <summary>
		/// A purchase short of money is refused and spends nothing; a gem item asks first and then
		/// spends gems, not gold.
		/// </summary>
		[Fact]
		public void ShopRefusesAPurchaseWithTooLittleMoneyAndSpendsTheItemsCurrency()
		{
			OnLoaded(TooLittleMoney);
		}

		private static void TooLittleMoney(Session game)
		{
			PlayerMoney.Get.AddGameMoney(20);
			OpenShopTab(game, 3);
			game.Run("click " + Card(23, "BtnBuy"));
			Assert.Equal(20, PlayerMoney.Get.GetGameMoney());
			Assert.Equal(0, PlayerInventory.Get.ItemCount(23));

			game.Run("click " + Card(21, "BtnBuy"));
			game.WaitFor(() => WindowManager.Get.activeWindow is InfoWindow);
			game.Run("click BtnOk");
			Assert.Equal(0, PlayerInventory.Get.ItemCount(21));
			Assert.Equal(20, PlayerMoney.Get.GetGameMoney());
			System.Console.WriteLine("ACTIVE " + WindowManager.Get.activeWindow);
			System.Console.WriteLine("SCREEN2\n" + game.Screen());

			PlayerMoney.Get.AddRealMoney(5);
			game.Run("click " + Card(21, "BtnBuy"));
			System.Console.WriteLine("ACTIVE " + WindowManager.Get.activeWindow);
			Assert.Equal(1, PlayerInventory.Get.ItemCount(21));
			Assert.Equal(3, PlayerMoney.Get.GetRealMoney());
			Assert.Equal(20, PlayerMoney.Get.GetGameMoney());
		}

		[Fact]
		public void Explore()
		{
			OnLoaded(ExploreBody);
		}

		private static void ExploreBody(Session game)
		{
			PlayerMoney.Get.AddGameMoney(100);
			OpenShopTab(game, 3);
			game.Run("click " + Card(21, "BtnBuy"));
			game.Frames(5);
			System.Console.WriteLine("MONEY " + PlayerMoney.Get.GetGameMoney() + " " + PlayerMoney.Get.GetRealMoney() + " active " + WindowManager.Get.activeWindow);
			System.Console.WriteLine("SCREEN1\n" + game.Screen());
		}
	}
}
