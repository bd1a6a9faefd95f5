// Stand-in for the Unity engine (UnityEngine): plain .NET replacement, see README.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Yield instruction that keeps the coroutine waiting while keepWaiting is true (checked once per frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    /// <summary>Asynchronous operation (level load, asset request...). A coroutine yielding it resumes once isDone.</summary>
    public class AsyncOperation : YieldInstruction
    {
        volatile bool done;
        public bool isDone => done;
        public float progress { get; internal set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// A plain event: a handler added after Complete has run is never called. Unity calls a
        /// handler added to an operation that has already finished at once.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            progress = 1f;
            done = true;
            try { completed?.Invoke(this); } catch (Exception e) { Debug.LogException(e); }
        }
        internal static AsyncOperation Done() { var op = new AsyncOperation(); op.Complete(); return op; }
    }

    /// <summary>Handle of a running coroutine; yield it from another coroutine to wait for its end.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Scheduler.Wait wait;
        internal object waitObj;
        internal int waitFrame;
        internal long waitSeq, waitFixed;
        internal float waitUntil;
        internal List<Coroutine> waiters;
        internal Coroutine() { }
    }

    /// <summary>Runs coroutines: the first step inside StartCoroutine, later steps in the frame phases of PlayerHost.RunFrame.</summary>
    internal static class Scheduler
    {
        internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Routine, Poll }
        static readonly List<Coroutine> active = new List<Coroutine>();
        static long fixedSteps, seq;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.destroyed || owner.go == null || !owner.go.activeCache)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, method = method };
            c.stack.Push(routine);
            (owner.routines ??= new List<Coroutine>()).Add(c);
            active.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c, true); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c, true); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                SetWait(c, y);
                return;
            }
        }

        static void SetWait(Coroutine c, object y)
        {
            c.waitObj = y;
            c.waitFrame = Time.frameCount;
            c.waitSeq = ++seq;
            switch (y)
            {
                case WaitForSeconds w: c.wait = Wait.Seconds; c.waitUntil = Time.time + w.seconds; break;
                case WaitForFixedUpdate _: c.wait = Wait.Fixed; c.waitFixed = fixedSteps; break;
                case WaitForEndOfFrame _: c.wait = Wait.EndOfFrame; break;
                case Coroutine other when !other.done: c.wait = Wait.Routine; (other.waiters ??= new List<Coroutine>()).Add(c); break;
                case AsyncOperation _: c.wait = Wait.Poll; break;
                case CustomYieldInstruction _: c.wait = Wait.Poll; break;
                default: c.wait = Wait.Frame; break;
            }
        }

        static void Finish(Coroutine c, bool naturally)
        {
            if (c.done) return;
            c.done = true;
            c.owner.routines?.Remove(c);
            var ws = c.waiters;
            c.waiters = null;
            if (ws == null) return;
            foreach (var w in ws)
            {
                if (w.done || w.wait != Wait.Routine || w.waitObj != c) continue;
                if (naturally) Step(w);
                else { w.wait = Wait.Frame; w.waitFrame = -1; }
            }
        }

        internal static void Stop(Coroutine c) => Finish(c, false);
        internal static void StopWhere(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            if (owner.routines == null) return;
            foreach (var c in owner.routines.ToArray()) if (match(c)) Stop(c);
        }
        internal static void StopAll(MonoBehaviour owner) => StopWhere(owner, c => true);

        static bool Ready(object o)
        {
            try
            {
                if (o is AsyncOperation op) return op.isDone;
                if (o is CustomYieldInstruction cy) return !cy.keepWaiting;
            }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }

        /// <summary>After each FixedUpdate step: resume WaitForFixedUpdate coroutines.</summary>
        internal static void ResumeFixed()
        {
            fixedSteps++;
            for (int i = 0, n = active.Count; i < n; i++)
            {
                var c = active[i];
                if (!c.done && c.wait == Wait.Fixed && c.waitFixed < fixedSteps) Step(c);
            }
        }
        /// <summary>After Update: resume coroutines waiting for the next frame, WaitForSeconds or an async operation.</summary>
        internal static void ResumeMain()
        {
            int frame = Time.frameCount;
            for (int i = 0, n = active.Count; i < n; i++)
            {
                var c = active[i];
                if (c.done || c.waitFrame >= frame) continue;
                if (c.wait == Wait.Frame || (c.wait == Wait.Seconds && Time.time >= c.waitUntil) || (c.wait == Wait.Poll && Ready(c.waitObj))) Step(c);
            }
        }
        /// <summary>At the end of the frame: resume WaitForEndOfFrame coroutines that yielded before this phase.</summary>
        internal static void ResumeEndOfFrame()
        {
            long s = seq;
            for (int i = 0, n = active.Count; i < n; i++)
            {
                var c = active[i];
                if (!c.done && c.wait == Wait.EndOfFrame && c.waitSeq <= s) Step(c);
            }
        }
        internal static void Compact() => active.RemoveAll(c => c.done);
        internal static void Reset() { active.Clear(); fixedSteps = 0; seq = 0; }
    }
}
