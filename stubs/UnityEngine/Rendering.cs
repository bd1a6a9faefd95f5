// Stand-in for the Unity engine (UnityEngine): plain .NET replacement, see README.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Renderers hold values only; nothing is drawn.</summary>
    public class Renderer : Component
    {
        Material[] mats;
        public bool enabled { get; set; } = true;
        Material[] Mats
        {
            get
            {
                if (mats == null || mats.Length == 0) mats = new Material[1];
                if (mats[0] == null) mats[0] = new Material { name = "Default-Material" };
                return mats;
            }
        }
        /// <summary>
        /// material and sharedMaterial read and write the same first slot, so changing one changes
        /// the other; in Unity, reading material gives this renderer its own copy of the shared
        /// material.
        /// </summary>
        public Material material { get => Mats[0]; set => Mats[0] = value; }
        public Material sharedMaterial { get => Mats[0]; set => Mats[0] = value; }
        /// <summary>
        /// The getter returns a copy of the array whose Material objects are still shared with this
        /// renderer, while Unity's materials gives per-renderer copies of each material.
        /// </summary>
        public Material[] materials { get => (Material[])Mats.Clone(); set => mats = value == null ? null : (Material[])value.Clone(); }
        public Material[] sharedMaterials { get => materials; set => materials = value; }
        /// <summary>
        /// A box centred on the transform and sized by its lossy scale, not the world-space bounds
        /// of the drawn geometry as in Unity; without a GameObject it is an empty Bounds.
        /// </summary>
        public Bounds bounds => go != null ? new Bounds(transform.position, transform.lossyScale) : new Bounds();
        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        /// <summary>
        /// Depends only on enabled and the object being active, whereas in Unity it is true only
        /// when some camera sees the renderer.
        /// </summary>
        public bool isVisible => enabled && go != null && go.activeInHierarchy;
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1, 1, 0, 0);
        public Vector4 lightmapTilingOffset { get => lightmapScaleOffset; set => lightmapScaleOffset = value; }
        public bool useLightProbes { get; set; }
        public Transform lightProbeAnchor { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
        public Matrix4x4 localToWorldMatrix => go != null ? transform.localToWorldMatrix : Matrix4x4.identity;
        public Matrix4x4 worldToLocalMatrix => go != null ? transform.worldToLocalMatrix : Matrix4x4.identity;
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public SkinQuality quality { get; set; }
        public bool updateWhenOffscreen { get; set; }
        public Bounds localBounds { get; set; }
        /// <summary>
        /// Leaves mesh untouched, unlike Unity, which fills it with the current skinned pose.
        /// </summary>
        public void BakeMesh(Mesh mesh) { }
    }
    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public int positionCount { get => points.Length; set => Array.Resize(ref points, Math.Max(0, value)); }
        public void SetVertexCount(int count) => positionCount = count;
        public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < points.Length) points[index] = position; }
        public Vector3 GetPosition(int index) => points[index];
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }
    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool autodestruct { get; set; }
        public void Clear() { }
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }
    public class MeshFilter : Component
    {
        Mesh shared;
        /// <summary>
        /// Creates an empty mesh when none is set, and otherwise returns the same object as
        /// sharedMesh; Unity's mesh gives this filter its own copy of a shared mesh.
        /// </summary>
        public Mesh mesh { get => shared ??= new Mesh(); set => shared = value; }
        public Mesh sharedMesh { get => shared; set => shared = value; }
    }

    /// <summary>Camera with real projection math (for WorldToScreenPoint and friends); renders nothing.</summary>
    public class Camera : Behaviour
    {
        internal static readonly List<Camera> allCamerasList = new List<Camera>();
        internal override void Attached() => allCamerasList.Add(this);
        internal override void Detached() => allCamerasList.Remove(this);
        static IEnumerable<Camera> Active => allCamerasList.Where(c => !c.destroyed && c.enabled && c.go != null && c.go.activeCache);

        /// <summary>First enabled camera tagged MainCamera on an active object, else the first enabled active camera.</summary>
        public static Camera main => Active.FirstOrDefault(c => c.go.tag == "MainCamera") ?? Active.FirstOrDefault();
        /// <summary>
        /// Always the same as main; in Unity, current is the camera being rendered and null outside
        /// rendering.
        /// </summary>
        public static Camera current => main;
        public static Camera[] allCameras => Active.ToArray();
        public static int allCamerasCount => Active.Count();
        public static int GetAllCameras(Camera[] cameras) { var a = allCameras; int n = Math.Min(a.Length, cameras.Length); Array.Copy(a, cameras, n); return n; }
        public static void SetupCurrent(Camera cur) { }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public bool isOrthoGraphic { get => orthographic; set => orthographic = value; }
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public bool hdr { get; set; }
        public bool useOcclusionCulling { get; set; } = true;
        public float[] layerCullDistances { get; set; } = new float[32];
        public bool layerCullSpherical { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }
        public TransparencySortMode transparencySortMode { get; set; }
        float pixelWidthBase => targetTexture != null ? targetTexture.width : Screen.width;
        float pixelHeightBase => targetTexture != null ? targetTexture.height : Screen.height;
        public Rect pixelRect
        {
            get { var r = rect; return new Rect(r.x * pixelWidthBase, r.y * pixelHeightBase, r.width * pixelWidthBase, r.height * pixelHeightBase); }
            set => rect = new Rect(value.x / pixelWidthBase, value.y / pixelHeightBase, value.width / pixelWidthBase, value.height / pixelHeightBase);
        }
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;
        float? aspectOverride;
        public float aspect { get => aspectOverride ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); set => aspectOverride = value; }
        public void ResetAspect() => aspectOverride = null;

        Matrix4x4? worldToCameraOverride, projectionOverride;
        public Matrix4x4 worldToCameraMatrix
        {
            get => worldToCameraOverride ?? Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(Pos, Rot, Vector3.one).inverse;
            set => worldToCameraOverride = value;
        }
        public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (projectionOverride.HasValue) return projectionOverride.Value;
                float a = aspect;
                return orthographic ? Matrix4x4.Ortho(-orthographicSize * a, orthographicSize * a, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane)
                                    : Matrix4x4.Perspective(fieldOfView, a, nearClipPlane, farClipPlane);
            }
            set => projectionOverride = value;
        }
        public void ResetWorldToCameraMatrix() => worldToCameraOverride = null;
        public void ResetProjectionMatrix() => projectionOverride = null;
        Vector3 Pos => go != null ? transform.position : Vector3.zero;
        Quaternion Rot => go != null ? transform.rotation : Quaternion.identity;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector4 clip = projectionMatrix * new Vector4(v.x, v.y, v.z, 1f);
            float w = Math.Abs(clip.w) < 1e-7f ? 1e-7f : clip.w;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f, z = position.z, a = aspect;
            Vector3 local;
            if (orthographic) local = new Vector3(nx * orthographicSize * a, ny * orthographicSize, -z);
            else
            {
                float t = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
                local = new Vector3(nx * z * t * a, ny * z * t, -z);
            }
            return cameraToWorldMatrix.MultiplyPoint3x4(local);
        }
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            var r = pixelRect;
            return new Vector3(r.width > 0 ? (position.x - r.x) / r.width : 0f, r.height > 0 ? (position.y - r.y) / r.height : 0f, position.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            var r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? Rot * Vector3.forward : ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f)) - origin;
            return new Ray(origin, dir);
        }
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));

        public void Render() { }
        public void RenderWithShader(Shader shader, string replacementTag) { }
        public void SetReplacementShader(Shader shader, string replacementTag) { }
        public void ResetReplacementShader() { }
        /// <summary>
        /// Copies only these fields, so renderingPath, hdr, depthTextureMode, the aspect and matrix
        /// overrides and the position stay as they were; Unity's CopyFrom copies all camera
        /// settings and also matches this camera's transform and layer to the other one.
        /// </summary>
        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane; orthographic = other.orthographic;
            orthographicSize = other.orthographicSize; depth = other.depth; cullingMask = other.cullingMask; clearFlags = other.clearFlags;
            backgroundColor = other.backgroundColor; rect = other.rect; targetTexture = other.targetTexture;
        }
    }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public LightShadows shadows { get; set; }
        public float shadowStrength { get; set; } = 1f;
        public int cullingMask { get; set; } = -1;
        public LightRenderMode renderMode { get; set; }
        public Texture cookie { get; set; }
    }

    /// <summary>
    /// Every drawing and matrix call is empty and modelview only keeps what is assigned to it, so
    /// LoadIdentity or MultMatrix leave it unchanged, unlike Unity, where those calls change it.
    /// </summary>
    public static class GL
    {
        public const int TRIANGLES = 4, TRIANGLE_STRIP = 5, QUADS = 7, LINES = 1;
        public static Matrix4x4 modelview { get; set; } = Matrix4x4.identity;
        public static bool invertCulling { get; set; }
        public static bool wireframe { get; set; }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex(Vector3 v) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void Color(Color c) { }
        public static void TexCoord(Vector3 v) { }
        public static void TexCoord2(float x, float y) { }
        public static void TexCoord3(float x, float y, float z) { }
        public static void MultiTexCoord2(int unit, float x, float y) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void MultMatrix(Matrix4x4 m) { }
        public static void LoadIdentity() { }
        public static void LoadOrtho() { }
        public static void LoadPixelMatrix() { }
        public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
        public static void LoadProjectionMatrix(Matrix4x4 mat) { }
        public static void Viewport(Rect pixelRect) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth) { }
        public static void IssuePluginEvent(int eventID) { }
    }

    /// <summary>
    /// Draw calls do nothing, while in Unity they draw in the Scene view.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Ray r) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
        public static void DrawGUITexture(Rect screenRect, Texture texture) { }
        public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
    }

    public static class QualitySettings
    {
        // As in the player, the chosen level is kept in PlayerPrefs ("UnityGraphicsQuality") across runs; -1: not read yet.
        static int level = -1;
        /// <summary>
        /// A fixed list of six levels whatever the project defines, and settings such as
        /// pixelLightCount below keep their set values when the level changes, while in Unity each
        /// level carries its own values.
        /// </summary>
        public static string[] names => new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        public static int GetQualityLevel() => level >= 0 ? level : (level = PlayerPrefs.GetInt("UnityGraphicsQuality", 3));
        public static void SetQualityLevel(int index) => SetQualityLevel(index, true);
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = Mathf.Clamp(index, 0, names.Length - 1);
            PlayerPrefs.SetInt("UnityGraphicsQuality", level);
        }
        public static void IncreaseLevel() => SetQualityLevel(level + 1);
        public static void IncreaseLevel(bool applyExpensiveChanges) => SetQualityLevel(level + 1);
        public static void DecreaseLevel() => SetQualityLevel(level - 1);
        public static void DecreaseLevel(bool applyExpensiveChanges) => SetQualityLevel(level - 1);
        public static int pixelLightCount { get; set; } = 1;
        public static float shadowDistance { get; set; } = 40f;
        public static int vSyncCount { get; set; }
        public static int antiAliasing { get; set; }
        public static int masterTextureLimit { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
        public static float lodBias { get; set; } = 1f;
        public static int maximumLODLevel { get; set; }
        public static bool softVegetation { get; set; }
        public static int particleRaycastBudget { get; set; } = 256;
        public static BlendWeights blendWeights { get; set; } = BlendWeights.TwoBones;
        internal static void Reset() => level = -1;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Material skybox { get; set; }
        public static float haloStrength { get; set; } = 0.5f;
        public static float flareStrength { get; set; } = 1f;
    }

    /// <summary>Particle system without particles: remembers play state; isPlaying ends after delay+duration+lifetime unless looping.</summary>
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position, velocity, angularVelocity3D;
            public float lifetime, startLifetime, size, rotation, angularVelocity;
            public Color32 color;
            public uint randomSeed;
        }
        float playStart;
        bool playing, paused;
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startRotation { get; set; }
        public Color startColor { get; set; } = Color.white;
        public float gravityModifier { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission { get; set; } = true;
        public int maxParticles { get; set; } = 1000;
        public bool playOnAwake { get; set; } = true;
        public ParticleSystemSimulationSpace simulationSpace { get; set; }
        public uint randomSeed { get; set; }
        public float time { get => playing ? Time.time - playStart : 0f; set => playStart = Time.time - value; }
        /// <summary>
        /// Always 0, and Emit, GetParticles and Simulate do nothing, so no particle ever exists;
        /// Unity counts the particles actually alive.
        /// </summary>
        public int particleCount => 0;
        public bool isPlaying => playing && !paused && (loop || Time.time - playStart < startDelay + duration + startLifetime);
        public bool isPaused => paused;
        public bool isStopped => !isPlaying && !paused;
        /// <summary>
        /// Ignores withChildren and reads only this system's timer, while Unity's IsAlive(true)
        /// also reports alive when any child system still has particles.
        /// </summary>
        public bool IsAlive() => isPlaying;
        public bool IsAlive(bool withChildren) => isPlaying;
        internal override void Attached() { if (playOnAwake) Play(false); }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
            => withChildren && go != null ? go.GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play() => Play(true);
        /// <summary>
        /// Restarts the timer even on a paused system, and the timer keeps running while paused,
        /// whereas Unity resumes a paused system from where it stopped.
        /// </summary>
        public void Play(bool withChildren) { foreach (var p in Systems(withChildren)) { p.playing = true; p.paused = false; p.playStart = Time.time; } }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { foreach (var p in Systems(withChildren)) { p.playing = false; p.paused = false; } }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { foreach (var p in Systems(withChildren)) p.paused = true; }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { }
        public void Simulate(float t, bool withChildren) { }
        public void Simulate(float t, bool withChildren, bool restart) { }
        public void Emit(int count) { }
        public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color) { }
        public int GetParticles(Particle[] particles) => 0;
        public void SetParticles(Particle[] particles, int size) { }
    }

    /// <summary>Legacy particle emitter (values only).</summary>
    public class ParticleEmitter : Component
    {
        public bool enabled { get; set; } = true;
        public bool emit { get; set; } = true;
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;
        public float minEnergy { get; set; } = 3f;
        public float maxEnergy { get; set; } = 3f;
        public float minEmission { get; set; } = 50f;
        public float maxEmission { get; set; } = 50f;
        public float emitterVelocityScale { get; set; } = 0.05f;
        public Vector3 worldVelocity { get; set; }
        public Vector3 localVelocity { get; set; }
        public Vector3 rndVelocity { get; set; }
        public bool useWorldSpace { get; set; }
        public bool rndRotation { get; set; }
        public float angularVelocity { get; set; }
        public float rndAngularVelocity { get; set; }
        public Particle[] particles { get; set; } = new Particle[0];
        public int particleCount => 0;
        public void Emit() { }
        public void Emit(int count) { }
        public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) { }
        public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color, float rotation, float angularVelocity) { }
        public void ClearParticles() { }
        public void Simulate(float deltaTime) { }
    }
    public struct Particle
    {
        public Vector3 position { get; set; }
        public Vector3 velocity { get; set; }
        public float energy { get; set; }
        public float startEnergy { get; set; }
        public float size { get; set; }
        public float rotation { get; set; }
        public float angularVelocity { get; set; }
        public Color color { get; set; }
    }
    public class ParticleAnimator : Component
    {
        public bool autodestruct { get; set; }
        public bool doesAnimateColor { get; set; } = true;
        public Color[] colorAnimation { get; set; } = new Color[5];
        public Vector3 force { get; set; }
        public Vector3 rndForce { get; set; }
        public float damping { get; set; } = 1f;
        public float sizeGrow { get; set; }
    }
    public class ParticleRenderer : Renderer
    {
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
        public float maxParticleSize { get; set; } = 0.25f;
    }
}
