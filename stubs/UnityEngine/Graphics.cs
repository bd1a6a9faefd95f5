// Stand-in for the Unity engine (UnityEngine): plain .NET replacement, see README.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public Vector2 texelSize => new Vector2(width > 0 ? 1f / width : 0f, height > 0 ? 1f / height : 0f);
        public IntPtr GetNativeTexturePtr() => IntPtr.Zero;
        public int GetNativeTextureID() => 0;
        public static int masterTextureLimit { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
    }

    /// <summary>Texture with an in-memory pixel array (allocated on first pixel access). LoadImage reads PNG/JPEG sizes.</summary>
    public class Texture2D : Texture
    {
        Color[] pixels;
        internal Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            base.width = Math.Max(1, width); base.height = Math.Max(1, height);
            this.format = format;
            mipmapCount = mipmap ? 1 + (int)Math.Log(Math.Max(base.width, base.height), 2) : 1;
        }
        public TextureFormat format { get; private set; }
        public int mipmapCount { get; private set; }
        public bool alphaIsTransparency { get; set; }
        public static Texture2D whiteTexture => Filled(Color.white);
        public static Texture2D blackTexture => Filled(Color.black);
        static Texture2D Filled(Color c) { var t = new Texture2D(4, 4); t.SetPixels(Enumerable.Repeat(c, 16).ToArray()); return t; }

        Color[] Pixels => pixels ??= new Color[width * height];
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = color; }
        /// <summary>
        /// Out-of-range coordinates are always clamped here and wrapMode is ignored, whereas Unity
        /// clamps or repeats depending on wrapMode.
        /// </summary>
        public Color GetPixel(int x, int y) => Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        /// <summary>
        /// Nearest-pixel lookup with wrapped UVs; unlike Unity, there is no interpolation between
        /// neighbouring pixels and wrapMode is not consulted.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) => GetPixel((int)(Mathf.Repeat(u, 1f) * width), (int)(Mathf.Repeat(v, 1f) * height));
        public Color[] GetPixels() => (Color[])Pixels.Clone();
        /// <summary>
        /// The mip level is ignored and level 0 is always returned; Unity returns the pixels of the
        /// requested mip level.
        /// </summary>
        public Color[] GetPixels(int miplevel) => GetPixels();
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
            return r;
        }
        public void SetPixels(Color[] colors) => SetPixels(0, 0, width, height, colors);
        public void SetPixels(Color[] colors, int miplevel) => SetPixels(colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++)
                if (j * blockWidth + i < colors.Length) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        public Color32[] GetPixels32() => Pixels.Select(c => (Color32)c).ToArray();
        public void SetPixels32(Color32[] colors) => SetPixels(colors.Select(c => (Color)c).ToArray());
        /// <summary>
        /// The Apply overloads do nothing here, whereas Unity uploads pixel changes to the GPU;
        /// pixels set in this stub are readable at once without it.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int width, int height) { base.width = Math.Max(1, width); base.height = Math.Max(1, height); pixels = null; return true; }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; return Resize(width, height); }
        /// <summary>
        /// Does nothing here; Unity copies screen or render-target pixels into this texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Compress(bool highQuality) { }
        /// <summary>
        /// Both encoders return an empty array here, where Unity returns the encoded image bytes.
        /// </summary>
        public byte[] EncodeToPNG() => new byte[0];
        public byte[] EncodeToJPG() => new byte[0];
        public byte[] GetRawTextureData() => new byte[0];
        public void LoadRawTextureData(byte[] data) { }
        /// <summary>
        /// Gives every input a unit rectangle and leaves this texture untouched, whereas Unity
        /// packs the textures into this texture as an atlas and returns their real rectangles.
        /// </summary>
        public Rect[] PackTextures(Texture2D[] textures, int padding) => textures.Select(_ => new Rect(0, 0, 1, 1)).ToArray();
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize) => PackTextures(textures, padding);

        /// <summary>Takes the size from PNG or JPEG data; returns false for anything else.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                Resize(BigEndian(data, 16), BigEndian(data, 20));
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length;)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    byte marker = data[i + 1];
                    if (marker >= 0xC0 && marker <= 0xC3) { Resize((data[i + 7] << 8) | data[i + 8], (data[i + 5] << 8) | data[i + 6]); return true; }
                    i += 2 + ((data[i + 2] << 8) | data[i + 3]);
                }
            }
            return false;
        }
        public bool LoadImage(byte[] data, bool markNonReadable) => LoadImage(data);
        static int BigEndian(byte[] d, int o) => (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3];
        internal override Object CloneAsset() { var t = (Texture2D)base.CloneAsset(); t.pixels = (Color[])pixels?.Clone(); return t; }
    }

    public class RenderTexture : Texture
    {
        internal RenderTexture() : this(256, 256, 0) { }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            this.width = width; this.height = height; this.depth = depth; this.format = format;
        }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool generateMips { get; set; }
        public bool useMipMap { get; set; }
        public bool isPowerOfTwo { get; set; }
        public bool isCubemap { get; set; }
        public bool enableRandomWrite { get; set; }
        bool created;
        public bool Create() { created = true; return true; }
        public void Release() { created = false; }
        public bool IsCreated() => created;
        public void DiscardContents() { }
        public void MarkRestoreExpected() { }
        public static RenderTexture active { get; set; }
        /// <summary>
        /// Every call allocates a new texture, and ReleaseTemporary does nothing, whereas Unity
        /// reuses pooled textures.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height, 0);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => new RenderTexture(width, height, depthBuffer);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => new RenderTexture(width, height, depthBuffer, format);
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        Shader() { }
        /// <summary>Always returns a shader (one instance per name).</summary>
        public static Shader Find(string name)
        {
            lock (byName)
            {
                if (name == null) return null;
                if (!byName.TryGetValue(name, out var s) || s.destroyed) byName[name] = s = new Shader { name = name };
                return s;
            }
        }
        internal static void ClearCache() { lock (byName) byName.Clear(); }
        public int maximumLOD { get; set; } = 1000;
        public static int globalMaximumLOD { get; set; } = int.MaxValue;
        /// <summary>
        /// Always true here, whereas Unity reports whether the current hardware can run the shader.
        /// </summary>
        public bool isSupported => true;
        public int renderQueue { get; set; } = 2000;
        public static int PropertyToID(string name) { lock (ids) { if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1; return id; } }
        /// <summary>
        /// The global setters and keyword switches are no-ops here and store nothing, unlike Unity.
        /// </summary>
        public static void SetGlobalColor(string propertyName, Color color) { }
        public static void SetGlobalVector(string propertyName, Vector4 vec) { }
        public static void SetGlobalFloat(string propertyName, float value) { }
        public static void SetGlobalInt(string propertyName, int value) { }
        public static void SetGlobalTexture(string propertyName, Texture tex) { }
        public static void SetGlobalMatrix(string propertyName, Matrix4x4 mat) { }
        public static void EnableKeyword(string keyword) { }
        public static void DisableKeyword(string keyword) { }
        public static void WarmupAllShaders() { }
    }

    /// <summary>Material with a property bag; HasProperty is always true.</summary>
    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        HashSet<string> keywords = new HashSet<string>();
        internal Material() { shader = Shader.Find("Diffuse"); }
        /// <summary>
        /// The shader source is ignored here and a shader named "Custom" is used in its place.
        /// </summary>
        public Material(string contents) { shader = Shader.Find("Custom"); }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            props = new Dictionary<string, object>(source.props); keywords = new HashSet<string>(source.keywords);
        }
        public Shader shader { get; set; }
        int queue = -1;
        public int renderQueue { get => queue >= 0 ? queue : shader != null ? shader.renderQueue : 2000; set => queue = value; }
        public int passCount => 1;
        public string[] shaderKeywords { get => keywords.ToArray(); set => keywords = new HashSet<string>(value ?? new string[0]); }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

        T Get<T>(string key, T fallback) => props.TryGetValue(key, out var v) && v is T t ? t : fallback;
        /// <summary>
        /// Unity returns false when the shader lacks the property; this stub never does.
        /// </summary>
        public bool HasProperty(string propertyName) => true;
        public bool HasProperty(int nameID) => true;
        public void SetColor(string propertyName, Color color) => props[propertyName] = color;
        public Color GetColor(string propertyName) => Get(propertyName, Color.white);
        public void SetVector(string propertyName, Vector4 vector) => props[propertyName] = vector;
        public Vector4 GetVector(string propertyName) => Get(propertyName, Vector4.zero);
        public void SetFloat(string propertyName, float value) => props[propertyName] = value;
        public float GetFloat(string propertyName) => Get(propertyName, 0f);
        public void SetInt(string propertyName, int value) => props[propertyName] = (float)value;
        public int GetInt(string propertyName) => (int)Get(propertyName, 0f);
        public void SetMatrix(string propertyName, Matrix4x4 matrix) => props[propertyName] = matrix;
        public Matrix4x4 GetMatrix(string propertyName) => Get(propertyName, Matrix4x4.identity);
        public void SetTexture(string propertyName, Texture texture) => props[propertyName] = texture;
        public Texture GetTexture(string propertyName) => Get<Texture>(propertyName, null);
        public void SetTextureOffset(string propertyName, Vector2 offset) => props[propertyName + "_ST_offset"] = offset;
        public Vector2 GetTextureOffset(string propertyName) => Get(propertyName + "_ST_offset", Vector2.zero);
        public void SetTextureScale(string propertyName, Vector2 scale) => props[propertyName + "_ST_scale"] = scale;
        public Vector2 GetTextureScale(string propertyName) => Get(propertyName + "_ST_scale", Vector2.one);
        public bool SetPass(int pass) => true;
        public void CopyPropertiesFromMaterial(Material mat) { props = new Dictionary<string, object>(mat.props); }
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
        /// <summary>
        /// Only the main colour is interpolated here, whereas Unity interpolates all colour and
        /// float properties of the two materials.
        /// </summary>
        public void Lerp(Material start, Material end, float t) => color = Color.Lerp(start.color, end.color, t);
        internal override Object CloneAsset()
        {
            var m = (Material)base.CloneAsset();
            m.props = new Dictionary<string, object>(props);
            m.keywords = new HashSet<string>(keywords);
            return m;
        }
    }

    public sealed class Mesh : Object
    {
        List<int[]> subMeshes = new List<int[]> { new int[0] };
        public Mesh() { }
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Vector2[] uv1 { get => uv2; set => uv2 = value; }
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get => colors.Select(c => (Color32)c).ToArray(); set => colors = value.Select(c => (Color)c).ToArray(); }
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
        public Bounds bounds { get; set; }
        public int vertexCount => vertices?.Length ?? 0;
        public bool isReadable => true;
        public int subMeshCount
        {
            get => subMeshes.Count;
            set { while (subMeshes.Count < value) subMeshes.Add(new int[0]); if (value >= 1 && subMeshes.Count > value) subMeshes.RemoveRange(value, subMeshes.Count - value); }
        }
        public int[] triangles { get => subMeshes.SelectMany(s => s).ToArray(); set { subMeshes = new List<int[]> { value ?? new int[0] }; } }
        public int[] GetTriangles(int submesh) => (int[])subMeshes[submesh].Clone();
        public void SetTriangles(int[] triangles, int submesh) { subMeshCount = Math.Max(subMeshCount, submesh + 1); subMeshes[submesh] = triangles ?? new int[0]; }
        public int[] GetIndices(int submesh) => GetTriangles(submesh);
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) => SetTriangles(indices, submesh);
        public void Clear() => Clear(true);
        public void Clear(bool keepVertexLayout)
        {
            vertices = new Vector3[0]; normals = new Vector3[0]; tangents = new Vector4[0]; uv = new Vector2[0]; uv2 = new Vector2[0];
            colors = new Color[0]; subMeshes = new List<int[]> { new int[0] }; bounds = new Bounds();
        }
        public void RecalculateBounds()
        {
            if (vertices == null || vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals()
        {
            var n = new Vector3[vertices.Length];
            var tris = triangles;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                int a = tris[i], b = tris[i + 1], c = tris[i + 2];
                if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
                var fn = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                n[a] += fn; n[b] += fn; n[c] += fn;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }
        /// <summary>
        /// Optimize, MarkDynamic and UploadMeshData do nothing here; in Unity, UploadMeshData with
        /// true also makes the mesh data unreadable.
        /// </summary>
        public void Optimize() { }
        public void MarkDynamic() { }
        public void UploadMeshData(bool markNoLogerReadable) { }
        internal override Object CloneAsset()
        {
            var m = (Mesh)base.CloneAsset();
            m.subMeshes = subMeshes.Select(s => (int[])s.Clone()).ToList();
            m.vertices = (Vector3[])vertices?.Clone(); m.normals = (Vector3[])normals?.Clone(); m.uv = (Vector2[])uv?.Clone();
            m.colors = (Color[])colors?.Clone(); m.tangents = (Vector4[])tangents?.Clone(); m.uv2 = (Vector2[])uv2?.Clone();
            return m;
        }
    }

    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
        public float weight0, weight1, weight2, weight3;
    }

    /// <summary>Glyph info; the Unity 4 fields plus the Unity 5 accessors derived from them.</summary>
    public struct CharacterInfo
    {
        public int index;
        public Rect uv;
        public Rect vert;
        public float width;
        public int size;
        public FontStyle style;
        public bool flipped;
        public int advance { get => (int)Math.Round(width); set => width = value; }
        public int glyphWidth => (int)vert.width;
        public int glyphHeight => (int)Math.Abs(vert.height);
        public int bearing => (int)vert.x;
        public int minX => (int)vert.xMin;
        public int maxX => (int)vert.xMax;
        public int minY => (int)Math.Min(vert.yMin, vert.yMax);
        public int maxY => (int)Math.Max(vert.yMin, vert.yMax);
        public Vector2 uvBottomLeft => new Vector2(uv.xMin, uv.yMin);
        public Vector2 uvBottomRight => new Vector2(uv.xMax, uv.yMin);
        public Vector2 uvTopLeft => new Vector2(uv.xMin, uv.yMax);
        public Vector2 uvTopRight => new Vector2(uv.xMax, uv.yMax);
    }

    /// <summary>Dynamic font without glyph rendering: every character exists; ASCII is half as wide as it is high, others square.</summary>
    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public delegate void FontTextureRebuildCallback();
        public FontTextureRebuildCallback textureRebuildCallback { get; set; }
        public static event Action<Font> textureRebuilt;
        public Material material { get; set; }
        public string[] fontNames { get; set; } = new string[0];
        public CharacterInfo[] characterInfo { get; set; } = new CharacterInfo[0];
        public bool dynamic => true;
        public int fontSize { get; set; } = 16;
        public int ascent => (int)(fontSize * 0.8f);
        public int lineHeight => (int)(fontSize * 1.2f);
        public bool HasCharacter(char c) => true;
        /// <summary>
        /// These requests do nothing, since this stub has no font atlas to fill.
        /// </summary>
        public void RequestCharactersInTexture(string characters) { }
        public void RequestCharactersInTexture(string characters, int size) { }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
        public bool GetCharacterInfo(char ch, out CharacterInfo info) => GetCharacterInfo(ch, out info, 0, FontStyle.Normal);
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) => GetCharacterInfo(ch, out info, size, FontStyle.Normal);
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            int s = size > 0 ? size : fontSize;
            float w = ch < 128 ? s * 0.5f : s;
            info = new CharacterInfo { index = ch, size = size, style = style, width = w, vert = new Rect(0f, 0f, w, -s), uv = new Rect(0f, 0f, 0f, 0f) };
            return true;
        }
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname) { fontSize = size };
        public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size) => new Font(fontnames.FirstOrDefault() ?? "") { fontSize = size };
        /// <summary>
        /// Always empty here, whereas Unity lists the fonts installed on the system.
        /// </summary>
        public static string[] GetOSInstalledFontNames() => new string[0];
        internal static void RaiseRebuilt(Font f) { f.textureRebuildCallback?.Invoke(); textureRebuilt?.Invoke(f); }
    }

    public sealed class Sprite : Object
    {
        internal Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 textureRectOffset => Vector2.zero;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }
        public bool packed => false;
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2f - pivot.x * rect.width) / pixelsPerUnit, (rect.height / 2f - pivot.y * rect.height) / pixelsPerUnit),
                                           new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));
        /// <summary>
        /// Vertices, uv and triangles are always empty here, whereas Unity returns the sprite's
        /// generated mesh geometry.
        /// </summary>
        public Vector2[] vertices => new Vector2[0];
        public Vector2[] uv => new Vector2[0];
        public ushort[] triangles => new ushort[0];
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
            => new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            var s = Create(texture, rect, pivot, pixelsPerUnit);
            s.border = border;
            return s;
        }
    }
}
