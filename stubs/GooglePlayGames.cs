// Stand-in for Google Play Games Services (GooglePlayGames, GooglePlayGames.BasicApi): sign-in, achievements, leaderboards.
// There is no sign-in service here: the local user is never authenticated, sign-in and every report answer false, and
// the achievements and leaderboard screens, like sign-out, only log a line. Nothing is sent anywhere.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get { return false; } }
		}

		static PlayGamesPlatform instance;

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null) instance = new PlayGamesPlatform();
				return instance;
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { instance = new PlayGamesPlatform(); }

		public static PlayGamesPlatform Activate()
		{
			Debug.Log("[play games] activated (no sign-in service here)");
			return Instance;
		}

		public ILocalUser localUser { get; } = new LocalUser();

		public void Authenticate(Action<bool> callback, bool silent)
		{
			Debug.Log("[play games] sign-in failed: no sign-in service here");
			callback(false);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("[play games] achievement " + achievementID + " not reported: not signed in");
			callback(false);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("[play games] score " + score + " for " + board + " not reported: not signed in");
			callback(false);
		}

		public void ShowAchievementsUI() { Debug.Log("[play games] achievements screen: not signed in"); }

		public void ShowLeaderboardUI() { Debug.Log("[play games] leaderboard screen: not signed in"); }

		public void SignOut() { Debug.Log("[play games] signed out"); }
	}
}

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}
