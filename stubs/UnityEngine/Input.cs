// Stand-in for the Unity engine (UnityEngine): plain .NET replacement, see README.
using System;

namespace UnityEngine
{
    /// <summary>No input device: no touches or buttons are ever pressed; a key only when the host presses it (PlayerHost.PressKey).</summary>
    public static class Input
    {
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        /// <summary>
        /// Returns an empty touch for any index; Unity throws for an index that is not below
        /// touchCount.
        /// </summary>
        public static Touch GetTouch(int index) => default;
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool touchSupported => true;
        public static bool mousePresent => false;
        public static Vector3 mousePosition => Vector3.zero;
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static Vector3 acceleration => Vector3.zero;
        public static int accelerationEventCount => 0;
        public static DeviceOrientation deviceOrientation => DeviceOrientation.LandscapeLeft;
        public static bool anyKey => false;
        public static bool anyKeyDown => false;
        public static string inputString => "";
        public static string compositionString => "";
        public static Vector2 compositionCursorPos { get; set; }
        public static IMECompositionMode imeCompositionMode { get; set; }
        public static bool imeIsSelected => false;
        public static bool compensateSensors { get; set; } = true;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKey(string name) => false;
        /// <summary>The key the host pressed for this frame (PlayerHost.PressKey), else None.</summary>
        internal static KeyCode keyDown = KeyCode.None;
        /// <summary>
        /// True only for the key the host set in keyDown. GetKey stays false even for that key,
        /// whereas Unity reports the real keyboard and makes GetKey true on the frame a key goes
        /// down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && key == keyDown;
        public static bool GetKeyDown(string name) => false;
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetKeyUp(string name) => false;
        public static bool GetButton(string buttonName) => false;
        public static bool GetButtonDown(string buttonName) => false;
        public static bool GetButtonUp(string buttonName) => false;
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
        public static string[] GetJoystickNames() => new string[0];
        public static void ResetInputAxes() { }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>On-screen keyboard that never opens (active false, done at once).</summary>
    public class TouchScreenKeyboard
    {
        public static bool isSupported => false;
        public static bool hideInput { get; set; }
        public static bool visible => false;
        public static Rect area => new Rect();
        public string text { get; set; } = "";
        public bool active { get; set; }
        public bool done => true;
        public bool wasCanceled => false;
        public Vector2 selection { get; set; }
        public static TouchScreenKeyboard Open(string text) => new TouchScreenKeyboard { text = text ?? "" };
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) => Open(text);
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection) => Open(text);
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline) => Open(text);
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure) => Open(text);
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert) => Open(text);
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder) => Open(text);
    }
}
