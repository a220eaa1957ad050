// Stand-in for the Google Play Games plugin: the platform that Social.Active points at, its local
// user and the client configuration. Sign-in always succeeds; nothing leaves the device.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

		public static PlayGamesPlatform Instance { get; private set; }

		public PlayGamesClientConfiguration Configuration { get; private set; }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			Instance = new PlayGamesPlatform { Configuration = configuration };
		}

		public static PlayGamesPlatform Activate()
		{
			if (Instance == null)
				InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return user; } }

		public void SignOut()
		{
			user.authenticated = false;
			Debug.Log("PlayGamesPlatform.SignOut");
		}

		/// <summary>
		/// Nothing is sent anywhere; the callback only gets whether the user is signed in, while
		/// the plugin reports whether the submission succeeded.
		/// </summary>
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("PlayGamesPlatform.ReportScore " + board + " " + score + " signed in: " + user.authenticated);
			callback?.Invoke(user.authenticated);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("PlayGamesPlatform.ReportProgress " + achievementID + " " + progress + " signed in: " + user.authenticated);
			callback?.Invoke(user.authenticated);
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("PlayGamesPlatform.ShowAchievementsUI");
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("PlayGamesPlatform.ShowLeaderboardUI");
		}
	}

	public class PlayGamesLocalUser : ILocalUser
	{
		public PlayerStats Stats { get; set; } = new PlayerStats { Valid = true };

		public bool authenticated { get; internal set; }

		public string id { get { return authenticated ? "local_player" : string.Empty; } }

		/// <summary>
		/// Sign-in sets authenticated and calls back true at once, with no Google Play sign-in
		/// flow; the plugin signs in through Google Play services and can report false.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback?.Invoke(true);
		}

		public void GetStats(Action<CommonStatusCodes, PlayerStats> callback)
		{
			callback(CommonStatusCodes.Success, Stats);
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	// Cached success lies below Success; errors above it.
	public enum CommonStatusCodes
	{
		SuccessCached = -1,
		Success = 0,
		NetworkError = 7,
		InternalError = 8,
	}

	public class PlayerStats
	{
		public bool Valid { get; set; }
		public float AvgSessonLength { get; set; }
		public float ChurnProbability { get; set; }
		public int DaysSinceLastPlayed { get; set; }
		public int NumberOfPurchases { get; set; }
		public int NumberOfSessions { get; set; }
		public float SessPercentile { get; set; }
		public float SpendPercentile { get; set; }
	}

	public class PlayGamesClientConfiguration
	{
		public bool EnableSavedGames { get; private set; }

		public class Builder
		{
			bool savedGames;

			public Builder EnableSavedGames()
			{
				savedGames = true;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration { EnableSavedGames = savedGames };
			}
		}
	}
}
