/*
 * A coroutine that runs the action after that many scaled-time seconds; it has to be started with
 * StartCoroutine.
 */
using System;
using System.Collections;
using UnityEngine;

public static class DelayInvokeUtils
{
    public static IEnumerator DelayToInvokeDo(Action action, float delaySeconds)
    {
        yield return new WaitForSeconds(delaySeconds);
        action();
    }
}
