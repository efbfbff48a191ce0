using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// A trick fired in its zone plays its cinematic: the runner's arrow QTE, won or lost by the
	/// swipe, leads to the animation that ends it.
	/// </summary>
	public class RunTrickTests
	{
		/// <summary>
		/// The pooled trick in front of the runner as a trap places it: the zone, its cinematic and
		/// the burning track beside it.
		/// </summary>
		private static CinematicScoreGestureActivator PlaceTrick(Session game)
		{
			GameObject enemy = new GameObject("TrickEnemy");
			enemy.transform.parent = GameManager.Get.Level.transform;
			enemy.transform.position = PlayerMotor.Get.transform.position + PlayerMotor.Get.transform.forward * 5f;
			MazeObj obj = new MazeObj(null, "TrickEnemy", enemy.transform.position, 0);
			obj.AbilityIds = new System.Collections.Generic.List<int> { 1, 3 };
			enemy.AddComponent<MazeObjTracker>().MObj = obj;
			GameObject trick = LevelResourcePool.GetItemPrefabByType(PrefabStorage.Get.GetPrefabByName("UniversalTrick").Id.ToString(), null);
			trick.transform.parent = enemy.transform;
			trick.transform.localPosition = Vector3.zero;
			trick.SetActive(true);
			LevelResourcePool.ActivateMessage(trick);
			GameObject zone = trick.transform.FindChild("TrickActivator").gameObject;
			game.Frames(2);
			return zone.GetComponent<CinematicScoreGestureActivator>();
		}

		/// <summary>
		/// The "Dash" swipe typed in the zone, then the end of the zone: the "spin" cinematic starts
		/// and the runner's animator is put in its strike state, where the arrow QTE opens.
		/// </summary>
		private static CinematicManager StartTrickCinematic(Session game)
		{
			game.StartIntroRun();
			CinematicScoreGestureActivator trick = PlaceTrick(game);
			game.Run("enter TrickActivator");
			game.Run("swipe right");
			Assert.InRange(player.PlayerLevelInfo.Get.currentScore, 100, 200);
			game.Run("leave TrickActivator");
			CinematicManager cinematic = trick.transform.parent.GetComponent<CinematicManager>();
			Assert.Equal("spin", cinematic.CinematicName);
			game.WaitFor(() => cinematic.isStarted, 20);
			Assert.True(PlayerMotor.isCinematic);
			game.WaitFor(() => cinematic.CinematicInsideId == 1, 20);
			game.Run("state spin.strike");
			game.WaitFor(() => CinematicRound.qte is ArrowQTE, 100);
			Assert.Equal(0.5f, Time.timeScale);
			return cinematic;
		}

		[Fact]
		public void TheTrickCinematicsArrowSwipedRightWinsIt()
		{
			Isolated.Run(ArrowWon);
		}

		private static void ArrowWon()
		{
			using (Session game = new Session())
			{
				CinematicManager cinematic = StartTrickCinematic(game);
				game.Run("swipe right");
				game.WaitFor(() => CinematicRound.qte == null, 100);
				Assert.True(ArrowQTEBehaviour.IsOk);
				Assert.Equal(2, cinematic.CinematicInsideId);
				Assert.Equal(1f, Time.timeScale);
				game.PlayExit(cinematic, "win");
				Assert.True(cinematic.WinState);
				Assert.False(PlayerMotor.isCinematic);
				Assert.Equal(0, cinematic.PlayerAnimator.GetInteger("CinematicId"));
			}
		}

		[Fact]
		public void TheTrickCinematicsArrowSwipedTheWrongWayLosesIt()
		{
			Isolated.Run(ArrowLost);
		}

		private static void ArrowLost()
		{
			using (Session game = new Session())
			{
				CinematicManager cinematic = StartTrickCinematic(game);
				game.Run("swipe left");
				game.WaitFor(() => CinematicRound.qte == null, 100);
				Assert.False(ArrowQTEBehaviour.IsOk);
				Assert.Equal(3, cinematic.CinematicInsideId);
				Assert.Equal(1f, Time.timeScale);
				game.PlayExit(cinematic, "fall");
				Assert.False(cinematic.WinState);
				Assert.False(PlayerMotor.isCinematic);
			}
		}

		[Fact]
		public void TheTrickCinematicsArrowLeftUntilItsTimeRunsOutLosesIt()
		{
			Isolated.Run(ArrowTimedOut);
		}

		private static void ArrowTimedOut()
		{
			using (Session game = new Session())
			{
				CinematicManager cinematic = StartTrickCinematic(game);
				game.WaitFor(() => CinematicRound.qte == null, 200);
				Assert.False(ArrowQTEBehaviour.IsOk);
				Assert.Equal(3, cinematic.CinematicInsideId);
			}
		}
	}
}
