// Stand-in for NGUI's tweens (UITweener and TweenPosition, TweenScale, TweenAlpha, TweenRotation): while enabled, a tween
// moves its value from `from` to `to` over `duration` seconds, after `delay`; at the end it stops and calls onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    // How the time share is shaped before the curve: evenly, slowing down at the end, or slowing at both ends.
    public enum Method
    {
        Linear,
        EaseOut,
        EaseInOut,
    }

    public enum Style
    {
        Once,
    }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public AnimationCurve animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    // The share of the way from `from` (0) to `to` (1), and the way it runs.
    private float _share;
    private bool _forward = true;
    private float _waited;

    // One step a frame: the delay first, then the share moves on by the frame's time.
    private void Update()
    {
        float step = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (_waited < delay)
        {
            _waited += step;
            return;
        }
        float move = duration > 0f ? step / duration : 1f;
        _share = Mathf.Clamp01(_share + (_forward ? move : -move));
        bool finished = _forward ? _share >= 1f : _share <= 0f;
        Apply(finished);
        if (finished)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    private void Apply(bool finished)
    {
        float t = _share;
        if (method == Method.EaseOut) t = Mathf.Sin(t * Mathf.PI * 0.5f);
        else if (method == Method.EaseInOut) t = 0.5f - 0.5f * Mathf.Cos(t * Mathf.PI);
        OnUpdate(animationCurve != null ? animationCurve.Evaluate(t) : t, finished);
    }

    public void SetOnFinished(EventDelegate.Callback callback) { EventDelegate.Set(onFinished, callback); }

    public void SetOnFinished(EventDelegate callback) { EventDelegate.Set(onFinished, callback); }

    public void AddOnFinished(EventDelegate.Callback callback) { EventDelegate.Add(onFinished, callback); }

    public void RemoveOnFinished(EventDelegate callback) { onFinished.Remove(callback); }

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    private void Play(bool forward)
    {
        _forward = forward;
        enabled = true;
    }

    // Back to the start of the way it runs (`from` forward, `to` in reverse), with its delay to wait again.
    public void ResetToBeginning()
    {
        _share = _forward ? 0f : 1f;
        _waited = 0f;
        Apply(false);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    // The tween of the object (added if it has none), started afresh: forward from the start over the duration, with no
    // delay, no earlier onFinished handlers, and the default method and curve. With no duration it ends at once.
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tween = go.GetComponent<T>();
        if (tween == null) tween = go.AddComponent<T>();
        tween.duration = duration;
        tween.delay = 0f;
        tween.method = Method.Linear;
        tween.animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        tween.onFinished.Clear();
        tween._forward = true;
        tween._share = 0f;
        tween._waited = 0f;
        tween.enabled = duration > 0f;
        return tween;
    }

    // Called by each Begin once from and to are set: a tween without duration takes its end value now.
    protected void EndIfNoDuration()
    {
        if (duration > 0f) return;
        _share = 1f;
        Apply(true);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = from + (to - from) * factor; }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = Begin<TweenPosition>(go, duration);
        tween.from = tween.value;
        tween.to = pos;
        tween.EndIfNoDuration();
        return tween;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = from + (to - from) * factor; }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    // The alpha of the widget or panel on the same object.
    public float value
    {
        get
        {
            UIRect rect = GetComponent<UIRect>();
            return rect != null ? rect.alpha : 1f;
        }
        set
        {
            UIRect rect = GetComponent<UIRect>();
            if (rect != null) rect.alpha = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = from + (to - from) * factor; }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tween = Begin<TweenAlpha>(go, duration);
        tween.from = tween.value;
        tween.to = alpha;
        tween.EndIfNoDuration();
        return tween;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localRotation = Quaternion.Euler(from + (to - from) * factor); }
}
