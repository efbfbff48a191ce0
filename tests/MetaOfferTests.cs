using System;
using Amf;
using evbenia;
using evbenia.network;
using player;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The cloak offer of content group 1, opened by the server's override.
	/// </summary>
	public class MetaOfferTests
	{
		// The player's folder shared by the two starts of the restart test.
		private const string FolderVariable = "META_OFFER_TESTS_FOLDER";

		/// <summary>
		/// The server's override of group 1 from that level, with a new override time, sent to the
		/// signed-in client, which fetches it.
		/// </summary>
		internal static void SendGroupOverride(Session game, int levelMin)
		{
			game.WaitFor(() => StorageManager.Get.storagesInited && DRNetworkClient.Get.session.isValid && LgNetworking.Get.currState == LgNetworking.States.WAITING);
			Amf3Array group = new Amf3Array();
			group.AssociativeArray["content_group_id"] = 1;
			group.AssociativeArray["level_min"] = levelMin;
			game.Server.ContentGroupOverrides.Add(group);
			game.Server.ContentGroupOverrideTime = 1234;
			new OfflineCmdTicketList().run();
		}

		/// <summary>
		/// The server's override of group 1 fetched and applied, as a new override time makes the
		/// client do.
		/// </summary>
		private static void OpenGroup(Session game)
		{
			SendGroupOverride(game, 1);
			// The player, past level 2, gets the offer as the group opens.
			game.WaitFor(() => UserDiscountStorage.Get.GetDiscountData(300) != null);
		}

		/// <summary>
		/// The offer's window names the price, what the cloak gives when worn and the bonus potion,
		/// and its close button frees the map.
		/// </summary>
		[Fact]
		public void CloakOfferShowsItsPriceAndBonus()
		{
			Isolated.OnMap(CloakOffer);
		}

		private static void CloakOffer(Session game)
		{
			OpenGroup(game);
			DiscountWindow.ShowWindow(UserDiscountStorage.Get.GetDiscountData(300));
			game.WaitFor(() => DiscountWindow.Get != null, 60);
			Assert.Equal("20", DiscountWindow.Get.BuyCostLabel.text);
			Assert.Equal("Energy potion", DiscountWindow.Get.BonusItemTitle.text);
			Assert.Contains("Max health [CC3300]+20", DiscountWindow.Get.ItemDescriptionOnEquip.text);
			game.Run("click DiscountWindow/BtnClose");
			game.Frames(2);
			Assert.True(ReferenceEquals(WindowManager.Get.activeWindow, null));
		}

		/// <summary>
		/// Bought, the offer's cloak is worn (its health counts), its bonus potion given and the offer
		/// finished.
		/// </summary>
		[Fact]
		public void CloakOfferBoughtIsWornWithItsBonus()
		{
			Isolated.OnMap(CloakBought);
		}

		private static void CloakBought(Session game)
		{
			OpenGroup(game);
			PlayerMoney.Get.AddGameMoney(20, false);
			int potions = PlayerInventory.Get.ItemCount(11);
			long health = PlayerSkills.Get.GetSkillByEquipedArtifacts("MAX_HIT_POINTS");
			DiscountWindow.ShowWindow(UserDiscountStorage.Get.GetDiscountData(300));
			game.WaitFor(() => DiscountWindow.Get != null, 60);
			game.Run("click DiscountWindow/BtnBuy");
			game.WaitFor(() => DiscountWindow.Get == null, 120);
			Assert.Equal(159, EquipmentStorage.Get.GetObjectById(UserEquipmentStorage.Get.GetObjectBySlotType(PuppetSlotType.SLOT_DECORATIVE_SUIT, 0).GearId).ArtikulId);
			Assert.Equal(potions + 1, PlayerInventory.Get.ItemCount(11));
			Assert.Equal(health + 20, PlayerSkills.Get.GetSkillByEquipedArtifacts("MAX_HIT_POINTS"));
			Assert.DoesNotContain(PlayerDiscounts.GetAllAvailibleDiscounts(), discount => discount.DiscountId == 300);
		}

		/// <summary>
		/// An override from level 3 opens group 1 as the player closes the congratulation on
		/// reaching it, not at the next tick of the overrides' timer.
		/// </summary>
		[Fact]
		public void LevelUpOpensTheGroupOfItsLevel()
		{
			Isolated.OnMap(LevelUpOpensGroup);
		}

		private static void LevelUpOpensGroup(Session game)
		{
			SendGroupOverride(game, 3);
			game.WaitFor(() => UserContentGroupOverrideStorage.Get.Size() == 1);
			Assert.True(DiscountStorage.Get.GetDiscountById(300).isBlockedGroupContent);
			PlayerSkills.Get.AddSkill("EXP", 400);
			game.WaitFor(() => WindowManager.Get.activeWindow is LevelUpWindow, 120);
			game.Run("click LevelUpWindow/BtnOk");
			game.Frames(2);
			Assert.False(DiscountStorage.Get.GetDiscountById(300).isBlockedGroupContent);
		}

		/// <summary>
		/// A later start, which closes the groups, opens group 1 again from the stored override: the
		/// cloak offer is still there.
		/// </summary>
		[Fact]
		public void StoredOverrideOpensTheGroupAgainAfterARestart()
		{
			Environment.SetEnvironmentVariable(FolderVariable, Session.NewDataPath());
			Isolated.Run(Intro);
			Isolated.Run(GroupOpened);
			Isolated.Run(GroupOpenedAgain);
		}

		private static void Intro()
		{
			Session.FinishIntro(Environment.GetEnvironmentVariable(FolderVariable));
		}

		private static void GroupOpened()
		{
			using (Session game = new Session(Environment.GetEnvironmentVariable(FolderVariable)))
			{
				game.WaitForMap();
				OpenGroup(game);
			}
		}

		private static void GroupOpenedAgain()
		{
			using (Session game = new Session(Environment.GetEnvironmentVariable(FolderVariable)))
			{
				game.WaitForMap();
				Assert.False(DiscountStorage.Get.GetDiscountById(300).isBlockedGroupContent);
				Assert.Contains(PlayerDiscounts.GetAllAvailibleDiscounts(), discount => discount.DiscountId == 300);
			}
		}
	}
}
