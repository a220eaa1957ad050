// Stand-in for Unity's social API: Social and UnityEngine.SocialPlatforms (ISocialPlatform,
// ILocalUser, Impl.AchievementDescription, Impl.Leaderboard, GameCenter.GameCenterPlatform).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		/// <summary>
		/// This is null until something sets it, so the calls below throw; Unity's Social.Active
		/// falls back to a default platform.
		/// </summary>
		public static ISocialPlatform Active { get; set; }

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}

		public static void ShowLeaderboardUI()
		{
			Active.ShowLeaderboardUI();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		string id { get; }
	}
}

namespace UnityEngine.SocialPlatforms.Impl
{
	public class AchievementDescription
	{
		/// <summary>
		/// The image, descriptions, hidden flag and points are dropped; Unity's class keeps them.
		/// </summary>
		public AchievementDescription(string id, string title, Texture2D image, string achievedDescription, string unachievedDescription, bool hidden, int points)
		{
			this.id = id;
			this.title = title;
		}

		public string id { get; set; }
		public string title { get; private set; }
	}

	public class Leaderboard
	{
		public string id { get; set; }
		public string title { get; private set; }

		public void SetTitle(string title)
		{
			this.title = title;
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		public static void ShowDefaultAchievementCompletionBanner(bool value)
		{
			Debug.Log("GameCenterPlatform.ShowDefaultAchievementCompletionBanner " + value);
		}
	}
}
