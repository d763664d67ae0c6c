using System;
using System.Collections.Generic;
using UnityEngine;

namespace GiftUnityAdsHelper
{
    /// <summary>
    /// Runs the ad SDKs' callbacks on the main thread, in Update.
    /// </summary>
    public class GiftUnityAdsMainThreadDispatcher : MonoBehaviour
    {
        private readonly Queue<Action> queue = new Queue<Action>();

        public void Enqueue(Action action)
        {
            lock (queue) queue.Enqueue(action);
        }

        void Update()
        {
            while (true)
            {
                Action action;
                lock (queue)
                {
                    if (queue.Count == 0)
                        return;
                    action = queue.Dequeue();
                }
                action();
            }
        }
    }
}
