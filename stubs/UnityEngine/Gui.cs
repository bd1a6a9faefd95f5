// Stand-in for the Unity engine (UnityEngine): plain .NET replacement, see README.
using System;

namespace UnityEngine
{
    /// <summary>Immediate-mode GUI that draws nothing: buttons are never pressed, fields return their input.</summary>
    public static class GUI
    {
        public delegate void WindowFunction(int id);
        public static GUISkin skin { get; set; } = new GUISkin();
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }
        public static int depth { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static string tooltip { get; set; } = "";
        /// <summary>The texts of the labels drawn while PlayerHost.DrawGUI runs the OnGUI calls (null otherwise).</summary>
        internal static System.Collections.Generic.List<string> drawnLabels;
        /// <summary>
        /// Only this overload records its text, and only while drawnLabels is set; Unity draws
        /// every Label overload on screen and records nothing.
        /// </summary>
        public static void Label(Rect position, string text) { drawnLabels?.Add(text); }
        public static void Label(Rect position, Texture image) { }
        public static void Label(Rect position, GUIContent content) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, Texture image) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
        /// <summary>
        /// Every Button and RepeatButton overload returns false, so click branches in OnGUI code
        /// never run; Unity returns true on the frame the button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) => false;
        public static bool Button(Rect position, Texture image) => false;
        public static bool Button(Rect position, GUIContent content) => false;
        public static bool Button(Rect position, string text, GUIStyle style) => false;
        public static bool RepeatButton(Rect position, string text) => false;
        /// <summary>
        /// Text, toggle, toolbar, slider and scroll controls return the value they were given,
        /// where Unity returns the value as the user changed it.
        /// </summary>
        public static string TextField(Rect position, string text) => text;
        public static string TextField(Rect position, string text, int maxLength) => text;
        public static string TextField(Rect position, string text, GUIStyle style) => text;
        public static string TextArea(Rect position, string text) => text;
        public static string PasswordField(Rect position, string password, char maskChar) => password;
        public static bool Toggle(Rect position, bool value, string text) => value;
        public static int Toolbar(Rect position, int selected, string[] texts) => selected;
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) => selected;
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) => value;
        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) => value;
        public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue) => value;
        public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue) => value;
        /// <summary>
        /// The window function is never called, so code inside a window never runs; Unity calls it
        /// to draw the window's contents.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) => clientRect;
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) => clientRect;
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content) => clientRect;
        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text) => clientRect;
        public static void DragWindow() { }
        public static void DragWindow(Rect position) { }
        public static void BringWindowToFront(int windowID) { }
        public static void FocusWindow(int windowID) { }
        public static void FocusControl(string name) { }
        public static void SetNextControlName(string name) { }
        public static string GetNameOfFocusedControl() => "";
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
        public static void EndScrollView() { }
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(Texture image, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static bool Button(Texture image, params GUILayoutOption[] options) => false;
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => false;
        public static bool RepeatButton(string text, params GUILayoutOption[] options) => false;
        public static string TextField(string text, params GUILayoutOption[] options) => text;
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) => text;
        public static string TextArea(string text, params GUILayoutOption[] options) => text;
        public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) => password;
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;
        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) => selected;
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) => selected;
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => value;
        public static float VerticalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => value;
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, string text) { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) => screenRect;
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
        public static GUILayoutOption MinWidth(float minWidth) => new GUILayoutOption();
        public static GUILayoutOption MaxWidth(float maxWidth) => new GUILayoutOption();
        public static GUILayoutOption MinHeight(float minHeight) => new GUILayoutOption();
        public static GUILayoutOption MaxHeight(float maxHeight) => new GUILayoutOption();
        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
        public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption();
    }

    public sealed class GUILayoutOption { internal GUILayoutOption() { } }

    public static class GUIUtility
    {
        public static int hotControl { get; set; }
        public static int keyboardControl { get; set; }
        public static string systemCopyBuffer { get; set; } = "";
        /// <summary>
        /// Always 0, where Unity gives each control its own ID.
        /// </summary>
        public static int GetControlID(FocusType focus) => 0;
        public static Vector2 GUIToScreenPoint(Vector2 guiPoint) => guiPoint;
        public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) => screenPoint;
        /// <summary>
        /// Returns normally, where Unity throws ExitGUIException to stop the current GUI pass.
        /// </summary>
        public static void ExitGUI() { }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public Font font { get; set; }
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle toggle { get; set; } = new GUIStyle();
        public GUIStyle textField { get; set; } = new GUIStyle();
        public GUIStyle textArea { get; set; } = new GUIStyle();
        public GUIStyle window { get; set; } = new GUIStyle();
        public GUIStyle horizontalSlider { get; set; } = new GUIStyle();
        public GUIStyle horizontalSliderThumb { get; set; } = new GUIStyle();
        public GUIStyle verticalSlider { get; set; } = new GUIStyle();
        public GUIStyle verticalSliderThumb { get; set; } = new GUIStyle();
        public GUIStyle horizontalScrollbar { get; set; } = new GUIStyle();
        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
        public GUIStyle scrollView { get; set; } = new GUIStyle();
        public GUIStyle[] customStyles { get; set; } = new GUIStyle[0];
        public GUIStyle GetStyle(string styleName) => new GUIStyle { name = styleName };
        /// <summary>
        /// Both lookups build a new style with the given name and ignore customStyles; Unity
        /// searches the skin, and FindStyle gives null when no style has that name.
        /// </summary>
        public GUIStyle FindStyle(string styleName) => new GUIStyle { name = styleName };
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        /// <summary>
        /// Copies only name, font, size, style, alignment, wrapping, rich text and fixed size;
        /// Unity's copy constructor also copies the states, offsets and the remaining settings.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
            wordWrap = other.wordWrap; richText = other.richText; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
        }
        public static GUIStyle none => new GUIStyle();
        public string name { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; } = true;
        public bool stretchWidth { get; set; } = true;
        public bool stretchHeight { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public float lineHeight => fontSize > 0 ? fontSize * 1.2f : 16f;
        public TextClipping clipping { get; set; }
        public RectOffset border { get; set; } = new RectOffset();
        public RectOffset margin { get; set; } = new RectOffset();
        public RectOffset padding { get; set; } = new RectOffset();
        public RectOffset overflow { get; set; } = new RectOffset();
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public GUIStyleState focused { get; set; } = new GUIStyleState();
        public GUIStyleState onNormal { get; set; } = new GUIStyleState();
        public GUIStyleState onHover { get; set; } = new GUIStyleState();
        public GUIStyleState onActive { get; set; } = new GUIStyleState();
        public GUIStyleState onFocused { get; set; } = new GUIStyleState();
        /// <summary>
        /// Estimates size from the character count. With fontSize 0 the size is taken as 12, so
        /// "abc" gives 3 × 12 × 0.6 = 21.6 wide and 14.4 high; Unity measures the text with the
        /// font.
        /// </summary>
        public Vector2 CalcSize(GUIContent content)
        {
            float s = fontSize > 0 ? fontSize : 12f;
            return new Vector2((content?.text?.Length ?? 0) * s * 0.6f, s * 1.2f);
        }
        public float CalcHeight(GUIContent content, float width) => CalcSize(content).y;
        /// <summary>
        /// Gives a new default style named after the string; Unity looks that name up in the
        /// current skin.
        /// </summary>
        public static implicit operator GUIStyle(string str) => new GUIStyle { name = str };
    }

    public class GUIContent
    {
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
        public GUIContent(GUIContent src) { text = src?.text ?? ""; image = src?.image; tooltip = src?.tooltip ?? ""; }
        public static GUIContent none => new GUIContent("");
        public string text { get; set; } = "";
        public Texture image { get; set; }
        public string tooltip { get; set; } = "";
    }

    /// <summary>GUI event; Event.current is a Layout event with no input.</summary>
    public sealed class Event
    {
        public static Event current { get; set; } = new Event();
        public EventType type { get; set; } = EventType.Layout;
        public EventType rawType => type;
        public Vector2 mousePosition { get; set; }
        public Vector2 delta { get; set; }
        public int button { get; set; }
        public EventModifiers modifiers { get; set; }
        public int clickCount { get; set; }
        public char character { get; set; }
        public string commandName { get; set; } = "";
        public KeyCode keyCode { get; set; }
        public bool shift => (modifiers & EventModifiers.Shift) != 0;
        public bool control => (modifiers & EventModifiers.Control) != 0;
        public bool alt => (modifiers & EventModifiers.Alt) != 0;
        public bool command => (modifiers & EventModifiers.Command) != 0;
        public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
        public bool isMouse => type >= EventType.MouseDown && type <= EventType.MouseDrag;
        public void Use() => type = EventType.Used;
        /// <summary>
        /// The key string is ignored and keyCode stays None; Unity parses the string into the key
        /// code and modifiers.
        /// </summary>
        public static Event KeyboardEvent(string key) => new Event { type = EventType.KeyDown };
    }
}
