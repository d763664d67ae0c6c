using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

/// <summary>
/// Starts the game: registers the scenes, loads the first one and runs frames at 60 per second of real time, taking
/// one command a line from standard input (see README).
/// </summary>
public static class Program
{
    static readonly ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
    static bool inputClosed;

    public static int Main(string[] args)
    {
        Debug.isDebugBuild = args.Contains("--development");
        if (!args.Contains("--offline")) ServerLauncher.EnsureRunning();
        Scenes.Register();
        SceneManager.LoadNow(Scenes.Loading);
        new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) commands.Enqueue(line);
            inputClosed = true;
        }) { IsBackground = true }.Start();

        var clock = Stopwatch.StartNew();
        long frame = 0;
        float waitUntil = 0;
        while (true)
        {
            while (Time.realtimeSinceStartup >= waitUntil && commands.TryDequeue(out var cmd))
            {
                float result;
                // As in Unity, an exception from a handler that a command reached is logged and the frames go on.
                try { result = Run(cmd.TrimStart().TrimEnd('\r')); } catch (Exception e) { Debug.LogException(e); result = 0; }
                // the player leaving the app: on a phone it goes to the background (OnApplicationPause) before it ends
                if (result < 0) { Engine.SendToAll("OnApplicationPause", true); Engine.Quit(); return 0; }
                waitUntil = Time.realtimeSinceStartup + result;
            }
            if (Engine.QuitRequested) { Engine.Quit(); return 0; }
            if (inputClosed && commands.IsEmpty && Time.realtimeSinceStartup >= waitUntil) { Engine.SendToAll("OnApplicationPause", true); Engine.Quit(); return 0; }
            Engine.Step();
            frame++;
            var ahead = frame * 1000 / 60 - clock.ElapsedMilliseconds;
            if (ahead > 0) Thread.Sleep((int)ahead);
        }
    }

    /// <summary>Runs one command; returns the seconds to wait before the next, or -1 to quit.</summary>
    public static float Run(string cmd)
    {
        if (cmd.Length == 0 || cmd.StartsWith("#")) return 0;
        var parts = cmd.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string Arg(int i) => parts.Length > i ? parts[i] : "";
        float F(int i) => float.Parse(Arg(i), CultureInfo.InvariantCulture);
        switch (parts[0])
        {
            case "wait": return F(1);
            case "quit": return -1;
            case "screen": Console.Out.Write(Screen()); Console.Out.Flush(); return 0;
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), Arg(1), true)); return 0;
            case "touch": Touch.Down(new Vector2(F(1), F(2))); return 0;
            case "drag": Touch.Move(new Vector2(F(1), F(2))); ToHeld<IDragHandler>((h, d) => h.OnDrag(d)); return 0;
            case "release": Touch.Up(); ToHeld<IPointerUpHandler>((h, d) => h.OnPointerUp(d)); held = null; return 0;
            case "press": Press(Arg(1)); return 0;
            // NAME WORDS: a click where NAME's text draws those words (NAME is then the first word)
            case "click": if (parts.Length > 2) ClickWords(Arg(1), Arg(2)); else Click(FindActive(Arg(1)), Arg(1)); return 0;
            // the text is the rest of the line after the name and one space, as typed (a name of spaces too)
            case "type": Type(Arg(1), cmd.Substring(Math.Min(cmd.Length, cmd.IndexOf(Arg(1), 4, StringComparison.Ordinal) + Arg(1).Length + 1))); return 0;
            default: Console.Out.WriteLine("unknown command: " + cmd); return 0;
        }
    }

    static IEnumerable<GameObject> ActiveObjects() =>
        Engine.RootObjects.Where(r => r.activeInHierarchy).SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject);

    /// <summary>An active object by name, or by the end of its path ("Parent/Child"), the topmost one first; "NAME#i" takes the i-th match in screen order.</summary>
    static GameObject FindActive(string name)
    {
        string Path(GameObject g) { var s = g.name; for (var t = g.transform.parent; t != null; t = t.parent) s = t.name + "/" + s; return s; }
        int h = name.LastIndexOf('#'), n = -1;
        if (h > 0 && int.TryParse(name.Substring(h + 1), out n)) name = name.Substring(0, h);
        var found = ActiveObjects().Where(g => g.name == name || Path(g).EndsWith("/" + name)).ToList();
        if (found.Count == 0) Console.Out.WriteLine("no active object: " + name);
        return n >= 0 ? found.ElementAtOrDefault(n) : found.LastOrDefault();
    }

    static void ClickWords(string name, string words)
    {
        var text = FindActive(name)?.GetComponentInChildren<Text>();
        int at = text == null ? -1 : text.drawnText.IndexOf(words, StringComparison.Ordinal);
        if (at < 0) { Console.Out.WriteLine("no words \"" + words + "\" on " + name); return; }
        var c = text.cachedTextGenerator.characters[at + words.Length / 2];
        Input.mousePosition = ScreenPoint(text.transform, new Vector3(c.cursorPos.x + c.charWidth / 2, c.cursorPos.y - text.fontSize / 2f), out var cam);
        Click(text.gameObject, name, cam);
    }

    /// <summary>Where a point of an object's rect stands on screen, and the camera of its canvas (none for an overlay).</summary>
    static Vector3 ScreenPoint(Transform t, Vector3 local, out Camera cam)
    {
        var canvas = t.GetComponentInParent<Canvas>();
        cam = canvas != null && canvas.renderMode == RenderMode.ScreenSpaceCamera ? canvas.worldCamera : null;
        var world = t.TransformPoint(local);
        return cam != null ? cam.WorldToScreenPoint(world) : world;
    }

    // the object that a pressed finger holds, and the camera of its canvas
    static GameObject held;
    static Camera heldCamera;

    static PointerEventData Pointer(Camera cam) => new PointerEventData(EventSystem.current) { position = Input.mousePosition, pressEventCamera = cam };

    static void ToHeld<T>(Action<T, PointerEventData> call)
    {
        if (held != null) foreach (var h in held.GetComponents<Component>().OfType<T>()) call(h, Pointer(heldCamera));
    }

    /// <summary>The finger goes down on the object (or the nearest parent that takes it) and stays there until release.</summary>
    static void Press(string name)
    {
        for (var t = FindActive(name)?.transform; t != null; t = t.parent)
        {
            if (!t.GetComponents<Component>().OfType<IPointerDownHandler>().Any()) continue;
            Input.mousePosition = ScreenPoint(t, Vector3.zero, out heldCamera);
            held = t.gameObject;
            ToHeld<IPointerDownHandler>((h, d) => h.OnPointerDown(d));
            Console.Out.WriteLine("pressed " + t.name);
            return;
        }
        Console.Out.WriteLine("nothing to press on " + name);
    }

    static void Click(GameObject go, string name, Camera cam = null)
    {
        if (go == null) return;
        var data = Pointer(cam);
        for (var t = go.transform; t != null; t = t.parent)
        {
            var comps = t.GetComponents<Component>();
            var down = comps.OfType<IPointerDownHandler>().ToList();
            var up = comps.OfType<IPointerUpHandler>().ToList();
            var click = comps.OfType<IPointerClickHandler>().ToList();
            if (down.Count + up.Count + click.Count == 0) continue;
            foreach (var h in down) h.OnPointerDown(data);
            foreach (var h in up) h.OnPointerUp(data);
            foreach (var h in click) h.OnPointerClick(data);
            Console.Out.WriteLine("clicked " + t.name);
            return;
        }
        Console.Out.WriteLine("nothing to click on " + name);
    }

    static void Type(string name, string text)
    {
        var field = FindActive(name)?.GetComponentInChildren<InputField>();
        if (field == null) { Console.Out.WriteLine("no input field: " + name); return; }
        field.text = text;
        field.onEndEdit.Invoke(text);
    }

    /// <summary>The renderer's stand-in: the active UI tree with each Text's text, Image sprite and Button state, and where each 2D body stands.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        foreach (var root in Engine.RootObjects.Where(r => r.activeInHierarchy)) Print(root.transform, 0, sb);
        return sb.ToString();
    }

    static bool Print(Transform t, int depth, StringBuilder sb)
    {
        var line = new StringBuilder();
        var collider = t.GetComponent<Collider2D>();
        if ((collider != null || t.GetComponent<Rigidbody2D>() != null) && Camera.main is Camera cam)
        {
            // the centre in the pixels that touch and drag take, as the camera that sees the round shows it
            var centre = collider != null ? t.TransformPoint(collider.offset) : t.position;
            var p = cam.WorldToScreenPoint(centre);
            line.Append(" @" + Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y));
            if (collider is CircleCollider2D circle)
                line.Append(" r" + Mathf.RoundToInt(cam.WorldToScreenPoint(centre + Vector3.right * circle.radius * t.lossyScale.x).x - p.x));
        }
        var text = t.GetComponent<Text>();
        if (text != null && text.enabled) line.Append(" \"" + text.text?.Replace("\n", "\\n") + "\"");
        var image = t.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null) line.Append(" <" + image.sprite.name + ">");
        var button = t.GetComponent<Button>();
        if (button != null) line.Append(button.interactable ? " [button]" : " [button disabled]");
        var toggle = t.GetComponent<Toggle>();
        if (toggle != null) line.Append(toggle.isOn ? " [on]" : " [off]");
        var input = t.GetComponent<InputField>();
        if (input != null) line.Append(" [input \"" + input.text + "\"]");
        var children = new StringBuilder();
        foreach (Transform c in t) if (c.gameObject.activeSelf) Print(c, depth + 1, children);
        if (line.Length == 0 && children.Length == 0) return false;
        sb.Append(new string(' ', depth * 2)).Append(t.name).Append(line).Append('\n').Append(children);
        return true;
    }
}
