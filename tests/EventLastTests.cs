/*
 * Scenarios run in isolation through Isolated.Run, or through Isolated.OnMap, which hands them the
 * Session. The first three start the intro run, advance the game with Frames or a "wait" command,
 * and then check a renderer flag, the child count under an effect point, or the text that
 * game.Screen() returns. The last waits until the storages, the network session and the networking
 * state are all ready, changes the player's inventory, and polls the test server's event record
 * for that player.
 */
using evbenia;
using evbenia.network;
using player;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class EventLastTests
	{
		// A trick's burning track hides while rage is on and shows again when rage ends.
		[Fact]
		public void TrickTrackHidesWhileRageIsOn()
		{
			Isolated.Run(TrackRage);
		}

		private static void TrackRage()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				GameObject trick = (GameObject)Object.Instantiate(Resources.Load("Objects/UniversalTrick"));
				trick.transform.parent = GameManager.Get.Level.transform;
				game.Frames(2);
				LevelResourcePool.ActivateMessage(trick);
				Renderer sword = trick.transform.Find("UniversalTrick/TrickSword").renderer;
				Assert.True(sword.enabled);
				// MAX_RAGE is set and the stats are recomputed before currentRage is filled, so
				// MaxRage already reflects the new skill when it is read.
				PlayerSkills.Get.SetSkill("MAX_RAGE", 100);
				PlayerLevelInfo.Get.ModifyAllPlayerStats();
				PlayerLevelInfo.Get.currentRage = PlayerLevelInfo.Get.MaxRage;
				PlayerLevelInfo.Get.ActivateRage(new AbilityData { NeedRage = 1, Duration = 5 });
				game.Frames(2);
				Assert.False(sword.enabled);
				// TurnOffRage ends rage well before the 5 that ActivateRage was given, so the
				// sword's return comes from turning rage off.
				PlayerLevelInfo.Get.TurnOffRage(true);
				game.Frames(2);
				Assert.True(sword.enabled);
			}
		}

		// A used ability puts its effect on the hero; the end of its boost takes it off.
		[Fact]
		public void AbilityEffectComesWithUseAndGoesAtItsEnd()
		{
			Isolated.Run(AbilityEffect);
		}

		private static void AbilityEffect()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				PlayerEffectPoints points = (PlayerEffectPoints)Object.FindObjectOfType(typeof(PlayerEffectPoints));
				points.AblityFx = new[] { new GameObject("AbilityFx") };
				AbilityStorage.Get.GetAbility(1).EffectId = 1;
				// The count is taken before the use, so the checks measure the one child the
				// ability adds and then takes away.
				int before = points.UpperPoint.transform.childCount;
				Assert.True(PlayerAbilities.Get.UseAbilityById(1));
				game.Frames(1);
				Assert.Equal(before + 1, points.UpperPoint.transform.childCount);
				EventManager.Get.FireEvent(EngineEvent.SKIll_USE_END, new EventData(1));
				// The end event is committed before the frames run, so the two frames that follow
				// are the ones given to remove the effect.
				EventManager.Get.CommitSyncEvents();
				game.Frames(2);
				Assert.Equal(before, points.UpperPoint.transform.childCount);
			}
		}

		// A coin taken in the run shows the gold counter of the drop row, which then fades away.
		[Fact]
		public void TakenCoinShowsTheGoldCounter()
		{
			Isolated.Run(CoinCounter);
		}

		private static void CoinCounter()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				game.TakeCoin();
				// The expected line is the label's path followed by the earned gold in quotes, as
				// game.Screen() prints it.
				string counter = "RunHUD/elementsHolder/elementExample(Clone)/elementLabel: \"" + GoldDropManager.Get.earnedGold + "\"";
				Assert.Contains(counter, game.Screen());
				// the counter fades away
				game.Run("wait 4");
				Assert.DoesNotContain(counter, game.Screen());
			}
		}

		// A charged collection goes to the server's event log.
		[Fact]
		public void ChargedCollectionReachesTheEventLog()
		{
			Isolated.OnMap(ChargeLogged);
		}

		private static void ChargeLogged(Session game)
		{
			game.WaitFor(() => StorageManager.Get.storagesInited && DRNetworkClient.Get.session.isValid && LgNetworking.Get.currState == LgNetworking.States.WAITING);
			// Creates one each of artikuls 610 to 614; the bound 615 is excluded.
			for (int id = 610; id < 615; id++)
			{
				PlayerInventory.Get.CreateArtikul(id, 1);
			}
			PlayerInventory.Get.CreateArtikul(603, 1);
			PlayerCollections.Get.ChargeCollection(2);
			Assert.Equal(1, PlayerInventory.Get.ItemCount(602));
			GameServerPlayer server = game.Server.GetPlayer(DRNetworkClient.Get.session.uid);
			// WaitFor polls, because the event reaches the server after the local check above; it
			// looks for the charge event id with key1 set to the collection id as text.
			game.WaitFor(() => server.events.Exists(e => (int)e.AssociativeArray["event_id"] == (int)NETWORK_EVENTS.USER_EVENT_ARTIFACT_SET_CHARGE && (string)e.AssociativeArray["key1"] == "2"));
		}
	}
}
