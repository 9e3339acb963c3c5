// Engine stand-in: the frame loop (its own entry point, no engine API): Awake / OnEnable / Start /
// FixedUpdate / Update / posted continuations / coroutines / LateUpdate / destroys, and Time.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();
        static readonly EngineSynchronizationContext context = new EngineSynchronizationContext();
        static float fixedAccumulator;
        static bool inFrame;

        /// <summary>Runs one frame in the engine's order; Time advances by deltaTime.</summary>
        public static void Frame(float deltaTime)
        {
            EnsureContext();
            inFrame = true;
            try
            {
                Time.Advance(deltaTime);
                AudioSource.AdvancePlayback(deltaTime);
                foreach (var go in objects.ToArray())
                    if (!go.isDestroyed && go.activeInHierarchy)
                        foreach (var c in go.components.ToArray()) Activate(c);
                foreach (var b in LiveBehaviours())
                    if (!b.started && b.enableCalled) { b.started = true; if (Call(b, "Start") is IEnumerator r) b.StartCoroutine(r); }
                fixedAccumulator += Time.deltaTime;
                while (fixedAccumulator >= Time.fixedDeltaTime)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    Time.BeginFixedStep();
                    foreach (var b in LiveBehaviours()) if (b.started) Call(b, "FixedUpdate");
                    Time.EndFixedStep();
                }
                foreach (var b in LiveBehaviours()) if (b.started) Call(b, "Update");
                context.RunPending();
                SceneManager.Tick();
                foreach (var c in coroutines.ToArray())
                    if (c.Ready()) c.Step();
                coroutines.RemoveAll(c => c.done);
                foreach (var b in LiveBehaviours()) if (b.started) Call(b, "LateUpdate");
                foreach (var d in destroyQueue.ToArray())
                    if (d.due <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.obj); }
            }
            finally { inFrame = false; }
        }

        public static void Frames(int count, float deltaTime)
        {
            for (int i = 0; i < count; i++) Frame(deltaTime);
        }

        /// <summary>Unloads everything: objects, scenes, coroutines, posted work and time.</summary>
        public static void Clear()
        {
            foreach (var go in objects) { go.isDestroyed = true; foreach (var c in go.components) c.isDestroyed = true; }
            objects.Clear(); coroutines.Clear(); destroyQueue.Clear();
            context.Clear();
            fixedAccumulator = 0;
            Time.Reset();
            SceneManager.Reset();
            EnsureContext();
        }

        internal static void EnsureContext()
        {
            if (SynchronizationContext.Current != context) SynchronizationContext.SetSynchronizationContext(context);
        }
        internal static void Post(Action action) => context.Post(_ => action(), null);

        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> LoadedObjects()
            => objects.Where(g => !g.isDestroyed && SceneManager.IsLoadedHandle(g.transform.root.gameObject.sceneHandle)).ToArray();
        static IEnumerable<MonoBehaviour> LiveBehaviours()
            => objects.ToArray().SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>().Where(b => !b.isDestroyed && b.enableCalled);

        internal static void ComponentAdded(Component c)
        {
            // Outside a Frame, a new component gets neither Awake nor OnEnable until the next
            // Frame, whereas Unity runs Awake and OnEnable as soon as the component is added.
            if (inFrame && c.gameObject.activeInHierarchy) Activate(c);
        }

        static void Activate(Component c)
        {
            if (c.isDestroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; if (c is MonoBehaviour) Call(c, "Awake"); }
            if (!c.enableCalled && c.IsEnabledForMessages && c.gameObject.activeInHierarchy && !c.isDestroyed)
            {
                c.enableCalled = true;
                if (c is MonoBehaviour) Call(c, "OnEnable");
            }
        }

        static void Deactivate(Component c)
        {
            if (!c.enableCalled) return;
            c.enableCalled = false;
            if (c is MonoBehaviour) Call(c, "OnDisable");
        }

        internal static void RefreshActivation(GameObject go)
        {
            bool active = go.activeInHierarchy;
            foreach (var c in go.GetComponentsInChildren<Component>(true))
            {
                if (active) { if (c.awoken || inFrame) Activate(c); }
                else
                {
                    Deactivate(c);
                    (c as MonoBehaviour)?.StopAllCoroutines();
                }
            }
        }

        internal static void RefreshComponent(Component c)
        {
            if (c.IsEnabledForMessages && c.gameObject.activeInHierarchy) { if (c.awoken || inFrame) Activate(c); }
            else Deactivate(c);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (!obj) return;
            // Outside a frame, a zero delay destroys the object at once; Unity's Destroy always
            // waits until the end of the current frame, and only DestroyImmediate skips that wait.
            if (!inFrame && t <= 0) DestroyNow(obj);
            else destroyQueue.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                var all = go.GetComponentsInChildren<Component>(true);
                foreach (var c in all) Deactivate(c);
                foreach (var c in all) DestroyComponent(c);
                foreach (var t in go.GetComponentsInChildren<Transform>(true)) { t.gameObject.isDestroyed = true; objects.Remove(t.gameObject); }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                Deactivate(c);
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            obj.isDestroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            (c as MonoBehaviour)?.StopAllCoroutines();
            if (c.awoken && c is MonoBehaviour) Call(c, "OnDestroy");
            c.isDestroyed = true;
        }

        static object Call(Component c, string method) { InvokeMessage(c, method, null, false, out var result); return result; }

        internal static bool InvokeMessage(Component target, string methodName, object arg, bool hasArg)
            => InvokeMessage(target, methodName, arg, hasArg, out _);

        static bool InvokeMessage(Component target, string methodName, object arg, bool hasArg, out object result)
        {
            result = null;
            var m = FindMethod(target.GetType(), methodName, hasArg) ?? (hasArg ? FindMethod(target.GetType(), methodName, false) : null);
            if (m == null) return false;
            try { result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        static MethodInfo FindMethod(Type type, string name, bool oneArg)
        {
            var key = (type, name, oneArg);
            if (methodCache.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == (oneArg ? 1 : 0) && !m.IsGenericMethodDefinition);
                if (found != null) break;
            }
            return methodCache[key] = found;
        }

        /// <summary>Runs continuations posted to the engine's thread during Frame; work posted while running waits for the next frame.</summary>
        sealed class EngineSynchronizationContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback cb, object state)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));
            /// <summary>
            /// Send runs the callback at once on the calling thread; from another thread, Unity's
            /// context instead waits until the main thread has run it.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;
            public void Clear() { while (queue.TryDequeue(out _)) { } }
            public void RunPending()
            {
                for (int n = queue.Count; n > 0 && queue.TryDequeue(out var item); n--)
                {
                    try { item.cb(item.state); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
    }
}
