// Stand-in for the NGUI UI kit: plain replacement without drawing, see README.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnimationOrTween
{
    public enum Trigger
    {
        OnClick, OnHover, OnPress, OnHoverTrue, OnHoverFalse, OnPressTrue, OnPressFalse, OnActivate,
        OnActivateTrue, OnActivateFalse, OnDoubleClick, OnSelect, OnSelectTrue, OnSelectFalse,
    }

    public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
    public enum EnableCondition { DoNothing = 0, EnableThenPlay, IgnoreDisabledState }
    public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1 }
}

/// <summary>
/// Base of the tweens. While enabled, Update moves tweenFactor by deltaTime / duration (after the delay) and
/// applies the value; a Once tween applies the end value, disables itself and runs onFinished (with
/// <see cref="current"/> set). Loop wraps, PingPong bounces. Play() also advances one step at once, as NGUI.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public enum Style { Once, Loop, PingPong }

    public static UITweener current;

    [HideInInspector] public Method method = Method.Linear;
    [HideInInspector] public Style style = Style.Once;
    /// <summary>
    /// Defaults to null here, and Begin sets it back to null, so Sample passes the eased value to
    /// OnUpdate unchanged. NGUI instead starts with a default curve that eases in and out, and its
    /// Begin restores that curve, so the same tween follows a different path there.
    /// </summary>
    [HideInInspector] public AnimationCurve animationCurve;
    [HideInInspector] public bool ignoreTimeScale = true;
    [HideInInspector] public float delay = 0f;
    [HideInInspector] public float duration = 1f;
    [HideInInspector] public bool steeperCurves = false;
    [HideInInspector] public int tweenGroup = 0;
    [HideInInspector] public List<EventDelegate> onFinished = new List<EventDelegate>();
    [HideInInspector] public GameObject eventReceiver;
    [HideInInspector] public string callWhenFinished;

    [NonSerialized] bool mStarted;
    [NonSerialized] float mDelayLeft;
    [NonSerialized] float mDuration;
    [NonSerialized] float mAmountPerDelta = 1000f;
    [NonSerialized] float mFactor;

    public float amountPerDelta
    {
        get
        {
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
            }
            return mAmountPerDelta;
        }
    }

    public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

    public AnimationOrTween.Direction direction
    {
        get { return amountPerDelta < 0f ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; }
    }

    protected virtual void Update()
    {
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        if (!mStarted) { mStarted = true; mDelayLeft = delay; }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= delta;
            if (mDelayLeft > 0f) return;
            delta = -mDelayLeft;
        }

        mFactor += amountPerDelta * delta;

        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
                mAmountPerDelta = -mAmountPerDelta;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= Mathf.Floor(mFactor);
                mAmountPerDelta = -mAmountPerDelta;
            }
        }

        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            if (duration == 0f || (mFactor == 1f && mAmountPerDelta > 0f) || (mFactor == 0f && mAmountPerDelta < 0f))
                enabled = false;
            if (current == null)
            {
                current = this;
                try
                {
                    // Delegates added while finishing stay for next time; one-shot ones are dropped.
                    List<EventDelegate> ran = onFinished;
                    onFinished = new List<EventDelegate>();
                    EventDelegate.Execute(ran);
                    foreach (EventDelegate ed in ran)
                        if (ed != null && !ed.oneShot) EventDelegate.Add(onFinished, ed, ed.oneShot);
                    if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                        eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
                }
                finally { current = null; }
            }
        }
        else Sample(mFactor, false);
    }

    protected virtual void OnDisable() { mStarted = false; }

    public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
    public void SetOnFinished(EventDelegate del) { EventDelegate.Set(onFinished, del); }
    public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }
    public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }
    public void RemoveOnFinished(EventDelegate del) { if (onFinished != null) onFinished.Remove(del); }

    /// <summary>Applies the value for a factor 0..1 after easing.</summary>
    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        const float pi2 = (float)Math.PI * 2f;
        switch (method)
        {
            case Method.EaseIn:
                val = 1f - Mathf.Sin(0.5f * (float)Math.PI * (1f - val));
                if (steeperCurves) val *= val;
                break;
            case Method.EaseOut:
                val = Mathf.Sin(0.5f * (float)Math.PI * val);
                if (steeperCurves) { val = 1f - val; val = 1f - val * val; }
                break;
            case Method.EaseInOut:
                val = val - Mathf.Sin(val * pi2) / pi2;
                if (steeperCurves)
                {
                    val = val * 2f - 1f;
                    float sign = Mathf.Sign(val);
                    val = 1f - Mathf.Abs(val);
                    val = 1f - val * val;
                    val = sign * val * 0.5f + 0.5f;
                }
                break;
            case Method.BounceIn: val = Bounce(val); break;
            case Method.BounceOut: val = 1f - Bounce(1f - val); break;
        }
        OnUpdate(animationCurve != null ? animationCurve.Evaluate(val) : val, isFinished);
    }

    static float Bounce(float val)
    {
        if (val < 0.363636f) return 7.5685f * val * val;
        if (val < 0.727272f) { val -= 0.545454f; return 7.5625f * val * val + 0.75f; }
        if (val < 0.90909f) { val -= 0.818181f; return 7.5625f * val * val + 0.9375f; }
        val -= 0.9545454f;
        return 7.5625f * val * val + 0.984375f;
    }

    public void Play() { Play(true); }
    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    /// <summary>Enables the tween in that direction and advances it once (duration 0 finishes at once).</summary>
    public void Play(bool forward)
    {
        mAmountPerDelta = Mathf.Abs(amountPerDelta);
        if (!forward) mAmountPerDelta = -mAmountPerDelta;
        enabled = true;
        Update();
    }

    /// <summary>Back to the start of the current direction (factor 0 forward, 1 reverse), sampled; plays again from there.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = amountPerDelta < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    public void Toggle()
    {
        if (mFactor > 0f) mAmountPerDelta = -amountPerDelta;
        else mAmountPerDelta = Mathf.Abs(amountPerDelta);
        enabled = true;
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public virtual void SetStartToCurrentValue() { }
    public virtual void SetEndToCurrentValue() { }

    /// <summary>Gets or adds a tween of that type (group 0), restarts it from 0 with this duration, Style.Once.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp != null && comp.tweenGroup != 0)
        {
            comp = null;
            foreach (T c in go.GetComponents<T>()) if (c != null && c.tweenGroup == 0) { comp = c; break; }
        }
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
        comp.style = Style.Once;
        comp.animationCurve = null;
        comp.eventReceiver = null;
        comp.callWhenFinished = null;
        comp.enabled = true;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    internal static float Lerp(float a, float b, float f) { return a + (b - a) * f; }
    internal static Vector3 Lerp(Vector3 a, Vector3 b, float f) { return new Vector3(Lerp(a.x, b.x, f), Lerp(a.y, b.y, f), Lerp(a.z, b.z, f)); }
    internal static Color Lerp(Color a, Color b, float f) { return new Color(Lerp(a.r, b.r, f), Lerp(a.g, b.g, f), Lerp(a.b, b.b, f), Lerp(a.a, b.a, f)); }
}

/// <summary>Tweens transform.localPosition (or position when worldSpace).</summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    [HideInInspector] public bool worldSpace = false;

    public Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }

    public Vector3 position { get { return value; } set { this.value = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = Lerp(from, to, factor); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) { return Begin(go, duration, pos, false); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.worldSpace = worldSpace;
        comp.from = comp.value;
        comp.to = pos;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }

    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }
}

/// <summary>Tweens transform.localScale.</summary>
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;
    public bool updateTable = false;

    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
    public Vector3 scale { get { return value; } set { this.value = value; } }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Lerp(from, to, factor);
        if (updateTable)
        {
            UITable table = NGUITools.FindInParents<UITable>(gameObject);
            if (table != null) table.repositionNow = true;
        }
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value;
        comp.to = scale;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }

    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }
}

/// <summary>Tweens transform.localRotation through Euler angles.</summary>
public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }
    public Quaternion rotation { get { return value; } set { this.value = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = Quaternion.Euler(Lerp(from, to, factor)); }

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation comp = Begin<TweenRotation>(go, duration);
        comp.from = comp.value.eulerAngles;
        comp.to = rot.eulerAngles;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }

    public override void SetStartToCurrentValue() { from = value.eulerAngles; }
    public override void SetEndToCurrentValue() { to = value.eulerAngles; }
}

/// <summary>Tweens the alpha of the widget or panel on the object (or the first one below it).</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    [NonSerialized] UIRect mRect;

    public UIRect cachedRect
    {
        get
        {
            if (mRect == null) { mRect = GetComponent<UIRect>(); if (mRect == null) mRect = GetComponentInChildren<UIRect>(); }
            return mRect;
        }
    }

    public float value
    {
        get { UIRect r = cachedRect; return r != null ? r.alpha : 1f; }
        set { UIRect r = cachedRect; if (r != null) r.alpha = value; }
    }

    public float alpha { get { return value; } set { this.value = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = Lerp(from, to, factor); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }

    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }
}

/// <summary>Tweens the colour of the widget on the object.</summary>
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    [NonSerialized] UIWidget mWidget;

    UIWidget widget { get { if (mWidget == null) mWidget = GetComponent<UIWidget>(); return mWidget; } }

    public Color value
    {
        // Only a UIWidget on this object is driven here. Without one, the value reads as black and
        // writes are dropped. NGUI's TweenColor also falls back to a material, sprite renderer or
        // light on the object.
        get { UIWidget w = widget; return w != null ? w.color : Color.black; }
        set { UIWidget w = widget; if (w != null) w.color = value; }
    }

    public Color color { get { return value; } set { this.value = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = Lerp(from, to, factor); }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        comp.from = comp.value;
        comp.to = color;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }

    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }
}

/// <summary>Tweens the width of the widget on the object.</summary>
public class TweenWidth : UITweener
{
    public int from = 100;
    public int to = 100;
    public bool updateTable = false;

    [NonSerialized] UIWidget mWidget;

    public UIWidget cachedWidget { get { if (mWidget == null) mWidget = GetComponent<UIWidget>(); return mWidget; } }
    public int value { get { return cachedWidget != null ? cachedWidget.width : 0; } set { if (cachedWidget != null) cachedWidget.width = value; } }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.RoundToInt(Lerp(from, to, factor));
        if (updateTable) { UITable t = NGUITools.FindInParents<UITable>(gameObject); if (t != null) t.repositionNow = true; }
    }

    public static TweenWidth Begin(UIWidget widget, float duration, int width)
    {
        TweenWidth comp = Begin<TweenWidth>(widget.gameObject, duration);
        comp.from = widget.width;
        comp.to = width;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }

    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }
}

/// <summary>Tweens the height of the widget on the object.</summary>
public class TweenHeight : UITweener
{
    public int from = 100;
    public int to = 100;
    public bool updateTable = false;

    [NonSerialized] UIWidget mWidget;

    public UIWidget cachedWidget { get { if (mWidget == null) mWidget = GetComponent<UIWidget>(); return mWidget; } }
    public int value { get { return cachedWidget != null ? cachedWidget.height : 0; } set { if (cachedWidget != null) cachedWidget.height = value; } }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.RoundToInt(Lerp(from, to, factor));
        if (updateTable) { UITable t = NGUITools.FindInParents<UITable>(gameObject); if (t != null) t.repositionNow = true; }
    }

    public static TweenHeight Begin(UIWidget widget, float duration, int height)
    {
        TweenHeight comp = Begin<TweenHeight>(widget.gameObject, duration);
        comp.from = widget.height;
        comp.to = height;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }

    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }
}

/// <summary>Tweens the field of view of the camera on the object.</summary>
public class TweenFOV : UITweener
{
    public float from = 45f;
    public float to = 45f;

    public Camera cachedCamera { get { return GetComponent<Camera>(); } }
    public float value { get { Camera c = cachedCamera; return c != null ? c.fieldOfView : 0f; } set { Camera c = cachedCamera; if (c != null) c.fieldOfView = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = Lerp(from, to, factor); }

    public static TweenFOV Begin(GameObject go, float duration, float to)
    {
        TweenFOV comp = Begin<TweenFOV>(go, duration);
        comp.from = comp.value;
        comp.to = to;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}

/// <summary>Tweens the volume of the audio source on the object.</summary>
public class TweenVolume : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public AudioSource audioSource { get { return GetComponent<AudioSource>(); } }
    public float value { get { AudioSource a = audioSource; return a != null ? a.volume : 0f; } set { AudioSource a = audioSource; if (a != null) a.volume = value; } }
    public float volume { get { return value; } set { this.value = value; } }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Lerp(from, to, factor);
        AudioSource a = audioSource;
        if (a != null) a.enabled = a.volume > 0.01f;
    }

    public static TweenVolume Begin(GameObject go, float duration, float targetVolume)
    {
        TweenVolume comp = Begin<TweenVolume>(go, duration);
        comp.from = comp.value;
        comp.to = targetVolume;
        return comp;
    }
}

/// <summary>Tweens the transform between two other transforms' positions, rotations and scales.</summary>
public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;
    public bool parentWhenFinished = false;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (to == null) return;
        Transform t = transform;
        // With no start transform, this stub creates an extra GameObject named after this one and
        // keeps it as from. NGUI's TweenTransform creates no object; it remembers the starting
        // position, rotation and scale and tweens from those.
        if (from == null) { from = new GameObject(name + " From").transform; from.position = t.position; from.rotation = t.rotation; from.localScale = t.localScale; }
        t.position = Lerp(from.position, to.position, factor);
        t.localScale = Lerp(from.localScale, to.localScale, factor);
        // Rotation here lerps Euler angles one component at a time. A turn from 350 to 10 degrees
        // therefore sweeps 340 degrees the long way round. NGUI uses Quaternion.Slerp between the
        // two rotations.
        t.rotation = Quaternion.Euler(Lerp(from.rotation.eulerAngles, to.rotation.eulerAngles, factor));
        if (parentWhenFinished && isFinished) t.parent = to;
    }

    public static TweenTransform Begin(GameObject go, float duration, Transform to) { return Begin(go, duration, null, to); }

    public static TweenTransform Begin(GameObject go, float duration, Transform from, Transform to)
    {
        TweenTransform comp = Begin<TweenTransform>(go, duration);
        comp.from = from;
        comp.to = to;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}

/// <summary>Animation-driven alpha: copies <see cref="alpha"/> to the widget or panel on the object every frame.</summary>
public class AnimatedAlpha : MonoBehaviour
{
    public float alpha = 1f;

    [NonSerialized] UIWidget mWidget;
    [NonSerialized] UIPanel mPanel;

    protected virtual void OnEnable()
    {
        mWidget = GetComponent<UIWidget>();
        mPanel = GetComponent<UIPanel>();
        Apply();
    }

    protected virtual void Update() { Apply(); }
    protected virtual void LateUpdate() { Apply(); }

    void Apply()
    {
        if (mWidget != null) mWidget.alpha = alpha;
        if (mPanel != null) mPanel.alpha = alpha;
    }
}

/// <summary>Animation-driven colour: copies <see cref="color"/> to the widget every frame.</summary>
public class AnimatedColor : MonoBehaviour
{
    public Color color = Color.white;

    [NonSerialized] UIWidget mWidget;

    protected virtual void OnEnable() { mWidget = GetComponent<UIWidget>(); Apply(); }
    protected virtual void Update() { Apply(); }
    protected virtual void LateUpdate() { Apply(); }
    void Apply() { if (mWidget != null) mWidget.color = color; }
}

/// <summary>Animation-driven size: copies width and height to the widget every frame.</summary>
public class AnimatedWidget : MonoBehaviour
{
    public float width = 1f;
    public float height = 1f;

    [NonSerialized] UIWidget mWidget;

    protected virtual void OnEnable() { mWidget = GetComponent<UIWidget>(); Apply(); }
    protected virtual void Update() { Apply(); }
    protected virtual void LateUpdate() { Apply(); }

    void Apply()
    {
        if (mWidget == null) return;
        mWidget.width = Mathf.RoundToInt(width);
        mWidget.height = Mathf.RoundToInt(height);
    }
}

/// <summary>Plays the tweens of a target when this object is clicked (or other trigger).</summary>
public class UIPlayTween : MonoBehaviour
{
    public static UIPlayTween current;

    public GameObject tweenTarget;
    public int tweenGroup = 0;
    public AnimationOrTween.Trigger trigger = AnimationOrTween.Trigger.OnClick;
    public AnimationOrTween.Direction playDirection = AnimationOrTween.Direction.Forward;
    public bool resetOnPlay = false;
    public bool resetIfDisabled = false;
    public AnimationOrTween.EnableCondition ifDisabledOnPlay = AnimationOrTween.EnableCondition.DoNothing;
    public AnimationOrTween.DisableCondition disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;
    public bool includeChildren = false;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    [NonSerialized] int mActive;

    /// <summary>
    /// Only click, double-click, press and select are handled. With no hover or activate handler,
    /// the OnHover, OnHoverTrue, OnHoverFalse and OnActivate triggers never play anything in this
    /// stub, whereas NGUI's UIPlayTween reacts to them.
    /// </summary>
    void OnClick() { if (enabled && trigger == AnimationOrTween.Trigger.OnClick) Play(true); }
    void OnDoubleClick() { if (enabled && trigger == AnimationOrTween.Trigger.OnDoubleClick) Play(true); }

    void OnPress(bool isPressed)
    {
        if (!enabled) return;
        if (trigger == AnimationOrTween.Trigger.OnPress || trigger == (isPressed ? AnimationOrTween.Trigger.OnPressTrue : AnimationOrTween.Trigger.OnPressFalse))
            Play(isPressed);
    }

    void OnSelect(bool isSelected)
    {
        if (!enabled) return;
        if (trigger == AnimationOrTween.Trigger.OnSelect || trigger == (isSelected ? AnimationOrTween.Trigger.OnSelectTrue : AnimationOrTween.Trigger.OnSelectFalse))
            Play(isSelected);
    }

    /// <summary>Plays the target's tweens of this group in the configured direction.</summary>
    public void Play(bool forward)
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        if (!NGUITools.GetActive(go))
        {
            if (ifDisabledOnPlay != AnimationOrTween.EnableCondition.EnableThenPlay) return;
            NGUITools.SetActive(go, true);
        }
        UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
        mActive = 0;
        if (playDirection == AnimationOrTween.Direction.Reverse) forward = !forward;
        foreach (UITweener tw in tweens)
        {
            if (tw.tweenGroup != tweenGroup) continue;
            if (!tw.enabled && resetIfDisabled) tw.tweenFactor = forward ? 0f : 1f;
            ++mActive;
            EventDelegate.Add(tw.onFinished, OnFinished, true);
            if (playDirection == AnimationOrTween.Direction.Toggle) tw.Toggle();
            else
            {
                if (resetOnPlay) { tw.Play(forward); tw.ResetToBeginning(); }
                tw.Play(forward);
            }
        }
    }

    void OnFinished()
    {
        if (--mActive > 0 || current != null) return;
        current = this;
        try
        {
            EventDelegate.Execute(onFinished);
            if (disableWhenFinished != AnimationOrTween.DisableCondition.DoNotDisable && UITweener.current != null)
            {
                bool wasForward = UITweener.current.direction == AnimationOrTween.Direction.Forward;
                if ((int)disableWhenFinished == (wasForward ? 1 : -1))
                    NGUITools.SetActive(tweenTarget != null ? tweenTarget : gameObject, false);
            }
        }
        finally { current = null; }
    }
}
