/*
 * Tests the daily gift, the daily tasks, offline coins, the spin wheel and the time-limited
 * boosts, driving their managers directly and through their views. Time is set in two ways:
 * SetCurrentTime takes a server time in Unix milliseconds built by Ms, and stored PlayerPrefs
 * timestamps are written as Now minus some seconds before Relaunch. Relaunch quits, runs its
 * setUp, saves PlayerPrefs, restarts and starts again, so what setUp writes is what the restarted
 * game reads. Click(GameObject) taps an object by calling each of its pointer-click handlers,
 * alongside the base class's Click by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CNBData;
using FennoTro;
using GiftClient;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Boost = CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType;

public class DailyTests : GameTest
{
    static CNBDailyFunctionDataManager Daily => CNBDailyFunctionDataManager.Instance;
    static CNBSpinDataManager Spin => CNBSpinDataManager.Instance;
    static CNBTimeLimitAdditionFunctionManager Boosts => CNBTimeLimitAdditionFunctionManager.Instance;
    /// <summary>
    /// Milliseconds since 1970-01-01 for the given date, with both dates unspecified in kind;
    /// Ms(1970, 1, 1, 0, 0, 1) gives 1000.
    /// </summary>
    static long Ms(int y, int mo, int d, int h, int mi, int s) => (long)(new DateTime(y, mo, d, h, mi, s) - new DateTime(1970, 1, 1)).TotalMilliseconds;
    /// <summary>
    /// Used as seconds: Now - 600 stands for ten minutes ago.
    /// </summary>
    static long Now => TimeUtils.GetCurrentUTSeconds();

    /// <summary>Runs until the named object is up and started.</summary>
    static bool Shown(string name, float seconds = 3)
    {
        bool shown = RunUntil(() => Find(name) != null, seconds);
        Engine.Run(2);
        return shown;
    }

    /// <summary>A tap on the named active object (or the given one), as the host gives it.</summary>
    static void Click(GameObject go)
    {
        // Every IPointerClickHandler on the object gets the tap, so an object with a Button and a
        // Toggle gets both.
        foreach (var h in go.GetComponents<Component>().OfType<IPointerClickHandler>()) h.OnPointerClick(new PointerEventData(EventSystem.current));
    }
    static GameObject EnterBtn(string widget) => Find(widget).transform.Find("EnterBtn").gameObject;

    /// <summary>What the login brings: the remote config with the daily gift and quests on.</summary>
    static void RemoteConfig()
    {
        // Both features are on from level 1 and game day 1, so those gates pass at the start.
        var on = new GiftMiscConfig { daily_gift_config = new GiftMiscConfig.DailyGiftConfig { enable = true, level = 1, game_day = 1 }, daily_quests_config = new GiftMiscConfig.DailyQuestsConfig { enable = true, level = 1, game_day = 1 } };
        GiftConfigCache.Instance.ReloadConfig(new GiftRemoteConfig { misc_config = on });
        Daily.InitRemoteConfig();
    }

    static void Relaunch(Action setUp = null)
    {
        Engine.Quit();
        setUp?.Invoke();
        PlayerPrefs.Save();
        Restart();
        StartGame();
    }

    [Fact]
    public void OnTheSecondEntryOfANewDayTheDailyGiftOpensAndItsClaimCreditsTheCoins()
    {
        using (new ServerProcess())
        {
            StartGame();
            // On the first entry no gift opens; after one relaunch, the second entry, it does.
            Assert.Null(Find("ClickBtn"));
            Relaunch();
            Assert.True(Shown("ClickBtn", 5), "the daily gift never opened");
            // Coin must end equal to this day-1 amount, so the player here starts with no coins.
            int coins = Daily.DailyRewardCoinCount(1);
            Click("ClickBtn");
            Assert.True(RunUntil(() => WindowManager.GetView("DailyReward/CNBDailyRewardView") == null, 5));
            Assert.Equal(coins, CNBDataMananger.Instance.Coin);
            // Claiming day 1 moves the calendar on to day 2.
            Assert.Equal(2, Daily.DailyRewardDay);
        }
        AssertNoExceptions();
    }

    [Fact]
    public void TheGiftWaitsForServerTimeTwoEntriesAndANewDayAndTheDay15ChestWrapsTheCalendar()
    {
        StartGame();
        Daily.DailyRewardDay = 15;
        CNBDataMananger.Instance.CurReallyDayEnterGameTimes = 2;
        RemoteConfig();
        // With no server time the gift cannot show, even with two entries and the config on.
        Assert.False(Daily.CanShowDailyReward());
        Daily.SetCurrentTime(Ms(2024, 12, 31, 20, 0, 0));
        Assert.True(Daily.CanShowDailyReward());
        CNBDataMananger.Instance.CurReallyDayEnterGameTimes = 1;
        // One entry today is not enough once the server time is known.
        Assert.False(Daily.CanShowDailyReward());
        CNBDataMananger.Instance.CurReallyDayEnterGameTimes = 2;
        // Day 15 takes two result screens: the first pays Daily.DailyRewardCoinCount(5) coins and
        // the second a 30-minute magnet boost, 30 × 60 = 1800 seconds.
        Click(EnterBtn("DailyRewardWidget(Clone)"));
        Assert.True(Shown("ClickBtn"));
        Click("ClickBtn");
        Engine.RunSeconds(2.5f);
        Click("ContinueBtn");
        Assert.Equal(Daily.DailyRewardCoinCount(5), CNBDataMananger.Instance.Coin);
        Click("ContinueBtn");
        Assert.Equal(30 * 60, Boosts.AdditionFunctionRemainSeconds(Boost.MagnetForce));
        // The chest wraps the calendar back to day 1, and the gift stays closed for the rest of
        // that day.
        Assert.Equal(1, Daily.DailyRewardDay);
        Assert.False(Daily.CanShowDailyReward());
        // The next calendar day, across the year's end, opens the gift again.
        Daily.SetCurrentTime(Ms(2025, 1, 1, 9, 0, 0));
        Assert.True(Daily.CanShowDailyReward());
        AssertNoExceptions();
    }

    [Fact]
    public void PlayingARoundCompletesATaskWhoseClaimPaysOnce()
    {
        using (new ServerProcess())
        {
            StartGame();
            // One round raises 4 plays to 5, which completes the "Play 5 games" task.
            Daily.DailyPlayTimes = 4;
            Find("EnterGame").GetComponent<Button>().onClick.Invoke();
            Assert.True(RunUntil(() => TextOf("DailyTasks/CNBDailyTasksTip") == "Play 5 games", 3), "no task tip");
            Relaunch();
            Click(EnterBtn("DailyTasksWidget(Clone)"));
            Assert.True(Shown("CNBDailyTasksView(Clone)"));
            var play = Find("CNBDailyTasksView(Clone)").GetComponentsInChildren<CNBDailyTasksItem>().Single(i => i.GetComponentInChildren<Text>().text == "Play 5 games");
            int coins = CNBDataMananger.Instance.Coin + Daily.DailyTasksRewardCount(1);
            var claim = play.transform.Find("ItemProgressBg").gameObject;
            // Two taps on the claim pay a single reward: coins rise by one
            // DailyTasksRewardCount(1) and the task is marked received.
            Click(claim);
            Click(claim);
            Engine.RunSeconds(3);
            Assert.Equal(coins, CNBDataMananger.Instance.Coin);
            Assert.Equal(DailyTasksStatus.Received, Daily.GetDailyTasksStatus(DailyTasksType.PlayTimes));
        }
        AssertNoExceptions();
    }

    [Fact]
    public void AtMidnightTheTasksViewsCountdownEndsAndTheTasksStartOver()
    {
        StartGame();
        RemoteConfig();
        // Three seconds before midnight.
        Daily.SetCurrentTime(Ms(2024, 5, 1, 23, 59, 57));
        Daily.DailyPlayTimes = 5;
        // With the play task claimed and the box marked received, the chest line shows a countdown
        // rather than a count.
        Daily.OnGetDailyTaskReward(DailyTasksType.PlayTimes);
        Daily.SetDailyTasksStatu(DailyTasksType.Box, DailyTasksStatus.Received);
        WindowManager.ShowView("DailyTasks/CNBDailyTasksView", 10);
        Engine.Run(2);
        Assert.StartsWith("Next in 00:00:0", TextOf("ChestClickDes"));
        // 3.5 s carries the clock past midnight: plays and completions reset to 0, the play task
        // is ongoing again and the line reads "0/5".
        Engine.RunSeconds(3.5f);
        Assert.Equal(0, Daily.DailyPlayTimes);
        Assert.Equal(0, Daily.DailyTaskCompleteTimes);
        Assert.Equal(DailyTasksStatus.Ongoing, Daily.GetDailyTasksStatus(DailyTasksType.PlayTimes));
        Assert.Equal("0/5", TextOf("ChestClickDes"));
        AssertNoExceptions();
    }

    [Fact]
    public void TasksCheckedBeforeTheServerTimeStillStartANewDayFromZero()
    {
        StartGame();
        RemoteConfig();
        // Three plays are stored on May 1; after the relaunch no server time is known, so the
        // tasks cannot show.
        Daily.SetCurrentTime(Ms(2024, 5, 1, 12, 0, 0));
        Daily.DailyPlayTimes = 3;
        Relaunch();
        Assert.False(Daily.CanShowDailyTasks());
        // The server time for May 2 resets the plays to 0, though they were stored before any
        // server time came.
        Daily.SetCurrentTime(Ms(2024, 5, 2, 9, 0, 0));
        Assert.Equal(0, Daily.DailyPlayTimes);
        AssertNoExceptions();
    }

    [Fact]
    public void AfterTenMinutesAwayTheOfflineCoinsAreOfferedAndCollected()
    {
        StartGame();
        // Stores an offline time 600 s ago, which the test expects to be worth 80 coins.
        Relaunch(() => PlayerPrefs.SetString(CNBOfflineDataManager.UNITY_CNB_OFFLINE_TIME, (Now - 600).ToString()));
        Assert.True(RunUntil(() => TextOf("OfflineCoins") == "+ 80", 2));
        Click("CollectBtn");
        // The balance must become exactly 80, so the player here starts with none.
        Assert.True(RunUntil(() => CNBDataMananger.Instance.Coin == 80, 5));
        Assert.False(CNBOfflineDataManager.Instance.HasOfflineCoins());
        AssertNoExceptions();
    }

    [Fact]
    public void OfflineCoinsPayByTheMinuteTiersUpTo120MinutesAndNothingFor70Seconds()
    {
        StartGame();
        // 6000 s is 100 minutes, giving 460; 30000 s is 500 minutes, paid as the 120-minute cap at
        // 480; 70 s gives nothing.
        foreach (var (seconds, coins) in new[] { (6000, 460), (30000, 480), (70, 0) })
        {
            // Collects first so the previous amount is cleared before Init works out the next one
            // from the stored time.
            CNBOfflineDataManager.Instance.CollectOfflineCoins();
            PlayerPrefs.SetString(CNBOfflineDataManager.UNITY_CNB_OFFLINE_TIME, (Now - seconds).ToString());
            CNBOfflineDataManager.Instance.Init();
            Assert.Equal(coins, CNBOfflineDataManager.Instance.OfflineCoins());
        }
    }

    static void OpenSpin(int diamonds, Action setUp = null)
    {
        StartGame();
        // Written before Relaunch so the restarted game reads them.
        BelmeRixData.Instance.GameLevel = 8;
        BelmeRixData.Instance.HasShowSpinGuide = BelmeRixData.Instance.HasShowCannonGuide = true;
        CNBDataMananger.Instance.Diamond = diamonds;
        Relaunch(setUp);
        Click("SpinIcon");
        Assert.True(Shown("DiamondSpin"));
    }

    [Fact]
    public void ASpinPaidWithDiamondsTakes5AndItsBoostCountsDownInTheNextRound()
    {
        OpenSpin(12);
        Click("DiamondSpin");
        // The diamond spin costs 5: 12 - 5 = 7.
        Assert.Equal(7, CNBDataMananger.Instance.Diamond);
        Assert.True(Shown("Confirm", 5));
        Assert.Equal("Double fire speed", TextOf("RewardDes"));
        Click("Confirm");
        Engine.RunSeconds(2.5f);
        Click("Close");
        Assert.True(RunUntil(() => WindowManager.GetView("Spin/CNBSpinView") == null, 2));
        Find("EnterGame").GetComponent<Button>().onClick.Invoke();
        Engine.RunSeconds(3);
        var widget = Find("CNBDoubleStatuView(Clone)").GetComponentsInChildren<Image>().Single(i => i.sprite?.name == "cnb_spin_icon_double_fire_speed");
        // The fire-speed boost reads under 10:00 after about 3 s of round, so it counts down while
        // the round runs.
        Assert.Matches("^09:5[0-9]$", widget.GetComponentInChildren<Text>().text);
        AssertNoExceptions();
    }

    [Fact]
    public void AWheelWithNothingToPickStartsNoSpinAndChargesNothing()
    {
        OpenSpin(12, () => PlayerPrefs.SetInt("UNITY_CNB_VIDEO_SPIN_TOTAL_TIMES", 3));
        // With every normal weight at 0 the wheel has nothing to pick.
        Spin.SpinContentItemConfig.ForEach(m => m.WeightNormal = 0);
        Click("DiamondSpin");
        Click("VideoSpin");
        Engine.RunSeconds(4);
        Assert.Null(Find("Confirm"));
        // Neither button starts a spin: the diamonds stay at 12, the 3 stored video spins are kept
        // and both buttons remain usable.
        Assert.Equal(12, CNBDataMananger.Instance.Diamond);
        Assert.Equal(3, Spin.CurRemainVideoSpinTimes);
        Assert.True(Find("DiamondSpin").GetComponent<Button>().interactable && Find("VideoSpin").GetComponent<Button>().interactable);
        AssertNoExceptions();
    }

    [Fact]
    public void StoredVideoSpinsComeBackOneEvery4HoursUpTo3()
    {
        StartGame();
        void Stored(int n, long playedAgo) { PlayerPrefs.SetInt("UNITY_CNB_CUR_VIDEO_SPIN_REMAIN_TIMES", n); PlayerPrefs.SetString("UNITY_CNB_PLAY_VIDEO_SPIN_TIME", (Now - playedAgo).ToString()); }
        // Using one of 3 video spins starts a 4-hour wait: 4 × 3600 = 14400 s, with 2 s of slack.
        Spin.CurRemainVideoSpinTimes--;
        Assert.Equal(2, Spin.CurRemainVideoSpinTimes);
        Assert.InRange(Spin.NextVideoSpinTime(), 14398, 14400);
        // Nothing stored and played 9 h ago: two 4-hour periods give back 2 spins, and the next
        // comes at 12 h, 3 h from now.
        Stored(0, 9 * 3600);
        // the moved clock is worked out in float, which rounds today's UTC seconds to a multiple of 128
        Assert.InRange(Spin.NextVideoSpinTime(), 3 * 3600 - 130, 3 * 3600 + 130);
        Assert.Equal(2, Spin.CurRemainVideoSpinTimes);
        // At 13 h three periods have passed, so the spins are back at the cap of 3 and there is no
        // countdown, shown as -1.
        Stored(0, 13 * 3600);
        Assert.Equal(-1, Spin.NextVideoSpinTime());
        Assert.Equal(3, Spin.CurRemainVideoSpinTimes);
        // Two stored and 2 s short of a period; after 3.5 s the countdown gives back the third.
        Stored(2, 4 * 3600 - 2);
        Spin.RefreshSpinCountDown();
        Engine.RunSeconds(3.5f);
        Assert.Equal(3, Spin.CurRemainVideoSpinTimes);
        AssertNoExceptions();
    }

    [Fact]
    public void BoostsCountDownPauseOutsideTheRoundEndAtZeroAndKeepTheirRestAcrossARestart()
    {
        StartGame();
        var finished = new List<Boost>();
        Boosts.OnAdditionFunctionFinish += finished.Add;
        // 0.05 gives a 3-second boost, read as 0.05 × 60, and doubles the coin value while it
        // runs.
        Boosts.AddAdditionFunctionTime(Boost.Coins, 0.05f);
        Assert.Equal(2f, Boosts.AdditionFunctionValue(Boost.Coins));
        Engine.RunSeconds(1.1f);
        // After 1.1 s, 2 s remain; 3 s of stopped countdown leave them at 2.
        Boosts.StopAllAdditionFunctionCountDown();
        Engine.RunSeconds(3);
        Assert.Equal(2, Boosts.AdditionFunctionRemainSeconds(Boost.Coins));
        Boosts.StartAllAdditionFunctionCountDown();
        Engine.RunSeconds(2.1f);
        // 2.1 s of restarted countdown end the boost: the finish event fires once and the value
        // drops back to 1.
        Assert.Equal(new[] { Boost.Coins }, finished);
        Assert.Equal(1f, Boosts.AdditionFunctionValue(Boost.Coins));

        Boosts.AddAdditionFunctionTime(Boost.MagnetForce, 10);
        Relaunch(() => PlayerPrefs.SetString("UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_OFFLINE_TIMEMagnetForce", (Now - 100).ToString()));
        // 10 × 60 = 600 s, less the 100 s stored as time away, gives 500, minus the few seconds
        // the relaunch takes.
        Assert.InRange(Boosts.AdditionFunctionRemainSeconds(Boost.MagnetForce), 490, 500);
        AssertNoExceptions();
    }
}
