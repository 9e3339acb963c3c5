/*
 * Tests SceneLoader and MultiSceneLoader against a list of build scenes registered in the
 * constructor. It covers single-level loads behind a loading screen and the single-instance rule.
 * It also covers additive loads of several scenes, with progress reported per scene and a stop at
 * a bad name.
 */
using MinoLor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class SceneLoaderTests : EngineTest
    {
        public SceneLoaderTests()
        {
            // No Level9 is registered, so LoadLevel(9) must fail with an error naming it and leave
            // Level3 active.
            SceneManager.BuildScenePaths.AddRange(new[] { "Assets/Scenes/Menu.unity", "Assets/Scenes/Level3.unity", "Assets/Scenes/A.unity", "Assets/Scenes/B.unity", "Assets/Scenes/C.unity" });
        }

        SceneLoader MakeLoader(out GameObject loadingScreen)
        {
            var loader = Make<SceneLoader>();
            loader.OnLevelLoadStarted = new UnityEvent();
            loadingScreen = new GameObject("LoadingScreen");
            loadingScreen.transform.SetParent(loader.transform);
            loadingScreen.SetActive(false);
            // LoadingScreen is a private field and is set by reflection; DontDestroyOnLoad keeps
            // the loader alive through the level change.
            typeof(SceneLoader).GetField("LoadingScreen", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(loader, loadingScreen);
            Object.DontDestroyOnLoad(loader.gameObject);
            return loader;
        }

        [Fact]
        public void LoadLevelLoadsTheLevelAndHidesTheLoadingScreenOneFrameAfter()
        {
            var loader = MakeLoader(out var screen);
            int started = 0;
            loader.OnLevelLoadStarted.AddListener(() => started++);
            EngineLoop.Frame(0.02f);

            loader.LoadLevel(3);
            // The screen shows from the frame after LoadLevel. It stays up on the frame the level
            // becomes active and one frame more, and hides on the second frame after. The started
            // event fires once.
            EngineLoop.Frame(0.02f);
            Assert.True(screen.activeSelf);
            RunUntil(() => SceneManager.GetActiveScene().name == "Level3");
            Assert.True(screen.activeSelf);
            EngineLoop.Frame(0.02f);
            Assert.True(screen.activeSelf);
            EngineLoop.Frame(0.02f);
            Assert.False(screen.activeSelf);
            Assert.Equal(1, started);

            loader.LoadLevel(9);
            EngineLoop.Frames(3, 0.02f);
            Assert.Equal("Level3", SceneManager.GetActiveScene().name);
            Assert.Contains(Errors, e => e.Contains("Level9"));
        }

        [Fact]
        public void OnlyOneSceneLoaderStays()
        {
            var first = Make<SceneLoader>();
            EngineLoop.Frame(0.02f);
            // After a second loader is added, only the second remains, and the logged error text
            // is checked word for word.
            var second = first.gameObject.AddComponent<SceneLoader>();
            EngineLoop.Frame(0.02f);
            Assert.Equal(new[] { second }, Object.FindObjectsOfType<SceneLoader>());
            Assert.Contains("SceneLoad should be added just once!", Errors);
        }

        [Fact]
        public void MultiSceneLoaderReportsProgressPerScene()
        {
            var owner = Make<MonoBehaviour>();
            EngineLoop.Frame(0.02f);
            // Three scenes give progress steps of a third: 0, 1/3, 2/3 and 1; a value is recorded
            // only when it changes.
            var handle = MultiSceneLoader.LoadScenesAsync(owner, new[] { "A", "B", "C" }, LoadSceneMode.Additive);
            var seen = new System.Collections.Generic.List<float>();
            RunUntil(() =>
            {
                if (seen.Count == 0 || seen[^1] != handle.Progress) seen.Add(handle.Progress);
                return handle.IsDone;
            });
            Assert.Equal(new[] { 0f, 1f / 3, 2f / 3, 1f }, seen.ToArray(), (a, b) => Mathf.Abs(a - b) < 1e-4f);
            Assert.False(handle.IsError);
            Assert.True(SceneManager.GetSceneByName("C").isLoaded);
        }

        [Fact]
        public void MultiSceneLoaderStopsAtABadName()
        {
            var owner = Make<MonoBehaviour>();
            EngineLoop.Frame(0.02f);
            // With the bad name in the middle, A loads and C does not, progress still reads 1 and
            // the error message names the missing scene.
            var handle = MultiSceneLoader.LoadScenesAsync(owner, new[] { "A", "Nowhere", "C" }, LoadSceneMode.Additive);
            RunUntil(() => handle.IsDone);
            Assert.True(handle.IsError);
            Assert.Contains("Nowhere", handle.ErrorMessage);
            Assert.Equal(1f, handle.Progress);
            Assert.True(SceneManager.GetSceneByName("A").isLoaded);
            Assert.False(SceneManager.GetSceneByName("C").isLoaded);
        }
    }
}
