using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CNBData;
using UnityEngine;

/// <summary>
/// Base of the tests: each test gets its own PlayerPrefs folder and a fresh engine; Restart() does what a new start
/// of the program does (objects gone, PlayerPrefs read again from disk, the game's static state cleared).
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "cnb-test-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> Errors = new List<string>();
    static readonly Assembly game = typeof(CSVLoader).Assembly;
    static readonly Dictionary<FieldInfo, object> initial = new Dictionary<FieldInfo, object>();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        ServerProcess.PointAtNothing();
        Restart();
        Application.logMessageReceived += OnLog;
        Engine.BeforeFrame += AwaitServer;
    }

    /// <summary>Before each frame the server's answers are awaited, so that game time does not outrun them.</summary>
    static void AwaitServer() => System.Threading.SpinWait.SpinUntil(() => BestHTTP.HTTPRequest.InFlight == 0, 5000);

    void OnLog(string condition, string stack, LogType type)
    {
        if (type == LogType.Exception) Errors.Add(condition);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Engine.BeforeFrame -= AwaitServer;
        Engine.Reset();
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }

    protected static void Restart()
    {
        Engine.Reset();
        foreach (var t in StaticTypes())
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsLiteral || f.IsInitOnly) continue;
                var v = f.GetValue(null);
                if (f.FieldType.IsValueType || f.FieldType == typeof(string))
                {
                    // numbers, flags and strings go back to what they were when the program first started
                    if (initial.TryGetValue(f, out var first)) f.SetValue(null, first); else initial[f] = v;
                }
                else if (v is IDictionary d) d.Clear();
                else if (v is IList l && !l.IsFixedSize) l.Clear();
                else if (v is UnityEngine.Object || v is Delegate || f.FieldType.Assembly == game) f.SetValue(null, null);
            }
        // the ad service stand-in lives as long as the process: its handlers, queued callbacks and set-up go too
        foreach (var f in typeof(AdColony.Ads).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
        {
            var v = f.GetValue(null);
            if (v is IList l) l.Clear(); else f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        }
    }

    static IEnumerable<Type> StaticTypes()
    {
        var types = new HashSet<Type>();
        var closed = game.GetTypes().Where(t => !t.ContainsGenericParameters).ToList();
        foreach (var t in closed)
            for (var x = t; x != null && x.Assembly == game; x = x.BaseType) types.Add(x);
        // a singleton of a class that does not derive from it (Singleton<ZFRewardVideoManager>) holds its instance too
        foreach (var g in game.GetTypes().Where(g => g.IsGenericTypeDefinition && g.GetGenericArguments().Length == 1 && g.GetFields(BindingFlags.Static | BindingFlags.NonPublic).Length > 0))
            foreach (var t in closed.Where(t => t.IsClass))
                try { types.Add(g.MakeGenericType(t)); } catch (ArgumentException) { }
        return types;
    }

    /// <summary>Starts the program as the host does (the loading scene, then CNB_Main) and runs frames until the home view is open.</summary>
    protected static void StartGame()
    {
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadNow(Scenes.Loading);
        Xunit.Assert.True(RunUntil(() => WindowManager.GetView("HomeView/CNBHomeView") != null, 30), "the home view never opened");
        Engine.Run(60);
    }

    /// <summary>A player past the guides, at the given level and diamonds, starts the program.</summary>
    protected static void StartPlayer(int level, int diamonds = 0)
    {
        BelmeRixData.Instance.GameLevel = level;
        BelmeRixData.Instance.GameGuideTimes = 2;
        CNBDataMananger.Instance.Diamond = diamonds;
        CNBPrefsHelper.Instance.SaveToDisk();
        Restart();
        StartGame();
    }

    /// <summary>The first component of that type in the scene, active or not.</summary>
    protected static T View<T>() where T : Component => Engine.RootObjects.SelectMany(r => r.GetComponentsInChildren<T>()).FirstOrDefault();

    /// <summary>The named button under a view.</summary>
    protected static UnityEngine.UI.Button Btn(Component under, string name) => under.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.name == name);

    /// <summary>The last active object of that name.</summary>
    protected static GameObject Find(string name) =>
        Engine.RootObjects.Where(r => r.activeInHierarchy).SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).LastOrDefault(g => g.name == name);

    /// <summary>Clicks the named active object as the player does: its Button and click listeners.</summary>
    protected static void Click(string name)
    {
        var go = Find(name);
        Xunit.Assert.True(go != null, "no active " + name);
        foreach (var h in go.GetComponents<Component>().OfType<UnityEngine.EventSystems.IPointerClickHandler>()) h.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
        Engine.Run(2);
    }

    /// <summary>The text of the first active Text under the named active object.</summary>
    protected static string TextOf(string name) =>
        Engine.RootObjects.SelectMany(r => r.GetComponentsInChildren<Transform>()).FirstOrDefault(t => t.name == name)
            ?.GetComponentInChildren<UnityEngine.UI.Text>()?.text;

    /// <summary>Runs frames until the condition holds, at most the given seconds of game time.</summary>
    protected static bool RunUntil(Func<bool> condition, float seconds = 10)
    {
        for (int i = 0; i < seconds * 60; i++) { if (condition()) return true; Engine.Step(); }
        return condition();
    }

    protected void AssertNoExceptions() => Xunit.Assert.True(Errors.Count == 0, string.Join("\n", Errors));
}
