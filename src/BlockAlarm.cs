/*
 * Schedules local notifications around a seven-day daily-reward window kept in PlayerPrefs. The
 * REWARD_START timestamp, written on the first reward check, decides which schedule applies.
 * Within seven days only a next-day reward reminder is registered. After that, five daily
 * reminders and one on day 14 are set for 18:00. RegisterAlarm unregisters everything first, so
 * each call replaces the whole schedule.
 */
using UnityEngine;
using System;
using PriveLio;


public static class BlockAlarm
{
    const int DAILY_ALARM_HOUR = 18;

    //daily reward 시작일로부터 7일간만 reward 주기
    public static bool IsValidDailyReward()
    {
        string startTime = PlayerPrefs.GetString("REWARD_START", "NONE");
        string rewardTime = PlayerPrefs.GetString("REWARD_TIME", "NONE");
        // The first check stores the current time as the window start and grants the reward. When
        // no REWARD_TIME is saved yet, the reward is also granted.
        if (startTime.Equals("NONE"))
        {
            PlayerPrefs.SetString("REWARD_START", System.DateTime.Now.ToString());
            PlayerPrefs.Save();
            return true;
        }
        else if (rewardTime.Equals("NONE")) return true;
        else
        {
            DateTime startTimeStamp = DateTime.Parse(startTime);
            // TimeSpan.Days truncates, so 6 days 23 hours counts as 6 and still falls inside the
            // window.
            if ((DateTime.Now - startTimeStamp).Days < 7)
            {
                DateTime rewardTimeStamp = DateTime.Parse(rewardTime);
                TimeSpan timeElapsed = DateTime.Now - rewardTimeStamp;
                // This needs 24 full hours since the last claim, not a new calendar day. For
                // example, a claim at 20:00 becomes available again after 20:00 the next day.
                if (timeElapsed.Days > 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    //local알람 등록.
    //매 접속마다 등록을 갱신하는 방식으로 등록 주기 24시간만큼 증가.
    public static void RegisterAlarm()
    {
        AllUnRegister();

        RegisterRewardDailyAlarm();
        RegisterDailyAlarm();
    }

    //daily reward 시작일로부터 7일간만 reward 알람 등록
    public static void RegisterRewardDailyAlarm()
    {
        // IsExpiredSevenDaysDailyReward returns false when no start is stored, so this reminder is
        // registered even before any reward check.
        if (IsExpiredSevenDaysDailyReward()) return;

        DateTime nextAlarmTime = DateTime.Now.AddDays(1);

        int rewardHas = -1;
        // rewardHas becomes the first unclaimed slot from 0 to 6. If all seven REWARD_ keys are
        // set, nothing is registered. For example, if slot 5 is unclaimed first, 7-5=2 gives "Only
        // 2 days left!".
        for (int i = 0; i < 7; i++)
        {
            if (PlayerPrefs.GetString("REWARD_" + i, "NONE").Equals("NONE"))
            {
                rewardHas = i;
                break;
            }
        }
        if (rewardHas > -1)
        {
            string title = "One Line!";
            string text = System.String.Empty;

            if (rewardHas == 0)
                text = "Get daily reward! It has just started!";
            else if ((7 - rewardHas) == 1)
                text = "Get daily reward! It ends today!";
            else text = System.String.Format("Get daily reward! Only {0} days left!", (7 - rewardHas));

            Alarm.Register("RewardDaily", title, text, nextAlarmTime, false);

            Debug.Log("RegisterRewardDailyAlarm : " + nextAlarmTime);

        }
    }

    //daily reward 7일 이후,1~5일후 & 14일후 에 local force발동
    public static void RegisterDailyAlarm()
    {
        // This is the inverse of the check in RegisterRewardDailyAlarm, so only one of the two
        // schedules is registered per RegisterAlarm call.
        if (!IsExpiredSevenDaysDailyReward()) return;

        string title = "One Line!";
        string[] Texts = { "One Line! Be the master with us!", "Time to Challenge. Outdo yourself NOW!", "Need more fun? PLAY NOW!", "Bored? Play away your boredom now!" };
        for (int i = 1; i <= 5; i++)
        {
            // Each day's text is picked independently, so the same message can repeat.
            int idx = UnityEngine.Random.Range(0, Texts.Length);
            string subText = Texts[idx];
            Alarm.Register("Daily_" + i, title, subText, GetFireTickAfterDays(i), false);

            Debug.Log("RegisterDailyAlarm : " + GetFireTickAfterDays(i));
        }

        Alarm.Register("Daily_14", title, "Your One Line levels are waiting for you. Come back and play now!", GetFireTickAfterDays(14), false);
    }

    //daily reward 시작 후 7일 이상 지났을 경우
    static bool IsExpiredSevenDaysDailyReward()
    {
        bool expired = false;

        string startTime = PlayerPrefs.GetString("REWARD_START", "NONE");
        if (startTime == "NONE") return false;
        else
        {
            DateTime startTimeStamp = DateTime.Parse(startTime);
            if ((DateTime.Now - startTimeStamp).Days >= 7)
            {
                expired = true;
            }
            else expired = false;
        }
        return expired;
    }

    //n일 후 fire tick 값 전달
    static DateTime GetFireTickAfterDays(int days)
    {
        DateTime current = DateTime.Now.AddDays(days);

        // For example, a call at 21:00 with days=1 gives 18:00 tomorrow, about 21 hours away.
        return new System.DateTime(current.Year, current.Month, current.Day, DAILY_ALARM_HOUR, 0, 0);
    }

    public static void AllUnRegister()
    {
        Alarm.AllUnregister();
    }
}
