// Stand-in for the Unity engine (UnityEngine): plain .NET replacement, see README.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public float this[int index]
        {
            get => index switch { 0 => r, 1 => g, 2 => b, 3 => a, _ => throw new IndexOutOfRangeException("Invalid Color index!") };
            set { switch (index) { case 0: r = value; break; case 1: g = value; break; case 2: b = value; break; case 3: a = value; break; default: throw new IndexOutOfRangeException("Invalid Color index!"); } }
        }
        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color green => new Color(0f, 1f, 0f, 1f);
        public static Color blue => new Color(0f, 0f, 1f, 1f);
        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f, 1f);
        public static Color yellow => new Color(1f, 0.921568632f, 0.0156862754f, 1f);
        public static Color cyan => new Color(0f, 1f, 1f, 1f);
        public static Color magenta => new Color(1f, 0f, 1f, 1f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color clear => new Color(0f, 0f, 0f, 0f);
        public float grayscale => 0.299f * r + 0.587f * g + 0.114f * b;
        public float maxColorComponent => Math.Max(r, Math.Max(g, b));
        public Color linear => new Color(Mathf.GammaToLinearSpace(r), Mathf.GammaToLinearSpace(g), Mathf.GammaToLinearSpace(b), a);
        public Color gamma => new Color(Mathf.LinearToGammaSpace(r), Mathf.LinearToGammaSpace(g), Mathf.LinearToGammaSpace(b), a);
        public static Color Lerp(Color a, Color b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
        public static Color LerpUnclamped(Color a, Color b, float t)
            => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        public static Color operator +(Color a, Color b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
        public static Color operator -(Color a, Color b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a);
        public static Color operator *(Color a, Color b) => new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);
        public static Color operator *(Color a, float b) => new Color(a.r * b, a.g * b, a.b * b, a.a * b);
        public static Color operator *(float b, Color a) => a * b;
        public static Color operator /(Color a, float b) => new Color(a.r / b, a.g / b, a.b / b, a.a / b);
        public static bool operator ==(Color lhs, Color rhs) => (Vector4)lhs == (Vector4)rhs;
        public static bool operator !=(Color lhs, Color rhs) => !(lhs == rhs);
        public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);
        public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);
        public static void RGBToHSV(Color rgb, out float H, out float S, out float V)
        {
            float max = Math.Max(rgb.r, Math.Max(rgb.g, rgb.b)), min = Math.Min(rgb.r, Math.Min(rgb.g, rgb.b)), d = max - min;
            V = max; S = max > 0 ? d / max : 0;
            if (d <= 0) { H = 0; return; }
            float h = max == rgb.r ? (rgb.g - rgb.b) / d : max == rgb.g ? 2 + (rgb.b - rgb.r) / d : 4 + (rgb.r - rgb.g) / d;
            H = Mathf.Repeat(h / 6f, 1f);
        }
        public static Color HSVToRGB(float H, float S, float V)
        {
            float h = Mathf.Repeat(H, 1f) * 6f; int i = (int)h; float f = h - i;
            float p = V * (1 - S), q = V * (1 - S * f), t = V * (1 - S * (1 - f));
            return i switch { 0 => new Color(V, t, p), 1 => new Color(q, V, p), 2 => new Color(p, V, t), 3 => new Color(p, q, V), 4 => new Color(t, p, V), _ => new Color(V, p, q) };
        }
        public override bool Equals(object other) => other is Color c && r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
        public override int GetHashCode() => ((Vector4)this).GetHashCode();
        public override string ToString() => ToString("F3");
        public string ToString(string format)
            => "RGBA(" + r.ToString(format, CultureInfo.InvariantCulture) + ", " + g.ToString(format, CultureInfo.InvariantCulture) + ", "
               + b.ToString(format, CultureInfo.InvariantCulture) + ", " + a.ToString(format, CultureInfo.InvariantCulture) + ")";
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);
        public static implicit operator Color32(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        public static Color32 Lerp(Color32 a, Color32 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color32((byte)(a.r + (b.r - a.r) * t), (byte)(a.g + (b.g - a.g) * t), (byte)(a.b + (b.b - a.b) * t), (byte)(a.a + (b.a - a.a) * t));
        }
        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }

    public struct Rect
    {
        float mX, mY, mW, mH;
        public Rect(float x, float y, float width, float height) { mX = x; mY = y; mW = width; mH = height; }
        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
        public Rect(Rect source) : this(source.mX, source.mY, source.mW, source.mH) { }
        public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) => new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
        public void Set(float x, float y, float width, float height) { mX = x; mY = y; mW = width; mH = height; }
        public float x { get => mX; set => mX = value; }
        public float y { get => mY; set => mY = value; }
        public float width { get => mW; set => mW = value; }
        public float height { get => mH; set => mH = value; }
        public Vector2 position { get => new Vector2(mX, mY); set { mX = value.x; mY = value.y; } }
        public Vector2 size { get => new Vector2(mW, mH); set { mW = value.x; mH = value.y; } }
        public Vector2 center { get => new Vector2(mX + mW / 2f, mY + mH / 2f); set { mX = value.x - mW / 2f; mY = value.y - mH / 2f; } }
        public Vector2 min { get => new Vector2(xMin, yMin); set { xMin = value.x; yMin = value.y; } }
        public Vector2 max { get => new Vector2(xMax, yMax); set { xMax = value.x; yMax = value.y; } }
        public float xMin { get => mX; set { float old = xMax; mX = value; mW = old - mX; } }
        public float yMin { get => mY; set { float old = yMax; mY = value; mH = old - mY; } }
        public float xMax { get => mX + mW; set => mW = value - mX; }
        public float yMax { get => mY + mH; set => mH = value - mY; }
        public float left => mX;
        public float right => mX + mW;
        public float top => mY;
        public float bottom => mY + mH;
        public bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        public bool Contains(Vector3 point) => Contains((Vector2)point);
        public bool Contains(Vector3 point, bool allowInverse)
        {
            if (!allowInverse) return Contains(point);
            bool inX = mW < 0 ? point.x <= xMin && point.x > xMax : point.x >= xMin && point.x < xMax;
            bool inY = mH < 0 ? point.y <= yMin && point.y > yMax : point.y >= yMin && point.y < yMax;
            return inX && inY;
        }
        public bool Overlaps(Rect other) => other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;
        public static bool operator ==(Rect a, Rect b) => a.mX == b.mX && a.mY == b.mY && a.mW == b.mW && a.mH == b.mH;
        public static bool operator !=(Rect a, Rect b) => !(a == b);
        public override bool Equals(object other) => other is Rect r && this == r;
        public override int GetHashCode() => mX.GetHashCode() ^ (mW.GetHashCode() << 2) ^ (mY.GetHashCode() >> 2) ^ (mH.GetHashCode() >> 1);
        public override string ToString()
            => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", mX, mY, mW, mH);
    }

    public struct Bounds
    {
        Vector3 mCenter, mExtents;
        public Bounds(Vector3 center, Vector3 size) { mCenter = center; mExtents = size * 0.5f; }
        public Vector3 center { get => mCenter; set => mCenter = value; }
        public Vector3 size { get => mExtents * 2f; set => mExtents = value * 0.5f; }
        public Vector3 extents { get => mExtents; set => mExtents = value; }
        public Vector3 min { get => mCenter - mExtents; set => SetMinMax(value, max); }
        public Vector3 max { get => mCenter + mExtents; set => SetMinMax(min, value); }
        public void SetMinMax(Vector3 min, Vector3 max) { mExtents = (max - min) * 0.5f; mCenter = min + mExtents; }
        public void Encapsulate(Vector3 point) => SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
        public void Encapsulate(Bounds bounds) { Encapsulate(bounds.min); Encapsulate(bounds.max); }
        public void Expand(float amount) => mExtents += new Vector3(amount, amount, amount) * 0.5f;
        public void Expand(Vector3 amount) => mExtents += amount * 0.5f;
        public bool Contains(Vector3 p)
        {
            Vector3 lo = min, hi = max;
            return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
        }
        public bool Intersects(Bounds b)
        {
            Vector3 lo = min, hi = max, blo = b.min, bhi = b.max;
            return lo.x <= bhi.x && hi.x >= blo.x && lo.y <= bhi.y && hi.y >= blo.y && lo.z <= bhi.z && hi.z >= blo.z;
        }
        public Vector3 ClosestPoint(Vector3 point) => Vector3.Min(Vector3.Max(point, min), max);
        public float SqrDistance(Vector3 point) => (ClosestPoint(point) - point).sqrMagnitude;
        public bool IntersectRay(Ray ray) => IntersectRay(ray, out _);
        public bool IntersectRay(Ray ray, out float distance)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            Vector3 lo = min, hi = max;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (Math.Abs(d) < 1e-8f) { if (o < lo[i] || o > hi[i]) { distance = 0; return false; } continue; }
                float t1 = (lo[i] - o) / d, t2 = (hi[i] - o) / d;
                tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            distance = tmin < 0 ? 0 : tmin;
            return tmax >= Math.Max(tmin, 0f);
        }
        public static bool operator ==(Bounds a, Bounds b) => a.mCenter == b.mCenter && a.mExtents == b.mExtents;
        public static bool operator !=(Bounds a, Bounds b) => !(a == b);
        public override bool Equals(object other) => other is Bounds b && this == b;
        public override int GetHashCode() => mCenter.GetHashCode() ^ (mExtents.GetHashCode() << 2);
        public override string ToString() => "Center: " + mCenter + ", Extents: " + mExtents;
    }

    public struct Ray
    {
        Vector3 mOrigin, mDirection;
        public Ray(Vector3 origin, Vector3 direction) { mOrigin = origin; mDirection = direction.normalized; }
        public Vector3 origin { get => mOrigin; set => mOrigin = value; }
        public Vector3 direction { get => mDirection; set => mDirection = value.normalized; }
        public Vector3 GetPoint(float distance) => mOrigin + mDirection * distance;
        public override string ToString() => "Origin: " + mOrigin + ", Dir: " + mDirection;
    }

    public struct Ray2D
    {
        Vector2 mOrigin, mDirection;
        public Ray2D(Vector2 origin, Vector2 direction) { mOrigin = origin; mDirection = direction.normalized; }
        public Vector2 origin { get => mOrigin; set => mOrigin = value; }
        public Vector2 direction { get => mDirection; set => mDirection = value.normalized; }
        public Vector2 GetPoint(float distance) => mOrigin + mDirection * distance;
    }

    public struct Plane
    {
        Vector3 mNormal; float mDistance;
        public Plane(Vector3 inNormal, Vector3 inPoint) { mNormal = inNormal.normalized; mDistance = -Vector3.Dot(mNormal, inPoint); }
        public Plane(Vector3 inNormal, float d) { mNormal = inNormal.normalized; mDistance = d; }
        public Plane(Vector3 a, Vector3 b, Vector3 c) : this(Vector3.Cross(b - a, c - a), a) { }
        public Vector3 normal { get => mNormal; set => mNormal = value; }
        public float distance { get => mDistance; set => mDistance = value; }
        public void SetNormalAndPosition(Vector3 inNormal, Vector3 inPoint) => this = new Plane(inNormal, inPoint);
        public void Set3Points(Vector3 a, Vector3 b, Vector3 c) => this = new Plane(a, b, c);
        public float GetDistanceToPoint(Vector3 inPt) => Vector3.Dot(mNormal, inPt) + mDistance;
        public bool GetSide(Vector3 inPt) => GetDistanceToPoint(inPt) > 0f;
        public bool SameSide(Vector3 a, Vector3 b) => GetSide(a) == GetSide(b);
        public Vector3 ClosestPointOnPlane(Vector3 point) => point - mNormal * GetDistanceToPoint(point);
        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, mNormal), ndot = -Vector3.Dot(ray.origin, mNormal) - mDistance;
            if (Math.Abs(vdot) < 1e-7f) { enter = 0f; return false; }
            enter = ndot / vdot;
            return enter > 0f;
        }
    }

    public struct LayerMask
    {
        // Unity's built-in layers plus the game's layers (see GameLayer.cs in src).
        internal static readonly string[] Names = new string[32];
        static LayerMask()
        {
            // These names are fixed in code, whereas Unity reads layer names from the project's
            // layer settings, so a layer renamed or added there is not seen by LayerToName,
            // NameToLayer or GetMask here.
            Names[0] = "Default"; Names[1] = "TransparentFX"; Names[2] = "Ignore Raycast"; Names[4] = "Water"; Names[5] = "UI";
            Names[9] = "Player"; Names[10] = "BattleUI"; Names[11] = "BattleInfoUI"; Names[12] = "TankMoveColliderMonster";
            Names[13] = "TankAttackCollider"; Names[14] = "TankModel"; Names[15] = "TankMoveColliderActor"; Names[16] = "PlayMode2D";
            Names[17] = "PropModel"; Names[20] = "Terrain"; Names[23] = "AirWall"; Names[24] = "DefenseBase";
        }
        int mMask;
        public int value { get => mMask; set => mMask = value; }
        public static implicit operator int(LayerMask mask) => mask.mMask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { mMask = intVal };
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? Names[layer] ?? "" : "";
        public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(Names, layerName);
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        static int mSeed;
        static readonly object gate = new object();
        static double Next() { lock (gate) return rng.NextDouble(); }
        public static int seed { get => mSeed; set { lock (gate) { mSeed = value; rng = new System.Random(value); } } }
        /// <summary>Float range: max inclusive.</summary>
        public static float Range(float min, float max) => min + (float)Next() * (max - min);
        /// <summary>Int range: max exclusive (returns min when min == max).</summary>
        public static int Range(int min, int max) => min == max ? min : min + (int)(Next() * ((long)max - min));
        /// <summary>
        /// Unity's Random.value lies in [0, 1] with 1 included; here it comes from
        /// System.Random.NextDouble, which stays below 1, so 1 (and, in the float Range, max)
        /// appears only when the conversion to float rounds up.
        /// </summary>
        public static float value => (float)Next();
        public static Vector2 insideUnitCircle
        {
            get { while (true) { var v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); if (v.sqrMagnitude <= 1f) return v; } }
        }
        public static Vector3 insideUnitSphere
        {
            get { while (true) { var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); if (v.sqrMagnitude <= 1f) return v; } }
        }
        public static Vector3 onUnitSphere
        {
            get { while (true) { var v = insideUnitSphere; if (v.sqrMagnitude > 1e-6f) return v.normalized; } }
        }
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
        public static Quaternion rotationUniform
        {
            get
            {
                double u1 = Next(), u2 = Next() * 2 * Math.PI, u3 = Next() * 2 * Math.PI;
                double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }
        public static Color ColorHSV() => Color.HSVToRGB(value, value, value);
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public sealed class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
        public Rect Add(Rect rect) => new Rect(rect.x - left, rect.y - top, rect.width + horizontal, rect.height + vertical);
        public Rect Remove(Rect rect) => new Rect(rect.x + left, rect.y + top, rect.width - horizontal, rect.height - vertical);
    }
}
