/*
 * Covers the Director's start-up and the state it keeps in PlayerPrefs and static members. This
 * includes which scene a new or returning player lands in, ads and terms, the inverted setting
 * flags, sound effects, clear counts and stage analytics events. Results are read back through
 * Director's statics after Start or a direct call, with time moved on by Engine.Run.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using PriveLio;
using PriveLio.Promotion;
using Xunit;

public class DirectorTests : GameTest
{
	[Fact]
	public void NewPlayerStartsInPlaySceneOnLevelOneWithAdsRunning() {
		// Empty PlayerPrefs make a new player. The world opens on level 1 of pack 0 with the
		// banner up and a video loaded.
		var world = Start();

		Assert.True(world.Play.gameObject.activeSelf);
		Assert.False(world.Intro.gameObject.activeSelf);
		Assert.Equal(1, world.Play.levelIdx);
		Assert.Equal(0, PackageSceneHandler.selectPackageIdx);
		Assert.Contains("FB.ActivateApp", Log);
		Assert.True(Context.BMPlatform.isFirstRun);
		Assert.True(Banner.Default.IsVisible);
		Assert.True(Context.AdManager.IsPossibleToShowVideo());
		Assert.Contains("DWATT impression_v3 | loaded", Log);
		Assert.Equal(60, Application.targetFrameRate);
		Assert.False(Input.multiTouchEnabled);
		Assert.DoesNotContain("Error", Log);
	}

	[Fact]
	public void ReturningPlayerLandsInIntroWithMusicAndClampedCounts() {
		// A returning player with 41 in pack 3 has it clamped to 30. The clear count is then 5 +
		// 30 + 30 = 65.
		PlayerPrefs.SetInt("mostrun0", 5);
		PlayerPrefs.SetInt("mostrun3", 41);
		PlayerPrefs.SetInt("mostrun4", 30);
		var world = Start();

		Assert.True(world.Intro.gameObject.activeSelf);
		Assert.False(world.Play.gameObject.activeSelf);
		Assert.True(Director.audioSource.isPlaying);
		Assert.Equal("intro_bgm", Director.audioSource.clip.name);
		Assert.True(Director.audioSource.loop);
		Assert.Equal(30, PlayerPrefs.GetInt("mostrun3"));
		Assert.Equal(65, Director.GetClearCount());
	}

	[Fact]
	public void PayingPlayerGetsNoAds() {
		// IsRich makes Start skip every ad request, so no LoadAd line appears at all.
		PriveLio.Store.UncleBill.IsRich = true;
		Start();

		Assert.DoesNotContain("LoadAd", Log);
		Assert.Null(Banner.Default);
		Assert.False(Context.AdManager.IsPossibleToShowVideo());
	}

	[Fact]
	public void WideScreenUsesOrthographicSizeSix() {
		var tall = Start();
		// The default screen gives size 10, and a 1600 by 2000 screen switches it to 6.
		Assert.Equal(10, tall.Director.cam.CameraSettings.orthographicSize);

		Engine.Reset();
		Screen.width = 1600;
		Screen.height = 2000;
		var wide = Start();
		Assert.Equal(6, wide.Director.cam.CameraSettings.orthographicSize);
	}

	[Fact]
	public void KoreanPlayerIsShownTheTermsUntilAgreed() {
		Start();
		Assert.DoesNotContain("BMTerms.ShowTerms", Log);

		// Only a ko-KR UI culture shows the terms. Once agreed, a later start does not show them
		// again, so the count stays 1.
		CultureInfo.CurrentUICulture = new CultureInfo("ko-KR");
		Engine.Reset();
		Start();
		Assert.Equal(1, Count(Log, "BMTerms.ShowTerms"));
		Assert.True(BMTerms.IsTermsAgree());

		Engine.Reset();
		Start();
		Assert.Equal(1, Count(Log, "BMTerms.ShowTerms"));
	}

	[Fact]
	public void SettingsAreStoredInvertedAndReadBack() {
		// Each flag is stored as its inverse. With no keys, Tap reads false and the rest read
		// true. Turning Tap on writes 0, and turning the others off writes 1.
		Assert.False(Director.Tap);
		Assert.True(Director.Noti && Director.Bgm && Director.Sound);

		Director.Tap = true;
		Director.Noti = false;
		Director.Bgm = false;
		Director.Sound = false;
		Assert.Equal(0, PlayerPrefs.GetInt("tap"));
		Assert.Equal(1, PlayerPrefs.GetInt("noti"));
		Assert.Equal(1, PlayerPrefs.GetInt("bgm"));
		Assert.Equal(1, PlayerPrefs.GetInt("sfx"));
		Assert.True(Director.Tap);
		Assert.False(Director.Noti || Director.Bgm || Director.Sound);
	}

	[Fact]
	public void SettingsOffSilenceSoundMusicAndAlarms() {
		Director.Bgm = false;
		Director.Sound = false;
		Director.Noti = false;
		// mostrun0 of 3 makes a returning player. With all three settings off, no sound plays, and
		// pause and quit register no alarm.
		PlayerPrefs.SetInt("mostrun0", 3);
		Start();

		Director.LoadWavFile("click");
		Engine.SendPause(true);
		Engine.SendQuit();

		Assert.DoesNotContain("AudioSource.Play", Log);
		Assert.DoesNotContain("Alarm.Register", Log);
	}

	[Fact]
	public void SoundEffectPlaysOnATemporaryObjectForClipLengthPlusThreeSeconds() {
		// The clip is 0.5 s, so the temporary object lives about 3.5 s: still there at 3.4 s and
		// destroyed by 3.6 s.
		Director.LoadWavFile("click");
		var source = Resources.FindObjectsOfTypeAll<AudioSource>().Single();

		Assert.Equal("click", source.clip.name);
		Assert.Equal(0.5f, source.clip.length, 3);
		Assert.True(source.isPlaying);
		Engine.Run(3.4f);
		Assert.True(source != null);
		Engine.Run(0.2f);
		Assert.True(source == null);
	}

	[Fact]
	public void ClearCountSumsEveryPackAndOvercountIsClampedToThirty() {
		// Only packs 0 through 11 are counted: 30 + 31 + 7 = 68, and mostrun12 is ignored.
		// Clamping mostrun1 to 30 then gives 67.
		PlayerPrefs.SetInt("mostrun0", 30);
		PlayerPrefs.SetInt("mostrun1", 31);
		PlayerPrefs.SetInt("mostrun11", 7);
		PlayerPrefs.SetInt("mostrun12", 9);
		Assert.Equal(68, Director.GetClearCount());

		new GameObject().AddComponent<Director>().TryFixOvercount();

		Assert.Equal(30, PlayerPrefs.GetInt("mostrun1"));
		Assert.Equal(67, Director.GetClearCount());
	}

	[Fact]
	public void PackColourNamesGiveTheirRGBAndUnknownGivesWhite() {
		var director = new GameObject().AddComponent<Director>();

		// Names outside the known list, such as gold, fall back to white.
		Assert.Equal(new Color(0f, 0.29f, 0.74f), director.GetRGBColor("blue"));
		Assert.Equal(new Color(0.95f, 0.76f, 0.04f), director.GetRGBColor("yellow"));
		Assert.Equal(Color.white, director.GetRGBColor("gold"));
	}

	[Fact]
	public void StageEventsNameTheStageAndCloseAnOpenOneAsFailure() {
		// Ending with no stage open logs nothing. Starting a stage while one is open closes it as
		// a failure with -1. The name is the pack index plus one padded to two digits, then the
		// pack name, then the level padded to two digits: pack 11, level 12 gives 12_pisces_12. A
		// second end for the same stage is ignored.
		Director.EndStageEvent(true);
		Assert.DoesNotContain("stage_end", Log);

		Director.StartStageEvent(0, "wood", 5);
		Assert.Contains("DWATT stage_start | 01_wood_05", Log);
		Director.StartStageEvent(11, "pisces", 12);
		Assert.Contains("DWATT stage_end | False | -1", Log);
		Assert.Contains("DWATT stage_start | 12_pisces_12", Log);

		Director.EndStageEvent(true, 3);
		Assert.Contains("DWATT stage_end | True | 3", Log);
		Director.EndStageEvent(true, 2);
		Assert.Equal(2, Count(Log, "stage_end"));
	}
}
