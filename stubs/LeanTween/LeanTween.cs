// Stand-in for the LeanTween tweening library: a small working replacement; tweens advance each frame on a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>One running tween.</summary>
public class LTDescr
{
    private static int lastId;

    public int uniqueId { get; private set; }
    public bool useEstimatedTime;

    internal GameObject gameObject;
    internal bool hasTarget;
    internal bool cancelled;
    private readonly Func<float> getFrom;
    private readonly Action<float> setValue;
    private float from;
    private readonly float to;
    private readonly float time;
    private float delay;
    private float passed;
    private bool started;
    private AnimationCurve ease;
    private bool destroyOnComplete;
    private Action onComplete;

    internal LTDescr(GameObject gameObject, Func<float> getFrom, Action<float> setValue, float to, float time)
    {
        // Ids here are a plain counter starting at 1. The real library packs a pool slot and a
        // reuse counter into uniqueId.
        uniqueId = ++lastId;
        this.gameObject = gameObject;
        hasTarget = !ReferenceEquals(gameObject, null);
        this.getFrom = getFrom;
        this.setValue = setValue;
        this.to = to;
        this.time = time;
    }

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }

    public LTDescr setEase(AnimationCurve ease) { this.ease = ease; return this; }

    public LTDescr setDestroyOnComplete(bool doesDestroy) { destroyOnComplete = doesDestroy; return this; }

    public LTDescr setUseEstimatedTime(bool useEstimatedTime) { this.useEstimatedTime = useEstimatedTime; return this; }

    /// <summary>Moves the tween on by dt seconds; true once it has reached its end.</summary>
    internal bool Advance(float dt)
    {
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f) return false;
            dt = -delay;
            delay = 0f;
        }
        if (!started)
        {
            // The start value is read when the tween starts, after its delay.
            started = true;
            if (getFrom != null) from = getFrom();
        }
        passed += dt;
        float ratio = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
        if (setValue != null)
        {
            float eased = ease != null && ease.length > 0 ? ease.Evaluate(ratio) : ratio;
            setValue(from + (to - from) * eased);
        }
        return ratio >= 1f;
    }

    internal void Complete()
    {
        if (onComplete != null) onComplete();
        if (destroyOnComplete && gameObject != null) UnityEngine.Object.Destroy(gameObject);
    }
}

public static class LeanTween
{
    private static LeanTweenRunner runner;

    private static LeanTweenRunner Runner
    {
        get
        {
            if (runner == null)
            {
                var go = new GameObject("~LeanTween");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<LeanTweenRunner>();
            }
            return runner;
        }
    }

    private static LTDescr Add(LTDescr descr)
    {
        Runner.tweens.Add(descr);
        return descr;
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(new LTDescr(gameObject, () => from, callOnUpdate, to, time));
    }

    /// <summary>Fades the Graphic and CanvasGroup on the rect.</summary>
    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        GameObject go = rectTrans.gameObject;
        Graphic graphic = go.GetComponent<Graphic>();
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        return Add(new LTDescr(go,
            () => graphic != null ? graphic.color.a : group != null ? group.alpha : 1f,
            a =>
            {
                if (graphic != null) graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, a);
                if (group != null) group.alpha = a;
            }, to, time));
    }

    /// <summary>Fades the sprites of the object and its children.</summary>
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        SpriteRenderer[] sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();
        return Add(new LTDescr(gameObject,
            () => sprites.Length > 0 ? sprites[0].color.a : 1f,
            a =>
            {
                foreach (SpriteRenderer sprite in sprites)
                {
                    if (sprite != null) sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, a);
                }
            }, to, time));
    }

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(new LTDescr(gameObject, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), to, time));
    }

    public static LTDescr moveLocalZ(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(new LTDescr(gameObject, () => t.localPosition.z, z => t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, z), to, time));
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(new LTDescr(null, null, null, 0f, delayTime).setOnComplete(callback));
    }

    public static void cancel(GameObject gameObject)
    {
        if (runner == null) return;
        foreach (LTDescr descr in runner.tweens)
        {
            if (descr.hasTarget && descr.gameObject == gameObject) descr.cancelled = true;
        }
        runner.tweens.RemoveAll(d => d.cancelled);
    }

    public static void cancel(int uniqueId)
    {
        if (runner == null) return;
        foreach (LTDescr descr in runner.tweens)
        {
            if (descr.uniqueId == uniqueId) descr.cancelled = true;
        }
        runner.tweens.RemoveAll(d => d.cancelled);
    }

    public static void cancelAll()
    {
        if (runner == null) return;
        foreach (LTDescr descr in runner.tweens) descr.cancelled = true;
        runner.tweens.Clear();
    }
}

/// <summary>The hidden object whose Update advances all tweens.</summary>
internal class LeanTweenRunner : MonoBehaviour
{
    internal readonly List<LTDescr> tweens = new List<LTDescr>();

    private void Update()
    {
        foreach (LTDescr descr in tweens.ToArray())
        {
            if (descr.cancelled) continue;
            // A tween whose object is gone ends with it.
            if (descr.hasTarget && descr.gameObject == null)
            {
                descr.cancelled = true;
                tweens.Remove(descr);
                continue;
            }
            if (descr.Advance(descr.useEstimatedTime ? Time.unscaledDeltaTime : Time.deltaTime))
            {
                descr.cancelled = true;
                tweens.Remove(descr);
                descr.Complete();
            }
        }
    }
}
