/*
 * Drives the home screen through the GameTest harness. Each test starts the game, clicks named
 * objects, advances frames with Engine.Run or RunUntil, and then asserts on the top view of the
 * TopForce layer, on saved data and on sound volumes. Some tests call Engine.Quit and then Restart
 * to check what a new launch reads back from disk. The queue tests check the order in which
 * CNBMainViewWindowQueue opens guides and reward views. Most tests end with AssertNoExceptions,
 * which fails if any exception was logged during the run.
 */
using System.Linq;
using System.Reflection;
using BelmeRix;
using CNBData;
using EazyTools.SoundManager;
using FennoTro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class HomeTests : GameTest
{

    /// <summary>
    /// Name of the view on top of the TopForce layer, or null when that layer is empty; most checks
    /// on which popup is showing go through this.
    /// </summary>
    static string TopView => WindowManagerV2.GetTopView(ViewLayer.TopForce)?.Name;
    /// <summary>
    /// Reads HQSound's private static "playing" map by reflection to get the id under which the
    /// main background music was played, then asks SoundManager for that audio's volume; the
    /// dictionary indexer throws if that music never started.
    /// </summary>
    static float MainMusicVolume() =>
        SoundManager.GetAudio(((System.Collections.Generic.Dictionary<string, int>)typeof(HQSound).GetField("playing", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))["CNBMainBgAudio"]).volume;

    [Fact]
    public void SettingsFlipTheSavedFlagsAndVolumesKeepThemAfterARestartAndMailFeedbackWithoutTheServer()
    {
        StartGame();
        // Opening settings is expected to duck the music from 1 to 0.2, and closing settings
        // brings it back to 1.
        Assert.Equal(1, MainMusicVolume());
        Click("SettingBtn");
        Engine.Run(30);
        Assert.Equal("CNBSettingView", TopView);
        Assert.Equal(0.2f, MainMusicVolume());
        // Each click flips one saved flag from on to off; the labels, the particle flag and both
        // global volumes are then checked.
        foreach (var toggle in new[] { "Vibrate", "Sound", "Music", "Particle" }) Click(toggle);
        Assert.Equal(new[] { "Vibrate: OFF", "Sound: OFF", "Music: OFF", "Particle: OFF" }, new[] { "VibrateText", "SoundText", "MusicText", "ParticleText" }.Select(TextOf));
        Assert.False(CNBDataMananger.Instance.ShowGameParticle);
        Assert.Equal(0, SoundManager.globalSoundsVolume);
        Assert.Equal(0, SoundManager.globalMusicVolume);
        // No ServerProcess runs here, because the base constructor points the client at nothing,
        // so the feedback mail must still open and carry an anonymous user id.
        Click("Feedback");
        var mail = Application.OpenedURLs.Last();
        Assert.StartsWith("mailto:feedback@mail.example?subject=Feedback%20for%20", mail);
        Assert.Contains("User%20ID%3A%20Anonymous", mail);
        Click("Back");
        Engine.Run(60);
        Assert.Null(TopView);
        Assert.Equal(1, MainMusicVolume());

        // Quit then Restart acts as a new launch; both volumes are forced back to 1, so the second
        // start must apply the saved music-off setting again to bring them to 0.
        Engine.Quit();
        Restart();
        SoundManager.globalMusicVolume = SoundManager.globalSoundsVolume = 1;
        StartGame();
        Click("SettingBtn");
        Assert.Equal("Music: OFF", TextOf("MusicText"));
        Assert.False(CNBDataMananger.Instance.VibrateStatu);
        Assert.Equal(0, SoundManager.globalMusicVolume);
        Click("Music");
        Assert.Equal("Music: ON", TextOf("MusicText"));
        Assert.Equal(1, SoundManager.globalMusicVolume);
        AssertNoExceptions();
    }

    [Fact]
    public void EscapeOnTheBareHomeScreenAsksToLeaveBackStaysAndExitQuitsWithThePrefsSaved()
    {
        StartGame();
        // With a popup open, Escape must leave the setting view on top rather than open the leave
        // dialog; only on the bare home screen does it show CNBLeaveGameView.
        Click("SettingBtn");
        Input.PressKey(KeyCode.Escape);
        Engine.Run(2);
        Assert.Equal("CNBSettingView", TopView);
        Click("Back");
        Engine.Run(60);
        Input.PressKey(KeyCode.Escape);
        Engine.Run(2);
        Assert.Equal("CNBLeaveGameView", TopView);
        Click("BackBtn");
        Engine.Run(60);
        Assert.Null(TopView);
        // A third Escape reopens the leave dialog, whose ExitBtn only requests the quit;
        // Engine.Quit performs it.
        Input.PressKey(KeyCode.Escape);
        Engine.Run(30);
        Click("ExitBtn");
        Assert.True(Engine.QuitRequested);
        Engine.Quit();
        Restart();
        // Nothing in this test saves explicitly, so EnterMainViewTimes of 1 after the restart
        // shows the prefs were written on the way out.
        Assert.Equal(1, CNBDataMananger.Instance.EnterMainViewTimes);
        AssertNoExceptions();
    }

    [Fact]
    public void ANewPlayersFirstRoundStopsForTheSwipeGuideAndASwipeResumesInSlowMotion()
    {
        // A fresh data folder means a new player, so the first round is expected to freeze time at
        // scale 0 behind the swipe guide.
        StartGame();
        Click("EnterGame");
        Assert.True(RunUntil(() => TopView == "CNBGuideView", 30), "no guide");
        Assert.Equal(0, Time.timeScale);
        Engine.Run(20);
        Assert.Matches("^Swipe (left|right) to survive\\.$", TextOf("GuideMessage"));
        // Touching down resumes play at 0.11 slow motion; a sideways move closes the guide, and
        // lifting the finger restores normal speed with the guide counter at 1.
        Touch.Down(new Vector2(540, 300));
        Engine.Run(2);
        Assert.Equal(0.11f, Time.timeScale);
        Touch.Move(new Vector2(700, 300));
        Assert.True(RunUntil(() => TopView == null, 2));
        Touch.Up();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(BelmeRixStatus.Gaming, BelmeRixController.Instance.CurGameStatus);
        Assert.Equal(1, BelmeRixData.Instance.GameGuideTimes);
        AssertNoExceptions();
    }

    [Fact]
    public void TheSpinGuideLeadsToTheSpinAndClosingTheSpinOpensTheCannonGuideNextInTheQueue()
    {
        // At level 8 with 5 diamonds the spin guide is expected first, with its circular mask
        // framing LuckySpin; closing the spin then opens the queued cannon guide.
        StartPlayer(8, 5);
        Assert.True(RunUntil(() => TopView == "CNBSpinGuideView", 2));
        Assert.Equal("LuckySpin", Find("Mask").GetComponent<CircleRectMaskController>().Target.name);
        Click("LuckySpin");
        Assert.True(RunUntil(() => WindowManager.GetView("Spin/CNBSpinView") != null, 2));
        Assert.Null(TopView);
        Assert.True(BelmeRixData.Instance.HasShowSpinGuide);
        Click("Close");
        Assert.True(RunUntil(() => TopView == "CNBCannonGuideView", 3));
        AssertNoExceptions();
    }

    [Fact]
    public void TheCannonGuideLeadsToTheCannonStoreInPlaceOfTheHomeScreen()
    {
        // At level 2 the cannon guide comes first, and following it replaces the home view with
        // the cannon store instead of stacking over it.
        StartPlayer(2, 5);
        Assert.True(RunUntil(() => TopView == "CNBCannonGuideView", 2));
        Click("CannonStoreEntry");
        Assert.True(RunUntil(() => WindowManager.GetView("StoreView/CNBCannonStoreView") != null, 2));
        Assert.Null(TopView);
        Assert.Null(WindowManager.GetView("HomeView/CNBHomeView"));
        Assert.True(BelmeRixData.Instance.HasShowCannonGuide);
        AssertNoExceptions();
    }

    [Fact]
    public void ThePlaneGuideOnTheWayHomeOpensTheStorePageAndIsCancelled()
    {
        StartGame();
        // Setting the flag, queueing PlaneGuide and showing the home view again stands for coming
        // back home; opening the guide clears ShowPlaneGuide so it shows once.
        CNBDataMananger.Instance.ShowPlaneGuide = true;
        CNBMainViewWindowQueue.Instance.EnQueue(WindowType.PlaneGuide);
        WindowManager.ShowView("HomeView/CNBHomeView", 10);
        Engine.Run(2);
        Assert.Equal("CNBPlaneGuideView", TopView);
        Assert.False(CNBDataMananger.Instance.ShowPlaneGuide);
        // PlayBtn is expected to open a market page and set CancelPlaneGuide.
        Click("PlayBtn");
        Assert.StartsWith("market://details?id=", Application.OpenedURLs.Last());
        Assert.True(CNBDataMananger.Instance.CancelPlaneGuide);
        Engine.Run(60);
        Assert.Null(TopView);
        AssertNoExceptions();
    }

    [Fact]
    public void AFailedQueueEntryStopsTheRestAndASubscribersDailyRewardWaitsBehindTheVipReward()
    {
        StartGame();
        var queue = CNBMainViewWindowQueue.Instance;
        // HasShowSpinGuide is already true, so the SpinGuide entry does not open; the queue is
        // expected to stop there and leave CannonGuide for the next OpenViewInQueue call.
        BelmeRixData.Instance.HasShowSpinGuide = true;
        CNBDataMananger.Instance.Diamond = 5;
        queue.EnQueue(WindowType.SpinGuide);
        queue.EnQueue(WindowType.CannonGuide);
        queue.OpenViewInQueue();
        Engine.Run(60);
        Assert.Null(TopView);
        queue.OpenViewInQueue();
        Assert.True(RunUntil(() => TopView == "CNBCannonGuideView", 2));
        WindowManagerV2.CloseView(ViewLayer.TopForce);

        // While subscribing, the VIP reward opens first; the daily reward stays queued even two
        // seconds after that view closes, and it appears only on another explicit OpenViewInQueue.
        CNBSubscribeVIPManager.Instance.IsSubscribing = true;
        queue.EnQueue(WindowType.VipSubscribeView);
        queue.EnQueue(WindowType.DailyReward);
        queue.OpenViewInQueue();
        Engine.Run(2);
        Assert.NotNull(WindowManager.GetView("VIP/CNBVIPRewardView"));
        Click("GetRewardBtn");
        Assert.True(RunUntil(() => WindowManager.GetView("VIP/CNBVIPRewardView") == null, 5));
        Engine.Run(120);
        Assert.Null(WindowManager.GetView("DailyReward/CNBDailyRewardView"));
        queue.OpenViewInQueue();
        Assert.True(RunUntil(() => WindowManager.GetView("DailyReward/CNBDailyRewardView") != null, 3));
        AssertNoExceptions();
    }

    [Fact]
    public void TheDebugPanelOfADevelopmentBuildAddsCoinsAndSetsTheLevelAndIsAbsentOtherwise()
    {
        // A normal build must not create the debug view. After the Restart, isDebugBuild is set
        // only for this start and reset in finally, so later tests run as a release build.
        StartGame();
        Assert.Null(Find("CNBDebugView(Clone)"));
        Restart();
        Debug.isDebugBuild = true;
        try { StartGame(); }
        finally { Debug.isDebugBuild = false; }
        Click("GoView");
        Click("AddCoins");
        Assert.Equal(100, CNBDataMananger.Instance.Coin);
        // SetLevel reads the level from this input field's text.
        Find("InputField").GetComponent<InputField>().text = "5";
        Click("SetLevel");
        Assert.Equal(5, BelmeRixData.Instance.GameLevel);
        Click("Close");
        // Find searches only active roots, so after Close no SetLevel object should be reachable.
        Assert.Null(Find("SetLevel"));
        AssertNoExceptions();
    }
}
