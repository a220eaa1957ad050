/*
 * Drives the daily reward wheel and the clear popup through taps and time steps, checking the
 * Wallet coins and the text shown. The wheel tests read the drawn slot from the wheel's final Z
 * angle through SLOT_COINS, so they pass whichever slot comes up. The clear popup tests move a new
 * player to a given level and open the popup directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PriveLio;
using Xunit;

public class PopupTests : GameTest
{
	// Coins of the wheel slot at each final angle.
	static readonly Dictionary<float, int> SLOT_COINS = new Dictionary<float, int> {
		{ 0, 30 }, { 51, 3 }, { 102, 1 }, { 154, 10 }, { 205, 1 }, { 257, 100 }, { 308, 1 },
	};

	static string Today() {
		// This matches the MM/dd form in which prevRecieveDate is stored, so the stored date
		// carries no year.
		return DateTime.Now.ToString("MM/dd");
	}

	// A new player goes back from the first level to the intro, where the wheel opens.
	static GameWorld OpenWheel() {
		var world = Start();
		Back();
		Assert.True(world.Intro.gameObject.activeSelf);
		Assert.True(world.DailyReward.gameObject.activeSelf);
		return world;
	}

	[Fact]
	public void SpinTurnsTheWheelToTheDrawnSlotAndPaysItsCoins() {
		var world = OpenWheel();

		// Tapping spin stores today's date at once. Back during the spin leaves the wheel open.
		// Six seconds later it has closed and paid the slot's coins, which are never the 1-coin
		// amount.
		Assert.True(GameWorld.Tap("btnSpin"));
		Assert.Equal(Today(), PlayerPrefs.GetString("prevRecieveDate"));
		Engine.Run(1);
		Back();
		Assert.True(world.DailyReward.gameObject.activeSelf);
		Engine.Run(6);

		Assert.False(world.DailyReward.gameObject.activeSelf);
		int coins = Wallet.GetItemCount("coin");
		Assert.Equal(SLOT_COINS[world.DailyReward.wheelTr.localEulerAngles.z], coins);
		Assert.NotEqual(1, coins);
		Assert.Equal(coins.ToString(), world.Intro.txtCoin.text);
		Assert.Equal(coins.ToString(), world.DailyReward.txtCoin.text);
		Assert.False(Director.IsDailyRewardCondition());
		Assert.DoesNotContain("Error", Log);
	}

	[Fact]
	public void SpinTwiceAfterAWatchedVideoPaysTheSlotTwice() {
		// Setting firstSpin and yesterday as the last date shows the 2x button. It plays a video
		// and pays double the drawn slot.
		PlayerPrefs.SetInt("firstSpin", 1);
		PlayerPrefs.SetString("prevRecieveDate", DateTime.Now.AddDays(-1).ToString("MM/dd"));
		var world = OpenWheel();
		Assert.True(world.DailyReward.btnSpinX2.activeSelf);

		Assert.True(GameWorld.Tap("btnSpin2x"));
		Engine.Run(8);

		Assert.Contains("RewardBasedVideoAd.Show", Log);
		Assert.False(world.DailyReward.gameObject.activeSelf);
		Assert.Equal(2 * SLOT_COINS[world.DailyReward.wheelTr.localEulerAngles.z], Wallet.GetItemCount("coin"));
	}

	[Fact]
	public void ReturningPlayerGetsTheWheelOnceAVisit() {
		// The returning player gets the wheel on arriving in the intro, and Back closes it within
		// 3 seconds.
		PlayerPrefs.SetInt("mostrun0", 5);
		PlayerPrefs.SetInt("BMPlatform.launched", 1);
		var world = Start();
		Assert.True(world.Intro.gameObject.activeSelf);
		Assert.True(world.DailyReward.gameObject.activeSelf);

		Back();
		Engine.Run(3);
		Assert.False(world.DailyReward.gameObject.activeSelf);
	}

	[Fact]
	public void DailyRewardNeedsALoadedVideoAndADayWithoutReward() {
		// Before Start there is no loaded video, so the condition is false. Afterwards only
		// today's date blocks it, and tomorrow's date is allowed again.
		Assert.False(Director.IsDailyRewardCondition());
		Start();
		Assert.True(Director.IsDailyRewardCondition());

		PlayerPrefs.SetString("prevRecieveDate", Today());
		Assert.False(Director.IsDailyRewardCondition());
		PlayerPrefs.SetString("prevRecieveDate", DateTime.Now.AddDays(1).ToString("MM/dd"));
		Assert.True(Director.IsDailyRewardCondition());
	}

	// A new player's first level, then the level that was cleared.
	static GameWorld OnLevel(int level) {
		var world = Start();
		// The new player starts on level 1 and is moved straight to the requested level.
		Scene.ChangeTo("PlayScene", level);
		Assert.Equal(level, world.Play.levelIdx);
		return world;
	}

	[Fact]
	public void ClearPopupOnAnOrdinaryLevelOffersTheRewardAndThenTheClearButton() {
		var popup = OnLevel(3).Clear;

		// Level 3 opened with false shows "Good", a +1 reward button and a gauge at the full 512
		// width. The Next button appears after about a second.
		Scene.OpenPopup("ClearPopup", false);
		Assert.Equal("Good", popup.txtProgress.text);
		Assert.Equal("+1", popup.txtX2.text);
		Assert.True(popup.btnReward.activeSelf);
		Assert.False(popup.btnNextObj.activeSelf);
		Assert.Equal(512, popup.progress.dimensions.x);

		Engine.Run(1.1f);
		Assert.True(popup.btnNextObj.activeSelf);
		Assert.True(GameWorld.Tap("btnClear"));
		Assert.False(popup.gameObject.activeSelf);
	}

	[Fact]
	public void TenthLevelFillsTheGaugeAndPaysWhenTheStarLands() {
		var popup = OnLevel(10).Clear;

		// Level 10 completes its block of ten. The gauge starts at 9/10 and fills to 10/10 within
		// 1.5 s. TEN_LEVEL_REWARD is paid a second later when the star lands, and the buttons
		// follow.
		Scene.OpenPopup("ClearPopup", true);
		Assert.Equal("9/10", popup.txtProgress.text);
		Assert.Equal("X2", popup.txtX2.text);
		Assert.False(popup.btnReward.activeSelf);

		Engine.Run(1.5f);
		Assert.Equal("10/10", popup.txtProgress.text);
		Assert.Equal(512, popup.progress.dimensions.x);
		Assert.False(popup.guageCover.gameObject.activeSelf);
		Assert.Equal(0, Wallet.GetItemCount("coin"));

		Engine.Run(1);
		Assert.Equal(popup.TEN_LEVEL_REWARD, Wallet.GetItemCount("coin"));
		Assert.True(popup.btnReward.activeSelf);
		Engine.Run(1);
		Assert.True(popup.btnNextObj.activeSelf);
		Assert.DoesNotContain("Error", Log);
	}

	[Fact]
	public void GaugeFollowsTheLevelWithinItsBlockOfTen() {
		var popup = OnLevel(13).Clear;

		Scene.OpenPopup("ClearPopup", true);
		// Level 13 is third in its block: 12/20 rises to 13/20. The gauge width is 3/10 of 512 =
		// 153.6, with a little room for the animation.
		Assert.Equal("12/20", popup.txtProgress.text);
		Assert.Equal("+1", popup.txtX2.text);
		Engine.Run(1.5f);

		Assert.Equal("13/20", popup.txtProgress.text);
		Assert.InRange(popup.progress.dimensions.x, 153.6f, 160f);
		Assert.True(popup.guageCover.gameObject.activeSelf);
		Assert.Equal(0, Wallet.GetItemCount("coin"));
	}

	[Fact]
	public void RewardButtonPaysOneCoinForACompletedVideoAndCloses() {
		var world = OnLevel(3);
		Scene.OpenPopup("ClearPopup", false);

		// The reward button plays a video and, once completed, pays one coin, updates the play
		// scene's coin text and closes the popup.
		Assert.True(GameWorld.Tap("btnReward"));
		Engine.Run(2);

		Assert.Equal(1, Wallet.GetItemCount("coin"));
		Assert.Equal("1", world.Play.txtCoin.text);
		Assert.False(world.Clear.gameObject.activeSelf);
		Assert.DoesNotContain("Error", Log);
	}

	[Fact]
	public void BackClosesTheClearPopup() {
		var world = OnLevel(3);
		Scene.OpenPopup("ClearPopup", false);

		Back();

		Assert.False(world.Clear.gameObject.activeSelf);
		Assert.True(world.Play.gameObject.activeSelf);
	}
}
