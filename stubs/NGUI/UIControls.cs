// Stand-in for the NGUI UI kit: plain replacement without drawing, see README.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A checkbox or, with a non-zero <see cref="group"/>, a radio button. OnClick flips <see cref="value"/>;
/// changes run <see cref="onChange"/> with <see cref="current"/> set.
/// </summary>
public class UIToggle : UIWidgetContainer
{
    public static BetterList<UIToggle> list = new BetterList<UIToggle>();
    public static UIToggle current;

    public int group = 0;
    public UIWidget activeSprite;
    public Animation activeAnimation;
    public bool startsActive = false;
    public bool instantTween = false;
    public bool optionCanBeNone = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [NonSerialized] bool mIsActive = true;
    [NonSerialized] bool mStarted;

    /// <summary>Before Start this only sets startsActive; afterwards radio groups keep exactly one on (unless optionCanBeNone).</summary>
    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone || !mStarted) Set(value);
        }
    }

    public bool isChecked { get { return value; } set { this.value = value; } }

    /// <summary>The active toggle of the group, or null.</summary>
    public static UIToggle GetActiveToggle(int group)
    {
        for (int i = 0; i < list.size; ++i)
        {
            UIToggle t = list[i];
            if (t != null && t.group == group && t.mIsActive) return t;
        }
        return null;
    }

    protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }

    protected virtual void Start()
    {
        if (mStarted) return;
        mIsActive = !startsActive;
        mStarted = true;
        bool instant = instantTween;
        instantTween = true;
        Set(startsActive);
        instantTween = instant;
    }

    protected virtual void OnClick() { if (enabled) value = !value; }

    /// <summary>Sets the state; switching one on switches the others of its group off. Runs onChange on a change.</summary>
    public void Set(bool state)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
            return;
        }
        if (mIsActive == state) return;
        if (group != 0 && state)
        {
            for (int i = 0; i < list.size; )
            {
                UIToggle t = list[i];
                if (t != this && t != null && t.group == group) t.Set(false);
                if (list.size > i && list[i] != t) continue;
                ++i;
            }
        }
        mIsActive = state;
        // The alpha is set at once and activeAnimation is never played, whatever instantTween
        // says; NGUI tweens the sprite's alpha and plays the animation on each change.
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
        if (current == null)
        {
            UIToggle prev = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = prev; }
        }
    }
}

/// <summary>Switches objects on and off with the toggle on the same object.</summary>
public class UIToggledObjects : MonoBehaviour
{
    public List<GameObject> activate = new List<GameObject>();
    public List<GameObject> deactivate = new List<GameObject>();

    void Awake()
    {
        UIToggle toggle = GetComponent<UIToggle>();
        if (toggle != null) EventDelegate.Add(toggle.onChange, Toggle);
    }

    public void Toggle()
    {
        if (!enabled || UIToggle.current == null) return;
        bool val = UIToggle.current.value;
        foreach (GameObject go in activate) if (go != null) NGUITools.SetActive(go, val);
        foreach (GameObject go in deactivate) if (go != null) NGUITools.SetActive(go, !val);
    }
}

/// <summary>A bar with a 0..1 <see cref="value"/> shown by its foreground widget (fill amount or draw region).</summary>
public class UIProgressBar : UIWidgetContainer
{
    public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

    public delegate void OnDragFinished();

    public static UIProgressBar current;

    /// <summary>
    /// Never invoked in this stub, since nothing here drags the bar; NGUI calls it when a drag of
    /// the bar ends.
    /// </summary>
    [NonSerialized] public OnDragFinished onDragFinished;
    public Transform thumb;
    public int numberOfSteps = 0;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected UIWidget mBG;
    [SerializeField] protected UIWidget mFG;
    [SerializeField] protected float mValue = 1f;
    [SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;

    public Transform cachedTransform { get { return transform; } }
    public Camera cachedCamera { get { return UICamera.mainCamera; } }

    public UIWidget foregroundWidget { get { return mFG; } set { if (mFG != value) { mFG = value; ForceUpdate(); } } }
    public UIWidget backgroundWidget { get { return mBG; } set { mBG = value; } }
    public FillDirection fillDirection { get { return mFill; } set { if (mFill != value) { mFill = value; ForceUpdate(); } } }

    /// <summary>Clamped to 0..1 (snapped to steps when numberOfSteps > 1); a change runs onChange while active.</summary>
    public float value
    {
        get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mValue == val) return;
            float before = this.value;
            mValue = val;
            if (before == this.value) return;
            ForceUpdate();
            if (current == null && NGUITools.GetActive(this) && EventDelegate.IsValid(onChange))
            {
                current = this;
                try { EventDelegate.Execute(onChange); }
                finally { current = null; }
            }
        }
    }

    public float alpha
    {
        get { return mFG != null ? mFG.alpha : (mBG != null ? mBG.alpha : 1f); }
        set
        {
            if (mFG != null) mFG.alpha = value;
            if (mBG != null) mBG.alpha = value;
            if (thumb != null) { UIWidget w = thumb.GetComponent<UIWidget>(); if (w != null) w.alpha = value; }
        }
    }

    protected bool isHorizontal { get { return mFill == FillDirection.LeftToRight || mFill == FillDirection.RightToLeft; } }
    protected bool isInverted { get { return mFill == FillDirection.RightToLeft || mFill == FillDirection.TopToBottom; } }

    protected virtual void Start() { ForceUpdate(); }

    /// <summary>Shows the value on the foreground: a filled sprite's fillAmount, otherwise its draw region.</summary>
    public virtual void ForceUpdate()
    {
        // The thumb is never moved and the background is left alone; NGUI places the thumb at the
        // current value, while here only the foreground shows it.
        if (mFG == null) return;
        float v = value;
        UIBasicSprite sprite = mFG as UIBasicSprite;
        if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
        {
            sprite.fillAmount = v;
            return;
        }
        if (isHorizontal)
            mFG.drawRegion = isInverted ? new Vector4(1f - v, 0f, 1f, 1f) : new Vector4(0f, 0f, v, 1f);
        else
            mFG.drawRegion = isInverted ? new Vector4(0f, 1f - v, 1f, 1f) : new Vector4(0f, 0f, 1f, v);
    }
}

/// <summary>A progress bar that can be dragged.</summary>
public class UISlider : UIProgressBar
{
    public enum Direction { Horizontal, Vertical, Upgraded }

    /// <summary>
    /// No press or drag handlers exist in this stub, so the value changes only when code sets it;
    /// NGUI's slider sets it from presses and drags on the bar.
    /// </summary>
    public float sliderValue { get { return value; } set { this.value = value; } }
    public bool inverted { get { return isInverted; } set { } }
}

/// <summary>Scroll view bar: value is the scroll position, <see cref="barSize"/> the visible fraction.</summary>
public class UIScrollBar : UISlider
{
    [SerializeField] protected float mSize = 1f;

    public float barSize
    {
        get { return mSize; }
        // ForceUpdate here ignores barSize, so the foreground shows only the value; NGUI's scroll
        // bar sizes the foreground by this fraction.
        set { float v = Mathf.Clamp01(value); if (mSize != v) { mSize = v; ForceUpdate(); } }
    }

    public float scrollValue { get { return value; } set { this.value = value; } }
}

/// <summary>A drop-down list; no list is shown, selecting is setting <see cref="value"/>.</summary>
public class UIPopupList : UIWidgetContainer
{
    public enum Position { Auto, Above, Below }

    public static UIPopupList current;

    /// <summary>
    /// These look settings, down to highlightColor and isAnimated, are never read here because no
    /// list is drawn; NGUI uses them to build the list.
    /// </summary>
    public UIAtlas atlas;
    public UIFont bitmapFont;
    public Font trueTypeFont;
    public int fontSize = 16;
    public string backgroundSprite;
    public string highlightSprite;
    public Position position = Position.Auto;
    public NGUIText.Alignment alignment = NGUIText.Alignment.Left;
    public List<string> items = new List<string>();
    public List<object> itemData = new List<object>();
    public Vector2 padding = new Vector2(4f, 4f);
    public Color textColor = Color.white;
    public Color backgroundColor = Color.white;
    public Color highlightColor = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public bool isAnimated = true;
    public bool isLocalized = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public UILabel textLabel;
    public GameObject eventReceiver;
    public string functionName = "OnSelectionChange";

    [SerializeField] string mSelectedItem;
    [NonSerialized] bool mOpen;

    public bool isOpen { get { return mOpen; } }

    /// <summary>Setting a non-null value runs onChange (with current set), even when it is the same item.</summary>
    public string value
    {
        get { return mSelectedItem; }
        set
        {
            mSelectedItem = value;
            if (mSelectedItem == null) return;
            if (textLabel != null) textLabel.text = isLocalized ? Localization.Get(value) : value;
            TriggerCallbacks();
        }
    }

    public string selection { get { return value; } set { this.value = value; } }

    public object data
    {
        get { int i = items.IndexOf(mSelectedItem); return i >= 0 && i < itemData.Count ? itemData[i] : null; }
    }

    public void Clear() { items.Clear(); itemData.Clear(); }
    public void AddItem(string text) { items.Add(text); itemData.Add(null); }
    public void AddItem(string text, object data) { items.Add(text); itemData.Add(data); }
    public void RemoveItem(string text) { int i = items.IndexOf(text); if (i >= 0) { items.RemoveAt(i); if (i < itemData.Count) itemData.RemoveAt(i); } }

    protected void TriggerCallbacks()
    {
        if (current == this) return;
        UIPopupList old = current;
        current = this;
        try
        {
            if (EventDelegate.IsValid(onChange)) EventDelegate.Execute(onChange);
            else if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
                eventReceiver.SendMessage(functionName, mSelectedItem, SendMessageOptions.DontRequireReceiver);
        }
        finally { current = old; }
    }

    /// <summary>Off (NGUI's default): the list acts as a menu, and Start chooses nothing and runs no onChange.</summary>
    public bool keepValue = false;

    /// <summary>As in NGUI 3.8+: only a list that keeps its value chooses it again (running onChange) at Start.</summary>
    protected virtual void Start()
    {
        if (keepValue) { string s = mSelectedItem; mSelectedItem = null; value = s; }
        else mSelectedItem = null;
    }

    protected virtual void OnClick() { if (enabled) { if (mOpen) Close(); else Show(); } }
    protected virtual void OnSelect(bool isSelected) { if (!isSelected) Close(); }

    public void Show() { mOpen = items.Count > 0; }
    public void Close() { mOpen = false; }
}

/// <summary>
/// A text field. <see cref="value"/> changes update the label and run onChange; <see cref="Submit"/> runs onSubmit.
/// Typing is simulated with <see cref="Insert"/> (or by setting value).
/// </summary>
public class UIInput : MonoBehaviour
{
    public enum InputType { Standard, AutoCorrect, Password }
    public enum Validation { None, Integer, Float, Alphanumeric, Username, Name }
    public enum KeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
    public enum OnReturnKey { Default, Submit, NewLine }

    public delegate char OnValidate(string text, int charIndex, char addedChar);

    public static UIInput current;
    public static UIInput selection;

    public UILabel label;
    public InputType inputType = InputType.Standard;
    /// <summary>
    /// Never read: no keys are handled in this stub, while NGUI submits or starts a new line on
    /// Return according to this setting.
    /// </summary>
    public OnReturnKey onReturnKey = OnReturnKey.Default;
    /// <summary>
    /// Never read: no on-screen keyboard opens in this stub, while NGUI passes this type to the
    /// mobile keyboard.
    /// </summary>
    public KeyboardType keyboardType = KeyboardType.Default;
    public bool hideInput = false;
    public Validation validation = Validation.None;
    public int characterLimit = 0;
    public string savedAs;
    /// <summary>
    /// Never read, since Tab is not handled here; NGUI selects this object when Tab is pressed in
    /// the field.
    /// </summary>
    public GameObject selectOnTab;
    public Color activeTextColor = Color.white;
    /// <summary>
    /// The caret and selection colours are never read, because no caret or highlight is drawn here;
    /// NGUI draws both while the field is selected.
    /// </summary>
    public Color caretColor = new Color(1f, 1f, 1f, 0.8f);
    public Color selectionColor = new Color(1f, 223f / 255f, 141f / 255f, 0.5f);
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [NonSerialized] public OnValidate onValidate;

    [SerializeField] protected string mValue;
    [NonSerialized] protected string mDefaultText = "";
    [NonSerialized] protected Color mDefaultColor = Color.white;
    [NonSerialized] protected bool mDoInit = true;
    [NonSerialized] protected int mSelectionStart;
    [NonSerialized] protected int mSelectionEnd;

    public string defaultText
    {
        get { if (mDoInit) Init(); return mDefaultText; }
        set { if (mDoInit) Init(); mDefaultText = value; UpdateLabel(); }
    }

    public bool inputShouldBeHidden { get { return hideInput && label != null && !label.multiLine; } }

    public string text { get { return value; } set { this.value = value; } }

    /// <summary>The text; setting validates it (character limit, validation), updates the label and runs onChange on a change.</summary>
    public string value
    {
        get { if (mDoInit) Init(); return mValue ?? ""; }
        set
        {
            if (mDoInit) Init();
            value = Validate(value ?? "");
            if ((mValue ?? "") == value) return;
            mValue = value;
            mSelectionStart = mSelectionEnd = value.Length;
            if (!isSelected) SaveToPlayerPrefs(value);
            UpdateLabel();
            ExecuteOnChange();
        }
    }

    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (!value) { if (isSelected) UICamera.selectedObject = null; }
            else UICamera.selectedObject = gameObject;
        }
    }

    public bool isEmpty { get { return string.IsNullOrEmpty(mValue); } }

    public int cursorPosition { get { return isSelected ? mSelectionEnd : value.Length; } set { mSelectionStart = mSelectionEnd = Mathf.Clamp(value, 0, this.value.Length); } }
    public int selectionStart { get { return isSelected ? mSelectionStart : value.Length; } set { mSelectionStart = Mathf.Clamp(value, 0, this.value.Length); } }
    public int selectionEnd { get { return isSelected ? mSelectionEnd : value.Length; } set { mSelectionEnd = Mathf.Clamp(value, 0, this.value.Length); } }

    /// <summary>Takes the label's text and colour as the default (shown while empty), as NGUI does on first use.</summary>
    protected void Init()
    {
        // The prefab links an input to its label; without that link, a label the game put on a child stands for it.
        if (label == null) foreach (Transform child in transform) { UILabel[] labels = child.GetComponents<UILabel>(); if (labels.Length > 0) { label = labels[0]; break; } }
        if (!mDoInit || label == null) return;
        mDoInit = false;
        mDefaultText = label.text;
        mDefaultColor = label.color;
        label.supportEncoding = false;
    }

    protected virtual void Start()
    {
        if (mDoInit) Init();
        if (string.IsNullOrEmpty(mValue))
        {
            if (!string.IsNullOrEmpty(savedAs) && PlayerPrefs.HasKey(savedAs)) value = PlayerPrefs.GetString(savedAs);
        }
        else value = mValue.Replace("\\n", "\n");
    }

    protected void SaveToPlayerPrefs(string val)
    {
        if (string.IsNullOrEmpty(savedAs)) return;
        PlayerPrefs.SetString(savedAs, val);
    }

    public void SaveValue() { SaveToPlayerPrefs(mValue); }
    public void LoadValue() { if (!string.IsNullOrEmpty(savedAs) && PlayerPrefs.HasKey(savedAs)) value = PlayerPrefs.GetString(savedAs); }

    /// <summary>Applies the character limit and the validation to the text.</summary>
    public string Validate(string val)
    {
        if (string.IsNullOrEmpty(val)) return "";
        var sb = new System.Text.StringBuilder(val.Length);
        foreach (char c in val)
        {
            char ch = onValidate != null ? onValidate(sb.ToString(), sb.Length, c) : Validate(sb.ToString(), sb.Length, c);
            if (ch != 0) sb.Append(ch);
        }
        string s = sb.ToString();
        if (characterLimit > 0 && s.Length > characterLimit) s = s.Substring(0, characterLimit);
        return s;
    }

    protected char Validate(string text, int pos, char ch)
    {
        switch (validation)
        {
            case Validation.Integer:
                if (ch >= '0' && ch <= '9') return ch;
                return ch == '-' && pos == 0 && !text.Contains("-") ? ch : (char)0;
            case Validation.Float:
                if (ch >= '0' && ch <= '9') return ch;
                if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
                return ch == '.' && !text.Contains(".") ? ch : (char)0;
            case Validation.Alphanumeric:
                return char.IsLetterOrDigit(ch) && ch < 128 ? ch : (char)0;
            case Validation.Username:
                if (ch >= 'A' && ch <= 'Z') return (char)(ch - 'A' + 'a');
                return (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9') ? ch : (char)0;
            case Validation.Name:
                if (char.IsLetter(ch)) return pos == 0 || text[pos - 1] == ' ' ? char.ToUpperInvariant(ch) : char.ToLowerInvariant(ch);
                return ch == ' ' && pos > 0 && text[pos - 1] != ' ' ? ch : (ch == '\'' ? ch : (char)0);
            default:
                return ch;
        }
    }

    /// <summary>Types text at the end (stand-in helper for simulated typing).</summary>
    public virtual void Insert(string text) { value = value + text; }

    /// <summary>Runs onSubmit (with current set) if the input is active.</summary>
    public void Submit()
    {
        if (!NGUITools.GetActive(this)) return;
        current = this;
        try { EventDelegate.Execute(onSubmit); }
        finally { current = null; }
        SaveToPlayerPrefs(mValue);
    }

    protected void ExecuteOnChange()
    {
        if (!EventDelegate.IsValid(onChange)) return;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = null; }
    }

    /// <summary>Shows the value on the label (the default text while empty and not selected; stars for passwords).</summary>
    public void UpdateLabel()
    {
        if (label == null) return;
        if (mDoInit) Init();
        string v = mValue ?? "";
        if (v.Length == 0 && !isSelected)
        {
            label.text = mDefaultText;
            label.color = mDefaultColor;
            return;
        }
        label.text = inputType == InputType.Password ? new string('*', v.Length) : v;
        label.color = isSelected ? activeTextColor : mDefaultColor;
    }

    public void RemoveFocus() { isSelected = false; }
    public void LoseFocus() { isSelected = false; }

    protected virtual void OnSelect(bool isSelected)
    {
        if (isSelected) { if (mDoInit) Init(); selection = this; mSelectionStart = mSelectionEnd = value.Length; }
        else if (selection == this) { selection = null; SaveToPlayerPrefs(mValue); }
        UpdateLabel();
    }

    protected virtual void OnDisable() { if (selection == this) isSelected = false; }
}
