// Stand-in for the Unity engine (UnityEngine): plain .NET replacement, see README.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static string loadedLevelNameValue = "";
        internal static int loadedLevelValue;
        internal static LogCallback logCallback, logCallbackThreaded;

        /// <summary>
        /// Fixed at Android here, while Unity reports the platform actually running; the flags
        /// below are constants too.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => true;
        public static bool isWebPlayer => false;
        public static bool isConsolePlatform => false;
        public static string unityVersion => "4.6.9f1";
        public static string version => PlayerHost.AppVersion;
        public static string bundleIdentifier => PlayerHost.BundleIdentifier;
        public static string identifier => PlayerHost.BundleIdentifier;
        public static string productName => "Tank";
        public static string companyName => "Tank";
        public static string persistentDataPath => PlayerHost.PersistentDataPath;
        public static string temporaryCachePath
        {
            // Unity returns a cache folder chosen by the operating system; this stub uses a Cache
            // folder under PlayerHost.PersistentDataPath, created on each read.
            get { var p = Path.Combine(PlayerHost.PersistentDataPath, "Cache"); try { Directory.CreateDirectory(p); } catch (Exception) { } return p; }
        }
        public static string streamingAssetsPath => Path.GetFullPath(Path.Combine(PlayerHost.ResourcesPath, "..", "StreamingAssets"));
        public static string dataPath => Path.GetFullPath(Path.Combine(PlayerHost.ResourcesPath, ".."));
        public static string absoluteURL => "";
        public static string srcValue => "";
        /// <summary>
        /// Always reachable over a local network in this stub, whereas Unity reports the device's
        /// actual network state, including NotReachable.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage => PlayerHost.SystemLanguage;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static bool genuine => true;
        public static bool genuineCheckAvailable => false;
        public static bool HasProLicense() => true;
        public static bool isShowingSplashScreen => false;

        // ----- levels (see PlayerHost.SceneLoader) -----
        public static int loadedLevel => loadedLevelValue;
        public static string loadedLevelName => loadedLevelNameValue;
        public static int levelCount => PlayerHost.SceneNames.Count;
        public static bool isLoadingLevel => Runtime.LoadPending;
        /// <summary>
        /// True for any index or name here, even one absent from PlayerHost.SceneNames; Unity
        /// answers false for a level not in the build.
        /// </summary>
        public static bool CanStreamedLevelBeLoaded(int levelIndex) => true;
        public static bool CanStreamedLevelBeLoaded(string levelName) => true;
        public static float GetStreamProgressForLevel(int levelIndex) => 1f;
        public static float GetStreamProgressForLevel(string levelName) => 1f;
        static string NameOf(int index) => index >= 0 && index < PlayerHost.SceneNames.Count ? PlayerHost.SceneNames[index] : "";
        public static void LoadLevel(int index) => Runtime.QueueLoad(NameOf(index), index, false);
        public static void LoadLevel(string name) => Runtime.QueueLoad(name, PlayerHost.SceneNames.IndexOf(name), false);
        public static AsyncOperation LoadLevelAsync(int index) => Runtime.QueueLoad(NameOf(index), index, false);
        public static AsyncOperation LoadLevelAsync(string levelName) => Runtime.QueueLoad(levelName, PlayerHost.SceneNames.IndexOf(levelName), false);
        public static void LoadLevelAdditive(int index) => Runtime.QueueLoad(NameOf(index), index, true);
        public static void LoadLevelAdditive(string name) => Runtime.QueueLoad(name, PlayerHost.SceneNames.IndexOf(name), true);
        public static AsyncOperation LoadLevelAdditiveAsync(int index) => Runtime.QueueLoad(NameOf(index), index, true);
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) => Runtime.QueueLoad(levelName, PlayerHost.SceneNames.IndexOf(levelName), true);

        public static void Quit() { PlayerHost.QuitRequested = true; }
        public static void CancelQuit() { PlayerHost.QuitRequested = false; }
        /// <summary>
        /// Only writes the URL to the log; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        /// <summary>
        /// Both overloads do nothing in this stub, so no image file is written, unlike Unity, which
        /// saves a PNG of the screen.
        /// </summary>
        public static void CaptureScreenshot(string filename) { }
        public static void CaptureScreenshot(string filename, int superSize) { }
        public static void ExternalCall(string functionName, params object[] args) { }
        public static void ExternalEval(string script) { }

        // ----- logging -----
        public static void RegisterLogCallback(LogCallback handler) { lock (Debug.gate) logCallback = handler; }
        public static void RegisterLogCallbackThreaded(LogCallback handler) { lock (Debug.gate) logCallbackThreaded = handler; }
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logCallback?.Invoke(condition, stackTrace, type);
            logCallbackThreaded?.Invoke(condition, stackTrace, type);
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }
        internal static bool HasLogListeners => logCallback != null || logCallbackThreaded != null || logMessageReceived != null || logMessageReceivedThreaded != null;

        internal static void Reset()
        {
            loadedLevelNameValue = "";
            loadedLevelValue = 0;
            targetFrameRate = -1;
            runInBackground = false;
            lock (Debug.gate) { logCallback = null; logCallbackThreaded = null; logMessageReceived = null; logMessageReceivedThreaded = null; }
        }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static float delta, unscaledDelta, now, unscaledNow, scale = 1f;
        static int frames;
        internal static float fixedTimeValue, levelLoadTime;
        internal static double fixedAccumulator;
        internal static bool inFixedStep;

        internal static void BeginFrame(float dt)
        {
            frames++;
            unscaledDelta = Math.Max(0f, dt);
            delta = unscaledDelta * scale;
            unscaledNow += unscaledDelta;
            now += delta;
        }
        internal static void Reset()
        {
            delta = unscaledDelta = now = unscaledNow = fixedTimeValue = levelLoadTime = 0f;
            fixedAccumulator = 0;
            frames = 0;
            scale = 1f;
            fixedDeltaTime = 0.02f;
            maximumDeltaTime = 0.3333333f;
            inFixedStep = false;
        }

        /// <summary>Scaled frame time (fixedDeltaTime inside FixedUpdate, like Unity).</summary>
        public static float deltaTime => inFixedStep ? fixedDeltaTime : delta;
        public static float unscaledDeltaTime => unscaledDelta;
        /// <summary>
        /// Not smoothed here: it equals the scaled frame time of the last BeginFrame, while Unity
        /// averages over recent frames.
        /// </summary>
        public static float smoothDeltaTime => delta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float time => inFixedStep ? fixedTimeValue : now;
        public static float unscaledTime => unscaledNow;
        public static float fixedTime => fixedTimeValue;
        public static float timeSinceLevelLoad => now - levelLoadTime;
        /// <summary>
        /// Counts from when the Stopwatch starts at the class's static initialization rather than
        /// from player startup, and Reset leaves it running.
        /// </summary>
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
        public static int frameCount => frames;
        public static int renderedFrameCount => frames;
        /// <summary>
        /// Stored only; BeginFrame never reads it, so setting it does not fix the frame step as it
        /// does in Unity.
        /// </summary>
        public static int captureFramerate { get; set; }
    }

    public static class Screen
    {
        static int w = 1280, h = 720;
        public static int width => w;
        public static int height => h;
        public static float dpi => 320f;
        public static bool fullScreen { get; set; } = true;
        public static Resolution currentResolution => new Resolution { width = w, height = h, refreshRate = 60 };
        public static Resolution[] resolutions => new[] { currentResolution };
        public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; fullScreen = fullscreen; }
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) => SetResolution(width, height, fullscreen);
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool showCursor { get; set; }
        public static bool lockCursor { get; set; }
        internal static void Reset() { w = 1280; h = 720; sleepTimeout = SleepTimeout.SystemSetting; orientation = ScreenOrientation.LandscapeLeft; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>Logging; thread-safe. Every line goes to PlayerHost.LogHandler and to the Application log callbacks.</summary>
    public static class Debug
    {
        internal static readonly object gate = new object();
        [ThreadStatic] static bool inCallback;

        public static bool isDebugBuild => false;
        public static bool developerConsoleVisible { get; set; }

        internal static void Write(LogType type, string message, string stackTrace)
        {
            lock (gate)
            {
                try { PlayerHost.LogHandler?.Invoke(type, message); } catch (Exception) { }
                if (inCallback || !Application.HasLogListeners) return;
                inCallback = true;
                try
                {
                    if (stackTrace == null) stackTrace = type == LogType.Error || type == LogType.Assert ? StackTraceUtility.ExtractStackTrace() : "";
                    Application.RaiseLog(message, stackTrace, type);
                }
                catch (Exception) { }
                finally { inCallback = false; }
            }
        }
        static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Write(LogType.Log, Text(message), null);
        /// <summary>
        /// The context object is ignored in every overload here; Unity uses it to highlight that
        /// object in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, Text(message), null);
        public static void LogWarning(object message) => Write(LogType.Warning, Text(message), null);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, Text(message), null);
        public static void LogError(object message) => Write(LogType.Error, Text(message), null);
        public static void LogError(object message, Object context) => Write(LogType.Error, Text(message), null);
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context)
        {
            if (exception == null) { Write(LogType.Exception, "Null exception", ""); return; }
            Write(LogType.Exception, exception.ToString(), exception.StackTrace ?? "");
        }
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args), null);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args), null);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, Text(message), null); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
        public static void Break() { }
        public static void ClearDeveloperConsole() { }
    }

    public static class StackTraceUtility
    {
        /// <summary>
        /// The trace comes from System.Diagnostics.StackTrace, skipping this frame, so its text
        /// follows the .NET layout rather than Unity's.
        /// </summary>
        public static string ExtractStackTrace() => new StackTrace(1, true).ToString();
        public static string ExtractStringFromException(object exception)
        {
            if (!(exception is Exception e)) return exception?.ToString() ?? "";
            return e.GetType().Name + ": " + e.Message + "\n" + (e.StackTrace ?? "");
        }
    }

    public static class SystemInfo
    {
        static readonly object gate = new object();
        static string deviceId;
        /// <summary>Stable per PersistentDataPath: a GUID stored in device-id.txt there.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                lock (gate)
                {
                    if (deviceId != null) return deviceId;
                    var file = Path.Combine(PlayerHost.PersistentDataPath, "device-id.txt");
                    try { if (File.Exists(file)) deviceId = File.ReadAllText(file).Trim(); } catch (Exception) { }
                    if (string.IsNullOrEmpty(deviceId))
                    {
                        deviceId = Guid.NewGuid().ToString("N");
                        try { File.WriteAllText(file, deviceId); } catch (Exception) { }
                    }
                    return deviceId;
                }
            }
        }
        internal static void ResetCache() { lock (gate) deviceId = null; }
        /// <summary>
        /// Fixed values, not the host's hardware as in Unity; only processorCount reads the
        /// machine.
        /// </summary>
        public static string deviceModel => "TankPlayer Stand-in";
        public static string deviceName => "TankPlayer";
        public static DeviceType deviceType => DeviceType.Handheld;
        public static string operatingSystem => "Android OS 4.4.2 / API-19 (stand-in)";
        public static int systemMemorySize => 2048;
        public static int graphicsMemorySize => 512;
        public static string graphicsDeviceName => "Stand-in GPU";
        public static string graphicsDeviceVendor => "Stand-in";
        public static string graphicsDeviceVersion => "OpenGL ES 2.0";
        public static int graphicsDeviceID => 0;
        public static int graphicsDeviceVendorID => 0;
        public static int graphicsShaderLevel => 30;
        public static bool graphicsMultiThreaded => false;
        public static string processorType => "ARMv7 VFPv3 NEON";
        public static int processorCount => Environment.ProcessorCount;
        public static bool supportsShadows => false;
        public static bool supportsRenderTextures => true;
        public static bool supportsImageEffects => true;
        public static bool supportsAccelerometer => false;
        public static bool supportsGyroscope => false;
        public static bool supportsLocationService => false;
        public static bool supportsVibration => true;
        public static int maxTextureSize => 4096;
        public static NPOTSupport npotSupport => NPOTSupport.Full;
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
    }

    public static class Handheld
    {
        public static bool use32BitDisplayBuffer { get; set; } = true;
        public static bool PlayFullScreenMovie(string path) => PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
        public static bool PlayFullScreenMovie(string path, Color bgColor) => PlayFullScreenMovie(path, bgColor, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) => PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit);
        /// <summary>
        /// Logs the path and returns true at once without playing anything, whereas Unity shows the
        /// movie full screen.
        /// </summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Debug.Log("Handheld.PlayFullScreenMovie: " + path);
            return true;
        }
        public static void Vibrate() { }
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
        public static int GetActivityIndicatorStyle() => 0;
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
        public static void ClearShaderCache() { }
    }

    public static class Profiler
    {
        public static bool enabled { get; set; }
        public static bool supported => false;
        public static string logFile { get; set; }
        public static bool enableBinaryLog { get; set; }
        public static void BeginSample(string name) { }
        public static void BeginSample(string name, Object targetObject) { }
        public static void EndSample() { }
        public static void AddFramesFromFile(string file) { }
        /// <summary>
        /// Read from the .NET working set and garbage collector, not from Unity's own allocator.
        /// </summary>
        public static uint GetTotalReservedMemory() => (uint)Math.Min(uint.MaxValue, Environment.WorkingSet);
        public static uint GetTotalAllocatedMemory() => (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false));
        public static uint GetTotalUnusedReservedMemory() => 0;
        public static uint GetMonoHeapSize() => (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false));
        public static uint GetMonoUsedSize() => (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false));
        public static int GetRuntimeMemorySize(Object o) => 0;
        public static uint usedHeapSize => GetMonoUsedSize();
    }
}
