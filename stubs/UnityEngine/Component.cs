// Stand-in for the Unity engine (UnityEngine): plain .NET replacement, see README.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Anything attached to a GameObject. Created only through AddComponent (or Instantiate).</summary>
    public class Component : Object
    {
        /// <summary>Owner for the component being constructed, so field initialisers can already see gameObject.</summary>
        [ThreadStatic] internal static GameObject constructingFor;
        internal GameObject go;

        /// <summary>
        /// A component created with new outside AddComponent or Instantiate gets a null owner here,
        /// with no warning; Unity logs a warning when a MonoBehaviour is created with new.
        /// </summary>
        public Component() { go = constructingFor; }

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get => go?.tag; set { if (go != null) go.tag = value; } }
        public bool CompareTag(string tag) => go != null && go.CompareTag(tag);

        public Component GetComponent(Type type) => go?.GetComponent(type);
        public T GetComponent<T>() => go != null ? go.GetComponent<T>() : default;
        public Component GetComponent(string type) => go?.GetComponent(type);
        public Component GetComponentInChildren(Type t) => go?.GetComponentInChildren(t);
        public Component GetComponentInChildren(Type t, bool includeInactive) => go?.GetComponentInChildren(t, includeInactive);
        public T GetComponentInChildren<T>() => go != null ? go.GetComponentInChildren<T>() : default;
        public T GetComponentInChildren<T>(bool includeInactive) => go != null ? go.GetComponentInChildren<T>(includeInactive) : default;
        public Component GetComponentInParent(Type t) => go?.GetComponentInParent(t);
        public T GetComponentInParent<T>() => go != null ? go.GetComponentInParent<T>() : default;
        public Component[] GetComponents(Type type) => go?.GetComponents(type) ?? new Component[0];
        public T[] GetComponents<T>() => go?.GetComponents<T>() ?? new T[0];
        public void GetComponents<T>(List<T> results) => go?.GetComponents(results);
        public Component[] GetComponentsInChildren(Type t) => go?.GetComponentsInChildren(t) ?? new Component[0];
        public Component[] GetComponentsInChildren(Type t, bool includeInactive) => go?.GetComponentsInChildren(t, includeInactive) ?? new Component[0];
        public T[] GetComponentsInChildren<T>() => go?.GetComponentsInChildren<T>() ?? new T[0];
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go?.GetComponentsInChildren<T>(includeInactive) ?? new T[0];
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) => go?.GetComponentsInChildren(includeInactive, result);
        public T[] GetComponentsInParent<T>() => go?.GetComponentsInParent<T>() ?? new T[0];
        public T[] GetComponentsInParent<T>(bool includeInactive) => go?.GetComponentsInParent<T>(includeInactive) ?? new T[0];

        public void SendMessage(string methodName) => go?.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go?.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go?.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => go?.SendMessage(methodName, options);
        public void SendMessageUpwards(string methodName) => go?.SendMessageUpwards(methodName);
        public void SendMessageUpwards(string methodName, object value) => go?.SendMessageUpwards(methodName, value);
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) => go?.SendMessageUpwards(methodName, value, options);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => go?.SendMessageUpwards(methodName, options);
        public void BroadcastMessage(string methodName) => go?.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object parameter) => go?.BroadcastMessage(methodName, parameter);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => go?.BroadcastMessage(methodName, parameter, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => go?.BroadcastMessage(methodName, options);

        // Unity 4 shortcut properties (GetComponent of that type; on placeholders the component is added).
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

        /// <summary>Called when the component joins a scene object (not for components of assets).</summary>
        internal virtual void Attached() { }
        /// <summary>Called when the component is destroyed.</summary>
        internal virtual void Detached() { }
    }

    /// <summary>A component that can be enabled or disabled.</summary>
    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get => enabledFlag;
            set { if (enabledFlag == value) return; enabledFlag = value; EnabledChanged(); }
        }
        public bool isActiveAndEnabled => enabledFlag && go != null && go.activeInHierarchy;
        internal virtual void EnabledChanged() { }
    }
}
