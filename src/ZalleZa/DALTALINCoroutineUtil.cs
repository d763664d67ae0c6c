/*
 * Coroutine that waits real seconds, ignoring Time.timeScale, then invokes the callback if one was
 * given.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ZalleZa
{
    public class CNBCoroutineUtil
    {
        public static IEnumerator DelayAction(float time, Action callback2)
        {
            yield return new WaitForSecondsRealtime(time);
            if (callback2 != null)
            {
                callback2();
            }
        }
        
    }
}
