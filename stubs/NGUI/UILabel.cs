// Stand-in for the NGUI UI kit: plain replacement without drawing, see README.
using System;
using UnityEngine;

/// <summary>A text widget. The text is kept as set; sizes are estimated, nothing is rendered.</summary>
public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
    public enum Crispness { Never, OnDesktop, Always }

    public Crispness keepCrispWhenShrunk = Crispness.OnDesktop;

    [SerializeField] Font mTrueTypeFont;
    [SerializeField] UIFont mFont;
    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    [SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
    [SerializeField] bool mEncoding = true;
    [SerializeField] int mMaxLineCount = 0;
    [SerializeField] Effect mEffectStyle = Effect.None;
    [SerializeField] Color mEffectColor = Color.black;
    [SerializeField] NGUIText.SymbolStyle mSymbols = NGUIText.SymbolStyle.Normal;
    [SerializeField] Vector2 mEffectDistance = new Vector2(1f, 1f);
    [SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
    [SerializeField] bool mApplyGradient = false;
    [SerializeField] Color mGradientTop = Color.white;
    [SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
    [SerializeField] int mSpacingX = 0;
    [SerializeField] int mSpacingY = 0;

    public string text
    {
        get { return mText; }
        set
        {
            if (value == null) value = "";
            if (mText == value) return;
            mText = value;
            MarkAsChanged();
            ProcessText();
            if (autoResizeBoxCollider) ResizeCollider();
        }
    }

    public int fontSize { get { return mFontSize; } set { value = Mathf.Clamp(value, 0, 256); if (mFontSize != value) { mFontSize = value; ProcessText(); } } }
    public int defaultFontSize { get { return mFont != null ? mFont.defaultSize : 16; } }
    public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; MarkAsChanged(); } }
    public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; } }
    public NGUIText.SymbolStyle symbolStyle { get { return mSymbols; } set { mSymbols = value; } }
    public Overflow overflowMethod { get { return mOverflow; } set { if (mOverflow != value) { mOverflow = value; ProcessText(); } } }
    public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }
    public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
    public Vector2 effectDistance { get { return mEffectDistance; } set { mEffectDistance = value; } }
    public bool applyGradient { get { return mApplyGradient; } set { mApplyGradient = value; } }
    public Color gradientTop { get { return mGradientTop; } set { mGradientTop = value; } }
    public Color gradientBottom { get { return mGradientBottom; } set { mGradientBottom = value; } }
    public int spacingX { get { return mSpacingX; } set { mSpacingX = value; } }
    public int spacingY { get { return mSpacingY; } set { mSpacingY = value; } }
    public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = Math.Max(0, value); } }
    public bool multiLine { get { return mMaxLineCount != 1; } set { mMaxLineCount = value ? 0 : 1; } }
    public bool isAnchoredAndResizable { get { return isAnchored && mOverflow == Overflow.ResizeFreely; } }

    public UIFont bitmapFont { get { return mFont; } set { mFont = value; if (value != null) mTrueTypeFont = null; } }
    public UIFont font { get { return bitmapFont; } set { bitmapFont = value; } }
    public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; if (value != null) mFont = null; } }
    public UnityEngine.Object ambigiousFont
    {
        get { return (UnityEngine.Object)mFont ?? mTrueTypeFont; }
        set { if (value is UIFont bf) bitmapFont = bf; else trueTypeFont = value as Font; }
    }

    public override Material material { get { return mFont != null ? mFont.material : base.material; } set { base.material = value; } }

    /// <summary>The text as it would be printed (markup removed unless encoding is off, lines limited).</summary>
    public string processedText
    {
        get
        {
            string s = mEncoding ? NGUIText.StripSymbols(mText) : mText;
            if (mMaxLineCount > 0)
            {
                string[] lines = s.Split('\n');
                if (lines.Length > mMaxLineCount) s = string.Join("\n", lines, 0, mMaxLineCount);
            }
            return s;
        }
    }

    public Vector2 printedSize { get { return NGUIText.CalculatePrintedSize(processedText, mFontSize, mSpacingX, mSpacingY); } }

    /// <summary>Resize-freely labels take their estimated printed size; resize-height ones their height.</summary>
    public void ProcessText()
    {
        // Shrink and clamp labels keep their size here. NGUI shrinks a ShrinkContent label's text
        // until it fits and cuts off ClampContent text that does not fit; this stub does neither.
        if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
        Vector2 size = printedSize;
        int w = mOverflow == Overflow.ResizeFreely ? Mathf.RoundToInt(size.x) : mWidth;
        SetDimensions(Math.Max(w, minWidth), Math.Max(Mathf.RoundToInt(size.y), minHeight));
    }

    /// <summary>
    /// Both flags are ignored here, unlike NGUI, which uses them to decide how the text is
    /// processed.
    /// </summary>
    public void ProcessText(bool legacyMode, bool full) { ProcessText(); }
    /// <summary>
    /// Empty in this stub. NGUI copies the label's settings into NGUIText before any printing or
    /// measuring.
    /// </summary>
    public void UpdateNGUIText() { }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mOverflow == Overflow.ResizeFreely) ProcessText();
    }

    public void AssumeNaturalSize() { Vector2 s = printedSize; SetDimensions(Mathf.RoundToInt(s.x), Mathf.RoundToInt(s.y)); }

    /// <summary>
    /// Here the text comes back unwrapped and the result is always true. NGUI wraps the text to the
    /// label's size and returns false when it does not fit.
    /// </summary>
    public bool Wrap(string text, out string final) { final = text; return true; }
    public bool Wrap(string text, out string final, int height) { final = text; return true; }

    /// <summary>
    /// These lookups ignore the position. URL and word queries always give null, and the character
    /// index is always 0, whereas NGUI finds them in the printed text.
    /// </summary>
    public string GetUrlAtPosition(Vector3 worldPos) { return null; }
    public string GetUrlAtPosition(Vector2 localPos) { return null; }
    public string GetWordAtPosition(Vector3 worldPos) { return null; }
    public string GetWordAtPosition(Vector2 localPos) { return null; }
    public int GetCharacterIndexAtPosition(Vector3 worldPos) { return 0; }

    /// <summary>Event targets used with <see cref="EventDelegate"/> by NGUI's controls.</summary>
    public void SetCurrentProgress()
    {
        if (UIProgressBar.current != null) text = UIProgressBar.current.value.ToString("F");
    }

    public void SetCurrentPercent()
    {
        if (UIProgressBar.current != null) text = Mathf.RoundToInt(UIProgressBar.current.value * 100f) + "%";
    }

    public void SetCurrentSelection()
    {
        if (UIPopupList.current != null) text = UIPopupList.current.value;
    }
}

/// <summary>Bitmap font asset; the stand-in keeps only its settings.</summary>
public class UIFont : MonoBehaviour
{
    [SerializeField] Material mMat;
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] UIFont mReplacement;
    [SerializeField] Font mDynamicFont;
    [SerializeField] int mDynamicFontSize = 16;
    [SerializeField] string mSpriteName;

    public int defaultSize { get { return mReplacement != null ? mReplacement.defaultSize : mDynamicFontSize; } set { mDynamicFontSize = value; } }
    public Material material { get { return mReplacement != null ? mReplacement.material : (mAtlas != null ? mAtlas.spriteMaterial : mMat); } set { mMat = value; } }
    public Texture texture { get { Material m = material; return m != null ? m.mainTexture : null; } }
    public UIAtlas atlas { get { return mReplacement != null ? mReplacement.atlas : mAtlas; } set { mAtlas = value; } }
    public UIFont replacement { get { return mReplacement; } set { mReplacement = value; } }
    public Font dynamicFont { get { return mReplacement != null ? mReplacement.dynamicFont : mDynamicFont; } set { mDynamicFont = value; } }
    public bool isDynamic { get { return dynamicFont != null; } }
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
    /// <summary>
    /// Both are fixed at false here, where NGUI derives them from the shader of the font's
    /// material.
    /// </summary>
    public bool premultipliedAlphaShader { get { return false; } }
    public bool packedFontShader { get { return false; } }
    /// <summary>
    /// Empty here, unlike NGUI, which marks every label using this font for an update.
    /// </summary>
    public void MarkAsChanged() { }
}
