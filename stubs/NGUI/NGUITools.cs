// Stand-in for the NGUI UI kit: plain replacement without drawing, see README.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Helpers for building and walking NGUI hierarchies.</summary>
public static class NGUITools
{
    public static float soundVolume = 1f;
    /// <summary>
    /// Always false in this stub. NGUI's fileAccess is true on platforms that may read and write
    /// local files, such as desktop builds.
    /// </summary>
    public static bool fileAccess { get { return false; } }
    /// <summary>
    /// This only holds the string in memory, so nothing reaches or comes from the system clipboard,
    /// which NGUI's property reads and writes.
    /// </summary>
    public static string clipboard { get; set; }
    public static Vector2 screenSize { get { return new Vector2(Screen.width, Screen.height); } }

    /// <summary>No sound is played by the stand-in: returns null.</summary>
    public static AudioSource PlaySound(AudioClip clip) { return null; }
    public static AudioSource PlaySound(AudioClip clip, float volume) { return null; }
    public static AudioSource PlaySound(AudioClip clip, float volume, float pitch) { return null; }

    public static int RandomRange(int min, int max) { return min == max ? min : UnityEngine.Random.Range(min, max + 1); }

    /// <summary>"Root/Child/Leaf" path of the object.</summary>
    public static string GetHierarchy(GameObject obj)
    {
        if (obj == null) return "";
        string path = obj.name;
        for (Transform t = obj.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    public static string GetTypeName<T>() { return GetTypeName(typeof(T)); }
    public static string GetTypeName(UnityEngine.Object obj) { return obj == null ? "Null" : GetTypeName(obj.GetType()); }

    static string GetTypeName(Type t)
    {
        string s = t.Name;
        if (s.StartsWith("UI")) s = s.Substring(2);
        else if (s.StartsWith("UnityEngine.")) s = s.Substring(12);
        return s;
    }

    public static string GetFuncName(object obj, string method)
    {
        if (obj == null) return "<null>";
        string type = obj.GetType().ToString();
        int period = type.LastIndexOf('/');
        if (period > 0) type = type.Substring(period + 1);
        return string.IsNullOrEmpty(method) ? type : type + "/" + method;
    }

    public static void RegisterUndo(UnityEngine.Object obj, string name) { }
    public static void SetDirty(UnityEngine.Object obj) { }

    // ---- children ----

    public static GameObject AddChild(GameObject parent) { return AddChild(parent, true); }

    public static GameObject AddChild(GameObject parent, bool undo)
    {
        var go = new GameObject();
        Attach(parent, go);
        return go;
    }

    /// <summary>Instantiates the prefab under the parent (local position zero, no rotation, scale one, parent's layer).</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        Attach(parent, go);
        return go;
    }

    static void Attach(GameObject parent, GameObject go)
    {
        if (go == null || parent == null) return;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        go.name = GetTypeName<T>();
        return go.AddComponent<T>();
    }

    public static T AddChild<T>(GameObject parent, bool undo) where T : Component { return AddChild<T>(parent); }

    public static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        int depth = CalculateNextDepth(go);
        T widget = AddChild<T>(go);
        widget.width = 100;
        widget.height = 100;
        widget.depth = depth;
        return widget;
    }

    public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
    {
        UISprite sprite = AddWidget<UISprite>(go);
        sprite.type = UIBasicSprite.Type.Simple;
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        return sprite;
    }

    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        return comp != null ? comp : go.AddComponent<T>();
    }

    public static GameObject GetRoot(GameObject go)
    {
        if (go == null) return null;
        Transform t = go.transform;
        while (t.parent != null) t = t.parent;
        return t.gameObject;
    }

    public static bool IsChild(Transform parent, Transform child)
    {
        if (parent == null || child == null) return false;
        for (; child != null; child = child.parent) if (child == parent) return true;
        return false;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go == null ? null : FindInParents<T>(go.transform);
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        // Components that exist come first: a placeholder's GetComponent would make one on the
        // first object; only when none is found anywhere is the object's own (made) one taken.
        for (Transform t = trans; t != null; t = t.parent)
        {
            T[] comps = t.GetComponents<T>();
            if (comps.Length > 0) return comps[0];
        }
        return trans == null ? null : trans.GetComponent<T>();
    }

    /// <summary>
    /// Always calls Object.Destroy, which waits for the end of the frame. NGUI does that only while
    /// the application is playing and otherwise destroys at once.
    /// </summary>
    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj == null) return;
        if (obj is GameObject go) go.transform.parent = null;
        UnityEngine.Object.Destroy(obj);
    }

    /// <summary>
    /// Always destroys at once here. NGUI calls DestroyImmediate only in the editor and
    /// Object.Destroy in a built player.
    /// </summary>
    public static void DestroyImmediate(UnityEngine.Object obj)
    {
        if (obj != null) UnityEngine.Object.DestroyImmediate(obj);
    }

    public static void DestroyChildren(this Transform t)
    {
        for (int i = t.childCount - 1; i >= 0; --i) Destroy(t.GetChild(i).gameObject);
    }

    /// <summary>Calls the function on every GameObject under each UIRoot.</summary>
    public static void Broadcast(string funcName) { UIRoot.Broadcast(funcName); }
    /// <summary>
    /// NGUI sends the message to every GameObject in the scene, found with FindObjectsOfType. Both
    /// overloads here pass it to UIRoot.Broadcast instead.
    /// </summary>
    public static void Broadcast(string funcName, object param) { UIRoot.Broadcast(funcName, param); }

    // ---- activation and layers ----

    public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }
    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

    public static void SetActive(GameObject go, bool state) { SetActive(go, state, true); }

    /// <summary>
    /// Switches the object on or off. Switching on in compatibility mode also switches on the children
    /// when none of them is on (hierarchies from before Unity 4's nested active state), recursively.
    /// </summary>
    public static void SetActive(GameObject go, bool state, bool compatibilityMode)
    {
        if (go == null) return;
        go.SetActive(state);
        if (!state || !compatibilityMode) return;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; ++i) if (t.GetChild(i).gameObject.activeSelf) return;
        for (int i = 0; i < t.childCount; ++i) SetActive(t.GetChild(i).gameObject, true, true);
    }

    public static void SetActiveSelf(GameObject go, bool state) { if (go != null) go.SetActive(state); }

    public static void SetActiveChildren(GameObject go, bool state)
    {
        if (go == null) return;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; ++i) t.GetChild(i).gameObject.SetActive(state);
    }

    public static void SetLayer(GameObject go, int layer)
    {
        if (go == null) return;
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; ++i) SetLayer(t.GetChild(i).gameObject, layer);
    }

    public static void SetChildLayer(Transform t, int layer)
    {
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);
            child.gameObject.layer = layer;
            SetChildLayer(child, layer);
        }
    }

    // ---- depth ----

    public static int CalculateNextDepth(GameObject go)
    {
        int depth = -1;
        if (go != null)
            foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) depth = Math.Max(depth, w.depth);
        return depth + 1;
    }

    /// <summary>
    /// The flag is ignored here, so widgets that carry a collider still count. NGUI skips those
    /// widgets when the flag is true.
    /// </summary>
    public static int CalculateNextDepth(GameObject go, bool ignoreChildrenWithColliders) { return CalculateNextDepth(go); }

    public static int CalculateRaycastDepth(GameObject go)
    {
        UIWidget w = go == null ? null : go.GetComponent<UIWidget>();
        if (w != null) return w.raycastDepth;
        int depth = int.MaxValue;
        if (go != null)
            foreach (UIWidget cw in go.GetComponentsInChildren<UIWidget>()) depth = Math.Min(depth, cw.depth);
        return depth == int.MaxValue ? 0 : depth;
    }

    public static int AdjustDepth(GameObject go, int adjustment)
    {
        if (go == null) return 0;
        UIPanel panel = go.GetComponent<UIPanel>();
        if (panel != null)
        {
            foreach (UIPanel p in go.GetComponentsInChildren<UIPanel>(true)) p.depth += adjustment;
            return 1;
        }
        // NGUI reaches this branch only when a UIPanel is on go or above it, and returns 0
        // otherwise. This stub shifts the widgets and returns 2 whatever the parents hold.
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) w.depth += adjustment;
        return 2;
    }

    /// <summary>
    /// Both normalizations run whatever AdjustDepth returned. NGUI normalizes only panel depths
    /// after a result of 1 and only widget depths after a result of 2.
    /// </summary>
    public static void BringForward(GameObject go) { AdjustDepth(go, 1000); NormalizeDepths(); }
    public static void PushBack(GameObject go) { AdjustDepth(go, -1000); NormalizeDepths(); }

    public static void NormalizeDepths() { NormalizeWidgetDepths(); NormalizePanelDepths(); }

    /// <summary>
    /// Each panel's widgets get their rank 0, 1, 2 ..., so ties are split: depths 5, 5, 9 become 0,
    /// 1, 2, with the tied pair in whatever order the unstable List.Sort leaves them. NGUI numbers
    /// all active widgets in one run and keeps ties equal, giving 0, 0, 1.
    /// </summary>
    public static void NormalizeWidgetDepths()
    {
        foreach (UIPanel p in UIPanel.list.ToArray())
        {
            var ws = new List<UIWidget>(p.widgets);
            ws.Sort((a, b) => a.depth.CompareTo(b.depth));
            for (int i = 0; i < ws.Count; ++i) ws[i].depth = i;
        }
    }

    /// <summary>
    /// Ties are split here as well, in List.Sort's unstable order. NGUI gives panels of equal depth
    /// the same new depth.
    /// </summary>
    public static void NormalizePanelDepths()
    {
        var ps = new List<UIPanel>(UIPanel.list);
        ps.Sort((a, b) => a.depth.CompareTo(b.depth));
        for (int i = 0; i < ps.Count; ++i) ps[i].depth = i;
    }

    public static void MarkParentAsChanged(GameObject go)
    {
        if (go == null) return;
        foreach (UIRect r in go.GetComponentsInChildren<UIRect>()) r.ParentHasChanged();
    }

    /// <summary>
    /// Does nothing here. NGUI's version makes the panels under root build their draw calls at
    /// once.
    /// </summary>
    public static void ImmediatelyCreateDrawCalls(GameObject root) { }

    // ---- colliders ----

    public static BoxCollider AddWidgetCollider(GameObject go) { return AddWidgetCollider(go, false); }

    /// <summary>
    /// A collider added here keeps BoxCollider's default isTrigger of false, whereas NGUI marks a
    /// collider it adds as a trigger.
    /// </summary>
    public static BoxCollider AddWidgetCollider(GameObject go, bool considerInactive)
    {
        if (go == null) return null;
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box == null) box = go.AddComponent<BoxCollider>();
        UpdateWidgetCollider(box, considerInactive);
        return box;
    }

    public static void UpdateWidgetCollider(GameObject go) { UpdateWidgetCollider(go, false); }

    public static void UpdateWidgetCollider(GameObject go, bool considerInactive)
    {
        if (go != null) UpdateWidgetCollider(go.GetComponent<BoxCollider>(), considerInactive);
    }

    public static void UpdateWidgetCollider(BoxCollider box, bool considerInactive)
    {
        if (box == null) return;
        UIWidget w = box.GetComponent<UIWidget>();
        if (w != null)
        {
            Vector3[] c = w.localCorners;
            box.center = new Vector3((c[0].x + c[2].x) * 0.5f, (c[0].y + c[2].y) * 0.5f, 0f);
            box.size = new Vector3(c[2].x - c[0].x, c[2].y - c[0].y, 0f);
        }
        else
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(box.transform, considerInactive);
            box.center = b.center;
            box.size = new Vector3(b.size.x, b.size.y, 0f);
        }
    }

    // ---- pixel snapping ----

    public static Vector3 Round(Vector3 v) { return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)); }

    public static void MakePixelPerfect(Transform t)
    {
        UIWidget w = t.GetComponent<UIWidget>();
        if (w != null) w.MakePixelPerfect();
        else t.localPosition = Round(t.localPosition);
        for (int i = 0; i < t.childCount; ++i) MakePixelPerfect(t.GetChild(i));
    }

    public static string EncodeColor(Color c) { return NGUIText.EncodeColor24(c); }
    public static Color ParseColor(string text, int offset) { return NGUIText.ParseColor24(text, offset); }
    public static string StripSymbols(string text) { return NGUIText.StripSymbols(text); }
}

/// <summary>Math helpers: pivots, springs, widget bounds, rectangle constraints.</summary>
public static class NGUIMath
{
    public static float Lerp(float from, float to, float factor) { return from * (1f - factor) + to * factor; }
    public static int ClampIndex(int val, int max) { return val < 0 ? 0 : (val < max ? val : max - 1); }
    public static int RepeatIndex(int val, int max) { if (max < 1) return 0; while (val < 0) val += max; while (val >= max) val -= max; return val; }

    public static float WrapAngle(float angle)
    {
        while (angle > 180f) angle -= 360f;
        while (angle < -180f) angle += 360f;
        return angle;
    }

    public static float Wrap01(float val) { return val - Mathf.Floor(val); }

    public static int HexToDecimal(char ch)
    {
        if (ch >= '0' && ch <= '9') return ch - '0';
        if (ch >= 'a' && ch <= 'f') return ch - 'a' + 10;
        if (ch >= 'A' && ch <= 'F') return ch - 'A' + 10;
        return 0xF;
    }

    public static char DecimalToHexChar(int num) { num &= 0xF; return (char)(num < 10 ? '0' + num : 'A' + num - 10); }
    public static string DecimalToHex8(int num) { return (num & 0xFF).ToString("X2"); }
    public static string DecimalToHex24(int num) { return (num & 0xFFFFFF).ToString("X6"); }
    public static string DecimalToHex32(int num) { return num.ToString("X8"); }

    public static int ColorToInt(Color c)
    {
        int r = Mathf.RoundToInt(c.r * 255f), g = Mathf.RoundToInt(c.g * 255f);
        int b = Mathf.RoundToInt(c.b * 255f), a = Mathf.RoundToInt(c.a * 255f);
        return (r << 24) | (g << 16) | (b << 8) | a;
    }

    public static Color IntToColor(int val)
    {
        const float inv = 1f / 255f;
        return new Color(((val >> 24) & 0xFF) * inv, ((val >> 16) & 0xFF) * inv, ((val >> 8) & 0xFF) * inv, (val & 0xFF) * inv);
    }

    public static string IntToBinary(int val, int bits)
    {
        var chars = new char[bits];
        for (int i = bits - 1; i >= 0; --i) { chars[i] = (val & 1) != 0 ? '1' : '0'; val >>= 1; }
        return new string(chars);
    }

    public static Color HexToColor(uint val) { return IntToColor((int)val); }

    /// <summary>Offset of the pivot inside a rectangle: (0,1) top-left ... (1,0) bottom-right.</summary>
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        float x = 0.5f, y = 0.5f;
        if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.BottomLeft) x = 0f;
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) x = 1f;
        if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) y = 1f;
        else if (pv == UIWidget.Pivot.BottomLeft || pv == UIWidget.Pivot.Bottom || pv == UIWidget.Pivot.BottomRight) y = 0f;
        return new Vector2(x, y);
    }

    public static UIWidget.Pivot GetPivot(Vector2 offset)
    {
        int col = offset.x < 1f / 3f ? 0 : (offset.x > 2f / 3f ? 2 : 1);
        int row = offset.y > 2f / 3f ? 0 : (offset.y < 1f / 3f ? 2 : 1);
        return (UIWidget.Pivot)(row * 3 + col);
    }

    // ---- springs ----

    /// <summary>Fraction of the way covered by a spring of this strength during deltaTime (as NGUI: per-millisecond lerp).</summary>
    public static float SpringLerp(float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        float step = Mathf.Clamp01(0.001f * strength);
        return 1f - (float)Math.Pow(1f - step, ms);
    }

    public static float SpringLerp(float from, float to, float strength, float deltaTime)
    {
        return from + (to - from) * SpringLerp(strength, deltaTime);
    }

    public static Vector2 SpringLerp(Vector2 from, Vector2 to, float strength, float deltaTime)
    {
        float f = SpringLerp(strength, deltaTime);
        return new Vector2(from.x + (to.x - from.x) * f, from.y + (to.y - from.y) * f);
    }

    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        float f = SpringLerp(strength, deltaTime);
        return from + (to - from) * f;
    }

    public static Quaternion SpringLerp(Quaternion from, Quaternion to, float strength, float deltaTime)
    {
        return Quaternion.Slerp(from, to, SpringLerp(strength, deltaTime));
    }

    public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        float dampening = 1f - strength * 0.001f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        float total = (float)Math.Pow(dampening, ms);
        Vector3 moved = velocity * ((total - 1f) / (float)Math.Log(dampening));
        velocity = velocity * total;
        return moved * 0.06f;
    }

    public static Vector2 SpringDampen(ref Vector2 velocity, float strength, float deltaTime)
    {
        Vector3 v = new Vector3(velocity.x, velocity.y, 0f);
        Vector3 r = SpringDampen(ref v, strength, deltaTime);
        velocity = new Vector2(v.x, v.y);
        return new Vector2(r.x, r.y);
    }

    public static float RotateTowards(float from, float to, float maxAngle)
    {
        float diff = WrapAngle(to - from);
        if (Mathf.Abs(diff) > maxAngle) diff = maxAngle * Mathf.Sign(diff);
        return from + diff;
    }

    // ---- rectangles ----

    /// <summary>Offset that moves the rect [minRect,maxRect] inside the area [minArea,maxArea] (content larger than the area may slide over it).</summary>
    public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
    {
        float contentX = maxRect.x - minRect.x, contentY = maxRect.y - minRect.y;
        float areaX = maxArea.x - minArea.x, areaY = maxArea.y - minArea.y;
        if (contentX > areaX) { float d = contentX - areaX; minArea.x -= d; maxArea.x += d; }
        if (contentY > areaY) { float d = contentY - areaY; minArea.y -= d; maxArea.y += d; }
        float ox = 0f, oy = 0f;
        if (minRect.x < minArea.x) ox += minArea.x - minRect.x;
        if (maxRect.x > maxArea.x) ox -= maxRect.x - maxArea.x;
        if (minRect.y < minArea.y) oy += minArea.y - minRect.y;
        if (maxRect.y > maxArea.y) oy -= maxRect.y - maxArea.y;
        return new Vector2(ox, oy);
    }

    public static Rect ConvertToTexCoords(Rect rect, int width, int height)
    {
        if (width == 0 || height == 0) return rect;
        return new Rect(rect.x / width, 1f - (rect.y + rect.height) / height, rect.width / width, rect.height / height);
    }

    public static Rect ConvertToPixels(Rect rect, int width, int height, bool round)
    {
        float x = rect.x * width, y = (1f - rect.y - rect.height) * height;
        float w = rect.width * width, h = rect.height * height;
        if (round) { x = Mathf.Round(x); y = Mathf.Round(y); w = Mathf.Round(w); h = Mathf.Round(h); }
        return new Rect(x, y, w, h);
    }

    public static Rect MakePixelPerfect(Rect rect)
    {
        return new Rect(Mathf.Round(rect.x), Mathf.Round(rect.y), Mathf.Round(rect.width), Mathf.Round(rect.height));
    }

    // ---- widget bounds ----

    /// <summary>Bounds of all widgets under trans, in world space.</summary>
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        var acc = new MinMax();
        if (trans != null)
            foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>())
            {
                if (!w.enabled) continue;
                foreach (Vector3 c in w.worldCorners) acc.Add(c);
            }
        return acc.ToBounds();
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return CalculateRelativeWidgetBounds(trans, trans, false); }
    public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive) { return CalculateRelativeWidgetBounds(trans, trans, considerInactive); }
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content) { return CalculateRelativeWidgetBounds(relativeTo, content, false); }

    /// <summary>
    /// Union of the rectangles of the widgets under <paramref name="content"/> (itself included), in the local
    /// space of <paramref name="relativeTo"/>. Inactive objects and disabled widgets count only when considerInactive.
    /// Nothing found gives an empty bounds at the origin.
    /// </summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
    {
        var acc = new MinMax();
        if (relativeTo != null && content != null && (considerInactive || content.gameObject.activeInHierarchy))
            Collect(relativeTo, content, considerInactive, ref acc);
        return acc.ToBounds();
    }

    static void Collect(Transform relativeTo, Transform t, bool considerInactive, ref MinMax acc)
    {
        UIWidget w = t.GetComponent<UIWidget>();
        if (w != null && (considerInactive || w.enabled))
            foreach (Vector3 c in w.worldCorners) acc.Add(relativeTo.InverseTransformPoint(c));
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);
            if (considerInactive || child.gameObject.activeSelf) Collect(relativeTo, child, considerInactive, ref acc);
        }
    }

    /// <summary>Running min/max of points, turned into a Bounds.</summary>
    internal struct MinMax
    {
        public bool any;
        public Vector3 min, max;

        public void Add(Vector3 p)
        {
            if (!any) { any = true; min = p; max = p; return; }
            min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
            max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
        }

        public Bounds ToBounds()
        {
            if (!any) return new Bounds(Vector3.zero, Vector3.zero);
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    // ---- screen ----

    public static float AdjustByDPI(float height) { return height; }
    /// <summary>
    /// Both screen conversions return the position as it came. NGUI's versions turn a screen
    /// position into pixels local to relativeTo, through the camera that draws its layer.
    /// </summary>
    public static Vector2 ScreenToPixels(Vector2 pos, Transform relativeTo) { return pos; }
    public static Vector2 ScreenToParentPixels(Vector2 pos, Transform relativeTo) { return pos; }

    public static void MoveWidget(UIRect w, float x, float y) { MoveRect(w, x, y); }

    /// <summary>
    /// Only the transform moves here, so anchored edges keep their old absolute offsets, which
    /// NGUI's MoveRect shifts by the same amount before updating the anchors. Mathf.Round sends
    /// halves to the even number, so x = 2.5 moves by 2, where NGUI, which adds 0.5 and floors,
    /// moves by 3.
    /// </summary>
    public static void MoveRect(UIRect rect, float x, float y)
    {
        if (rect == null) return;
        Transform t = rect.cachedTransform;
        t.localPosition = t.localPosition + new Vector3(Mathf.Round(x), Mathf.Round(y), 0f);
    }
}

/// <summary>Text helpers: alignment enum, colour codes and symbol stripping.</summary>
public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }
    public enum SymbolStyle { None, Normal, Colored }

    public static int fontSize = 16;
    public static float pixelDensity = 1f;
    public static Alignment alignment = Alignment.Left;
    public static Color tint = Color.white;
    public static bool encoding = false;
    public static SymbolStyle symbolStyle = SymbolStyle.None;

    public static string EncodeColor(Color c) { return EncodeColor24(c); }
    public static string EncodeColor(string text, Color c) { return "[c][" + EncodeColor24(c) + "]" + text + "[-][/c]"; }
    public static string EncodeAlpha(float a) { return NGUIMath.DecimalToHex8(Mathf.Clamp(Mathf.RoundToInt(a * 255f), 0, 255)); }
    public static string EncodeColor24(Color c) { return NGUIMath.DecimalToHex24(NGUIMath.ColorToInt(c) >> 8); }
    public static string EncodeColor32(Color c) { return NGUIMath.DecimalToHex32(NGUIMath.ColorToInt(c)); }

    public static Color ParseColor(string text, int offset) { return ParseColor24(text, offset); }

    public static Color ParseColor24(string text, int offset)
    {
        int r = (NGUIMath.HexToDecimal(text[offset]) << 4) | NGUIMath.HexToDecimal(text[offset + 1]);
        int g = (NGUIMath.HexToDecimal(text[offset + 2]) << 4) | NGUIMath.HexToDecimal(text[offset + 3]);
        int b = (NGUIMath.HexToDecimal(text[offset + 4]) << 4) | NGUIMath.HexToDecimal(text[offset + 5]);
        const float inv = 1f / 255f;
        return new Color(inv * r, inv * g, inv * b);
    }

    public static Color ParseColor32(string text, int offset)
    {
        Color c = ParseColor24(text, offset);
        int a = (NGUIMath.HexToDecimal(text[offset + 6]) << 4) | NGUIMath.HexToDecimal(text[offset + 7]);
        return new Color(c.r, c.g, c.b, a / 255f);
    }

    static bool IsHex(char ch) { return (ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F'); }

    static readonly string[] sTags = { "[-]", "[b]", "[i]", "[u]", "[s]", "[c]", "[/b]", "[/i]", "[/u]", "[/s]", "[/c]", "[sub]", "[sup]", "[/sub]", "[/sup]", "[/url]" };

    /// <summary>Length of the markup symbol (colour, style or url tag) at index, or 0.</summary>
    public static int ParseSymbol(string text, int index)
    {
        if (text == null || index >= text.Length || text[index] != '[') return 0;
        foreach (string tag in sTags)
            if (string.CompareOrdinal(text, index, tag, 0, tag.Length) == 0) return tag.Length;
        int end = text.IndexOf(']', index);
        if (end < 0) return 0;
        int len = end - index - 1;
        if (len == 6 || len == 8)
        {
            for (int i = index + 1; i < end; ++i) if (!IsHex(text[i])) return 0;
            return len + 2;
        }
        if (len == 2 && IsHex(text[index + 1]) && IsHex(text[index + 2])) return 4;
        if (string.CompareOrdinal(text, index, "[url=", 0, 5) == 0) return end - index + 1;
        return 0;
    }

    /// <summary>The text without NGUI's markup ([RRGGBB], [-], [b], [url=...] ...).</summary>
    public static string StripSymbols(string text)
    {
        if (string.IsNullOrEmpty(text)) return text;
        var sb = new System.Text.StringBuilder(text.Length);
        for (int i = 0; i < text.Length; )
        {
            int n = ParseSymbol(text, i);
            if (n > 0) { i += n; continue; }
            sb.Append(text[i++]);
        }
        return sb.ToString();
    }

    /// <summary>Rough printed size: half a font size per narrow character, a full one per wide one.</summary>
    public static Vector2 CalculatePrintedSize(string text, int size, float spacingX, float spacingY)
    {
        // NGUI measures the glyphs of the current font, but this estimate uses no font. For
        // example, "ab" at size 16 with no spacing gives 16 by 16, and two such lines give a
        // height of 32 plus one spacingY.
        if (string.IsNullOrEmpty(text)) return new Vector2(0f, 0f);
        string[] lines = StripSymbols(text).Split('\n');
        float w = 0f;
        foreach (string line in lines)
        {
            float lw = 0f;
            foreach (char ch in line) lw += (ch < 0x2E80 ? size * 0.5f : size) + spacingX;
            w = Math.Max(w, lw);
        }
        return new Vector2(Mathf.Ceil(w), lines.Length * size + (lines.Length - 1) * spacingY);
    }
}

/// <summary>Time that ignores Time.timeScale, used by springs and by tweens that ignore the time scale.</summary>
public static class RealTime
{
    public static float time { get { return Time.unscaledTime; } }
    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
