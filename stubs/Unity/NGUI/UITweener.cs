// Stand-in for NGUI's tweens: each frame moves its value from 'from' to 'to' over duration and applies it, then switches itself off; as in NGUI, it ignores the time scale.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseInOut }

    public Method method = Method.Linear;
    public float duration = 1f;
    float mFactor;

    void Update()
    {
        mFactor = duration > 0f ? Mathf.Clamp01(mFactor + Time.unscaledDeltaTime / duration) : 1f;
        float f = mFactor;
        if (method == Method.EaseInOut) f -= (float)(Math.Sin(2 * Math.PI * f) / (2 * Math.PI));
        OnUpdate(f);
        if (mFactor >= 1f) enabled = false;
    }

    protected abstract void OnUpdate(float factor);

    /// <summary>The object's tween of type T (added when missing), restarted with the given duration.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        var comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.enabled = true;
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    protected override void OnUpdate(float f) { transform.localPosition = from + (to - from) * f; }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        // A duration of zero or less reaches the end value only at the next Update, where NGUI's
        // Begin sets it at once.
        var comp = Begin<TweenPosition>(go, duration);
        comp.from = go.transform.localPosition;
        comp.to = pos;
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    protected override void OnUpdate(float f) { transform.localScale = from + (to - from) * f; }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var comp = Begin<TweenScale>(go, duration);
        comp.from = go.transform.localScale;
        comp.to = scale;
        return comp;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;

    protected override void OnUpdate(float f) { transform.localRotation = Quaternion.Euler(from + (to - from) * f); }
}

/// <summary>Fades the alpha of the object's panel or widget.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;

    protected override void OnUpdate(float f)
    {
        var rect = GetComponent<UIRect>();
        if (rect != null) rect.alpha = from + (to - from) * f;
    }
}
