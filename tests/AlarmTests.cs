/*
 * Checks the daily-reward reminder and the daily alarms registered on pause and quit, and the
 * once-a-day claim rule. All of them are keyed off the REWARD_START date and the REWARD_n flags in
 * PlayerPrefs.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class AlarmTests : GameTest
{
	static void RewardStart(double daysAgo) {
		PlayerPrefs.SetString("REWARD_START", DateTime.Now.AddDays(-daysAgo).ToString());
	}

	[Fact]
	public void PauseRegistersTomorrowsRewardReminderWithinSevenDays() {
		// The reward started two days ago and days 0 and 1 are claimed. Pause replaces the old
		// alarm with a single RewardDaily reminder for tomorrow, and 7 - 2 leaves 5 days.
		RewardStart(2);
		PlayerPrefs.SetString("REWARD_0", "1");
		PlayerPrefs.SetString("REWARD_1", "1");
		Alarm.Register("old", "t", "x", DateTime.Now, false);
		Start();

		Engine.SendPause(true);

		var alarm = Alarm.Registered.Single();
		Assert.Equal("RewardDaily", alarm.Id);
		Assert.Equal("Get daily reward! Only 5 days left!", alarm.Text);
		Assert.Equal(DateTime.Now.AddDays(1).Date, alarm.FireTime.Date);
	}

	[Fact]
	public void ReminderTextFollowsTheFirstUnclaimedDay() {
		// Six days in, the text follows the first unclaimed day. With none claimed it says "just
		// started"; with days 0 to 5 claimed it says "ends today"; with all seven claimed nothing
		// is registered.
		RewardStart(6);
		BlockAlarm.RegisterAlarm();
		Assert.Equal("Get daily reward! It has just started!", Alarm.Registered.Single().Text);

		for(int i = 0; i < 6; i++)
			PlayerPrefs.SetString("REWARD_" + i, "1");
		BlockAlarm.RegisterAlarm();
		Assert.Equal("Get daily reward! It ends today!", Alarm.Registered.Single().Text);

		PlayerPrefs.SetString("REWARD_6", "1");
		BlockAlarm.RegisterAlarm();
		Assert.Empty(Alarm.Registered);
	}

	[Fact]
	public void QuitAfterSevenDaysRegistersDailyAlarmsAtSixPm() {
		// Past seven days, quitting registers only the Daily alarms, each at 18:00, with the last
		// one 14 days ahead.
		RewardStart(8);
		Start();

		Engine.SendQuit();

		Assert.Equal(new[] { "Daily_1", "Daily_2", "Daily_3", "Daily_4", "Daily_5", "Daily_14" }, Alarm.Registered.Select(a => a.Id));
		Assert.All(Alarm.Registered, a => Assert.Equal(18, a.FireTime.Hour));
		Assert.Equal(DateTime.Now.AddDays(14).Date, Alarm.Registered.Last().FireTime.Date);
	}

	[Fact]
	public void DailyRewardClaimIsAllowedOncePerDayForSevenDays() {
		Assert.True(BlockAlarm.IsValidDailyReward());
		Assert.True(PlayerPrefs.HasKey("REWARD_START"));
		Assert.True(BlockAlarm.IsValidDailyReward());

		// The first call creates REWARD_START. A claim 23 hours ago is too recent and 25 hours is
		// enough. A start seven days back closes the claim window.
		PlayerPrefs.SetString("REWARD_TIME", DateTime.Now.AddHours(-23).ToString());
		Assert.False(BlockAlarm.IsValidDailyReward());
		PlayerPrefs.SetString("REWARD_TIME", DateTime.Now.AddHours(-25).ToString());
		Assert.True(BlockAlarm.IsValidDailyReward());

		RewardStart(7);
		Assert.False(BlockAlarm.IsValidDailyReward());
	}
}
