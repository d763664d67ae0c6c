using System;
using UnityEngine;

namespace GiftUnityAdsHelper
{
    /// <summary>
    /// Runs the ad SDKs' callbacks on the main thread, through Loom's queue.
    /// </summary>
    public class GiftUnityAdsMainThreadDispatcher : MonoBehaviour
    {
        void Awake()
        {
            Loom.Initialize();
        }

        public void Enqueue(Action action)
        {
            Loom.QueueOnMainThread(action);
        }
    }
}
