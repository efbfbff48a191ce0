using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// A trick a trap holds: the barrel's maze entry places it through its trick setup, the runner
	/// fires it and plays its cinematic, here with a cloud QTE, while the track burns behind it.
	/// </summary>
	public class RunCinematicTests
	{
		/// <summary>
		/// The "spin" cinematic with a cloud QTE in its strike instead of the arrow: tapped in time
		/// it wins, else it falls. With a target the cloud sits on the runner's upper point.
		/// </summary>
		private static void CloudCinematic(string targets)
		{
			string qteTargets = targets == null ? string.Empty : "<qte_targets><obj name=\"chest\" scene_obj=\"[PC]\" path=\"UpperPoint\"/></qte_targets>";
			string qteTarget = targets == null ? string.Empty : " targets=\"" + targets + "\"";
			Resources.RegisterAsset("Cinematics/spin/spin", new TextAsset(
				"<cinematic><objects><obj name=\"[PC]\"/></objects>" + qteTargets +
				"<actions><obj name=\"start\" id=\"0\"/><obj name=\"strike\" id=\"1\"/><obj name=\"win\" id=\"2\"/><obj name=\"fall\" id=\"3\"/></actions>" +
				"<rounds><round id=\"0\"><animation name=\"start\" next=\"strike\"/>" +
				"<animation name=\"strike\"><qte name=\"Cloud\" time=\"0.2\" duration=\"2\" time_scale=\"0.5\"" + qteTarget + " success=\"win\" fail=\"fall\"/></animation>" +
				"<animation name=\"win\" win=\"1\" next=\"[EXIT]\"/><animation name=\"fall\" next=\"[EXIT]\"/></round></rounds></cinematic>"));
			AnimationManager.instance.ClearCinematicXMLs();
			IEnumerator load = AnimationManager.instance.LoadCinematicXMLs();
			while (load.MoveNext())
			{
			}
		}

		/// <summary>
		/// A barrel of the first hall's level data, its trick the "spin" of the "Dash" ability in
		/// every lane (forced by the level block, or one the player has), built for the runner
		/// heading its way, in front of it.
		/// </summary>
		private static MazeObj PlaceBarrel(Session game, bool forced, float distance)
		{
			MazeElement hall = MazeGenerator.Get.MazeElements[0];
			MazeObj obj = new MazeObj(hall, "Barrel", Vector3.zero, 1);
			obj.PrefabId = PrefabStorage.Get.GetPrefabByName("Barrel").Id;
			obj.isReInitOnThisLevel = true;
			obj.Probability = 1f;
			obj.AbilityIds = new List<int> { 1, 3 };
			obj.IsForcedAbility = forced;
			obj.isUserAbility = !forced;
			TrickHolder holder = new TrickHolder();
			holder.TrickName = "spin";
			holder.TrickFailCaption = "Missed!";
			holder.ProbabilityMax = 100;
			holder.Score = 100;
			holder.TrickDistance = 6f;
			holder.ActiveLines = new[] { true, true, true };
			holder.activatorZones = new ActivatorZone[3];
			for (int i = 0; i < 3; i++)
			{
				holder.activatorZones[i] = new ActivatorZone();
				holder.activatorZones[i].Caption = "Grade" + i + " %score%";
				holder.activatorZones[i].Penalty = 0.25f * i;
			}
			obj.trickHolders = new[] { holder };
			obj.InitObj();
			Transform runner = PlayerMotor.Get.transform;
			obj.go.transform.rotation = runner.rotation;
			obj.go.transform.position = runner.position - runner.right * distance;
			game.Frames(3);
			return obj;
		}

		/// <summary>
		/// The trick the setup placed on the given side (0: the side the runner comes from), in
		/// the one lane it picked.
		/// </summary>
		private static GameObject Marker(MazeObj barrel, int side)
		{
			CinematicOnTrap setup = barrel.go.GetComponentInChildren<CinematicOnTrap>();
			for (int lane = 0; setup.UniversalTrickList != null && lane < 3; lane++)
			{
				if (setup.UniversalTrickList[side, lane] != null)
				{
					return setup.UniversalTrickList[side, lane];
				}
			}
			return null;
		}

		/// <summary>
		/// How far ahead of the runner the trick's zone ends: its near edge at 5, its far edge at -5.
		/// </summary>
		private static float Ahead(GameObject marker)
		{
			return marker.transform.InverseTransformPoint(PlayerMotor.Get.transform.position).x;
		}

		/// <summary>
		/// The cells of the trick's track that are burning (true) or still dark (false).
		/// </summary>
		private static int Cells(GameObject marker, bool burning)
		{
			int count = 0;
			foreach (Transform cell in marker.transform.FindChild("UniversalTrick"))
			{
				if (cell.gameObject.activeSelf && cell.name.StartsWith(burning ? "BurningCell" : "Cell"))
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// The runner runs through the trick's zone (the contacts the physics engine would report)
		/// and swipes the "Dash" gesture in it: its "spin" cinematic starts and enters its strike
		/// (the state the animator controller would enter), where the QTE opens.
		/// </summary>
		private static CinematicManager RunThroughTrick(Session game, GameObject marker)
		{
			Component runner = PlayerMotor.Get.GetComponent<CharacterController>();
			GameObject zone = marker.transform.FindChild("TrickActivator").gameObject;
			int cells = Cells(marker, false);
			Assert.True(cells > 20);
			game.WaitFor(() => Ahead(marker) < 5f, 300);
			zone.SendMessage("OnTriggerEnter", runner);
			game.Run("swipe right");
			game.WaitFor(() => Ahead(marker) < 0f, 600);
			Assert.InRange(Cells(marker, false), 1, cells - 1);
			Assert.Equal(cells - Cells(marker, false), Cells(marker, true));
			game.WaitFor(() => Ahead(marker) < -5f, 600);
			zone.SendMessage("OnTriggerExit", runner);
			CinematicManager cinematic = marker.GetComponent<CinematicManager>();
			game.WaitFor(() => cinematic.isStarted, 20);
			game.WaitFor(() => cinematic.CinematicInsideId == 1, 20);
			cinematic.PlayerAnimator.Play("spin.strike");
			game.WaitFor(() => CinematicRound.qte is CloudQTE, 100);
			return cinematic;
		}

		[Fact]
		public void ATrapsTrickPlacedByItsSetupPlaysItsCloudCinematicWonByATap()
		{
			Isolated.Run(TrapCloudWon);
		}

		private static void TrapCloudWon()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				CloudCinematic(null);
				MazeObj barrel = PlaceBarrel(game, true, 12f);
				GameObject marker = Marker(barrel, 0);
				Assert.NotNull(marker);
				Assert.True(marker.activeSelf);
				Assert.False(Marker(barrel, 1).activeSelf);
				CinematicManager cinematic = RunThroughTrick(game, marker);
				Assert.Equal(0.5f, Time.timeScale);
				game.Run("tap " + Screen.width / 2 + " " + Screen.height / 2);
				game.WaitFor(() => CinematicRound.qte == null, 20);
				Assert.True(BaseQTE.Result);
				Assert.Equal(2, cinematic.CinematicInsideId);
				Assert.Equal(1f, Time.timeScale);
				game.PlayExit(cinematic, "win");
				Assert.True(cinematic.WinState);
				Assert.False(PlayerMotor.isCinematic);
			}
		}

		[Fact]
		public void ACloudOnItsTargetIsNotTakenByATapElsewhereAndItsTimeRunningOutLosesTheCinematic()
		{
			Isolated.Run(TargetCloudLost);
		}

		private static void TargetCloudLost()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				CloudCinematic("chest");
				MazeObj barrel = PlaceBarrel(game, true, 12f);
				CinematicManager cinematic = RunThroughTrick(game, Marker(barrel, 0));
				Assert.Same(PlayerMotor.Get.transform.FindChild("UpperPoint").gameObject, cinematic.QTETargetList["chest"]);
				game.Run("tap 1 1");
				game.Frames(2);
				Assert.True(CinematicRound.qte is CloudQTE);
				game.WaitFor(() => CinematicRound.qte == null, 200);
				Assert.False(BaseQTE.Result);
				Assert.Equal(3, cinematic.CinematicInsideId);
				Assert.Equal(1f, Time.timeScale);
				game.PlayExit(cinematic, "fall");
				Assert.False(cinematic.WinState);
				Assert.False(PlayerMotor.isCinematic);
			}
		}

		[Fact]
		public void ATrapsTrickIsPlacedOncePerRunFacesTheRunnerAndGoesBackToThePoolWithIt()
		{
			Isolated.Run(TrapTrickRules);
		}

		private static void TrapTrickRules()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				MazeObj first = PlaceBarrel(game, false, 30f);
				GameObject front = Marker(first, 0);
				GameObject back = Marker(first, 1);
				Assert.True(front.activeSelf);
				Assert.False(back.activeSelf);
				Assert.Equal("spin", front.GetComponent<CinematicManager>().CinematicName);

				// Another barrel with the same trick gets none, unless its level block forces it.
				MazeObj second = PlaceBarrel(game, false, 40f);
				Assert.Null(Marker(second, 0));
				Assert.Null(Marker(second, 1));
				MazeObj forced = PlaceBarrel(game, true, 50f);
				Assert.NotNull(Marker(forced, 0));

				// Met from the other side, the barrel shows the trick behind it.
				first.go.transform.Rotate(0f, 180f, 0f);
				game.Frames(1);
				Assert.False(front.activeSelf);
				Assert.True(back.activeSelf);

				// Back to the pool, the barrel takes its tricks with it.
				LevelResourcePool.HideItemPrefab(first.go);
				game.Frames(2);
				Assert.Null(first.go.GetComponentInChildren<CinematicOnTrap>().UniversalTrickList);
				// Each goes back to the pool, or is destroyed when it was one made beyond its size.
				Assert.True(front == null || !front.activeInHierarchy);
				Assert.True(back == null || !back.activeInHierarchy);
			}
		}

		[Fact]
		public void TrapTricksPlacedOneAfterAnotherEachLayOutTheirTrack()
		{
			Isolated.Run(TrackCellsReused);
		}

		private static void TrackCellsReused()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				for (int i = 0; i < 5; i++)
				{
					MazeObj barrel = PlaceBarrel(game, true, 12f);
					Assert.True(Cells(Marker(barrel, 0), false) > 20);
					LevelResourcePool.HideItemPrefab(barrel.go);
					game.Frames(2);
				}
				Assert.DoesNotContain(EngineLoop.Exceptions, e => e.ToString().Contains("CinematicTrack"));
			}
		}

		/// <summary>
		/// The game's trap hall just ahead of the runner: the swinging blade ("hall_trap", its
		/// animation and the edge that kills) and the zone before it where the runner must jump.
		/// </summary>
		private static TrapSword SwordTrap(Session game, PlayerMotor runner)
		{
			GameObject trapHall = (GameObject)Object.Instantiate(Resources.Load("Halls/HallTraps"));
			trapHall.transform.parent = MazeGenerator.Get.MazeElements[0].go.transform;
			trapHall.transform.position = runner.transform.position - runner.transform.right * 3f;
			trapHall.transform.rotation = runner.transform.rotation;
			game.Frames(1);
			return trapHall.GetComponentInChildren<TrapSword>();
		}

		[Fact]
		public void TheSwordTrapSwingsWhenTheRunnerComesAndItsBladeKillsTheRunner()
		{
			Isolated.Run(SwordKill);
		}

		private static void SwordKill()
		{
			using (Session game = new Session())
			{
				game.StartIntroRun();
				PlayerMotor runner = PlayerMotor.Get.GetComponent<PlayerMotor>();
				TrapSword trap = SwordTrap(game, runner);
				Animation swing = trap.transform.parent.FindChild("hall_trap").GetComponent<Animation>();
				Component body = runner.GetComponent<CharacterController>();
				trap.gameObject.SendMessage("OnTriggerEnter", body);
				Assert.True(trap.isTriggered);
				Assert.True(swing.isPlaying);

				// The blade reaches the runner that did not jump.
				swing.transform.FindChild("Edge").gameObject.SendMessage("OnTriggerEnter", body);
				Assert.Equal(0, player.PlayerLevelInfo.Get.HitPoints);
				Assert.Equal(PlayerState.Dead, runner.PlayerController.State);
				Assert.Equal(1, runner.GetComponent<Animator>().GetInteger("DeathType"));
				Vector3 at = runner.transform.position;
				game.WaitFor(() => RunWndSimple.Get != null && RunWndSimple.Get.gameObject.activeInHierarchy, 100);
				game.Frames(20);
				Assert.True((runner.transform.position - at).magnitude < 1.5f);
			}
		}
	}
}
