// Stand-in for Unity's player loop: a headless, deterministic frame loop (Engine), life-cycle messages, coroutines and
// Invoke, found by name on private methods too; an exception in any of them is logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        /// <summary>The scene's root objects, in order.</summary>
        public static GameObject[] RootObjects => Roots.ToArray();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static bool CreatingAssets;
        static float fixedAccum;
        /// <summary>Physics step run after each FixedUpdate (set by the physics stand-in).</summary>
        public static Action PhysicsStep;
        /// <summary>Called at the start of each frame, before any script runs (the host feeds input here).</summary>
        public static event Action BeforeFrame;
        public static bool QuitRequested { get; internal set; }

        class InvokeEntry { public MonoBehaviour Owner; public string Method; public float At, Repeat; }

        public static void Reset()
        {
            foreach (var r in Roots.OrderBy(r => r.dontDestroy).ToArray()) DestroyNow(r);
            Roots.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            Time.ResetClocks(); fixedAccum = 0; QuitRequested = false; Random.InitState(1234);
            PlayerPrefs.Reload(); Resources.ClearCache(); Input.ResetState();
            SceneManagement.SceneManager.Reset();
        }

        public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }
        public static void RunSeconds(float seconds) => Run(Mathf.CeilToInt(seconds / FrameTime));

        public static void Step()
        {
            Time.Advance(FrameTime);
            BeforeFrame?.Invoke();
            RunStarts();
            fixedAccum += Time.deltaTime;
            while (fixedAccum >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccum -= Time.fixedDeltaTime; Time.BeginFixed();
                Each("FixedUpdate");
                try { PhysicsStep?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
                Time.EndFixed();
                RunCoroutines(Phase.Fixed);
            }
            RunStarts();
            Each("Update");
            RunInvokes();
            RunCoroutines(Phase.Update);
            Each("LateUpdate");
            Canvas.ForceUpdateCanvases();
            RunCoroutines(Phase.EndOfFrame);
            Input.EndFrame();
            foreach (var p in pendingDestroy.ToArray())
                if (p.Value <= Time.time) { pendingDestroy.Remove(p); DestroyNow(p.Key); }
            SceneManagement.SceneManager.ProcessPending();
        }

        /// <summary>Sends a message (OnApplicationPause, OnApplicationFocus, OnApplicationQuit) to every live script.</summary>
        public static void SendToAll(string message, object arg = null)
        {
            foreach (var b in behaviours.ToArray()) if (!b.destroyed && b is MonoBehaviour mb) Messages.Send(mb, message, arg, false);
        }
        /// <summary>What Unity does when the application quits: OnApplicationQuit everywhere, every object destroyed (OnDisable,
        /// OnDestroy; the scene's before the kept ones), then PlayerPrefs saved.</summary>
        public static void Quit() { SendToAll("OnApplicationQuit"); foreach (var r in Roots.OrderBy(r => r.dontDestroy).ToArray()) DestroyNow(r); PlayerPrefs.Save(); }

        static void RunStarts()
        {
            foreach (var b in behaviours.ToArray())
                if (!b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy && b.awoken)
                { b.started = true; if (b is MonoBehaviour mb) Messages.Send(mb, "Start", null, false); }
        }
        static void Each(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy && b is MonoBehaviour mb) Messages.Send(mb, message, null, false);
        }

        internal static void Register(Behaviour b)
        {
            behaviours.Add(b);
            if (b.gameObject.activeInHierarchy) Activate(b);
        }
        static void Activate(Behaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken) { b.awoken = true; if (b is MonoBehaviour mb) Messages.Send(mb, "Awake", null, false); }
            if (!b.destroyed && b.enabled && !b.onEnableCalled && b.gameObject.activeInHierarchy) { b.onEnableCalled = true; if (b is MonoBehaviour mb2) Messages.Send(mb2, "OnEnable", null, false); }
        }
        static void Deactivate(Behaviour b)
        {
            if (b.onEnableCalled) { b.onEnableCalled = false; if (b is MonoBehaviour mb) Messages.Send(mb, "OnDisable", null, false); }
        }
        internal static void EnabledChanged(Behaviour b) { if (b.enabled) Activate(b); else Deactivate(b); }
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (var t in go.transform.SelfAndDescendants().ToArray())
            {
                if (nowActive && !t.gameObject.activeInHierarchy) continue;
                foreach (var c in t.gameObject.components.ToArray())
                    if (c is Behaviour b && !b.destroyed)
                    {
                        if (nowActive) Activate(b);
                        else { Deactivate(b); if (b is MonoBehaviour mb) StopCoroutines(mb, x => true); }
                    }
            }
        }

        internal static void ScheduleDestroy(Object o, float t)
        {
            if (pendingDestroy.Any(p => ReferenceEquals(p.Key, o))) return;
            pendingDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t));
        }
        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            if (o is GameObject go)
            {
                var all = go.transform.SelfAndDescendants().ToArray();
                foreach (var t in all) foreach (var c in t.gameObject.components.ToArray()) if (c is Behaviour b) Deactivate(b);
                foreach (var t in all) foreach (var c in t.gameObject.components.ToArray()) DestroyComponent(c, false);
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                go.transform.parentT = null; Roots.Remove(go);
                foreach (var t in all) { t.gameObject.destroyed = true; t.destroyed = true; Roots.Remove(t.gameObject); }
            }
            else if (o is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
                if (c is Behaviour b) Deactivate(b);
                DestroyComponent(c, true);
            }
            else o.destroyed = true;
        }
        static void DestroyComponent(Component c, bool remove)
        {
            if (c is Behaviour b)
            {
                if (b.awoken && b is MonoBehaviour mb) { Messages.Send(mb, "OnDestroy", null, false); StopCoroutines(mb, x => true); invokes.RemoveAll(i => i.Owner == mb); }
                behaviours.Remove(b);
            }
            if (c is Transform) return;
            c.destroyed = true;
            if (remove) c.gameObject.components.Remove(c);
        }

        // Coroutines
        internal enum Phase { Fixed, Update, EndOfFrame }
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            { Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!"); return null; }
            var co = new Coroutine { Owner = owner, Routine = routine, MethodName = method };
            co.Stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.Owner == owner && which(c)).ToArray()) { c.Done = true; coroutines.Remove(c); }
        }
        static void RunCoroutines(Phase phase)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.Done) continue;
                if (Object.IsNull(co.Owner) || !co.Owner.gameObject.activeInHierarchy) { co.Done = true; coroutines.Remove(co); continue; }
                if (Ready(co, phase)) Advance(co);
            }
        }
        static bool Ready(Coroutine co, Phase phase)
        {
            var w = co.Waiting;
            switch (w)
            {
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case WaitForFixedUpdate _: return phase == Phase.Fixed;
            }
            if (phase != Phase.Update || Time.frameCount <= co.YieldFrame) return false;
            switch (w)
            {
                case null: return true;
                case WaitForSeconds s: return Time.time >= co.ResumeAt - 1e-5f;
                case WaitForSecondsRealtime r: return Time.realtimeSinceStartup >= co.ResumeAt - 1e-5f;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine c: return c.Done;
                case AsyncOperation a: return a.isDone;
                default: return true;
            }
        }
        static void Advance(Coroutine co)
        {
            while (true)
            {
                var top = co.Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.Done) return;
                if (!moved)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested) { co.Stack.Push(nested); continue; }
                co.Waiting = cur; co.YieldFrame = Time.frameCount;
                if (cur is WaitForSeconds ws) co.ResumeAt = Time.time + ws.seconds;
                else if (cur is WaitForSecondsRealtime wr) co.ResumeAt = Time.realtimeSinceStartup + wr.waitTime;
                return;
            }
        }
        static void Finish(Coroutine co) { co.Done = true; coroutines.Remove(co); }

        // Invoke
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
            invokes.Add(new InvokeEntry { Owner = owner, Method = method, At = Time.time + time, Repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour owner, string method) => invokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method));
        internal static bool IsInvoking(MonoBehaviour owner, string method) => invokes.Any(i => i.Owner == owner && (method == null || i.Method == method));
        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || i.At > Time.time + 1e-5f) continue;
                if (Object.IsNull(i.Owner)) { invokes.Remove(i); continue; }
                if (i.Repeat > 0) i.At += i.Repeat; else invokes.Remove(i);
                if (!i.Owner.isActiveAndEnabled && i.Repeat > 0) continue;
                Messages.Send(i.Owner, i.Method, null, false);
            }
        }
    }

    /// <summary>Finds and calls script messages by name, private ones and those of base classes too.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
        static MethodInfo[] Find(Type t, string name)
        {
            if (cache.TryGetValue((t, name), out var m)) return m;
            var list = new List<MethodInfo>();
            for (var x = t; x != null && x != typeof(MonoBehaviour); x = x.BaseType)
                list.AddRange(x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(mi => mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition && !list.Any(l => l.GetBaseDefinition() == mi.GetBaseDefinition())));
            return cache[(t, name)] = list.ToArray();
        }
        internal static object Call(MonoBehaviour target, string name, object arg, out bool found)
        {
            found = false;
            var ms = Find(target.GetType(), name);
            var m = ms.FirstOrDefault(x => x.GetParameters().Length == (arg == null ? 0 : 1) && (arg == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                ?? ms.FirstOrDefault(x => x.GetParameters().Length == 1 && (arg == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) return null;
            found = true;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
        /// <summary>Calls the message; a returned IEnumerator runs as a coroutine (Start, collision messages).</summary>
        internal static bool Send(MonoBehaviour target, string name, object arg, bool any)
        {
            var r = Call(target, name, arg, out bool found);
            // A message whose method returns an IEnumerator runs as a coroutine here whatever the
            // message is, Update and Awake included; Unity does this only for Start and some event
            // messages, and reports an error for a coroutine Update.
            if (r is IEnumerator e && !target.destroyed) Engine.StartCoroutine(target, e, null);
            return found;
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner; internal IEnumerator Routine; internal string MethodName;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Waiting; internal int YieldFrame; internal float ResumeAt; internal bool Done;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        float until = -1;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting { get { if (until < 0) until = Time.realtimeSinceStartup + waitTime; if (Time.realtimeSinceStartup < until) return true; until = -1; return false; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction { readonly Func<bool> p; public WaitUntil(Func<bool> predicate) { p = predicate; } public override bool keepWaiting => !p(); }
    public sealed class WaitWhile : CustomYieldInstruction { readonly Func<bool> p; public WaitWhile(Func<bool> predicate) { p = predicate; } public override bool keepWaiting => p(); }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
        public float progress => isDone ? 1 : 0;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        /// <summary>
        /// Subscribing calls the handler at once, even while isDone is false, and the handler is
        /// not kept, so removing it does nothing; Unity calls it when the operation completes, or
        /// at once only if it has already completed.
        /// </summary>
        public event Action<AsyncOperation> completed { add { value(this); } remove { } }
    }

    public static class Time
    {
        static bool inFixed;
        static float dt, udt;
        public static float timeScale { get; set; } = 1;
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float unscaledDeltaTime => udt;
        /// <summary>
        /// Returns the plain frame delta with no smoothing, unlike Unity.
        /// </summary>
        public static float smoothDeltaTime => dt;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        /// <summary>
        /// Stored only: nothing here reads it, so deltaTime is never capped and the fixed-step loop
        /// in Step is not limited by it; in Unity it caps deltaTime.
        /// </summary>
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float time { get; private set; }
        public static float fixedTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad => time - levelLoadTime;
        public static int frameCount { get; private set; }
        static float levelLoadTime;
        internal static void ResetClocks() { dt = udt = time = fixedTime = unscaledTime = realtimeSinceStartup = levelLoadTime = 0; frameCount = 0; timeScale = 1; fixedDeltaTime = 0.02f; }
        /// <summary>
        /// Every clock, realtimeSinceStartup included, moves by the fixed frame time of each Step
        /// rather than by wall-clock time, unlike Unity, where realtimeSinceStartup is real elapsed
        /// time.
        /// </summary>
        internal static void Advance(float frame) { frameCount++; udt = frame; dt = frame * timeScale; time += dt; unscaledTime += frame; realtimeSinceStartup += frame; }
        internal static void BeginFixed() { inFixed = true; fixedTime += fixedDeltaTime; }
        internal static void EndFixed() { inFixed = false; }
        internal static void LevelLoaded() { levelLoadTime = time; }
    }
}
