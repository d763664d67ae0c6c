/*
 * Drives whole rounds of the game through its screens, one round per test: level-up, rate-us, the
 * coin bonus, diamond, video and VIP revives, the diamond store, game over and pause. Play starts
 * each round from the home screen. Hit, Die and LevelUp then force events that a player would
 * cause by failing to dodge or by breaking bricks, and Call reaches into the round's private
 * steps. Views are found by searching the scene for the first active component of a type, so a
 * null view means that screen is not showing. Several tests share the round controller and data
 * singletons and read them after each press.
 */
using System.Linq;
using System.Reflection;
using BelmeRix;
using CNBData;
using FennoTro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundScreenTests : GameTest
{
    /// <summary>
    /// Searches every root object's children and returns the first component whose object is active
    /// in the hierarchy. It returns null when no such view is showing, which the tests use to
    /// assert that a screen is closed.
    /// </summary>
    new static T View<T>() where T : Component => Engine.RootObjects.SelectMany(r => r.GetComponentsInChildren<T>()).FirstOrDefault(v => v.gameObject.activeInHierarchy);
    static BelmeRixController Round => BelmeRixController.Instance;
    static CNBDataMananger Data => CNBDataMananger.Instance;

    /// <summary>A private step of the round (ChangeUpGradeProcess, which the round calls as small bricks break).</summary>
    static void Call(string method, params object[] args) =>
        typeof(BelmeRixController).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Round, args);

    /// <summary>
    /// The button name is the assertion message, so a test fails on a hidden or disabled button
    /// instead of silently firing its handler. The click runs onClick directly, and frames then
    /// lets the resulting screen changes play out.
    /// </summary>
    static void Press(Button b, int frames = 2) { Assert.True(b.interactable && b.gameObject.activeInHierarchy, b.name); b.onClick.Invoke(); Engine.Run(frames); }

    /// <summary>A player at this level with these diamonds starts the game, closes the VIP offer if it pops and starts a round.</summary>
    static void Play(int level = 1, int diamonds = 0)
    {
        StartPlayer(level, diamonds);
        // The VIP offer may appear on start; it is closed first so that the home view can start
        // the round.
        if (View<CNBSubscribeVIPView>() != null) Press(Btn(View<CNBSubscribeVIPView>(), "BackBtn"), 30);
        WindowManager.GetView("HomeView/CNBHomeView").GetComponent<CNBHomeView>().EnterGame();
        // The round counts as started once the score view is up and the home view has gone.
        Assert.True(RunUntil(() => View<CNBScoreView>() != null && View<CNBHomeView>() == null, 3));
    }

    /// <summary>A falling brick lands on the cannon, as when the player fails to dodge it.</summary>
    static void Hit()
    {
        var cannon = CNBGunCarriage.Instance.GetComponentInChildren<BoxCollider2D>().gameObject;
        // Waits for a brick to exist and for the cannon to be on the carriage layer, so that
        // moving the brick onto it registers as a hit.
        Assert.True(RunUntil(() => CNBBrickLauncher.Instance.GetAllBrick().Count > 0 && cannon.layer == BelmeRixController.CNBGunCarriageLayer, 6));
        CNBBrickLauncher.Instance.GetAllBrick()[0].transform.position = cannon.transform.position;
        // The hit succeeds once the round leaves the Gaming status.
        Assert.True(RunUntil(() => Round.CurGameStatus != BelmeRixStatus.Gaming, 1));
    }

    /// <summary>The last small brick of the level breaks: the round's progress reaches its count.</summary>
    static void LevelUp()
    {
        // Passing the level's full small-brick count makes the progress reach its target in one
        // call. ClearScene then removes the bricks that are still falling.
        Call("ChangeUpGradeProcess", CNBBrickLauncher.Instance.MaxSmallBrickCount);
        CNBBrickLauncher.Instance.ClearScene();
    }

    /// <summary>
    /// Returns the revive offer, or null when the round offers no revive, as on a second death in
    /// the same round.
    /// </summary>
    static CNBContinueView Die()
    {
        Hit();
        Engine.Run(30);
        return View<CNBContinueView>();
    }

    [Fact]
    public void TheLevelUpScreenShowsTheClearedLevelAndWithoutCoinsATapAfterContinueStartsTheNextLevel()
    {
        Play(1);
        Round.AddScore(42);
        LevelUp();
        // a second smallest brick broken in the same frame clears no second level
        Call("ChangeUpGradeProcess", 1);
        Assert.Equal(2, BelmeRixData.Instance.GameLevel);
        Assert.True(RunUntil(() => View<CNBLevelUpView>() != null, 2));
        var view = View<CNBLevelUpView>();
        // One more frame passes before the texts are read.
        Engine.Step();
        // The score is 42 because nothing else added score, and New Record is expected because 42
        // beats the stored best.
        Assert.Equal(new[] { "LEVEL 1 CLEARED!", "42", "New Record!" }, new[] { "Title", "CurScore", "BestScore" }.Select(TextOf));
        Assert.True(RunUntil(() => Btn(view, "ContinueBtn").interactable, 3));
        Press(Btn(view, "ContinueBtn"), 60);
        // No coins were collected, so no coin bonus view appears after Continue.
        Assert.Null(View<BelmeRixResultBonusView>());
        Assert.Equal("2", TextOf("CurLevel"));
        // The next level waits in UpGrade until the screen is tapped.
        Assert.Equal(BelmeRixStatus.UpGrade, Round.CurGameStatus);
        global::Touch.Down(new Vector2(540, 300));
        Assert.True(RunUntil(() => Round.CurGameStatus == BelmeRixStatus.Gaming && View<CNBLevelUpView>() == null, 2));
        AssertNoExceptions();
    }

    [Fact]
    public void AtLevelFiveTheLevelUpPaysTheMilestoneDiamondsAndTheRateUsBonusThenItsBonusViewMultipliesTheCoinsByDiamonds()
    {
        using (new ServerProcess())
        {
            // Starting at level 4 means that the level-up clears level 4 and reaches level 5, the
            // level that pays the diamond milestone.
            Play(4);
            Round.AddCoin(7);
            LevelUp();
            Assert.True(RunUntil(() => View<CNBLevelUpView>() != null, 2));
            var view = View<CNBLevelUpView>();
            // The 3 milestone diamonds are paid while the level-up view is open.
            Assert.True(RunUntil(() => Data.Diamond == 3, 5));
            Press(Btn(view, "ContinueBtn"), 30);
            Assert.Equal("50", TextOf("RateUsReward"));
            Press(Btn(view, "RateUsActionBtn"));
            Assert.Equal("market://details?id=" + Application.identifier, Application.OpenedURLs.Last());
            // Returning focus to the app, as after the store page opens, pays the rate-us reward
            // and brings up the bonus view.
            Engine.SendToAll("OnApplicationFocus", true);
            Assert.True(RunUntil(() => View<BelmeRixResultBonusView>() != null, 5));
            // The coin total is 57: the 7 coins collected plus the 50-coin rate-us reward.
            Assert.Equal(57, Data.Coin);
            var bonus = View<BelmeRixResultBonusView>();
            Engine.Step();
            // The view shows the 7 round coins, a multiple of 3, 7 × 3 = 21, and a cost of 3
            // diamonds.
            Assert.Equal(new[] { "+ 7", "x3", "21", "3" }, new[] { "coins", "Multiple", "MultipleCoins", "DiamondNum" }.Select(n => bonus.GetComponentsInChildren<Text>().First(t => t.name == n).text));
            Press(Btn(bonus, "diamondBtn"));
            // Continue tapped while the paid bonus view closes, then once more to go on
            Assert.True(RunUntil(() => bonus.AfterDismissAnim != null, 2));
            Engine.Run(5);
            Press(Btn(view, "ContinueBtn"), 60);
            // The test expects 57 + 35 = 92 coins, and all 3 diamonds are spent.
            Assert.Equal(57 + 7 * 5, Data.Coin);
            Assert.Equal(0, Data.Diamond);
            Press(Btn(view, "ContinueBtn"), 60);
            global::Touch.Down(new Vector2(540, 300));
            Assert.True(RunUntil(() => Round.CurGameStatus == BelmeRixStatus.Gaming && View<CNBLevelUpView>() == null, 2));
        }
        AssertNoExceptions();
    }

    [Fact]
    public void ADiamondReviveCostsThreeOnceARoundThenTheGameOverScreenOffersTheBonusOnceAndGoesHome()
    {
        // The player has 2 diamonds, one short of the 3-diamond revive.
        Play(3, 2);
        Round.AddCoin(7);
        Call("ChangeUpGradeProcess", 3);
        Hit();
        Assert.Null(View<CNBContinueView>());   // no video and too few diamonds: no revive offer
        Assert.True(RunUntil(() => View<BelmeRixOverResultView>() != null, 1));

        // The second round gives 5 diamonds, so the revive costs 3 and leaves 2.
        Play(3, 5);
        Round.AddScore(120);
        Round.AddCoin(7);
        Call("ChangeUpGradeProcess", 3);
        Assert.Equal("3", Die().GetComponentsInChildren<Text>().First(t => t.name == "DiamondNum").text);
        Press(Btn(View<CNBContinueView>(), "DiamondBtn"), 30);
        Assert.Equal(2, Data.Diamond);
        Assert.Equal(BelmeRixStatus.Gaming, Round.CurGameStatus);
        // The diamond revive is used up for this round, so a second death shows no offer and goes
        // straight to game over.
        Assert.Null(Die());
        var over = View<BelmeRixOverResultView>();
        Assert.Equal(new[] { "120", "New Record!" }, new[] { "CurScore", "BestScore" }.Select(TextOf));
        Assert.True(RunUntil(() => TextOf("Tip") == "TAP TO CONTINUE", 3));
        Press(Btn(over, "ContinueBtn"), 60);
        var bonus = View<BelmeRixResultBonusView>();
        var diamondBtn = Btn(bonus, "diamondBtn");
        // With only 2 diamonds left, the bonus's diamond button is disabled and shows the
        // not-enough sprite.
        Assert.False(diamondBtn.interactable);
        Assert.Equal("update_btn_not_enough", diamondBtn.GetComponent<Image>().sprite.name);
        // The Multiple text has the form "x3", so Substring(1) drops the "x" before parsing.
        int multiple = int.Parse(bonus.GetComponentsInChildren<Text>().First(t => t.name == "Multiple").text.Substring(1));
        int coins = Data.Coin;
        Press(Btn(bonus, "DoubleBtn"), 180);
        // DoubleBtn adds the 7 round coins times the shown multiple.
        Assert.Equal(coins + 7 * multiple, Data.Coin);
        Press(Btn(over, "ContinueBtn"), 60);
        Assert.Null(View<BelmeRixResultBonusView>());
        // After the bonus, Continue returns to home, removes the score view and leaves the round
        // Idle.
        Assert.True(RunUntil(() => View<CNBHomeView>() != null && View<BelmeRixOverResultView>() == null, 3));
        Assert.Null(View<CNBScoreView>());
        Assert.Equal(BelmeRixStatus.Idle, Round.CurGameStatus);
        AssertNoExceptions();
    }

    [Fact]
    public void ShortOfDiamondsTheReviveOpensTheStoreWhichHoldsTheCountdownThenItRunsOutAndEndsTheRound()
    {
        using (new ServerProcess())
        {
            // With 1 diamond, the 3-diamond revive opens the store instead of reviving.
            Play(3, 1);
            Press(Btn(Die(), "DiamondBtn"), 60);
            Assert.NotNull(View<CNBDiamondStoreView>());
            Engine.Run(6 * 60);
            // The revive offer is still up after the wait, so the countdown does not run while the
            // store is open.
            Assert.NotNull(View<CNBContinueView>());
            Press(Btn(View<CNBDiamondStoreView>(), "BackBtn"), 30);
            Assert.True(RunUntil(() => View<BelmeRixOverResultView>() != null, 6));
            // Backing out of the store ends the round without spending the diamond.
            Assert.Equal(1, Data.Diamond);
            Assert.Equal(BelmeRixStatus.GameOver, Round.CurGameStatus);
        }
        AssertNoExceptions();
    }

    [Fact]
    public void VipSubscribersGetASecondReviveFreeFromTheirDailyRevivesAndOthersNearTheEndOfALevelGetTheVipOffer()
    {
        using (new ServerProcess())
        {
            Play(3);
            // The player is marked as a VIP subscriber before the first death.
            CNBSubscribeVIPManager.Instance.IsSubscribing = true;
            // The first revive uses the video.
            Press(Btn(Die(), "VideoBtn"), 30);
            var revive = Die();
            Assert.Equal("3 CHANCE LEFT", TextOf("VipBtnDes"));
            // Once the video revive is used, the second offer has no video button and only the VIP
            // revive.
            Assert.False(revive.GetComponentsInChildren<Button>().Any(b => b.name == "VideoBtn"));
            Press(Btn(revive, "VipContinueBtn"), 30);
            // The VIP revive takes one of the daily revives, leaving 2 after it showed "3 CHANCE
            // LEFT".
            Assert.Equal(2, CNBSubscribeVIPManager.Instance.vipDailyRevivalTimes);
            Assert.Equal(BelmeRixStatus.Gaming, Round.CurGameStatus);
            // A third death gets no offer and ends at the game-over screen.
            Assert.Null(Die());
            Assert.NotNull(View<BelmeRixOverResultView>());

            Play(3, 3);
            // Progress 9 puts the round near the end of its level.
            Call("ChangeUpGradeProcess", 9);
            Press(Btn(Die(), "DiamondBtn"), 30);
            // After the diamond revive, the VIP button on the next death opens the VIP offer. The
            // test expects the offer's counter to read 2.
            Press(Btn(Die(), "VipContinueBtn"), 30);
            Assert.Equal("REVIVE AGAIN?", TextOf("VipBtnDes"));
            Assert.Equal(2, CNBSubscribeVIPManager.Instance.PopupVipWindowInDeadTimes);
            // Declining the offer ends the round, and the revive view closes.
            Press(Btn(View<CNBSubscribeVIPView>(), "BackBtn"), 30);
            Assert.NotNull(View<BelmeRixOverResultView>());
            Assert.True(RunUntil(() => View<CNBContinueView>() == null, 1));
        }
        AssertNoExceptions();
    }

    [Fact]
    public void PauseStopsTimeUntilResumeBringsItBackOverTwoSecondsAndEachRunningBoostShowsItsCountdown()
    {
        Play(3);
        Assert.True(RunUntil(() => View<BelmeRixPauseWidget>() != null, 1));
        Press(Btn(View<BelmeRixPauseWidget>(), "PauseIcon"), 30);
        Assert.NotNull(View<CNBPauseView>());
        // Pausing sets the time scale to 0 and puts the round in Wait.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(BelmeRixStatus.Wait, Round.CurGameStatus);
        Press(Btn(View<CNBPauseView>(), "ResumeBtn"), 60);
        Assert.Equal(BelmeRixStatus.Gaming, Round.CurGameStatus);
        // Resume brings time back gradually, so shortly after the press the scale is still low,
        // and it is back to 1 by the time the pause view has gone.
        Assert.InRange(Time.timeScale, 0.01f, 0.2f);
        Assert.True(RunUntil(() => View<CNBPauseView>() == null, 1.5f));
        Assert.Equal(1, Time.timeScale);

        // Starts a double-coins boost with an amount of 0.1.
        CNBTimeLimitAdditionFunctionManager.Instance.AddAdditionFunctionTime(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins, 0.1f);
        Engine.Run(70);
        var widget = View<CNBStatusWidget>();
        Assert.Equal("cnb_spin_icon_double_coins", widget.GetComponent<Image>().sprite.name);
        // After 70 frames, the boost's widget shows the double-coins icon and the test expects
        // 00:05 left on it.
        Assert.Equal("00:05", TextOf("TimeText"));
        // The widget goes away when the boost runs out.
        Assert.True(RunUntil(() => View<CNBStatusWidget>() == null, 6));
        AssertNoExceptions();
    }
}
