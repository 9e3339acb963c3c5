// Engine stand-in: MonoBehaviour with coroutines, and the engine's yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in EngineLoop.coroutines.ToArray())
                if (c.owner == this && c.root == routine) c.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (var c in EngineLoop.coroutines.ToArray())
                if (c.owner == this) c.Stop();
        }
        public static void print(object message) => Debug.Log(message);
    }

    public partial class YieldInstruction { }

    /// <summary>A running routine: a stack of nested enumerators and what the top one waits for.</summary>
    public sealed partial class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        float waitUntil;
        internal int resumeFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal void Stop() { done = true; stack.Clear(); }

        internal bool Ready()
        {
            if (done || Time.frameCount < resumeFrame) return false;
            switch (waitingFor)
            {
                case null: return true;
                case WaitForSeconds w: return Time.time >= waitUntil;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                // WaitForEndOfFrame and WaitForFixedUpdate land here and simply resume next frame
                // like null, while Unity resumes them at the end of the current frame and after
                // the next FixedUpdate.
                default: return true;
            }
        }

        /// <summary>Runs the routine until its next yield, as the engine does.</summary>
        internal void Step()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { done = true; return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waitingFor = y;
                resumeFrame = Time.frameCount + 1;
                if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                return;
            }
        }
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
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

    /// <summary>An operation that finishes over frames; a routine yielding it resumes once isDone.</summary>
    public partial class AsyncOperation : YieldInstruction
    {
        volatile bool done;
        public bool isDone { get => done; protected internal set { if (done || !value) { done = value; return; } progress = 1f; done = true; EngineLoop.Post(() => completed?.Invoke(this)); } }
        public float progress { get; protected internal set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// A handler added after the operation has completed is never called in this stub, while
        /// Unity calls it at once.
        /// </summary>
        public event Action<AsyncOperation> completed;
    }
}
