// Stand-in for the NGUI UI kit: plain replacement without drawing, see README.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Marks NGUI's interactive containers (buttons, grids, toggles, sliders...).</summary>
public class UIWidgetContainer : MonoBehaviour { }

/// <summary>Colours its target widget by state (normal, hover, pressed, disabled); colours are set at once.</summary>
public class UIButtonColor : UIWidgetContainer
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    /// <summary>
    /// Never read here: colours change at once, where NGUI tweens them over this many seconds.
    /// </summary>
    public float duration = 0.2f;

    [NonSerialized] protected Color mStartingColor;
    [NonSerialized] protected Color mDefaultColor;
    [NonSerialized] protected bool mInitDone;
    [NonSerialized] protected UIWidget mWidget;
    [NonSerialized] protected State mState = State.Normal;

    public State state { get { return mState; } set { SetState(value, false); } }

    public Color defaultColor
    {
        get { if (!mInitDone) OnInit(); return mDefaultColor; }
        set
        {
            if (!mInitDone) OnInit();
            mDefaultColor = value;
            State st = mState;
            mState = State.Disabled;
            SetState(st, false);
        }
    }

    public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

    public void ResetDefaultColor() { defaultColor = mStartingColor; }

    protected virtual void OnInit()
    {
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        mWidget = tweenTarget.GetComponent<UIWidget>();
        // Only a UIWidget target takes colours in this stub; when the target has no widget, NGUI
        // instead uses the colour of a Renderer's material or of a Light.
        if (mWidget != null) { mDefaultColor = mWidget.color; mStartingColor = mDefaultColor; }
    }

    protected virtual void Start()
    {
        if (!mInitDone) OnInit();
        if (!isEnabled) SetState(State.Disabled, true);
    }

    protected virtual void OnEnable()
    {
        if (mInitDone) OnHover(UICamera.IsHighlighted(gameObject));
    }

    protected virtual void OnDisable()
    {
        if (mInitDone && tweenTarget != null) SetState(State.Normal, true);
    }

    protected virtual void OnHover(bool isOver)
    {
        if (!isEnabled) return;
        if (!mInitDone) OnInit();
        if (tweenTarget != null) SetState(isOver ? State.Hover : State.Normal, false);
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (!isEnabled || UICamera.currentTouch == null) return;
        if (!mInitDone) OnInit();
        if (tweenTarget == null) return;
        if (isPressed) SetState(State.Pressed, false);
        else if (UICamera.currentTouch.current == gameObject && UICamera.currentScheme != UICamera.ControlScheme.Touch) SetState(State.Hover, false);
        else SetState(State.Normal, false);
    }

    protected virtual void OnDragOver() { if (isEnabled && tweenTarget != null) SetState(State.Pressed, false); }
    protected virtual void OnDragOut() { if (isEnabled && tweenTarget != null) SetState(State.Normal, false); }
    /// <summary>
    /// Empty in this stub; NGUI's version passes the selection state to OnHover when a controller
    /// is in use, or when the object is deselected.
    /// </summary>
    protected virtual void OnSelect(bool isSelected) { }

    public virtual void SetState(State state, bool instant)
    {
        if (!mInitDone) OnInit();
        if (mState == state) return;
        mState = state;
        UpdateColor(instant);
    }

    /// <summary>
    /// The instant flag is ignored: every state change sets the colour straight away, while NGUI
    /// tweens it unless the flag is true.
    /// </summary>
    public void UpdateColor(bool instant)
    {
        if (mWidget == null) return;
        switch (mState)
        {
            case State.Hover: mWidget.color = hover; break;
            case State.Pressed: mWidget.color = pressed; break;
            case State.Disabled: mWidget.color = disabledColor; break;
            default: mWidget.color = mDefaultColor; break;
        }
    }
}

/// <summary>
/// A button: OnClick runs the <see cref="onClick"/> delegates while <see cref="isEnabled"/> (with
/// <see cref="current"/> set), and swaps the sprite by state.
/// </summary>
public class UIButton : UIButtonColor
{
    public static UIButton current;

    public bool dragHighlight = false;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    public bool pixelSnap = false;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    [NonSerialized] UISprite mSprite;
    [NonSerialized] string mNormalSprite;

    /// <summary>
    /// Enabled when the component is and its collider (if it has one) is. Setting it switches the collider,
    /// or the component when there is no collider, and shows the disabled state.
    /// </summary>
    public override bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            // Only a 3D Collider is checked here; NGUI also looks at a Collider2D, and with no
            // collider at all it reports the button as disabled rather than enabled.
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            if (isEnabled == value) return;
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            else enabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    public string normalSprite
    {
        get { if (!mInitDone) OnInit(); return mNormalSprite; }
        set
        {
            if (!mInitDone) OnInit();
            mNormalSprite = value;
            if (mState == State.Normal) SetSprite(value);
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        mSprite = mWidget as UISprite;
        if (mSprite != null && mNormalSprite == null) mNormalSprite = mSprite.spriteName;
    }

    protected override void OnEnable()
    {
        if (isEnabled) { if (mInitDone) SetState(State.Normal, false); }
        else SetState(State.Disabled, true);
    }

    protected override void OnDragOver() { if (isEnabled && (dragHighlight || UICamera.currentTouch.pressed == gameObject)) base.OnDragOver(); }
    protected override void OnDragOut() { if (isEnabled && (dragHighlight || UICamera.currentTouch.pressed == gameObject)) base.OnDragOut(); }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }

    public override void SetState(State state, bool immediate)
    {
        base.SetState(state, immediate);
        switch (state)
        {
            case State.Normal: SetSprite(mNormalSprite); break;
            case State.Hover: SetSprite(hoverSprite); break;
            case State.Pressed: SetSprite(pressedSprite); break;
            case State.Disabled: SetSprite(disabledSprite); break;
        }
    }

    protected void SetSprite(string sp)
    {
        if (mSprite == null || string.IsNullOrEmpty(sp) || mSprite.spriteName == sp) return;
        mSprite.spriteName = sp;
        if (pixelSnap) mSprite.MakePixelPerfect();
    }
}

/// <summary>Scales the target on hover/press (set at once).</summary>
public class UIButtonScale : MonoBehaviour
{
    public Transform tweenTarget;
    public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
    /// <summary>
    /// Ignored here: the scale is set at once instead of tweened over this time.
    /// </summary>
    public float duration = 0.2f;

    [NonSerialized] Vector3 mScale;
    [NonSerialized] bool mStarted;

    void Start() { if (!mStarted) { mStarted = true; if (tweenTarget == null) tweenTarget = transform; mScale = tweenTarget.localScale; } }
    void OnDisable() { if (mStarted && tweenTarget != null) tweenTarget.localScale = mScale; }
    void OnPress(bool isPressed) { if (enabled) { Start(); tweenTarget.localScale = isPressed ? Scale(pressed) : mScale; } }
    void OnHover(bool isOver) { if (enabled) { Start(); tweenTarget.localScale = isOver ? Scale(hover) : mScale; } }
    Vector3 Scale(Vector3 f) { return new Vector3(mScale.x * f.x, mScale.y * f.y, mScale.z * f.z); }
}

/// <summary>Offsets the target on hover/press (set at once).</summary>
public class UIButtonOffset : MonoBehaviour
{
    public Transform tweenTarget;
    public Vector3 hover = Vector3.zero;
    public Vector3 pressed = new Vector3(2f, -2f, 0f);
    /// <summary>
    /// Ignored here: the position is set at once instead of tweened over this time.
    /// </summary>
    public float duration = 0.2f;

    [NonSerialized] Vector3 mPos;
    [NonSerialized] bool mStarted;

    void Start() { if (!mStarted) { mStarted = true; if (tweenTarget == null) tweenTarget = transform; mPos = tweenTarget.localPosition; } }
    void OnDisable() { if (mStarted && tweenTarget != null) tweenTarget.localPosition = mPos; }
    void OnPress(bool isPressed) { if (enabled) { Start(); tweenTarget.localPosition = isPressed ? mPos + pressed : mPos; } }
    void OnHover(bool isOver) { if (enabled) { Start(); tweenTarget.localPosition = isOver ? mPos + hover : mPos; } }
}

/// <summary>Sends a message to a target when clicked (NGUI's legacy event forwarding).</summary>
public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren = false;

    void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }
    void OnDoubleClick() { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }
    void OnHover(bool isOver) { if (enabled && (isOver ? trigger == Trigger.OnMouseOver : trigger == Trigger.OnMouseOut)) Send(); }
    void OnPress(bool isPressed) { if (enabled && (isPressed ? trigger == Trigger.OnPress : trigger == Trigger.OnRelease)) Send(); }

    void Send()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        GameObject t = target != null ? target : gameObject;
        if (!includeChildren) { t.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver); return; }
        foreach (Transform child in t.GetComponentsInChildren<Transform>())
            child.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
