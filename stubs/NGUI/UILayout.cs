// Stand-in for the NGUI UI kit: plain replacement without drawing, see README.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places its children on a grid of cellWidth x cellHeight cells: x = column * cellWidth, y = -row * cellHeight
/// (columns and rows swap for a vertical arrangement), maxPerLine cells per line (0 = one line).
/// As NGUI: repositions at Start, then disables itself; repositionNow re-enables it for one Update.
/// </summary>
public class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public delegate void OnReposition();

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool animateSmoothly = false;
    public bool hideInactive = true;
    public bool keepWithinPanel = false;
    [NonSerialized] public OnReposition onReposition;
    [NonSerialized] public Comparison<Transform> onCustomSort;
    [HideInInspector] public bool sorted = false;

    [NonSerialized] protected bool mReposition;
    [NonSerialized] protected UIPanel mPanel;
    [NonSerialized] protected bool mInitDone;

    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    /// <summary>Children to place (active ones only when hideInactive), in sorting order.</summary>
    public BetterList<Transform> GetChildList()
    {
        Transform myTrans = transform;
        var list = new BetterList<Transform>();
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform t = myTrans.GetChild(i);
            if (!hideInactive || (t != null && t.gameObject.activeSelf)) list.Add(t);
        }
        if (sorting != Sorting.None)
        {
            if (sorting == Sorting.Alphabetic) list.Sort(SortByName);
            else if (sorting == Sorting.Horizontal) list.Sort(SortHorizontal);
            else if (sorting == Sorting.Vertical) list.Sort(SortVertical);
            else if (onCustomSort != null) list.Sort((a, b) => onCustomSort(a, b));
            else Sort(list);
        }
        else if (sorted) list.Sort(SortByName);
        return list;
    }

    public Transform GetChild(int index)
    {
        BetterList<Transform> list = GetChildList();
        return index >= 0 && index < list.size ? list[index] : null;
    }

    public int GetIndex(Transform trans) { return GetChildList().IndexOf(trans); }

    public void AddChild(Transform trans) { AddChild(trans, true); }

    public void AddChild(Transform trans, bool sort)
    {
        if (trans == null) return;
        trans.parent = transform;
        ResetPosition(GetChildList());
    }

    /// <summary>Takes the child out of the placement (it stays parented, as in NGUI) and places the rest.</summary>
    public bool RemoveChild(Transform t)
    {
        BetterList<Transform> list = GetChildList();
        if (!list.Remove(t)) return false;
        ResetPosition(list);
        return true;
    }

    public static int SortByName(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); }
    public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
    public static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

    protected virtual void Sort(BetterList<Transform> list) { }

    protected virtual void Init()
    {
        mInitDone = true;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
    }

    protected virtual void Start()
    {
        if (!mInitDone) Init();
        bool smooth = animateSmoothly;
        animateSmoothly = false;
        Reposition();
        animateSmoothly = smooth;
        enabled = false;
    }

    protected virtual void Update()
    {
        if (mReposition) Reposition();
        enabled = false;
    }

    /// <summary>Places the children now (before Start on an active grid it is left to Start, as in NGUI).</summary>
    [ContextMenu("Execute")]
    public virtual void Reposition()
    {
        if (!mInitDone && NGUITools.GetActive(this)) { mReposition = true; return; }
        if (!mInitDone) Init();
        mReposition = false;
        ResetPosition(GetChildList());
        if (keepWithinPanel) ConstrainWithinPanel();
        if (onReposition != null) onReposition();
    }

    protected void ResetPosition(BetterList<Transform> list)
    {
        mReposition = false;
        int x = 0, y = 0, maxX = 0, maxY = 0;
        var targets = new Vector3[list.size];
        for (int i = 0; i < list.size; ++i)
        {
            Transform t = list[i];
            float z = t.localPosition.z;
            targets[i] = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            maxX = Math.Max(maxX, x);
            maxY = Math.Max(maxY, y);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
        if (pivot != UIWidget.Pivot.TopLeft)
        {
            Vector2 po = NGUIMath.GetPivotOffset(pivot);
            float cols = arrangement == Arrangement.Horizontal ? maxX : maxY;
            float rows = arrangement == Arrangement.Horizontal ? maxY : maxX;
            float fx = cols * cellWidth * po.x;
            float fy = -rows * cellHeight * (1f - po.y);
            for (int i = 0; i < targets.Length; ++i) { targets[i].x -= fx; targets[i].y -= fy; }
        }
        for (int i = 0; i < list.size; ++i)
        {
            if (animateSmoothly) SpringPosition.Begin(list[i].gameObject, targets[i], 15f).updateScrollView = true;
            else list[i].localPosition = targets[i];
        }
    }

    public void ConstrainWithinPanel()
    {
        if (mPanel == null) return;
        BetterList<Transform> list = GetChildList();
        for (int i = 0; i < list.size; ++i) mPanel.ConstrainTargetToBounds(list[i], true);
    }
}

/// <summary>
/// Stacks its children by their widget bounds: in <see cref="columns"/> columns (0 = one row), rows going down
/// (or up) with <see cref="padding"/> around each cell. Repositions at Start, then disables itself.
/// </summary>
public class UITable : UIWidgetContainer
{
    public enum Direction { Down, Up }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public delegate void OnReposition();

    public int columns = 0;
    public Direction direction = Direction.Down;
    public Sorting sorting = Sorting.None;
    public bool hideInactive = true;
    public bool keepWithinPanel = false;
    public Vector2 padding = Vector2.zero;
    [NonSerialized] public OnReposition onReposition;
    [NonSerialized] public Comparison<Transform> onCustomSort;
    [HideInInspector] public bool sorted = false;

    [NonSerialized] protected UIPanel mPanel;
    [NonSerialized] protected bool mInitDone;
    [NonSerialized] protected bool mReposition;
    [NonSerialized] protected List<Transform> mChildren = new List<Transform>();

    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    /// <summary>The children being placed (same list instance across calls; refilled by Reposition).</summary>
    public List<Transform> children
    {
        get
        {
            if (mChildren.Count == 0)
            {
                Transform myTrans = transform;
                for (int i = 0; i < myTrans.childCount; ++i)
                {
                    Transform child = myTrans.GetChild(i);
                    if (child != null && (!hideInactive || child.gameObject.activeSelf)) mChildren.Add(child);
                }
                if (sorting == Sorting.Alphabetic || (sorting == Sorting.None && sorted)) mChildren.Sort(UIGrid.SortByName);
                else if (sorting == Sorting.Horizontal) mChildren.Sort(UIGrid.SortHorizontal);
                else if (sorting == Sorting.Vertical) mChildren.Sort(UIGrid.SortVertical);
                else if (sorting == Sorting.Custom && onCustomSort != null) mChildren.Sort(onCustomSort);
                else if (sorting == Sorting.Custom) Sort(mChildren);
            }
            return mChildren;
        }
    }

    public List<Transform> GetChildList() { mChildren.Clear(); return children; }

    protected virtual void Sort(List<Transform> list) { }

    protected virtual void Init()
    {
        mInitDone = true;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
    }

    protected virtual void Start()
    {
        Init();
        Reposition();
        enabled = false;
    }

    protected virtual void Update()
    {
        if (mReposition) Reposition();
        enabled = false;
    }

    [ContextMenu("Execute")]
    public virtual void Reposition()
    {
        if (!mInitDone && NGUITools.GetActive(this)) { mReposition = true; return; }
        if (!mInitDone) Init();
        mReposition = false;
        mChildren.Clear();
        List<Transform> ch = children;
        if (ch.Count > 0) RepositionVariableSize(ch);
        if (keepWithinPanel && mPanel != null)
        {
            mPanel.ConstrainTargetToBounds(transform, true);
            UIScrollView sv = mPanel.GetComponent<UIScrollView>();
            if (sv != null) sv.UpdateScrollbars(true);
        }
        if (onReposition != null) onReposition();
    }

    protected void RepositionVariableSize(List<Transform> list)
    {
        int cols = columns > 0 ? columns : list.Count;
        int rows = (list.Count + cols - 1) / cols;
        var bounds = new Bounds[list.Count];
        var colWidth = new float[cols];
        var rowHeight = new float[rows];
        for (int i = 0; i < list.Count; ++i)
        {
            Transform t = list[i];
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, !hideInactive);
            Vector3 s = t.localScale;
            Vector3 size = new Vector3(b.size.x * Mathf.Abs(s.x), b.size.y * Mathf.Abs(s.y), 0f);
            bounds[i] = new Bounds(new Vector3(b.center.x * s.x, b.center.y * s.y, 0f), size);
            colWidth[i % cols] = Math.Max(colWidth[i % cols], size.x);
            rowHeight[i / cols] = Math.Max(rowHeight[i / cols], size.y);
        }
        float yOffset = 0f;
        for (int r = 0; r < rows; ++r)
        {
            float xOffset = 0f;
            for (int c = 0; c < cols; ++c)
            {
                int i = r * cols + c;
                if (i >= list.Count) break;
                Bounds b = bounds[i];
                Transform t = list[i];
                Vector3 pos = t.localPosition;
                // Left edge of the bounds at the cell's left edge.
                pos.x = xOffset + padding.x + b.extents.x - b.center.x;
                // Top edge (bottom edge going up) of the bounds at the row's edge, centred in the row's height.
                float rowPad = (rowHeight[r] - b.size.y) * 0.5f;
                // With its default settings, NGUI's table puts a shorter cell against its row's
                // top edge, but this stub always centres each cell in its row's height. For
                // example, a 20-high cell in a 60-high row gets rowPad (60 - 20) * 0.5 = 20, so it
                // sits 20 below the row's top.
                if (direction == Direction.Down) pos.y = -(yOffset + padding.y + rowPad) - b.extents.y - b.center.y;
                else pos.y = yOffset + padding.y + rowPad + b.extents.y - b.center.y;
                t.localPosition = pos;
                xOffset += colWidth[c] + padding.x * 2f;
            }
            yOffset += rowHeight[r] + padding.y * 2f;
        }
    }
}
