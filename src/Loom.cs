using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Runs work on pool threads and hands actions back to the main thread, where Update runs them in
/// the order they were queued.
/// </summary>
public class Loom : MonoBehaviour
{
    private static Loom _current;
    private static readonly Queue<Action> _actions = new Queue<Action>();

    /// <summary>
    /// Call on the main thread; makes the kept "Loom" object once.
    /// </summary>
    public static void Initialize()
    {
        if (_current != null)
            return;
        lock (_actions) _actions.Clear();
        GameObject go = new GameObject("Loom");
        DontDestroyOnLoad(go);
        _current = go.AddComponent<Loom>();
    }

    public static void QueueOnMainThread(Action action)
    {
        lock (_actions) _actions.Enqueue(action);
    }

    /// <summary>
    /// An exception on the pool thread is logged, as Unity does, instead of ending the process.
    /// </summary>
    public static void RunAsync(Action action)
    {
        ThreadPool.QueueUserWorkItem(_ =>
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        });
    }

    void Update()
    {
        while (true)
        {
            Action action;
            lock (_actions)
            {
                if (_actions.Count == 0)
                    return;
                action = _actions.Dequeue();
            }
            action();
        }
    }
}
