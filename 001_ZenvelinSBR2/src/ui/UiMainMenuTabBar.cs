using System;
using TMPro;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// The main menu's tab bar; its buttons switch the tab and open the meta menu.
    /// </summary>
    public class UiMainMenuTabBar : UiPanel
    {
        public enum TabId
        {
            Regions,
            Inventory,
            Shop,
            Competition
        }

        /// <summary>
        /// The tabs' labels in TabId order; their terms are "Tab" plus the tab's name.
        /// </summary>
        public TextMeshProUGUI[] TabLabels = new TextMeshProUGUI[0];

        public TabId CurrentTab { get; protected set; }
        public bool GameIsActive { get; protected set; }

        protected Action<TabId> onTabChanged;
        protected Action onOpenMetaMenu;

        public void InitDelegates(Action<TabId> onTabChanged, Action onOpenMetaMenu)
        {
            this.onTabChanged = onTabChanged;
            this.onOpenMetaMenu = onOpenMetaMenu;
        }

        public void OnLanguageChanged()
        {
            for (int i = 0; i < TabLabels.Length; i++)
            {
                Localize.SetTermAndLocalizeFont(TabLabels[i], "Tab" + (TabId)i, Localize.Font.FontTextBold);
            }
        }

        public void SwitchToMenu(TabId tabId, bool gameIsActive)
        {
            CurrentTab = tabId;
            GameIsActive = gameIsActive;
            gameObject.SetActive(true);
        }

        public void SwitchToGame()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// A tab button's click, with the tab's TabId as int.
        /// </summary>
        public void OnTabButtonClicked(int tabId)
        {
            if (InputEnabled)
            {
                CurrentTab = (TabId)tabId;
                onTabChanged?.Invoke(CurrentTab);
            }
        }

        public void OnMetaMenuButtonClicked()
        {
            if (InputEnabled)
            {
                onOpenMetaMenu?.Invoke();
            }
        }
    }
}
