using System;
using UnityEngine;

/// <summary>
/// Runs queued actions on the main thread, through Loom's queue. Instance makes the kept object on
/// first use, so it is first asked for on the main thread.
/// </summary>
public class UnityMainThreadDispatcher : MonoBehaviour
{
    private static UnityMainThreadDispatcher _instance;

    public static UnityMainThreadDispatcher Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("UnityMainThreadDispatcher");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<UnityMainThreadDispatcher>();
                Loom.Initialize();
            }
            return _instance;
        }
    }

    public void Enqueue(Action action)
    {
        Loom.QueueOnMainThread(action);
    }
}
