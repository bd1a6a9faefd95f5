// Stand-in for the NGUI UI kit: plain replacement without drawing, see README.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Localized strings. <see cref="Load(TextAsset)"/> reads NGUI's "key = value" text (// comments, \n in values);
/// <see cref="LoadCSV(TextAsset)"/> reads a "KEY,Lang1,Lang2..." table. <see cref="Get"/> returns the string for
/// the key, or <see cref="OnLocalizationGetFailed"/>(key) when set, else the key.
/// </summary>
public static class Localization
{
    public delegate byte[] LoadFunction(string path);
    public delegate void OnLocalizeNotification();

    public static LoadFunction loadFunction;
    public static OnLocalizeNotification onLocalize;

    /// <summary>The game's hook for keys that have no value.</summary>
    public static Func<string, string> OnLocalizationGetFailed;

    public static bool localizationHasBeenSet = false;

    static string[] mLanguages;
    static Dictionary<string, string> mOldDictionary = new Dictionary<string, string>();
    static Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
    static int mLanguageIndex = -1;
    static string mLanguage;

    /// <summary>The CSV table: key to one value per known language.</summary>
    public static Dictionary<string, string[]> dictionary
    {
        get { return mDictionary; }
        set { localizationHasBeenSet = value != null; mDictionary = value ?? new Dictionary<string, string[]>(); }
    }

    public static string[] knownLanguages { get { return mLanguages ?? new string[0]; } }

    /// <summary>Current language; setting it selects a CSV column, or loads a "key = value" file of that name.</summary>
    public static string language
    {
        get { return mLanguage ?? (mLanguages != null && mLanguages.Length > 0 ? mLanguages[0] : ""); }
        set
        {
            if (mLanguage == value || string.IsNullOrEmpty(value)) return;
            if (mDictionary.Count > 0 && mLanguages != null)
            {
                int i = Array.IndexOf(mLanguages, value);
                if (i >= 0)
                {
                    mLanguage = value;
                    mLanguageIndex = i;
                    mOldDictionary.Clear();
                    localizationHasBeenSet = true;
                    Broadcast();
                    return;
                }
            }
            byte[] bytes = loadFunction != null ? loadFunction(value) : null;
            if (bytes == null)
            {
                TextAsset asset = Resources.Load(value) as TextAsset;
                if (asset != null) bytes = BytesOf(asset);
            }
            if (bytes != null) Set(value, bytes);
        }
    }

    static byte[] BytesOf(TextAsset asset)
    {
        byte[] b = asset.bytes;
        return b != null ? b : Encoding.UTF8.GetBytes(asset.text ?? "");
    }

    /// <summary>Reads a "key = value" text asset; the asset's name becomes the language.</summary>
    public static void Load(TextAsset asset)
    {
        if (asset == null) return;
        Set(asset.name, new ByteReader(BytesOf(asset)).ReadDictionary());
    }

    public static void Set(string languageName, byte[] bytes)
    {
        Set(languageName, new ByteReader(bytes).ReadDictionary());
    }

    public static void Set(string languageName, Dictionary<string, string> dictionary)
    {
        mLanguage = languageName;
        mOldDictionary = dictionary ?? new Dictionary<string, string>();
        localizationHasBeenSet = true;
        mLanguageIndex = -1;
        mLanguages = new[] { languageName };
        Broadcast();
    }

    /// <summary>Reads a CSV table whose first row is "KEY,Language1,Language2,...".</summary>
    public static bool LoadCSV(TextAsset asset) { return asset != null && LoadCSV(BytesOf(asset)); }

    public static bool LoadCSV(byte[] bytes)
    {
        var reader = new ByteReader(bytes);
        BetterList<string> header = reader.ReadCSV();
        if (header == null || header.size < 2) return false;
        var langs = new string[header.size - 1];
        for (int i = 0; i < langs.Length; ++i) langs[i] = header[i + 1];
        var dict = new Dictionary<string, string[]>();
        for (BetterList<string> row = reader.ReadCSV(); row != null; row = reader.ReadCSV())
        {
            if (row.size == 0 || string.IsNullOrEmpty(row[0])) continue;
            var vals = new string[langs.Length];
            for (int i = 0; i < vals.Length; ++i) vals[i] = i + 1 < row.size ? row[i + 1] : "";
            dict[row[0]] = vals;
        }
        mLanguages = langs;
        mDictionary = dict;
        localizationHasBeenSet = true;
        string lang = mLanguage;
        mLanguage = null;
        language = lang != null && Array.IndexOf(langs, lang) >= 0 ? lang : langs[0];
        return true;
    }

    static void Broadcast()
    {
        if (onLocalize != null) onLocalize();
        UIRoot.Broadcast("OnLocalize");
    }

    /// <summary>The localized string; a missing key gives OnLocalizationGetFailed(key) if set, else the key.</summary>
    public static string Get(string key)
    {
        if (key == null) return null;
        string[] vals;
        if (mLanguageIndex != -1 && mDictionary.TryGetValue(key, out vals) && mLanguageIndex < vals.Length)
            return vals[mLanguageIndex];
        string val;
        if (mOldDictionary.TryGetValue(key, out val)) return val;
        return OnLocalizationGetFailed != null ? OnLocalizationGetFailed(key) : key;
    }

    public static string Format(string key, params object[] parameters) { return string.Format(Get(key), parameters); }

    public static bool Exists(string key)
    {
        if (key == null) return false;
        if (mLanguageIndex != -1 && mDictionary.ContainsKey(key)) return true;
        return mOldDictionary.ContainsKey(key);
    }

    [Obsolete("Use Localization.Get")] public static string Localize(string key) { return Get(key); }
    [Obsolete("Localization is always active")] public static bool isActive { get { return true; } }
}

/// <summary>Sets the label text (or sprite name) on its object from <see cref="Localization.Get"/>(key).</summary>
public class UILocalize : MonoBehaviour
{
    public string key;

    [NonSerialized] bool mStarted;

    /// <summary>Puts the string on the object's label (or the default text of its UIInput), or as the sprite name.</summary>
    public string value
    {
        set
        {
            if (string.IsNullOrEmpty(value)) return;
            UIWidget w = GetComponent<UIWidget>();
            UILabel lbl = w as UILabel;
            UISprite sp = w as UISprite;
            if (lbl != null)
            {
                UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);
                if (input != null && input.label == lbl) input.defaultText = value;
                else lbl.text = value;
            }
            else if (sp != null)
            {
                UIButton btn = NGUITools.FindInParents<UIButton>(sp.gameObject);
                if (btn != null && btn.tweenTarget == sp.gameObject) btn.normalSprite = value;
                sp.spriteName = value;
                sp.MakePixelPerfect();
            }
        }
    }

    protected virtual void OnEnable() { if (mStarted) OnLocalize(); }

    protected virtual void Start()
    {
        mStarted = true;
        OnLocalize();
    }

    protected virtual void OnLocalize()
    {
        if (string.IsNullOrEmpty(key))
        {
            UILabel lbl = GetComponent<UILabel>();
            if (lbl != null) key = lbl.text;
        }
        if (!string.IsNullOrEmpty(key)) value = Localization.Get(key);
    }
}

/// <summary>Reads NGUI's text formats from bytes: lines, "key = value" dictionaries and CSV rows.</summary>
public class ByteReader
{
    readonly byte[] mBuffer;
    int mOffset;

    public ByteReader(byte[] bytes) { mBuffer = bytes; }
    public ByteReader(TextAsset asset) { mBuffer = asset == null ? null : (asset.bytes ?? Encoding.UTF8.GetBytes(asset.text ?? "")); }

    public static ByteReader Open(string path)
    {
        return System.IO.File.Exists(path) ? new ByteReader(System.IO.File.ReadAllBytes(path)) : null;
    }

    public bool canRead { get { return mBuffer != null && mOffset < mBuffer.Length; } }

    public string ReadLine() { return ReadLine(true); }

    /// <summary>The next line (UTF-8, BOM skipped), or null at the end.</summary>
    public string ReadLine(bool skipEmptyLines)
    {
        int max = mBuffer == null ? 0 : mBuffer.Length;
        if (skipEmptyLines) while (mOffset < max && mBuffer[mOffset] < 32) ++mOffset;
        if (mOffset >= max) { mOffset = max; return null; }
        if (mOffset == 0 && max >= 3 && mBuffer[0] == 0xEF && mBuffer[1] == 0xBB && mBuffer[2] == 0xBF) mOffset = 3;
        int end = mOffset;
        while (end < max && mBuffer[end] != '\n' && mBuffer[end] != '\r') ++end;
        string line = Encoding.UTF8.GetString(mBuffer, mOffset, end - mOffset);
        if (end < max && mBuffer[end] == '\r' && end + 1 < max && mBuffer[end + 1] == '\n') ++end;
        mOffset = end + 1;
        return line;
    }

    /// <summary>"key = value" lines; "//" lines are comments, "\n" in values becomes a newline.</summary>
    public Dictionary<string, string> ReadDictionary()
    {
        var dict = new Dictionary<string, string>();
        char[] separator = { '=' };
        while (canRead)
        {
            string line = ReadLine();
            if (line == null) break;
            if (line.StartsWith("//")) continue;
            string[] split = line.Split(separator, 2, StringSplitOptions.RemoveEmptyEntries);
            if (split.Length != 2) continue;
            dict[split[0].Trim()] = split[1].Trim().Replace("\\n", "\n");
        }
        return dict;
    }

    /// <summary>One CSV row (quoted fields may hold commas, "" and newlines), or null at the end.</summary>
    public BetterList<string> ReadCSV()
    {
        string line = ReadLine();
        if (line == null) return null;
        var row = new BetterList<string>();
        var field = new StringBuilder();
        bool quoted = false;
        for (;;)
        {
            for (int i = 0; i < line.Length; ++i)
            {
                char ch = line[i];
                if (quoted)
                {
                    if (ch != '"') field.Append(ch);
                    else if (i + 1 < line.Length && line[i + 1] == '"') { field.Append('"'); ++i; }
                    else quoted = false;
                }
                else if (ch == '"' && field.Length == 0) quoted = true;
                else if (ch == ',') { row.Add(field.ToString().Replace("\\n", "\n")); field.Length = 0; }
                else field.Append(ch);
            }
            if (!quoted) break;
            string next = ReadLine(false);
            if (next == null) break;
            field.Append('\n');
            line = next;
        }
        row.Add(field.ToString().Replace("\\n", "\n"));
        return row;
    }
}
