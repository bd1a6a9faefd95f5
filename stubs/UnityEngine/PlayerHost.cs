// Stand-in for the Unity engine (UnityEngine): plain .NET replacement, see README.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The interface between the host program (the "player") and this engine stand-in:
    /// configuration, the frame loop and the hooks the engine calls back.
    /// </summary>
    public static class PlayerHost
    {
        static string resourcesPath, persistentDataPath;
        static readonly ConcurrentQueue<(string go, string method, string message)> messages = new ConcurrentQueue<(string, string, string)>();

        /// <summary>Folder holding the contents of Unity's Resources folders.</summary>
        public static string ResourcesPath
        {
            get => resourcesPath ??= DefaultResourcesPath();
            set { resourcesPath = value; Resources.ClearCache(); }
        }
        /// <summary>Application.persistentDataPath (PlayerPrefs.txt and the device id live here); created on demand.</summary>
        public static string PersistentDataPath
        {
            get
            {
                var p = persistentDataPath ??= Path.Combine(Path.GetTempPath(), "TankPlayer");
                try { Directory.CreateDirectory(p); } catch (Exception) { }
                return p;
            }
            set { persistentDataPath = value; PlayerPrefs.ResetCache(); SystemInfo.ResetCache(); }
        }
        /// <summary>Called at the end of a frame after a level load tore down the old scene; the host adds the scene's objects.</summary>
        public static Action<string> SceneLoader { get; set; }
        /// <summary>Scene names in build-settings order (Application.LoadLevel(int) maps through it).</summary>
        public static List<string> SceneNames { get => sceneNames; set => sceneNames = value ?? new List<string>(); }
        static List<string> sceneNames = new List<string>();
        /// <summary>Every live scene object in creation order (prefab assets from Resources/AssetBundle are not scene objects).</summary>
        public static IEnumerable<GameObject> AllGameObjects => Runtime.LiveObjects().ToArray();
        /// <summary>The laid-out GameObject of a loaded bundle named as a scene (a map's scene bundle), or null.</summary>
        public static GameObject BundledScene(string sceneName) => AssetBundle.laidOut.TryGetValue(sceneName, out var g) && !g.destroyed ? g : null;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }
        /// <summary>Receives every log line; default writes "[LogType] message" to Console.Error. May be called from any thread.</summary>
        public static Action<LogType, string> LogHandler { get; set; } = DefaultLogHandler;
        /// <summary>Answers AndroidJavaObject/AndroidJavaClass calls: (className, methodName, args) → result; "&lt;init&gt;" for constructors.</summary>
        public static Func<string, string, object[], object> AndroidCall { get; set; }
        /// <summary>Application.systemLanguage.</summary>
        public static SystemLanguage SystemLanguage { get; set; } = SystemLanguage.Chinese;
        /// <summary>Application.version / bundleIdentifier.</summary>
        public static string AppVersion { get; set; } = "1.0";
        public static string BundleIdentifier { get; set; } = "com.tank.player";

        public static void DefaultLogHandler(LogType type, string message) => Console.Error.WriteLine("[" + type + "] " + message);

        /// <summary>Makes an active scene object that stands for a missing prefab/asset (see GameObject.IsPlaceholder).</summary>
        public static GameObject CreatePlaceholder(string name) => new GameObject(name) { IsPlaceholder = true };

        /// <summary>Thread-safe: queues a message delivered during the next frame to GameObject.Find(gameObjectName).SendMessage(methodName, message).</summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
            => messages.Enqueue((gameObjectName, methodName, message));

        /// <summary>
        /// One frame: FixedUpdate steps (+ WaitForFixedUpdate), pending Start, Update, coroutines (null / WaitForSeconds /
        /// async operations), due Invokes, LateUpdate, destroys, WaitForEndOfFrame, queued UnitySendMessage
        /// calls, end-of-frame destroys, then a pending level load.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.BeginFrame(deltaTime);
            Runtime.RunStarts();
            float step = Time.fixedDeltaTime;
            if (step > 0f)
            {
                Time.fixedAccumulator += Time.deltaTime;
                while (Time.fixedAccumulator >= step)
                {
                    Time.fixedAccumulator -= step;
                    Time.fixedTimeValue += step;
                    Time.inFixedStep = true; // deltaTime/time read fixedDeltaTime/fixedTime, as in Unity
                    try { Runtime.RunUpdates(s => s.FixedUpdate); Physics.RunTriggers(); Scheduler.ResumeFixed(); }
                    finally { Time.inFixedStep = false; }
                }
            }
            Runtime.RunStarts();
            Runtime.RunUpdates(s => s.Update);
            Scheduler.ResumeMain();
            Invokes.Run();
            Runtime.RunUpdates(s => s.LateUpdate);
            // As in Unity, objects destroyed during the frame are gone before rendering, so
            // WaitForEndOfFrame coroutines no longer see them.
            Runtime.ProcessDestroys();
            Scheduler.ResumeEndOfFrame();
            DeliverMessages();
            Runtime.ProcessDestroys();
            Runtime.ProcessLoads();
            Runtime.Compact();
            Input.keyDown = KeyCode.None;
        }

        /// <summary>Runs the OnGUI calls of the live scripts, as a drawn frame does, and returns the texts of the labels they drew (GUI.Label).</summary>
        public static List<string> DrawGUI()
        {
            GUI.drawnLabels = new List<string>();
            try { Runtime.RunUpdates(s => s.OnGUI); return GUI.drawnLabels; }
            finally { GUI.drawnLabels = null; }
        }

        /// <summary>Presses a key (e.g. Escape, Android's back key): Input.GetKeyDown sees it during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.keyDown = key;
        }

        static void DeliverMessages()
        {
            int n = messages.Count;
            while (n-- > 0 && messages.TryDequeue(out var m))
            {
                var go = GameObject.Find(m.go);
                if (go == null) { Debug.LogWarning("UnitySendMessage: object " + m.go + " not found (" + m.method + ")"); continue; }
                go.SendMessage(m.method, m.message, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>Sends OnApplicationPause(paused) and OnApplicationFocus(!paused) to the scripts of active objects.</summary>
        public static void ApplicationPause(bool paused)
        {
            Runtime.Broadcast(s => s.OnApplicationPause, paused);
            Runtime.Broadcast(s => s.OnApplicationFocus, !paused);
        }
        /// <summary>Sends OnApplicationQuit to the scripts of active objects and sets QuitRequested.</summary>
        public static void ApplicationQuit()
        {
            Runtime.Broadcast(s => s.OnApplicationQuit, null);
            QuitRequested = true;
        }

        /// <summary>
        /// Destroys every object immediately (OnDisable/OnDestroy run) and clears time, pending loads, queues,
        /// scene names, PlayerPrefs cache, log callbacks and the asset caches. Configuration (paths, SceneLoader,
        /// AndroidCall, LogHandler) is kept.
        /// </summary>
        public static void Reset()
        {
            Runtime.Reset();
            while (messages.TryDequeue(out _)) { }
            SceneNames.Clear();
            QuitRequested = false;
            Time.Reset();
            Application.Reset();
            Screen.Reset();
            QualitySettings.Reset();
            PlayerPrefs.ResetCache();
            SystemInfo.ResetCache();
            Resources.ClearCache();
            Shader.ClearCache();
        }

        static string DefaultResourcesPath()
        {
            var candidate = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (Directory.Exists(candidate)) return candidate;
            for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
            {
                var p = Path.Combine(dir.FullName, "src", "Resources");
                if (Directory.Exists(p)) return p;
            }
            return candidate;
        }
    }
}
