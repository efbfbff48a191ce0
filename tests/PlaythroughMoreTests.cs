using player;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Faults met playing on from the map with the intro's money.
	/// </summary>
	public class PlaythroughMoreTests
	{
		/// <summary>
		/// Upgrading the sword at its level opens the upgrade window with the stat the grade raises
		/// (rage per kill 10 to 12) and turns the card to its back, whose back button turns it over
		/// again.
		/// </summary>
		[Fact]
		public void SwordUpgradeWindowShowsTheStatItRaises()
		{
			Isolated.OnMap(SwordUpgrade);
		}

		private static void SwordUpgrade(Session game)
		{
			game.FinishTutorials();
			PlayerSkills.Get.AddSkill("EXP", 100);
			game.WaitFor(() => WindowManager.Get.activeWindow is LevelUpWindow);
			Assert.Contains("LevelUpWindow/titleLabel: \"New level!\"", game.Screen());
			game.Run("click BtnOk");
			game.Run("click BtnEquipment");
			game.WaitFor(() => EquipmentWindow.Get != null);
			game.Run("click Tab2");
			game.Run("click Row0/Item0/Face/BtnUpgrade");
			game.WaitFor(() => UpgradeItemWindow.Get != null);
			string screen = game.Screen();
			Assert.Contains("UpgradeItemWindow/gradeSkillDescription01: \"Rage\"", screen);
			Assert.Contains("UpgradeItemWindow/gradeSkillValue01: \"10\"", screen);
			Assert.Contains("UpgradeItemWindow/gradeSkillValue02: \"12\"", screen);
			Assert.DoesNotContain(EngineLoop.Exceptions, e => e.ToString().Contains("UpgradeItemWindow") || e.ToString().Contains("EquipInfoPanel"));

			game.Run("click BtnClose");
			Assert.DoesNotContain("Row0/Item0/Face/Name", game.Screen());
			game.Run("click Row0/Item0/Back/BtnBack");
			Assert.Contains("Row0/Item0/Face/Name: \"Sword\"", game.Screen());
		}
	}
}
