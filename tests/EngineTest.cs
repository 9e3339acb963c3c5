using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test starts on an empty engine; helpers to build objects and run frames.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly List<string> Errors = new List<string>();

        protected EngineTest()
        {
            EngineLoop.Clear();
            Application.logMessageReceived += OnLog;
        }

        public virtual void Dispose() => Application.logMessageReceived -= OnLog;

        void OnLog(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception) Errors.Add(condition);
        }

        protected static T Make<T>(string name = null, Transform parent = null, bool active = true) where T : Component
        {
            var go = new GameObject(name ?? typeof(T).Name);
            if (parent != null) go.transform.SetParent(parent, false);
            if (!active) go.SetActive(false);
            return go.AddComponent<T>();
        }

        protected static void Run(float seconds, float dt = 0.02f)
        {
            for (float t = 0; t < seconds - dt / 2; t += dt) EngineLoop.Frame(dt);
        }

        /// <summary>Frames run faster than real time; each waits a millisecond so that real I/O (the servers' stand-in) can answer.</summary>
        protected static void RunUntil(Func<bool> done, int maxFrames = 3000, float dt = 0.02f)
        {
            for (int i = 0; i < maxFrames && !done(); i++) { EngineLoop.Frame(dt); System.Threading.Thread.Sleep(1); }
            Assert.True(done(), "condition not reached within the frames given");
        }
    }
}
