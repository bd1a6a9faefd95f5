// Stand-in for the NGUI UI kit: plain replacement without drawing, see README.
using System;
using UnityEngine;

/// <summary>Base of widgets and panels: transform caching, alpha, corners and anchors.</summary>
public abstract class UIRect : MonoBehaviour
{
    /// <summary>One side's anchor: a target, a relative position on the target's side (0..1) and a pixel offset.</summary>
    [Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative = 0f;
        public int absolute = 0;
        [NonSerialized] public UIRect rect;
        [NonSerialized] public Camera targetCam;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }

        public void Set(Transform target, float relative, float absolute)
        {
            this.target = target;
            rect = target != null ? target.GetComponent<UIRect>() : null;
            Set(relative, absolute);
        }

        public void SetToNearest(float abs0, float abs1, float abs2) { SetToNearest(0f, 0.5f, 1f, abs0, abs1, abs2); }

        public void SetToNearest(float rel0, float rel1, float rel2, float abs0, float abs1, float abs2)
        {
            float a0 = Mathf.Abs(abs0), a1 = Mathf.Abs(abs1), a2 = Mathf.Abs(abs2);
            if (a0 < a1 && a0 < a2) Set(rel0, abs0);
            else if (a1 < a0 && a1 < a2) Set(rel1, abs1);
            else Set(rel2, abs2);
        }

        public Vector3[] GetSides(Transform relativeTo)
        {
            if (target == null) return null;
            if (rect == null) rect = target.GetComponent<UIRect>();
            // A target without a UIRect gives null here even when it holds a camera, whereas NGUI
            // returns the camera's view edges. AnchorValue then falls back to the target's
            // position as a single point.
            return rect != null ? rect.GetSides(relativeTo) : null;
        }
    }

    public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint(1f);
    public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

    [NonSerialized] protected bool mChanged = true;
    [NonSerialized] protected bool mStarted;
    [NonSerialized] public float finalAlpha = 1f;

    public GameObject cachedGameObject { get { return gameObject; } }
    public Transform cachedTransform { get { return transform; } }
    public Camera anchorCamera { get { return UICamera.mainCamera; } }

    public bool isFullyAnchored { get { return leftAnchor.target && rightAnchor.target && topAnchor.target && bottomAnchor.target; } }
    public virtual bool isAnchoredHorizontally { get { return leftAnchor.target || rightAnchor.target; } }
    public virtual bool isAnchoredVertically { get { return bottomAnchor.target || topAnchor.target; } }
    public virtual bool canBeAnchored { get { return true; } }
    public bool isAnchored { get { return isAnchoredHorizontally || isAnchoredVertically; } }

    /// <summary>The nearest UIRect above this one.</summary>
    public UIRect parent
    {
        get
        {
            Transform p = cachedTransform.parent;
            return p != null ? NGUITools.FindInParents<UIRect>(p) : null;
        }
    }

    public UIRoot root { get { return NGUITools.FindInParents<UIRoot>(cachedTransform); } }

    public abstract float alpha { get; set; }
    public abstract float CalculateFinalAlpha(int frameID);

    /// <summary>Corners in local space: bottom-left, top-left, top-right, bottom-right.</summary>
    public abstract Vector3[] localCorners { get; }
    public abstract Vector3[] worldCorners { get; }

    /// <summary>Middles of the left, top, right and bottom sides, in the space of relativeTo (world when null).</summary>
    public virtual Vector3[] GetSides(Transform relativeTo)
    {
        Vector3[] c = worldCorners;
        var sides = new Vector3[]
        {
            (c[0] + c[1]) * 0.5f, (c[1] + c[2]) * 0.5f, (c[2] + c[3]) * 0.5f, (c[0] + c[3]) * 0.5f,
        };
        if (relativeTo != null)
            for (int i = 0; i < 4; ++i) sides[i] = relativeTo.InverseTransformPoint(sides[i]);
        return sides;
    }

    /// <summary>
    /// includeChildren is ignored and only this rect is marked changed, whereas NGUI also
    /// invalidates the child rects when it is true.
    /// </summary>
    public virtual void Invalidate(bool includeChildren) { mChanged = true; }
    public virtual void ParentHasChanged() { mChanged = true; }

    public void SetAnchor(Transform t)
    {
        leftAnchor.Set(t, 0f, 0f); rightAnchor.Set(t, 1f, 0f);
        bottomAnchor.Set(t, 0f, 0f); topAnchor.Set(t, 1f, 0f);
        ResetAnchors();
        UpdateAnchors();
    }

    public void SetAnchor(GameObject go) { SetAnchor(go != null ? go.transform : null); }

    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        Transform t = go != null ? go.transform : null;
        leftAnchor.Set(t, 0f, left); rightAnchor.Set(t, 1f, right);
        bottomAnchor.Set(t, 0f, bottom); topAnchor.Set(t, 1f, top);
        ResetAnchors();
        UpdateAnchors();
    }

    public void ResetAnchors()
    {
        foreach (AnchorPoint a in new[] { leftAnchor, rightAnchor, bottomAnchor, topAnchor })
            a.rect = a.target != null ? a.target.GetComponent<UIRect>() : null;
    }

    public void ResetAndUpdateAnchors() { ResetAnchors(); UpdateAnchors(); }

    /// <summary>Applies the anchors now (only those that have a target).</summary>
    public void UpdateAnchors() { if (isAnchored) OnAnchor(); }

    protected abstract void OnAnchor();

    /// <summary>Position of an anchored side in the parent's space, or NaN when the side has no target.</summary>
    protected float AnchorValue(AnchorPoint a, bool horizontal)
    {
        if (a.target == null) return float.NaN;
        Transform parentT = cachedTransform.parent;
        Vector3[] sides = a.GetSides(parentT);
        float v0, v1;
        if (sides != null)
        {
            if (horizontal) { v0 = sides[0].x; v1 = sides[2].x; }
            else { v0 = sides[3].y; v1 = sides[1].y; }
        }
        else
        {
            Vector3 p = parentT != null ? parentT.InverseTransformPoint(a.target.position) : a.target.position;
            v0 = v1 = horizontal ? p.x : p.y;
        }
        return v0 + (v1 - v0) * a.relative + a.absolute;
    }

    protected virtual void OnEnable()
    {
        mChanged = true;
        if (mStarted && updateAnchors == AnchorUpdate.OnEnable) UpdateAnchors();
        OnInit();
    }

    protected virtual void OnInit() { }

    protected virtual void Start()
    {
        mStarted = true;
        OnStart();
        UpdateAnchors();
    }

    protected virtual void OnStart() { }

    protected virtual void Update()
    {
        if (updateAnchors == AnchorUpdate.OnUpdate && isAnchored) OnAnchor();
        OnUpdate();
    }

    protected virtual void OnUpdate() { }

    protected virtual void OnDisable() { }
}
