/*
 * Drives Menu and its UI parts through their public handlers and coroutines, with the engine loop
 * advancing animation time. SetupMenu builds every UI part hidden, runs Menu.SetupMenu until the
 * InventoryScenery scene has loaded, places an InventoryScenery with a "Showroom" child in that
 * scene so the task can finish, then installs delegates that record game requests, quits and
 * unloads in this class's fields. The journal's 0.5 s show and 0.4 s hide clips set the timing
 * checked in the animated menu switches. The scaler test sizes the journal from the screen aspect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenvelin.SBR2;
using TabId = Zenvelin.SBR2.UiMainMenuTabBar.TabId;

namespace Tests.Game
{
    /// <summary>Z14 Menu, Z15 MenuJournalHolder / MenuJournalScaler.</summary>
    public class MenuTests : GameTest
    {
        readonly Main main;
        /// <summary>
        /// Arguments passed to the game-request delegate, in call order.
        /// </summary>
        readonly List<bool> games = new List<bool>();
        Menu menu;
        InventoryScenery scenery;
        /// <summary>
        /// Calls to the quit and unload delegates installed by SetupMenu.
        /// </summary>
        int quits, unloads;

        public MenuTests()
        {
            // Registers the scenery scene so SceneManager can load it by name during SetupMenu.
            SceneManager.BuildScenePaths.Add("Assets/Scenes/InventoryScenery.unity");
            main = Make<Main>();
            EngineLoop.Frame(0.02f);
        }

        static MenuJournalHolder Journal()
        {
            // Created inactive so the clips are added before it wakes; their lengths drive the
            // timing checks in the switch tests.
            var journal = Make<MenuJournalHolder>(active: false);
            journal.Animations = journal.gameObject.AddComponent<Animation>();
            journal.Animations.AddClip(new AnimationClip { length = 0.5f }, MenuJournalHolder.ShowAnimClipName);
            journal.Animations.AddClip(new AnimationClip { length = 0.4f }, MenuJournalHolder.HideAnimClipName);
            return journal;
        }

        static T Hidden<T>() where T : Component => Make<T>(active: false);

        void SetupMenu()
        {
            menu = Hidden<Menu>();
            menu.SaveGameProvider = main.SaveGameProvider;
            menu.RuntimeDataProvider = ScriptableObject.CreateInstance<RuntimeDataProvider>();
            menu.Camera = Make<Camera>("Camera", new GameObject("CameraHolder").transform);
            menu.UiHeader = Hidden<UiHeader>();
            menu.UiHeader.SaveGameProvider = main.SaveGameProvider;
            menu.UiHeader.ResourceDisplays.Add(new UiHeader.ResourceDisplay { Resource = Resource.Coin, Text = Make<TextMeshProUGUI>() });
            (menu.UiFooter, menu.UiTabBar, menu.UiMetaMenu, menu.UiFeedback, menu.UiSettings) = (Hidden<UiFooter>(), Hidden<UiMainMenuTabBar>(), Hidden<UiMetaMenu>(), Hidden<UiFeedback>(), Hidden<UiSettings>());
            menu.UiSettings.TabContents = new[] { new GameObject(), new GameObject() };
            (menu.UiLevelDetailsDialog, menu.UiCompetition, menu.UiMenuDeco, menu.JournalHolder) = (Make<UiLevelDetailsDialog>(), Make<UiCompetition>(), new GameObject(), Journal());
            Make<UiRegions>();
            Make<UiInventory>();
            EngineLoop.Frame(0.02f);

            // The task loads the scenery scene and does not complete until an InventoryScenery
            // exists there.
            var task = menu.SetupMenu(CancellationToken.None, () => quits++);
            var scene = default(Scene);
            RunUntil(() => (scene = SceneManager.GetSceneByName("InventoryScenery")).isLoaded);
            // The scenery scene's content, there once the scene has loaded.
            SceneManager.SetActiveScene(scene);
            scenery = Make<InventoryScenery>();
            new GameObject("Showroom").transform.SetParent(scenery.transform);
            // New GameObjects go into the active scene, so switching back keeps later Make calls
            // out of the scenery scene.
            SceneManager.SetActiveScene(SceneManager.GetSceneAt(0));
            RunUntil(() => task.IsCompleted);
            // Game requests go to games, level starts are ignored, unloads are counted and no
            // cancel handler is set.
            menu.InitDelegates(games.Add, (l, c) => { }, () => unloads++, null);
        }

        string[] Sounds() => main.GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();

        [Fact]
        public void SetupMenuLoadsTheSceneryAndItsControlsReachTheMenu()
        {
            // Resources added before setup appear in the header once the menu is ready.
            main.SaveGameProvider.SaveGame.AddResource(Resource.Coin, 25);
            SetupMenu();
            Assert.True(menu.MenuIsReady && menu.IsActive() && menu.UiHeader.InputEnabled && menu.UiTabBar.InputEnabled);
            Assert.Same(scenery, menu.InventoryScenery);
            Assert.Equal("25", menu.UiHeader.ResourceDisplays[0].Text.text);
            var data = menu.RuntimeDataProvider.Data;
            Assert.True(data.UiHeader == menu.UiHeader && data.UiLevelDetailsDialog == menu.UiLevelDetailsDialog);

            // The controls' handlers, as their buttons' onClick calls them.
            var meta = menu.UiMetaMenu;
            menu.UiFooter.OnMetaMenuButtonClicked();
            meta.OnFeedbackButtonClicked();
            meta.OnSettingsButtonClicked();
            // Quit calls the quit delegate passed to SetupMenu once; Account with no account shows
            // an alert with the AccountMissing term.
            meta.OnQuitButtonClicked();
            meta.OnAccountButtonClicked();
            Assert.True(meta.InputEnabled && menu.UiFeedback.InputEnabled && menu.UiSettings.InputEnabled && quits == 1);
            Assert.Equal(Localize.Term("AccountMissing"), GameObject.Find("DialogAlert").GetComponent<DialogAlert>().Message);
            meta.OnCloseButtonClicked();
            menu.UiTabBar.OnMetaMenuButtonClicked();
            Assert.True(meta.gameObject.activeSelf);

            // The Shop tab hides the scenery's showroom child; the Inventory tab shows it again.
            menu.UiTabBar.OnTabButtonClicked((int)TabId.Shop);
            Assert.False(scenery.transform.GetChild(0).gameObject.activeSelf);
            menu.UiTabBar.OnTabButtonClicked((int)TabId.Inventory);
            Assert.True(scenery.transform.GetChild(0).gameObject.activeSelf);
            Assert.Empty(Errors);
        }

        [Fact]
        public void InitDelegatesHandsOnTheRequestsAndNeedsRegionsAndInventory()
        {
            SetupMenu();
            var level = new LevelConfig(1, 1, 2);
            var challenge = Config.GetChallenges(level)[1];
            var starts = new List<ChallengeConfig>();
            int cancels = 0;
            // A second InitDelegates call replaces the handlers installed by SetupMenu.
            menu.InitDelegates(games.Add, (l, c) => starts.Add(c), null, () => cancels++);
            var inventory = UnityEngine.Object.FindObjectOfType<UiInventory>();
            var regions = UnityEngine.Object.FindObjectOfType<UiRegions>();

            // Start requests from regions, inventory and competition all reach the same start
            // delegate, with the challenge passed through or null.
            regions.StartLevel(level, null);
            inventory.StartLevel(level, challenge);
            menu.UiCompetition.StartLevel(level, null);
            Assert.Equal(new[] { null, challenge, null }, starts);
            inventory.OnSettingsButtonClicked(1);
            Assert.True(menu.UiSettings.InputEnabled && menu.UiSettings.TabContents[1].activeSelf && !menu.UiSettings.TabContents[0].activeSelf);
            inventory.OnCancelRaceButtonClicked();
            menu.RequestGame(true);
            Assert.Equal(1, cancels);
            Assert.Equal(new[] { true }, games);

            UnityEngine.Object.DestroyImmediate(inventory.gameObject);
            // With only UiInventory gone the error names it; with both gone it names UiRegions, so
            // regions are looked up first.
            Assert.Contains("UiInventory", Assert.Throws<Exception>(() => menu.InitDelegates(null, null, null, null)).Message);
            UnityEngine.Object.DestroyImmediate(regions.gameObject);
            Assert.Contains("UiRegions", Assert.Throws<Exception>(() => menu.InitDelegates(null, null, null, null)).Message);
        }

        [Fact]
        public void SwitchToMenuAnimatedShowsTheMenuAfterTheJournalAndUnloadsWithoutGame()
        {
            SetupMenu();
            menu.SwitchToGameImmediately();
            Assert.False(menu.IsActive() || menu.UiTabBar.gameObject.activeSelf || menu.UiMenuDeco.activeSelf || scenery.Play || menu.JournalHolder.gameObject.activeSelf);
            // The immediate switch to game hides the header and sets the camera far clip to 3000.
            Assert.Equal((UiHeader.State.Hidden, 3000f), (menu.UiHeader.CurrentState, menu.Camera.farClipPlane));

            var gameCamera = new GameObject().transform;
            gameCamera.position = new Vector3(40, 2, -10);
            // The menu camera holder moves to the game camera's position at once, before the show
            // clip ends.
            menu.StartCoroutine(menu.SwitchToMenuAnimated(gameCamera, TabId.Regions, false));
            Assert.True(menu.IsAnimating && menu.JournalHolder.Animations.isPlaying);
            Assert.Equal(gameCamera.position, menu.GetMenuCameraHolder().position);
            // At 0.4 s the 0.5 s show clip is still running and the menu stays inactive; by 0.52 s
            // it is active with far clip 3, and the unload delegate has run once because no game
            // is active.
            Run(0.4f);
            Assert.False(menu.IsActive());
            Run(0.12f);
            Assert.True(!menu.IsAnimating && menu.IsActive() && menu.UiTabBar.gameObject.activeSelf && menu.UiMenuDeco.activeSelf && scenery.Play);
            Assert.Equal((TabId.Regions, false, 3f, 1), (menu.UiTabBar.CurrentTab, menu.UiTabBar.GameIsActive, menu.Camera.farClipPlane, unloads));

            // With a game active, the switch leaves unloads at 1.
            menu.StartCoroutine(menu.SwitchToMenuAnimated(gameCamera, TabId.Shop, true));
            Run(0.6f);
            Assert.Equal((TabId.Shop, true, 1), (menu.UiTabBar.CurrentTab, menu.UiTabBar.GameIsActive, unloads));
        }

        [Fact]
        public void HeaderFollowsTheRegionUnlockAndSwitchToGameAnimatedHidesTheMenu()
        {
            SetupMenu();
            // The header shows NoResources until region "1_1" is unlocked, then Default.
            menu.SwitchToMenuImmediately(TabId.Inventory, true);
            Assert.Equal(UiHeader.State.NoResources, menu.UiHeader.CurrentState);
            main.SaveGameProvider.SaveGame.UnlockedRegions.Add("1_1");
            menu.SwitchToMenuImmediately(TabId.Inventory, true);
            Assert.Equal(UiHeader.State.Default, menu.UiHeader.CurrentState);

            // The menu, tab bar, deco, header and camera holder go at once; the journal and
            // scenery stay until the 0.4 s hide clip ends.
            menu.StartCoroutine(menu.SwitchToGameAnimated());
            Assert.False(menu.IsActive() || menu.UiTabBar.gameObject.activeSelf || menu.UiMenuDeco.activeSelf || menu.UiHeader.gameObject.activeSelf || menu.GetMenuCameraHolder().gameObject.activeSelf);
            Assert.True(menu.JournalHolder.Animations.isPlaying);
            Run(0.3f);
            Assert.True(menu.JournalHolder.gameObject.activeSelf && scenery.Play);
            Run(0.1f);
            Assert.False(menu.JournalHolder.gameObject.activeSelf || scenery.Play);
            Assert.Equal(3000f, menu.Camera.farClipPlane);
        }

        [Fact]
        public void JournalFollowsItsCameraHolderAndPlaysItsClipsWithSounds()
        {
            var journal = Journal();
            journal.gameObject.SetActive(true);
            // Without a camera holder the journal keeps its own position.
            journal.transform.position = Vector3.one;
            Run(0.04f);
            Assert.Equal(Vector3.one, journal.transform.position);
            journal.CameraHolder = new GameObject().transform;
            journal.CameraHolder.position = new Vector3(5, 6, 7);
            EngineLoop.Frame(0.02f);
            Assert.Equal(new Vector3(5, 6, 7), journal.transform.position);

            Assert.Equal((0.5f, 0.4f), (journal.GetShowAnimLengthInSec(), journal.GetHideAnimLengthInSec()));
            // Each clip plays with its sound on Main's AudioSources: MenuOpen for show, MenuClose
            // for hide.
            journal.PlayShowAnimation();
            Assert.True(journal.Animations.isPlaying);
            Assert.Equal(new[] { "Audio/MenuOpen" }, Sounds());
            Run(0.5f);
            Assert.False(journal.Animations.isPlaying);
            journal.PlayHideAnimation();
            Assert.True(journal.Animations.isPlaying);
            Assert.Equal(new[] { "Audio/MenuOpen", "Audio/MenuClose" }, Sounds());
        }

        [Fact]
        public void JournalScalerScalesTheWidthByTheAspectAndResetsOnDisable()
        {
            var scaler = Make<MenuJournalScaler>();
            var journal = scaler.Journal = new GameObject();
            // Screen.width is shared state, so the finally block restores 1920 for other tests.
            try
            {
                EngineLoop.Frame(0.02f);
                // X scale is the screen aspect divided by 1.71 and y stays 1.09; at 1920×1080 x is
                // about 1.04.
                Assert.Equal(new Vector3(1920f / 1080f / 1.71f, 1.09f, 1), journal.transform.localScale);
                Screen.width = 2400;
                EngineLoop.Frame(0.02f);
                Assert.Equal(new Vector3(2400f / 1080f / 1.71f, 1.09f, 1), journal.transform.localScale);
                // A five-pixel width change leaves the scale computed for 2400.
                Screen.width = 2405;
                EngineLoop.Frame(0.02f);
                Assert.Equal(new Vector3(2400f / 1080f / 1.71f, 1.09f, 1), journal.transform.localScale);
                // Disabling the scaler sets the journal's scale back to one.
                scaler.gameObject.SetActive(false);
                Assert.Equal(Vector3.one, journal.transform.localScale);
            }
            finally { Screen.width = 1920; }
        }
    }
}
