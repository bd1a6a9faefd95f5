// Stand-in for the NGUI UI kit: plain replacement without drawing, see README.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// NGUI's event system. There is no raycasting: events reach objects through <see cref="Notify"/>
/// (SendMessage to the object), which also sets <see cref="current"/>, <see cref="currentCamera"/>,
/// <see cref="currentTouch"/> and <see cref="hoveredObject"/> while it runs. <see cref="Tap"/> and
/// <see cref="Drag"/> send the whole sequence of messages NGUI sends for a tap or a drag.
/// </summary>
public class UICamera : MonoBehaviour
{
    public enum ControlScheme { Mouse, Touch, Controller }
    public enum ClickNotification { None, Always, BasedOnDelta }
    public enum EventType { World_3D, UI_3D, World_2D, UI_2D }

    /// <summary>State of one touch (or the mouse) while events are sent.</summary>
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 lastPos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public Camera pressedCam;
        public GameObject last;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public float pressTime;
        public float clickTime;
        public ClickNotification clickNotification = ClickNotification.Always;
        public bool touchBegan = true;
        public bool pressStarted;
        public bool dragStarted;

        public float deltaTime { get { return touchBegan ? 0f : Time.time - pressTime; } }
        public bool isOverUI { get { return current != null; } }
    }

    public delegate void OnScreenResize();
    public delegate void OnCustomInput();
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject obj);
    public delegate void KeyCodeDelegate(GameObject go, KeyCode key);

    /// <summary>Enabled event cameras.</summary>
    public static BetterList<UICamera> list = new BetterList<UICamera>();

    public static OnScreenResize onScreenResize;
    public static OnCustomInput onCustomInput;
    public static VoidDelegate onClick;
    public static VoidDelegate onDoubleClick;
    public static BoolDelegate onHover;
    public static BoolDelegate onPress;
    public static BoolDelegate onSelect;
    public static FloatDelegate onScroll;
    public static VectorDelegate onDrag;
    public static VoidDelegate onDragStart;
    public static ObjectDelegate onDragOver;
    public static ObjectDelegate onDragOut;
    public static VoidDelegate onDragEnd;
    public static ObjectDelegate onDrop;
    public static KeyCodeDelegate onKey;
    public static BoolDelegate onTooltip;

    /// <summary>The game's filter: when set, an event reaches an object only if this returns true for it.</summary>
    public static Func<GameObject, bool> OnNotifyEvent;

    public static GameObject genericEventHandler;
    public static GameObject fallThrough;
    public static bool showTooltips = true;
    public static Vector2 lastTouchPosition = Vector2.zero;
    public static Vector3 lastWorldPosition = Vector3.zero;
    public static RaycastHit lastHit;
    public static UICamera current;
    public static Camera currentCamera;
    public static ControlScheme currentScheme = ControlScheme.Touch;
    public static int currentTouchID = -1;
    public static KeyCode currentKey = KeyCode.None;
    public static MouseOrTouch currentTouch;
    public static bool inputHasFocus;
    public static bool isDragging;
    public static MouseOrTouch controller = new MouseOrTouch();

    static GameObject mHover;
    static GameObject mSelected;
    static readonly Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();

    public EventType eventType = EventType.UI_3D;
    public LayerMask eventReceiverMask = -1;
    public bool debug;
    public bool useMouse = true;
    public bool useTouch = true;
    public bool allowMultiTouch = true;
    public bool useKeyboard = true;
    public bool useController = true;
    public bool stickyTooltip = true;
    public float tooltipDelay = 1f;
    public float mouseDragThreshold = 4f;
    public float mouseClickThreshold = 10f;
    public float touchDragThreshold = 40f;
    public float touchClickThreshold = 40f;
    public float rangeDistance = -1f;
    public string scrollAxisName = "Mouse ScrollWheel";
    public string verticalAxisName = "Vertical";
    public string horizontalAxisName = "Horizontal";
    public KeyCode submitKey0 = KeyCode.Return;
    public KeyCode submitKey1 = KeyCode.JoystickButton0;
    public KeyCode cancelKey0 = KeyCode.Escape;
    public KeyCode cancelKey1 = KeyCode.JoystickButton1;

    public Camera cachedCamera { get { return GetComponent<Camera>(); } }
    public bool usesAnyEvents { get { return useMouse || useTouch || useKeyboard || useController; } }

    public static bool isOverUI { get { return mHover != null; } }
    public static int touchCount { get { return mTouches.Count; } }
    public static int dragCount { get { int n = 0; foreach (MouseOrTouch t in mTouches.Values) if (t.dragged != null) ++n; return n; } }

    /// <summary>The first enabled event camera.</summary>
    public static UICamera eventHandler
    {
        get
        {
            for (int i = 0; i < list.size; ++i)
            {
                UICamera cam = list.buffer[i];
                if (cam != null && cam.enabled && NGUITools.GetActive(cam.gameObject)) return cam;
            }
            return null;
        }
    }

    public static Camera mainCamera { get { UICamera h = eventHandler; return h != null ? h.cachedCamera : null; } }

    public static GameObject hoveredObject
    {
        get { return mHover; }
        set { mHover = value; }
    }

    /// <summary>Changing the selection sends OnSelect(false) to the old object and OnSelect(true) to the new one.</summary>
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            GameObject old = mSelected;
            mSelected = value;
            if (old != null)
            {
                if (onSelect != null) onSelect(old, false);
                Notify(old, "OnSelect", false);
            }
            if (value != null)
            {
                if (onSelect != null) onSelect(value, true);
                Notify(value, "OnSelect", true);
            }
            // GetComponents never adds: a tapped placeholder must not gain an input.
            inputHasFocus = mSelected != null && mSelected.GetComponents<UIInput>().Length > 0;
        }
    }

    public static bool IsHighlighted(GameObject go) { return go != null && mHover == go; }

    public static bool IsPressed(GameObject go)
    {
        if (go == null) return false;
        if (currentTouch != null && currentTouch.pressed == go) return true;
        foreach (MouseOrTouch t in mTouches.Values) if (t.pressed == go) return true;
        return false;
    }

    public static MouseOrTouch GetTouch(int id)
    {
        MouseOrTouch t;
        if (!mTouches.TryGetValue(id, out t)) { t = new MouseOrTouch(); mTouches[id] = t; }
        return t;
    }

    public static void RemoveTouch(int id) { mTouches.Remove(id); }

    /// <summary>The enabled event camera whose mask includes this layer (or the first one).</summary>
    public static UICamera FindCameraForLayer(int layer)
    {
        int bit = 1 << layer;
        UICamera fallback = null;
        for (int i = 0; i < list.size; ++i)
        {
            UICamera cam = list.buffer[i];
            if (cam == null || !cam.enabled || !NGUITools.GetActive(cam.gameObject)) continue;
            Camera c = cam.cachedCamera;
            if (c != null && (c.cullingMask & bit) != 0) return cam;
            if (fallback == null && ((int)cam.eventReceiverMask & bit) != 0) fallback = cam;
        }
        return fallback;
    }

    /// <summary>
    /// Sends funcName(obj) to the object (if active and let through by <see cref="OnNotifyEvent"/>), then to the
    /// generic event handler. While it runs, current is the event camera for the object's layer, hoveredObject
    /// is the object (or currentTouch.current if the caller prepared a touch) and currentTouch is a fresh touch
    /// on the object unless the caller set one. currentCamera becomes that camera and stays, as in NGUI where it
    /// keeps the camera of the last event.
    /// </summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (!NGUITools.GetActive(go)) return;
        UICamera prevCurrent = current;
        GameObject prevHover = mHover;
        MouseOrTouch prevTouch = currentTouch;
        try
        {
            UICamera cam = FindCameraForLayer(go.layer);
            if (cam != null) { current = cam; currentCamera = cam.cachedCamera; }
            // Without layers, the camera an object is drawn by is the one above it (e.g. the global UI's).
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Camera[] cameras = t.GetComponents<Camera>();
                if (cameras.Length > 0) { currentCamera = cameras[0]; break; }
            }
            if (currentTouch == null) currentTouch = new MouseOrTouch { current = go, pressed = go, last = go };
            mHover = currentTouch.current != null ? currentTouch.current : go;
            if (OnNotifyEvent != null && !OnNotifyEvent(go)) return;
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
            if (genericEventHandler != null && genericEventHandler != go)
                genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        }
        finally
        {
            current = prevCurrent;
            mHover = prevHover;
            currentTouch = prevTouch;
        }
    }

    // ---- simulated input (stand-in helpers: the message sequences NGUI sends) ----

    /// <summary>A tap at screen position pos: OnPress(true), selection, OnPress(false), OnClick.</summary>
    public static void Tap(GameObject go) { Tap(go, Vector2.zero); }

    public static void Tap(GameObject go, Vector2 pos)
    {
        if (go == null) return;
        MouseOrTouch prev = currentTouch;
        currentTouch = new MouseOrTouch { pos = pos, lastPos = pos, current = go, pressed = go, last = go, pressStarted = true };
        lastTouchPosition = pos;
        try
        {
            if (onPress != null) onPress(go, true);
            Notify(go, "OnPress", true);
            selectedObject = go;
            currentTouch.touchBegan = false;
            if (onPress != null) onPress(go, false);
            Notify(go, "OnPress", false);
            if (onClick != null) onClick(go);
            Notify(go, "OnClick", null);
        }
        finally { currentTouch = prev; }
    }

    /// <summary>
    /// A drag of go by delta (screen pixels) released over surface (may be null): OnPress(true), OnDragStart,
    /// OnDrag(delta) to the dragged object (a clone if the item made one), OnDragOver/OnDrop to the surface,
    /// OnDragEnd, OnPress(false).
    /// </summary>
    public static void Drag(GameObject go, Vector2 delta, GameObject surface)
    {
        if (go == null) return;
        MouseOrTouch prev = currentTouch;
        var touch = new MouseOrTouch { current = go, pressed = go, last = go, pressStarted = true };
        currentTouch = touch;
        try
        {
            Notify(go, "OnPress", true);
            touch.touchBegan = false;
            touch.dragged = go;
            touch.dragStarted = true;
            isDragging = true;
            if (onDragStart != null) onDragStart(go);
            Notify(go, "OnDragStart", null);
            GameObject dragged = touch.dragged != null ? touch.dragged : go;
            touch.delta = delta;
            touch.totalDelta = delta;
            touch.pos = touch.lastPos + delta;
            if (onDrag != null) onDrag(dragged, delta);
            Notify(dragged, "OnDrag", delta);
            touch.current = surface;
            if (surface != null)
            {
                if (onDragOver != null) onDragOver(surface, dragged);
                Notify(surface, "OnDragOver", dragged);
            }
            isDragging = false;
            if (onDragEnd != null) onDragEnd(dragged);
            Notify(dragged, "OnDragEnd", null);
            if (surface != null)
            {
                if (onDrop != null) onDrop(surface, dragged);
                Notify(surface, "OnDrop", dragged);
            }
            touch.current = go;
            Notify(go, "OnPress", false);
        }
        finally
        {
            isDragging = false;
            currentTouch = prev;
        }
    }

    protected virtual void Awake()
    {
        if (!list.Contains(this)) list.Add(this);
        list.Sort((a, b) =>
        {
            Camera ca = a.cachedCamera, cb = b.cachedCamera;
            float da = ca != null ? ca.depth : 0f, db = cb != null ? cb.depth : 0f;
            return db.CompareTo(da);
        });
    }

    protected virtual void OnDestroy() { list.Remove(this); }
}

/// <summary>Per-object event hooks: NGUI sends OnClick, OnPress... here and they call the delegates.</summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject obj);
    public delegate void KeyCodeDelegate(GameObject go, KeyCode key);

    [NonSerialized] public object parameter;

    [NonSerialized] public VoidDelegate onSubmit;
    [NonSerialized] public VoidDelegate onClick;
    [NonSerialized] public VoidDelegate onDoubleClick;
    [NonSerialized] public BoolDelegate onHover;
    [NonSerialized] public BoolDelegate onPress;
    [NonSerialized] public BoolDelegate onSelect;
    [NonSerialized] public FloatDelegate onScroll;
    [NonSerialized] public VoidDelegate onDragStart;
    [NonSerialized] public VectorDelegate onDrag;
    [NonSerialized] public VoidDelegate onDragOver;
    [NonSerialized] public VoidDelegate onDragOut;
    [NonSerialized] public VoidDelegate onDragEnd;
    [NonSerialized] public ObjectDelegate onDrop;
    [NonSerialized] public KeyCodeDelegate onKey;
    [NonSerialized] public BoolDelegate onTooltip;

    void OnSubmit() { if (onSubmit != null) onSubmit(gameObject); }
    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
    void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
    void OnScroll(float delta) { if (onScroll != null) onScroll(gameObject, delta); }
    void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
    void OnDragOver(GameObject dragged) { if (onDragOver != null) onDragOver(gameObject); }
    void OnDragOut(GameObject dragged) { if (onDragOut != null) onDragOut(gameObject); }
    void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }
    void OnDrop(GameObject go) { if (onDrop != null) onDrop(gameObject, go); }
    void OnKey(KeyCode key) { if (onKey != null) onKey(gameObject, key); }
    void OnTooltip(bool show) { if (onTooltip != null) onTooltip(gameObject, show); }

    /// <summary>The listener of the object, added if missing.</summary>
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}
