// Replacement for NGUI's tweens: UITweener and its Tween* family move their values over the frames of the engine loop.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public enum Style { Once, Loop, PingPong }

    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public AnimationCurve animationCurve;
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private bool m_started;
    private float m_startTime;
    private float m_factor;
    private float m_amountPerDelta = 1000f;

    public float amountPerDelta
    {
        get
        {
            if (duration <= 0f) return 1000f;
            float a = 1f / duration;
            return m_amountPerDelta < 0f ? -a : a;
        }
    }
    public float tweenFactor { get { return m_factor; } set { m_factor = Mathf.Clamp01(value); } }

    protected virtual void Start() { DoUpdate(); }
    protected void Update() { DoUpdate(); }

    private void DoUpdate()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
        if (!m_started)
        {
            m_started = true;
            m_startTime = time + delay;
            delta = 0f;
        }
        if (time < m_startTime) return;
        m_factor += amountPerDelta * delta;
        if (style == Style.Loop)
        {
            if (m_factor > 1f) m_factor -= Mathf.Floor(m_factor);
        }
        else if (style == Style.PingPong)
        {
            if (m_factor > 1f) { m_factor = 1f - (m_factor - Mathf.Floor(m_factor)); m_amountPerDelta = -m_amountPerDelta; }
            else if (m_factor < 0f) { m_factor = -m_factor; m_factor -= Mathf.Floor(m_factor); m_amountPerDelta = -m_amountPerDelta; }
        }
        if (style == Style.Once && (duration == 0f || m_factor > 1f || m_factor < 0f))
        {
            m_factor = Mathf.Clamp01(m_factor);
            Sample(m_factor, true);
            enabled = false;
            if (current != this)
            {
                var before = current;
                current = this;
                EventDelegate.Execute(onFinished);
                current = before;
            }
        }
        else Sample(m_factor, false);
    }

    public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
    public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }
    public void RemoveOnFinished(EventDelegate del) { if (onFinished != null) onFinished.Remove(del); }

    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        if (method == Method.EaseIn) val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
        else if (method == Method.EaseOut) val = Mathf.Sin(0.5f * Mathf.PI * val);
        else if (method == Method.EaseInOut) val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
        else if (method == Method.BounceIn) val = Bounce(val);
        else if (method == Method.BounceOut) val = 1f - Bounce(1f - val);
        OnUpdate(animationCurve != null && animationCurve.length > 0 ? animationCurve.Evaluate(val) : val, isFinished);
    }

    private static float Bounce(float val)
    {
        if (val < 0.363636f) return 7.5685f * val * val;
        if (val < 0.727272f) { val -= 0.545454f; return 7.5625f * val * val + 0.75f; }
        if (val < 0.90909f) { val -= 0.818181f; return 7.5625f * val * val + 0.9375f; }
        val -= 0.9545454f;
        return 7.5625f * val * val + 0.984375f;
    }

    public void Play(bool forward)
    {
        m_amountPerDelta = Mathf.Abs(amountPerDelta);
        if (!forward) m_amountPerDelta = -m_amountPerDelta;
        enabled = true;
        DoUpdate();
    }
    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }
    /// <summary>
    /// Toggle here always flips the current direction. NGUI's Toggle plays forward when the factor
    /// is at zero and reverses only when the factor is above zero, so from the start it runs
    /// forward.
    /// </summary>
    public void Toggle() { m_amountPerDelta = -amountPerDelta; enabled = true; }
    public void ResetToBeginning()
    {
        m_started = false;
        m_factor = amountPerDelta < 0f ? 1f : 0f;
        Sample(m_factor, false);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        // The first component of type T is reused whatever its tweenGroup. NGUI looks for one with
        // group 0 and adds a new component when every existing one belongs to another group.
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.m_started = false;
        comp.duration = duration;
        comp.m_factor = 0f;
        comp.m_amountPerDelta = Mathf.Abs(comp.amountPerDelta);
        comp.style = Style.Once;
        // Unlike NGUI's Begin, this leaves onFinished as it was and sets the curve to null, where
        // NGUI clears the callbacks and installs a linear curve. Callbacks added before a restart
        // still fire here.
        comp.animationCurve = null;
        comp.enabled = true;
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;
    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value;
        comp.to = scale;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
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
    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        var comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.value;
        comp.to = pos;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }
    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Quaternion.Euler(new Vector3(Mathf.Lerp(from.x, to.x, factor), Mathf.Lerp(from.y, to.y, factor), Mathf.Lerp(from.z, to.z, factor)));
    }
    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        var comp = Begin<TweenRotation>(go, duration);
        comp.from = comp.value.eulerAngles;
        comp.to = rot.eulerAngles;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    public float value
    {
        // Only a UIRect on this object is read or written: with none, the getter gives 1 and the
        // setter does nothing. NGUI's TweenAlpha also falls back to other components, such as a
        // sprite renderer or a material.
        get { var r = GetComponent<UIRect>(); return r != null ? r.alpha : 1f; }
        set { var r = GetComponent<UIRect>(); if (r != null) r.alpha = value; }
    }
    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        var comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;
    public Color value
    {
        get { var w = GetComponent<UIWidget>(); return w != null ? w.color : Color.white; }
        set { var w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
    }
    protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }
    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        var comp = Begin<TweenColor>(go, duration);
        comp.from = comp.value;
        comp.to = color;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}
