using System.Collections.Generic;
using Amf;
using evbenia;
using evbenia.network;
using player;
using Host;
using Xunit;

namespace Tests
{
	public class EventTests
	{
		// The map's top panel hears the events it waits on: a new item that raises a maximum, a
		// finished story quest, and a skill a server ticket adds.
		[Fact]
		public void TopPanelRefreshesOnItemsQuestsAndSkillTickets()
		{
			Isolated.OnMap(TopPanel);
		}

		private static void TopPanel(Session game)
		{
			MapTopPanel top = MapHUD.Get.GetComponent<MapTopPanel>();
			int stars = PlayerSkills.Get.CurrentStars;
			Assert.Equal(stars + "[bd7111]/0[-]", top.starProgressLabel.text);

			// the hunter's charm raises the star cap
			PlayerInventory.Get.AddArtikul(602, 1);
			game.Frames(2);
			Assert.Equal(stars + "[bd7111]/5[-]", top.starProgressLabel.text);

			// a cap changed without an event of its own shows when a story quest closes
			PlayerSkills.Get.SetSkill("STAR_MAX", 3);
			game.Frames(2);
			Assert.Equal(stars + "[bd7111]/5[-]", top.starProgressLabel.text);
			List<UserQuestData> active = UserQuestStorage.Get.getQuestsByState(UserQuestStorage.STATUS_ACTIVE);
			Assert.NotEmpty(active);
			PlayerQuest.Instance.FinalUserQuest(active[0].questId);
			game.Frames(2);
			Assert.Equal(stars + "[bd7111]/8[-]", top.starProgressLabel.text);

			// a ticket adds mana
			game.WaitFor(() => StorageManager.Get.storagesInited && DRNetworkClient.Get.session.isValid && LgNetworking.Get.currState == LgNetworking.States.WAITING);
			int mana = PlayerSkills.Get.CurrentMana;
			game.Server.AddTicket(DRNetworkClient.Get.session.uid, SkillTicket("MANA_CURRENT", 7));
			new OfflineCmdTicketList().run();
			game.WaitFor(() => PlayerSkills.Get.CurrentMana == mana + 7);
			game.Frames(2);
			Assert.StartsWith((mana + 7) + "[a5e0fe]/", top.manaProgressLabel.text);
		}

		// The map's offer list fills when a level-up starts an offer.
		[Fact]
		public void OfferListFillsWhenAnOfferStarts()
		{
			Isolated.OnMap(OfferList);
		}

		private static void OfferList(Session game)
		{
			MapEventPanel offers = MapHUD.Get.GetComponentInChildren<MapEventPanel>();
			Assert.Equal(0, offers.eventsGrid.transform.childCount);
			PlayerSkills.Get.AddSkill("EXP", 100, 0);
			game.WaitFor(() => PlayerDiscounts.HaveNewDiscounts(), 120);
			game.Frames(2);
			Assert.NotEqual(0, offers.eventsGrid.transform.childCount);
		}

		// The run's rune stone follows rage as the level info changes it.
		[Fact]
		public void RuneStoneFollowsRageInTheRun()
		{
			Isolated.Run(RuneStoneRage);
		}

		private static void RuneStoneRage()
		{
			using (Session game = new Session())
			{
				game.WaitFor(() => UnityEngine.Object.FindObjectOfType(typeof(RunRuneStone)) != null && InitMaze.LastInitMaze != null && !LevelResourceManager.isLoading);
				game.Frames(5);
				RunRuneStone stone = (RunRuneStone)UnityEngine.Object.FindObjectOfType(typeof(RunRuneStone));
				// the worn gloves hold 20
				int max = PlayerLevelInfo.Get.MaxRage;
				Assert.Equal(20, max);
				PlayerLevelInfo.Get.currentRage = max / 2;
				game.Frames(2);
				Assert.Equal((float)(max / 2) / max, stone.rageIndicator.fillAmount);
			}
		}

		private static Amf3Array SkillTicket(string skillId, int value)
		{
			Amf3Array skill = new Amf3Array();
			skill.AssociativeArray["value"] = skillId;
			Amf3Array amount = new Amf3Array();
			amount.AssociativeArray["value"] = value.ToString();
			amount.AssociativeArray["op"] = "+";
			Amf3Array fields = new Amf3Array();
			fields.AssociativeArray["skill_id"] = skill;
			fields.AssociativeArray["value"] = amount;
			Amf3Array ticket = new Amf3Array();
			ticket.AssociativeArray["target_name"] = "user_skills";
			ticket.AssociativeArray["target_fields"] = fields;
			return ticket;
		}
	}
}
