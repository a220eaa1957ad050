/*
 * Exercises the ad layer against the game world: the bundled configuration and its validation
 * messages, interstitial timing across scene changes, video and banner lifecycles, and consent
 * flags on ad requests. Most tests build the world with Start or Returning, move time on with
 * Engine.Frame and Engine.Run, and then check the captured Log or PlayerPrefs. The assertions
 * therefore depend on the exact strings the ad classes print. Leaving PlayScene for the intro is
 * how the interstitial tests reach the PlayScene zone.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using PriveLio;
using PriveLio.Promotion;
using Xunit;

public class AdTests : GameTest
{
	[Fact]
	public void BundledConfigurationIsValidWithOrdersAndZones() {
		var config = Configuration.GetConfig();

		Assert.Equal("success", config.Validate());
		// Exactly one VIDEO order is bundled. A filter that matches nothing, such as BANNER on
		// adx, gives null rather than an empty list.
		var video = Assert.Single(config.GetOrdersByFilter(AdManagerV3.AdType.VIDEO));
		Assert.Equal("admob", video.adNetwork);
		Assert.Equal("ca-app-pub-0000000000000000/2222222222", video.primaryKey);
		Assert.Null(config.GetOrdersByFilter(AdManagerV3.AdType.BANNER, "adx"));
		// The PlayScene zone matches only the non-first-run case, with a 60 second interval. The
		// first-run case finds no zone, and IntroScene matches none at all.
		Assert.Equal(60, config.GetZoneByCondition("PlayScene", false).Interval);
		Assert.Null(config.GetZoneByCondition("PlayScene", true));
		Assert.True(config.IsMatchCondition("PlayScene", false));
		Assert.False(config.IsMatchCondition("IntroScene", false));
	}

	[Fact]
	public void BadJsonIsLoggedWithLineAndColumn() {
		var config = Configuration.LoadFromJson("[\n\t{ \"adNetwork\": \"admob\", \"adType\": \"SPLASH\" }\n]");

		Assert.Null(config.order);
		Assert.Contains("JsonDeserializationException", Log);
		Assert.Contains("on Line:2  Col:", Log);
	}

	[Fact]
	public void ValidateNamesWhatIsMissing() {
		// Validate returns one message at a time. Each step below supplies what the previous
		// message named, so the next check is reached.
		var config = Configuration.LoadFromJson("[{ \"adNetwork\": \"admob\", \"adType\": \"INTERSTITIAL\", \"placementID\": \"p1\" }]");
		Assert.Equal("Error: zoneList is null", config.Validate());

		config.zoneList = new List<InterstitialZone>();
		Assert.Equal("Error: admob is not exist!", config.Validate());

		// The VIDEO order's placementID of "none" moves the message on to the placement check. The
		// text is compared exactly as Validate returns it.
		config = Configuration.LoadFromJson("[{ \"adNetwork\": \"admob\", \"adType\": \"BANNER\" }, { \"adNetwork\": \"admob\", \"adType\": \"VIDEO\", \"placementID\": \"none\" }]");
		config.zoneList = new List<InterstitialZone>();
		Assert.Equal("Error: vungle placementID invalide!", config.Validate());

		// A null order gives its own message even though zoneList is now set.
		config.order = null;
		Assert.Equal("Error: order is null", config.Validate());
	}

	// A returning player who is past the first run, on a level and then back in the intro.
	static void LeavePlayScene() {
		// Level 3 is passed as the PlayScene parameter. The extra frame lets work queued by the
		// scene change run before the log is read.
		Scene.ChangeTo("PlayScene", 3);
		Scene.ChangeTo("IntroScene", null);
		Engine.Frame();
	}

	static GameWorld Returning() {
		// Marking the platform as launched and mostrun0 as 2 makes Start treat the player as past
		// the first run, so the two-minute first-run hold does not apply.
		PlayerPrefs.SetInt("BMPlatform.launched", 1);
		PlayerPrefs.SetInt("mostrun0", 2);
		return Start();
	}

	[Fact]
	public void InterstitialIsShownOnTheZoneOnceItsIntervalHasPassedAndLoadedAgain() {
		Returning();

		LeavePlayScene();
		// The first leave after Start shows one interstitial and logs a "chance" impression. One
		// frame later a second LoadAd appears, which is the reload after showing.
		Assert.Equal(1, Count(Log, "InterstitialAd.Show"));
		Assert.Contains("DWATT impression_v3 | chance | PlayScene", Log);
		Engine.Frame();
		Assert.Equal(2, Count(Log, "InterstitialAd.LoadAd"));

		// Interval trace: 30 seconds after the show is under the zone's 60, so nothing is shown.
		// Another 31 seconds makes about 61, which is past 60, and the show count reaches 2.
		Engine.Run(30);
		LeavePlayScene();
		Assert.Equal(1, Count(Log, "InterstitialAd.Show"));

		Engine.Run(31);
		LeavePlayScene();
		Assert.Equal(2, Count(Log, "InterstitialAd.Show"));
		Assert.DoesNotContain("Error", Log);
	}

	[Fact]
	public void FirstRunHoldsInterstitialsForTwoMinutes() {
		// Empty PlayerPrefs make this a first run. Back from level one shows no interstitial, and
		// only after 120 more seconds does leaving PlayScene show one.
		Start();
		Back();
		Engine.Frame();
		Assert.DoesNotContain("InterstitialAd.Show", Log);

		Engine.Run(120);
		LeavePlayScene();
		Assert.Contains("InterstitialAd.Show", Log);
	}

	[Fact]
	public void ClickedInterstitialIsCountedAndLogged() {
		// UserClicks makes the shown ad report a click. GameTest resets it to false before every
		// test.
		GoogleMobileAds.Common.Ad.UserClicks = true;
		Returning();

		LeavePlayScene();
		Engine.Frame();

		Assert.Equal(1, PlayerPrefs.GetInt("clickcount"));
		Assert.Contains("AppsFlyer af_ad_clicked af_ad_type=intersitial", Log);
		Assert.Contains("DWATT impression_v3 | success | PlayScene", Log);
	}

	[Fact]
	public void FailedLoadWaitsThirtySecondsBeforeItCanLoadAgain() {
		// With an empty key and "none", the load fails on the next frame. While failed, Load logs
		// a refusal instead of requesting. After 29.5 seconds it is still blocked; at 30.1 it is
		// loadable again.
		var itr = Interstitial.Create("admob", "", "none");
		bool? loaded = null;

		itr.Load((ok) => loaded = ok);
		Engine.Frame();
		Assert.False(loaded);
		Assert.True(itr.IsFailed);
		itr.Load(null);
		Assert.Contains("Interstitial is not loadable", Log);

		Engine.Run(29.5f);
		Assert.False(itr.IsLoadable);
		Engine.Run(0.6f);
		Assert.True(itr.IsLoadable);
	}

	[Fact]
	public void VideoIsShownWithTheSceneLockedAndTheCallerToldItWasCompleted() {
		var world = Start();
		Assert.True(Context.AdManager.IsPossibleToShowVideo());
		bool? completed = null;

		// The callback waits for the ad to close: it is null right after ShowVideo and true one
		// frame later. Another video becomes possible only a frame after that.
		Context.AdManager.ShowVideo("rewardad", (ok) => completed = ok, 0);
		Assert.Null(completed);
		Assert.False(Context.AdManager.IsPossibleToShowVideo());
		Engine.Frame();
		Assert.True(completed);
		Engine.Frame();
		Assert.True(Context.AdManager.IsPossibleToShowVideo());

		// Back still reaches the scene after the video, so the lock taken while the video played
		// has been released.
		Back();
		Assert.True(world.Intro.gameObject.activeSelf);
	}

	[Fact]
	public void NoVideoIsShownWithoutALoadedOneOrAfterStop() {
		bool? completed = null;
		// Before Start no video is loaded, so the callback is answered false at once rather than
		// left pending.
		Context.AdManager.ShowVideo("rewardad", (ok) => completed = ok, 0);
		Assert.False(completed);

		Start();
		// After Stop, ShowVideo answers false immediately and the banner is no longer visible.
		Context.AdManager.Stop();
		completed = null;
		Assert.False(Context.AdManager.IsPossibleToShowVideo());
		Context.AdManager.ShowVideo("rewardad", (ok) => completed = ok, 0);
		Assert.False(completed);
		Assert.False(Banner.Default.IsVisible);

		// Two videos on the one shared player: the one shown after the other took its ad answers
		// its caller once, not again when the other's next ad closes.
		var a = Video.Create("admob", "a", "none");
		var b = Video.Create("admob", "b", "none");
		a.Load(null);
		b.Load(null);
		Engine.Frame();
		Assert.True(b.IsAvailable());
		a.Show("rewardad", null);
		Engine.Frame();
		int answers = 0;
		b.Show("rewardad", (ok) => answers++);
		Engine.Frame();
		// Reloading and showing a again must not call b's callback a second time, so answers must
		// still be 1 at the end.
		a.Load(null);
		Engine.Frame();
		a.Show("rewardad", null);
		Engine.Frame();
		Assert.Equal(1, answers);
	}

	[Fact]
	public void BannerWithDirectorsIdIsShownAndLoadedAgainOnResume() {
		Start();
		var banner = Banner.Default;
		// The banner loads and shows during Start. A pause followed by a resume requests a new
		// banner, but a resume with no pause before it does not, so LoadAd stays at 2.
		Assert.Contains("BannerView.LoadAd ca-app-pub-0000000000000000/0000000000", Log);
		Assert.Contains("BannerView.Show", Log);
		Assert.True(banner.IsVisible);

		Engine.SendPause(true);
		Engine.SendPause(false);
		Engine.Frame();
		Assert.Equal(2, Count(Log, "BannerView.LoadAd"));
		Assert.True(banner.IsLoaded);
		Engine.SendPause(false);
		Assert.Equal(2, Count(Log, "BannerView.LoadAd"));

		// The pixel height follows Screen.height and Screen.dpi: 236 with the defaults, 64 once
		// the screen is 800 high at 320 dpi.
		Assert.Equal(236, banner.GetBannerHeightInPixel());
		Screen.height = 800;
		Screen.dpi = 320;
		Assert.Equal(64, banner.GetBannerHeightInPixel());

		banner.Hide();
		Assert.False(banner.IsVisible);
		// Destroy clears Banner.Default, which is why GameTest destroys it only when it is not
		// null.
		banner.Destroy();
		Assert.Null(Banner.Default);
		Assert.Contains("BannerView.Destroy", Log);
	}

	[Fact]
	public void ConsentIsStoredAndForwardedToTheAndroidPlugin() {
		// The setter stores the consent and also calls the Android plugin with it, logged as True
		// or False.
		Platform.IsGDPRAgreed = true;
		Assert.True(Platform.IsGDPRAgreed);
		Assert.Contains("AndroidJavaClass com.privelio.ads.UnityAdsGDPR.GDPRAgree(True)", Log);

		Platform.IsGDPRAgreed = false;
		Assert.False(Platform.IsGDPRAgreed);
		Assert.Contains("GDPRAgree(False)", Log);
	}

	[Fact]
	public void AdRequestsInTheEUCarryNonPersonalisedFlagByConsent() {
		// A de-DE culture puts every request under the npa=1 flag until consent is given. After
		// consent, the next resume reloads the banner with npa=0. An en-US culture drops the flag
		// and leaves the extras text empty.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Start();
		Assert.Contains("InterstitialAd.LoadAd ca-app-pub-0000000000000000/1111111111 extras: npa=1", Log);
		Assert.Contains("RewardBasedVideoAd.LoadAd ca-app-pub-0000000000000000/2222222222 extras: npa=1", Log);
		Assert.Contains("BannerView.LoadAd ca-app-pub-0000000000000000/0000000000 extras: npa=1", Log);

		Platform.IsGDPRAgreed = true;
		Engine.SendPause(false);
		Assert.Contains("BannerView.LoadAd ca-app-pub-0000000000000000/0000000000 extras: npa=0", Log);

		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		Engine.SendPause(false);
		Assert.Contains("BannerView.LoadAd ca-app-pub-0000000000000000/0000000000 extras:  mediation", Log);
	}
}
