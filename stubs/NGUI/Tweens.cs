// Stand-in for the NGUI UI kit: tweens (UITweener, TweenPosition, TweenScale, TweenRotation, TweenAlpha, TweenColor). Not NGUI's code.
using System.Collections.Generic;
using UnityEngine;

// A tween runs in Update while enabled: after `delay` it moves its factor 0..1 (forward) or 1..0 (reverse)
// over `duration`. At the end it disables itself, then runs onFinished.
public abstract class UITweener : MonoBehaviour
{
    public AnimationCurve animationCurve;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;
    float mDir = 1f;
    bool mStarted;
    float mWait;

    protected void Update()
    {
        float dt = Time.unscaledDeltaTime;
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
        if (mFactor >= 1f || mFactor <= 0f)
        {
            mFactor = Mathf.Clamp01(mFactor);
            done = true;
        }
        Sample(mFactor, done);
        if (!done) return;
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    public void Sample(float factor, bool isFinished)
    {
        OnUpdate(factor, isFinished);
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

    protected override void OnUpdate(float f, bool isFinished) { transform.localPosition = Vector3.LerpUnclamped(from, to, f); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float f, bool isFinished) { transform.localScale = Vector3.LerpUnclamped(from, to, f); }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float f, bool isFinished) { transform.localRotation = Quaternion.Euler(Vector3.LerpUnclamped(from, to, f)); }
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

    protected override void OnUpdate(float f, bool isFinished) { if (Target != null) Target.alpha = from + (to - from) * f; }
}

// Colours a widget on this object, or else the material of its renderer.
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float f, bool isFinished)
    {
        Color value = Color.Lerp(from, to, f);
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) { w.color = value; return; }
        Renderer r = GetComponent<Renderer>();
        if (r != null) r.material.color = value;
    }
}
