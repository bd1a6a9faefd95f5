// Stand-in for the Unity engine (UnityEngine): plain .NET replacement, see README.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Resources.Load over the folder PlayerHost.ResourcesPath. Text files become TextAssets; every other
    /// asset (prefab, texture, clip...) is a blank placeholder named after the last path segment.
    /// Prefab placeholders are asset GameObjects: outside the scene until instantiated.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly string[] textExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv" };

        internal static void ClearCache() { lock (cache) cache.Clear(); }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            var type = systemTypeInstance ?? typeof(Object);
            lock (cache) if (cache.TryGetValue((path, type), out var hit) && hit != null) return hit;
            string file = FindFile(path), assetName = Path.GetFileName(path.TrimEnd('/'));
            Object result;
            // With no type given, a path that matches no file still yields a GameObject
            // placeholder here, whereas Unity's Resources.Load returns null for a missing asset.
            if (type == typeof(Object)) type = file != null ? KindOf(file) : typeof(GameObject);
            if (type == typeof(TextAsset)) result = file != null ? ReadText(file, assetName) : null;
            else
            {
                // A typed load also yields a blank asset when no file was found (only TextAsset
                // gives null); Unity returns null whenever the asset is missing.
                result = MakeBlank(type, assetName);
                if (result is Texture2D tex && file != null && KindOf(file) == typeof(Texture2D)) tex.LoadImage(ReadBytes(file));
                // A .prefab file holds the prefab's layout where it matters, as a GameObject bundle's payload does.
                if (result is GameObject prefab && file != null && KindOf(file) == typeof(GameObject)) AssetBundle.ApplyPrefabLayout(prefab, File.ReadAllText(file));
            }
            if (result != null) lock (cache) cache[(path, systemTypeInstance ?? typeof(Object))] = result;
            return result;
        }
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        /// <summary>
        /// Loads synchronously and marks the request complete before returning, unlike Unity, which
        /// may finish it on a later frame.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) { var r = new ResourceRequest { asset = Load(path, type) }; r.Complete(); return r; }

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).OfType<T>().ToArray();
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            var dir = Path.Combine(PlayerHost.ResourcesPath ?? "", path ?? "");
            if (!Directory.Exists(dir)) { var one = Load(path, type); return one != null ? new[] { one } : new Object[0]; }
            var result = new List<Object>();
            foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal))
            {
                if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                var rel = Path.GetRelativePath(PlayerHost.ResourcesPath, f).Replace('\\', '/');
                var noExt = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                var o = Load(noExt, type);
                if (o != null && type.IsInstanceOfType(o)) result.Add(o);
            }
            return result.ToArray();
        }
        public static void UnloadAsset(Object assetToUnload)
        {
            lock (cache) foreach (var k in cache.Where(kv => ReferenceEquals(kv.Value, assetToUnload)).Select(kv => kv.Key).ToList()) cache.Remove(k);
        }
        /// <summary>
        /// Completes at once and frees nothing, not even entries in cache, unlike Unity, which
        /// releases assets nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => AsyncOperation.Done();
        public static Object[] FindObjectsOfTypeAll(Type type) => Runtime.FindObjects(type, true).ToArray();
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Runtime.FindObjects(typeof(T), true).OfType<T>().ToArray();
        /// <summary>
        /// Gives a blank asset named by the path rather than Unity's built-in asset of that name.
        /// </summary>
        public static Object GetBuiltinResource(Type type, string path) => MakeBlank(type, path);
        public static T GetBuiltinResource<T>(string path) where T : Object => MakeBlank(typeof(T), path) as T;

        // ----- helpers shared with AssetBundle -----
        internal static GameObject AssetPlaceholder(string name) => new GameObject(name, true) { IsPlaceholder = true };

        /// <summary>A blank asset of the type: GameObject placeholder (components: added to one), ScriptableObject, Texture2D...</summary>
        internal static Object MakeBlank(Type type, string name)
        {
            if (type == null || type == typeof(Object) || type == typeof(GameObject)) return AssetPlaceholder(name);
            if (typeof(Component).IsAssignableFrom(type)) return AssetPlaceholder(name).GetComponent(type);
            if (typeof(ScriptableObject).IsAssignableFrom(type)) { var so = ScriptableObject.CreateInstance(type); if (so != null) so.name = name; return so; }
            if (type == typeof(Texture)) type = typeof(Texture2D);
            if (type == typeof(TextAsset)) return new TextAsset(new byte[0]) { name = name };
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            try { var o = (Object)Activator.CreateInstance(type, true); o.name = name; return o; }
            catch (Exception) { return null; }
        }

        internal static Type KindOf(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".prefab": case ".fbx": case ".obj": case ".asset": return typeof(GameObject);
                case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": case ".bmp": case ".gif": case ".tif": case ".exr": return typeof(Texture2D);
                case ".mat": return typeof(Material);
                case ".wav": case ".mp3": case ".ogg": case ".aif": case ".aiff": return typeof(AudioClip);
                case ".ttf": case ".otf": case ".fontsettings": return typeof(Font);
                case ".shader": return typeof(Shader);
                case ".anim": return typeof(AnimationClip);
                default: return typeof(TextAsset);
            }
        }

        static byte[] ReadBytes(string file) { try { return File.ReadAllBytes(file); } catch (Exception) { return new byte[0]; } }
        static TextAsset ReadText(string file, string name) => new TextAsset(ReadBytes(file)) { name = name };

        /// <summary>ResourcesPath/path: exact file, then .txt/.bytes/.json/.xml/.csv, then any path.* (case-insensitive fallback).</summary>
        internal static string FindFile(string path)
        {
            var root = PlayerHost.ResourcesPath;
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root)) return null;
            path = path.Replace('\\', '/').Trim('/');
            if (path.Length == 0) return null;
            return Probe(Path.Combine(root, path)) ?? ProbeIgnoreCase(root, path);
        }
        static string Probe(string full)
        {
            if (File.Exists(full)) return full;
            foreach (var ext in textExtensions) if (File.Exists(full + ext)) return full + ext;
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, Path.GetFileName(full) + ".*").Where(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                            .OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }
        static string ProbeIgnoreCase(string root, string path)
        {
            var parts = path.Split('/');
            string dir = root;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
                if (dir == null) return null;
            }
            string last = parts[parts.Length - 1];
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)).OrderBy(f => f, StringComparer.Ordinal)
                            .FirstOrDefault(f => string.Equals(Path.GetFileName(f), last, StringComparison.OrdinalIgnoreCase)
                                              || string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>Text or binary file asset. The public constructors are for the host.</summary>
    public class TextAsset : Object
    {
        readonly byte[] data;
        string textCache;
        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) { textCache = text ?? ""; data = Encoding.UTF8.GetBytes(textCache); }
        public TextAsset(byte[] bytes) { data = bytes ?? new byte[0]; }
        /// <summary>UTF-8 (a byte-order mark selects UTF-8/16/32 and is dropped).</summary>
        public string text => textCache ??= new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd();
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public class ScriptableObject : Object
    {
        public ScriptableObject() { }
        public void SetDirty() { }
        public static ScriptableObject CreateInstance(string className) => CreateInstance(Runtime.FindType(className));
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract) return null;
            ScriptableObject so;
            try { so = (ScriptableObject)Activator.CreateInstance(type, true); }
            catch (Exception e) { Debug.LogException(e); return null; }
            Runtime.Call(so, ScriptInfo.Find(type, "Awake"), null);
            Runtime.Call(so, ScriptInfo.Find(type, "OnEnable"), null);
            return so;
        }
    }

    /// <summary>
    /// Asset bundle of this stand-in. Bytes starting with the UTF-8 line "UnityStubBundle &lt;Kind&gt; &lt;name&gt;\n":
    /// Kind GameObject → mainAsset is a placeholder GameObject &lt;name&gt; laid out by the payload (see
    /// ApplyPrefabLayout; Load(x) gives placeholders named x);
    /// Kind TextAsset → mainAsset is a TextAsset of the bytes after the header; another asset type name → a blank
    /// asset of that type. Bytes without the header → a TextAsset over all bytes.
    /// </summary>
    public sealed class AssetBundle : Object
    {
        public const string HeaderMagic = "UnityStubBundle";
        Type kind;
        Object main;
        bool unloaded;
        readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        // The GameObject bundles by name: a scene bundle's layout is its scene's objects (PlayerHost.BundledScene).
        internal static readonly Dictionary<string, GameObject> laidOut = new Dictionary<string, GameObject>();

        AssetBundle() { }
        public Object mainAsset => unloaded ? null : main;

        internal static AssetBundle FromBytes(byte[] data, string fallbackName)
        {
            var b = new AssetBundle();
            data ??= new byte[0];
            var magic = Encoding.UTF8.GetBytes(HeaderMagic + " ");
            int nl = Array.IndexOf(data, (byte)'\n');
            if (nl > 0 && data.Length >= magic.Length && data.Take(magic.Length).SequenceEqual(magic))
            {
                var line = Encoding.UTF8.GetString(data, 0, nl).TrimEnd('\r');
                var parts = line.Split(new[] { ' ' }, 3);
                string kindName = parts.Length > 1 ? parts[1] : "", name = parts.Length > 2 ? parts[2] : "";
                b.name = name;
                if (kindName == "TextAsset")
                {
                    b.kind = typeof(TextAsset);
                    b.main = new TextAsset(data.Skip(nl + 1).ToArray()) { name = name };
                }
                else
                {
                    b.kind = kindName == "GameObject" ? typeof(GameObject) : Runtime.FindType(kindName);
                    if (b.kind == null) Debug.LogWarning("AssetBundle: unknown asset kind '" + kindName + "', using GameObject");
                    b.kind ??= typeof(GameObject);
                    b.main = Resources.MakeBlank(b.kind, name);
                    if (b.main is GameObject root) ApplyPrefabLayout(root, Encoding.UTF8.GetString(data, nl + 1, data.Length - nl - 1));
                    if (b.main is GameObject sceneRoot) laidOut[name] = sceneRoot;
                }
            }
            else
            {
                // Data without the header becomes a TextAsset bundle over all bytes, whereas Unity
                // fails to load data that is not a valid bundle.
                b.kind = typeof(TextAsset);
                b.name = fallbackName ?? "";
                b.main = new TextAsset(data) { name = b.name };
            }
            return b;
        }

        /// <summary>
        /// The payload of a GameObject bundle describes the prefab's layout where it matters, one object a line:
        /// <c>[!]PATH [Component.member=value ...]</c>. PATH is a child path under the root ("." for the root),
        /// made as placeholders; a leading '!' makes the object inactive in the prefab (a window shown later);
        /// each Component.member=value sets a field or property of that component (added if missing), as the
        /// prefab's saved values would. Blank lines and lines starting with '#' are skipped.
        /// </summary>
        internal static void ApplyPrefabLayout(GameObject root, string layout)
        {
            foreach (var raw in layout.Split('\n'))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                var cells = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                bool inactive = cells[0].StartsWith("!");
                string path = inactive ? cells[0].Substring(1) : cells[0];
                var target = path == "." ? root.transform : root.transform.Find(path);
                if (target == null) { Debug.LogWarning("AssetBundle layout: no object " + path + " in " + root.name); continue; }
                for (int i = 1; i < cells.Length; i++) SetPrefabValue(target.gameObject, cells[i]);
                if (inactive) target.gameObject.SetActive(false);
            }
        }

        static void SetPrefabValue(GameObject go, string assignment)
        {
            int dot = assignment.IndexOf('.'), eq = assignment.IndexOf('=');
            var type = dot > 0 && eq > dot ? Runtime.FindType(assignment.Substring(0, dot)) : null;
            if (type == typeof(GameObject))
            {
                // A value of the object itself, e.g. GameObject.IsPlaceholder=False for a child the prefab holds as it is.
                var goProperty = typeof(GameObject).GetProperty(assignment.Substring(dot + 1, eq - dot - 1));
                goProperty.SetValue(go, Convert.ChangeType(assignment.Substring(eq + 1), goProperty.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
                return;
            }
            if (type == null || !typeof(Component).IsAssignableFrom(type)) { Debug.LogWarning("AssetBundle layout: bad value " + assignment); return; }
            var component = go.GetComponent(type);
            string member = assignment.Substring(dot + 1, eq - dot - 1), text = assignment.Substring(eq + 1);
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            var field = type.GetField(member, flags);
            var property = field == null ? type.GetProperty(member, flags) : null;
            var valueType = field?.FieldType ?? property?.PropertyType;
            if (valueType == null) { Debug.LogWarning("AssetBundle layout: " + type.Name + " has no " + member); return; }
            if (valueType.IsGenericType && valueType.GetGenericTypeDefinition() == typeof(List<>))
            {
                // A list member gets one element more: its fields in declaration order, separated by '|'.
                var itemType = valueType.GetGenericArguments()[0];
                var item = Activator.CreateInstance(itemType);
                var itemFields = itemType.GetFields();
                var parts = text.Split('|');
                for (int i = 0; i < parts.Length && i < itemFields.Length; i++) itemFields[i].SetValue(item, Convert.ChangeType(parts[i], itemFields[i].FieldType, System.Globalization.CultureInfo.InvariantCulture));
                ((System.Collections.IList)(field != null ? field.GetValue(component) : property.GetValue(component))).Add(item);
                return;
            }
            // An asset member (e.g. Animation.clip) gets a blank asset of that name; "." is the object itself.
            // A Vector3 member (Transform.localPosition, BoxCollider.size) is written x,y,z.
            object value = valueType == typeof(Vector3) ? parseVector3(text)
                : text == "." && valueType.IsInstanceOfType(go) ? go
                : typeof(Object).IsAssignableFrom(valueType) ? Resources.MakeBlank(valueType, text)
                : valueType.IsEnum ? Enum.Parse(valueType, text) : Convert.ChangeType(text, valueType, System.Globalization.CultureInfo.InvariantCulture);
            if (field != null) field.SetValue(component, value); else property.SetValue(component, value);
        }

        static Vector3 parseVector3(string text)
        {
            var xyz = text.Split(',');
            return new Vector3(float.Parse(xyz[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xyz[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xyz[2], System.Globalization.CultureInfo.InvariantCulture));
        }

        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            // The request is complete before it is returned; in Unity it finishes asynchronously.
            var r = new AssetBundleCreateRequest { assetBundle = FromBytes(binary, "") };
            r.Complete();
            return r;
        }
        public static AssetBundle CreateFromMemoryImmediate(byte[] binary) => FromBytes(binary, "");
        public static AssetBundle CreateFromFile(string path)
        {
            if (path == null || !File.Exists(path)) { Debug.LogError("AssetBundle.CreateFromFile: file not found: " + path); return null; }
            return FromBytes(File.ReadAllBytes(path), Path.GetFileNameWithoutExtension(path));
        }
        public static AssetBundle LoadFromMemory(byte[] binary) => FromBytes(binary, "");
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => CreateFromMemory(binary);
        public static AssetBundle LoadFromFile(string path) => CreateFromFile(path);

        /// <summary>
        /// True for every name in a non-text bundle, since Load makes any name up on demand; Unity
        /// answers only for assets the bundle holds.
        /// </summary>
        public bool Contains(string name) => !unloaded && (kind != typeof(TextAsset) || name == main?.name);
        public Object Load(string name) => Load(name, typeof(Object));
        public Object Load(string name, Type type)
        {
            if (unloaded) { Debug.LogError("AssetBundle '" + this.name + "' was unloaded"); return null; }
            type ??= typeof(Object);
            // A text bundle answers every name with its single TextAsset, unlike Unity, which
            // needs the asset's own name.
            if (main != null && !main.destroyed && type.IsInstanceOfType(main) && (kind == typeof(TextAsset) || name == main.name)) return main;
            if (kind == typeof(TextAsset)) return null;
            if (loaded.TryGetValue((name, type), out var o) && o != null) return o;
            // Any other name gets a blank asset of that name, cached per name and type, where
            // Unity returns null for a name the bundle does not contain.
            o = Resources.MakeBlank(type == typeof(Object) ? kind : type, name);
            loaded[(name, type)] = o;
            return o;
        }
        public Object LoadAsset(string name) => Load(name, typeof(Object));
        public Object LoadAsset(string name, Type type) => Load(name, type);
        public T LoadAsset<T>(string name) where T : Object => Load(name, typeof(T)) as T;
        public AssetBundleRequest LoadAsync(string name, Type type) { var r = new AssetBundleRequest { asset = Load(name, type) }; r.Complete(); return r; }
        public AssetBundleRequest LoadAssetAsync(string name) => LoadAsync(name, typeof(Object));
        public AssetBundleRequest LoadAssetAsync(string name, Type type) => LoadAsync(name, type);
        public AssetBundleRequest LoadAssetAsync<T>(string name) => LoadAsync(name, typeof(T));
        public Object[] LoadAll() => LoadAll(typeof(Object));
        /// <summary>
        /// Only the main asset is ever returned, and GetAllAssetNames likewise lists only its name,
        /// while a Unity bundle lists all it holds.
        /// </summary>
        public Object[] LoadAll(Type type) => !unloaded && main != null && type.IsInstanceOfType(main) ? new[] { main } : new Object[0];
        public Object[] LoadAllAssets() => LoadAll(typeof(Object));
        public Object[] LoadAllAssets(Type type) => LoadAll(type);
        public T[] LoadAllAssets<T>() where T : Object => LoadAll(typeof(T)).OfType<T>().ToArray();
        public string[] GetAllAssetNames() => main != null ? new[] { main.name } : new string[0];
        public void Unload(bool unloadAllLoadedObjects)
        {
            unloaded = true;
            if (!unloadAllLoadedObjects) return;
            if (main != null) Runtime.DestroyNow(main);
            foreach (var o in loaded.Values) if (o != null) Runtime.DestroyNow(o is Component c ? c.gameObject : o);
            loaded.Clear();
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }
    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
        public Object[] allAssets => asset != null ? new[] { asset } : new Object[0];
    }
}
