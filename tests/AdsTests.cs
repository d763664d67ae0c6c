using System.Collections.Generic;
using System.Linq;
using BelmeRix;
using CNBData;
using CNBRoot;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class AdsTests : GameTest
{
    static CNBDataMananger Data => CNBDataMananger.Instance;

    /// <summary>
    /// The round counts as entered only when both hold: the score view is up and the home view is
    /// gone.
    /// </summary>
    static void EnterRound()
    {
        Click("EnterGame");
        Assert.True(RunUntil(() => Find("CNBScoreView(Clone)") != null && Find("CNBHomeView(Clone)") == null, 5));
    }

    /// <summary>The zones that the ad service stand-in opened and closed.</summary>
    static List<string> ShownAds()
    {
        // The handlers stay subscribed after this returns, so the list keeps filling while the
        // test runs and is read after the ads have played.
        var shown = new List<string>();
        AdColony.Ads.OnOpened += ad => shown.Add("open " + ad.ZoneId);
        AdColony.Ads.OnClosed += ad => shown.Add("close " + ad.ZoneId);
        return shown;
    }

    [Fact]
    public void AVideoRevivesTheRoundAndAnotherPaysTheResultDoubleAndTheCoinLabelOpensTheAdLogThatListsThatVideo()
    {
        using (new ServerProcess())
        {
            StartPlayer(2);
            var shown = ShownAds();
            EnterRound();
            // the round has earned 40 coins and half a level when a brick reaches the cannon (no shot is fired)
            var round = BelmeRixController.Instance;
            // These 40 coins are what the result view later shows as "+ 40", and the double offer
            // pays 2 × 40 = 80.
            round.AddCoin(40);
            round.CurUpGradeProcess = 0.5f;
            // No shot is fired, so the bricks reach the cannon and the revive offer opens; the
            // limit is generous because that takes many frames.
            Assert.True(RunUntil(() => Find("CNBContinueView(Clone)") != null, 40), "the round was never lost");
            // Lets the opened view start before its button is tapped.
            Engine.Run(30);
            Click("VideoBtn");
            // Closing the reward video removes the revive offer, and the round must be back in
            // play with exactly one open and close of vz_reward_1.
            Assert.True(RunUntil(() => Find("CNBContinueView(Clone)") == null, 3));
            Assert.Equal(BelmeRixStatus.Gaming, round.CurGameStatus);
            Assert.Equal(new[] { "open vz_reward_1", "close vz_reward_1" }, shown);

            Assert.True(RunUntil(() => Find("BelmeRixOverResultView(Clone)") != null, 60));
            Engine.Run(30);
            Click("ContinueBtn");
            Assert.True(RunUntil(() => Find("DoubleBtn") != null, 3));
            // Eleven taps on the coin label leave the log closed and the twelfth opens it, which
            // is the count the next two asserts pin down.
            for (int i = 0; i < 11; i++) Click("coins");
            Assert.Null(Find("DebugEventLogView(Clone)"));
            Click("coins");
            Assert.NotNull(Find("DebugEventLogView(Clone)"));
            // The balance is read before the double tap so the credit can be checked as a
            // difference: a balance of C must become C + 80.
            int coins = Data.Coin, paid = int.Parse(TextOf("MultipleCoins"));
            Assert.Equal("+ 40", TextOf("coins"));
            Assert.Equal(80, paid);
            Click("DoubleBtn");
            Assert.True(RunUntil(() => Data.Coin == coins + paid, 5));
            // Two entries from the revive video and two from the doubling video, vz_reward_2.
            Assert.Equal(4, shown.Count);
            // the open log view lists the video config and the watched video's stages
            string log = TextOf("DebugEventLogView(Clone)");
            Assert.Contains("\"placementId\"  : \"vz_reward_2\"", log);
            // The log must list the video's stages on consecutive lines in this order: PlayOK,
            // then Impression, then Close with reward:True, each earlier line ending in </color>.
            Assert.Matches("PlayOK, adcolony, vz_reward_2</color>\n.*Impression, adcolony, vz_reward_2</color>\n.*Close, adcolony, vz_reward_2 reward:True", log);
            Click("CloseBtn");
            Assert.Null(Find("DebugEventLogView(Clone)"));
        }
        AssertNoExceptions();
    }

    [Fact]
    public void AfterAGameOverPastTheGatesLevelTheInterstitialShowsAndTheGameGoesHome()
    {
        using (new ServerProcess())
        {
            StartPlayer(3);
            var shown = ShownAds();
            EnterRound();
            // No revive video is tapped here, so the round runs on to the result view.
            Assert.True(RunUntil(() => Find("BelmeRixOverResultView(Clone)") != null, 60));
            Engine.Run(30);
            Click("ContinueBtn");
            Assert.True(RunUntil(() => Find("CNBHomeView(Clone)") != null, 5));
            // Only the game-over interstitial opened and closed; going home showed no other ad.
            Assert.Equal(new[] { "open vz_interstitial_go", "close vz_interstitial_go" }, shown);
        }
        AssertNoExceptions();
    }

    [Fact]
    public void WithoutTheRemoteConfigOrWithNoAdsTheRewardComesWithoutAVideo()
    {
        var got = new List<string>();
        StartGame();
        // Before any ServerProcess exists, the callback runs at once, inside ShowVideo, with
        // reward True and video False, since the assert follows with no frame run.
        CNBADShowManager.Instance.ShowVideo("FreeUpgrade", (reward, video) => got.Add(reward + " " + video));
        Assert.Equal(new[] { "True False" }, got);
        using (new ServerProcess())
        {
            Restart();
            StartGame();
            var shown = ShownAds();
            // With no ads bought, the reward again comes at once and without a video.
            Data.isNoAds = true;
            CNBADShowManager.Instance.ShowVideo("FreeUpgrade", (reward, video) => got.Add(reward + " " + video));
            Assert.Equal(new[] { "True False", "True False" }, got);
            Data.isNoAds = false;
            // With ads on, the callback does not come inside the call: the count stays 2 until the
            // video closes, then the third entry reports a reward with a video, and one open and
            // close pair is recorded.
            CNBADShowManager.Instance.ShowVideo("FreeUpgrade", (reward, video) => got.Add(reward + " " + video));
            Assert.Equal(2, got.Count);
            Assert.True(RunUntil(() => got.Count == 3, 2));
            Assert.Equal("True True", got[2]);
            Assert.Equal(2, shown.Count);
        }
        AssertNoExceptions();
    }

    [Fact]
    public void TheInterstitialsWaitForTheirDayAndLevelAndNoAdsSkipsThem()
    {
        using (new ServerProcess())
        {
            StartPlayer(4);
            var shown = ShownAds();
            int done = 0;
            // At the starting level and at level 5 the upgrade check calls back at once with no
            // ad, so done reaches 2.
            CNBADShowManager.Instance.CheckUpgradeAd(() => done++);
            BelmeRixData.Instance.GameLevel = 5;
            CNBADShowManager.Instance.CheckUpgradeAd(() => done++);
            Assert.Equal(2, done);
            // From game day 2 the check waits for the interstitial: done stays 2 until
            // vz_interstitial_up closes.
            Data.GameDay = 2;
            CNBADShowManager.Instance.CheckUpgradeAd(() => done++);
            Assert.Equal(2, done);
            Assert.True(RunUntil(() => done == 3, 2));
            Assert.Equal(new[] { "open vz_interstitial_up", "close vz_interstitial_up" }, shown);
            BelmeRixData.Instance.GameLevel = 2;
            // At level 2 the result check calls back at once; at level 3 with no ads bought it
            // does too, making done 5.
            CNBADShowManager.Instance.CheckResultAd(() => done++);
            BelmeRixData.Instance.GameLevel = 3;
            Data.isNoAds = true;
            CNBADShowManager.Instance.CheckResultAd(() => done++);
            Assert.Equal(5, done);
            // Ten more runs without a new entry show that neither result check opened an ad.
            Engine.Run(10);
            Assert.Equal(2, shown.Count);
        }
        AssertNoExceptions();
    }
}
