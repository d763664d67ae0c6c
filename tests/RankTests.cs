/*
 * Checks the leaderboard end to end against a local game server process. Player() saves the player
 * and restarts; Server() writes the other players' data and starts the server, whose constructor
 * sets GAME_SERVER_URL, so StartGame must run inside its using block for the client to reach it.
 * Waits go through Await, which steps frames while real time passes, because server answers do not
 * arrive on a frame count.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using BelmeRix;
using CNBData;
using CNBRank;
using FennoTro;
using CNBWindow;
using GiftClient;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RankTests : GameTest
{
    /// <summary>
    /// Read anew on each use, so after Restart it returns whatever instance CNBRankManager.Instance
    /// holds at that point.
    /// </summary>
    static CNBRankManager Rank => CNBRankManager.Instance;

    /// <summary>Runs frames until the condition holds, giving the server stand-in up to 10 s of real time to answer.</summary>
    static bool Await(Func<bool> condition)
    {
        // The condition is tested before each frame, so one that is already true returns with no
        // Step. The 1 ms sleep makes the 10 s limit measure wall time, so a slow machine just gets
        // fewer frames.
        for (var clock = Stopwatch.StartNew(); !condition(); Thread.Sleep(1))
        {
            if (clock.ElapsedMilliseconds > 10000) return false;
            Engine.Step();
        }
        return true;
    }

    /// <summary>GameTest.StartGame, waiting for the login and leaderboard answers in real time.</summary>
    static new void StartGame()
    {
        // Declared new, this hides the base version for every StartGame call in this class; 60
        // frames follow once the home view appears.
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadNow(Scenes.Loading);
        Assert.True(Await(() => WindowManager.GetView("HomeView/CNBHomeView") != null), "the home view never opened");
        Engine.Run(60);
    }

    /// <summary>A player past the first guide, with the given best score; guideSeen false leaves the rank guide to come.</summary>
    void Player(int best, bool guideSeen = true)
    {
        // These values reach the restarted game through SaveToDisk, which must come after them and
        // before Restart.
        BelmeRixData.Instance.GameLevel = 2;
        BelmeRixData.Instance.GameGuideTimes = 1;
        BelmeRixData.Instance.BestScore = best;
        BelmeRixData.Instance.HasShowSpinGuide = true;
        CNBDailyFunctionDataManager.Instance.HasShowDailyRewardInWindowQueue = true;
        Rank.HasShowGuide = guideSeen;
        CNBPrefsHelper.Instance.SaveToDisk();
        Restart();
    }

    /// <summary>The server stand-in holding other players u_1.. (u_1 unnamed, u_2 VIP) with the given scores; the player logs in as the next id.</summary>
    ServerProcess Server(int[] others, int? own = null)
    {
        var file = Path.Combine(DataDir, "server.json");
        Directory.CreateDirectory(DataDir);
        string users = "", board = "";
        for (int i = 0; i < others.Length; i++)
        {
            // For others {2000, 1900} and own 250, u_1 gets a JSON null name, u_2 is the one VIP,
            // and the board reads u_1:2000, u_2:1900, u_3:250, with the trailing commas cut by
            // TrimEnd.
            string name = i == 0 ? "null" : "\"Name" + (i + 1) + "\"";
            users += $"\"u_{i + 1}\":{{\"user_id\":\"u_{i + 1}\",\"vip_user\":{(i == 1 ? 1 : 0)},\"user_name\":{name},\"country_code\":\"US\"}},";
            board += $"\"u_{i + 1}\":{others[i]},";
        }
        if (own != null) board += $"\"u_{others.Length + 1}\":{own},";
        File.WriteAllText(file, "{\"users\":{" + users.TrimEnd(',') + "},\"boards\":{\"cnb_permanent_rank\":{" + board.TrimEnd(',') + "}}}");
        // Set only around the constructor. With no dataFile, ServerProcess leaves GAME_SERVER_DATA
        // to be inherited from this process, and clearing it afterwards keeps later servers off
        // this file.
        Environment.SetEnvironmentVariable("GAME_SERVER_DATA", file);
        var server = new ServerProcess();
        Environment.SetEnvironmentVariable("GAME_SERVER_DATA", null);
        return server;
    }

    /// <summary>
    /// Scores(12) gives 2000 down to 900 in steps of 100, so a best score of 250 ranks 13th.
    /// </summary>
    static int[] Scores(int n) => Enumerable.Range(0, n).Select(i => 2000 - i * 100).ToArray();

    static CNBRankView OpenRankView()
    {
        View<CNBRankEntryWidget>().GetComponent<Button>().onClick.Invoke();
        // More than one row is required because the pinned CurUserRankItem counts as one; one more
        // Step follows.
        Assert.True(Await(() => View<CNBRankView>() != null && View<CNBRankView>().GetComponentsInChildren<CNBRankViewItem>().Length > 1));
        Engine.Step();
        return View<CNBRankView>();
    }

    /// <summary>
    /// Only active Text children count, so the top two list rows give name and score alone, while
    /// rows[3] also gives its rank.
    /// </summary>
    static string[] Row(CNBRankViewItem row) => row.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
    static CNBRankViewItem Pin(CNBRankView view) => view.transform.Find("CurUserRankItem").GetComponent<CNBRankViewItem>();

    static LeaderBoardAPIOutput Board()
    {
        LeaderBoardAPIOutput got = null;
        // Errors are ignored, so a failed fetch shows up only as the Await timeout.
        Rank.FetchLeaderBoardInfo(b => got = b, e => { });
        Assert.True(Await(() => got != null));
        return got;
    }

    /// <summary>A round from the home screen scoring the given points, ended as the controller ends it when no revive is taken
    /// (GameOver is internal); returns the game-over screen once its rank rows are built.</summary>
    static BelmeRixOverResultView Round(int score)
    {
        WindowManager.GetView("HomeView/CNBHomeView").GetComponent<CNBHomeView>().EnterGame();
        Assert.True(RunUntil(() => View<CNBScoreView>()?.GetComponentInChildren<Text>().text == "0", 2));
        BelmeRixController.Instance.AddScore(score);
        // Invoked with false and null; if no non-public GameOver is found, GetMethod returns null
        // and this call throws.
        typeof(BelmeRixController).GetMethod("GameOver", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(BelmeRixController.Instance, new object[] { false, null });
        Assert.True(Await(() => View<CNBResultRankItem>() != null));
        return View<BelmeRixOverResultView>();
    }

    [Fact]
    public void TheRankEntryShowsTheRankFetchedAtStartAndStaysHiddenForNewPlayersAndOffline()
    {
        Player(250);
        using (Server(Scores(12), 250))
        {
            StartGame();
            // The player's 250 is seeded under the next id, so rank 13 comes from the fetch at
            // start alone.
            Assert.True(Await(() => TextOf("CNBRankEntryWidget") == "13"));
        }
        Assert.True(View<CNBRankEntryWidget>().gameObject.activeInHierarchy);

        Restart();
        // Dispose leaves GAME_SERVER_URL on the dead server's port, so this start gets no answer;
        // `?? false` counts a missing entry view as hidden.
        StartGame();
        Assert.False(View<CNBRankEntryWidget>()?.gameObject.activeInHierarchy ?? false);

        // Level 1 with no guide run is a new player, whose entry stays hidden even while a server
        // answers.
        BelmeRixData.Instance.GameLevel = 1;
        BelmeRixData.Instance.GameGuideTimes = 0;
        CNBPrefsHelper.Instance.SaveToDisk();
        Restart();
        using (Server(Scores(3))) StartGame();
        Assert.False(View<CNBRankEntryWidget>()?.gameObject.activeInHierarchy ?? false);
        AssertNoExceptions();
    }

    [Fact]
    public void TheRankGuideUploadsTheBestScoreAndItsButtonOpensTheRankView()
    {
        Player(250, guideSeen: false);
        using (Server(Scores(12)))
        {
            StartGame();
            foreach (var vip in Engine.RootObjects.SelectMany(r => r.GetComponentsInChildren<CNBSubscribeVIPView>())) Btn(vip, "BackBtn").onClick.Invoke();
            Assert.True(RunUntil(() => CNBTopWindow.Instance.CheckView("Rank/CNBRankGuideView"), 3));
            Assert.True(Rank.HasShowGuide);
            // The board was seeded without the player, so rank 13 shows the guide uploaded the
            // best score 250.
            Assert.True(Await(() => Board().user_rank == 13));
            Btn(View<CNBRankGuideView>(), "GoRankBtn").onClick.Invoke();
            Assert.True(Await(() => View<CNBRankView>() != null && Pin(View<CNBRankView>()).gameObject.activeSelf));
            Assert.False(CNBTopWindow.Instance.CheckView("Rank/CNBRankGuideView"));
            Assert.Equal(13, Rank.CurUserRank);
            // Index 1 is the name, so rank and score remain.
            Assert.Equal(new[] { "13", "250" }, Row(Pin(View<CNBRankView>())).Where((t, i) => i != 1));
        }
        AssertNoExceptions();
    }

    [Fact]
    public void TheRankViewListsTheTopPlayersInOrderPinsThePlayerAndBackReturnsHome()
    {
        Player(250);
        using (Server(Scores(12), 250))
        {
            StartGame();
            var view = OpenRankView();
            var rows = view.transform.Find("List").GetComponentsInChildren<CNBRankViewItem>();
            // u_1's null user_name is listed as Player_1. The first two rows show no rank text,
            // and the first uses the icon1 sprite instead.
            Assert.Equal(new[] { "Player_1", "2,000" }, Row(rows[0]));
            Assert.Equal(new[] { "Name2", "1,900" }, Row(rows[1]));
            Assert.Equal(new[] { "4", "Name4", "1,700" }, Row(rows[3]));
            Assert.Equal("cnb_rank_item_icon1", rows[0].transform.Find("RankIcon").GetComponent<Image>().sprite.name);
            Assert.Equal("cnb_rank_item_vipbg", rows[1].transform.Find("CountryBG").GetComponent<Image>().sprite.name);
            Assert.Equal(new[] { "13", "250" }, Row(Pin(view)).Where((t, i) => i != 1));

            Btn(view, "BackBtn").onClick.Invoke();
            Assert.True(RunUntil(() => View<CNBRankView>() == null, 3));
            Assert.NotNull(WindowManager.GetView("HomeView/CNBHomeView"));
        }
        AssertNoExceptions();
    }

    [Fact]
    public void ThePinHidesWhileThePlayersOwnRowIsInViewEvenAsTheLastRow()
    {
        Player(250);
        using (Server(Scores(9), 250))
        {
            StartGame();
            var view = OpenRankView();
            // Nine others plus the player make ten rows, with the player's row last, so the pin
            // stays off.
            Assert.Equal(10, view.transform.Find("List").GetComponentsInChildren<CNBRankViewItem>().Length);
            Assert.False(Pin(view).gameObject.activeSelf);
        }
        AssertNoExceptions();
    }

    [Fact]
    public void RenamingSendsTheTrimmedFilteredNameAndRefusesANameOfSpaces()
    {
        Player(250);
        using (Server(Scores(12), 250))
        {
            StartGame();
            var pin = Pin(OpenRankView());
            void Rename(string text)
            {
                Btn(pin, "EditBtn").onClick.Invoke();
                var input = pin.GetComponentInChildren<InputField>();
                input.text = text;
                // Setting text does not raise onEndEdit, so the event is invoked by hand with the
                // same text.
                input.onEndEdit.Invoke(text);
                Engine.Run(30);
            }
            Rename("  Cannon badword ");
            // Spaces at both ends are cut and the filtered word becomes asterisks; the board fetch
            // confirms the server received the same name.
            Assert.True(Await(() => Row(pin)[1] == "Cannon *******"));
            Assert.Equal("Cannon *******", Board().nearby_list.Single(e => e.rank == 13).user_name);

            Rename("   ");
            Assert.Equal("Cannon *******", Board().nearby_list.Single(e => e.rank == 13).user_name);
            Assert.Equal("Cannon *******", Row(pin)[1]);
        }
        AssertNoExceptions();
    }

    [Fact]
    public void ABetterRoundUploadsTheScoreAndTheGameOverScreenShowsTheClimbPastTheNearbyRowsSavedBeforeARestart()
    {
        Player(250);
        using (Server(Scores(12), 250))
        {
            StartGame();
            Btn(OpenRankView(), "BackBtn").onClick.Invoke();
            Assert.True(RunUntil(() => View<CNBRankView>() == null, 3));
            // Quitting and restarting after the rank view closed checks that the nearby rows
            // fetched then carry over into the game-over screen.
            Engine.Quit();
            Restart();
            StartGame();
            // 1550 falls between Name5's 1600 and Name6's 1500, so the player moves from 13 to 6
            // and Name6's row drops to 7.
            var over = Round(1550);
            // Each row's active texts are joined with spaces, and blank rows are dropped.
            var rows = over.GetComponentsInChildren<CNBResultRankItem>().Select(r => string.Join(" ", r.GetComponentsInChildren<Text>().Select(t => t.text))).Where(r => r.Length > 0);
            Assert.Equal(new[] { "4 Name4 1,700", "5 Name5 1,600", "6 Name6 1,500", "7 Name7 1,400", "11 Name11 1,000", "12 Name12 900" }, rows.Take(6));
            Assert.EndsWith("You 1,550", rows.Last());
            Assert.Equal("1,550", TextOf("RankScore"));
            var passed = over.GetComponentsInChildren<CNBResultRankItem>().First(r => r.userName.text == "Name6");
            Assert.True(RunUntil(() => passed.userRank.text == "7", 3));
            Assert.Equal(6, Rank.CurUserRank);
            Assert.Equal(4, Rank.ResultLeaderBoardNearbyList[0].rank);
            Assert.Equal(6, Board().user_rank);
            Assert.Equal(1550, BelmeRixData.Instance.BestScore);
        }
        AssertNoExceptions();
    }

    [Fact]
    public void TheGameOverClimbEndsOnTheNewRankPastTheOvertakenRowsOneByOne()
    {
        Player(1);
        // Own score 1 ranks 13th. A round of 3 passes the four tied scores of 2 at ranks 9 to 12
        // but not the 5 at rank 8, so the climb ends at 9.
        using (Server(new[] { 12, 11, 10, 9, 8, 7, 6, 5, 2, 2, 2, 2 }, 1))
        {
            StartGame();
            Btn(OpenRankView(), "BackBtn").onClick.Invoke();
            Assert.True(RunUntil(() => View<CNBRankView>() == null, 3));
            var climber = Round(3).GetComponentsInChildren<CNBResultRankItem>().Last();
            // Four seconds give the climb time to pass each overtaken row.
            Engine.RunSeconds(4);
            Assert.Equal("9", climber.userRank.text);
        }
        AssertNoExceptions();
    }
}
