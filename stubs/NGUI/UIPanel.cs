// Stand-in for the NGUI UI kit: plain replacement without drawing, see README.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Groups widgets: depth, alpha and the clipping rectangle used by scroll views.</summary>
public class UIPanel : UIRect
{
    public enum RenderQueue { Automatic, StartAt, Explicit }

    public delegate void OnGeometryUpdated();
    public delegate void OnClippingMoved(UIPanel panel);

    /// <summary>Enabled panels, sorted by depth.</summary>
    public static List<UIPanel> list = new List<UIPanel>();

    [NonSerialized] public OnGeometryUpdated onGeometryUpdated;
    [NonSerialized] public OnClippingMoved onClipMove;
    public bool showInPanelTool = true;
    public bool generateNormals = false;
    public bool widgetsAreStatic = false;
    public bool cullWhileDragging = true;
    public bool alwaysOnScreen = false;
    public bool anchorOffset = false;
    public bool softBorderPadding = true;
    public RenderQueue renderQueue = RenderQueue.Automatic;
    public int startingRenderQueue = 3000;

    [NonSerialized] public List<UIWidget> widgets = new List<UIWidget>();
    [NonSerialized] public List<UIDrawCall> drawCalls = new List<UIDrawCall>();
    [NonSerialized] public Vector4 drawCallClipRange = new Vector4(0f, 0f, 1f, 1f);

    [SerializeField] float mAlpha = 1f;
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
    [SerializeField] int mDepth = 0;
    [SerializeField] int mSortingOrder = 0;
    [SerializeField] Vector2 mClipOffset = Vector2.zero;

    public static int CompareFunc(UIPanel a, UIPanel b)
    {
        if (a == b || a == null || b == null) return 0;
        int c = a.mDepth.CompareTo(b.mDepth);
        return c != 0 ? c : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a).CompareTo(System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b));
    }

    public static int nextUnusedDepth
    {
        get { int d = int.MinValue; foreach (UIPanel p in list) d = Math.Max(d, p.depth); return d == int.MinValue ? 0 : d + 1; }
    }

    public override bool canBeAnchored { get { return mClipping != UIDrawCall.Clipping.None; } }

    public override float alpha
    {
        get { return mAlpha; }
        set { float v = Mathf.Clamp01(value); if (mAlpha != v) { mAlpha = v; mChanged = true; } }
    }

    public int depth
    {
        get { return mDepth; }
        set { if (mDepth != value) { mDepth = value; list.Sort(CompareFunc); } }
    }

    public int sortingOrder { get { return mSortingOrder; } set { mSortingOrder = value; } }

    public float width { get { return GetViewSize().x; } }
    public float height { get { return GetViewSize().y; } }
    public bool halfPixelOffset { get { return false; } }
    public bool usedForUI { get { return true; } }
    public Vector3 drawCallOffset { get { return Vector3.zero; } }

    public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; mChanged = true; } }
    public bool hasClipping { get { return mClipping == UIDrawCall.Clipping.SoftClip || mClipping == UIDrawCall.Clipping.AlphaClip || mClipping == UIDrawCall.Clipping.TextureMask; } }
    public bool hasCumulativeClipping { get { return clipCount != 0; } }
    public bool clipsChildren { get { return hasClipping; } }

    public int clipCount
    {
        get { int n = 0; for (UIPanel p = this; p != null; p = p.parentPanel) if (p.hasClipping) ++n; return n; }
    }

    public UIPanel parentPanel
    {
        get { Transform t = cachedTransform.parent; return t != null ? NGUITools.FindInParents<UIPanel>(t) : null; }
    }

    /// <summary>Offset of the clipping region (scroll views move it against the panel's position).</summary>
    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set
        {
            if (Mathf.Abs(mClipOffset.x - value.x) > 0.001f || Mathf.Abs(mClipOffset.y - value.y) > 0.001f)
            {
                mClipOffset = value;
                if (onClipMove != null) onClipMove(this);
            }
        }
    }

    /// <summary>Clipping region before the offset: centre x, y and size z, w.</summary>
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { mClipRange = value; if (onClipMove != null) onClipMove(this); }
    }

    public Vector4 clipRange { get { return baseClipRegion; } set { baseClipRegion = value; } }

    /// <summary>The region seen through the panel, in its local space (screen-sized when not clipping).</summary>
    public Vector4 finalClipRegion
    {
        get
        {
            if (mClipping != UIDrawCall.Clipping.None)
                return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
            Vector2 size = GetViewSize();
            return new Vector4(mClipOffset.x, mClipOffset.y, size.x, size.y);
        }
    }

    public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }

    public override Vector3[] localCorners
    {
        get
        {
            Vector4 r = finalClipRegion;
            float x0 = r.x - r.z * 0.5f, y0 = r.y - r.w * 0.5f, x1 = x0 + r.z, y1 = y0 + r.w;
            return new[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
        }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            Vector3[] c = localCorners;
            Transform t = cachedTransform;
            for (int i = 0; i < 4; ++i) c[i] = t.TransformPoint(c[i]);
            return c;
        }
    }

    /// <summary>Size of the clipping region, or of the screen in UI units when not clipping.</summary>
    public Vector2 GetViewSize()
    {
        if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
        UIRoot rt = root;
        float adj = rt != null ? rt.pixelSizeAdjustment : 1f;
        return new Vector2(Screen.width * adj, Screen.height * adj);
    }

    public Vector2 GetWindowSize() { return GetViewSize(); }

    /// <summary>
    /// frameID is not used to cache the result, so every call walks up all the parents again; NGUI
    /// computes this only once per frame ID. The product of the alphas comes out the same either
    /// way.
    /// </summary>
    public override float CalculateFinalAlpha(int frameID)
    {
        UIRect p = parent;
        finalAlpha = (p != null ? p.CalculateFinalAlpha(frameID) : 1f) * mAlpha;
        return finalAlpha;
    }

    public void SetRect(float x, float y, float width, float height)
    {
        mClipRange = new Vector4(x + width * 0.5f, y + height * 0.5f, width, height);
    }

    /// <summary>
    /// Always true, whatever the four corners are, unlike NGUI, which tests them against the
    /// panel's clipping region and its alpha.
    /// </summary>
    public bool IsVisible(Vector3 a, Vector3 b, Vector3 c, Vector3 d) { return true; }
    /// <summary>
    /// Always true for any point, whereas NGUI returns false for a point outside the clipped area
    /// of a clipping panel.
    /// </summary>
    public bool IsVisible(Vector3 worldPos) { return true; }
    public bool IsVisible(UIWidget w) { return w != null && w.enabled && w.gameObject.activeInHierarchy; }
    public bool Affects(UIWidget w) { return w != null && w.panel == this; }

    /// <summary>
    /// This method does nothing, so no geometry is ever rebuilt; in NGUI it regenerates all of the
    /// panel's draw calls.
    /// </summary>
    public void RebuildAllDrawCalls() { }
    public void SetDirty() { mChanged = true; }
    public void Refresh() { mChanged = true; }
    public void SortWidgets() { widgets.Sort(UIWidget.PanelCompareFunc); }

    public void AddWidget(UIWidget w) { if (w != null && !widgets.Contains(w)) widgets.Add(w); }
    public void RemoveWidget(UIWidget w) { if (w != null) widgets.Remove(w); }

    /// <summary>
    /// This always gives null, because this stub never creates draw calls; NGUI returns the draw
    /// call that holds the widget's geometry.
    /// </summary>
    public UIDrawCall FindDrawCall(UIWidget w) { return null; }

    /// <summary>Offset that brings [min,max] (panel space) inside the visible region.</summary>
    public virtual Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector4 cr = finalClipRegion;
        float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
        Vector2 minArea = new Vector2(cr.x - hx, cr.y - hy), maxArea = new Vector2(cr.x + hx, cr.y + hy);
        if (mClipping == UIDrawCall.Clipping.SoftClip && softBorderPadding)
        {
            minArea.x += mClipSoftness.x; minArea.y += mClipSoftness.y;
            maxArea.x -= mClipSoftness.x; maxArea.y -= mClipSoftness.y;
        }
        Vector2 o = NGUIMath.ConstrainRect(min, max, minArea, maxArea);
        return new Vector3(o.x, o.y, 0f);
    }

    public bool ConstrainTargetToBounds(Transform target, ref Bounds targetBounds, bool immediate)
    {
        Vector3 offset = CalculateConstrainOffset(new Vector2(targetBounds.min.x, targetBounds.min.y), new Vector2(targetBounds.max.x, targetBounds.max.y));
        if (offset.x * offset.x + offset.y * offset.y <= 0f) return false;
        if (immediate)
        {
            target.localPosition = target.localPosition + offset;
            targetBounds.center = targetBounds.center + offset;
            SpringPosition sp = target.GetComponent<SpringPosition>();
            if (sp != null) sp.enabled = false;
        }
        else
        {
            SpringPosition sp = SpringPosition.Begin(target.gameObject, target.localPosition + offset, 13f);
            sp.ignoreTimeScale = true;
            sp.worldSpace = false;
        }
        return true;
    }

    public bool ConstrainTargetToBounds(Transform target, bool immediate)
    {
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(cachedTransform, target);
        return ConstrainTargetToBounds(target, ref b, immediate);
    }

    /// <summary>The panel above (or on) trans; none is created.</summary>
    public static UIPanel Find(Transform trans) { return Find(trans, false, -1); }
    public static UIPanel Find(Transform trans, bool createIfMissing) { return Find(trans, createIfMissing, -1); }

    public static UIPanel Find(Transform trans, bool createIfMissing, int layer)
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(trans);
        if (panel == null && createIfMissing && trans != null)
        {
            Transform t = trans;
            while (t.parent != null) t = t.parent;
            panel = t.gameObject.AddComponent<UIPanel>();
        }
        return panel;
    }

    protected override void OnInit()
    {
        base.OnInit();
        if (!list.Contains(this)) { list.Add(this); list.Sort(CompareFunc); }
    }

    protected override void OnDisable()
    {
        list.Remove(this);
        base.OnDisable();
    }

    protected override void OnAnchor()
    {
        if (mClipping == UIDrawCall.Clipping.None) return;
        float lt = AnchorValue(leftAnchor, true), rt = AnchorValue(rightAnchor, true);
        float bt = AnchorValue(bottomAnchor, false), tt = AnchorValue(topAnchor, false);
        Vector3 pos = cachedTransform.localPosition;
        Vector4 r = mClipRange;
        float x0 = pos.x + r.x - r.z * 0.5f, x1 = x0 + r.z, y0 = pos.y + r.y - r.w * 0.5f, y1 = y0 + r.w;
        if (!float.IsNaN(lt)) x0 = lt;
        if (!float.IsNaN(rt)) x1 = rt;
        if (!float.IsNaN(bt)) y0 = bt;
        if (!float.IsNaN(tt)) y1 = tt;
        mClipRange = new Vector4((x0 + x1) * 0.5f - pos.x, (y0 + y1) * 0.5f - pos.y, x1 - x0, y1 - y0);
    }
}

/// <summary>NGUI's batch of drawn geometry. The stand-in never creates any; it keeps the enums and queue numbers.</summary>
public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None = 0, TextureMask = 1, AlphaClip = 2, SoftClip = 3, ConstrainButDontClip = 4 }

    public static BetterList<UIDrawCall> activeList = new BetterList<UIDrawCall>();
    public static BetterList<UIDrawCall> inactiveList = new BetterList<UIDrawCall>();
    public static BetterList<UIDrawCall> list { get { return activeList; } }

    public int widgetCount;
    public int depthStart = int.MaxValue;
    public int depthEnd = int.MinValue;
    public UIPanel manager;
    public UIPanel panel;
    public bool alwaysOnScreen;
    public bool isDirty;

    [NonSerialized] int mRenderQueue = 3000;
    [NonSerialized] int mSortingOrder;

    public Material baseMaterial { get; set; }
    public Material dynamicMaterial { get { return baseMaterial; } }
    public Texture mainTexture { get; set; }
    public Shader shader { get; set; }

    public int renderQueue { get { return mRenderQueue; } set { mRenderQueue = value; } }
    public int finalRenderQueue { get { return mRenderQueue; } }
    public int sortingOrder { get { return mSortingOrder; } set { mSortingOrder = value; } }
    public Transform cachedTransform { get { return transform; } }

    public static int count { get { return activeList.size; } }

    public static void ClearAll() { activeList.Clear(); inactiveList.Clear(); }
    public static void ReleaseAll() { ClearAll(); }
    public static void ReleaseInactive() { inactiveList.Clear(); }

    public static int Count(UIPanel panel)
    {
        int n = 0;
        foreach (UIDrawCall dc in activeList) if (dc.manager == panel) ++n;
        return n;
    }
}

/// <summary>Root of a UI: decides the virtual screen height and scales its transform to match it.</summary>
public class UIRoot : MonoBehaviour
{
    public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

    public static List<UIRoot> list = new List<UIRoot>();

    public Scaling scalingStyle = Scaling.PixelPerfect;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;
    public bool adjustByDPI = false;
    public bool shrinkPortraitUI = false;

    /// <summary>
    /// adjustByDPI and shrinkPortraitUI are never read here, so screen DPI and portrait orientation
    /// never change the height, unlike NGUI, where both can alter it.
    /// </summary>
    public int activeHeight
    {
        get
        {
            if (scalingStyle == Scaling.FixedSize) return manualHeight;
            if (scalingStyle == Scaling.FixedSizeOnMobiles &&
                (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer))
                return manualHeight;
            int h = Math.Max(2, Screen.height);
            if (h < minimumHeight) return minimumHeight;
            if (h > maximumHeight) return maximumHeight;
            return h;
        }
    }

    public float pixelSizeAdjustment { get { return GetPixelSizeAdjustment(Screen.height); } }

    public float GetPixelSizeAdjustment(int height)
    {
        height = Math.Max(2, height);
        if (scalingStyle == Scaling.FixedSize) return (float)manualHeight / height;
        if (height < minimumHeight) return (float)minimumHeight / height;
        if (height > maximumHeight) return (float)maximumHeight / height;
        return 1f;
    }

    public static float GetPixelSizeAdjustment(GameObject go)
    {
        UIRoot r = NGUITools.FindInParents<UIRoot>(go);
        return r != null ? r.pixelSizeAdjustment : 1f;
    }

    protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }
    protected virtual void Start() { UpdateScale(); }
    protected virtual void Update() { UpdateScale(); }

    /// <summary>As NGUI: the root's scale is 2 / activeHeight, so the screen height spans 2 world units.</summary>
    public void UpdateScale()
    {
        int h = activeHeight;
        if (h <= 0) return;
        float size = 2f / h;
        Vector3 ls = transform.localScale;
        if (Mathf.Abs(ls.x - size) > 1e-6f || Mathf.Abs(ls.y - size) > 1e-6f || Mathf.Abs(ls.z - size) > 1e-6f)
            transform.localScale = new Vector3(size, size, size);
    }

    /// <summary>Sends the message to every GameObject under every root (active ones only).</summary>
    public static void Broadcast(string funcName)
    {
        foreach (UIRoot r in list.ToArray()) if (r != null) Send(r.transform, funcName, null, false);
    }

    public static void Broadcast(string funcName, object param)
    {
        foreach (UIRoot r in list.ToArray()) if (r != null) Send(r.transform, funcName, param, true);
    }

    static void Send(Transform t, string funcName, object param, bool withParam)
    {
        if (!t.gameObject.activeInHierarchy) return;
        if (withParam) t.gameObject.SendMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
        else t.gameObject.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
        for (int i = 0; i < t.childCount; ++i) Send(t.GetChild(i), funcName, param, withParam);
    }
}
