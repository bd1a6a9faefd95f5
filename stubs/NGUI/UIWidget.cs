// Stand-in for the NGUI UI kit: plain replacement without drawing, see README.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A rectangle with a colour, a depth and a pivot; nothing is drawn.</summary>
public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    public delegate void OnDimensionsChanged();
    public delegate bool HitCheck(Vector3 worldPos);

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;

    [NonSerialized] public OnDimensionsChanged onChange;
    [NonSerialized] public HitCheck hitCheck;
    public bool autoResizeBoxCollider = false;
    public bool hideIfOffScreen = false;
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    public float aspectRatio = 1f;
    public bool fillGeometry = true;

    /// <summary>Always null: the stand-in creates no draw calls.</summary>
    [NonSerialized] public UIDrawCall drawCall;

    [NonSerialized] UIPanel mPanel;
    [NonSerialized] protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);
    [NonSerialized] protected Material mMat;
    [NonSerialized] protected Texture mTex;
    [NonSerialized] protected Shader mShader;

    /// <summary>The panel above the widget (looked up each time, so re-parenting is followed).</summary>
    public UIPanel panel { get { return RefreshPanel(); } set { mPanel = value; } }

    /// <summary>Finds the panel above and moves the widget's registration to it if it changed.</summary>
    UIPanel RefreshPanel()
    {
        UIPanel p = UIPanel.Find(cachedTransform);
        if (p != mPanel)
        {
            if (mPanel != null) mPanel.RemoveWidget(this);
            mPanel = p;
            if (p != null && enabled && gameObject.activeInHierarchy) p.AddWidget(this);
        }
        return p;
    }

    public int width
    {
        get { return mWidth; }
        set { SetDimensions(value, keepAspectRatio == AspectRatioSource.BasedOnWidth ? Mathf.RoundToInt(value / aspectRatio) : mHeight); }
    }

    public int height
    {
        get { return mHeight; }
        set { SetDimensions(keepAspectRatio == AspectRatioSource.BasedOnHeight ? Mathf.RoundToInt(value * aspectRatio) : mWidth, value); }
    }

    public Color color
    {
        get { return mColor; }
        set { if (!mColor.Equals(value)) { mColor = value; mChanged = true; } }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { if (mColor.a != value) { mColor.a = value; mChanged = true; } }
    }

    public bool isVisible { get { return enabled && gameObject.activeInHierarchy && finalAlpha > 0.001f; } }
    /// <summary>
    /// Always false in this stub, which builds no geometry; in NGUI it reports whether the widget's
    /// generated geometry holds vertices.
    /// </summary>
    public bool hasVertices { get { return false; } }

    public Pivot rawPivot { get { return mPivot; } set { mPivot = value; mChanged = true; } }

    /// <summary>Changing the pivot keeps the rectangle where it is (the transform moves).</summary>
    public Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot == value) return;
            Vector3 before = worldCorners[0];
            mPivot = value;
            mChanged = true;
            Vector3 after = worldCorners[0];
            Transform t = cachedTransform;
            Vector3 pos = t.position;
            float z = t.localPosition.z;
            pos.x += before.x - after.x;
            pos.y += before.y - after.y;
            t.position = pos;
            pos = t.localPosition;
            pos.x = Mathf.Round(pos.x); pos.y = Mathf.Round(pos.y); pos.z = z;
            t.localPosition = pos;
        }
    }

    public int depth
    {
        get { return mDepth; }
        set { if (mDepth != value) { mDepth = value; mChanged = true; } }
    }

    public int raycastDepth { get { UIPanel p = panel; return p != null ? mDepth + p.depth * 1000 : mDepth; } }

    public virtual Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(pivot); } }
    public virtual int minWidth { get { return 2; } }
    public virtual int minHeight { get { return 2; } }
    public virtual Vector4 border { get { return Vector4.zero; } set { } }

    /// <summary>Part of the rectangle that would be drawn (x0, y0, x1, y1 as 0..1); progress bars use it.</summary>
    public Vector4 drawRegion { get { return mDrawRegion; } set { mDrawRegion = value; mChanged = true; } }

    public virtual Vector4 drawingDimensions
    {
        get
        {
            Vector2 o = pivotOffset;
            float x0 = -o.x * mWidth, y0 = -o.y * mHeight;
            return new Vector4(x0 + mDrawRegion.x * mWidth, y0 + mDrawRegion.y * mHeight,
                x0 + mDrawRegion.z * mWidth, y0 + mDrawRegion.w * mHeight);
        }
    }

    public virtual Material material { get { return mMat; } set { mMat = value; } }
    public virtual Texture mainTexture { get { return mTex != null ? mTex : (mMat != null ? mMat.mainTexture : null); } set { mTex = value; } }
    public virtual Shader shader { get { return mShader != null ? mShader : (mMat != null ? mMat.shader : null); } set { mShader = value; } }

    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    public override Vector3[] localCorners
    {
        get
        {
            Vector2 o = pivotOffset;
            float x0 = -o.x * mWidth, y0 = -o.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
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

    public Vector3 localCenter
    {
        get { Vector3[] c = localCorners; return (c[0] + c[2]) * 0.5f; }
    }

    public Vector3 worldCenter { get { return cachedTransform.TransformPoint(localCenter); } }

    public override float CalculateFinalAlpha(int frameID)
    {
        UIRect p = parent;
        finalAlpha = (p != null ? p.CalculateFinalAlpha(frameID) : 1f) * mColor.a;
        return finalAlpha;
    }

    public float CalculateCumulativeAlpha(int frameID) { return CalculateFinalAlpha(frameID); }

    public void SetDimensions(int w, int h)
    {
        w = Math.Max(w, minWidth);
        h = Math.Max(h, minHeight);
        if (mWidth == w && mHeight == h) return;
        mWidth = w;
        mHeight = h;
        mChanged = true;
        if (autoResizeBoxCollider) ResizeCollider();
        if (onChange != null) onChange();
    }

    public void SetRect(float x, float y, float w, float h)
    {
        Vector2 po = pivotOffset;
        Transform t = cachedTransform;
        Vector3 pos = t.localPosition;
        t.localPosition = new Vector3(Mathf.Floor(x + po.x * w + 0.5f), Mathf.Floor(y + po.y * h + 0.5f), pos.z);
        SetDimensions(Mathf.FloorToInt(w + 0.5f), Mathf.FloorToInt(h + 0.5f));
    }

    public void ResizeCollider() { if (GetComponent<BoxCollider>() != null) NGUITools.UpdateWidgetCollider(gameObject, true); }

    public virtual void MakePixelPerfect()
    {
        Transform t = cachedTransform;
        Vector3 pos = t.localPosition;
        t.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
        Vector3 ls = t.localScale;
        t.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
    }

    public virtual void MarkAsChanged() { mChanged = true; }
    public void SetDirty() { mChanged = true; }
    /// <summary>
    /// Empty in this stub; in NGUI it checks the widget's layer against its panel's layer and moves
    /// the widget to the panel's layer when they differ.
    /// </summary>
    public void CheckLayer() { }
    /// <summary>
    /// Only returns the panel found above the widget, or null, and never adds one; in NGUI this
    /// call creates a panel when none exists above an active widget.
    /// </summary>
    public UIPanel CreatePanel() { return panel; }
    public void RemoveFromPanel() { if (mPanel != null) mPanel.RemoveWidget(this); mPanel = null; }

    public Bounds CalculateBounds() { return CalculateBounds(null); }

    public Bounds CalculateBounds(Transform relativeParent)
    {
        var acc = new NGUIMath.MinMax();
        foreach (Vector3 c in relativeParent == null ? localCorners : worldCorners)
            acc.Add(relativeParent == null ? c : relativeParent.InverseTransformPoint(c));
        return acc.ToBounds();
    }

    public static int FullCompareFunc(UIWidget left, UIWidget right)
    {
        int val = UIPanel.CompareFunc(left.panel, right.panel);
        return val == 0 ? PanelCompareFunc(left, right) : val;
    }

    public static int PanelCompareFunc(UIWidget left, UIWidget right) { return left.mDepth.CompareTo(right.mDepth); }

    public override void ParentHasChanged()
    {
        base.ParentHasChanged();
        RefreshPanel();
    }

    protected override void OnInit()
    {
        base.OnInit();
        UIPanel p = panel;
        if (p != null) p.AddWidget(this);
    }

    protected override void OnDisable()
    {
        RemoveFromPanel();
        base.OnDisable();
    }

    protected virtual void OnDestroy() { RemoveFromPanel(); }

    protected override void OnAnchor()
    {
        Transform t = cachedTransform;
        Vector3 pos = t.localPosition;
        Vector2 po = pivotOffset;
        float lt = AnchorValue(leftAnchor, true), rt = AnchorValue(rightAnchor, true);
        float bt = AnchorValue(bottomAnchor, false), tt = AnchorValue(topAnchor, false);
        float x0 = pos.x - po.x * mWidth, x1 = x0 + mWidth;
        float y0 = pos.y - po.y * mHeight, y1 = y0 + mHeight;
        if (!float.IsNaN(lt) && !float.IsNaN(rt)) { x0 = lt; x1 = rt; }
        else if (!float.IsNaN(lt)) { x0 = lt; x1 = lt + mWidth; }
        else if (!float.IsNaN(rt)) { x1 = rt; x0 = rt - mWidth; }
        if (!float.IsNaN(bt) && !float.IsNaN(tt)) { y0 = bt; y1 = tt; }
        else if (!float.IsNaN(bt)) { y0 = bt; y1 = bt + mHeight; }
        else if (!float.IsNaN(tt)) { y1 = tt; y0 = tt - mHeight; }
        int w = Mathf.FloorToInt(x1 - x0 + 0.5f), h = Mathf.FloorToInt(y1 - y0 + 0.5f);
        Vector3 np = new Vector3(Mathf.Round(x0 + po.x * w), Mathf.Round(y0 + po.y * h), pos.z);
        if (np.x != pos.x || np.y != pos.y) t.localPosition = np;
        SetDimensions(w, h);
    }
}

/// <summary>Common base of sprites and textures: sprite type, fill and flip settings.</summary>
public abstract class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
    public enum AdvancedType { Invisible, Sliced, Tiled }
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    [SerializeField] protected Type mType = Type.Simple;
    [SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
    [SerializeField] protected float mFillAmount = 1f;
    [SerializeField] protected bool mInvert = false;
    [SerializeField] protected Flip mFlip = Flip.Nothing;

    public AdvancedType centerType = AdvancedType.Sliced;
    public AdvancedType leftType = AdvancedType.Sliced;
    public AdvancedType rightType = AdvancedType.Sliced;
    public AdvancedType bottomType = AdvancedType.Sliced;
    public AdvancedType topType = AdvancedType.Sliced;

    public virtual Type type { get { return mType; } set { if (mType != value) { mType = value; MarkAsChanged(); } } }
    public Flip flip { get { return mFlip; } set { if (mFlip != value) { mFlip = value; MarkAsChanged(); } } }
    public FillDirection fillDirection { get { return mFillDirection; } set { if (mFillDirection != value) { mFillDirection = value; MarkAsChanged(); } } }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { float v = Mathf.Clamp01(value); if (mFillAmount != v) { mFillAmount = v; MarkAsChanged(); } }
    }

    public bool invert { get { return mInvert; } set { if (mInvert != value) { mInvert = value; MarkAsChanged(); } } }

    public bool hasBorder { get { Vector4 b = border; return b.x != 0f || b.y != 0f || b.z != 0f || b.w != 0f; } }
    /// <summary>
    /// Fixed false here, and UISprite does not override it in this stub; in NGUI a sprite reports
    /// its atlas's premultiplied-alpha setting.
    /// </summary>
    public virtual bool premultipliedAlpha { get { return false; } }
    /// <summary>
    /// Fixed at 1 here, and UISprite does not override it in this stub; in NGUI a sprite takes its
    /// atlas's pixel size.
    /// </summary>
    public virtual float pixelSize { get { return 1f; } }
}

/// <summary>A sprite from an atlas, named by <see cref="spriteName"/>.</summary>
public class UISprite : UIBasicSprite
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;
    [SerializeField] bool mFillCenter = true;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { if (mAtlas != value) { mAtlas = value; MarkAsChanged(); } }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { if (mSpriteName != value) { mSpriteName = value; MarkAsChanged(); } }
    }

    public bool isValid { get { return GetAtlasSprite() != null; } }
    public bool fillCenter { get { return mFillCenter; } set { mFillCenter = value; } }

    public UISpriteData GetAtlasSprite()
    {
        return mAtlas != null && !string.IsNullOrEmpty(mSpriteName) ? mAtlas.GetSprite(mSpriteName) : null;
    }

    public void SetAtlasSprite(UISpriteData sp) { mSpriteName = sp != null ? sp.name : null; MarkAsChanged(); }

    public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : base.material; } set { base.material = value; } }
    public override Texture mainTexture { get { return mAtlas != null ? mAtlas.texture : base.mainTexture; } set { base.mainTexture = value; } }

    public override Vector4 border
    {
        get
        {
            UISpriteData sp = GetAtlasSprite();
            return sp == null ? Vector4.zero : new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop);
        }
        set { }
    }

    /// <summary>Simple and filled sprites take the size of their atlas entry, when the atlas knows it.</summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        UISpriteData sp = GetAtlasSprite();
        if (sp != null && (mType == Type.Simple || mType == Type.Filled || !sp.hasBorder))
            SetDimensions(sp.width + sp.paddingLeft + sp.paddingRight, sp.height + sp.paddingTop + sp.paddingBottom);
    }
}

/// <summary>A widget showing a texture.</summary>
public class UITexture : UIBasicSprite
{
    [SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
    [SerializeField] Vector4 mBorder = Vector4.zero;

    public override Texture mainTexture
    {
        get { return base.mainTexture; }
        set { if (mTex != value) { mTex = value; MarkAsChanged(); } }
    }

    public Rect uvRect { get { return mRect; } set { mRect = value; MarkAsChanged(); } }
    public override Vector4 border { get { return mBorder; } set { mBorder = value; } }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        Texture tex = mainTexture;
        if (tex != null && mType == Type.Simple)
            SetDimensions(Mathf.RoundToInt(tex.width * mRect.width), Mathf.RoundToInt(tex.height * mRect.height));
    }
}

/// <summary>Sprite entry of an atlas (pixel rectangle, border and padding).</summary>
[Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int x, y, width, height;
    public int borderLeft, borderRight, borderTop, borderBottom;
    public int paddingLeft, paddingRight, paddingTop, paddingBottom;

    public bool hasBorder { get { return (borderLeft | borderRight | borderTop | borderBottom) != 0; } }
    public bool hasPadding { get { return (paddingLeft | paddingRight | paddingTop | paddingBottom) != 0; } }

    public void SetRect(int x, int y, int width, int height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public void SetPadding(int left, int bottom, int right, int top) { paddingLeft = left; paddingBottom = bottom; paddingRight = right; paddingTop = top; }
    public void SetBorder(int left, int bottom, int right, int top) { borderLeft = left; borderBottom = bottom; borderRight = right; borderTop = top; }

    public void CopyFrom(UISpriteData sd)
    {
        name = sd.name;
        SetRect(sd.x, sd.y, sd.width, sd.height);
        SetBorder(sd.borderLeft, sd.borderBottom, sd.borderRight, sd.borderTop);
        SetPadding(sd.paddingLeft, sd.paddingBottom, sd.paddingRight, sd.paddingTop);
    }

    public void CopyBorderFrom(UISpriteData sd) { SetBorder(sd.borderLeft, sd.borderBottom, sd.borderRight, sd.borderTop); }
}

/// <summary>A named list of sprites sharing one material; the stand-in only keeps the data.</summary>
public class UIAtlas : MonoBehaviour
{
    [SerializeField] Material material;
    [SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
    [SerializeField] float mPixelSize = 1f;
    [SerializeField] UIAtlas mReplacement;

    public Material spriteMaterial
    {
        get { return mReplacement != null ? mReplacement.spriteMaterial : material; }
        set { material = value; }
    }

    public Texture texture { get { Material m = spriteMaterial; return m != null ? m.mainTexture : null; } }
    /// <summary>
    /// Fixed false in this stub; in NGUI an atlas reports true when its material uses a
    /// premultiplied-alpha shader, and it defers to a replacement atlas.
    /// </summary>
    public bool premultipliedAlpha { get { return false; } }
    public float pixelSize { get { return mPixelSize; } set { mPixelSize = value; } }
    public UIAtlas replacement { get { return mReplacement; } set { mReplacement = value; } }

    public List<UISpriteData> spriteList
    {
        get { return mReplacement != null ? mReplacement.spriteList : mSprites; }
        set { if (mReplacement != null) mReplacement.spriteList = value; else mSprites = value; }
    }

    public UISpriteData GetSprite(string name)
    {
        if (mReplacement != null) return mReplacement.GetSprite(name);
        if (string.IsNullOrEmpty(name)) return null;
        foreach (UISpriteData s in mSprites) if (s != null && s.name == name) return s;
        return null;
    }

    public string GetRandomSprite(string startsWith)
    {
        var names = new List<string>();
        foreach (UISpriteData s in spriteList) if (s.name.StartsWith(startsWith)) names.Add(s.name);
        return names.Count > 0 ? names[UnityEngine.Random.Range(0, names.Count)] : null;
    }

    public BetterList<string> GetListOfSprites()
    {
        var list = new BetterList<string>();
        foreach (UISpriteData s in spriteList) if (s != null && !string.IsNullOrEmpty(s.name)) list.Add(s.name);
        return list;
    }

    public BetterList<string> GetListOfSprites(string match)
    {
        var list = new BetterList<string>();
        foreach (UISpriteData s in spriteList)
            if (s != null && !string.IsNullOrEmpty(s.name) && (string.IsNullOrEmpty(match) || s.name.IndexOf(match, StringComparison.OrdinalIgnoreCase) >= 0))
                list.Add(s.name);
        return list;
    }

    public void SortAlphabetically() { spriteList.Sort((a, b) => string.CompareOrdinal(a.name, b.name)); }
    public void MarkSpriteListAsChanged() { }
    /// <summary>
    /// Empty in this stub; in NGUI it marks the widgets that use this atlas as changed so that they
    /// rebuild.
    /// </summary>
    public void MarkAsChanged() { }
}
