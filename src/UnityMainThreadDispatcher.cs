using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs queued actions on the main thread in Update. Instance makes the kept object on first use,
/// so it is first asked for on the main thread.
/// </summary>
public class UnityMainThreadDispatcher : MonoBehaviour
{
    private static UnityMainThreadDispatcher _instance;
    private readonly Queue<Action> _queue = new Queue<Action>();

    public static UnityMainThreadDispatcher Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("UnityMainThreadDispatcher");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<UnityMainThreadDispatcher>();
            }
            return _instance;
        }
    }

    public void Enqueue(Action action)
    {
        lock (_queue) _queue.Enqueue(action);
    }

    void Update()
    {
        while (true)
        {
            Action action;
            lock (_queue)
            {
                if (_queue.Count == 0)
                    return;
                action = _queue.Dequeue();
            }
            action();
        }
    }
}
