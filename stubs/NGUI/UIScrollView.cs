// Stand-in for the NGUI UI kit: plain replacement without drawing, see README.
using System;
using UnityEngine;

/// <summary>
/// Scrolls a clipped panel: moving the content moves the panel's transform and shifts its clipOffset the
/// other way, as NGUI does. No momentum; drags move the content directly.
/// </summary>
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
    public enum DragEffect { None, Momentum, MomentumAndSpring }
    public enum ShowCondition { Always, OnlyIfNeeded, WhenDragging }

    public delegate void OnDragNotification();

    public static BetterList<UIScrollView> list = new BetterList<UIScrollView>();

    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public bool restrictWithinPanel = true;
    public bool disableDragIfFits = false;
    /// <summary>
    /// smoothDragStart, iOSDragEmulation and momentumAmount are never read in this stub, so they
    /// have none of their NGUI effect on dragging.
    /// </summary>
    public bool smoothDragStart = true;
    public bool iOSDragEmulation = true;
    public float scrollWheelFactor = 0.25f;
    public float momentumAmount = 35f;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;
    /// <summary>
    /// showScrollBars is never read, so the bars are never hidden or faded the way NGUI does for
    /// OnlyIfNeeded or WhenDragging.
    /// </summary>
    public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
    public Vector2 customMovement = new Vector2(1f, 0f);
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    [NonSerialized] public OnDragNotification onDragStarted;
    [NonSerialized] public OnDragNotification onDragFinished;
    [NonSerialized] public OnDragNotification onMomentumMove;
    [NonSerialized] public OnDragNotification onStoppedMoving;

    [NonSerialized] public Vector3 currentMomentum = Vector3.zero;

    [NonSerialized] UIPanel mPanel;
    [NonSerialized] bool mPressed;
    [NonSerialized] bool mDragStarted;
    [NonSerialized] Bounds mBounds;
    [NonSerialized] bool mCalculatedBounds;
    [NonSerialized] bool mIgnoreCallbacks;

    public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }
    public bool isDragging { get { return mPressed && mDragStarted; } }

    /// <summary>Bounds of the content in the panel's space (cached until InvalidateBounds/ResetPosition).</summary>
    public virtual Bounds bounds
    {
        get
        {
            if (!mCalculatedBounds)
            {
                mCalculatedBounds = true;
                mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
            }
            return mBounds;
        }
    }

    public bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
    }

    public bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
    }

    public virtual bool shouldMoveHorizontally
    {
        get
        {
            UIPanel p = panel;
            if (p == null) return false;
            float size = bounds.size.x;
            if (p.clipping == UIDrawCall.Clipping.SoftClip) size += p.clipSoftness.x * 2f;
            return Mathf.RoundToInt(size - p.width) > 0;
        }
    }

    public virtual bool shouldMoveVertically
    {
        get
        {
            UIPanel p = panel;
            if (p == null) return false;
            float size = bounds.size.y;
            if (p.clipping == UIDrawCall.Clipping.SoftClip) size += p.clipSoftness.y * 2f;
            return Mathf.RoundToInt(size - p.height) > 0;
        }
    }

    /// <summary>Whether the content exceeds the view (always true unless disableDragIfFits).</summary>
    protected virtual bool shouldMove
    {
        get
        {
            if (!disableDragIfFits) return true;
            UIPanel p = panel;
            if (p == null) return false;
            Vector4 clip = p.finalClipRegion;
            Bounds b = bounds;
            float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
            if (canMoveHorizontally && (b.min.x < clip.x - hx || b.max.x > clip.x + hx)) return true;
            if (canMoveVertically && (b.min.y < clip.y - hy || b.max.y > clip.y + hy)) return true;
            return false;
        }
    }

    protected virtual void Awake()
    {
        UIPanel p = panel;
        if (p != null && p.clipping == UIDrawCall.Clipping.None) p.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
    }

    protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }

    protected virtual void Start()
    {
        if (horizontalScrollBar != null) EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
        if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
        UpdateScrollbars(true);
    }

    public void InvalidateBounds() { mCalculatedBounds = false; }
    public void DisableSpring() { SpringPanel sp = GetComponent<SpringPanel>(); if (sp != null) sp.enabled = false; }

    /// <summary>Moves the content back within the view; returns whether it had to move.</summary>
    public bool RestrictWithinBounds(bool instant) { return RestrictWithinBounds(instant, true, true); }

    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        UIPanel p = panel;
        if (p == null) return false;
        Bounds b = bounds;
        Vector3 constraint = p.CalculateConstrainOffset(new Vector2(b.min.x, b.min.y), new Vector2(b.max.x, b.max.y));
        if (!horizontal) constraint.x = 0f;
        if (!vertical) constraint.y = 0f;
        if (constraint.x * constraint.x + constraint.y * constraint.y <= 0.1f) return false;
        if (!instant && dragEffect == DragEffect.MomentumAndSpring)
        {
            Vector3 pos = transform.localPosition + constraint;
            pos.x = Mathf.Round(pos.x);
            pos.y = Mathf.Round(pos.y);
            SpringPanel.Begin(p.gameObject, pos, 13f).strength = 8f;
        }
        else
        {
            MoveRelative(constraint);
            currentMomentum = Vector3.zero;
        }
        return true;
    }

    /// <summary>Puts the view at the content's pivot corner (top-left by default).</summary>
    [ContextMenu("Reset Clipping Position")]
    public void ResetPosition()
    {
        if (!NGUITools.GetActive(this)) return;
        mCalculatedBounds = false;
        Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
        SetDragAmount(pv.x, 1f - pv.y, false);
        SetDragAmount(pv.x, 1f - pv.y, true);
    }

    /// <summary>Scrolls to a fraction of the scrollable range: x 0 = left, 1 = right; y 0 = top, 1 = bottom.</summary>
    public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        UIPanel p = panel;
        if (p == null) return;
        DisableSpring();
        Bounds b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y) return;
        Vector4 clip = p.finalClipRegion;
        float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
        float left = b.min.x + hx, right = b.max.x - hx, bottom = b.min.y + hy, top = b.max.y - hy;
        if (p.clipping == UIDrawCall.Clipping.SoftClip)
        {
            left -= p.clipSoftness.x; right += p.clipSoftness.x;
            bottom -= p.clipSoftness.y; top += p.clipSoftness.y;
        }
        float ox = left + (right - left) * x;
        float oy = top + (bottom - top) * y;
        if (!updateScrollbars)
        {
            Vector3 pos = transform.localPosition;
            if (canMoveHorizontally) pos.x += clip.x - ox;
            if (canMoveVertically) pos.y += clip.y - oy;
            transform.localPosition = pos;
        }
        if (canMoveHorizontally) clip.x = ox;
        if (canMoveVertically) clip.y = oy;
        Vector4 cr = p.baseClipRegion;
        p.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
        if (updateScrollbars) UpdateScrollbars(false);
    }

    /// <summary>Moves the content by a local offset.</summary>
    public virtual void MoveRelative(Vector3 relative)
    {
        transform.localPosition = transform.localPosition + relative;
        UIPanel p = panel;
        if (p != null)
        {
            Vector2 co = p.clipOffset;
            p.clipOffset = new Vector2(co.x - relative.x, co.y - relative.y);
        }
        UpdateScrollbars(false);
    }

    /// <summary>Moves the content by a world-space offset.</summary>
    public void MoveAbsolute(Vector3 absolute)
    {
        Vector3 a = transform.InverseTransformPoint(absolute);
        Vector3 b = transform.InverseTransformPoint(Vector3.zero);
        MoveRelative(a - b);
    }

    public void UpdateScrollbars() { UpdateScrollbars(true); }

    /// <summary>Shows the scroll position on the scroll bars (value 0..1, barSize = visible fraction).</summary>
    public virtual void UpdateScrollbars(bool recalculateBounds)
    {
        if (recalculateBounds) mCalculatedBounds = false;
        UIPanel p = panel;
        if (p == null || (horizontalScrollBar == null && verticalScrollBar == null)) return;
        Bounds b = bounds;
        Vector4 clip = p.finalClipRegion;
        mIgnoreCallbacks = true;
        if (horizontalScrollBar != null)
            SetBar(horizontalScrollBar, b.min.x, b.max.x, clip.x - clip.z * 0.5f, clip.x + clip.z * 0.5f, false);
        if (verticalScrollBar != null)
            SetBar(verticalScrollBar, b.min.y, b.max.y, clip.y - clip.w * 0.5f, clip.y + clip.w * 0.5f, true);
        mIgnoreCallbacks = false;
    }

    static void SetBar(UIProgressBar bar, float contentMin, float contentMax, float viewMin, float viewMax, bool inverted)
    {
        float content = contentMax - contentMin, view = viewMax - viewMin;
        float range = content - view;
        float f = range > 0.001f ? Mathf.Clamp01((viewMin - contentMin) / range) : 0f;
        bar.value = inverted ? 1f - f : f;
        UIScrollBar sb = bar as UIScrollBar;
        if (sb != null) sb.barSize = content > 0.001f ? Mathf.Clamp01(view / content) : 1f;
    }

    /// <summary>Scrolls to where the scroll bars say.</summary>
    public virtual void UpdatePosition()
    {
        if (mIgnoreCallbacks || (horizontalScrollBar == null && verticalScrollBar == null)) return;
        mIgnoreCallbacks = true;
        mCalculatedBounds = false;
        Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
        float x = horizontalScrollBar != null ? horizontalScrollBar.value : pv.x;
        float y = verticalScrollBar != null ? verticalScrollBar.value : 1f - pv.y;
        SetDragAmount(x, y, false);
        UpdateScrollbars(true);
        mIgnoreCallbacks = false;
    }

    public void OnScrollBar()
    {
        if (mIgnoreCallbacks) return;
        mIgnoreCallbacks = true;
        float x = horizontalScrollBar != null ? horizontalScrollBar.value : 0f;
        float y = verticalScrollBar != null ? verticalScrollBar.value : 0f;
        SetDragAmount(x, y, false);
        mIgnoreCallbacks = false;
    }

    /// <summary>Start or end of a drag (sent by UIDragScrollView). Releasing springs the content back into view.</summary>
    public void Press(bool pressed)
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        if (pressed)
        {
            if (disableDragIfFits && !shouldMove) return;
            mCalculatedBounds = false;
            mPressed = true;
            mDragStarted = false;
            currentMomentum = Vector3.zero;
            DisableSpring();
            return;
        }
        if (!mPressed) return;
        mPressed = false;
        UIPanel p = panel;
        if (restrictWithinPanel && p != null && p.clipping != UIDrawCall.Clipping.None)
            RestrictWithinBounds(dragEffect == DragEffect.None, canMoveHorizontally, canMoveVertically);
        if (mDragStarted && onDragFinished != null) onDragFinished();
        mDragStarted = false;
    }

    /// <summary>Moves the content by UICamera.currentTouch.delta along the allowed axes.</summary>
    public void Drag()
    {
        // NGUI projects the touch ray onto the panel's plane through the camera. Here the raw
        // pixel delta is only scaled by the root's pixelSizeAdjustment, for example 10 px × 1.5 =
        // 15 units, and the panel's own transform scale is ignored.
        if (!mPressed || !enabled || !gameObject.activeInHierarchy || UICamera.currentTouch == null) return;
        if (!mDragStarted)
        {
            mDragStarted = true;
            if (onDragStarted != null) onDragStarted();
        }
        Vector2 d = UICamera.currentTouch.delta;
        UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
        float adj = root != null ? root.pixelSizeAdjustment : 1f;
        Vector3 offset = new Vector3(d.x * adj, d.y * adj, 0f);
        if (movement == Movement.Horizontal) offset.y = 0f;
        else if (movement == Movement.Vertical) offset.x = 0f;
        else if (movement == Movement.Custom) { offset.x *= customMovement.x; offset.y *= customMovement.y; }
        MoveRelative(offset);
        if (restrictWithinPanel && dragEffect != DragEffect.MomentumAndSpring && panel != null && panel.clipping != UIDrawCall.Clipping.None)
            RestrictWithinBounds(true, canMoveHorizontally, canMoveVertically);
    }

    /// <summary>
    /// The wheel moves the content at once by delta × scrollWheelFactor × 100, for example 0.1 ×
    /// 0.25 × 100 = 2.5 units, instead of adding momentum that eases out as NGUI does.
    /// </summary>
    public void Scroll(float delta)
    {
        if (!enabled || !gameObject.activeInHierarchy || scrollWheelFactor == 0f) return;
        if (disableDragIfFits && !shouldMove) return;
        float d = delta * scrollWheelFactor * 100f;
        Vector3 offset = canMoveVertically ? new Vector3(0f, -d, 0f) : new Vector3(d, 0f, 0f);
        MoveRelative(offset);
        if (restrictWithinPanel) RestrictWithinBounds(true, canMoveHorizontally, canMoveVertically);
    }
}

/// <summary>Forwards presses, drags and scrolls on its object to a scroll view.</summary>
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    protected virtual void Start() { FindScrollView(); }

    void FindScrollView()
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(transform);
    }

    void OnPress(bool pressed)
    {
        if (!enabled || !NGUITools.GetActive(gameObject)) return;
        FindScrollView();
        if (scrollView != null) scrollView.Press(pressed);
    }

    void OnDrag(Vector2 delta)
    {
        if (!enabled || !NGUITools.GetActive(gameObject)) return;
        FindScrollView();
        if (scrollView != null) scrollView.Drag();
    }

    void OnScroll(float delta)
    {
        if (!enabled || !NGUITools.GetActive(gameObject)) return;
        FindScrollView();
        if (scrollView != null) scrollView.Scroll(delta);
    }
}

/// <summary>Springs a panel's transform to a target over frames, shifting its clipOffset to match; onFinished on arrival.</summary>
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public static SpringPanel current;

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    [NonSerialized] public OnFinished onFinished;

    protected virtual void Update() { AdvanceTowardsPosition(); }

    protected virtual void AdvanceTowardsPosition()
    {
        Transform t = transform;
        Vector3 before = t.localPosition;
        Vector3 after = NGUIMath.SpringLerp(before, target, strength, RealTime.deltaTime);
        Vector3 diff = after - target;
        bool done = diff.x * diff.x + diff.y * diff.y + diff.z * diff.z < 0.01f;
        if (done) { after = target; enabled = false; }
        t.localPosition = after;
        Vector3 moved = after - before;
        UIPanel p = GetComponent<UIPanel>();
        if (p != null)
        {
            Vector2 co = p.clipOffset;
            p.clipOffset = new Vector2(co.x - moved.x, co.y - moved.y);
        }
        UIScrollView sv = GetComponent<UIScrollView>();
        if (sv != null) sv.UpdateScrollbars(false);
        if (done && onFinished != null)
        {
            current = this;
            try { onFinished(); }
            finally { current = null; }
        }
    }

    /// <summary>Starts (or retargets) the spring on the object; onFinished is cleared.</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}

/// <summary>Springs a transform to a target position over frames.</summary>
public class SpringPosition : MonoBehaviour
{
    public delegate void OnFinished();

    public static SpringPosition current;

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public bool worldSpace = false;
    public bool ignoreTimeScale = false;
    public bool updateScrollView = false;
    [NonSerialized] public OnFinished onFinished;
    public GameObject eventReceiver;
    public string callWhenFinished;

    protected virtual void Update()
    {
        Transform t = transform;
        Vector3 before = worldSpace ? t.position : t.localPosition;
        // This always steps with RealTime.deltaTime, so ignoreTimeScale has no effect, whereas
        // NGUI uses the scaled Time.deltaTime when it is false.
        Vector3 after = NGUIMath.SpringLerp(before, target, strength, RealTime.deltaTime);
        Vector3 diff = after - target;
        bool done = diff.x * diff.x + diff.y * diff.y + diff.z * diff.z < 0.01f;
        if (done) { after = target; enabled = false; }
        if (worldSpace) t.position = after; else t.localPosition = after;
        if (updateScrollView)
        {
            UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
            if (sv != null) sv.UpdateScrollbars(true);
        }
        if (!done) return;
        current = this;
        try
        {
            if (onFinished != null) onFinished();
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
        }
        finally { current = null; }
    }

    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPosition sp = go.GetComponent<SpringPosition>();
        if (sp == null) sp = go.AddComponent<SpringPosition>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        if (!sp.enabled) sp.enabled = true;
        return sp;
    }
}

/// <summary>
/// Centers a scroll view on one of this object's children (via SpringPanel; onFinished when it arrives).
/// Without a scroll view above, the child is only recorded as centered and onFinished runs at once.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public float springStrength = 8f;
    /// <summary>
    /// nextPageThreshold is never read, so Recenter always picks the nearest child and never jumps
    /// to the next page after a long drag as NGUI can.
    /// </summary>
    public float nextPageThreshold = 0f;
    [NonSerialized] public SpringPanel.OnFinished onFinished;
    [NonSerialized] public OnCenterCallback onCenter;

    [NonSerialized] UIScrollView mScrollView;
    [NonSerialized] GameObject mCenteredObject;

    public GameObject centeredObject { get { return mCenteredObject; } }

    protected virtual void Start() { Recenter(); }
    protected virtual void OnEnable() { if (mScrollView != null) Recenter(); }

    void FindScrollView()
    {
        if (mScrollView != null) return;
        mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (mScrollView != null) mScrollView.onDragFinished = OnDragFinished;
    }

    void OnDragFinished() { if (enabled) Recenter(); }

    Vector3 PanelCenter()
    {
        Vector3[] corners = mScrollView.panel.worldCorners;
        return (corners[2] + corners[0]) * 0.5f;
    }

    /// <summary>Centers the active child nearest to the view's centre.</summary>
    [ContextMenu("Recenter")]
    public void Recenter()
    {
        FindScrollView();
        Transform trans = transform;
        bool hasView = mScrollView != null && mScrollView.panel != null;
        Vector3 center = hasView ? PanelCenter() : trans.position;
        Transform closest = null;
        float min = float.MaxValue;
        for (int i = 0; i < trans.childCount; ++i)
        {
            Transform t = trans.GetChild(i);
            if (!t.gameObject.activeInHierarchy) continue;
            Vector3 d = t.position - center;
            float sq = d.x * d.x + d.y * d.y + d.z * d.z;
            if (sq < min) { min = sq; closest = t; }
        }
        if (closest != null) CenterOn(closest);
    }

    /// <summary>Springs the view so the target is in its centre; sets centeredObject.</summary>
    public void CenterOn(Transform target)
    {
        FindScrollView();
        if (target == null) { mCenteredObject = null; if (onCenter != null) onCenter(null); return; }
        mCenteredObject = target.gameObject;
        if (mScrollView != null && mScrollView.panel != null)
        {
            Transform panelTrans = mScrollView.panel.cachedTransform;
            Vector3 offset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(PanelCenter());
            if (!mScrollView.canMoveHorizontally) offset.x = 0f;
            if (!mScrollView.canMoveVertically) offset.y = 0f;
            offset.z = 0f;
            SpringPanel.Begin(mScrollView.panel.cachedGameObject, panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
        }
        else if (onFinished != null) onFinished();
        if (onCenter != null) onCenter(mCenteredObject);
    }
}
