// Stand-in for Prime31 Play Game Services' GPGManager: the result events PlayGameServices raises.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class GPGManager
	{
		/// <summary>
		/// Only the failure events have raisers here, so the success events never fire; Prime31's
		/// manager raises both kinds from messages sent by the native plugin.
		/// </summary>
		public static event Action<string> authenticationSucceededEvent;
		public static event Action<string> authenticationFailedEvent;
		public static event Action<string, string> unlockAchievementFailedEvent;
		public static event Action<string, bool> unlockAchievementSucceededEvent;
		public static event Action<string, string> incrementAchievementFailedEvent;
		public static event Action<string, bool> incrementAchievementSucceededEvent;
		public static event Action<string, string> revealAchievementFailedEvent;
		public static event Action<string> revealAchievementSucceededEvent;
		public static event Action<string, string> submitScoreFailedEvent;
		public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
		public static event Action<string, string> loadScoresFailedEvent;
		public static event Action<List<GPGScore>> loadScoresSucceededEvent;

		internal static void AuthenticationFailed(string error)
		{
			if (authenticationFailedEvent != null)
				authenticationFailedEvent(error);
		}

		internal static void UnlockAchievementFailed(string achievementId, string error)
		{
			if (unlockAchievementFailedEvent != null)
				unlockAchievementFailedEvent(achievementId, error);
		}

		internal static void IncrementAchievementFailed(string achievementId, string error)
		{
			if (incrementAchievementFailedEvent != null)
				incrementAchievementFailedEvent(achievementId, error);
		}

		internal static void RevealAchievementFailed(string achievementId, string error)
		{
			if (revealAchievementFailedEvent != null)
				revealAchievementFailedEvent(achievementId, error);
		}

		internal static void SubmitScoreFailed(string leaderboardId, string error)
		{
			if (submitScoreFailedEvent != null)
				submitScoreFailedEvent(leaderboardId, error);
		}
	}
}
