// Stand-in for Prime31's Google Play Game Services plug-in, not the plug-in: there is no sign-in
// service here. Sign-in always succeeds and raises GPGManager.authenticationSucceededEvent; showing,
// submitting, unlocking and incrementing print what they are asked.
using System;

namespace Prime31
{
	public static class GPGManager
	{
		public static event Action<string> authenticationSucceededEvent;

		internal static void RaiseAuthenticationSucceeded(string playerId)
		{
			if (authenticationSucceededEvent != null)
			{
				authenticationSucceededEvent(playerId);
			}
		}
	}

	public static class PlayGameServices
	{
		/// <summary>
		/// Sign-in reports this fixed id, where the real plug-in reports the player's own id.
		/// </summary>
		const string PlayerId = "player";
		static bool signedIn;

		public static void authenticate()
		{
			SignIn("sign-in");
		}

		/// <summary>
		/// Silent sign-in succeeds here even with no earlier sign-in, unlike the real call.
		/// </summary>
		public static void attemptSilentAuthentication()
		{
			SignIn("silent sign-in");
		}

		static void SignIn(string how)
		{
			signedIn = true;
			Console.WriteLine("[Play Games] " + how + ": signed in");
			GPGManager.RaiseAuthenticationSucceeded(PlayerId);
		}

		public static bool isSignedIn()
		{
			return signedIn;
		}

		public static void showAchievements()
		{
			Console.WriteLine("[Play Games] show achievements");
		}

		public static void showLeaderboards()
		{
			Console.WriteLine("[Play Games] show leaderboards");
		}

		public static void submitScore(string leaderboardId, long score, string scoreTag)
		{
			Console.WriteLine("[Play Games] submit score " + score + " to leaderboard " + leaderboardId);
		}

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
			Console.WriteLine("[Play Games] unlock achievement " + achievementId);
		}

		public static void incrementAchievement(string achievementId, int numSteps)
		{
			Console.WriteLine("[Play Games] increment achievement " + achievementId + " by " + numSteps);
		}
	}
}
