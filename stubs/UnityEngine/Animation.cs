// Stand-in for the Unity engine (UnityEngine): plain .NET replacement, see README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Legacy animation component: remembers states and clips, plays nothing (Play returns true, isPlaying is false).</summary>
    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }
        public AnimationCullingType cullingType { get; set; }
        public bool isPlaying => false;
        public Bounds localBounds { get; set; }

        /// <summary>The state of that name (created on first use).</summary>
        public AnimationState this[string name] => State(name);
        /// <summary>
        /// The indexer and every Play, CrossFade, Blend and queue call go through here, so an
        /// unknown name makes a new state with no clip; Unity's indexer gives null for a name it
        /// lacks, and Play then returns false.
        /// </summary>
        AnimationState State(string name, AnimationClip c = null)
        {
            name ??= clip != null ? clip.name : "";
            var s = states.FirstOrDefault(x => x.name == name);
            if (s == null) { s = new AnimationState { name = name, clip = c ?? (clip != null && clip.name == name ? clip : null) }; states.Add(s); }
            else if (c != null) s.clip = c;
            return s;
        }
        public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();
        public void AddClip(AnimationClip clip, string newName) => State(newName, clip);
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) => State(newName, clip);
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) => State(newName, clip);
        public void RemoveClip(AnimationClip clip) => states.RemoveAll(s => s.clip == clip);
        public void RemoveClip(string clipName) => states.RemoveAll(s => s.name == clipName);
        public AnimationClip GetClip(string name) => states.FirstOrDefault(s => s.name == name)?.clip;
        public int GetClipCount() => states.Count;
        public bool IsPlaying(string name) => false;
        public bool Play() => true;
        public bool Play(PlayMode mode) => true;
        public bool Play(string animation) { State(animation); return true; }
        public bool Play(string animation, PlayMode mode) { State(animation); return true; }
        public void CrossFade(string animation) => State(animation);
        public void CrossFade(string animation, float fadeLength) => State(animation);
        public void CrossFade(string animation, float fadeLength, PlayMode mode) => State(animation);
        public void Blend(string animation) => State(animation);
        public void Blend(string animation, float targetWeight) => State(animation);
        public void Blend(string animation, float targetWeight, float fadeLength) => State(animation);
        public AnimationState PlayQueued(string animation) => State(animation);
        public AnimationState PlayQueued(string animation, QueueMode queue) => State(animation);
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode) => State(animation);
        public AnimationState CrossFadeQueued(string animation) => State(animation);
        public AnimationState CrossFadeQueued(string animation, float fadeLength) => State(animation);
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) => State(animation);
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode) => State(animation);
        public void Stop() { }
        public void Stop(string name) { }
        public void Rewind() { }
        public void Rewind(string name) { }
        public void Sample() { }
        public void SyncLayer(int layer) { }
    }

    public class AnimationState
    {
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public bool enabled { get; set; }
        public float weight { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float time { get; set; }
        public float normalizedTime { get => length > 0 ? time / length : 0f; set => time = value * length; }
        public float speed { get; set; } = 1f;
        public float normalizedSpeed { get => length > 0 ? speed / length : speed; set => speed = value * length; }
        public float length => clip != null ? clip.length : 0f;
        public int layer { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public void AddMixingTransform(Transform mix) { }
        public void AddMixingTransform(Transform mix, bool recursive) { }
        public void RemoveMixingTransform(Transform mix) { }
    }

    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
        float curveLength;
        public AnimationClip() { }
        public float length => curveLength;
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
        public Bounds localBounds { get; set; }
        public bool humanMotion => false;
        public AnimationEvent[] events { get => eventList.ToArray(); set { eventList.Clear(); if (value != null) eventList.AddRange(value); } }
        /// <summary>
        /// Only the time of the curve's last key is kept, as the clip length, and the curve itself
        /// is dropped, unlike Unity, so SampleAnimation has nothing to apply.
        /// </summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            if (curve != null && curve.length > 0) curveLength = Math.Max(curveLength, curve[curve.length - 1].time);
        }
        public void ClearCurves() => curveLength = 0f;
        public void EnsureQuaternionContinuity() { }
        public void AddEvent(AnimationEvent evt) { if (evt != null) eventList.Add(evt); }
        public void SampleAnimation(GameObject go, float time) { }
    }

    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public SendMessageOptions messageOptions { get; set; }
    }

    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
        public int tangentMode { get; set; }
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; tangentMode = 0; }
    }

    /// <summary>Hermite curve over keyframes (clamped, looped or ping-ponged outside the key range).</summary>
    public class AnimationCurve
    {
        List<Keyframe> keyList = new List<Keyframe>();
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys { get => keyList.ToArray(); set => keyList = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToList(); }
        public Keyframe this[int index] => keyList[index];
        public int length => keyList.Count;
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

        public float Evaluate(float time)
        {
            int n = keyList.Count;
            if (n == 0) return 0f;
            if (n == 1) return keyList[0].value;
            float t0 = keyList[0].time, t1 = keyList[n - 1].time, span = t1 - t0;
            if (span > 0f && (time < t0 || time > t1))
            {
                var mode = time < t0 ? preWrapMode : postWrapMode;
                if (mode == WrapMode.Loop) time = t0 + Mathf.Repeat(time - t0, span);
                else if (mode == WrapMode.PingPong) time = t0 + Mathf.PingPong(time - t0, span);
            }
            if (time <= t0) return keyList[0].value;
            if (time >= t1) return keyList[n - 1].value;
            int i = 1;
            while (keyList[i].time < time) i++;
            Keyframe a = keyList[i - 1], b = keyList[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe key)
        {
            if (keyList.Any(k => k.time == key.time)) return -1;
            keyList.Add(key);
            keyList = keyList.OrderBy(k => k.time).ToList();
            return keyList.IndexOf(key);
        }
        public int MoveKey(int index, Keyframe key) { keyList.RemoveAt(index); return AddKey(key); }
        public void RemoveKey(int index) => keyList.RemoveAt(index);
        /// <summary>
        /// Empty in this stub, whereas Unity smooths the in and out tangents of the key at that
        /// index.
        /// </summary>
        public void SmoothTangents(int index, float weight) { }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float t = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
            => new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>
        /// Always empty here, whereas Unity lists the clips the controller uses.
        /// </summary>
        public AnimationClip[] animationClips => new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal int hash;
        public int nameHash => hash;
        public int fullPathHash => hash;
        public int shortNameHash => hash;
        public float normalizedTime { get; internal set; }
        public float length => 0f;
        public float speed => 1f;
        public float speedMultiplier => 1f;
        public int tagHash => 0;
        public bool loop => false;
        public bool IsName(string name) => Animator.StringToHash(name) == hash;
        public bool IsTag(string tag) => false;
    }

    /// <summary>Mecanim animator: parameters are stored, states finish at once (normalizedTime 1).</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        int stateHash;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public int layerCount => 1;
        public bool isInitialized => true;
        public bool hasRootMotion => false;
        public static int StringToHash(string name)
        {
            // 32-bit FNV-1a over the UTF-16 chars; the values need not equal the ones Unity gives,
            // so only hashes made by this method match each other.
            unchecked { int h = (int)2166136261; foreach (char c in name ?? "") h = (h ^ c) * 16777619; return h; }
        }
        public void Play(string stateName) => Play(StringToHash(stateName));
        public void Play(string stateName, int layer) => Play(StringToHash(stateName));
        public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName));
        public void Play(int stateNameHash) => stateHash = stateNameHash;
        public void Play(int stateNameHash, int layer) => stateHash = stateNameHash;
        public void Play(int stateNameHash, int layer, float normalizedTime) => stateHash = stateNameHash;
        public void CrossFade(string stateName, float transitionDuration) => Play(stateName);
        public void CrossFade(string stateName, float transitionDuration, int layer) => Play(stateName);
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) => Play(stateName);
        /// <summary>
        /// The layer is ignored, and the hash is whatever the last Play or CrossFade stored, 0
        /// before any.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { hash = stateHash, normalizedTime = 1f };
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
        public bool IsInTransition(int layerIndex) => false;
        public void Update(float deltaTime) { }
        public void Rebind() { }
        public float GetLayerWeight(int layerIndex) => 1f;
        public void SetLayerWeight(int layerIndex, float weight) { }
        /// <summary>
        /// A name never set, or set with another type, gives default here without the warning Unity
        /// logs for a missing parameter, and any name can be set because no controller defines
        /// them.
        /// </summary>
        T Get<T>(int id) => parameters.TryGetValue(id, out var v) && v is T t ? t : default;
        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => parameters[id] = value;
        public bool GetBool(string name) => Get<bool>(StringToHash(name));
        public bool GetBool(int id) => Get<bool>(id);
        public void SetFloat(string name, float value) => parameters[StringToHash(name)] = value;
        /// <summary>
        /// dampTime and deltaTime are ignored and the value is set at once, where Unity moves it
        /// toward the target over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => parameters[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => parameters[id] = value;
        public float GetFloat(string name) => Get<float>(StringToHash(name));
        public float GetFloat(int id) => Get<float>(id);
        public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => parameters[id] = value;
        public int GetInteger(string name) => Get<int>(StringToHash(name));
        public int GetInteger(int id) => Get<int>(id);
        /// <summary>
        /// Triggers are bools that stay true until ResetTrigger, whereas Unity clears a trigger
        /// when a transition uses it, and no transition runs here.
        /// </summary>
        public void SetTrigger(string name) => parameters[StringToHash(name)] = true;
        public void SetTrigger(int id) => parameters[id] = true;
        public void ResetTrigger(string name) => parameters.Remove(StringToHash(name));
        public void ResetTrigger(int id) => parameters.Remove(id);
    }
}
