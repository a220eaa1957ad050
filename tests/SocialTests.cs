/*
 * Covers the social wrapper over Play Games: activation, sign-in and sign-out, player stats sent
 * after sign-in, lookups from the inspector arrays, and reports parked in PlayerPrefs while signed
 * out. Social builds a fresh world and returns its SocialPlatformContext, which also becomes
 * Context.SocialPlatformBase.
 */
using GooglePlayGames;
using UnityEngine;
using PriveLio;
using Xunit;

public class SocialTests : GameTest
{
	static SocialPlatformContext Social() {
		return GameWorld.Build().Social;
	}

	[Fact]
	public void PlayGamesIsActivatedAndSignInSendsPlayerStatsAFrameLater() {
		var social = Social();
		Assert.Same(social, Context.SocialPlatformBase);
		Assert.IsType<PlayGamesPlatform>(UnityEngine.Social.Active);
		Assert.False(social.Authenticated);
		var user = (PlayGamesLocalUser)UnityEngine.Social.localUser;
		user.Stats.AvgSessonLength = 310.5f;
		user.Stats.NumberOfSessions = 42;

		bool? result = null;
		// Authenticate answers at once, sets AutoSocialAuth and sets the recover point. The stats
		// go out one frame later as a pipe-separated line holding the average session length and
		// the session count.
		social.Authenticate((ok) => result = ok);

		Assert.True(result);
		Assert.True(SocialPlatformContext.AutoSocialAuth);
		Assert.Equal("social", Platform.RecoverPoint);
		Assert.DoesNotContain("PLAYER_STAT", Log);
		Engine.Frame();
		Assert.Contains("DWATT PLAYER_STAT | local_player | 310.5|0|0|0|42|0|0", Log);

		social.UnAuthenticate();
		Assert.False(social.Authenticated);
		Assert.False(SocialPlatformContext.AutoSocialAuth);
	}

	[Fact]
	public void RememberedSignInIsRepeatedOnAwake() {
		Assert.False(Social().Authenticated);

		Engine.Reset();
		// With AutoSocialAuth set, a rebuilt world signs in without any Authenticate call.
		SocialPlatformContext.AutoSocialAuth = true;
		Assert.True(Social().Authenticated);
	}

	[Fact]
	public void InvalidStatsAreNotSent() {
		var social = Social();
		((PlayGamesLocalUser)UnityEngine.Social.localUser).Stats.Valid = false;

		// Invalid stats are logged as a failed send, and no PLAYER_STAT event is logged.
		social.Authenticate(null);
		Engine.Frame();

		Assert.Contains("SendPlayerStatData : Fail", Log);
		Assert.DoesNotContain("PLAYER_STAT", Log);
	}

	[Fact]
	public void LookupsAndKeyMappingAnswerFromTheInspectorArrays() {
		var social = Social();

		Assert.Equal(12, social.GetAchievementDescription().Count);
		Assert.Equal("achievement_leo_pack_mastery", social.GetAchievementDescription("achievement_leo_pack_mastery").id);
		Assert.Null(social.GetAchievementDescription("unknown"));
		Assert.Equal("High Score", social.GetLeaderboards()[0].title);
		Assert.Same(social.GetLeaderboards()[0], social.GetBoardByID("leaderboard_high_score"));
		Assert.Null(social.GetBoardByID("unknown"));
		// Unknown ids give null from the lookups, but GetBoardIndexByID falls back to 0. Index 1
		// has no board and gives null.
		Assert.Equal(0, social.GetBoardIndexByID("unknown"));
		Assert.Null(social.GetBoardByIndex(1));
		Assert.Equal(GPGSIds.achievement_leo_pack_mastery, social.GetSocialKey("achievement_leo_pack_mastery"));
		Assert.Equal(GPGSIds.leaderboard_high_score, social.ToGooglePlayGamesKey("leaderboard_high_score"));
		Assert.Equal("achievement_pisces_pack_mastery", social.ToGooglePlayGamesID(GPGSIds.achievement_pisces_pack_mastery));
		Assert.Null(social.ToGooglePlayGamesKey("unknown"));
	}

	[Fact]
	public void ReportsWhileSignedOutAreParkedAndAnsweredFalseNextFrame() {
		var social = Social();
		bool? score = null, progress = null;

		// While signed out, each report is stored under sync_lb_ or sync_ac_ plus its id. Its
		// callback is answered false on the next frame.
		SocialInfoReporter.ReportScore(1200, "leaderboard_high_score", (ok) => score = ok);
		SocialInfoReporter.ReportProgress(100f, "achievement_aries_pack_mastery", (ok) => progress = ok);

		Assert.Null(score);
		Assert.Equal("1200", PlayerPrefs.GetString("sync_lb_leaderboard_high_score"));
		Assert.Equal(100f, PlayerPrefs.GetFloat("sync_ac_achievement_aries_pack_mastery"));
		Engine.Frame();
		Assert.False(score);
		Assert.False(progress);
	}

	[Fact]
	public void SignedInReportsClearTheParkedEntriesAndSyncResendsThem() {
		var social = Social();
		SocialInfoReporter.ReportScore(123456789, "leaderboard_high_score");
		SocialInfoReporter.ReportProgress(50f, "achievement_leo_pack_mastery");
		// After sign-in, syncing resends the parked values and deletes their keys. A later report
		// is answered true at once and parks nothing.
		social.Authenticate(null);

		SocialInfoReporter.SyncLeaderBoard();
		SocialInfoReporter.SyncAchievements();

		Assert.Contains("ReportScore leaderboard_high_score 123456789 signed in: True", Log);
		Assert.Contains("ReportProgress achievement_leo_pack_mastery 50 signed in: True", Log);
		Assert.False(PlayerPrefs.HasKey("sync_lb_leaderboard_high_score"));
		Assert.False(PlayerPrefs.HasKey("sync_ac_achievement_leo_pack_mastery"));

		bool? ok = null;
		SocialInfoReporter.ReportScore(1000, "leaderboard_high_score", (r) => ok = r);
		Assert.True(ok);
		Assert.False(PlayerPrefs.HasKey("sync_lb_leaderboard_high_score"));
	}

	[Fact]
	public void UIsAreShownThroughTheActivePlatform() {
		var social = Social();
		social.ShowAchievementsUI();
		social.ShowLeaderboardUI();

		Assert.Contains("PlayGamesPlatform.ShowAchievementsUI", Log);
		Assert.Contains("PlayGamesPlatform.ShowLeaderboardUI", Log);
	}
}
