using evbenia;
using player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MetaEventTests
	{
		private static ShopInventoryItem ShopCard(int artikulId)
		{
			foreach (ShopInventoryItem item in ShopInventoryWindow.Get.GetComponentsInChildren<ShopInventoryItem>())
			{
				if (item.artikulData != null && item.artikulData.id == artikulId)
				{
					return item;
				}
			}
			throw new System.ArgumentException("no card " + artikulId);
		}

		/// <summary>
		/// The open shop follows the bag when items come from elsewhere (a reward, a use): the card
		/// shows the count and the apply button, and goes back to the buy button when the last one
		/// is taken.
		/// </summary>
		[Fact]
		public void ShopCardFollowsTheBagWhileTheShopIsOpen()
		{
			Isolated.OnMap(ShopFollowsBag);
		}

		private static void ShopFollowsBag(Session game)
		{
			game.FinishTutorials();
			game.Run("click BtnShop");
			game.WaitFor(() => ShopInventoryWindow.Get != null);
			game.Run("click Tab3");
			ShopInventoryItem card = ShopCard(11);
			Assert.False(card.countSprite.gameObject.activeSelf);

			PlayerInventory.Get.CreateArtikul(11, 2);
			Assert.True(card.countSprite.gameObject.activeSelf);
			Assert.Equal("2", card.countLabel.text);
			Assert.True(card.applyButton.gameObject.activeSelf);

			PlayerInventory.Get.RemoveArtikul(11, 1);
			Assert.Equal("1", card.countLabel.text);
			PlayerInventory.Get.RemoveArtikul(11, 1);
			Assert.False(card.countSprite.gameObject.activeSelf);
			Assert.True(card.buyButton.gameObject.activeSelf);
		}

		/// <summary>
		/// The mini shop leaves its card to the inventory event after a purchase: the bought potion
		/// counts 1 and turns to its apply button.
		/// </summary>
		[Fact]
		public void MiniShopCardShowsWhatWasBought()
		{
			Isolated.OnMap(MiniShopFollowsBag);
		}

		private static void MiniShopFollowsBag(Session game)
		{
			game.FinishTutorials();
			PlayerMoney.Get.AddGameMoney(100);
			game.Run("click BtnAddLives");
			game.WaitFor(() => MiniShop.Get != null);
			StoreItem potion = MiniShop.Get.itemsGrid.GetComponentInChildren<StoreItem>();
			Assert.Equal("[b32304]0[-]", potion.itemRoundTitle.text);
			Assert.True(potion.buttonBuy.gameObject.activeSelf);
			game.Run("click MiniShop/Scroller/Grid/000/BtnBuy");
			game.WaitFor(() => PlayerInventory.Get.ItemCount(11) == 1);
			Assert.Equal("1", potion.itemRoundTitle.text);
			Assert.Equal(70, PlayerMoney.Get.GetGameMoney());
			Assert.False(potion.buttonBuy.gameObject.activeSelf);
			Assert.True(potion.buttonApply.gameObject.activeSelf);
		}

		/// <summary>
		/// Play on a location that got a time lock after the window opened does not load: the window
		/// waits for the bag to change, and an item got then refreshes its needs (here the energy
		/// spent meanwhile).
		/// </summary>
		[Fact]
		public void PlayOnALockedLocationWaitsForTheBagAndRefreshesTheNeeds()
		{
			Isolated.OnMap(LockedPlayWaits);
		}

		private static void LockedPlayWaits(Session game)
		{
			game.WaitFor(() => GlobalMap.Get.MapAnchorInZoom == GlobalMap.Get.mapAnchors.GetAnchorForLocation(1), 300);
			game.Run("click Locations/Location_1/BtnEnter");
			game.Run("click backgroundTouchCatcher");
			PlayerLocation.instance.SaveTimeEndLockedLocation(1, GameInfo.Get.systemTime + 600);
			game.Run("click BtnPlay");
			Assert.Equal(EnterLocationHUD.EnterLocationStates.OPEN, EnterLocationHUD.Get.State);
			EnterLocationScrollPicker needs = EnterLocationHUD.Get.enterLocationOpened.needScroll;
			Assert.Equal(10, needs.needList[0].haveCount);

			PlayerSkills.Get.SetSkill("ENERGY", 4);
			Assert.Equal(10, needs.needList[0].haveCount);
			PlayerInventory.Get.CreateArtikul(11, 1);
			Assert.Equal(4, needs.needList[0].haveCount);
			Assert.NotEqual(EnterLocationHUD.EnterLocationStates.LOAD, EnterLocationHUD.Get.State);
		}
	}
}
