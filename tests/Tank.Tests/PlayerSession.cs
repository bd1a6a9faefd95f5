using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

/// <summary>
/// The game started the way a person starts it: stubs/Player in its own process, driven through
/// its commands (screen, click, type, wait) on stdin, its answers read from stdout.
/// </summary>
public sealed class PlayerSession : IDisposable
{
    private readonly Process _process;
    public readonly string DataPath;

    public PlayerSession(int httpPort, string dataPath = null, bool isTesterBuild = false, string resourcesPath = null)
    {
        DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "tank-test-" + Guid.NewGuid().ToString("N"));
        string args = string.Format("\"{0}\" --http-port {1} --data \"{2}\" --log \"{3}\"{4}",
            playerDll(), httpPort, DataPath, Path.Combine(Path.GetTempPath(), Path.GetFileName(DataPath) + ".log"),
            (isTesterBuild ? " --tester" : string.Empty) + (resourcesPath != null ? " --resources \"" + resourcesPath + "\"" : string.Empty));
        ProcessStartInfo start = new ProcessStartInfo("dotnet", args)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
            StandardOutputEncoding = System.Text.Encoding.UTF8,
        };
        _process = Process.Start(start);
    }

    private static string playerDll()
    {
        string dir = AppContext.BaseDirectory;
        string configuration = dir.Contains(Path.DirectorySeparatorChar + "Release" + Path.DirectorySeparatorChar) ? "Release" : "Debug";
        while (!File.Exists(Path.Combine(dir, "Tank.sln")))
        {
            dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
        }
        return Path.Combine(dir, "stubs", "Player", "bin", configuration, "net10.0", "Player.dll");
    }

    /// <summary>Runs one command and returns what it printed.</summary>
    public List<string> Do(string command)
    {
        _process.StandardInput.WriteLine(command);
        _process.StandardInput.Flush();
        List<string> output = new List<string>();
        string line;
        while ((line = _process.StandardOutput.ReadLine()) != null && line != "--")
        {
            output.Add(line);
        }
        return output;
    }

    public List<string> Screen()
    {
        return Do("screen");
    }

    /// <summary>Lets the game run until the screen shows what is asked for, or fails after the time.</summary>
    public List<string> WaitFor(Func<List<string>, bool> isShown, double seconds = 30)
    {
        Stopwatch clock = Stopwatch.StartNew();
        List<string> screen = Screen();
        while (!isShown(screen))
        {
            if (clock.Elapsed.TotalSeconds > seconds)
            {
                throw new TimeoutException("not shown within " + seconds + " s; the screen was:\n" + string.Join("\n", screen));
            }
            Do("wait 0.5");
            screen = Screen();
        }
        return screen;
    }

    /// <summary>Waits for a label whose path ends with the given part, and returns its text.</summary>
    public string WaitForLabel(string pathEnd, double seconds = 30)
    {
        string prefix = "label  ";
        List<string> screen = WaitFor(s => s.Any(l => l.StartsWith(prefix) && labelPath(l).EndsWith(pathEnd)), seconds);
        string line = screen.First(l => l.StartsWith(prefix) && labelPath(l).EndsWith(pathEnd));
        return line.Substring(line.IndexOf(" = ") + 3);
    }

    private static string labelPath(string line)
    {
        return line.Substring(7, line.IndexOf(" = ") - 7);
    }

    /// <summary>The full path of the first button (or input) on screen whose path ends with the part.</summary>
    public string PathOf(List<string> screen, string kind, string pathEnd)
    {
        string prefix = kind.PadRight(7);
        foreach (string line in screen.Where(l => l.StartsWith(prefix)))
        {
            string path = line.Substring(7);
            int equals = path.IndexOf(" = ");
            if (equals >= 0)
            {
                path = path.Substring(0, equals);
            }
            if (path.EndsWith(pathEnd))
            {
                return path;
            }
        }
        throw new InvalidOperationException(kind + " ending " + pathEnd + " is not on screen:\n" + string.Join("\n", screen));
    }

    /// <summary>Taps the button whose path ends with the part, once it is on screen.</summary>
    public void Click(string pathEnd, double seconds = 30)
    {
        List<string> screen = WaitFor(s => s.Any(l => l.StartsWith("button ") && l.EndsWith(pathEnd)), seconds);
        Do("click " + PathOf(screen, "button", pathEnd));
    }

    public void Type(string pathEnd, string text, double seconds = 30)
    {
        List<string> screen = WaitFor(s => s.Any(l => l.StartsWith("input  ") && l.Contains(pathEnd + " = ")), seconds);
        Do("type " + PathOf(screen, "input", pathEnd) + " " + text);
    }

    /// <summary>Whether the game ended by itself within the time (e.g. after Application.Quit).</summary>
    public bool HasExited(double seconds)
    {
        return _process.WaitForExit((int)(seconds * 1000));
    }

    public void Dispose()
    {
        try
        {
            _process.StandardInput.WriteLine("quit");
            _process.StandardInput.Flush();
            if (!_process.WaitForExit(5000))
            {
                _process.Kill();
            }
        }
        catch (IOException)
        {
        }
        _process.Dispose();
    }
}
