// Stand-in for Prime31 Play Game Services: a service that is there but not signed in; sign-in and every request fail through GPGManager's events.
using UnityEngine;

namespace Prime31
{
	public static class PlayGameServices
	{
		private const string NotSignedIn = "Not signed in (stand-in)";

		/// <summary>
		/// Always false in this stub, so callers never see a player as signed in, unlike the
		/// Prime31 plugin, which reports the real sign-in state.
		/// </summary>
		public static bool isSignedIn()
		{
			return false;
		}

		public static void authenticate()
		{
			Debug.Log("PlayGameServices (stand-in) | authenticate");
			GPGManager.AuthenticationFailed(NotSignedIn);
		}

		public static void signOut()
		{
			Debug.Log("PlayGameServices (stand-in) | signOut");
		}

		/// <summary>
		/// Only logs here; the Prime31 plugin opens the achievements screen of Play Games Services.
		/// </summary>
		public static void showAchievements()
		{
			Debug.Log("PlayGameServices (stand-in) | showAchievements");
		}

		public static void showLeaderboards()
		{
			Debug.Log("PlayGameServices (stand-in) | showLeaderboards");
		}

		public static void revealAchievement(string achievementId)
		{
			Debug.Log("PlayGameServices (stand-in) | revealAchievement " + achievementId);
			GPGManager.RevealAchievementFailed(achievementId, NotSignedIn);
		}

		public static void incrementAchievement(string achievementId, int numSteps)
		{
			Debug.Log(string.Format("PlayGameServices (stand-in) | incrementAchievement {0} {1}", achievementId, numSteps));
			GPGManager.IncrementAchievementFailed(achievementId, NotSignedIn);
		}

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
			Debug.Log("PlayGameServices (stand-in) | unlockAchievement " + achievementId);
			GPGManager.UnlockAchievementFailed(achievementId, NotSignedIn);
		}

		public static void submitScore(string leaderboardId, long score)
		{
			Debug.Log(string.Format("PlayGameServices (stand-in) | submitScore {0} {1}", leaderboardId, score));
			GPGManager.SubmitScoreFailed(leaderboardId, NotSignedIn);
		}
	}
}
