/*
 * Derives the player's day counters from the first-launch time kept in PlayerPrefs. The first call
 * only records that time. Later calls compute an elapsed day number, counting whole 86400-second
 * periods, and a calendar day number, resetting or incrementing daily counters when each one
 * advances.
 */
using System;
using System.Text;
using Facebook.Unity;
using CNBData;
using UnityEngine;

public static class CNBUpdateDataHelper
{
    private const string KEY_FIRST_ENTER_TIME = "first_enter_time";

    public static void UpdateGameDay()
    {
        long curUTSeconds = TimeUtils.GetCurrentUTSeconds();
        if (PlayerPrefs.HasKey(KEY_FIRST_ENTER_TIME))
        {
            string firstEnterTime = PlayerPrefs.GetString(KEY_FIRST_ENTER_TIME);
            Int64 firstTime = Int64.Parse(firstEnterTime);
            // If this is not positive, for example when the clock was moved back, GameDay is left
            // as it is.
            Int64 spaceTime = curUTSeconds - firstTime;
            if (spaceTime > 0)
            {
                int curGameDay = CNBData.CNBDataMananger.Instance.GameDay;
                // Example: 90000 seconds since the first launch gives 90000 / 86400 = 1, plus 1,
                // so day 2.
                int newGameDay = (int)(spaceTime / 86400L) + 1;
                // The daily play count and free-upgrade state are reset only when the elapsed day
                // number moves past the stored one.
                if (newGameDay > curGameDay)
                {
                    CNBDataMananger.Instance.CurDayPlayGames = 0;
                    CNBDataMananger.Instance.SetCurDayFreeUpgradeTimes(CNBUpgradeManager.UpgradeConsumeType.nature.ToString(), 0);
                    CNBDataMananger.Instance.SetCurDayFreeUpgradeTimes(CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString(), 0);
                    CNBDataMananger.Instance.SetFreeUpgradeAppearLastType(CNBUpgradeManager.UpgradeConsumeType.nature.ToString(), string.Empty);
                }
                CNBDataMananger.Instance.GameDay = newGameDay;

                // Runs on every call while GameDay is 2, not just the first time.
                if(CNBData.CNBDataMananger.Instance.GameDay == 2)
                {
                    Singleton<EventLogger>.Instance.LogEvent("second_player_info", "level", MonoSingleton<BelmeRixData>.Instance.GameLevel.ToString());
                }
            }

            DateTime installTime = TimeUtils.ConvertUTCSecondToDateTime(Convert.ToInt64(firstEnterTime));
            DateTime curTime = TimeUtils.ConvertUTCSecondToDateTime(Convert.ToInt64(curUTSeconds));

            int installday = CNBData.CNBDataMananger.Instance.ReallyInstallDay;
            // Every year is counted as 365 days. Example: install on day 365, now on day 2 of the
            // next year: 365 + (2 - 365) + 1 = 3.
            int curDayOfYear = (curTime.Year - installTime.Year) * 365 + (curTime.DayOfYear - installTime.DayOfYear) + 1;
            if (curDayOfYear > installday)
            {
                CNBData.CNBDataMananger.Instance.ReallyInstallDay = curDayOfYear;

                // On a new calendar day the enter count starts again at 1. A repeat entry on the
                // same day adds one.
                CNBData.CNBDataMananger.Instance.CurReallyDayEnterGameTimes = 1;

                if (curDayOfYear >= 3)
                {
                    CNBData.CNBDataMananger.Instance.ShowPlaneGuide = true;
                }
            }
            else
            {
                CNBData.CNBDataMananger.Instance.CurReallyDayEnterGameTimes++;
            }

            // Turns the guide on from day 3 when no value has ever been stored under that key.
            if(!PlayerPrefs.HasKey("UNITY_CNB_SHOW_PLANE_GUIDE") && curDayOfYear >= 3)
            {
                CNBData.CNBDataMananger.Instance.ShowPlaneGuide = true;
            }
        }
        else
        {
            // First launch: the timestamp is stored and saved immediately, and no day counters
            // change on this call.
            PlayerPrefs.SetString(KEY_FIRST_ENTER_TIME, curUTSeconds.ToString());
            PlayerPrefs.Save();
        }
    }
}
