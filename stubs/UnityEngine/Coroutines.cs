// Stand-in for Unity's coroutine scheduler and yield instructions.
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
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1;
                return false;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Action run;
        public bool isDone { get; internal set; }
        /// <summary>
        /// Only 0 or 1, whereas Unity reports progress in between.
        /// </summary>
        public float progress => isDone ? 1 : 0;
        /// <summary>
        /// A handler added after Finish is never called, whereas Unity calls it at once.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Finish()
        {
            run?.Invoke();
            isDone = true;
            completed?.Invoke(this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        static readonly List<Coroutine> all = new List<Coroutine>();
        internal MonoBehaviour mb;
        internal IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        float until;
        int frame = -1;
        internal bool done;

        internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { mb = mb, root = routine };
            c.stack.Push(routine);
            all.Add(c);
            c.Advance();
            return c;
        }
        internal static void Stop(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (var c in all) if (c.mb == mb && !c.done && match(c)) c.done = true;
        }
        internal static void Clear() => all.Clear();

        // One pass of the scheduler: the normal one after Update, or the end-of-frame one.
        internal static void Run(bool endOfFrame)
        {
            foreach (var c in all.ToArray())
            {
                if (c.done) continue;
                if (c.mb == null) { c.done = true; continue; }
                if (c.wait is WaitForEndOfFrame != endOfFrame || (!endOfFrame && c.frame == Time.frameCount)) continue;
                bool ready = c.wait switch
                {
                    WaitForSeconds _ => Time.time >= c.until - 1e-4f,
                    Coroutine o => o.done,
                    AsyncOperation a => a.isDone,
                    _ => true
                };
                if (ready) c.Advance();
            }
            all.RemoveAll(c => c.done);
        }

        void Advance()
        {
            frame = Time.frameCount;
            while (!done)
            {
                if (stack.Count == 0) { done = true; return; }
                var e = stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); done = true; return; }
                if (!more) { stack.Pop(); continue; }
                wait = e.Current;
                if (wait is IEnumerator n) { stack.Push(n); continue; }
                if (wait is WaitForSeconds w) until = Time.time + w.seconds;
                return;
            }
        }
    }
}
