using player;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Faults met playing the map hub from the host as a new player would.
	/// </summary>
	public class PlaythroughTests
	{
		/// <summary>
		/// The name of the quest panel's entry for that side quest, or null.
		/// </summary>
		internal static string PanelEntry(int metaQuestId)
		{
			foreach (MapQuestScrollElement element in MapHUD.Get.mapQuestPanel.grid.GetComponentsInChildren<MapQuestScrollElement>())
			{
				if (element.MetaQuest != null && element.MetaQuest.id == metaQuestId)
				{
					return element.name;
				}
			}
			return null;
		}

		/// <summary>
		/// An open side quest on the map's quest panel leads to its place (the house for the traps
		/// card) and plays the panel entry's click tween.
		/// </summary>
		[Fact]
		public void OpenSideQuestOnThePanelLeadsToItsPlace()
		{
			Isolated.OnMap(OpenSideQuest);
		}

		private static void OpenSideQuest(Session game)
		{
			string entry = null;
			// as the intro's results do
			PlayerMetaQuest.Get.CheckAddNewUserQuest();
			game.WaitFor(() => (entry = PanelEntry(3)) != null);
			game.FinishTutorials();
			// the PvP tutorials, which the quest would start first, done
			foreach (int tutorial in new[] { 40, 41, 42 })
			{
				PlayerTutorials.Instance.ForceFinilizeTutorial(tutorial);
			}
			game.Run("click QuestPanel/grid/" + entry);
			game.WaitFor(() => HomeWindow.Get != null);
			Assert.DoesNotContain(EngineLoop.Exceptions, e => e.ToString().Contains("MapQuestScrollElement"));
		}

		/// <summary>
		/// The top panel's level, honour and stars buttons, and the home button of a player with no
		/// house yet, open info windows that say what they are about.
		/// </summary>
		[Fact]
		public void TopPanelAndLockedHomeInfoWindowsHaveTheirText()
		{
			Isolated.OnMap(TopPanelInfo);
		}

		private static void TopPanelInfo(Session game)
		{
			game.FinishTutorials();
			string[,] shown =
			{
				{ "BtnExp", "InfoWindowNpcOneBtn/Header: \"Experience\"" },
				{ "BtnHonor", "InfoWindowNpcOneBtn/Header: \"Honour\"" },
				{ "BtnStars", "InfoWindowNpcOneBtn/Header: \"Stars\"" },
				{ "BtnHome", "InfoWindowPvpLock/Header: \"House locked\"" },
			};
			for (int i = 0; i < shown.GetLength(0); i++)
			{
				game.Run("click " + shown[i, 0]);
				Assert.Contains(shown[i, 1], game.Screen());
				WindowManager.Get.HideAllWindow();
				game.Frames(2);
			}
		}

		/// <summary>
		/// The map and its main windows show no raw text key.
		/// </summary>
		[Fact]
		public void MainScreensShowNoRawTextKey()
		{
			Isolated.OnMap(NoRawKeys);
		}

		private static void NoRawKeys(Session game)
		{
			game.WaitFor(() => PlayerHolidayEvents.Get.HaveActiveEvent());
			game.FinishTutorials();
			string seen = game.Screen();
			foreach (string button in new[] { "BtnEquipment", "BtnShop", "BtnCollections", "BtnEvent", "BtnSettings", "Locations/Location_1/BtnEnter" })
			{
				game.Run("click " + button);
				game.Frames(10);
				seen += game.Screen();
				WindowManager.Get.HideAllWindow();
				game.Frames(2);
			}
			Assert.DoesNotMatch(": \"[A-Za-z_]+[._][A-Za-z0-9_.]+\"", seen);
		}

		/// <summary>
		/// Upgrading gear before its level shows the equipment window's lock panel with the level it
		/// needs.
		/// </summary>
		[Fact]
		public void GearUpgradeBeforeItsLevelShowsTheLockPanel()
		{
			Isolated.OnMap(GearLocked);
		}

		private static void GearLocked(Session game)
		{
			game.FinishTutorials();
			game.Run("click BtnEquipment");
			game.WaitFor(() => EquipmentWindow.Get != null);
			game.Run("click Tab2");
			Assert.Contains("Row0/Item0/Face/Name: \"Sword\"", game.Screen());
			game.Run("click Row0/Item0/Face/BtnUpgrade");
			Assert.Contains("Equipment/LockPanel/description: \"Needs level 2\"", game.Screen());
			Assert.DoesNotContain(EngineLoop.Exceptions, e => e.ToString().Contains("EquipLockInfoPanel"));
		}
	}
}
