// Stand-in for the Google Play Games sign-in/achievement service (outside SDK not available here): nobody is signed in, sign-in fails, nothing is recorded or shown.
using System;

namespace GooglePlayGames
{
	public static class PlayGamesPlatform
	{
		// No Google account on this machine: never signed in.
		public static bool IsAuthenticated
		{
			get { return false; }
		}

		// Sign-in always fails.
		public static void Authenticate(Action<bool> callback)
		{
			if (callback != null)
				callback(false);
		}

		// Refused: progress can only be reported by a signed-in player.
		public static void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			if (callback != null)
				callback(false);
		}

		// Shows nothing; the achievement screen needs a signed-in player. Returns false.
		public static bool ShowAchievementsUI()
		{
			return false;
		}
	}
}
