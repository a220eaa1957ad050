/*
 * Covers scene switching, the back key with popups and the lock, the TaskManager queues, Platform
 * helpers and the Wallet. Scene changes are checked through which handler's gameObject is active,
 * the static Instance fields, and the stage analytics lines in the log.
 */
using System.Threading;
using UnityEngine;
using PriveLio;
using Xunit;

public class SceneTests : GameTest
{
	[Fact]
	public void BackGoesFromPlaySceneToIntroScene() {
		var world = Start();

		Back();

		Assert.True(world.Intro.gameObject.activeSelf);
		Assert.False(world.Play.gameObject.activeSelf);
		Assert.Null(PlaySceneHandler.Instance);
		Assert.Same(world.Intro, IntroSceneHandler.Instance);
		Assert.Contains("DWATT stage_end | False | -1", Log);
	}

	[Fact]
	public void BackReachesTheTopPopupFirstAndNothingWhileLocked() {
		// IsRich keeps ads out, so only the two popups opened here are in play. Back closes the
		// top popup first, does nothing while locked, and does nothing once the escape event is
		// disabled.
		PriveLio.Store.UncleBill.IsRich = true;
		var world = Start();
		Scene.OpenPopup("DailyRewardPopup", null);
		Scene.OpenPopup("ClearPopup", false);

		Scene.Lock();
		Back();
		Assert.True(world.Clear.gameObject.activeSelf);

		Scene.Unlock();
		Back();
		Assert.False(world.Clear.gameObject.activeSelf);
		Assert.True(world.DailyReward.gameObject.activeSelf);
		Back();
		Assert.False(world.DailyReward.gameObject.activeSelf);
		Assert.True(world.Play.gameObject.activeSelf);

		Scene.EnableAndroidEscapeEvent = false;
		Back();
		Assert.True(world.Play.gameObject.activeSelf);
	}

	[Fact]
	public void ChangeToLeavesTheCurrentSceneAndEntersTheNextWithItsParameter() {
		var world = GameWorld.Build();
		// Without Start, ChangeTo opens stage 07 of pack 0. With pack index 2, the name becomes
		// 03_gemini_08 and the previous stage is closed. Entering the intro closes the second
		// stage.
		Scene.ChangeTo("PlayScene", 7);
		Assert.Equal(7, world.Play.levelIdx);
		Assert.Contains("DWATT stage_start | 01_aries_07", Log);

		PackageSceneHandler.selectPackageIdx = 2;
		Scene.ChangeTo("PlayScene", 8);
		Assert.Contains("DWATT stage_start | 03_gemini_08", Log);
		Assert.Equal(1, Count(Log, "stage_end"));

		Scene.ChangeTo("IntroScene", null);
		Assert.False(world.Play.gameObject.activeSelf);
		Assert.True(world.Intro.gameObject.activeSelf);
		Assert.Equal(2, Count(Log, "stage_end"));
	}

	[Fact]
	public void TaskManagerRunsByFrameBySecondsAndFromOtherThreads() {
		var order = "";
		// Trace: the cross-thread action runs on the first frame and the two-frame task on the
		// second. The 0.5 s task runs only on the frame that brings the total to 0.5 s. The
		// throwing task is logged without stopping the others.
		TaskManager.DoNextFrame(() => order += "f2", 2);
		TaskManager.DoSecondsAfter(() => order += "s", 0.5f);
		var thread = new Thread(() => TaskManager.ExecuteOnMainThread(() => order += "m"));
		thread.Start();
		thread.Join();
		TaskManager.DoNextFrame(() => { throw new System.Exception("bad task"); }, 1);
		Assert.Equal("", order);

		Engine.Frame(0.1f);
		Assert.Equal("m", order);
		Assert.Contains("bad task", Log);
		Engine.Frame(0.1f);
		Assert.Equal("mf2", order);
		Engine.Run(0.2f, 0.1f);
		Assert.Equal("mf2", order);
		Engine.Frame(0.1f);
		Assert.Equal("mf2s", order);
	}

	[Fact]
	public void SafeCallbackSkipsNullAndLogsWhatTheCallbackThrows() {
		Platform.SafeCallback(null);
		Platform.SafeCallback<int>(null, 1);
		int got = 0;
		Platform.SafeCallback<int>((n) => got = n, 4);
		Platform.SafeCallback(() => { throw new System.InvalidOperationException("broken"); });

		Assert.Equal(4, got);
		Assert.Contains("broken", Log);
	}

	[Fact]
	public void FirstRunIsTrueOnlyOnTheFirstLaunch() {
		// The first Init records the launch, so a second Init with the same PlayerPrefs is no
		// longer a first run.
		Platform.Init();
		Assert.True(Context.BMPlatform.isFirstRun);
		Platform.Init();
		Assert.False(Context.BMPlatform.isFirstRun);
	}

	[Fact]
	public void WalletKeepsCountsPerItem() {
		Wallet.Gain("coin", 3);
		Wallet.Gain("coin", 10);
		Wallet.Gain("hint", 1);

		Assert.Equal(13, Wallet.GetItemCount("coin"));
		Assert.Equal(1, Wallet.GetItemCount("hint"));
		Assert.Equal(0, Wallet.GetItemCount("star"));
	}
}
