using System;
using evbenia;
using player;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The meta game's collections, the holiday event, content groups and a lifted ban.
	/// </summary>
	public class MetaCollectionEventTests
	{
		private static void GiveAmulet()
		{
			foreach (int part in new[] { 600, 601, 604, 605, 606 })
			{
				PlayerInventory.Get.CreateArtikul(part, 1);
			}
		}

		/// <summary>
		/// "Amulet hunt", once closed, takes its reward from the map's quest panel.
		/// </summary>
		[Fact]
		public void AmuletHuntPaysItsReward()
		{
			Isolated.OnMap(AmuletHunt);
		}

		private static void AmuletHunt(Session game)
		{
			game.FinishTutorials();
			// "Through the forest", paid, opens the hunt.
			UserMetaQuestData forest = UserMetaQuestStorage.Get.GetUserQuest(1);
			forest.state = (int)MetaQuestState.CompleteAndTakeReward;
			UserMetaQuestStorage.Get.SaveObject(forest);
			PlayerMetaQuest.Get.CheckAddNewUserQuest();
			UserMetaQuestData quest = UserMetaQuestStorage.Get.GetUserQuest(2);
			quest.state = (int)MetaQuestState.Complete;
			UserMetaQuestStorage.Get.SaveObject(quest);
			MapHUD.Get.UpdateQuestPanel();
			game.Frames(1);
			int gold = PlayerMoney.Get.GetGameMoney();
			int maxStars = PlayerSkills.Get.MaxStars;
			Assert.Contains("grid/0/questTitle: \"Amulet hunt\"", game.Screen());
			game.Run("click QuestPanel/grid/0");
			game.WaitFor(() => PlayerMoney.Get.GetGameMoney() == gold + 100, 600);
			Assert.Equal(MetaQuestState.CompleteAndTakeReward, PlayerMetaQuest.Get.GetMetaQuestState(2));
			// the star maximum is level 2's, not a quest's
			Assert.Equal(maxStars, PlayerSkills.Get.MaxStars);
		}

		/// <summary>
		/// On the event's second step the gathered amulet is charged in its Collections tab; the
		/// charge finishes the event, whose window gives the reward and closes with its button.
		/// </summary>
		[Fact]
		public void ChargedAmuletFinishesTheHolidayEvent()
		{
			Isolated.OnMap(AmuletCharge);
		}

		private static void AmuletCharge(Session game)
		{
			game.WaitFor(() => PlayerHolidayEvents.Get.HaveActiveEvent());
			game.FinishTutorials();
			UserHolidayEventData userEvent = UserHolidayEventStorage.Get.GetUserEvent(1);
			userEvent.Step = 2;
			UserHolidayEventStorage.Get.SaveObject(userEvent);
			GiveAmulet();
			game.Run("click BtnCollections");
			game.WaitFor(() => CollectionWindow.Get != null);
			game.Run("click Tab1");
			Assert.Contains("Holiday amulet", game.Screen());
			game.Run("click BottomPanel/BtnCharge");
			game.WaitFor(() => PlayerHolidayEvents.Get.IsEventNeedTakeReward(1));
			game.Run("click Window/CloseButton");
			game.WaitFor(() => CollectionWindow.Get == null);

			game.Run("click BtnEvent");
			game.WaitFor(() => HolidayEventWindow.Get != null);
			game.Run("click BtnTakeReward");
			game.WaitFor(() => PlayerInventory.Get.ItemCount(158) == 1);
			game.Run("click BtnEvent");
			game.WaitFor(() => HolidayEventWindow.Get != null);
			game.Run("click HolidayEventWindow/BtnClose");
			game.WaitFor(() => HolidayEventWindow.Get == null);
		}

		/// <summary>
		/// The open Collections window shows the charge: the charged set's status tape goes.
		/// </summary>
		[Fact]
		public void CollectionsWindowShowsTheCharge()
		{
			Isolated.OnMap(WindowAfterCharge);
		}

		private static void WindowAfterCharge(Session game)
		{
			game.FinishTutorials();
			GiveAmulet();
			game.Run("click BtnCollections");
			game.WaitFor(() => CollectionWindow.Get != null);
			Assert.True(CollectionWindow.Get.bottomPanel.statusTape.gameObject.activeSelf);
			game.Run("click BottomPanel/BtnCharge");
			game.WaitFor(() => PlayerInventory.Get.ItemCount(607) == 1);
			Assert.False(CollectionWindow.Get.bottomPanel.statusTape.gameObject.activeSelf);
		}

		/// <summary>
		/// A start closes the content groups' rows: the potion offer of group 1 stays closed until
		/// the server's override opens it.
		/// </summary>
		[Fact]
		public void StartClosesTheContentGroupsRows()
		{
			Isolated.Run(GroupClosed);
		}

		private static void GroupClosed()
		{
			using (Session game = new Session())
			{
				game.WaitFor(() => StorageManager.Get.storagesInited);
				Assert.True(DiscountStorage.Get.GetDiscountById(300).isBlockedGroupContent);
			}
		}

		// The player's folder shared by the two starts of the ban test.
		private const string FolderVariable = "META_COLLECTION_EVENT_TESTS_FOLDER";

		/// <summary>
		/// A ban taken back on the server lifts the client's block at the next sign-in.
		/// </summary>
		[Fact]
		public void LiftedBanUnblocksThePlayer()
		{
			Environment.SetEnvironmentVariable(FolderVariable, Session.NewDataPath());
			Isolated.Run(Banned);
			Isolated.Run(Unbanned);
		}

		private static void Banned()
		{
			using (Session game = new Session(Environment.GetEnvironmentVariable(FolderVariable)))
			{
				game.Server.BannedUdids.Add(evbenia.plugins.DeviceInfo.Get.udid);
				game.WaitFor(() => StorageManager.Get.storagesInited && Player.Get.IsFullBlock);
			}
		}

		private static void Unbanned()
		{
			using (Session game = new Session(Environment.GetEnvironmentVariable(FolderVariable)))
			{
				game.Server.BannedUdids.Clear();
				game.WaitFor(() => DRNetworkClient.Get.session.isValid);
				Assert.False(Player.Get.IsFullBlock);
			}
		}
	}
}
