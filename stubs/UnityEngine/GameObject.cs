// Stand-in for the Unity engine (UnityEngine): plain .NET replacement, see README.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        /// <summary>Last applied activeInHierarchy state (lifecycle callbacks ran for it); always false for assets.</summary>
        internal bool activeCache;
        /// <summary>Asset objects (Resources/AssetBundle prefabs) are outside the scene: no lifecycle, no Find, survive loads.</summary>
        internal bool isAsset;
        internal bool dontDestroyOnLoad;
        internal bool destroying;
        public Transform transform { get; }

        /// <summary>
        /// Stands for a missing prefab/asset: Transform.Find creates missing children, GetComponent adds
        /// missing concrete components. Copied by Instantiate. Set by the host or the asset loaders.
        /// </summary>
        public bool IsPlaceholder { get; set; }
        internal bool AutoCreates => IsPlaceholder && !destroyed && !destroying;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            var previous = Component.constructingFor;
            Component.constructingFor = this;
            try { transform = new Transform(); } finally { Component.constructingFor = previous; }
            components.Add(transform);
            if (!asset) { Runtime.Register(this); activeCache = true; }
        }

        /// <summary>
        /// Any int is stored here, whereas Unity accepts only layers 0 to 31 and reports an error
        /// for other values.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag in this stub, whereas Unity throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string tag) => this.tag == tag;
        public bool isStatic { get; set; }
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeCache;
        [Obsolete("use activeSelf / SetActive")]
        public bool active { get => activeCache; set => SetActive(value); }
        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            Runtime.RefreshActive(this);
        }
        public void SetActiveRecursively(bool state)
        {
            foreach (var t in transform.SelfAndDescendants()) t.go.SetActive(state);
        }
        /// <summary>activeInHierarchy computed from activeSelf flags (also meaningful for assets).</summary>
        internal bool ActiveRaw => isAsset ? activeSelfFlag && (transform.parentT == null || transform.parentT.go.ActiveRaw) : activeCache;

        // ----- components -----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType) => Runtime.AddComponent(this, componentType);
        public Component AddComponent(string className)
        {
            var t = Runtime.FindType(className);
            if (t == null) { Debug.LogError("AddComponent: class '" + className + "' not found"); return null; }
            return AddComponent(t);
        }

        internal Component FindComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        /// <summary>Returns the first component of the type; a placeholder gets a missing concrete one added.</summary>
        public Component GetComponent(Type type)
        {
            var c = FindComponent(type);
            if (c == null && AutoCreates && Runtime.CanAutoAdd(type)) c = Runtime.AddComponent(this, type, true);
            return c;
        }
        public T GetComponent<T>() => GetComponent(typeof(T)) is T t ? t : default;
        public Component GetComponent(string type)
        {
            foreach (var c in components) if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }
        public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            foreach (var t in transform.SelfAndDescendants(includeInactive ? null : (Func<Transform, bool>)(x => x.go.ActiveRaw)))
                foreach (var c in t.go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
        }
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var c = InChildren(type, includeInactive).FirstOrDefault();
            // Unity's lookup never adds components, but here a placeholder that finds no match in
            // itself or its children gets the component added to this object itself, not to a
            // child.
            if (c == null && AutoCreates && Runtime.CanAutoAdd(type)) c = Runtime.AddComponent(this, type, true);
            return c;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren(typeof(T), false) is T t ? t : default;
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentInChildren(typeof(T), includeInactive) is T t ? t : default;
        public Component[] GetComponentsInChildren(Type type) => InChildren(type, false).ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => InChildren(type, includeInactive).ToArray();
        public T[] GetComponentsInChildren<T>() => InChildren(typeof(T), false).Cast<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> result) => GetComponentsInChildren(false, result);

        IEnumerable<Component> InParents(Type type, bool includeInactive)
        {
            for (var t = transform; t != null; t = t.parentT)
            {
                if (!includeInactive && !t.go.ActiveRaw) continue;
                foreach (var c in t.go.components) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
        public Component GetComponentInParent(Type type) => InParents(type, false).FirstOrDefault();
        public T GetComponentInParent<T>() => GetComponentInParent(typeof(T)) is T t ? t : default;
        public T[] GetComponentsInParent<T>() => InParents(typeof(T), false).Cast<T>().ToArray();
        public T[] GetComponentsInParent<T>(bool includeInactive) => InParents(typeof(T), includeInactive).Cast<T>().ToArray();

        // Unity 4 shortcut properties.
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
        public Camera camera => GetComponent<Camera>();
        public Light light => GetComponent<Light>();
        public Animation animation => GetComponent<Animation>();
        public Renderer renderer => GetComponent<Renderer>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Collider collider => GetComponent<Collider>();
        public Collider2D collider2D => GetComponent<Collider2D>();
        public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

        // ----- messages (active objects only) -----
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = activeCache && Messages.Send(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver && activeCache)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }
        public void SendMessageUpwards(string methodName) => SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, object value) => SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            if (!activeCache) return;
            bool received = false;
            for (var t = transform; t != null; t = t.parentT) if (t.go.activeCache) received |= Messages.Send(t.go, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!activeCache) return;
            bool received = false;
            foreach (var t in transform.SelfAndDescendants(x => x.go.activeCache).ToList())
                if (t.go.activeCache) received |= Messages.Send(t.go, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver! (" + name + ")");
        }

        // ----- static lookup (active scene objects only) -----
        /// <summary>Finds an active object by name, or by hierarchy path when the name contains '/'.</summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (var g in Runtime.LiveObjects()) if (g.activeCache && g.name == name) return g;
                return null;
            }
            var parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            bool rootOnly = name.StartsWith("/");
            foreach (var g in Runtime.LiveObjects())
            {
                if (!g.activeCache || g.name != parts[0] || (rootOnly && g.transform.parentT != null)) continue;
                var t = g.transform.FindPath(parts, 1, false);
                if (t != null && t.go.activeCache) return t.go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws for an
        /// undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var g in Runtime.LiveObjects()) if (g.activeCache && g.tag == tag) return g;
            return null;
        }
        /// <summary>
        /// An undefined tag gives an empty array in this stub, whereas Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Runtime.LiveObjects().Where(g => g.activeCache && g.tag == tag).ToArray();

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var g = new GameObject(type.ToString());
            // A plane is a flat 10 × 10 mesh.
            var mesh = new Mesh { name = type.ToString(), bounds = type == PrimitiveType.Plane ? new Bounds(Vector3.zero, new Vector3(10, 0, 10)) : new Bounds() };
            // The mesh holds only a name and bounds, with no vertices or triangles, and every
            // primitive but the plane gets zero-size bounds, whereas Unity builds a full mesh for
            // each primitive (a cube of size 1, for example).
            g.AddComponent<MeshFilter>().sharedMesh = mesh;
            g.AddComponent<MeshRenderer>();
            switch (type)
            {
                case PrimitiveType.Sphere: g.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Capsule: case PrimitiveType.Cylinder: g.AddComponent<CapsuleCollider>(); break;
                case PrimitiveType.Cube: g.AddComponent<BoxCollider>(); break;
                default: g.AddComponent<MeshCollider>().sharedMesh = mesh; break;
            }
            return g;
        }
    }
}
