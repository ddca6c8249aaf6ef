// Stand-in for the NGUI UI kit: tweens (UITweener, TweenPosition, TweenScale, TweenRotation, TweenAlpha, TweenColor). Not NGUI's code.
using System.Collections.Generic;
using UnityEngine;

// A tween runs in Update while enabled: after `delay` it moves its factor 0..1 (forward) or 1..0 (reverse)
// over `duration`. Once: at the end it disables itself, then runs onFinished. Loop restarts, PingPong turns back.
public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public static UITweener current;

    public Style style = Style.Once;
    public AnimationCurve animationCurve;
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;
    float mDir = 1f;
    bool mStarted;
    float mWait;

    protected void Update()
    {
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted) { mStarted = true; mWait = delay; }
        if (mWait > 0f)
        {
            mWait -= dt;
            if (mWait > 0f) return;
            dt = -mWait;
            mWait = 0f;
        }
        mFactor += duration > 0f ? dt / duration * mDir : mDir;
        bool done = false;
        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
            else if (mFactor < 0f) mFactor += Mathf.Ceil(-mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 2f - mFactor; mDir = -mDir; }
            else if (mFactor < 0f) { mFactor = -mFactor; mDir = -mDir; }
        }
        else if (mFactor >= 1f || mFactor <= 0f)
        {
            mFactor = Mathf.Clamp01(mFactor);
            done = true;
        }
        Sample(mFactor, done);
        if (!done) return;
        enabled = false;
        UITweener prev = current;
        current = this;
        try { EventDelegate.Execute(onFinished); }
        finally { current = prev; }
    }

    public void Sample(float factor, bool isFinished)
    {
        float f = animationCurve != null ? animationCurve.Evaluate(factor) : factor;
        OnUpdate(f, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    public void Play(bool forward)
    {
        mDir = forward ? 1f : -1f;
        enabled = true;
    }

    // Back to the start of the current direction, the delay to wait again.
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDir < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace;

    public Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }

    protected override void OnUpdate(float f, bool isFinished) { value = Vector3.LerpUnclamped(from, to, f); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

    protected override void OnUpdate(float f, bool isFinished) { value = Vector3.LerpUnclamped(from, to, f); }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

    protected override void OnUpdate(float f, bool isFinished) { value = Quaternion.Euler(Vector3.LerpUnclamped(from, to, f)); }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    UIRect mRect;

    UIRect Target
    {
        get
        {
            if (mRect == null) mRect = GetComponent<UIRect>();
            if (mRect == null) mRect = GetComponentInChildren<UIRect>();
            return mRect;
        }
    }

    public float value
    {
        get { return Target != null ? Target.alpha : 1f; }
        set { if (Target != null) Target.alpha = value; }
    }

    protected override void OnUpdate(float f, bool isFinished) { value = from + (to - from) * f; }
}

// Colours a widget on this object, or else the material of its renderer.
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    public Color value
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) return w.color;
            Renderer r = GetComponent<Renderer>();
            return r != null ? r.material.color : Color.white;
        }
        set
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) { w.color = value; return; }
            Renderer r = GetComponent<Renderer>();
            if (r != null) r.material.color = value;
        }
    }

    protected override void OnUpdate(float f, bool isFinished) { value = Color.Lerp(from, to, f); }
}
