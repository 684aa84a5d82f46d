// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale, TweenAlpha) and EventDelegate: they run on the engine's frame clock.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>Moves its value from `from` to `to` over `duration` seconds, `delay` seconds after it
/// starts, while enabled; a Once tween ends at `to`, runs onFinished and disables itself. Not abstract
/// here, so a blank object can answer GetComponent&lt;UITweener&gt;() (with a tween of no value).</summary>
public class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style = Style.Once;
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mStartTime;
    float mFactor;
    float mDirection = 1f;

    void Update()
    {
        float time = ignoreTimeScale ? RealTime.time : Time.time;
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime) return;

        mFactor += duration > 0f ? mDirection * (ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime) / duration : mDirection;
        if (style == Style.Loop && mFactor > 1f)
        {
            mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
            mDirection = -mDirection;
        }

        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor);
            foreach (EventDelegate d in new List<EventDelegate>(onFinished))
            {
                d.Execute();
            }
            // Stays on if a callback started it again.
            if (mFactor == 1f && mDirection > 0f || mFactor == 0f && mDirection < 0f)
            {
                enabled = false;
            }
        }
        else
        {
            Sample(mFactor);
        }
    }

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor);
    }

    public void PlayForward()
    {
        mDirection = 1f;
        enabled = true;
    }

    protected virtual void Sample(float factor)
    {
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }

    /// <summary>Moves go from where it is to pos over duration (reuses its group-0 TweenPosition).</summary>
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = null;
        foreach (TweenPosition t in go.GetComponents<TweenPosition>())
        {
            if (t.tweenGroup == 0) { comp = t; break; }
        }
        if (comp == null) comp = go.AddComponent<TweenPosition>();
        comp.style = Style.Once;
        comp.duration = duration;
        comp.from = go.transform.localPosition;
        comp.to = pos;
        comp.PlayForward();
        comp.ResetToBeginning();
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float factor)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}

/// <summary>Fades the widget on its object (or, if none, the first one below it).</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Sample(float factor)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w == null) w = GetComponentInChildren<UIWidget>();
        if (w != null) w.alpha = Mathf.Lerp(from, to, factor);
    }
}

/// <summary>A call kept for later: a callback, or a method of a target named as the editor names it.</summary>
[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;
    Callback mCallback;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public void Execute()
    {
        if (mCallback != null)
        {
            mCallback();
        }
        else
        {
            target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
        }
    }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        list.Add(new EventDelegate(callback));
    }
}
