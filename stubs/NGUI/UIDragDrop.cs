// Stand-in for the NGUI UI kit: plain replacement without drawing, see README.
using System;
using UnityEngine;

/// <summary>
/// An item that can be dragged and dropped onto a <see cref="UIDragDropContainer"/> (or back where it was).
/// UICamera.Drag(item, delta, surface) sends it the messages NGUI would.
/// </summary>
public class UIDragDropItem : MonoBehaviour
{
    public enum Restriction { None, Horizontal, Vertical, PressAndHold }

    public Restriction restriction = Restriction.None;
    public bool cloneOnDrag = false;
    [HideInInspector] public float pressAndHoldDelay = 1f;

    [NonSerialized] protected Transform mTrans;
    [NonSerialized] protected Transform mParent;
    [NonSerialized] protected Collider mCollider;
    [NonSerialized] protected UIButton mButton;
    [NonSerialized] protected UIRoot mRoot;
    [NonSerialized] protected UIGrid mGrid;
    [NonSerialized] protected UITable mTable;
    [NonSerialized] protected int mTouchID = int.MinValue;
    [NonSerialized] protected float mDragStartTime;
    [NonSerialized] protected UIDragScrollView mDragScrollView;
    [NonSerialized] protected bool mPressed;
    [NonSerialized] protected bool mDragging;

    protected virtual void Awake() { mTrans = transform; }

    protected virtual void Start()
    {
        mTrans = transform;
        mCollider = GetComponent<Collider>();
        mButton = GetComponent<UIButton>();
        mDragScrollView = GetComponent<UIDragScrollView>();
    }

    protected virtual void OnPress(bool isPressed)
    {
        mPressed = isPressed;
        if (isPressed) mDragStartTime = RealTime.time + pressAndHoldDelay;
    }

    protected virtual void OnDragStart()
    {
        if (!enabled || mTouchID != int.MinValue) return;
        if (mTrans == null) Start();
        if (restriction != Restriction.None && UICamera.currentTouch != null)
        {
            Vector2 delta = UICamera.currentTouch.totalDelta;
            if (restriction == Restriction.Horizontal && Mathf.Abs(delta.x) < Mathf.Abs(delta.y)) return;
            if (restriction == Restriction.Vertical && Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) return;
            if (restriction == Restriction.PressAndHold && mDragStartTime > RealTime.time) return;
        }
        if (cloneOnDrag)
        {
            GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localRotation = transform.localRotation;
            clone.transform.localScale = transform.localScale;
            UIButtonColor bc = clone.GetComponent<UIButtonColor>();
            UIButtonColor mine = GetComponent<UIButtonColor>();
            if (bc != null && mine != null) bc.defaultColor = mine.defaultColor;
            if (UICamera.currentTouch != null) UICamera.currentTouch.dragged = clone;
            UIDragDropItem item = clone.GetComponent<UIDragDropItem>();
            item.Start();
            item.mDragging = true;
            item.OnDragDropStart();
        }
        else
        {
            mDragging = true;
            OnDragDropStart();
        }
    }

    protected virtual void OnDrag(Vector2 delta)
    {
        if (!enabled || !mDragging || mTouchID != UICamera.currentTouchID) return;
        float adj = mRoot != null ? mRoot.pixelSizeAdjustment : 1f;
        OnDragDropMove(new Vector3(delta.x * adj, delta.y * adj, 0f));
    }

    protected virtual void OnDragEnd()
    {
        if (!enabled || !mDragging || mTouchID != UICamera.currentTouchID) return;
        mDragging = false;
        OnDragDropRelease(UICamera.hoveredObject);
    }

    /// <summary>Lifts the item: remembers parent, grid and table, moves it under the drag root.</summary>
    protected virtual void OnDragDropStart()
    {
        if (mTrans == null) Start();
        if (mDragScrollView != null) mDragScrollView.enabled = false;
        if (mButton != null) mButton.isEnabled = false;
        else if (mCollider != null) mCollider.enabled = false;
        mTouchID = UICamera.currentTouchID;
        mParent = mTrans.parent;
        mRoot = FindExistingInParents<UIRoot>(mParent);
        mGrid = FindExistingInParents<UIGrid>(mParent);
        mTable = FindExistingInParents<UITable>(mParent);
        if (UIDragDropRoot.root != null) mTrans.parent = UIDragDropRoot.root;
        Vector3 pos = mTrans.localPosition;
        pos.z = 0f;
        mTrans.localPosition = pos;
        TweenPosition tp = GetComponent<TweenPosition>();
        if (tp != null) tp.enabled = false;
        SpringPosition sp = GetComponent<SpringPosition>();
        if (sp != null) sp.enabled = false;
        NGUITools.MarkParentAsChanged(gameObject);
        if (mTable != null) mTable.repositionNow = true;
        if (mGrid != null) mGrid.repositionNow = true;
    }

    protected virtual void OnDragDropMove(Vector3 delta) { mTrans.localPosition = mTrans.localPosition + delta; }

    /// <summary>Drops the item: onto the container under surface, else back to its parent. A clone is destroyed.</summary>
    protected virtual void OnDragDropRelease(GameObject surface)
    {
        if (cloneOnDrag)
        {
            NGUITools.Destroy(gameObject);
            return;
        }
        mTouchID = int.MinValue;
        if (mButton != null) mButton.isEnabled = true;
        else if (mCollider != null) mCollider.enabled = true;
        UIDragDropContainer container = surface != null ? FindExistingInParents<UIDragDropContainer>(surface.transform) : null;
        if (container != null)
        {
            mTrans.parent = container.reparentTarget != null ? container.reparentTarget : container.transform;
            Vector3 pos = mTrans.localPosition;
            pos.z = 0f;
            mTrans.localPosition = pos;
        }
        else mTrans.parent = mParent;
        mParent = mTrans.parent;
        mGrid = FindExistingInParents<UIGrid>(mParent);
        mTable = FindExistingInParents<UITable>(mParent);
        if (mDragScrollView != null) mDragScrollView.enabled = true;
        NGUITools.MarkParentAsChanged(gameObject);
        if (mTable != null) mTable.repositionNow = true;
        if (mGrid != null) mGrid.repositionNow = true;
        OnDragDropEnd();
    }

    protected virtual void OnDragDropEnd() { }

    /// <summary>
    /// NGUITools.FindInParents that adds nothing: a placeholder adds a missing component on
    /// GetComponent, where a real prefab's parents have none.
    /// </summary>
    static T FindExistingInParents<T>(Transform trans) where T : Component
    {
        for (; trans != null; trans = trans.parent)
        {
            T[] found = trans.gameObject.GetComponents<T>();
            if (found.Length > 0) return found[0];
        }
        return null;
    }
}

/// <summary>A surface that accepts dropped items (they are re-parented to reparentTarget or to it).</summary>
public class UIDragDropContainer : MonoBehaviour
{
    /// <summary>
    /// NGUI's own container fills this field with its own transform in Start when it is left empty,
    /// but this stub never does, so the field stays null. UIDragDropItem then falls back to the
    /// container's own transform when it re-parents a dropped item.
    /// </summary>
    public Transform reparentTarget;
}

/// <summary>Where dragged items live while dragged.</summary>
public class UIDragDropRoot : MonoBehaviour
{
    public static Transform root;

    protected virtual void OnEnable() { root = transform; }
    protected virtual void OnDisable() { if (root == transform) root = null; }
}
