/*
 * Tests the game's calls to the local ServerProcess: the server's time reaching the daily
 * functions, a score upload coming back ranked, scores kept in a server file across a restart, and
 * failure callbacks once the server is stopped. DailyClock reads CNBDailyFunctionDataManager's
 * private currentTime by reflection, where default(DateTime) means no server time arrived.
 */
using System;
using System.IO;
using System.Reflection;
using CNBData;
using CNBRank;
using GiftClient;
using Xunit;

public class ClientTests : GameTest
{
    static DateTime DailyClock() =>
        (DateTime)typeof(CNBDailyFunctionDataManager).GetField("currentTime", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(CNBDailyFunctionDataManager.Instance);

    [Fact]
    public void TheServerTimeReachesTheDailyFunctionsAndAnUploadedScoreComesBackRanked()
    {
        using (new ServerProcess())
        {
            StartGame();
            // The daily clock must lie within 5 minutes of UTC now shifted by the user's timezone
            // hours; a timezone of 8 gives UTC + 8 h.
            Assert.True(Math.Abs((DailyClock() - DateTime.UtcNow.AddHours(GiftUserInfoCache.Instance.CurrentUser.timezone)).TotalMinutes) < 5);

            bool uploaded = false;
            CNBRankManager.Instance.UpdateUserScore(12345, ok => uploaded = true, fail => { });
            Assert.True(RunUntil(() => uploaded));
            LeaderBoardAPIOutput board = null;
            CNBRankManager.Instance.FetchLeaderBoardInfo(ok => board = ok, fail => { });
            Assert.True(RunUntil(() => board != null));
            // The only uploaded score ranks first, and its number comes back as the string
            // "12345".
            Assert.Equal(1, board.user_rank);
            Assert.Equal("12345", board.top_list[0].score_number_part);
        }
        AssertNoExceptions();
    }

    [Fact]
    public void AStoppedServerKeepsItsScoresInItsFileForTheNextStart()
    {
        // The same file is passed to both servers, so the second one starts with the scores the
        // first one wrote.
        var file = Path.Combine(Directory.CreateDirectory(DataDir).FullName, "server.json");
        using (new ServerProcess(file))
        {
            StartGame();
            bool uploaded = false;
            CNBRankManager.Instance.UpdateUserScore(12345, ok => uploaded = true, fail => { });
            Assert.True(RunUntil(() => uploaded));
        }
        Restart();
        using (new ServerProcess(file))
        {
            StartGame();
            LeaderBoardAPIOutput board = null;
            CNBRankManager.Instance.FetchLeaderBoardInfo(ok => board = ok, fail => { });
            Assert.True(RunUntil(() => board != null));
            Assert.Equal("12345", board.top_list[0].score_number_part);
        }
        AssertNoExceptions();
    }

    [Fact]
    public void WithTheServerStoppedTheCallsFailAndTheCallersFallBack()
    {
        using (new ServerProcess())
        {
            StartGame();
        }
        // -1 marks that no failure has come yet; the fetch runs after the server block has
        // disposed the server.
        int failCode = -1;
        CNBRankManager.Instance.FetchLeaderBoardInfo(ok => { }, fail => failCode = fail.code);
        Assert.True(RunUntil(() => failCode >= 0));

        Restart();
        StartGame();
        // After a restart with no server, no server time reaches the daily clock and it stays at
        // its default.
        Assert.Equal(default(DateTime), DailyClock());
        AssertNoExceptions();
    }
}
