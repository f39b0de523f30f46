// Stand-in for NGUI's UITweener and its tweens (TweenAlpha, TweenColor, TweenPosition, TweenRotation, TweenScale):
// each Update moves the tween on by the frame's time and hands the eased factor to OnUpdate.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : IgnoreTimeScale {
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public enum Style { Once, Loop, PingPong }

    public static UITweener current;   // the tween whose onFinished runs

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mTime;            // seconds since the start, delay included
    float mFactor;          // 0..1, before easing
    float mDirection = 1f;  // +1 forward, -1 back

    public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

    void Update() {
        float delta = ignoreTimeScale ? UpdateRealTimeDelta() : Time.deltaTime;
        mTime += delta;
        if (mTime < delay) return;
        float step = Mathf.Min(delta, mTime - delay);
        mFactor += (duration > 0f ? step / duration : 1f) * mDirection;
        if (style == Style.Loop) mFactor -= Mathf.FloorToInt(mFactor);
        else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f)) {
            mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
            mDirection = -mDirection;
        }
        // A Once tween ends on reaching its end; the tolerance absorbs float sums such as 5 x 0.02 for 0.1 s.
        bool finished = style == Style.Once && (mDirection > 0f ? mFactor >= 0.9999f : mFactor <= 0.0001f);
        mFactor = finished ? (mDirection > 0f ? 1f : 0f) : Mathf.Clamp01(mFactor);
        Sample(mFactor, finished);
        if (!finished) return;
        enabled = false;
        var before = current;
        current = this;
        EventDelegate.Execute(onFinished);
        current = before;
    }

    void Sample(float factor, bool isFinished) {
        float v = factor;
        switch (method) {
            case Method.EaseIn: v = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - v)); break;
            case Method.EaseOut: v = Mathf.Sin(0.5f * Mathf.PI * v); break;
            case Method.EaseInOut: v = v - Mathf.Sin(2f * Mathf.PI * v) / (2f * Mathf.PI); break;
            case Method.BounceIn: v = 1f - Bounce(1f - v); break;
            case Method.BounceOut: v = Bounce(v); break;
        }
        OnUpdate(v, isFinished);
    }

    static float Bounce(float t) {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }

    public void Play() { Play(true); }
    public void Play(bool forward) {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    // Back to the start (the delay too), showing the first value.
    public void ResetToBeginning() {
        mTime = 0f;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    // Adds the tween to go (or reuses the one there), starts it afresh as a forward Once tween and enables it.
    // method, delay and onFinished are kept.
    public static T Begin<T>(GameObject go, float duration) where T : UITweener {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mTime = 0f;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.duration = duration;
        comp.style = Style.Once;
        comp.enabled = true;
        return comp;
    }
}

// Fades the UIWidget or UIPanel of its object.
public class TweenAlpha : UITweener {
    public float from = 1f, to = 1f;

    public float value {
        get { var rect = GetComponent<UIRect>(); return rect != null ? rect.alpha : 1f; }
        set { var rect = GetComponent<UIRect>(); if (rect != null) rect.alpha = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha) {
        var comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        return comp;
    }
}

// Tints the UIWidget of its object.
public class TweenColor : UITweener {
    public Color from = Color.white, to = Color.white;

    public Color value {
        get { var w = GetComponent<UIWidget>(); return w != null ? w.color : Color.white; }
        set { var w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }

    public static TweenColor Begin(GameObject go, float duration, Color color) {
        var comp = Begin<TweenColor>(go, duration);
        comp.from = comp.value;
        comp.to = color;
        return comp;
    }
}

public class TweenPosition : UITweener {
    public Vector3 from, to;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = Vector3.Lerp(from, to, factor); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) {
        var comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.transform.localPosition;
        comp.to = pos;
        return comp;
    }
}

// from and to are Euler angles.
public class TweenRotation : UITweener {
    public Vector3 from, to;

    protected override void OnUpdate(float factor, bool isFinished) {
        transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor));
    }
}

public class TweenScale : UITweener {
    public Vector3 from = Vector3.one, to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = Vector3.Lerp(from, to, factor); }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale) {
        var comp = Begin<TweenScale>(go, duration);
        comp.from = comp.transform.localScale;
        comp.to = scale;
        return comp;
    }
}
