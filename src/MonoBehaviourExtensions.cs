/*
 * Runs an action at the end of the current frame through a coroutine on the given behaviour. If
 * that behaviour is destroyed or its object is deactivated first, the action does not run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class MonoBehaviourExtensions
{
    public static void ActionAfterFrame(this MonoBehaviour monoBehaviour, Action action)
    {
        monoBehaviour.StartCoroutine(ActionAfterFrameCoroutine(action));
    }

    private static IEnumerator ActionAfterFrameCoroutine(Action action)
    {
        yield return new WaitForEndOfFrame();
        action.Invoke();
    }
}
