using System.Linq;
using System.Text.RegularExpressions;
using player;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Labels that the code hides with their holder are gone from the screen with it.
	/// </summary>
	public class MetaLabelTests
	{
		/// <summary>
		/// A charge that takes the set's last parts leaves no part count and no ready-to-charge
		/// tape in the collections window.
		/// </summary>
		[Fact]
		public void ChargedSetShowsNoCountsOrReadyTapes()
		{
			Isolated.OnMap(ChargedSet);
		}

		private static void ChargedSet(Session game)
		{
			game.FinishTutorials();
			for (int id = 610; id < 615; id++)
			{
				PlayerInventory.Get.CreateArtikul(id, 1);
			}
			PlayerInventory.Get.CreateArtikul(603, 1);
			game.Run("click BtnCollections");
			game.WaitFor(() => CollectionWindow.Get != null);
			Assert.Contains("Ready to charge", game.Screen());

			game.Run("click BottomPanel/BtnCharge");
			game.Frames(30);
			Assert.Equal(0, PlayerInventory.Get.ItemCount(610));
			string screen = game.Screen();
			Assert.DoesNotMatch("BottomPanel/Item\\d/.*countLabel", screen);
			Assert.DoesNotContain("All parts found", screen);
			Assert.DoesNotContain("Ready to charge", screen);
		}

		/// <summary>
		/// Only the worn weapon's card says Equipped, with no price or empty level lock.
		/// </summary>
		[Fact]
		public void OnlyTheWornGearSaysEquipped()
		{
			Isolated.OnMap(WornGear);
		}

		private static void WornGear(Session game)
		{
			game.FinishTutorials();
			game.Run("click BtnEquipment");
			game.WaitFor(() => EquipmentWindow.Get != null && EquipmentWindow.Get.picker.scrollView.draggablePanel.onDragStart != null);
			game.Run("click Tab2");
			Assert.Contains("\"Axe\"", game.Screen());
			Assert.Single(Regex.Matches(game.Screen(), ": \"Equipped\""));
			// the worn card shows no shop price and no lock of an upgrade it does not offer
			string worn = Regex.Match(game.Screen(), @"(\S+)/Face/bannerEquipped/").Groups[1].Value;
			Assert.DoesNotMatch(Regex.Escape(worn) + @"/Face/\S*rice\S*: ""\d", game.Screen());
			Assert.DoesNotContain("Needs level \"", game.Screen());
		}

		/// <summary>
		/// Shop cards show no lock ribbon text for items that are not locked, and a card that turns
		/// to an item in the bag on a tab switch keeps no price of the item it showed before.
		/// </summary>
		[Fact]
		public void ShopCardsShowNoHiddenLockOrPrice()
		{
			Isolated.OnMap(ShopCards);
		}

		private static void ShopCards(Session game)
		{
			game.FinishTutorials();
			game.Run("click BtnShop");
			game.WaitFor(() => ShopInventoryWindow.Get != null);
			game.Run("click Tab2");
			Assert.Contains("\"Cloak\"", game.Screen());
			Assert.DoesNotContain("Needs honour", game.Screen());

			PlayerInventory.Get.CreateArtikul(11, 1);
			game.Run("click Tab3");
			ShopInventoryItem card = ShopInventoryWindow.Get.GetComponentInChildren<ShopInventoryItem>();
			Assert.Equal(11, card.artikulData.id);
			Assert.False(card.itemPriceCost.gameObject.activeInHierarchy);
		}

		/// <summary>
		/// The Gate's upgrade, locked below its level, shows the level it needs; the Tower's
		/// unbought Guard in the same slot shows neither that lock nor the Gate's grade.
		/// </summary>
		[Fact]
		public void HouseCardShowsNoLockOrGradeOfTheCardBefore()
		{
			Isolated.OnMap(HouseCards);
		}

		private static void HouseCards(Session game)
		{
			game.OpenHome(500);
			Assert.Matches("Row1/Card1/Face/.*bannerUpgradeLockedLabel: \"Needs level 1\"", game.Screen());
			game.Run("click Tab2");
			game.Frames(2);
			string guard = string.Join("\n", game.Screen().Split('\n').Where(line => line.Contains("Row1/Card1/")));
			Assert.Contains("\"Guard\"", guard);
			Assert.DoesNotContain("bannerUpgradeLockedLabel", guard);
			Assert.DoesNotContain("upgradeLevelLabel", guard);
		}
	}
}
