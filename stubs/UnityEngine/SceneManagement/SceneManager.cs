// Engine stand-in: scenes are not written; a scene is a named, initially empty set of root objects.
// The build list is set by the host's part (SceneManager.BuildScenePaths).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    [Flags] public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

    public partial struct Scene
    {
        internal readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        SceneManager.SceneData Data { get { int h = handle; return SceneManager.scenes.FirstOrDefault(s => s.handle == h); } }
        public string name => Data?.name;
        public string path => Data?.path;
        public int buildIndex => Data?.buildIndex ?? -1;
        public bool isLoaded => Data?.loaded ?? false;
        public bool IsValid() => Data != null;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return EngineLoop.LoadedObjects().Where(g => g.transform.parent == null && g.sceneHandle == h).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static partial class SceneManager
    {
        internal sealed class SceneData { public int handle; public string name, path; public int buildIndex; public bool loaded; }
        internal const int DontDestroyOnLoadHandle = -1;
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        static readonly List<(AsyncOperation op, int frames, Action finish)> pending = new List<(AsyncOperation, int, Action)>();
        static int activeHandle, nextHandle;

        /// <summary>The build list (scene paths such as "Assets/Scenes/Level1.unity"); set by the host's part.</summary>
        public static List<string> BuildScenePaths { get; } = new List<string>();

        static SceneManager() => Reset();

        internal static void Reset()
        {
            scenes.Clear(); pending.Clear(); BuildScenePaths.Clear();
            nextHandle = 1;
            scenes.Add(new SceneData { handle = DontDestroyOnLoadHandle, name = "DontDestroyOnLoad", loaded = true, buildIndex = -1 });
            activeHandle = AddScene("SampleScene", "", -1).handle;
        }

        static SceneData AddScene(string name, string path, int buildIndex)
        {
            var s = new SceneData { handle = nextHandle++, name = name, path = path, buildIndex = buildIndex, loaded = true };
            scenes.Add(s);
            return s;
        }

        internal static bool IsLoadedHandle(int handle) => scenes.Any(s => s.handle == handle && s.loaded);

        public static int sceneCount => scenes.Count(s => s.loaded && s.handle != DontDestroyOnLoadHandle);
        public static int sceneCountInBuildSettings => BuildScenePaths.Count;
        public static Scene GetActiveScene() => new Scene(activeHandle);
        public static bool SetActiveScene(Scene scene) { if (!scene.isLoaded) return false; activeHandle = scene.handle; return true; }
        public static Scene GetSceneAt(int index) => new Scene(scenes.Where(s => s.loaded && s.handle != DontDestroyOnLoadHandle).ElementAt(index).handle);
        public static Scene GetSceneByName(string name) => new Scene(scenes.FirstOrDefault(s => s.loaded && (s.name == name || s.path == name))?.handle ?? 0);

        static int BuildIndexOf(string nameOrPath)
            => BuildScenePaths.FindIndex(p => p == nameOrPath || System.IO.Path.GetFileNameWithoutExtension(p) == nameOrPath);

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = LoadSceneAsync(sceneName, mode);
            // Finishes the load inside this call, unlike Unity, whose LoadScene completes the load
            // in the next frame.
            pending.RemoveAll(p => { if (p.op == op) p.finish(); return p.op == op; });
        }

        /// <summary>Finishes over the following frames; a name outside the build list throws.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            int index = BuildIndexOf(sceneName);
            if (index < 0)
                throw new ArgumentException($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            var op = new AsyncOperation();
            pending.Add((op, 2, () =>
            {
                if (mode == LoadSceneMode.Single)
                    foreach (var s in scenes.Where(s => s.loaded && s.handle != DontDestroyOnLoadHandle).ToArray()) Unload(s);
                var path = BuildScenePaths[index];
                var scene = AddScene(System.IO.Path.GetFileNameWithoutExtension(path), path, index);
                if (mode == LoadSceneMode.Single) activeHandle = scene.handle;
                op.isDone = true;
            }));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName, UnloadSceneOptions options = UnloadSceneOptions.None)
            => UnloadSceneAsync(GetSceneByName(sceneName), options);
        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options = UnloadSceneOptions.None)
        {
            var data = scenes.FirstOrDefault(s => s.handle == scene.handle && s.loaded);
            if (data == null) throw new ArgumentException("Scene to unload is invalid");
            var op = new AsyncOperation();
            pending.Add((op, 1, () => { Unload(data); op.isDone = true; }));
            return op;
        }

        static void Unload(SceneData s)
        {
            foreach (var go in new Scene(s.handle).GetRootGameObjects()) EngineLoop.DestroyNow(go);
            s.loaded = false;
            scenes.Remove(s);
            if (activeHandle == s.handle) activeHandle = scenes.FirstOrDefault(x => x.loaded && x.handle != DontDestroyOnLoadHandle)?.handle ?? 0;
        }

        internal static void Tick()
        {
            for (int i = 0; i < pending.Count; i++)
            {
                var p = pending[i];
                p.op.progress = Math.Min(0.9f, p.op.progress + 0.45f);
                if (--p.frames > 0) { pending[i] = p; continue; }
                pending.RemoveAt(i--);
                p.finish();
            }
        }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex)
            => buildIndex >= 0 && buildIndex < SceneManager.BuildScenePaths.Count ? SceneManager.BuildScenePaths[buildIndex] : "";
    }
}
