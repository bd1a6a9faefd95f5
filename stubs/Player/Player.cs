// The start of the game: plays the Unity player's part on an Android device. It points the game at
// this machine, builds the first scene's objects, runs frames, puts in the least each loaded scene
// needs, and takes a person's commands (screen, click, type, drag, wait, quit) from stdin or a script.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Player
{
    /// <summary>The game-server stand-in's default HTTP port.</summary>
    public const int DefaultHttpPort = 18080;

    /// <summary>Printed after each command's output, so a driver knows the command is done.</summary>
    public const string Ready = "--";

    static string _host = "127.0.0.1";
    static int _httpPort = DefaultHttpPort;
    static int _fps = 30;
    static bool _isTesterBuild;
    static TextWriter _out = Console.Out;
    static readonly Stopwatch _clock = Stopwatch.StartNew();
    static double _lastFrameTime;

    public static int Main(string[] args)
    {
        string script = null;
        string dataPath = Path.Combine(Path.GetTempPath(), "TankPlayer");
        string logPath = null;
        for (int i = 0; i < args.Length; i++)
        {
            string value = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                case "--host": _host = value; i++; break;
                case "--http-port": _httpPort = int.Parse(value); i++; break;
                case "--data": dataPath = value; i++; break;
                case "--script": script = value; i++; break;
                case "--log": logPath = value; i++; break;
                case "--fps": _fps = int.Parse(value); i++; break;
                case "--tester": _isTesterBuild = true; break;
                case "--resources": PlayerHost.ResourcesPath = value; i++; break;
                default:
                    Console.Error.WriteLine("usage: Player [--host H] [--http-port N] [--data DIR] [--script FILE] [--log FILE] [--fps N] [--tester] [--resources DIR]");
                    return 2;
            }
        }
        Console.OutputEncoding = Encoding.UTF8;
        if (logPath != null)
        {
            TextWriter log = TextWriter.Synchronized(new StreamWriter(logPath, true, Encoding.UTF8) { AutoFlush = true });
            PlayerHost.LogHandler = (type, message) => log.WriteLine("[" + type + "] " + message);
        }
        Start(dataPath);
        IEnumerable<string> commands = script != null ? File.ReadLines(script) : readStdin();
        foreach (string line in commands)
        {
            if (!Execute(line) || PlayerHost.QuitRequested)
            {
                break;
            }
        }
        // The game's heartbeat thread never ends on its own.
        _out.Flush();
        Environment.Exit(0);
        return 0;
    }

    /// <summary>Points the game at this machine and loads the first scene.</summary>
    public static void Start(string dataPath)
    {
        Directory.CreateDirectory(dataPath);
        PlayerHost.PersistentDataPath = dataPath;
        // A tester build starts from its server-select page instead of the release start scene.
        string firstScene = _isTesterBuild ? "ServerSelect" : "GameBase";
        PlayerHost.SceneNames = new List<string> { firstScene, "GameLoading" };
        PlayerHost.SceneLoader = loadScene;
        ChannelSdk.Install();
        loadScene(firstScene);
        runFrame();
    }

    /// <summary>Runs one command line; false ends the session.</summary>
    public static bool Execute(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return true;
        }
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
        switch (command)
        {
            case "screen":
                printScreen();
                break;
            case "click":
                click(rest);
                break;
            case "type":
                type(rest);
                break;
            case "drag":
                drag(rest);
                break;
            case "swipe":
                swipe(rest);
                break;
            case "wait":
                wait(double.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "key":
                // A device key, e.g. "key Escape" for Android's back key.
                PlayerHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                runFrame();
                break;
            case "quit":
                return false;
            default:
                _out.WriteLine("unknown command: " + command);
                break;
        }
        _out.WriteLine(Ready);
        _out.Flush();
        return true;
    }

    static IEnumerable<string> readStdin()
    {
        // The game keeps running between a person's commands.
        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string l;
            while ((l = Console.In.ReadLine()) != null)
            {
                lines.Add(l);
            }
            lines.CompleteAdding();
        }) { IsBackground = true };
        reader.Start();
        while (!lines.IsCompleted)
        {
            string l;
            if (lines.TryTake(out l, 1000 / _fps))
            {
                yield return l;
            }
            else
            {
                runFrame();
                if (PlayerHost.QuitRequested)
                {
                    yield break;
                }
            }
        }
    }

    #region 场景

    /// <summary>The least each scene's code needs; scenes are not files here.</summary>
    static void loadScene(string sceneName)
    {
        switch (sceneName)
        {
            case "GameBase":
                buildGameBaseManager();
                // The release start scene shows the loading screen from the start.
                PlayerHost.CreatePlaceholder("UILoading").AddComponent<UILoadingController>();
                // The start page's own root, whose panel (holding its start button) YingYongBao's
                // caller puts its QQ/WeChat login window on, once.
                GameObject lobbyLoading = PlayerHost.CreatePlaceholder("UIRootLobbyLoading");
                lobbyLoading.transform.Find("Camera/Anchor/Panel/BtnStartGame");
                lobbyLoading.transform.Find("Camera/Anchor/Panel").GetComponent<UIPanel>().gameObject.IsPlaceholder = false;
                break;
            case "ServerSelect":
                buildGameBaseManager();
                PlayerHost.CreatePlaceholder("ServerSelect").AddComponent<ServerSelectController>();
                break;
            case "GameLoading":
                PlayerHost.CreatePlaceholder("UILoading").AddComponent<UILoadingController>();
                break;
            default:
                // A map or the warehouse; a map whose scene bundle has a layout gets its objects.
                GameObject layout = PlayerHost.BundledScene(sceneName);
                GameObject scene = layout != null ? (GameObject)UnityEngine.Object.Instantiate(layout) : PlayerHost.CreatePlaceholder(sceneName);
                scene.name = sceneName;
                scene.AddComponent<GameBattleSceneController>();
                break;
        }
    }

    /// <summary>The GameBaseManager object of a start scene, as the game's code expects to find it.</summary>
    static void buildGameBaseManager()
    {
        GameObject baseManager = PlayerHost.CreatePlaceholder("GameBaseManager");
        baseManager.SetActive(false);
        GameBaseController gameBaseController = baseManager.AddComponent<GameBaseController>();
        gameBaseController.TestServerAddress = string.Format("http://{0}:{1}/ServerState", _host, _httpPort);
        baseManager.AddComponent<NetMessageController>();
        GameObject external = new GameObject("ExternalInteractionController") { IsPlaceholder = true };
        external.transform.parent = baseManager.transform;
        external.AddComponent<ExternalInteractionController>();
        GameObject globalUI = new GameObject("GlobalUIWindow") { IsPlaceholder = true };
        globalUI.transform.parent = baseManager.transform;
        globalUI.AddComponent<GlobalUIWindowController>();
        baseManager.SetActive(true);
    }

    #endregion

    #region 命令

    static void runFrame()
    {
        double now = _clock.Elapsed.TotalSeconds;
        float deltaTime = (float)Math.Min(0.1, Math.Max(0.001, now - _lastFrameTime));
        _lastFrameTime = now;
        PlayerHost.RunFrame(deltaTime);
    }

    static void wait(double seconds)
    {
        double end = _clock.Elapsed.TotalSeconds + seconds;
        while (_clock.Elapsed.TotalSeconds < end && !PlayerHost.QuitRequested)
        {
            double frameEnd = _clock.Elapsed.TotalSeconds + 1.0 / _fps;
            runFrame();
            double left = frameEnd - _clock.Elapsed.TotalSeconds;
            if (left > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(left));
            }
        }
    }

    /// <summary>The object's path; a child after a sibling of the same name gets its place, as in "Item[2]".</summary>
    static string pathOf(Transform t)
    {
        if (t.parent == null)
        {
            return t.name;
        }
        int place = 1;
        for (int i = 0; t.parent.GetChild(i) != t; i++)
        {
            if (t.parent.GetChild(i).name == t.name)
            {
                place++;
            }
        }
        return pathOf(t.parent) + "/" + t.name + (place > 1 ? "[" + place + "]" : string.Empty);
    }

    static IEnumerable<GameObject> activeObjects()
    {
        return PlayerHost.AllGameObjects.Where(go => go != null && go.activeInHierarchy);
    }

    static void printScreen()
    {
        foreach (GameObject go in activeObjects())
        {
            string path = pathOf(go.transform);
            UILabel label = go.GetComponents<UILabel>().FirstOrDefault(l => l.enabled);
            if (label != null && !string.IsNullOrEmpty(label.text))
            {
                _out.WriteLine("label  " + path + " = " + label.text.Replace("\n", "\\n"));
            }
            UIInput input = go.GetComponents<UIInput>().FirstOrDefault();
            if (input != null)
            {
                _out.WriteLine("input  " + path + " = " + input.value);
            }
            UIToggle toggle = go.GetComponents<UIToggle>().FirstOrDefault();
            if (toggle != null)
            {
                _out.WriteLine("toggle " + path + " = " + (toggle.value ? "on" : "off"));
            }
            if (go.GetComponents<UIButton>().Any(b => b.enabled) || go.GetComponents<UIEventListener>().Any(l => l.onClick != null))
            {
                _out.WriteLine("button " + path);
            }
        }
        foreach (string text in PlayerHost.DrawGUI())
        {
            _out.WriteLine("gui    " + text.Replace("\n", "\\n"));
        }
    }

    static GameObject find(string path)
    {
        GameObject go = activeObjects().FirstOrDefault(o => pathOf(o.transform) == path);
        if (go == null)
        {
            _out.WriteLine("not on screen: " + path);
        }
        return go;
    }

    static void click(string path)
    {
        GameObject go = find(path);
        if (go != null)
        {
            UICamera.Tap(go);
            runFrame();
        }
    }

    /// <summary>A drag of the first object released over the second, as NGUI delivers it (UIDragDropItem).</summary>
    static void drag(string paths)
    {
        // The paths have no spaces of their own.
        string[] ends = paths.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (ends.Length != 2)
        {
            _out.WriteLine("usage: drag PATH TARGETPATH");
            return;
        }
        GameObject go = find(ends[0]);
        GameObject surface = find(ends[1]);
        if (go != null && surface != null)
        {
            UICamera.Drag(go, new Vector2(10f, 10f), surface);
            runFrame();
        }
    }

    /// <summary>
    /// A finger pressed on an object (a pad, a stick), moved by DX DY screen pixels and held there SECONDS
    /// (none: lifted at once), as NGUI sends it: OnPress(true), OnDrag(delta), the frames held, OnPress(false).
    /// </summary>
    static void swipe(string pathAndOffset)
    {
        string[] cells = pathAndOffset.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (cells.Length != 3 && cells.Length != 4)
        {
            _out.WriteLine("usage: swipe PATH DX DY [SECONDS]");
            return;
        }
        GameObject go = find(cells[0]);
        if (go == null)
        {
            return;
        }
        System.Globalization.CultureInfo invariant = System.Globalization.CultureInfo.InvariantCulture;
        Vector2 delta = new Vector2(float.Parse(cells[1], invariant), float.Parse(cells[2], invariant));
        UICamera.MouseOrTouch touch = new UICamera.MouseOrTouch { current = go, pressed = go, last = go, pressStarted = true };
        UICamera.currentTouch = touch;
        UICamera.Notify(go, "OnPress", true);
        touch.touchBegan = false;
        touch.dragged = go;
        touch.dragStarted = true;
        touch.delta = delta;
        touch.totalDelta = delta;
        touch.pos = touch.lastPos + delta;
        UICamera.Notify(go, "OnDrag", delta);
        UICamera.currentTouch = null;
        runFrame();
        if (cells.Length == 4)
        {
            wait(double.Parse(cells[3], invariant));
        }
        UICamera.currentTouch = touch;
        UICamera.Notify(go, "OnPress", false);
        UICamera.currentTouch = null;
        runFrame();
    }

    static void type(string pathAndText)
    {
        // The path has no spaces of its own; the text is the rest of the line.
        int space = pathAndText.IndexOf(' ');
        string path = space < 0 ? pathAndText : pathAndText.Substring(0, space);
        string text = space < 0 ? string.Empty : pathAndText.Substring(space + 1);
        GameObject go = find(path);
        if (go != null)
        {
            go.GetComponent<UIInput>().value = text;
            runFrame();
        }
    }

    #endregion
}
