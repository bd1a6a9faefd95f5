// Stand-in for the Unity engine (UnityEngine): plain .NET replacement, see README.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Key/value store in PersistentDataPath/PlayerPrefs.txt: one "key=value" line per entry, with
    /// '\\', '=', newline and carriage return escaped as \\ \= \n \r. Loaded lazily, written on every change.
    /// Values are stored as text; GetInt/GetFloat parse them (invariant culture).
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, string> data;

        static string FilePath => Path.Combine(PlayerHost.PersistentDataPath, "PlayerPrefs.txt");
        internal static void ResetCache() { lock (gate) data = null; }

        static Dictionary<string, string> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, string>();
                try
                {
                    if (File.Exists(FilePath))
                        foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
                        {
                            int sep = FindSeparator(line);
                            if (sep > 0) data[Unescape(line.Substring(0, sep))] = Unescape(line.Substring(sep + 1));
                        }
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + FilePath + ": " + e.Message); }
                return data;
            }
        }

        static int FindSeparator(string line)
        {
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '\\') i++;
                else if (line[i] == '=') return i;
            }
            return -1;
        }
        static string Escape(string s)
        {
            var sb = new StringBuilder(s.Length);
            foreach (char c in s)
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '=': sb.Append("\\="); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    default: sb.Append(c); break;
                }
            return sb.ToString();
        }
        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c != '\\' || i + 1 >= s.Length) { sb.Append(c); continue; }
                c = s[++i];
                sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Every change rewrites the whole file at once, whereas Unity keeps changes in memory and
        /// writes them out on Save or when the application quits.
        /// </summary>
        static void Set(string key, string value)
        {
            lock (gate) { Data[key ?? ""] = value ?? ""; Write(); }
        }
        static string Get(string key) { lock (gate) return Data.TryGetValue(key ?? "", out var v) ? v : null; }
        static void Write()
        {
            var sb = new StringBuilder();
            foreach (var kv in Data) sb.Append(Escape(kv.Key)).Append('=').Append(Escape(kv.Value)).Append('\n');
            try { File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false)); }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot write " + FilePath + ": " + e.Message); }
        }

        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key) => GetInt(key, 0);
        /// <summary>
        /// Values are kept as untyped text, so a key set with SetFloat to 2.7 reads here as 2 by
        /// truncation, and a key set with SetInt reads back through GetString as its digits; Unity
        /// keeps the type and gives the default value in both cases.
        /// </summary>
        public static int GetInt(string key, int defaultValue)
        {
            var v = Get(key);
            if (v != null && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
            if (v != null && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return (int)f;
            return defaultValue;
        }
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue)
        {
            var v = Get(key);
            return v != null && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key) ?? defaultValue;
        public static bool HasKey(string key) => Get(key) != null;
        public static void DeleteKey(string key) { lock (gate) { if (Data.Remove(key ?? "")) Write(); } }
        public static void DeleteAll() { lock (gate) { Data.Clear(); Write(); } }
        public static void Save() { lock (gate) Write(); }
    }
}
