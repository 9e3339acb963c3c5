using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MinoLor;
using Zenvelin.InputSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Zenvelin.SBR2
{
    public class Menu : MonoBehaviour
    { 
        public delegate void OnSwitchToGame(bool resume);
        protected Menu.OnSwitchToGame onSwitchToGameRequested;
        protected Action onRequestLevelUnloadAfterMenuAnimation;
        
        public InputMatrixProvider InputMatrixProvider;
        public ConfigProvider ConfigProvider;
        public SaveGameProvider SaveGameProvider;
        public RuntimeDataProvider RuntimeDataProvider;

        public Camera Camera;
        public Light Light;
            
        public UiHeader UiHeader;
        public UiFooter UiFooter;

        public UiMainMenuTabBar UiTabBar;
        public UiMetaMenu UiMetaMenu;
        public UiLevelDetailsDialog UiLevelDetailsDialog;
        public UiFeedback UiFeedback;
        public UiSettings UiSettings;
        public UiRegions UiRegions;
        public MenuJournalHolder JournalHolder;
        [NonSerialized]
        public InventoryScenery InventoryScenery;
        public UiTutorials UiTutorials;
        public UiCompetition UiCompetition;
        public GameObject UiMenuDeco;
        
        [NonSerialized] public bool IsAnimating = false;
        public bool MenuIsReady { get { return menuSetupCompleted; } }
        public float ShowAnimLengthInSec
        {
            get { return JournalHolder.GetShowAnimLengthInSec(); }
        }

        protected bool menuHasAwoken;
        protected bool menuSetupCompleted;
        
        public bool IsActive()
        {
            return UiFooter.gameObject.activeInHierarchy;
        }

        void Awake()
        {
            menuHasAwoken = true;
        }

        public void OnLanguageChanged()
        {
            UiTabBar.OnLanguageChanged();
        }
        
        public Transform GetMenuCameraHolder()
        {
            return Camera.transform.parent;
        }

        public async Task SetupMenu(CancellationToken ct, Action onQuitGame)
        {
            GetMenuCameraHolder().gameObject.SetActive(false);
            gameObject.SetActive(true);

            // Wait until awake has run
            while (!menuHasAwoken && !ct.IsCancellationRequested)
            {
                await Awaiters.NextFrame;
            }
            
            // Sceneries
            await loadInventoryScenery(ct);

            // Headers
            UiHeader.SetActiveAndInput(true);
            UiHeader.UpdateDisplayedResoures();
            RuntimeDataProvider.Data.UiHeader = UiHeader;
            RuntimeDataProvider.Data.UiLevelDetailsDialog = UiLevelDetailsDialog;

            // Footers
            UiFooter.SetActiveAndInput(true);
            UiFooter.InitDelegates(onOpenMetaMenu);

            UiMetaMenu.InitDelegates(onOpenFeedback, OpenSettings, onQuitGame, OpenAccount);

            UiTabBar.InitDelegates(onTabChanged, onOpenMetaMenu);
            UiTabBar.SetActiveAndInput(true);

            menuSetupCompleted = true;
        }
        
        public async Task<bool> loadInventoryScenery(CancellationToken ct)
        {
            // Find it first if it was loaded because of the dev-flow.
            InventoryScenery = Utils.FindObjectInAllLoadedScenes<InventoryScenery>();
            
            // Load it if not, yet
            if (InventoryScenery == null)
            {
                InventoryScenery = await UtilsAsync.LoadScene<InventoryScenery>("InventoryScenery", LoadSceneMode.Additive, ct);
            }

            return InventoryScenery != null;
        }
        
        public void InitDelegates(
            OnSwitchToGame onSwitchToGameRequested, 
            OnLevelStartRequested onLevelStartRequested, 
            Action onRequestLevelUnloadAfterMenuAnimation,
            Action onCancelRace)
        {
            this.onSwitchToGameRequested = onSwitchToGameRequested;
            this.onRequestLevelUnloadAfterMenuAnimation = onRequestLevelUnloadAfterMenuAnimation;

            var uiRegions = Utils.FindObjectInAllLoadedScenes<UiRegions>();
            if (uiRegions != null)
            {
                uiRegions.InitDelegates(onLevelStartRequested);
            }
            else
            {
                throw new Exception("Menu.InitDelegates(): UiRegions could not be found!");
            }
            
            var uiInventory = Utils.FindObjectInAllLoadedScenes<UiInventory>();
            if (uiInventory != null)
            {
                uiInventory.InitDelegates(onLevelStartRequested, OpenSettings, onCancelRace);
            }
            else
            {
                throw new Exception("Menu.InitDelegates(): UiInventory could not be found!");
            }

            UiCompetition.InitCustomDelegates(onLevelStartRequested);
        }

        public IEnumerator SwitchToMenuAnimated(Transform gameCameraHolder, UiMainMenuTabBar.TabId tabId, bool gameIsActive)
        {
            IsAnimating = true;
            
            GetMenuCameraHolder().gameObject.SetActive(true);
            GetMenuCameraHolder().position = gameCameraHolder.position;

            JournalHolder.CameraHolder = gameCameraHolder;
            JournalHolder.gameObject.SetActive(true);
            JournalHolder.PlayShowAnimation();

            yield return new WaitForSeconds(JournalHolder.GetShowAnimLengthInSec());
            
            SwitchToMenuImmediately(tabId, gameIsActive);

            // Unload level if the menu is opened
            if (!gameIsActive)
            {
                onRequestLevelUnloadAfterMenuAnimation.Invoke();
            }
            
            IsAnimating = false;
        }


        public void SwitchToMenuImmediately(UiMainMenuTabBar.TabId tabId, bool gameIsActive)
        {
            GetMenuCameraHolder().gameObject.SetActive(true);
            JournalHolder.CameraHolder = GetMenuCameraHolder();

            if (SaveGameProvider.SaveGame.IsRegionUnlocked(1, 1))
            {
                UiHeader.SetState(UiHeader.State.Default, false, true);
            } 
            else
            {
                UiHeader.SetState(UiHeader.State.NoResources, false, true);
            }

            UiFooter.SetState(UiFooter.State.Default);
            UiTabBar.SwitchToMenu(tabId, gameIsActive);
            UiMenuDeco.SetActive(true);

            if(InventoryScenery != null) InventoryScenery.Play = true;
            Camera.farClipPlane = 3f;
        }

        public IEnumerator SwitchToGameAnimated()
        {
            GetMenuCameraHolder().gameObject.SetActive(false);

            JournalHolder.gameObject.SetActive(true);
            JournalHolder.PlayHideAnimation();

            switchUisToGame();

            yield return new WaitForSeconds(JournalHolder.GetHideAnimLengthInSec() - 0.05f);
            
            SwitchToGameImmediately();
        }

        public void SwitchToGameImmediately()
        {
            JournalHolder.CameraHolder = GetMenuCameraHolder();
            JournalHolder.Update();
            JournalHolder.gameObject.SetActive(false);
            GetMenuCameraHolder().gameObject.SetActive(false);

            switchUisToGame();

            if (InventoryScenery != null) InventoryScenery.Play = false;
            Camera.farClipPlane = 3000f;
        }

        protected void switchUisToGame()
        {
            UiTabBar.SwitchToGame();
            UiHeader.SetState(UiHeader.State.Hidden, false, true);
            UiFooter.SetState(UiFooter.State.Hidden);
            UiMenuDeco.SetActive(false);
        }
        
        /// <summary>
        /// Starts a game or resumes a level.
        /// Calls the delegates provided in InitDelegates().
        /// It is assumed that this is called during the menu animation to allow time for loading and instantiation.
        /// </summary>
        public void RequestGame(bool resumeGame)
        {
            onSwitchToGameRequested.Invoke(resumeGame);
        }
        
        private void onTabChanged(UiMainMenuTabBar.TabId tabId)
        {
            if(InventoryScenery != null) InventoryScenery.Play = tabId == UiMainMenuTabBar.TabId.Inventory;
        }

        /*#####
         * Open / Close Menus
         #####*/

        protected void onOpenMetaMenu()
        {
            UiMetaMenu.SetActiveAndInput(true);
        }
        
        protected void onOpenFeedback()
        {
            UiFeedback.SetActiveAndInput(true);
        }

        public void OpenSettings()
        {
            UiSettings.SetActiveAndInput(true);
        }

        public void OpenAccount()
        {
            Main.Instance.ShowAccountDialog();
        }

        public void OpenSettings(int tabId)
        {
            UiSettings.SetActiveAndInput(true);
            UiSettings.ShowTabAndContent(tabId);
        }

    }
}
