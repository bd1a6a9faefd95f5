// Stand-in for the Unity engine (UnityEngine): plain .NET replacement, see README.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Java object proxy. Every call goes to PlayerHost.AndroidCall(className, methodName, args):
    /// constructors as "&lt;init&gt;", fields (Get/Set/GetStatic/SetStatic) under their own name (Set passes [value]).
    /// A string result asked for as AndroidJavaObject becomes an object of that class name.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        static readonly object[] none = new object[0];
        internal readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Send("<init>", args);
        }
        /// <summary>Wraps a class name without calling the constructor hook.</summary>
        protected AndroidJavaObject(string className, bool noConstructorCall) { this.className = className; }
        internal static AndroidJavaObject Wrap(string className) => new AndroidJavaObject(className, true);

        object Send(string member, object[] args)
        {
            var handler = PlayerHost.AndroidCall;
            if (handler == null) return null;
            // A missing host gives null, and an exception from the host is logged and also turned
            // into null, whereas Unity throws AndroidJavaException when the Java call fails.
            try { return handler(className, member, args ?? none); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }
        internal static T Convert<T>(object result)
        {
            if (result == null) return default;
            if (result is T t) return t;
            var type = typeof(T);
            if (typeof(AndroidJavaObject).IsAssignableFrom(type) && result is string name)
                return (T)(object)(type == typeof(AndroidJavaClass) ? new AndroidJavaClass(name) : Wrap(name));
            if (type == typeof(string)) return (T)(object)result.ToString();
            try { return (T)System.Convert.ChangeType(result, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture); }
            catch (Exception) { Debug.LogWarning("AndroidJavaObject: cannot convert " + result.GetType().Name + " to " + type.Name); return default; }
        }

        public void Call(string methodName, params object[] args) => Send(methodName, args);
        public ReturnType Call<ReturnType>(string methodName, params object[] args) => Convert<ReturnType>(Send(methodName, args));
        public void CallStatic(string methodName, params object[] args) => Send(methodName, args);
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => Convert<ReturnType>(Send(methodName, args));
        public FieldType Get<FieldType>(string fieldName) => Convert<FieldType>(Send(fieldName, none));
        public void Set<FieldType>(string fieldName, FieldType val) => Send(fieldName, new object[] { val });
        public FieldType GetStatic<FieldType>(string fieldName) => Convert<FieldType>(Send(fieldName, none));
        public void SetStatic<FieldType>(string fieldName, FieldType val) => Send(fieldName, new object[] { val });
        /// <summary>
        /// Both raw getters always return IntPtr.Zero here, where Unity returns the JNI reference.
        /// </summary>
        public IntPtr GetRawObject() => IntPtr.Zero;
        public IntPtr GetRawClass() => IntPtr.Zero;
        /// <summary>
        /// Empty here, whereas Unity's Dispose releases the JNI global reference.
        /// </summary>
        public void Dispose() { }
        public override string ToString() => "AndroidJavaObject(" + className + ")";
    }

    /// <summary>Java class proxy (no constructor call).</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }

    /// <summary>Java interface implemented in C#; the host may call Invoke on it.</summary>
    public class AndroidJavaProxy
    {
        public readonly AndroidJavaClass javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = new AndroidJavaClass(javaInterface); }
        public AndroidJavaProxy(AndroidJavaClass javaInterface) { this.javaInterface = javaInterface; }
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            var m = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (m == null) return null;
            try { return m.Invoke(this, System.Reflection.BindingFlags.DoNotWrapExceptions, null, args, null) as AndroidJavaObject; }
            catch (Exception e) { Debug.LogException(e); return null; }
        }
    }
}
