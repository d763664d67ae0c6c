using System;
using System.Linq;
using System.Reflection;
using System.Net.Http;
using System.Text.Json.Nodes;
using CNBData;
using Facebook.Unity;
using GiftClient;
using NativeBridge;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AnalyticsTests : GameTest
{
    public AnalyticsTests()
    {
        // Taken under the same lock the asserts use when they read the messages.
        lock (NativeDevice.Messages) NativeDevice.Messages.Clear();
        FB.LoggedEvents.Clear(); Umeng.GA.Calls.Clear();
        // Restart() misses these: the ad stand-in's events and the ads' own closed-generic singleton, as a new program has none.
        foreach (var f in typeof(AdColony.Ads).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType))) f.SetValue(null, null);
        typeof(GiftUnityAdsHelper.Singleton<GiftVideoAds.ZFRewardVideoManager>).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    static void ClickButton(string name) => Find(name).GetComponent<Button>().onClick.Invoke();

    /// <summary>
    /// Blocks on the GET; a route missing from the JSON gives an empty array, so Events returns no
    /// names rather than throwing.
    /// </summary>
    static JsonArray Batches(ServerProcess server, string route) =>
        JsonNode.Parse(new HttpClient().GetStringAsync("http://127.0.0.1:" + server.Port + "/analytics").Result)[route]?.AsArray() ?? new JsonArray();

    /// <summary>
    /// Batches are flattened in order, so names from an earlier batch come before those from a
    /// later one.
    /// </summary>
    static string[] Events(ServerProcess server, string route) =>
        Batches(server, route).SelectMany(b => b["events"].AsArray()).Select(e => (string)e["event_name"]).ToArray();

    /// <summary>Runs until the server holds the named behaviour event (a scheduler pass comes every ~31 s).</summary>
    static bool ServerGets(ServerProcess server, string eventName) =>
        RunUntil(() => Time.frameCount % 30 == 0 && Events(server, "in-app-behavior").Contains(eventName), 40);

    /// <summary>From the home screen: the start button, then no shot until the bricks reach the cannon.</summary>
    static void StartRoundAndDie()
    {
        BelmeRixData.Instance.GameGuideTimes = 2;
        ClickButton("EnterGame");
        // Either view counts as lost, since the round may end with the revive offer or go straight
        // to the result.
        Assert.True(RunUntil(() => Find("CNBContinueView(Clone)") != null || Find("BelmeRixOverResultView(Clone)") != null, 40), "the round was never lost");
        Engine.Run(2);
    }

    /// <summary>The round ends (the revive countdown runs out) and the result view's tap leads home.</summary>
    static void LoseAndGoHome()
    {
        Assert.True(RunUntil(() => Find("BelmeRixOverResultView(Clone)") != null, 15), "no result view");
        Engine.Run(2);
        ClickButton("ContinueBtn");
        Assert.True(RunUntil(() => Find("BelmeRixOverResultView(Clone)") == null && Find("CNBHomeView(Clone)") != null, 10), "not back home");
    }

    [Fact]
    public void ALostRoundReachesTheBackEndsAndTheServer()
    {
        using (var server = new ServerProcess())
        {
            StartGame();
            StartRoundAndDie();
            LoseAndGoHome();
            lock (NativeDevice.Messages)
                Assert.Equal(new[] { "start", "die", "fail" }, NativeDevice.Messages.Where(m => m.Message == "unity_log_event" && m.Data.Contains("\"play_game\""))
                    .Select(m => (string)JsonNode.Parse(m.Data)["value"]));
            Assert.Contains(Umeng.GA.Calls, c => c.StartsWith("Event(play_game"));
            Assert.Contains("FailLevel(cnb_level_1)", Umeng.GA.Calls);
            Assert.True(ServerGets(server, "fail_level"), "no fail_level at the server");
            // Exactly these two, in this order: fail_level is not sent twice.
            Assert.Equal(new[] { "start_level", "fail_level" }, Events(server, "in-app-behavior"));
            var batch = Batches(server, "in-app-behavior")[0];
            Assert.Equal(GiftUserInfoCache.Instance.CurrentUser.user_id, (string)batch["customer_user_id"]);
            // The second event of the first batch, fail_level, carries the level as "normal_1",
            // while Umeng's call names it cnb_level_1.
            Assert.Equal("normal_1", (string)batch["events"][1]["level"]);
            Assert.False(string.IsNullOrEmpty((string)batch["ad_sdk_version"]));
        }
        AssertNoExceptions();
    }

    [Fact]
    public void AWatchedReviveVideoIsAFacebookMilestoneAndAnAdImpression()
    {
        using (var server = new ServerProcess())
        {
            StartGame();
            StartRoundAndDie();
            ClickButton("VideoBtn");
            // The wait's result is not asserted; the equality below fails anyway if the event
            // never came.
            RunUntil(() => FB.LoggedEvents.Count > 0, 10);
            Assert.Equal(new[] { "watch_video_1" }, FB.LoggedEvents);
            Assert.True(RunUntil(() => Time.frameCount % 30 == 0 && Events(server, "in-app-monetization").Contains("video_imp"), 40), "no video_imp at the server");
        }
        AssertNoExceptions();
    }

    [Fact]
    public void WithTheServerDownTheRoundsEventsAreKeptAndSentOnTheNextStart()
    {
        StartGame();
        StartRoundAndDie();
        LoseAndGoHome();
        // Running 32 s passes a scheduler pass with no server to take the batch; the pause and
        // quit then leave the events saved in PlayerPrefs, which the assert after Restart reads.
        Engine.RunSeconds(32);
        Engine.SendToAll("OnApplicationPause", true);
        Engine.Run(10);
        Engine.Quit();
        Restart();
        Assert.Contains("fail_level", PlayerPrefs.GetString("XiEventSystem.XiBehaviorEventModel_Local_Saved_Events_Key_V2"));
        using (var server = new ServerProcess())
        {
            StartGame();
            // The saved batch arrives after the next start, and the route holds only these two
            // events.
            Assert.True(ServerGets(server, "fail_level"), "the kept batch was not sent");
            Assert.Equal(new[] { "start_level", "fail_level" }, Events(server, "in-app-behavior"));
        }
        AssertNoExceptions();
    }
}
